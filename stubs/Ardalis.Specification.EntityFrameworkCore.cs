// Stand-in for Ardalis.Specification.EntityFrameworkCore, which is not served: WithSpecification
// hands on to the served Ardalis.Specification package's own WhereEvaluator.
namespace Ardalis.Specification.EntityFrameworkCore;

public static class SpecificationExtensions
{
    /// <summary>
    /// Applies the specification's Where clauses to the query.
    /// </summary>
    public static IQueryable<T> WithSpecification<T>(this IQueryable<T> source, ISpecification<T> specification)
        where T : class
        => WhereEvaluator.Instance.GetQuery(source, specification);
}
