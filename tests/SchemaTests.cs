/*
 * Checks the registration schema directly on the test database: which tables exist, how many audit
 * columns they carry, which unique and check constraints refuse a save, and how enums are stored
 * and read back. Saves go through SaveAsync, which turns a PostgreSQL refusal into its SQL state.
 * Raw reads use the NpgsqlDataSource that the service registers. The key regex test needs no
 * database.
 */
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Participant.Core.Domain.Participants;
using dalrimex.Participant.Core.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace ParticipantExample.Tests;

/// <summary>
/// The registration schema as the eleven configurations create it, its enum types, and the key rules.
/// </summary>
public class SchemaTests
{
    [Fact]
    public async Task Configurations_create_tables_keys_checks_defaults_and_audit_columns()
    {
        await using var service = await Service.StartAsync();
        var dataSource = service.Provider.GetRequiredService<NpgsqlDataSource>();
        // Ordinal ordering makes the comparison independent of culture and of the order in which
        // information_schema returns rows.
        Assert.Equal(
            ["Benefit", "Contact", "CostCenter", "DashboardRole", "FunctionalKey", "Participant", "ParticipantBenefitValue",
             "ParticipantRolePrivilege", "Privilege", "PrivilegeBenefitValue", "SearchFilter"],
            (await Strings(dataSource, "SELECT table_name FROM information_schema.tables WHERE table_schema = 'registration'")).Order(StringComparer.Ordinal));
        // 9 × 4 = 36: nine of the eleven tables are expected to hold all four audit columns under
        // their exact names.
        Assert.Equal(9 * 4, (await Strings(dataSource, "SELECT column_name FROM information_schema.columns WHERE table_schema = 'registration' AND column_name IN ('CreatedBy', 'CreatedAt', 'LastModifiedBy', 'LastModifiedAt')")).Count);

        var eventId = Guid.NewGuid();
        var benefit = new Benefit { EventId = eventId, Name = "Lunch" };
        // Id is left unset, so the save must produce a non-empty id for the next assertion to
        // pass.
        Assert.Null(await SaveAsync(service, benefit));
        Assert.NotEqual(Guid.Empty, benefit.Id);
        // 23505 is PostgreSQL's unique violation: a second benefit with the same EventId and Name
        // is refused.
        Assert.Equal("23505", await SaveAsync(service, new Benefit { EventId = eventId, Name = "Lunch" }));
        Assert.Null(await SaveAsync(service, new SearchFilter { EventId = eventId, Name = "Mine" }));
        // The same name under another EventId saves, so the unique rule covers the pair, not Name
        // alone.
        Assert.Null(await SaveAsync(service, new SearchFilter { EventId = Guid.NewGuid(), Name = "Mine" }));
        Assert.Equal("23505", await SaveAsync(service, new SearchFilter { EventId = eventId, Name = "Mine" }));
        // 23514 is a check violation: a key containing a space fails the key check on contacts,
        // participants and privileges alike.
        Assert.Equal("23514", await SaveAsync(service, new Contact { OperationId = eventId, Key = "a b" }));
        Assert.Equal("23514", await SaveAsync(service, new Participant { EventId = eventId, Key = "a b" }));
        Assert.Equal("23514", await SaveAsync(service, new Privilege { EventId = eventId, Name = "Guest", Key = "a b" }));
    }

    [Fact]
    public async Task Enums_are_stored_as_registration_enum_types_and_read_back_through_the_data_source()
    {
        await using var service = await Service.StartAsync();
        // The fresh database holds only these two rows, so each reader below finds exactly one.
        Assert.Null(await SaveAsync(service, new Benefit { Name = "Bar", ValueType = BenefitValueType.Percent, CalculationType = BenefitCalculationType.Concat }));
        Assert.Null(await SaveAsync(service, new Participant { Key = "p", InvitationStatus = ParticipantInvitationStatus.Declined }));

        var dataSource = service.Provider.GetRequiredService<NpgsqlDataSource>();
        await using (var reader = await dataSource.CreateCommand(
            "SELECT \"ValueType\", \"CalculationType\", pg_typeof(\"ValueType\")::text, pg_typeof(\"CalculationType\")::text FROM registration.\"Benefit\"").ExecuteReaderAsync())
        {
            Assert.True(await reader.ReadAsync());
            // GetFieldValue with the enum type asks the data source, outside EF, to convert the
            // stored value back to the CLR enum.
            Assert.Equal(BenefitValueType.Percent, reader.GetFieldValue<BenefitValueType>(0));
            Assert.Equal(BenefitCalculationType.Concat, reader.GetFieldValue<BenefitCalculationType>(1));
            // pg_typeof reports the schema-qualified database type. The expected names are the
            // snake-case forms of the enum type names, the same way ToSnakeCase turns
            // BenefitValueType into benefit_value_type.
            Assert.Equal("registration.benefit_value_type", reader.GetString(2));
            Assert.Equal("registration.benefit_calculation_type", reader.GetString(3));
        }
        await using (var reader = await dataSource.CreateCommand(
            "SELECT \"InvitationStatus\", pg_typeof(\"InvitationStatus\")::text FROM registration.\"Participant\"").ExecuteReaderAsync())
        {
            Assert.True(await reader.ReadAsync());
            Assert.Equal(ParticipantInvitationStatus.Declined, reader.GetFieldValue<ParticipantInvitationStatus>(0));
            Assert.Equal("registration.participant_invitation_status", reader.GetString(1));
        }
    }

    [Fact]
    public void Key_regexes_check_and_clean_a_key()
    {
        foreach (var (keyRegex, keyReplaceRegex) in new[]
                 {
                     (ParticipantConfiguration.KeyRegex(), ParticipantConfiguration.KeyReplaceRegex()),
                     (ContactConfiguration.KeyRegex(), ContactConfiguration.KeyReplaceRegex()),
                     (PrivilegeConfiguration.KeyRegex(), PrivilegeConfiguration.KeyReplaceRegex()),
                 })
        {
            // The replace regex turns both the space and the dot into underscores.
            Assert.Equal("a_b_c", keyReplaceRegex.Replace("a b.c", "_"));
            // An empty key matches, and so do letters, underscores, hyphens and digits; a space
            // does not.
            Assert.Matches(keyRegex, "");
            Assert.Matches(keyRegex, "a_b-1");
            Assert.DoesNotMatch(keyRegex, "a b");
        }
    }

    /// <summary>
    /// Saves one entity in a context of its own; the SQL state of the refusal, or null.
    /// </summary>
    private static async Task<string?> SaveAsync(Service service, object entity)
    {
        // Each call gets its own scope and a fresh context, so an entity refused here is not still
        // tracked and saved again by the next call.
        using var scope = service.Provider.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<RegistrationDbContext>();
        db.Add(entity);
        // Only refusals raised by PostgreSQL are caught and returned as SQL state; any other
        // failure propagates and fails the test.
        try
        {
            await db.SaveChangesAsync();
            return null;
        }
        catch (DbUpdateException e) when (e.InnerException is PostgresException postgres)
        {
            return postgres.SqlState;
        }
    }

    /// <summary>
    /// Reads the first column of every row as a string.
    /// </summary>
    private static async Task<List<string>> Strings(NpgsqlDataSource dataSource, string sql)
    {
        var result = new List<string>();
        await using var reader = await dataSource.CreateCommand(sql).ExecuteReaderAsync();
        while (await reader.ReadAsync()) result.Add(reader.GetString(0));
        return result;
    }
}
