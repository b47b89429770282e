/*
 * Receives participant replication events from MassTransit and passes each message to
 * IParticipantConsumerService inside the shared MessageConsumerBase.Consume wrapper, which gets
 * the SagaBusContext at construction. Single Created and Updated events both go to
 * AddOrUpdateAsync and return one IParticipant. The bulk events go to AddOrUpdateRangeAsync, typed
 * with the bulk event and its single-event counterpart, and return a pair of participant
 * sequences. The four consumers differ only in their message type and in which service call they
 * make.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Participants;

using dalrimex.Bus.Replication;
using dalrimex.Bus.Saga.Services;
using MassTransit;

using dalrimex.Participant.Core.Domain.Participants;

public static class ParticipantEventConsumerBase
{
    public class Created : MessageConsumerBase<ParticipantEvent.Created, IParticipant>
    {
        private IParticipantConsumerService _consumerService;

        public Created(SagaBusContext sagaBusContext, IParticipantConsumerService consumerService)
            : base(sagaBusContext)
        {
            _consumerService = consumerService;
        }

        /// <summary>
        /// The lambda's context parameter shadows the method's own, so the service reads Message
        /// and CancellationToken from whichever context base.Consume passes in.
        /// </summary>
        public override Task<IParticipant> Consume(ConsumeContext<ParticipantEvent.Created> context)
        {
            return base.Consume(context, context =>
            {
                return _consumerService.AddOrUpdateAsync(context.Message, context.CancellationToken);
            });
        }
    }
    /// <summary>
    /// This uses the same AddOrUpdateAsync call as Created, so this code handles a create event and
    /// an update event the same way.
    /// </summary>
    public class Updated : MessageConsumerBase<ParticipantEvent.Updated, IParticipant>
    {
        private IParticipantConsumerService _consumerService;

        public Updated(SagaBusContext sagaBusContext, IParticipantConsumerService consumerService)
            : base(sagaBusContext)
        {
            _consumerService = consumerService;
        }

        public override Task<IParticipant> Consume(ConsumeContext<ParticipantEvent.Updated> context)
        {
            return base.Consume(context, context =>
            {
                return _consumerService.AddOrUpdateAsync(context.Message, context.CancellationToken);
            });
        }
    }

    /// <summary>
    /// The tuple result is whatever pair of participant sequences AddOrUpdateRangeAsync returns,
    /// passed through unchanged.
    /// </summary>
    public class BulkCreated : MessageConsumerBase<ParticipantEvent.BulkCreated, (IEnumerable<IParticipant>, IEnumerable<IParticipant>)>
    {
        private IParticipantConsumerService _consumerService;

        public BulkCreated(SagaBusContext sagaBusContext, IParticipantConsumerService consumerService)
            : base(sagaBusContext)
        {
            _consumerService = consumerService;
        }

        public override Task<(IEnumerable<IParticipant>, IEnumerable<IParticipant>)> Consume(ConsumeContext<ParticipantEvent.BulkCreated> context)
        {
            return base.Consume(context, context =>
            {
                // The second type argument names the single-event type that matches the bulk
                // message, here Created; BulkUpdated pairs with Updated in the same way.
                return _consumerService.AddOrUpdateRangeAsync<ParticipantEvent.BulkCreated, ParticipantEvent.Created>(context.Message, context.CancellationToken);
            });
        }
    }
    public class BulkUpdated : MessageConsumerBase<ParticipantEvent.BulkUpdated, (IEnumerable<IParticipant>, IEnumerable<IParticipant>)>
    {
        private IParticipantConsumerService _consumerService;

        public BulkUpdated(SagaBusContext sagaBusContext, IParticipantConsumerService consumerService)
            : base(sagaBusContext)
        {
            _consumerService = consumerService;
        }

        public override Task<(IEnumerable<IParticipant>, IEnumerable<IParticipant>)> Consume(ConsumeContext<ParticipantEvent.BulkUpdated> context)
        {
            return base.Consume(context, context =>
            {
                return _consumerService.AddOrUpdateRangeAsync<ParticipantEvent.BulkUpdated, ParticipantEvent.Updated>(context.Message, context.CancellationToken);
            });
        }
    }
}
