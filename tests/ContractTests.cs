/*
 * Publishes two participant commands on the running bus and receives them on a temporary endpoint,
 * checking that every id survives the round trip. Each handler completes a TaskCompletionSource,
 * and the assertions await those tasks.
 */
using dalrimex.Participant.Core.Bus.Commands;
using MassTransit;

namespace ParticipantExample.Tests;

public class ContractTests
{
    [Fact]
    public async Task Participant_commands_travel_over_the_bus_with_their_ids()
    {
        await using var service = await Service.StartAsync();
        // TrySetResult is used rather than SetResult, so a second delivery of the same message
        // type does not throw inside the handler.
        var roles = new TaskCompletionSource<ParticipantCommand.BulkAddOrRemoveRoles>();
        var resync = new TaskCompletionSource<ParticipantSsoCommand.ResyncByEvent>();
        var endpoint = service.Bus.ConnectReceiveEndpoint("contract-tests", e =>
        {
            e.Handler<ParticipantCommand.BulkAddOrRemoveRoles>(c => Task.FromResult(roles.TrySetResult(c.Message)));
            e.Handler<ParticipantSsoCommand.ResyncByEvent>(c => Task.FromResult(resync.TrySetResult(c.Message)));
        });
        // The endpoint must be ready before publishing, or the messages could go out with no bound
        // queue to receive them.
        await endpoint.Ready;

        Guid participantId = Guid.NewGuid(), added = Guid.NewGuid(), removed = Guid.NewGuid(), eventId = Guid.NewGuid();
        await service.Bus.Publish(new ParticipantCommand.BulkAddOrRemoveRoles([new(participantId, [added], [removed])]));
        await service.Bus.Publish(new ParticipantSsoCommand.ResyncByEvent(eventId));

        // The 30-second WaitAsync makes a lost message fail the test instead of hanging it.
        var participant = Assert.Single((await roles.Task.WaitAsync(TimeSpan.FromSeconds(30))).Participants);
        Assert.Equal(participantId, participant.Id);
        Assert.Equal([added], participant.RoleIdsToAdd);
        Assert.Equal([removed], participant.RoleIdsToRemove);
        Assert.Equal(eventId, (await resync.Task.WaitAsync(TimeSpan.FromSeconds(30))).EventId);
    }
}
