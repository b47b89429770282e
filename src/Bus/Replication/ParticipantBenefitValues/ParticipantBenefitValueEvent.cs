/*
 * Defines the replication messages for participant benefit values as records nested under one
 * static class. Created and Updated carry the full value and its audit stamps, Deleted carries
 * only the two ids, and each Bulk record wraps a list of one of these three.
 */
using System;
using System.Collections.Generic;
using dalrimex.Core.Interfaces.Entity;
using dalrimex.Participant.Core.Domain.ParticipantBenefitValues;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Replication.ParticipantBenefitValues;

public static class ParticipantBenefitValueEvent
{
    /// <summary>
    /// Being a record, two instances with equal property values compare equal; LastModifiedBy here
    /// is nullable yet starts as an empty string.
    /// </summary>
    public sealed record Created : IParticipantBenefitValue, IAuditable
    {
        public Guid ParticipantId { get; set; }
        public Guid BenefitId { get; set; }
        public Guid? CostCenterId { get; set; }
        public string? Value { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; } = string.Empty;
        public DateTime LastModifiedAt { get; set; }
    }

    public sealed record Updated : IParticipantBenefitValue, IAuditable
    {
        public Guid ParticipantId { get; set; }
        public Guid BenefitId { get; set; }
        public Guid? CostCenterId { get; set; }
        public string? Value { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string LastModifiedBy { get; set; } = string.Empty;
        public DateTime LastModifiedAt { get; set; }
    }

    /// <summary>
    /// Holds only ParticipantId and BenefitId, with no cost center, value or audit fields.
    /// </summary>
    public sealed record Deleted
    {
        public Guid ParticipantId { get; set; }
        public Guid BenefitId { get; set; }
    }

    public sealed record BulkCreated : IDataMessage<Created>
    {
        /// <summary>
        /// Starts as an empty list, so a message whose Data is never set carries zero items rather
        /// than null.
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
