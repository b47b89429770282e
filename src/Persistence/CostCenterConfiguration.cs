/*
 * Maps a generic cost-center entity to registration.CostCenter for EF Core: Configure sets the
 * table, then ConfigureEntity defines the key, a unique (EventId, Name) index, required columns
 * and the shared auditable properties.
 */
#region

using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.CostCenters;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

#endregion

namespace dalrimex.Participant.Core.Persistence;

public abstract class CostCenterConfiguration<TCostCenter> : IEntityTypeConfiguration<TCostCenter>
    where TCostCenter : class, ICostCenter {
    internal struct Columns {
        public const string Id = "Id";
        public const string EventId = "EventId";
        public const string Name = "Name";
    }

    internal struct Table {
        public const string Schema = "registration";
        public const string Name = "CostCenter";
    }

    public virtual void Configure(EntityTypeBuilder<TCostCenter> builder) {
        builder.ToTable(Table.Name, Table.Schema);
        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TCostCenter> builder) {
        builder.HasKey(t => t.Id);

        // Names are unique per event only: two rows with the same EventId and the Name "Travel"
        // collide, while the same name under another event is allowed.
        builder.HasIndex(t => new { t.EventId, t.Name }).IsUnique();

        builder.Property(t => t.Id)
            .HasColumnName(Columns.Id)
            .HasDefaultValueSql("uuid_generate_v4()")
            .IsRequired();

        builder.Property(t => t.EventId)
            .HasColumnName(Columns.EventId)
            .IsRequired();

        builder.Property(t => t.Name)
            .HasColumnName(Columns.Name)
            .IsRequired();

        builder.AddAuditableProperties();
    }
}
