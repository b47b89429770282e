/*
 * Base EF Core mapping for benefit entities in the registration.Benefit table. Configure sets the
 * table and then calls ConfigureEntity, which sets the key, a unique index, the column names from
 * Columns and the audit fields. Subclasses can override Configure to change the table yet reuse
 * ConfigureEntity.
 */
using dalrimex.Core.Extensions.Persistence;
using dalrimex.Participant.Core.Domain.Benefits;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract class BenefitConfiguration<TBenefit> : IEntityTypeConfiguration<TBenefit>
    where TBenefit : class, IBenefit
{
    public virtual void Configure(EntityTypeBuilder<TBenefit> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);
        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TBenefit> builder)
    {
        builder.HasKey(t => t.Id);
        // A second benefit with the same Name under the same EventId is rejected by the database.
        builder.HasIndex(t => new { t.EventId, t.Name }).IsUnique();

        // The default comes from PostgreSQL's uuid_generate_v4(), which belongs to the uuid-ossp
        // extension, so that extension must be installed in the database.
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

        builder.Property(t => t.ValueType)
            .HasColumnName(Columns.ValueType)
            .IsRequired();

        builder.Property(t => t.CalculationType)
            .HasColumnName(Columns.CalculationType)
            .IsRequired();

        builder.Property(t => t.Order)
            .HasColumnName(Columns.Order)
            .IsRequired();

        // Unlike the other columns it is not marked required, so its nullability follows the CLR
        // type of ConcatSeparator.
        builder.Property(t => t.ConcatSeparator)
            .HasColumnName(Columns.ConcatSeparator);

        builder.AddAuditableProperties();
    }

    internal struct Columns
    {
        public const string Id = "Id";
        public const string EventId = "EventId";
        public const string Name = "Name";
        public const string ValueType = "ValueType";
        public const string CalculationType = "CalculationType";
        public const string Order = "Order";
        public const string ConcatSeparator = "ConcatSeparator";
    }

    internal struct Table
    {
        public const string Schema = "registration";
        public const string Name = "Benefit";
    }
}
