/*
 * Builds the example's service collection against a newly named PostgreSQL database, creates its
 * schema and starts the bus, then hands tests the provider and the bus. Rows and Names read tables
 * through a fresh context. DisposeAsync stops the bus before disposing the provider.
 */
using MassTransit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using ParticipantExample;

namespace ParticipantExample.Tests;

/// <summary>
/// The example's wiring started on a database of its own, so that no test sees another's rows.
/// </summary>
public sealed class Service(ServiceProvider provider, IBusControl bus) : IAsyncDisposable
{
    public ServiceProvider Provider { get; } = provider;
    public IBusControl Bus { get; } = bus;

    public static async Task<Service> StartAsync()
    {
        // The server comes from PARTICIPANT_DB. Only the database name is replaced, with test_ and
        // a 32-hex-digit Guid, so each Service gets its own database.
        var connectionString = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("PARTICIPANT_DB")
            ?? throw new InvalidOperationException("PARTICIPANT_DB is not set: run the tests through scripts/with-postgres."))
        { Database = "test_" + Guid.NewGuid().ToString("N") }.ConnectionString;
        var provider = new ServiceCollection().AddParticipantService(connectionString).BuildServiceProvider();
        // The schema is created before the bus starts, so no consumer can run against missing
        // tables.
        using (var scope = provider.CreateScope())
            await scope.ServiceProvider.GetRequiredService<RegistrationDbContext>().Database.EnsureCreatedAsync();
        var bus = provider.GetRequiredService<IBusControl>();
        await bus.StartAsync();
        return new Service(provider, bus);
    }

    public async Task<List<T>> Rows<T>() where T : class
    {
        using var scope = Provider.CreateScope();
        // A new scope with AsNoTracking reads what is committed, not entities cached by an earlier
        // context.
        return await scope.ServiceProvider.GetRequiredService<RegistrationDbContext>().Set<T>().AsNoTracking().ToListAsync();
    }

    /// <summary>
    /// The names are sorted so that assertions do not depend on row order.
    /// </summary>
    public async Task<string[]> Names<T>(Func<T, string> name) where T : class
        => [.. (await Rows<T>()).Select(name).Order()];

    public async ValueTask DisposeAsync()
    {
        // The bus stops first, so no consumer is still using the provider when it is disposed.
        await Bus.StopAsync();
        await Provider.DisposeAsync();
    }
}
