/*
 * Auditable benefit contract for one event, implemented by the single benefit messages and
 * returned by the consumer service.
 */
namespace dalrimex.Participant.Core.Domain.Benefits;

using dalrimex.Core.Interfaces.Entity;

public interface IBenefit : IAuditable
{
  Guid Id { get; set; }
  Guid EventId { get; set; }
  string Name { get; set; }
  BenefitValueType ValueType { get; set; }
  BenefitCalculationType CalculationType { get; set; }
  int Order { get; set; }
  string ConcatSeparator { get; set; }
}
