/*
 * Replicates cost-center changes from bus events by giving each event type its own consumer. Each
 * consumer passes its context and a delegate to the inherited Consume helper, which receives the
 * delegate's result. Single events either upsert the whole message or remove by its Id. Bulk
 * events upsert a range or remove the ids taken from the message's Data. Every consumer keeps the
 * ICostCenterConsumerService it was constructed with, and the SagaBusContext goes to the base
 * class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using dalrimex.Bus.Replication;
using dalrimex.Bus.Saga.Services;
using dalrimex.Participant.Core.Bus.Replication;
using dalrimex.Participant.Core.Bus.Replication.CostCenters;
using dalrimex.Participant.Core.Domain.CostCenters;
using MassTransit;


namespace dalrimex.Participant.Core.Bus.Replication.CostCenters
{
    /// <summary>
    /// The static outer class holds no state and only groups the consumers, so each one is a
    /// separate class to register.
    /// </summary>
    public static class CostCenterEventConsumerBase
    {
        public class Created : MessageConsumerBase<CostCenterEvent.Created, ICostCenter>
        {
            readonly ICostCenterConsumerService consumerService;
            public Created(SagaBusContext sagaBusContext, ICostCenterConsumerService consumerService) : base(sagaBusContext)
            {
                this.consumerService = consumerService;
            }

            public override Task<ICostCenter> Consume(ConsumeContext<CostCenterEvent.Created> context)
            {
                // Created and Updated both pass the whole message to AddOrUpdateAsync, so the two
                // event types differ only in which consumer receives them.
                return Consume(context, (ctx) => consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken));
            }
        }


        public class Updated : MessageConsumerBase<CostCenterEvent.Updated, ICostCenter>
        {
            readonly ICostCenterConsumerService consumerService;
            public Updated(SagaBusContext sagaBusContext, ICostCenterConsumerService consumerService) : base(sagaBusContext)
            {
                this.consumerService = consumerService;
            }

            public override Task<ICostCenter> Consume(ConsumeContext<CostCenterEvent.Updated> context)
            {
                return Consume(context, (ctx) => consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken));
            }
        }

        public class Deleted : MessageConsumerBase<CostCenterEvent.Deleted, bool>
        {
            readonly ICostCenterConsumerService consumerService;
            public Deleted(SagaBusContext sagaBusContext, ICostCenterConsumerService consumerService) : base(sagaBusContext)
            {
                this.consumerService = consumerService;
            }

            public override Task<bool> Consume(ConsumeContext<CostCenterEvent.Deleted> context)
            {
                // Only the message's Id reaches the service, and the bool it returns becomes this
                // consumer's result.
                return Consume(context, (ctx) => consumerService.RemoveAsync(ctx.Message.Id, ctx.CancellationToken));
            }
        }



        public class BulkCreated : MessageConsumerBase<CostCenterEvent.BulkCreated, (IEnumerable<ICostCenter> added, IEnumerable<ICostCenter> updated)>
        {
            readonly ICostCenterConsumerService consumerService;
            public BulkCreated(SagaBusContext sagaBusContext, ICostCenterConsumerService consumerService) : base(sagaBusContext)
            {
                this.consumerService = consumerService;
            }

            public override Task<(IEnumerable<ICostCenter> added, IEnumerable<ICostCenter> updated)> Consume(ConsumeContext<CostCenterEvent.BulkCreated> context)
            {
                // The type arguments pair the bulk message with its per-item event type, and the
                // returned tuple keeps the added entities apart from the updated ones.
                return Consume(context, (ctx) => consumerService.AddOrUpdateRangeAsync<CostCenterEvent.BulkCreated, CostCenterEvent.Created>(ctx.Message, ctx.CancellationToken));
            }
        }

        public class BulkUpdated : MessageConsumerBase<CostCenterEvent.BulkUpdated, (IEnumerable<ICostCenter> added, IEnumerable<ICostCenter> updated)>
        {
            readonly ICostCenterConsumerService consumerService;
            public BulkUpdated(SagaBusContext sagaBusContext, ICostCenterConsumerService consumerService) : base(sagaBusContext)
            {
                this.consumerService = consumerService;
            }

            public override Task<(IEnumerable<ICostCenter> added, IEnumerable<ICostCenter> updated)> Consume(ConsumeContext<CostCenterEvent.BulkUpdated> context)
            {
                // This mirrors BulkCreated, but pairs BulkUpdated with its per-item Updated event
                // type.
                return Consume(context, (ctx) => consumerService.AddOrUpdateRangeAsync<CostCenterEvent.BulkUpdated, CostCenterEvent.Updated>(ctx.Message, ctx.CancellationToken));
            }
        }

        public class BulkDeleted : MessageConsumerBase<CostCenterEvent.BulkDeleted, bool>
        {
            readonly ICostCenterConsumerService consumerService;
            public BulkDeleted(SagaBusContext sagaBusContext, ICostCenterConsumerService consumerService) : base(sagaBusContext)
            {
                this.consumerService = consumerService;
            }

            public override Task<bool> Consume(ConsumeContext<CostCenterEvent.BulkDeleted> context)
            {
                // Select is deferred, so the ids are read from Data only when RemoveRangeAsync
                // enumerates them. An empty Data yields an empty id sequence.
                return Consume(context, (ctx) => consumerService.RemoveRangeAsync(ctx.Message.Data.Select(x => x.Id), ctx.CancellationToken));
            }
        }


    }
}
