/*
 * Handles a single benefit-created message. The message itself implements IBenefit and is passed
 * straight to the service's AddOrUpdateAsync inside the base class Consume, so a create that
 * arrives twice goes through the same add-or-update call. The IBenefit the service returns is the
 * result.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Bus.Replication;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Saga.Services;
using MassTransit;

public static partial class BenefitEventConsumerBase 
{ 
	public class Created : MessageConsumerBase<BenefitEvent.Created,IBenefit>
	{	
		private readonly IBenefitConsumerService consumerService;
		public Created(
		    SagaBusContext sagaBusContext,
			IBenefitConsumerService consumerService
			) : base(sagaBusContext)
		{
			this.consumerService = consumerService;			
		}

	      public override Task<IBenefit> Consume(
            ConsumeContext<BenefitEvent.Created> context) => base.Consume(context, ctx => consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken));
	}
}
