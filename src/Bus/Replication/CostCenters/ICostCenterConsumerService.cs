/*
 * Contract for applying replicated cost center messages. It offers add-or-update for one item, or
 * for a data message of ICostCenter items with processed and failed results returned separately,
 * and removal by a single id or by a set of ids.
 */
namespace dalrimex.Participant.Core.Bus.Replication.CostCenters;

using dalrimex.Participant.Core.Domain.CostCenters;

public interface ICostCenterConsumerService
{
    Task<ICostCenter> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
		where TMessage : ICostCenter;

		Task<(IEnumerable<ICostCenter> feedback, IEnumerable<ICostCenter> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
		TMessage message, CancellationToken cancellationToken)
		where TMessage : dalrimex.Bus.Contracts.IDataMessage<TData>
		where TData : ICostCenter;

	    Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken);  


    Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);
}
