/*
 * Runs the calling service end to end against the PostgreSQL database named by PARTICIPANT_DB. It
 * wires the library through AddParticipantService, rebuilds the schema and starts the in-memory
 * bus. It then sends replication and sync messages through PublishAndWait, so each one starts only
 * after the previous one has been consumed. After stopping the bus, it reads five tables back
 * through EF Core and reads the benefit value types with a raw Npgsql command.
 */
using dalrimex.Participant.Core;
using dalrimex.Participant.Core.Bus.Replication.Benefits;
using dalrimex.Participant.Core.Bus.Replication.Contacts;
using dalrimex.Participant.Core.Bus.Replication.CostCenters;
using dalrimex.Participant.Core.Bus.Replication.Participants;
using dalrimex.Participant.Core.Bus.Replication.Privileges;
using dalrimex.Participant.Core.Bus.Saga.Contacts;
using dalrimex.Participant.Core.Bus.Saga.Participants;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Participant.Core.Domain.Participants;
using MassTransit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using ParticipantExample;

// Plays the calling service: creates the schema, starts the bus, replicates a short run of events
// and syncs, then prints what the registration tables hold.
var connectionString = Environment.GetEnvironmentVariable("PARTICIPANT_DB")
    ?? throw new InvalidOperationException("PARTICIPANT_DB is not set: run this through scripts/with-postgres.");
// await using disposes the provider, and the singleton data source with it, when the program ends.
await using var provider = new ServiceCollection().AddParticipantService(connectionString).BuildServiceProvider();
using (var scope = provider.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<RegistrationDbContext>();
    // Dropping and then creating the database gives each run an empty schema built straight from
    // the model. EnsureCreatedAsync applies no migrations.
    await db.Database.EnsureDeletedAsync();
    await db.Database.EnsureCreatedAsync();
}

var bus = provider.GetRequiredService<IBusControl>();
await bus.StartAsync();
// Published without waiting, so no later step depends on its handling having finished.
await bus.Publish(new ParticipantIsUp());

var eventId = Guid.NewGuid();
Guid[] b = [Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()];
// b[0] is created here with Bit values, and the bulk message below sends it again under a new
// name.
await bus.PublishAndWait(new BenefitEvent.Created { Id = b[0], EventId = eventId, Name = "Lunch", ValueType = BenefitValueType.Bit, Order = 1 });
// One stored id and one new one in the same bulk message.
await bus.PublishAndWait(new BenefitEvent.BulkCreated { Data = [
    new() { Id = b[0], EventId = eventId, Name = "Lunch and dinner", ValueType = BenefitValueType.Bit, Order = 1 },
    new() { Id = b[1], EventId = eventId, Name = "Hotel", ValueType = BenefitValueType.Money, Order = 2 }] });
// Parking is created and then deleted by id. The two messages arrive in that order because each
// PublishAndWait returns only after its message is consumed.
await bus.PublishAndWait(new BenefitEvent.Created { Id = b[2], EventId = eventId, Name = "Parking", ValueType = BenefitValueType.Numeric, Order = 3 });
await bus.PublishAndWait(new BenefitEvent.Deleted { Id = b[2] });

Guid[] cc = [Guid.NewGuid(), Guid.NewGuid()];
// Two cost centers arrive in one bulk message. Next, cc[0] is renamed and cc[1] goes through the
// bulk delete form, which carries only ids.
await bus.PublishAndWait(new CostCenterEvent.BulkCreated { Data = [new() { Id = cc[0], EventId = eventId, Name = "Sales" }, new() { Id = cc[1], EventId = eventId, Name = "Press" }] });
await bus.PublishAndWait(new CostCenterEvent.Updated { Id = cc[0], EventId = eventId, Name = "Sales and marketing" });
await bus.PublishAndWait(new CostCenterEvent.BulkDeleted { Data = [new() { Id = cc[1] }] });

Guid[] p = [Guid.NewGuid(), Guid.NewGuid()];
// The privilege refers to cc[0], the cost center that is not deleted.
await bus.PublishAndWait(new PrivilegeEvent.Created { Id = p[0], EventId = eventId, CostCenterId = cc[0], Name = "Speaker", Key = "speaker", Order = 1 });
// As in the benefit bulk message, this update names p[0], which is already stored, and p[1], which
// no earlier message created.
await bus.PublishAndWait(new PrivilegeEvent.BulkUpdated { Data = [
    new() { Id = p[0], EventId = eventId, CostCenterId = cc[0], Name = "Keynote speaker", Key = "keynote", Order = 1 },
    new() { Id = p[1], EventId = eventId, Name = "Guest", Key = "guest", Order = 2 }] });

