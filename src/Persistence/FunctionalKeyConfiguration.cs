/*
 * Maps any functional key entity type onto the registration.FunctionalKey table for Entity
 * Framework Core. Configure names the table and then calls ConfigureEntity. ConfigureEntity sets
 * the primary key, a unique index and the column names, and marks every column as required. A
 * subclass that overrides Configure can still call ConfigureEntity to keep the same column
 * mapping.
 */
using dalrimex.Participant.Core.Domain.FunctionalKeys;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract class FunctionalKeyConfiguration<TFunctionalKey> : IEntityTypeConfiguration<TFunctionalKey> where TFunctionalKey : class, IFunctionalKey
{
    internal struct Columns
    {
        public const string Id = "Id";
        public const string OperationId = "OperationId";
        public const string EntityType = "EntityType";
        public const string Prefix = "Prefix";
        public const string Counter = "Counter";
    }

    internal struct Table
    {
        public const string Schema = "registration";
        public const string Name = "FunctionalKey";
    }

    public virtual void Configure(EntityTypeBuilder<TFunctionalKey> builder)
    {
        builder.ToTable(name: Table.Name, schema: Table.Schema);

        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TFunctionalKey> builder)
    {
        builder.HasKey(t => t.Id);
        // Allows at most one key row per operation and entity type, so the database rejects a
        // second row for the same pair.
        builder.HasIndex(t => new { t.OperationId, t.EntityType }).IsUnique();

        // The database fills in Id through the PostgreSQL function uuid_generate_v4, so that
        // function must exist in the target database.
        builder.Property(t => t.Id)
            .HasColumnName(Columns.Id)
            .IsRequired()
            .HasDefaultValueSql("uuid_generate_v4()");

        builder.Property(t => t.OperationId)
            .HasColumnName(Columns.OperationId)
            .IsRequired();

        // With EF Core's default enum mapping, this stores the number, for example 1 for
        // Participant and 2 for Privilege.
        builder.Property(t => t.EntityType)
            .HasColumnName(Columns.EntityType)
            .IsRequired();

        builder.Property(t => t.Prefix)
            .HasColumnName(Columns.Prefix)
            .IsRequired();

        builder.Property(t => t.Counter)
            .HasColumnName(Columns.Counter)
            .IsRequired();
    }
}
