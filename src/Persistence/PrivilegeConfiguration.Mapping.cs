using dalrimex.Participant.Core.Domain.Privileges;
using dalrimex.Core.Extensions.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace dalrimex.Participant.Core.Persistence
{
    /// <summary>
    /// Configuration class responsible for specifying the structure of the class for Database Entity creation.
    /// <para>
    /// Through this class, the following can be configured:
    /// <list type="bullet">
    /// <item>Table Name.</item>
    /// <item>Primary Keys composition.</item>
    /// <item>Indexes.</item>
    /// <item>Property column configurations.</item>
    /// </list>
    /// To perform these tasks, it is recommended to use the <b>fluent API</b>, since this approach to the code is simpler
    /// than working with Data Annotations.
    /// </para>
    /// </summary>
    /// <remarks>
    /// This abstract class is necessary because there is no way to add an interface to a Scaffolded model during add migration
    /// process with the EF Core Tools. So we don't use the Scaffolded implementation, instead we manually configure the entity
    /// with the fluent API in this file. To guarantee it will be correctly set to other projects (Test Projects, for example)
    /// one should use only the TPrivilege generic class and not the concrete one.
    /// </remarks>
    /// <typeparam name="TPrivilege">Entity class able to be configure to Database</typeparam>
    public abstract class PrivilegeConfiguration<TPrivilege> : PrivilegeConfiguration, IEntityTypeConfiguration<TPrivilege>
        where TPrivilege : class, IPrivilege
    {
        /// <inheritdoc/>
        public virtual void Configure(EntityTypeBuilder<TPrivilege> builder)
        {
            // Tables and SubTypes
            builder.ToTable(Table.Name, Table.Schema, t => t.HasCheckConstraint("chk_privilege_key", @"""Key"" ~ '^[a-zA-Z0-9_\-]+$'"));

            // Runs after the table and key check constraint are set, so a subclass overriding
            // Configure can reuse the keys, indexes and columns without repeating the table
            // mapping.
            ConfigureEntity(builder);
        }

        /// <summary>
        /// Shared mapping for every privilege type; the table name and the key format rule stay in
        /// Configure.
        /// </summary>
        protected void ConfigureEntity(EntityTypeBuilder<TPrivilege> builder)
        {
            // PK
            builder.HasKey(t => t.Id);

            // Name Index
            builder.HasIndex(t => new { t.EventId, t.Name }).IsUnique();

            // Table & Column Mapping
            builder.Property(t => t.Id).IsRequired().HasColumnName(Columns.Id).HasDefaultValueSql("uuid_generate_v4()");
            // EventId is required because the unique index pairs it with Name, so a name may
            // repeat across events but not within one.
            builder.Property(t => t.EventId).IsRequired().HasColumnName(Columns.EventId);
            // CostCenterId is not marked required, so a privilege may have no cost centre.
            builder.Property(t => t.CostCenterId).HasColumnName(Columns.CostCenterId);

            // Names longer than NameMaxLength characters fail at the database, not in this
            // mapping.
            builder.Property(t => t.Name).IsRequired().HasColumnName(Columns.Name).HasMaxLength(Columns.NameMaxLength);
            builder.Property(t => t.Order).IsRequired().HasColumnName(Columns.Order);

            // Key has no length or required rule here; the check constraint only allows letters,
            // digits, underscore and hyphen when a value is present.
            builder.Property(t => t.Key).HasColumnName(Columns.Key);

            // Audit columns
            builder.AddAuditableProperties();
        }

        internal struct Columns
        {
            public const string Id = "Id";
            public const string EventId = "EventId";
            public const string CostCenterId = "CostCenterId";
            public const string Name = "Name";
            /// <summary>
            /// Shared by the Name column mapping; changing it changes the column size at the next
            /// migration.
            /// </summary>
            public const int NameMaxLength = 125;
            public const string Order = "Order";
            public const string Key = "Key";
        }

        internal struct Table
        {
            public const string Schema = "registration";
            public const string Name = "Privilege";
        }
    }
}
