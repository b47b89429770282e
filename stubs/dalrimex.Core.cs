// Stand-in for the maker's dalrimex.Core package, which no registry serves: only the members that
// dalrimex.Participant.Core calls.
using System.Text;
using dalrimex.Core.Interfaces.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Core.Interfaces.Entity
{
    /// <summary>
    /// Who created and last changed a record, and when.
    /// </summary>
    public interface IAuditable
    {
        string CreatedBy { get; set; }
        DateTime CreatedAt { get; set; }
        string? LastModifiedBy { get; set; }
        DateTime LastModifiedAt { get; set; }
    }

    public interface IKey
    {
        string Key { get; set; }
    }

    public interface IExternalReference
    {
        string ExternalReference { get; set; }
    }
}

namespace dalrimex.Core.Extensions.Persistence
{
    public static class PersistenceExtensions
    {
        /// <summary>
        /// Maps the four audit columns under their property names.
        /// </summary>
        public static void AddAuditableProperties<T>(this EntityTypeBuilder<T> builder) where T : class, IAuditable
        {
            builder.Property(t => t.CreatedBy).HasColumnName(nameof(IAuditable.CreatedBy));
            builder.Property(t => t.CreatedAt).HasColumnName(nameof(IAuditable.CreatedAt));
            builder.Property(t => t.LastModifiedBy).HasColumnName(nameof(IAuditable.LastModifiedBy));
            builder.Property(t => t.LastModifiedAt).HasColumnName(nameof(IAuditable.LastModifiedAt));
        }

        /// <summary>
        /// "registration.BenefitValueType" becomes "registration.benefit_value_type": an underscore goes
        /// before each capital that starts a word, and every other character, the dot too, stays.
        /// </summary>
        public static string ToSnakeCase(this string value)
        {
            var result = new StringBuilder(value.Length + 8);
            for (var i = 0; i < value.Length; i++)
            {
                var c = value[i];
                if (char.IsUpper(c) && i > 0 && char.IsLetterOrDigit(value[i - 1])
                    && (!char.IsUpper(value[i - 1]) || (i + 1 < value.Length && char.IsLower(value[i + 1]))))
                    result.Append('_');
                result.Append(char.ToLowerInvariant(c));
            }
            return result.ToString();
        }
    }
}

namespace dalrimex.Core.Dtos.Replication.EntityCustomFieldValues
{
    /// <summary>
    /// A custom field value of an entity that was created or changed.
    /// </summary>
    public record Synced;

    /// <summary>
    /// A custom field value of an entity that was removed.
    /// </summary>
    public record Deleted;
}
