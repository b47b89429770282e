/*
 * Contract for a stored key record that holds a prefix and a read-only counter for one operation
 * and entity kind.
 */
namespace dalrimex.Participant.Core.Domain.FunctionalKeys;

public interface IFunctionalKey
{
    Guid Id { get; set; }

    Guid OperationId { get; set; }

    EntityType EntityType { get; set; }

    string Prefix { get; set; }

    uint Counter { get; }
}
