/*
 * Maps a participant role privilege link onto the registration.ParticipantRolePrivilege table for
 * Entity Framework Core. Configure names the table, then ConfigureEntity sets a composite key,
 * three required columns and the shared audit mapping. An override of Configure can call
 * ConfigureEntity on its own.
 */
using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.ParticipantRolePrivileges;
using dalrimex.Participant.Core.Domain.Participants;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract class ParticipantRolePrivilegeConfiguration<TParticipantRolePrivilege> : IEntityTypeConfiguration<TParticipantRolePrivilege>
    where TParticipantRolePrivilege : class, IParticipantRolePrivilege
{
    public virtual void Configure(EntityTypeBuilder<TParticipantRolePrivilege> builder) {
        builder.ToTable(Table.Name, Table.Schema);
        ConfigureEntity(builder);
    }

    protected void ConfigureEntity (EntityTypeBuilder<TParticipantRolePrivilege> builder)
    {
        // The composite key allows one row per role and privilege pair, so inserting the same pair
        // twice fails.
        builder.HasKey(t => new { t.ParticipantRoleId, t.PrivilegeId });

        builder.Property(t => t.ParticipantRoleId)
               .IsRequired()
               .HasColumnName(Columns.ParticipantRoleId);

        builder.Property(t => t.PrivilegeId)
               .IsRequired()
               .HasColumnName(Columns.PrivilegeId);

        // IsPotential is required, so every link stores an explicit flag.
        builder.Property(t => t.IsPotential)
               .IsRequired()
               .HasColumnName(Columns.IsPotential);

        builder.AddAuditableProperties();
    }

    internal struct Table
    {
        public const string Schema = "registration";
        public const string Name = "ParticipantRolePrivilege";
    }

    /// <summary>
    /// Each column name equals its property name.
    /// </summary>
    internal struct Columns
    {
        public const string ParticipantRoleId = "ParticipantRoleId";
        public const string PrivilegeId = "PrivilegeId";
        public const string IsPotential = "IsPotential";
    }
}
