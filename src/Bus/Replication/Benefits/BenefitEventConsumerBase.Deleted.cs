/*
 * Handles a single benefit-deleted message by passing only its Id to the consumer service's
 * RemoveAsync, inside the base class Consume. No other field of the message is read, and the
 * service's bool becomes the consumer's result.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Bus.Replication;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Saga.Services;
using MassTransit;

public static partial class BenefitEventConsumerBase 
{ 
	public class Deleted : MessageConsumerBase<BenefitEvent.Deleted,bool>
	{	
		private readonly IBenefitConsumerService consumerService;
		public Deleted(
		    SagaBusContext sagaBusContext,
			IBenefitConsumerService consumerService
			) : base(sagaBusContext)
		{
			this.consumerService = consumerService;			
		}

	      public override Task<bool> Consume(
            ConsumeContext<BenefitEvent.Deleted> context) => base.Consume(context, ctx => consumerService.RemoveAsync(ctx.Message.Id, ctx.CancellationToken));
	}
}
