/*
 * Maps a generic participant-benefit value to registration.ParticipantBenefitValue; Configure
 * picks the table, then ConfigureEntity sets a composite key, column names and auditable
 * properties.
 */
#region

using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.ParticipantBenefitValues;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

#endregion

namespace dalrimex.Participant.Core.Persistence;

public abstract class ParticipantBenefitValueConfiguration<TParticipantBenefitValue>
    : IEntityTypeConfiguration<TParticipantBenefitValue> where TParticipantBenefitValue : class,
    IParticipantBenefitValue {
    internal struct Columns {
        public const string ParticipantId = "ParticipantId";
        public const string BenefitId = "BenefitId";
        public const string CostCenterId = "CostCenterId";
        public const string Value = "Value";
    }

    internal struct Table {
        public const string Schema = "registration";
        public const string Name = "ParticipantBenefitValue";
    }

    /// <summary>
    /// Virtual, so a derived configuration can change the table mapping and still call
    /// ConfigureEntity for the rest.
    /// </summary>
    public virtual void Configure(EntityTypeBuilder<TParticipantBenefitValue> builder) {
        builder.ToTable(Table.Name, Table.Schema);
        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TParticipantBenefitValue> builder) {
        // A participant holds at most one value per benefit; saving a second row for the same
        // (ParticipantId, BenefitId) pair conflicts on the key.
        builder.HasKey(t => new { t.ParticipantId, t.BenefitId });

        builder.Property(t => t.ParticipantId)
            .HasColumnName(Columns.ParticipantId)
            .IsRequired();

        builder.Property(t => t.BenefitId)
            .HasColumnName(Columns.BenefitId)
            .IsRequired();

        // CostCenterId and Value are not marked required, so whether they accept null follows
        // their CLR types by EF Core convention.
        builder.Property(t => t.CostCenterId)
            .HasColumnName(Columns.CostCenterId);

        builder.Property(t => t.Value)
            .HasColumnName(Columns.Value);

        builder.AddAuditableProperties();
    }
}
