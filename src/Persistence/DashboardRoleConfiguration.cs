/*
 * Maps a generic dashboard-role entity to registration.DashboardRole; Configure sets the table and
 * ConfigureEntity defines the composite key, column names and auditable properties.
 */
#region

using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.Dashboards;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

#endregion

namespace dalrimex.Participant.Core.Persistence;

public abstract class DashboardRoleConfiguration<TDashboardRole> : IEntityTypeConfiguration<TDashboardRole>
    where TDashboardRole : class, IDashboardRole {
    internal struct Columns {
        public const string RoleId = "ParticipantRoleId";
        public const string Order = "Order";
    }

    internal struct Table {
        public const string Schema = "registration";
        public const string Name = "DashboardRole";
    }

    public virtual void Configure(EntityTypeBuilder<TDashboardRole> builder) {
        builder.ToTable(Table.Name, Table.Schema);
        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TDashboardRole> builder) {
        // Allows one row per role per event; EventId gets no explicit column mapping below, so its
        // column name follows EF Core convention.
        builder.HasKey(t => new { t.ParticipantRoleId, t.EventId });

        // The property keeps the name ParticipantRoleId in the database, even though the constant
        // holding it is called RoleId.
        builder.Property(t => t.ParticipantRoleId)
            .HasColumnName(Columns.RoleId)
            .IsRequired();

        builder.Property(t => t.Order)
            .HasColumnName(Columns.Order)
            .IsRequired();

        builder.AddAuditableProperties();
    }
}
