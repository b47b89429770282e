/*
 * Defines contact-specific records for replicated custom field values: single Created, Updated and
 * Deleted events, plus bulk wrappers that carry lists of them as IDataMessage payloads.
 */
using System.Collections.Generic;
using dalrimex.Bus.Contracts;
using dalrimex.Core.Dtos.Replication.EntityCustomFieldValues;

namespace dalrimex.Participant.Core.Bus.Replication.Contacts;

public static class ContactCustomFieldValuesEvent
{
    public record Created : Synced
    {
    }

    public record Updated : Synced
    {
    }

    /// <summary>
    /// The base is fully qualified because the bare name Deleted here would resolve to this nested
    /// record itself.
    /// </summary>
    public record Deleted : global::dalrimex.Core.Dtos.Replication.EntityCustomFieldValues.Deleted
    {
    }

    public record BulkCreated<TCreated>
        : IDataMessage<TCreated>
        where TCreated : Created
    {
        /// <summary>
        /// Starts as an empty list, so a bulk message built without data carries zero items rather
        /// than null.
        /// </summary>
        public IList<TCreated> Data { get; set; } = [];
    }

    public record BulkUpdated<TUpdated>
        : IDataMessage<TUpdated>
        where TUpdated : Updated
    {
        public IList<TUpdated> Data { get; set; } = [];
    }

    public record BulkDeleted<TDeleted>
        : IDataMessage<TDeleted>
        where TDeleted : Deleted
    {
        public IList<TDeleted> Data { get; set; } = [];
    }
}
