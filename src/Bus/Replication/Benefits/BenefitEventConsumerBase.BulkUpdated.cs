/*
 * Handles a bulk benefit-updated message by handing the whole message to the consumer service's
 * range add-or-update, with BenefitEvent.Updated as the item type. This is the same service method
 * the bulk-created consumer uses, so updates and creations follow one path. The tuple of processed
 * and failed benefits is returned.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Bus.Replication;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Saga.Services;
using MassTransit;

public static partial class BenefitEventConsumerBase 
{ 
	public class BulkUpdated : MessageConsumerBase<BenefitEvent.BulkUpdated,(IEnumerable<IBenefit> feedback,IEnumerable<IBenefit> failedMessages)>
	{	
		private readonly IBenefitConsumerService consumerService;
		public BulkUpdated(
		    SagaBusContext sagaBusContext,
			IBenefitConsumerService consumerService
			) : base(sagaBusContext)
		{
			this.consumerService = consumerService;			
		}

	      public override Task<(IEnumerable<IBenefit> feedback,IEnumerable<IBenefit> failedMessages)> Consume(
            ConsumeContext<BenefitEvent.BulkUpdated> context) => base.Consume(context, ctx => consumerService.AddOrUpdateRangeAsync<BenefitEvent.BulkUpdated,BenefitEvent.Updated>(ctx.Message, ctx.CancellationToken));
	}
}
