/*
 * Contract for applying replicated participant messages. It offers single add-or-update, and range
 * add-or-update over a data message of IParticipant items that returns processed and failed
 * participants as two sequences. Removal works by one id or by many.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Participants;

using dalrimex.Participant.Core.Domain.Participants;

public interface IParticipantConsumerService
{
    Task<IParticipant> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
		where TMessage : IParticipant;

		Task<(IEnumerable<IParticipant> feedback, IEnumerable<IParticipant> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
		TMessage message, CancellationToken cancellationToken)
		where TMessage : dalrimex.Bus.Contracts.IDataMessage<TData>
		where TData : IParticipant;

	    Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken);  


    Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);
}
