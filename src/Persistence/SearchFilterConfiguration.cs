/*
 * Maps any search filter entity type onto the registration.SearchFilter table for Entity Framework
 * Core. Configure names the table and then calls ConfigureEntity. ConfigureEntity defines the key,
 * the unique index on event, scope and name, and the column names, and marks every column as
 * required. Columns is public while Table is internal, so code outside the assembly can use the
 * column names.
 */
using dalrimex.Participant.Core.Domain.SearchFilters;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence;

public abstract class SearchFilterConfiguration<TSearchFilter> : IEntityTypeConfiguration<TSearchFilter> where TSearchFilter : class, ISearchFilter
{
    public struct Columns
    {
        public const string Id = "Id";
        public const string EventId = "EventId";
        public const string Scope = "Scope";
        public const string Name = "Name";
        public const string Value = "Value";
    }

    internal struct Table
    {
        public const string Schema = "registration";
        public const string Name = "SearchFilter";
    }

    public virtual void Configure(EntityTypeBuilder<TSearchFilter> builder)
    {
        builder.ToTable(name: Table.Name, schema: Table.Schema);

        ConfigureEntity(builder);
    }

    protected void ConfigureEntity(EntityTypeBuilder<TSearchFilter> builder)
    {
        builder.HasKey(t => t.Id);
        // A filter name can exist only once per scope within an event.
        builder.HasIndex(t => new { t.EventId, t.Scope, t.Name }).IsUnique();

        // Id defaults to uuid_generate_v4() on the database side, which needs a PostgreSQL
        // database that provides that function.
        builder.Property(t => t.Id)
            .HasColumnName(Columns.Id)
            .IsRequired()
            .HasDefaultValueSql("uuid_generate_v4()");

        builder.Property(t => t.EventId)
            .HasColumnName(Columns.EventId)
            .IsRequired();

        // Scope has no converter, so EF Core stores the enum's number and Participant is saved as
        // 0.
        builder.Property(t => t.Scope)
            .HasColumnName(Columns.Scope)
            .IsRequired();

        builder.Property(t => t.Name)
            .HasColumnName(Columns.Name)
            .IsRequired();

        builder.Property(t => t.Value)
            .HasColumnName(Columns.Value)
            .IsRequired();
    }
}
