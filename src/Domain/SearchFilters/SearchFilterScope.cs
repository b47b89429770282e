/*
 * Scopes a search filter can belong to; Participant is the only one.
 */
namespace dalrimex.Participant.Core.Domain.SearchFilters;

public enum SearchFilterScope
{
    Participant
}
