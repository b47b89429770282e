/*
 * EF Core mapping for contacts in the registration.Contact table, plus two generated regexes over
 * one character set: letters, digits, underscore and hyphen. Configure adds a database check on
 * Key, then ConfigureEntity sets the key, a unique index, the column names and the audit fields.
 */
using System.Text.RegularExpressions;
using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract partial class ContactConfiguration
{
    /// <summary>
    /// Matches each single character outside the allowed set; for example, replacing matches in "a
    /// b.c" with "_" gives "a_b_c".
    /// </summary>
    [GeneratedRegex("[^a-zA-Z0-9_\\-]", RegexOptions.Compiled)]
    public static partial Regex KeyReplaceRegex();
    
    /// <summary>
    /// Matches a whole string made only of allowed characters; because of * it also matches an
    /// empty string.
    /// </summary>
    [GeneratedRegex("^[a-zA-Z0-9_-]*$", RegexOptions.Compiled)]
    public static partial Regex KeyRegex();
}

public abstract class ContactConfiguration<TContact> : ContactConfiguration, IEntityTypeConfiguration<TContact>
    where TContact : class, IContact
{

    public virtual void Configure(EntityTypeBuilder<TContact> builder)
    {
        // PostgreSQL's ~ with + requires Key to hold at least one allowed character; the SQL names
        // "Key" literally, so it must match Columns.Key.
        builder
            .ToTable(Table.Name, Table.Schema,
                        t => t.HasCheckConstraint("chk_contact_key", "\"Key\" ~ '^[a-zA-Z0-9_\\-]+$'"));

        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TContact> builder)
    {
        builder.HasKey(t => t.Id);
        // A null Email counts as distinct in a default PostgreSQL unique index, so contacts
        // without an email may share an OperationId.
        builder.HasIndex(t => new { t.OperationId, t.Email }).IsUnique();

        builder.Property(t => t.Id)
            .HasColumnName(Columns.Id)
            .HasDefaultValueSql("uuid_generate_v4()")
            .IsRequired();

        builder.Property(t => t.OperationId)
            .HasColumnName(Columns.OperationId)
            .IsRequired();

        builder.Property(t => t.Key)
            .HasColumnName(Columns.Key)
            .IsRequired();

        builder.Property(t => t.Email)
            .HasColumnName(Columns.Email);

        builder.Property(t => t.Firstname)
            .HasColumnName(Columns.Firstname);

        builder.Property(t => t.Lastname)
            .HasColumnName(Columns.Lastname);

        builder.Property(t => t.ExternalReference)
            .HasColumnName(Columns.ExternalReference);

        builder.AddAuditableProperties();
    }

    internal struct Columns
    {
        public const string Id = "Id";
        public const string OperationId = "OperationId";
        public const string Key = "Key";
        public const string Email = "Email";
        public const string Firstname = "Firstname";
        public const string Lastname = "Lastname";
        public const string ExternalReference = "ExternalReference";
    }

    internal struct Table
    {
        public const string Schema = "registration";
        public const string Name = "Contact";
    }
}
