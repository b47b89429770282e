/*
 * Replays one sequence of create, update, bulk create, bulk update, delete and bulk delete
 * messages for benefits, contacts, cost centers and privileges. Participants get the same create
 * and update messages, but their removals go through IParticipantConsumerService instead of delete
 * messages. Every test starts its own Service, so each table begins empty, and each check reads
 * the whole table sorted by name. Bulk create hits an id that is already stored and bulk update
 * hits an unknown one, so both bulk paths must act as upserts for the expected lists to hold.
 */
using dalrimex.Participant.Core.Bus.Replication.Benefits;
using dalrimex.Participant.Core.Bus.Replication.Contacts;
using dalrimex.Participant.Core.Bus.Replication.CostCenters;
using dalrimex.Participant.Core.Bus.Replication.Participants;
using dalrimex.Participant.Core.Bus.Replication.Privileges;
using Microsoft.Extensions.DependencyInjection;
using ParticipantExample;

namespace ParticipantExample.Tests;

/// <summary>
/// Each replicated entity through its six consumers (four for participants): single and bulk
/// messages that insert, update a stored id and remove.
/// </summary>
public class ReplicationTests
{
    /// <summary>
    /// One id is shared by every message in the class, and contacts carry it as OperationId.
    /// Sharing it across tests is harmless because each test has its own database.
    /// </summary>
    private static readonly Guid EventId = Guid.NewGuid();

