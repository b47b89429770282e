/*
 * Handles a bulk benefit-deleted message by taking the Id of each entry in its Data and removing
 * that set of ids through the consumer service. The call runs inside the base class Consume, and
 * the service's bool is the result.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Bus.Replication;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Saga.Services;
using MassTransit;

public static partial class BenefitEventConsumerBase 
{ 
	public class BulkDeleted : MessageConsumerBase<BenefitEvent.BulkDeleted,bool>
	{	
		private readonly IBenefitConsumerService consumerService;
		public BulkDeleted(
		    SagaBusContext sagaBusContext,
			IBenefitConsumerService consumerService
			) : base(sagaBusContext)
		{
			this.consumerService = consumerService;			
		}

	      /// <summary>
	      /// Select is lazy, so the ids are read only when the service enumerates the sequence.
	      /// </summary>
	      public override Task<bool> Consume(
            ConsumeContext<BenefitEvent.BulkDeleted> context) => base.Consume(context, ctx => consumerService.RemoveRangeAsync(ctx.Message.Data.Select(x=>x.Id), ctx.CancellationToken));
	}
}
