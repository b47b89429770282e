/*
 * Handles a single benefit-updated message the same way as a created one. The message, which
 * implements IBenefit, goes to AddOrUpdateAsync inside the base class Consume, and the IBenefit
 * the service returns is the result.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Bus.Replication;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Saga.Services;
using MassTransit;

public static partial class BenefitEventConsumerBase 
{ 
	public class Updated : MessageConsumerBase<BenefitEvent.Updated,IBenefit>
	{	
		private readonly IBenefitConsumerService consumerService;
		public Updated(
		    SagaBusContext sagaBusContext,
			IBenefitConsumerService consumerService
			) : base(sagaBusContext)
		{
			this.consumerService = consumerService;			
		}

	      public override Task<IBenefit> Consume(
            ConsumeContext<BenefitEvent.Updated> context) => base.Consume(context, ctx => consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken));
	}
}
