/*
 * Auditable entry that places a participant role on an event with an Order value.
 */
namespace dalrimex.Participant.Core.Domain.Dashboards;

using dalrimex.Core.Interfaces.Entity;

public interface IDashboardRole : IAuditable
{
  Guid ParticipantRoleId { get; set; }
  Guid EventId { get; set; }
  int Order { get; set; }
}
