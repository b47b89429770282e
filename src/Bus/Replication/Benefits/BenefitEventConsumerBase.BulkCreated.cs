/*
 * Handles a bulk benefit-created message by handing the whole message to the consumer service's
 * range add-or-update, with BenefitEvent.Created as the item type. The call runs as the lambda
 * given to the base class Consume. The service's tuple of processed and failed benefits is
 * returned unchanged.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Bus.Replication;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Saga.Services;
using MassTransit;

public static partial class BenefitEventConsumerBase 
{ 
	public class BulkCreated : MessageConsumerBase<BenefitEvent.BulkCreated,(IEnumerable<IBenefit> feedback,IEnumerable<IBenefit> failedMessages)>
	{	
		private readonly IBenefitConsumerService consumerService;
		public BulkCreated(
		    SagaBusContext sagaBusContext,
			IBenefitConsumerService consumerService
			) : base(sagaBusContext)
		{
			this.consumerService = consumerService;			
		}

	      /// <summary>
	      /// The constraints on AddOrUpdateRangeAsync require BenefitEvent.BulkCreated to be an
	      /// IDataMessage of Created, and Created to implement IBenefit.
	      /// </summary>
	      public override Task<(IEnumerable<IBenefit> feedback,IEnumerable<IBenefit> failedMessages)> Consume(
            ConsumeContext<BenefitEvent.BulkCreated> context) => base.Consume(context, ctx => consumerService.AddOrUpdateRangeAsync<BenefitEvent.BulkCreated,BenefitEvent.Created>(ctx.Message, ctx.CancellationToken));
	}
}
