using System;
using System.Collections.Generic;
using dalrimex.Participant.Core.Domain.Contacts;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Saga.Contacts;

/// <summary>
/// Answers of the contact service during the sync saga: every contact, or only every contact id.
/// </summary>
public static class ContactGetAll
{
    public sealed record Data : IContact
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

    public sealed record Response : IDataMessage<Data>
    {
        public IList<Data> Data { get; set; } = [];
    }

    /// <summary>
    /// The ids of every contact; stored contacts missing from it are removed.
    /// </summary>
    public sealed record IdsResponse : IDataMessage<Guid>
    {
        public IList<Guid> Data { get; set; } = [];
    }
}
