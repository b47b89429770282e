/*
 * Source-generated regexes for checking and cleaning keys made of letters, digits, underscore and
 * hyphen.
 */
#region

using System.Text.RegularExpressions;
using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.Participants;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

#endregion

namespace dalrimex.Participant.Core.Persistence;

public abstract partial class ParticipantConfiguration {
    /// <summary>
    /// Matches each single disallowed character, for example the space in "a b".
    /// </summary>
    [GeneratedRegex("[^a-zA-Z0-9_\\-]", RegexOptions.Compiled)]
    public static partial Regex KeyReplaceRegex();

    /// <summary>
    /// Anchored whole-string check, so the empty string also passes.
    /// </summary>
    [GeneratedRegex("^[a-zA-Z0-9_-]*$", RegexOptions.Compiled)]
    public static partial Regex KeyRegex();
}
