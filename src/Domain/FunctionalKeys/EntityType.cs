/*
 * Kinds of entity a functional key belongs to, with fixed numeric values.
 */
namespace dalrimex.Participant.Core.Domain.FunctionalKeys;

public enum EntityType
{
    Participant = 1,
    Privilege = 2
}
