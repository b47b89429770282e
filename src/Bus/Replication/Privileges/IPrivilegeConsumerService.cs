/*
 * Contract for applying replicated privilege messages. It offers add-or-update for one message, or
 * for a data message of IPrivilege items with processed and failed privileges returned separately,
 * and removal by one id or by several.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Privileges;

using dalrimex.Participant.Core.Domain.Privileges;

public interface IPrivilegeConsumerService
{
    Task<IPrivilege> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
		where TMessage : IPrivilege;

		Task<(IEnumerable<IPrivilege> feedback, IEnumerable<IPrivilege> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
		TMessage message, CancellationToken cancellationToken)
		where TMessage : dalrimex.Bus.Contracts.IDataMessage<TData>
		where TData : IPrivilege;

	    Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken);  


    Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);
}
