using Ardalis.Specification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalrimex.Participant.Core.Domain.CostCenters.Specifications
{
    /// <summary>
    /// Specification class for CostCenter entity selection by Id.
    /// </summary>
    public class CostCenterByIdSpec : Specification<ICostCenter>
    {
        /// <summary>
        /// Constructor defining only one Id to be selected.
        /// </summary>
        /// <param name="id">Id to be selected</param>
        public CostCenterByIdSpec(Guid id)
            => Query.Where(x => x.Id == id);

        /// <summary>
        /// Constructor defining a collection of Ids to be selected.
        /// </summary>
        /// <param name="ids">Collection of Ids to be selected</param>
        public CostCenterByIdSpec(IEnumerable<Guid> ids)
            => Query.Where(x => ids.Contains(x.Id));
    }
}
