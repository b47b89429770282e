/*
 * Message records for replicating benefits into the calling service. Created and Updated each
 * carry the full state of a benefit, audit fields included. They implement IBenefit with the same
 * properties as the local Benefit entity, which Wiring maps them onto. Deleted carries only the
 * id. Each bulk record wraps a list of one single record through IDataMessage.
 */
using System;
using System.Collections.Generic;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

/// <summary>
/// Groups the benefit replication messages. Each single event has a bulk counterpart that carries a
/// list of it.
/// </summary>
public static class BenefitEvent
{
    public sealed record Created : IBenefit
    {
        public Guid Id { get; set; }
        public Guid EventId { get; set; }
        public string Name { get; set; } = string.Empty;
        public BenefitValueType ValueType { get; set; }
        public BenefitCalculationType CalculationType { get; set; }
        public int Order { get; set; }
        public string ConcatSeparator { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    /// <summary>
    /// Same shape as Created, so an update replaces every property; any property the sender leaves
    /// unset travels as its default.
    /// </summary>
    public sealed record Updated : IBenefit
    {
        public Guid Id { get; set; }
        public Guid EventId { get; set; }
        public string Name { get; set; } = string.Empty;
        public BenefitValueType ValueType { get; set; }
        public BenefitCalculationType CalculationType { get; set; }
        public int Order { get; set; }
        public string ConcatSeparator { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    /// <summary>
    /// Has no other fields, so a delete identifies the benefit only by Id.
    /// </summary>
    public sealed record Deleted
    {
        public Guid Id { get; set; }
    }

    public sealed record BulkCreated : IDataMessage<Created>
    {
        /// <summary>
        /// Data starts as an empty list, so a bulk message built without items is empty rather than
        /// null.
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
