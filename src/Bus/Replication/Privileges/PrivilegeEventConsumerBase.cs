/*
 * Replicates privilege events from the message bus into local storage, with one MassTransit
 * consumer per event kind, nested in a static class that only groups them. Each consumer gets a
 * SagaBusContext, which it hands to its base class, and an IPrivilegeConsumerService, which it
 * keeps. Its Consume override passes the context to the base Consume along with a delegate that
 * makes one service call. Single and bulk creates and updates go to add-or-update methods, and
 * deletes go to remove methods.
 */
namespace dalrimex.Participant.Core.Bus.Replication.Privileges;

using dalrimex.Bus.Replication;
using dalrimex.Bus.Saga.Services;
using dalrimex.Participant.Core.Domain.Privileges;
using MassTransit;

public static class PrivilegeEventConsumerBase
{
  /// <summary>
  /// Created and Updated make the same AddOrUpdateAsync call, so both event kinds write through one
  /// service path.
  /// </summary>
  public class Created : MessageConsumerBase<PrivilegeEvent.Created, IPrivilege>
  {
    private readonly IPrivilegeConsumerService _consumerService;
    public Created(SagaBusContext sagaBusContext, IPrivilegeConsumerService consumerService) : base(sagaBusContext)
    {
      _consumerService = consumerService;
    }
    public override Task<IPrivilege> Consume(ConsumeContext<PrivilegeEvent.Created> context)
    {
      // The delegate reads the message and cancellation token from the ctx it is given rather than
      // from the outer context, so it stays tied to whatever context the base class passes in.
      return base.Consume(context, ctx => _consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken));
    }
  }

  public class Updated : MessageConsumerBase<PrivilegeEvent.Updated, IPrivilege>
  {
    private readonly IPrivilegeConsumerService _consumerService;
    public Updated(SagaBusContext sagaBusContext, IPrivilegeConsumerService consumerService) : base(sagaBusContext)
    {
      _consumerService = consumerService;
    }
    public override Task<IPrivilege> Consume(ConsumeContext<PrivilegeEvent.Updated> context)
    {
      return base.Consume(context, ctx => _consumerService.AddOrUpdateAsync(ctx.Message, ctx.CancellationToken));
    }
  }

  /// <summary>
  /// Only the message's Id reaches the service, and the consumer's result is the bool that
  /// RemoveAsync returns.
  /// </summary>
  public class Deleted : MessageConsumerBase<PrivilegeEvent.Deleted, bool>
  {
    private readonly IPrivilegeConsumerService _consumerService;
    public Deleted(SagaBusContext sagaBusContext, IPrivilegeConsumerService consumerService) : base(sagaBusContext)
    {
      _consumerService = consumerService;
    }
    public override Task<bool> Consume(ConsumeContext<PrivilegeEvent.Deleted> context)
    {
      return base.Consume(context, ctx => _consumerService.RemoveAsync(ctx.Message.Id, ctx.CancellationToken));
    }
  }

  /// <summary>
  /// The result is a tuple that keeps the added privileges separate from the updated ones, as
  /// returned by AddOrUpdateRangeAsync.
  /// </summary>
  public class BulkCreated : MessageConsumerBase<PrivilegeEvent.BulkCreated, (IEnumerable<IPrivilege> added, IEnumerable<IPrivilege> updated)>
  {
    private readonly IPrivilegeConsumerService _consumerService;
    public BulkCreated(SagaBusContext sagaBusContext, IPrivilegeConsumerService consumerService) : base(sagaBusContext)
    {
      _consumerService = consumerService;
    }
    public override Task<(IEnumerable<IPrivilege> added, IEnumerable<IPrivilege> updated)> Consume(ConsumeContext<PrivilegeEvent.BulkCreated> context)
    {
      // The type arguments pair the bulk message type with its single-item event type, Created
      // here.
      return base.Consume(context, ctx => _consumerService.AddOrUpdateRangeAsync<PrivilegeEvent.BulkCreated, PrivilegeEvent.Created>(ctx.Message, ctx.CancellationToken));
    }
  }

  public class BulkUpdated : MessageConsumerBase<PrivilegeEvent.BulkUpdated, (IEnumerable<IPrivilege> added, IEnumerable<IPrivilege> updated)>
  {
    private readonly IPrivilegeConsumerService _consumerService;
    public BulkUpdated(SagaBusContext sagaBusContext, IPrivilegeConsumerService consumerService) : base(sagaBusContext)
    {
      _consumerService = consumerService;
    }
    public override Task<(IEnumerable<IPrivilege> added, IEnumerable<IPrivilege> updated)> Consume(ConsumeContext<PrivilegeEvent.BulkUpdated> context)
    {
      // This pairs BulkUpdated with Updated, which mirrors how BulkCreated pairs with Created.
      return base.Consume(context, ctx => _consumerService.AddOrUpdateRangeAsync<PrivilegeEvent.BulkUpdated, PrivilegeEvent.Updated>(ctx.Message, ctx.CancellationToken));
    }
  }

  public class BulkDeleted : MessageConsumerBase<PrivilegeEvent.BulkDeleted, bool>
  {
    private readonly IPrivilegeConsumerService _consumerService;
    public BulkDeleted(SagaBusContext sagaBusContext, IPrivilegeConsumerService consumerService) : base(sagaBusContext)
    {
      _consumerService = consumerService;
    }
    public override Task<bool> Consume(ConsumeContext<PrivilegeEvent.BulkDeleted> context)
    {
      // Select is deferred, so the Ids are read from Data only when RemoveRangeAsync enumerates
      // the sequence.
      return base.Consume(context, ctx => _consumerService.RemoveRangeAsync(ctx.Message.Data.Select(x => x.Id), ctx.CancellationToken));
    }
  }
}
