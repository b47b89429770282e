/*
 * Message records for replicating participants. The group holds Created and Updated and their bulk
 * forms, with no delete record. Both single records carry every IParticipant property, audit
 * fields included, and Wiring maps them onto the local Participant entity. A participant belongs
 * to an event and may point to a contact through ContactId, as Program does by linking pa[0] to
 * c[2].
 */
using System;
using System.Collections.Generic;
using dalrimex.Participant.Core.Domain.Participants;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Replication.Participants;

/// <summary>
/// Groups the participant replication messages. Each single event has a bulk counterpart that
/// carries a list of it.
/// </summary>
public static class ParticipantEvent
{
    public sealed record Created : IParticipant
    {
        public Guid Id { get; set; }
        public Guid EventId { get; set; }
        /// <summary>
        /// The three optional ids stay null when the sender leaves them out, as for the guest
        /// participant in Program.
        /// </summary>
        public Guid? ContactId { get; set; }
        public Guid? ApplicationUserId { get; set; }
        public Guid? ProfileId { get; set; }
        public string Email { get; set; } = string.Empty;
        public string Firstname { get; set; } = string.Empty;
        public string Lastname { get; set; } = string.Empty;
        public string PhotoUrl { get; set; } = string.Empty;
        public string Biography { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to the enum's zero value unless it is set; Program's update sets it to
        /// Accepted.
        /// </summary>
        public ParticipantInvitationStatus InvitationStatus { get; set; }
        public string PrivilegesComment { get; set; } = string.Empty;
        public DateTime? CreditConsumptionDate { get; set; }
        /// <summary>
        /// DeletedAt is a nullable field on the record; the group has no separate delete message.
        /// </summary>
        public DateTime? DeletedAt { get; set; }
        public string Key { get; set; } = string.Empty;
        public string ExternalReference { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    public sealed record Updated : IParticipant
    {
        /// <summary>
        /// Repeats the full record, so an update that omits Email or Lastname sends them as empty
        /// strings.
        /// </summary>
        public Guid Id { get; set; }
        public Guid EventId { get; set; }
        public Guid? ContactId { get; set; }
        public Guid? ApplicationUserId { get; set; }
        public Guid? ProfileId { get; set; }
        public string Email { get; set; } = string.Empty;
        public string Firstname { get; set; } = string.Empty;
        public string Lastname { get; set; } = string.Empty;
        public string PhotoUrl { get; set; } = string.Empty;
        public string Biography { get; set; } = string.Empty;
        public ParticipantInvitationStatus InvitationStatus { get; set; }
        public string PrivilegesComment { get; set; } = string.Empty;
        public DateTime? CreditConsumptionDate { get; set; }
        public DateTime? DeletedAt { get; set; }
        public string Key { get; set; } = string.Empty;
        public string ExternalReference { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string? LastModifiedBy { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }

    public sealed record BulkCreated : IDataMessage<Created>
    {
        /// <summary>
        /// Defaults to an empty list; Program creates two participants with it.
        /// </summary>
        public IList<Created> Data { get; set; } = [];
    }

    public sealed record BulkUpdated : IDataMessage<Updated>
    {
        public IList<Updated> Data { get; set; } = [];
    }
}
