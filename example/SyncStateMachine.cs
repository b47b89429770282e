/*
 * Turns each of the four sync answers into a short-lived saga instance. The instance runs the
 * matching library activity, is finalized and is then removed. The two ids activities are closed
 * over the local Contact and Participant types; the full-data activities are not generic.
 * Instances live in the in-memory repository that Wiring registers.
 */
using dalrimex.Bus.Saga.Persistence.Base;
using dalrimex.Participant.Core.Bus.Saga.Contacts;
using dalrimex.Participant.Core.Bus.Saga.Participants;
using MassTransit;

namespace ParticipantExample;

/// <summary>
/// The sync saga of the calling service: each answer of the contact or participant service runs the
/// library's activity for it, then the instance ends.
/// </summary>
public class SyncStateMachine : MassTransitStateMachine<SagaState>
{
    /// <summary>
    /// Left as null! here; MassTransit assigns each event property when Event() declares it in the
    /// constructor.
    /// </summary>
    public Event<ContactGetAll.Response> ContactsReceived { get; private set; } = null!;
    public Event<ContactGetAll.IdsResponse> ContactIdsReceived { get; private set; } = null!;
    public Event<ParticipantGetAll.Response> ParticipantsReceived { get; private set; } = null!;
    public Event<ParticipantGetAll.IdsResponse> ParticipantIdsReceived { get; private set; } = null!;

    public SyncStateMachine()
    {
        InstanceState(x => x.CurrentState);
        // The example sets no CorrelationId header, so each message gets a fresh NewId and starts
        // its own instance.
        Event(() => ContactsReceived, x => x.CorrelateById(c => c.CorrelationId ?? NewId.NextGuid()));
        Event(() => ContactIdsReceived, x => x.CorrelateById(c => c.CorrelationId ?? NewId.NextGuid()));
        Event(() => ParticipantsReceived, x => x.CorrelateById(c => c.CorrelationId ?? NewId.NextGuid()));
        Event(() => ParticipantIdsReceived, x => x.CorrelateById(c => c.CorrelationId ?? NewId.NextGuid()));

        // Every event is handled only in the Initial state and finalizes at once, so no instance
        // waits for a second message.
        Initially(
            When(ContactsReceived).Activity(x => x.OfType<ContactGetAllActivityBase>()).Finalize(),
            When(ContactIdsReceived).Activity(x => x.OfType<ContactGetAllIdsActivityBase<Contact>>()).Finalize(),
            When(ParticipantsReceived).Activity(x => x.OfType<ParticipantGetAllActivityBase>()).Finalize(),
            When(ParticipantIdsReceived).Activity(x => x.OfType<ParticipantGetAllIdsActivityBase<Participant>>()).Finalize());

        // Finalized instances are removed from the repository instead of being kept.
        SetCompletedWhenFinalized();
    }
}
