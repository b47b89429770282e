/*
 * Participant contract with key, external reference and auditing members, tied to an event through
 * EventId.
 */
namespace dalrimex.Participant.Core.Domain.Participants;

using dalrimex.Core.Interfaces.Entity;

public interface IParticipant : IKey, IExternalReference, IAuditable
{
  Guid Id { get; set; }
  Guid EventId { get; set; }
  /// <summary>
  /// ContactId, ApplicationUserId and ProfileId are nullable, so a participant can exist without
  /// any of these links.
  /// </summary>
  Guid? ContactId { get; set; }
  Guid? ApplicationUserId { get; set; }
  Guid? ProfileId { get; set; }
  string Email { get; set; }
  string Firstname { get; set; }
  string Lastname { get; set; }
  string PhotoUrl { get; set; }
  string Biography { get; set; }
  ParticipantInvitationStatus InvitationStatus { get; set; }
  string PrivilegesComment { get; set; }
  DateTime? CreditConsumptionDate { get; set; }
  DateTime? DeletedAt { get; set; }
}
