/*
 * Maps a privilege benefit value onto the registration.PrivilegeBenefitValue table for Entity
 * Framework Core. Configure names the table and hands off to ConfigureEntity, which sets the
 * composite key, the required columns and the shared audit mapping.
 */
using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.PrivilegeBenefitValues;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract class PrivilegeBenefitValueConfiguration<TPrivilegeBenefitValue> : IEntityTypeConfiguration<TPrivilegeBenefitValue>
    where TPrivilegeBenefitValue : class, IPrivilegeBenefitValue
{
    public virtual void Configure(EntityTypeBuilder<TPrivilegeBenefitValue> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);
        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TPrivilegeBenefitValue> builder)
    {
        // Keying on PrivilegeId and BenefitId gives each privilege at most one Value per benefit,
        // so a second row for the same pair is rejected.
        builder.HasKey(t => new { t.PrivilegeId, t.BenefitId });

        builder.Property(t => t.PrivilegeId)
               .IsRequired()
               .HasColumnName(Columns.PrivilegeId);

        builder.Property(t => t.BenefitId)
               .IsRequired()
               .HasColumnName(Columns.BenefitId);

        // Value is required, so a pair cannot be stored without one.
        builder.Property(t => t.Value)
               .IsRequired()
               .HasColumnName(Columns.Value);

        builder.AddAuditableProperties();
    }

    internal struct Table
    {
        public const string Schema = "registration";
        public const string Name = "PrivilegeBenefitValue";
    }
    internal struct Columns
    {
        public const string PrivilegeId = "PrivilegeId";
        public const string BenefitId = "BenefitId";
        public const string Value = "Value";
    }
}
