namespace dalrimex.Participant.Core.Domain.SearchFilters;

public interface ISearchFilter
{
    Guid Id { get; set; }
    /// <summary>
    /// Part of the unique EventId, Scope and Name index.
    /// </summary>
    Guid EventId { get; set; }
    SearchFilterScope Scope { get; set; }
    string Name { get; set; }
    string Value { get; set; }
}
