using Ardalis.Specification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalrimex.Participant.Core.Domain.Contacts.Specifications
{
    /// <summary>
    /// Specification class for Contact entity selection by Id.
    /// </summary>
    public class ContactByIdSpec : Specification<IContact>
    {
        /// <summary>
        /// Constructor defining only one Id to be selected.
        /// </summary>
        /// <param name="id">Id to be selected</param>
        public ContactByIdSpec(Guid id)
            => Query.Where(x => x.Id == id);

        /// <summary>
        /// Constructor defining a collection of Ids to be selected.
        /// </summary>
        /// <param name="ids">Collection of Ids to be selected</param>
        public ContactByIdSpec(IEnumerable<Guid> ids)
            => Query.Where(x => ids.Contains(x.Id));
    }
}
