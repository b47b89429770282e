/*
 * Builds the EF Core model for the calling service. An empty subclass closes each library
 * configuration over a local entity class, and the context applies all eleven in OnModelCreating.
 * The context declares no DbSet properties, so an entity type enters the model only through its
 * configuration, and Program reaches each table with Set<T>().
 */
using dalrimex.Participant.Core.Persistence;
using Microsoft.EntityFrameworkCore;

namespace ParticipantExample;

// One subclass of each of the library's configurations, applied by the calling service's DbContext.
public class BenefitConfig : BenefitConfiguration<Benefit>;
public class ContactConfig : ContactConfiguration<Contact>;
public class CostCenterConfig : CostCenterConfiguration<CostCenter>;
public class DashboardRoleConfig : DashboardRoleConfiguration<DashboardRole>;
public class FunctionalKeyConfig : FunctionalKeyConfiguration<FunctionalKey>;
public class ParticipantBenefitValueConfig : ParticipantBenefitValueConfiguration<ParticipantBenefitValue>;
public class ParticipantConfig : ParticipantConfiguration<Participant>;
public class ParticipantRolePrivilegeConfig : ParticipantRolePrivilegeConfiguration<ParticipantRolePrivilege>;
public class PrivilegeBenefitValueConfig : PrivilegeBenefitValueConfiguration<PrivilegeBenefitValue>;
public class PrivilegeConfig : PrivilegeConfiguration<Privilege>;
public class SearchFilterConfig : SearchFilterConfiguration<SearchFilter>;

/// <summary>
/// Takes its options from dependency injection, where Wiring points it at the shared Npgsql data
/// source.
/// </summary>
public class RegistrationDbContext(DbContextOptions<RegistrationDbContext> options) : DbContext(options)
{
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The configurations default their keys to uuid_generate_v4().
        modelBuilder.HasPostgresExtension("uuid-ossp");
        // Because the extension is in the model, EnsureCreatedAsync creates it before the tables.
        // Removing any ApplyConfiguration line drops that entity from the model, and Set<T>() for
        // it would then throw.
        modelBuilder.ApplyConfiguration(new BenefitConfig());
        modelBuilder.ApplyConfiguration(new ContactConfig());
        modelBuilder.ApplyConfiguration(new CostCenterConfig());
        modelBuilder.ApplyConfiguration(new DashboardRoleConfig());
        modelBuilder.ApplyConfiguration(new FunctionalKeyConfig());
        modelBuilder.ApplyConfiguration(new ParticipantBenefitValueConfig());
        modelBuilder.ApplyConfiguration(new ParticipantConfig());
        modelBuilder.ApplyConfiguration(new ParticipantRolePrivilegeConfig());
        modelBuilder.ApplyConfiguration(new PrivilegeBenefitValueConfig());
        modelBuilder.ApplyConfiguration(new PrivilegeConfig());
        modelBuilder.ApplyConfiguration(new SearchFilterConfig());
    }
}
