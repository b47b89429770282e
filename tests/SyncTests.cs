/*
 * Feeds the contact and participant sync activities Response and IdsResponse messages over the
 * bus, checking the table after each step on a fresh database per test. Two Responses in a row
 * show that a Response only adds and updates, and the IdsResponse that follows removes the rows it
 * leaves out.
 */
using dalrimex.Participant.Core.Bus.Saga.Contacts;
using dalrimex.Participant.Core.Bus.Saga.Participants;
using ParticipantExample;

namespace ParticipantExample.Tests;

/// <summary>
/// The sync saga's activities: a Response adds or updates, an IdsResponse removes the stored rows
/// whose ids it lacks.
/// </summary>
public class SyncTests
{
    private static readonly Guid EventId = Guid.NewGuid();

    [Fact]
    public async Task Contact_sync_adds_updates_and_removes_missing_contacts()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Trace: the first Response stores a1 and b1.
        await service.Bus.PublishAndWait(new ContactGetAll.Response { Data = [
            new() { Id = a, OperationId = EventId, Key = "a", Email = "a1", Firstname = "a1" },
            new() { Id = b, OperationId = EventId, Key = "b", Email = "b1", Firstname = "b1" }] });
        // The second Response lists a and c but not b: a becomes a2, c is added and b stays,
        // giving a2, b1, c1.
        await service.Bus.PublishAndWait(new ContactGetAll.Response { Data = [
            new() { Id = a, OperationId = EventId, Key = "a", Email = "a2", Firstname = "a2" },
            new() { Id = c, OperationId = EventId, Key = "c", Email = "c1", Firstname = "c1" }] });
        Assert.Equal(["a2", "b1", "c1"], await service.Names<Contact>(x => x.Firstname));
        // The ids a and c are listed and b is not, so b1 is removed and a2, c1 remain.
        await service.Bus.PublishAndWait(new ContactGetAll.IdsResponse { Data = [a, c] });
        Assert.Equal(["a2", "c1"], await service.Names<Contact>(x => x.Firstname));
    }

    [Fact]
    public async Task Participant_sync_adds_updates_and_removes_missing_participants()
    {
        await using var service = await Service.StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        // Participants follow the same steps as contacts, with EventId in place of OperationId and
        // no Email.
        await service.Bus.PublishAndWait(new ParticipantGetAll.Response { Data = [
            new() { Id = a, EventId = EventId, Key = "a", Firstname = "a1" },
            new() { Id = b, EventId = EventId, Key = "b", Firstname = "b1" }] });
        await service.Bus.PublishAndWait(new ParticipantGetAll.Response { Data = [
            new() { Id = a, EventId = EventId, Key = "a", Firstname = "a2" },
            new() { Id = c, EventId = EventId, Key = "c", Firstname = "c1" }] });
        Assert.Equal(["a2", "b1", "c1"], await service.Names<Participant>(x => x.Firstname));
        await service.Bus.PublishAndWait(new ParticipantGetAll.IdsResponse { Data = [a, c] });
        Assert.Equal(["a2", "c1"], await service.Names<Participant>(x => x.Firstname));
    }
}
