/*
 * Auditable cost center contract made of an id, an event id and a name.
 */
namespace dalrimex.Participant.Core.Domain.CostCenters;

using dalrimex.Core.Interfaces.Entity;

public interface ICostCenter : IAuditable
{
  Guid Id { get; set; }
  Guid EventId { get; set; }
  string Name { get; set; }
}
