/*
 * Contract for applying replicated contact messages. It offers single and range add-or-update,
 * where the range variant takes a data message of IContact items and returns processed and failed
 * contacts apart, plus removal by one id or by several.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Contacts;

using dalrimex.Participant.Core.Domain.Contacts;

public interface IContactConsumerService
{
    Task<IContact> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
		where TMessage : IContact;

		Task<(IEnumerable<IContact> feedback, IEnumerable<IContact> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
		TMessage message, CancellationToken cancellationToken)
		where TMessage : dalrimex.Bus.Contracts.IDataMessage<TData>
		where TData : IContact;

	    Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken);  


    Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);
}
