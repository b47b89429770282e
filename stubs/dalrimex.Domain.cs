// Stand-in for the navigation types of the maker's dalrimex.Agency.Core and dalrimex.Role.Core
// packages, which no registry serves: IParticipantWithNavigation names them and calls no member.
namespace dalrimex.Agency.Core.Domain.Operations
{
    public interface IEvent;
}

namespace dalrimex.Role.Core.Domain.Profiles
{
    public interface IProfile;
}
