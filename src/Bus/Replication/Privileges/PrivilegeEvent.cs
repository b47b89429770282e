/*
 * Message records for replicating privileges. A privilege belongs to an event, may point to a cost
 * center and carries a Key and an Order. Created and Updated map onto the local Privilege entity
 * in Wiring. Deleted holds only the id, and each bulk record wraps a list of the matching single
 * record.
 */
using System;
using System.Collections.Generic;
using dalrimex.Participant.Core.Domain.Privileges;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Replication.Privileges;

/// <summary>
/// Groups the privilege replication messages. Each single event has a bulk counterpart that carries
/// a list of it.
/// </summary>
public static class PrivilegeEvent
{
    public sealed record Created : IPrivilege
    {
        public Guid Id { get; set; }
        public Guid EventId { get; set; }
        /// <summary>
        /// Optional: Program creates the Guest privilege without a cost center.
        /// </summary>
        public Guid? CostCenterId { get; set; }
        public string Name { get; set; } = string.Empty;
        public int Order { get; set; }
        public string Key { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    public sealed record Updated : IPrivilege
    {
        public Guid Id { get; set; }
        public Guid EventId { get; set; }
        public Guid? CostCenterId { get; set; }
        public string Name { get; set; } = string.Empty;
        public int Order { get; set; }
        public string Key { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    public sealed record Deleted
    {
        public Guid Id { get; set; }
    }

    public sealed record BulkCreated : IDataMessage<Created>
    {
        public IList<Created> Data { get; set; } = [];
    }

    public sealed record BulkUpdated : IDataMessage<Updated>
    {
        /// <summary>
        /// Program sends a stored privilege and a new one in the same list.
        /// </summary>
        public IList<Updated> Data { get; set; } = [];
    }

    public sealed record BulkDeleted : IDataMessage<Deleted>
    {
        public IList<Deleted> Data { get; set; } = [];
    }
}
