/*
 * Auditable link between a participant role and a privilege, with an IsPotential flag.
 */
namespace dalrimex.Participant.Core.Domain.ParticipantRolePrivileges;

using dalrimex.Core.Interfaces.Entity;

public interface IParticipantRolePrivilege : IAuditable
{
  Guid ParticipantRoleId { get; set; }
  Guid PrivilegeId { get; set; }
  bool IsPotential { get; set; }
}
