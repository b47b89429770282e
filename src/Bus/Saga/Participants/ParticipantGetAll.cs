/*
 * Sync answers from the participant service. Response carries full participant records, which
 * Wiring maps onto the local Participant entity. IdsResponse carries only the ids.
 * SyncStateMachine hands each answer to its own library activity, and the ids activity is closed
 * over the local Participant type.
 */
using System;
using System.Collections.Generic;
using dalrimex.Participant.Core.Domain.Participants;
using dalrimex.Bus.Contracts;

namespace dalrimex.Participant.Core.Bus.Saga.Participants;

/// <summary>
/// Answers of the participant service during the sync saga: every participant, or only every
/// participant id.
/// </summary>
public static class ParticipantGetAll
{
    /// <summary>
    /// Has the same properties as ParticipantEvent.Created, so a participant looks the same whether
    /// it arrives by replication or by sync.
    /// </summary>
    public sealed record Data : IParticipant
    {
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

    /// <summary>
    /// Defaults to an empty list; Program's sync sends one walk-in participant.
    /// </summary>
    public sealed record Response : IDataMessage<Data>
    {
        public IList<Data> Data { get; set; } = [];
    }

    /// <summary>
    /// The ids of every participant; stored participants missing from it are removed.
    /// </summary>
    public sealed record IdsResponse : IDataMessage<Guid>
    {
        /// <summary>
        /// In Program this holds pa[0] and pa[2] and leaves out pa[1].
        /// </summary>
        public IList<Guid> Data { get; set; } = [];
    }
}
