// Stand-in for the maker's dalrimex.Bus packages (Contracts, Replication, Saga), which no registry
// serves: only the members that dalrimex.Participant.Core calls, on MassTransit's own types.
using dalrimex.Bus.Saga.Services;
using MassTransit;

namespace dalrimex.Bus.Contracts
{
    /// <summary>
    /// A message that carries a list of items.
    /// </summary>
    public interface IDataMessage<T>
    {
        IList<T> Data { get; set; }
    }
}

namespace dalrimex.Bus.Saga.Services
{
    /// <summary>
    /// The scoped bus context that every replication consumer is built with.
    /// </summary>
    public class SagaBusContext;
}

namespace dalrimex.Bus.Replication
{
    /// <summary>
    /// A MassTransit consumer whose work returns a result: Consume of the bus runs the typed Consume.
    /// </summary>
    public abstract class MessageConsumerBase<TMessage, TResult> : IConsumer<TMessage>
        where TMessage : class
    {
        protected MessageConsumerBase(SagaBusContext sagaBusContext)
        {
        }

        Task IConsumer<TMessage>.Consume(ConsumeContext<TMessage> context) => Consume(context);

        public abstract Task<TResult> Consume(ConsumeContext<TMessage> context);

        /// <summary>
        /// Runs the handler on the given context.
        /// </summary>
        protected Task<TResult> Consume(ConsumeContext<TMessage> context, Func<ConsumeContext<TMessage>, Task<TResult>> handler)
            => handler(context);
    }
}

namespace dalrimex.Bus.Saga
{
    /// <summary>
    /// A state machine activity that passes on to the next behavior.
    /// </summary>
    public abstract class ActivityBase<TState, TMessage> : IStateMachineActivity<TState, TMessage>
        where TState : class, SagaStateMachineInstance
        where TMessage : class
    {
        public virtual Task Execute(BehaviorContext<TState, TMessage> context, IBehavior<TState, TMessage> next)
            => next.Execute(context);

        public Task Faulted<TException>(BehaviorExceptionContext<TState, TMessage, TException> context,
            IBehavior<TState, TMessage> next) where TException : Exception
            => next.Faulted(context);

        public void Probe(ProbeContext context) => context.CreateScope(GetType().Name);

        public void Accept(StateMachineVisitor visitor) => visitor.Visit(this);
    }
}

namespace dalrimex.Bus.Saga.Persistence.Base
{
    /// <summary>
    /// The saga instance: its correlation id and current state.
    /// </summary>
    public class SagaState : SagaStateMachineInstance
    {
        public Guid CorrelationId { get; set; }
        public string CurrentState { get; set; } = string.Empty;
    }
}

namespace dalrimex.Bus.Saga.Contracts
{
    /// <summary>
    /// Base of the signals that a service is up.
    /// </summary>
    public record IsUpCommand;
}
