/*
 * Contract the benefit consumers call to apply replicated messages. It offers add-or-update for
 * one benefit or for a data message holding many, and removal by one id or by several. The range
 * add-or-update reports processed and failed benefits as two separate sequences.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

using dalrimex.Participant.Core.Domain.Benefits;

public interface IBenefitConsumerService
{
    Task<IBenefit> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
		where TMessage : IBenefit;

		Task<(IEnumerable<IBenefit> feedback, IEnumerable<IBenefit> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
		TMessage message, CancellationToken cancellationToken)
		where TMessage : dalrimex.Bus.Contracts.IDataMessage<TData>
		where TData : IBenefit;

	    Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken);  


    Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);
}
