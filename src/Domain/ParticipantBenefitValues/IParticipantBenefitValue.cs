/*
 * Auditable value of one benefit for one participant. The value is kept as a string, and the cost
 * center id is optional.
 */
namespace dalrimex.Participant.Core.Domain.ParticipantBenefitValues;

using dalrimex.Core.Interfaces.Entity;

public interface IParticipantBenefitValue : IAuditable
{
  Guid ParticipantId { get; set; }
  Guid BenefitId { get; set; }
  Guid? CostCenterId { get; set; }
  string Value  { get; set; }
}
