/*
 * Maps a participant entity type onto the registration.Participant table for Entity Framework
 * Core, with a database check that limits Key to letters, digits, underscore and hyphen. Configure
 * sets the table and the check, then calls ConfigureEntity, which sets the primary key, an index,
 * the column names, the database defaults and the shared audit mapping. A subclass that overrides
 * Configure can call ConfigureEntity on its own to reuse the column mapping. The table and column
 * names come from the nested constant structs.
 */
using Ardalis.Specification;
using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.Participants;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract class ParticipantConfiguration<TParticipant> : ParticipantConfiguration, IEntityTypeConfiguration<TParticipant>
    where TParticipant : class, IParticipant
{
    public virtual void Configure(EntityTypeBuilder<TParticipant> builder) {
        // The PostgreSQL ~ operator needs at least one allowed character, so "vip_01" passes while
        // "" or "a b" is rejected by the database. A NULL Key does not violate the check.
        builder.ToTable(Table.Name, Table.Schema, t => t
        .HasCheckConstraint("chk_participant_key", "\"Key\" ~ '^[a-zA-Z0-9_\\-]+$'"));
        ConfigureEntity(builder);
    }
    protected void ConfigureEntity(EntityTypeBuilder<TParticipant> builder)
    {
        builder.HasKey(t => t.Id);

        // Indexes DeletedAt so queries that filter on that column need not scan the whole table.
        builder.HasIndex(t => t.DeletedAt);

        builder.Property(t => t.Id)
               .IsRequired()
               .HasDefaultValueSql("uuid_generate_v4()")
               .HasColumnName(Columns.Id);

        builder.Property(t => t.EventId)
               .IsRequired()
               .HasColumnName(Columns.EventId);

        builder.Property(t => t.ContactId)
               .HasColumnName(Columns.ContactId);

        builder.Property(t => t.ApplicationUserId)
               .HasColumnName(Columns.ApplicationUserId);

        builder.Property(t => t.ProfileId)
               .HasColumnName(Columns.ProfileId);

        builder.Property(t => t.Email)
               .HasColumnName(Columns.Email);

        builder.Property(t => t.Firstname)
               .HasColumnName(Columns.Firstname);

        builder.Property(t => t.Lastname)
               .HasColumnName(Columns.Lastname);

        builder.Property(t => t.InvitationStatus)
               .HasColumnName(Columns.InvitationStatus)
               .HasDefaultValue(ParticipantInvitationStatus.Unsent);

        builder.Property(t => t.ExternalReference)
               .HasColumnName(Columns.ExternalReference);

        builder.Property(t => t.Key)
               .HasColumnName(Columns.Key);

        builder.Property(t => t.PrivilegesComment)
               .HasColumnName(Columns.PrivilegesComment);

        builder.Property(t => t.CreditConsumptionDate)
               .HasColumnName(Columns.CreditConsumptionDate);

        builder.Property(t => t.DeletedAt)
               .HasColumnName(Columns.DeletedAt);

        // Applies the shared audit mapping after the entity's own columns.
        builder.AddAuditableProperties();
    }

    /// <summary>
    /// These constants are private, so only this class reads them.
    /// </summary>
    private struct Table
    {
        public const string Schema = "registration";
        public const string Name = "Participant";
    }
    private struct Columns
    {
        public const string Id = "Id";
        public const string EventId = "EventId";
        public const string ContactId = "ContactId";
        public const string ApplicationUserId = "ApplicationUserId";
        public const string ProfileId = "ProfileId";
        public const string Email = "Email";
        public const string Firstname = "Firstname";
        public const string Lastname = "Lastname";
        public const string InvitationStatus = "InvitationStatus";
        public const string ExternalReference = "ExternalReference";
        public const string Key = "Key";
        public const string PrivilegesComment = "PrivilegesComment";
        public const string CreditConsumptionDate = "CreditConsumptionDate";
        public const string DeletedAt = "DeletedAt";
    }
}
