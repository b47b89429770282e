/*
 * Immutable command records for changing participant roles, singly or in bulk, and for updating an
 * invitation status.
 */
namespace dalrimex.Participant.Core.Bus.Commands;

public static class ParticipantCommand
{
    public sealed record AddOrRemoveRoles(Guid Id, IEnumerable<Guid> RoleIdsToAdd, IEnumerable<Guid> RoleIdsToRemove);

    /// <summary>
    /// Batches several single-participant role changes into one message.
    /// </summary>
    public sealed record BulkAddOrRemoveRoles(IEnumerable<AddOrRemoveRoles> Participants);

    public sealed record UpdateInvitationStatusWhenMailFacultySent(Guid Id, Guid EventId);
}
