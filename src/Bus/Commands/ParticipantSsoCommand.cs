/*
 * Command record that asks for a resync keyed by a single event id.
 */
namespace dalrimex.Participant.Core.Bus.Commands;

public static class ParticipantSsoCommand 
{
	public sealed record ResyncByEvent(Guid EventId);
}