var operationId = Guid.NewGuid();
Guid[] c = [Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()];
// Contacts carry an OperationId instead of an EventId.
await bus.PublishAndWait(new ContactEvent.BulkCreated { Data = [
    new() { Id = c[0], OperationId = operationId, Key = "ada", Email = "ada@example.org", Firstname = "Ada" },
    new() { Id = c[1], OperationId = operationId, Key = "alan", Email = "alan@example.org", Firstname = "Alan" }] });
await bus.PublishAndWait(new ContactEvent.Deleted { Id = c[1] });
// The contact service's sync: every contact, then every id; the stored contact c[0] is not among them.
await bus.PublishAndWait(new ContactGetAll.Response { Data = [new() { Id = c[2], OperationId = operationId, Key = "grace", Email = "grace@example.org", Firstname = "Grace" }] });
// The ids list holds only c[2], so c[0] and c[1] are both absent from it.
await bus.PublishAndWait(new ContactGetAll.IdsResponse { Data = [c[2]] });

Guid[] pa = [Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()];
await bus.PublishAndWait(new ParticipantEvent.BulkCreated { Data = [
    new() { Id = pa[0], EventId = eventId, ContactId = c[2], Key = "grace-1", Firstname = "Grace" },
    new() { Id = pa[1], EventId = eventId, Key = "guest-1", Firstname = "Guest" }] });
// The update carries the whole record: any property left out is sent with its default value, such
// as an empty Email.
await bus.PublishAndWait(new ParticipantEvent.Updated { Id = pa[0], EventId = eventId, ContactId = c[2], Key = "grace-1", Firstname = "Grace", InvitationStatus = ParticipantInvitationStatus.Accepted });
// pa[2] arrives only through the sync response. The ids list that follows names pa[0] and pa[2]
// and leaves out pa[1].
await bus.PublishAndWait(new ParticipantGetAll.Response { Data = [new() { Id = pa[2], EventId = eventId, Key = "walk-in-1", Firstname = "Walk-in" }] });
await bus.PublishAndWait(new ParticipantGetAll.IdsResponse { Data = [pa[0], pa[2]] });
// Stopped after the last PublishAndWait has returned; nothing is sent after this point.
await bus.StopAsync();

// A new scope gives a fresh DbContext, so the lists are read from the database and not from
// entities tracked during the run.
using (var scope = provider.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<RegistrationDbContext>();
    foreach (var x in await db.Set<Benefit>().OrderBy(x => x.Order).ToListAsync())
        Console.WriteLine($"Benefit     {x.Id} {x.Name} ({x.ValueType}, {x.CalculationType})");
    foreach (var x in await db.Set<CostCenter>().OrderBy(x => x.Name).ToListAsync())
        Console.WriteLine($"CostCenter  {x.Id} {x.Name}");
    foreach (var x in await db.Set<Privilege>().OrderBy(x => x.Order).ToListAsync())
        Console.WriteLine($"Privilege   {x.Id} {x.Name} key={x.Key}");
    foreach (var x in await db.Set<Contact>().OrderBy(x => x.Firstname).ToListAsync())
        Console.WriteLine($"Contact     {x.Id} {x.Firstname} {x.Email} key={x.Key}");
    foreach (var x in await db.Set<Participant>().OrderBy(x => x.Firstname).ToListAsync())
        Console.WriteLine($"Participant {x.Id} {x.Firstname} key={x.Key} {x.InvitationStatus}");
}

// The value types as PostgreSQL enums, read back through the data source that maps them.
await using var command = provider.GetRequiredService<NpgsqlDataSource>().CreateCommand(
    "SELECT \"Name\", \"ValueType\", pg_typeof(\"ValueType\")::text FROM registration.\"Benefit\" ORDER BY \"Order\"");
// The raw reader bypasses EF Core. pg_typeof reports the column's database type, and
// GetFieldValue<BenefitValueType> can read the value because Wiring registered the enums on this
// data source.
await using var reader = await command.ExecuteReaderAsync();
while (await reader.ReadAsync())
    Console.WriteLine($"{reader.GetString(0)}: {reader.GetFieldValue<BenefitValueType>(1)} as {reader.GetString(2)}");
