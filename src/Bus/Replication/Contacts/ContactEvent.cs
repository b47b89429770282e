/*
 * Message records for replicating contacts. A contact belongs to an operation through OperationId,
 * not to an event. Created and Updated carry every IContact property, audit fields included, and
 * Wiring maps both onto the local Contact entity. Deleted holds only the id, and each bulk record
 * wraps a list of the matching single record.
 */
using System;
using System.Collections.Generic;
using dalrimex.Participant.Core.Domain.Contacts;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Replication.Contacts;

/// <summary>
/// Groups the contact replication messages. Each single event has a bulk counterpart that carries a
/// list of it.
/// </summary>
public static class ContactEvent
{
    public sealed record Created : IContact
    {
        public Guid Id { get; set; }
        public Guid OperationId { get; set; }
        public string Key { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Firstname { get; set; } = string.Empty;
        public string Lastname { get; set; } = string.Empty;
        public string ExternalReference { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    /// <summary>
    /// Carries the full contact, not a change set: properties left unset are sent as their
    /// defaults.
    /// </summary>
    public sealed record Updated : IContact
    {
        public Guid Id { get; set; }
        public Guid OperationId { get; set; }
        public string Key { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Firstname { get; set; } = string.Empty;
        public string Lastname { get; set; } = string.Empty;
        public string ExternalReference { get; set; } = string.Empty;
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
        /// <summary>
        /// Defaults to an empty list; Program sends two contacts in one BulkCreated.
        /// </summary>
        public IList<Created> Data { get; set; } = [];
    }

    public sealed record BulkUpdated : IDataMessage<Updated>
    {
        public IList<Updated> Data { get; set; } = [];
    }

    public sealed record BulkDeleted : IDataMessage<Deleted>
    {
        public IList<Deleted> Data { get; set; } = [];
    }
}
