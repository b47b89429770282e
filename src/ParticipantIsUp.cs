/*
 * A command record that derives from IsUpCommand and adds no members of its own.
 */
using dalrimex.Bus.Saga.Contracts;

namespace dalrimex.Participant.Core
{
    public record ParticipantIsUp
        : IsUpCommand;
}
