/*
 * Calls the benefit consumer service directly and sends a contact sync message over the bus, then
 * asserts on the rows left in each table.
 */
using dalrimex.Participant.Core.Bus.Replication.Benefits;
using dalrimex.Participant.Core.Bus.Replication.Contacts;
using dalrimex.Participant.Core.Bus.Replication.Participants;
using dalrimex.Participant.Core.Bus.Saga.Contacts;
using Microsoft.Extensions.DependencyInjection;

namespace ParticipantExample.Tests;

/// <summary>
/// The replies of the services and activities to ids that aren't stored, and to an empty sync.
/// </summary>
public class ErrorPathTests
{
    [Fact]
    public async Task Unknown_ids_are_removed_without_error_and_updated_by_inserting()
    {
        await using var service = await Service.StartAsync();
        Guid stored = Guid.NewGuid(), unknown = Guid.NewGuid();
        // No Created message comes before this Updated, so the "Lunch" row that the next line
        // expects can only come from the update inserting an id it has not seen.
        await service.Bus.PublishAndWait(new BenefitEvent.Updated { Id = stored, Name = "Lunch" });
        Assert.Equal(["Lunch"], await service.Names<Benefit>(x => x.Name));

        using var scope = service.Provider.CreateScope();
        var benefits = scope.ServiceProvider.GetRequiredService<IBenefitConsumerService>();
        // Both removals report true for an id that was never stored, and the assertion below shows
        // that the stored row is untouched.
        Assert.True(await benefits.RemoveAsync(unknown, CancellationToken.None));
        Assert.True(await benefits.RemoveRangeAsync([unknown], CancellationToken.None));
        Assert.Equal(["Lunch"], await service.Names<Benefit>(x => x.Name));
    }

    [Fact]
    public async Task An_empty_ids_response_removes_every_stored_row_of_its_set()
    {
        await using var service = await Service.StartAsync();
        await service.Bus.PublishAndWait(new ContactEvent.BulkCreated { Data = [new() { Id = Guid.NewGuid(), Key = "a", Email = "a" }, new() { Id = Guid.NewGuid(), Key = "b", Email = "b" }] });
        await service.Bus.PublishAndWait(new ParticipantEvent.Created { Id = Guid.NewGuid(), Key = "p", Firstname = "p" });

        // This IdsResponse carries no ids, so every stored contact counts as missing and is
        // removed. The participant row that survives shows the removal stays within the contact
        // set.
        await service.Bus.PublishAndWait(new ContactGetAll.IdsResponse());
        Assert.Empty(await service.Rows<Contact>());
        Assert.Equal(["p"], await service.Names<Participant>(x => x.Firstname));
    }
}
