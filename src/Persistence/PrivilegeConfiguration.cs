using dalrimex.Core;
using dalrimex.Participant.Core.Domain.Privileges;
using dalrimex.Participant.Core.Domain.Privileges.Specifications;
using dalrimex.Participant.Core.Domain.PrivilegeBenefitValues;
using System.Text.RegularExpressions;

namespace dalrimex.Participant.Core.Persistence
{
    public abstract partial class PrivilegeConfiguration
    {
        /// <summary>
        /// Matches each character that the privilege key check forbids. Replacing matches with ""
        /// turns "a b!c" into "abc".
        /// </summary>
        [GeneratedRegex("[^a-zA-Z0-9_\\-]", RegexOptions.Compiled)]
        public static partial Regex KeyReplaceRegex();

        /// <summary>
        /// Matches a whole string made only of allowed characters. Because of the *, the empty
        /// string also matches.
        /// </summary>
        [GeneratedRegex("^[a-zA-Z0-9_-]*$", RegexOptions.Compiled)]
        public static partial Regex KeyRegex();
    }
}
