/*
 * Defines participant custom field value replication messages: single created, updated and deleted
 * records, plus bulk wrappers that carry a list of them.
 */
using System.Collections.Generic;
using dalrimex.Bus.Contracts;
using dalrimex.Core.Dtos.Replication.EntityCustomFieldValues;

namespace dalrimex.Participant.Core.Bus.Replication.Participants;

public static class ParticipantCustomFieldValuesEvent
{
    public record Created : Synced;
    public record Updated : Synced;
    /// <summary>
    /// Created and Updated derive from Synced, but Deleted derives from the shared
    /// EntityCustomFieldValues Deleted record.
    /// </summary>
    public record Deleted : dalrimex.Core.Dtos.Replication.EntityCustomFieldValues.Deleted;

    public record BulkCreated<TCreated> : IDataMessage<TCreated> where TCreated : Created
    {
        /// <summary>
        /// Starts as an empty list, so it is non-null unless a caller assigns null.
        /// </summary>
        public IList<TCreated> Data { get; set; } = [];
    }

    public record BulkUpdated<TUpdated> : IDataMessage<TUpdated> where TUpdated : Updated
    {
        public IList<TUpdated> Data { get; set; } = [];
    }

    public record BulkDeleted<TDeleted> : IDataMessage<TDeleted> where TDeleted : Deleted
    {
        public IList<TDeleted> Data { get; set; } = [];
    }
}
