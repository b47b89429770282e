/*
 * Applies replicated contact events received through MassTransit to contact storage by calling
 * IContactConsumerService. Each nested consumer pairs one ContactEvent message type with a result
 * type and keeps the injected service in a field. Each one passes the SagaBusContext to
 * MessageConsumerBase, and its Consume override hands a delegate to the inherited Consume
 * overload. Created and Updated reach the same AddOrUpdateAsync call, and BulkCreated and
 * BulkUpdated reach the same AddOrUpdateRangeAsync call. Deletions pass only identifiers to the
 * service.
 */
using MassTransit;
using dalrimex.Bus.Replication;
using dalrimex.Bus.Saga.Services;
using dalrimex.Participant.Core.Domain.Contacts;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace dalrimex.Participant.Core.Bus.Replication.Contacts
{
    /// <summary>
    /// Static holder that is never instantiated; it only groups the six consumer types under names
    /// matching the ContactEvent message types.
    /// </summary>
    public static class ContactEventConsumerBase
    {
        public class Created(SagaBusContext sagaBusContext, IContactConsumerService consumerService) :
            MessageConsumerBase<ContactEvent.Created, IContact>(sagaBusContext)
        {
            private readonly IContactConsumerService _consumerService = consumerService;
            /// <summary>
            /// The delegate reads from its own ctx argument, not the captured context, and passes
            /// ctx.CancellationToken so the service call sees the same cancellation as the message
            /// delivery.
            /// </summary>
            public override Task<IContact> Consume(ConsumeContext<ContactEvent.Created> context)
            {
                return Consume(context, ctx =>
                {
                    // The same call as in Updated, so both event kinds produce an IContact through
                    // one service path.
                    return _consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken);
                });
            }
        }

        public class Updated(SagaBusContext sagaBusContext, IContactConsumerService consumerService) :
            MessageConsumerBase<ContactEvent.Updated, IContact>(sagaBusContext)
        {
            private readonly IContactConsumerService _consumerService = consumerService;
            public override Task<IContact> Consume(ConsumeContext<ContactEvent.Updated> context)
            {
                return Consume(context, ctx =>
                {
                    return _consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken);
                });
            }
        }

        public class Deleted(SagaBusContext sagaBusContext, IContactConsumerService consumerService) :
            MessageConsumerBase<ContactEvent.Deleted, bool>(sagaBusContext)
        {
            private readonly IContactConsumerService _consumerService = consumerService;
            /// <summary>
            /// The result is the bool from RemoveAsync; only the event's Id is used, and every
            /// other field on the Deleted message is ignored.
            /// </summary>
            public override Task<bool> Consume(ConsumeContext<ContactEvent.Deleted> context)
            {
                return Consume(context, ctx =>
                {
                    return _consumerService.RemoveAsync(ctx.Message.Id, ctx.CancellationToken);
                });
            }
        }

        /// <summary>
        /// The two IContact sequences in the result tuple are whatever AddOrUpdateRangeAsync
        /// returns; this consumer does not inspect or split them.
        /// </summary>
        public class BulkCreated(SagaBusContext sagaBusContext, IContactConsumerService consumerService) :
            MessageConsumerBase<ContactEvent.BulkCreated, (IEnumerable<IContact>, IEnumerable<IContact>)>(sagaBusContext)
        {
            private readonly IContactConsumerService _consumerService = consumerService;
            public override Task<(IEnumerable<IContact>, IEnumerable<IContact>)> Consume(ConsumeContext<ContactEvent.BulkCreated> context)
            {
                return Consume(context, ctx =>
                {
                    // The generic arguments pair the bulk message with its single-item event type:
                    // ContactEvent.Created here, and ContactEvent.Updated in BulkUpdated.
                    return _consumerService.AddOrUpdateRangeAsync<ContactEvent.BulkCreated, ContactEvent.Created>(ctx.Message, ctx.CancellationToken);
                });
            }
        }

        public class BulkUpdated(SagaBusContext sagaBusContext, IContactConsumerService consumerService) :
            MessageConsumerBase<ContactEvent.BulkUpdated, (IEnumerable<IContact>, IEnumerable<IContact>)>(sagaBusContext)
        {
            private readonly IContactConsumerService _consumerService = consumerService;
            public override Task<(IEnumerable<IContact>, IEnumerable<IContact>)> Consume(ConsumeContext<ContactEvent.BulkUpdated> context)
            {
                return Consume(context, ctx =>
                {
                    return _consumerService.AddOrUpdateRangeAsync<ContactEvent.BulkUpdated, ContactEvent.Updated>(ctx.Message, ctx.CancellationToken);
                });
            }
        }

        public class BulkDeleted(SagaBusContext sagaBusContext, IContactConsumerService consumerService) :
            MessageConsumerBase<ContactEvent.BulkDeleted, bool>(sagaBusContext)
        {
            private readonly IContactConsumerService _consumerService = consumerService;
            public override Task<bool> Consume(ConsumeContext<ContactEvent.BulkDeleted> context)
            {
                return Consume(context, ctx =>
                {
                    // Select is deferred, so the Ids are projected from Data only when
                    // RemoveRangeAsync enumerates them, and again on each further enumeration; an
                    // empty Data gives an empty Id sequence.
                    return _consumerService.RemoveRangeAsync(ctx.Message.Data.Select(x => x.Id), ctx.CancellationToken);
                });
            }
        }
    }
}
