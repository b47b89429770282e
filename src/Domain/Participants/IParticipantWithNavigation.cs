/*
 * Adds key, external reference and audit members to a participant, plus its related event, contact
 * and profile.
 */
using dalrimex.Agency.Core.Domain.Operations;
using dalrimex.Core.Interfaces.Entity;
using dalrimex.Participant.Core.Domain.Contacts;
using dalrimex.Role.Core.Domain.Profiles;
namespace dalrimex.Participant.Core.Domain.Participants;

public interface IParticipantWithNavigation : IParticipant, IKey, IExternalReference, IAuditable
{
    IEvent Event { get; }
    /// <summary>
    /// Unlike Event and Profile, this may be null.
    /// </summary>
    IContact? Contact { get; }
    IProfile Profile { get; }
}
