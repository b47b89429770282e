/*
 * Registers everything the calling service needs: one Npgsql data source with the library's enums,
 * and a RegistrationDbContext over it that is also exposed as DbContext. It also registers
 * AutoMapper maps from messages to entities, the library's consumer services closed over the local
 * entities, and MassTransit with the library's consumers and the sync saga on an in-memory bus.
 * BusExtensions adds PublishAndWait, which runs messages strictly one after another by watching
 * the consume result for a single message id.
 */
using dalrimex.Bus.Saga.Persistence.Base;
using dalrimex.Bus.Saga.Services;
using dalrimex.Participant.Core;
using dalrimex.Participant.Core.Bus.Replication.Benefits;
using dalrimex.Participant.Core.Bus.Replication.Contacts;
using dalrimex.Participant.Core.Bus.Replication.CostCenters;
using dalrimex.Participant.Core.Bus.Replication.Participants;
using dalrimex.Participant.Core.Bus.Replication.Privileges;
using dalrimex.Participant.Core.Bus.Saga.Contacts;
using dalrimex.Participant.Core.Bus.Saga.Participants;
using MassTransit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace ParticipantExample;

/// <summary>
/// Joins the library the way the calling service does; the example and the tests both start here.
/// </summary>
public static class Wiring
{
    public static IServiceCollection AddParticipantService(this IServiceCollection services, string connectionString)
    {
        var dataSourceBuilder = new NpgsqlDataSourceBuilder(connectionString);
        // Enums must be registered on the builder before Build(); the raw reader in Program relies
        // on this registration.
        dataSourceBuilder.RegisterRegistrationEnums();
        // The factory runs on first resolve and builds one data source that every context shares.
        services.AddSingleton(_ => dataSourceBuilder.Build());
        // MapRegistrationEnums registers the enum mapping on the EF Core side as well.
        services.AddDbContext<RegistrationDbContext>((sp, options) =>
            options.UseNpgsql(sp.GetRequiredService<NpgsqlDataSource>(), npgsql => npgsql.MapRegistrationEnums()));
        // Anything that resolves plain DbContext within a scope gets the same
        // RegistrationDbContext instance.
        services.AddScoped<DbContext>(sp => sp.GetRequiredService<RegistrationDbContext>());

        services.AddAutoMapper(cfg =>
        {
            // The maps cover the Created, Updated and GetAll Data records; Deleted records and
            // bulk wrappers have no map.
            cfg.CreateMap<BenefitEvent.Created, Benefit>();
            cfg.CreateMap<BenefitEvent.Updated, Benefit>();
            cfg.CreateMap<ContactEvent.Created, Contact>();
            cfg.CreateMap<ContactEvent.Updated, Contact>();
            cfg.CreateMap<ContactGetAll.Data, Contact>();
            cfg.CreateMap<CostCenterEvent.Created, CostCenter>();
            cfg.CreateMap<CostCenterEvent.Updated, CostCenter>();
            cfg.CreateMap<PrivilegeEvent.Created, Privilege>();
            cfg.CreateMap<PrivilegeEvent.Updated, Privilege>();
            cfg.CreateMap<ParticipantEvent.Created, Participant>();
            cfg.CreateMap<ParticipantEvent.Updated, Participant>();
            cfg.CreateMap<ParticipantGetAll.Data, Participant>();
        });

        // Each consumer service interface is bound to the library's base implementation, closed
        // over the local entity type.
        services.AddScoped<IBenefitConsumerService, BenefitConsumerServiceBase<Benefit>>();
        services.AddScoped<IContactConsumerService, ContactConsumerServiceBase<Contact>>();
        services.AddScoped<ICostCenterConsumerService, CostCenterConsumerServiceBase<CostCenter>>();
        services.AddScoped<IPrivilegeConsumerService, PrivilegeConsumerServiceBase<Privilege>>();
        services.AddScoped<IParticipantConsumerService, ParticipantConsumerServiceBase<Participant>>();
        services.AddScoped<SagaBusContext>();

        services.AddMassTransit(x =>
        {
            // Every consumer of the library: the Created, Updated, Deleted and bulk consumers of each
            // replicated entity.
            x.AddConsumers(typeof(BenefitEventConsumerBase).Assembly);
            // The in-memory repository keeps saga instances only for the lifetime of the process.
            x.AddSagaStateMachine<SyncStateMachine, SagaState>().InMemoryRepository();
            // ConfigureEndpoints creates a receive endpoint for each registered consumer and for
            // the saga.
            x.UsingInMemory((context, cfg) => cfg.ConfigureEndpoints(context));
        });
        return services;
    }
}

/// <summary>
/// Publishes a message and waits, at most thirty seconds, until its consumer or saga is done with it.
/// </summary>
public static class BusExtensions
{
    public static async Task PublishAndWait(this IBus bus, object message)
    {
        // The message id is chosen before publishing so the observer knows which consume to wait
        // for.
        var observer = new ConsumedObserver(NewId.NextGuid());
        // The observer is connected before publishing so a fast consume cannot finish unseen;
        // disposing the handle at the end detaches it.
        using var handle = bus.ConnectConsumeObserver(observer);
        // Publishing with the runtime type routes the message by its concrete type instead of
        // object.
        await bus.Publish(message, message.GetType(), context => context.MessageId = observer.MessageId);
        // WaitAsync throws TimeoutException after thirty seconds, and a fault reported through
        // ConsumeFault rethrows its exception here. If several consumers receive the message, the
        // first one to finish completes the wait.
        await observer.Done.Task.WaitAsync(TimeSpan.FromSeconds(30));
    }

    private sealed class ConsumedObserver(Guid messageId) : IConsumeObserver
    {
        public Guid MessageId { get; } = messageId;
        /// <summary>
        /// Continuations run asynchronously, so the caller does not resume inline on the bus's
        /// consume thread.
        /// </summary>
        public TaskCompletionSource Done { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task PreConsume<T>(ConsumeContext<T> context) where T : class => Task.CompletedTask;

        public Task PostConsume<T>(ConsumeContext<T> context) where T : class
        {
            // Messages with other ids pass through. TrySetResult ignores any completion after the
            // first.
            if (context.MessageId == MessageId) Done.TrySetResult();
            return Task.CompletedTask;
        }

        public Task ConsumeFault<T>(ConsumeContext<T> context, Exception exception) where T : class
        {
            if (context.MessageId == MessageId) Done.TrySetException(exception);
            return Task.CompletedTask;
        }
    }
}