    [Fact]
    public async Task Benefit_events_replicate_into_the_benefit_table()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Creating a fresh benefit a takes the table from empty to one row named a1.
        await service.Bus.PublishAndWait(new BenefitEvent.Created { Id = a, EventId = EventId, Name = "a1" });
        Assert.Equal(["a1"], await service.Names<Benefit>(x => x.Name));
        // Updating the stored id replaces a1 rather than adding a second row.
        await service.Bus.PublishAndWait(new BenefitEvent.Updated { Id = a, EventId = EventId, Name = "a2" });
        Assert.Equal(["a2"], await service.Names<Benefit>(x => x.Name));
        // Trace: a is already stored as a2 and becomes a3, while b is new and is inserted as b1.
        await service.Bus.PublishAndWait(new BenefitEvent.BulkCreated { Data = [new() { Id = a, EventId = EventId, Name = "a3" }, new() { Id = b, EventId = EventId, Name = "b1" }] });
        // b is rewritten to b2, and c, which was never created, is inserted as c1, giving a3, b2,
        // c1 below.
        await service.Bus.PublishAndWait(new BenefitEvent.BulkUpdated { Data = [new() { Id = b, EventId = EventId, Name = "b2" }, new() { Id = c, EventId = EventId, Name = "c1" }] });
        Assert.Equal(["a3", "b2", "c1"], await service.Names<Benefit>(x => x.Name));
        // Deleted names a by id alone, then BulkDeleted removes c, which leaves only b2.
        await service.Bus.PublishAndWait(new BenefitEvent.Deleted { Id = a });
        await service.Bus.PublishAndWait(new BenefitEvent.BulkDeleted { Data = [new() { Id = c }] });
        Assert.Equal(["b2"], await service.Names<Benefit>(x => x.Name));
    }

    [Fact]
    public async Task Contact_events_replicate_into_the_contact_table()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Contacts need a Key and an Email besides the Firstname checked here, and they carry the
        // shared id as OperationId rather than EventId.
        await service.Bus.PublishAndWait(new ContactEvent.Created { Id = a, OperationId = EventId, Key = "a", Email = "a1", Firstname = "a1" });
        Assert.Equal(["a1"], await service.Names<Contact>(x => x.Firstname));
        await service.Bus.PublishAndWait(new ContactEvent.Updated { Id = a, OperationId = EventId, Key = "a", Email = "a2", Firstname = "a2" });
        Assert.Equal(["a2"], await service.Names<Contact>(x => x.Firstname));
        // The trace matches the benefit one: a goes from a2 to a3, and b is inserted.
        await service.Bus.PublishAndWait(new ContactEvent.BulkCreated { Data = [
            new() { Id = a, OperationId = EventId, Key = "a", Email = "a3", Firstname = "a3" },
            new() { Id = b, OperationId = EventId, Key = "b", Email = "b1", Firstname = "b1" }] });
        await service.Bus.PublishAndWait(new ContactEvent.BulkUpdated { Data = [
            new() { Id = b, OperationId = EventId, Key = "b", Email = "b2", Firstname = "b2" },
            new() { Id = c, OperationId = EventId, Key = "c", Email = "c1", Firstname = "c1" }] });
        Assert.Equal(["a3", "b2", "c1"], await service.Names<Contact>(x => x.Firstname));
        await service.Bus.PublishAndWait(new ContactEvent.Deleted { Id = a });
        await service.Bus.PublishAndWait(new ContactEvent.BulkDeleted { Data = [new() { Id = c }] });
        Assert.Equal(["b2"], await service.Names<Contact>(x => x.Firstname));
    }

    [Fact]
    public async Task Cost_center_events_replicate_into_the_cost_center_table()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Cost centers follow the benefit sequence field for field, and Name is the only data
        // checked.
        await service.Bus.PublishAndWait(new CostCenterEvent.Created { Id = a, EventId = EventId, Name = "a1" });
        Assert.Equal(["a1"], await service.Names<CostCenter>(x => x.Name));
        await service.Bus.PublishAndWait(new CostCenterEvent.Updated { Id = a, EventId = EventId, Name = "a2" });
        Assert.Equal(["a2"], await service.Names<CostCenter>(x => x.Name));
        await service.Bus.PublishAndWait(new CostCenterEvent.BulkCreated { Data = [new() { Id = a, EventId = EventId, Name = "a3" }, new() { Id = b, EventId = EventId, Name = "b1" }] });
        await service.Bus.PublishAndWait(new CostCenterEvent.BulkUpdated { Data = [new() { Id = b, EventId = EventId, Name = "b2" }, new() { Id = c, EventId = EventId, Name = "c1" }] });
        Assert.Equal(["a3", "b2", "c1"], await service.Names<CostCenter>(x => x.Name));
        await service.Bus.PublishAndWait(new CostCenterEvent.Deleted { Id = a });
        await service.Bus.PublishAndWait(new CostCenterEvent.BulkDeleted { Data = [new() { Id = c }] });
        Assert.Equal(["b2"], await service.Names<CostCenter>(x => x.Name));
    }

    [Fact]
    public async Task Privilege_events_replicate_into_the_privilege_table()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Privileges carry a Key next to the Name. The keys a, b and c contain no space, so they
        // pass the key check that SchemaTests shows refusing "a b".
        await service.Bus.PublishAndWait(new PrivilegeEvent.Created { Id = a, EventId = EventId, Key = "a", Name = "a1" });
        Assert.Equal(["a1"], await service.Names<Privilege>(x => x.Name));
        await service.Bus.PublishAndWait(new PrivilegeEvent.Updated { Id = a, EventId = EventId, Key = "a", Name = "a2" });
        Assert.Equal(["a2"], await service.Names<Privilege>(x => x.Name));
        await service.Bus.PublishAndWait(new PrivilegeEvent.BulkCreated { Data = [
            new() { Id = a, EventId = EventId, Key = "a", Name = "a3" },
            new() { Id = b, EventId = EventId, Key = "b", Name = "b1" }] });
        await service.Bus.PublishAndWait(new PrivilegeEvent.BulkUpdated { Data = [
            new() { Id = b, EventId = EventId, Key = "b", Name = "b2" },
            new() { Id = c, EventId = EventId, Key = "c", Name = "c1" }] });
        Assert.Equal(["a3", "b2", "c1"], await service.Names<Privilege>(x => x.Name));
        await service.Bus.PublishAndWait(new PrivilegeEvent.Deleted { Id = a });
        await service.Bus.PublishAndWait(new PrivilegeEvent.BulkDeleted { Data = [new() { Id = c }] });
        Assert.Equal(["b2"], await service.Names<Privilege>(x => x.Name));
    }

    [Fact]
    public async Task Participant_events_replicate_and_the_service_removes()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Participants get the same four create and update messages but no delete messages;
        // removal goes through the consumer service below.
        await service.Bus.PublishAndWait(new ParticipantEvent.Created { Id = a, EventId = EventId, Key = "a", Firstname = "a1" });
        Assert.Equal(["a1"], await service.Names<Participant>(x => x.Firstname));
        await service.Bus.PublishAndWait(new ParticipantEvent.Updated { Id = a, EventId = EventId, Key = "a", Firstname = "a2" });
        Assert.Equal(["a2"], await service.Names<Participant>(x => x.Firstname));
        await service.Bus.PublishAndWait(new ParticipantEvent.BulkCreated { Data = [
            new() { Id = a, EventId = EventId, Key = "a", Firstname = "a3" },
            new() { Id = b, EventId = EventId, Key = "b", Firstname = "b1" }] });
        await service.Bus.PublishAndWait(new ParticipantEvent.BulkUpdated { Data = [
            new() { Id = b, EventId = EventId, Key = "b", Firstname = "b2" },
            new() { Id = c, EventId = EventId, Key = "c", Firstname = "c1" }] });
        Assert.Equal(["a3", "b2", "c1"], await service.Names<Participant>(x => x.Firstname));

        // The service is resolved from a scope opened here, and its calls take ids directly rather
        // than messages.
        using var scope = service.Provider.CreateScope();
        var participants = scope.ServiceProvider.GetRequiredService<IParticipantConsumerService>();
        // Removing a, then the one-element range [c], leaves only b2, the same result the delete
        // messages give in the other tests.
        Assert.True(await participants.RemoveAsync(a, CancellationToken.None));
        Assert.True(await participants.RemoveRangeAsync([c], CancellationToken.None));
        Assert.Equal(["b2"], await service.Names<Participant>(x => x.Firstname));
    }
}
