/*
 * Names the possible states of a participant's invitation.
 */
namespace dalrimex.Participant.Core.Domain.Participants;

public enum ParticipantInvitationStatus
{
    Unsent,
    WaitingForAnswer,
    Accepted,
    Declined,
    Cancelled
}
