/*
 * Contact contract with key, external reference and auditing members, linked to an operation
 * through OperationId.
 */
namespace dalrimex.Participant.Core.Domain.Contacts;

using dalrimex.Core.Interfaces.Entity;

public interface IContact : IKey, IExternalReference, IAuditable
{
  Guid Id { get; set; }
  Guid OperationId { get; set; }
  string Email { get; set; }
  string Firstname { get; set; }
  string Lastname { get; set; }
}
