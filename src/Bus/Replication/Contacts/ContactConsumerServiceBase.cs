/*
 * Replicates contact records from bus messages into an Entity Framework DbContext for one contact
 * entity type. Single and batch upserts look rows up by Id, then use AutoMapper to copy message
 * data onto tracked entities or to build new ones that are added. Removals load rows by Id and
 * delete whatever is found. Every change a method makes is saved before it returns.
 */
using AutoMapper;
using dalrimex.Bus.Contracts;
using dalrimex.Participant.Core.Domain.Contacts;
using dalrimex.Participant.Core.Domain.Contacts.Specifications;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using Ardalis.Specification.EntityFrameworkCore;

namespace dalrimex.Participant.Core.Bus.Replication.Contacts;

public class ContactConsumerServiceBase<TContact> : IContactConsumerService
    where TContact : class, IContact
{
    protected readonly DbContext DbContext;
    protected readonly IMapper Mapper;

    public ContactConsumerServiceBase(DbContext dbContext, IMapper mapper)
    {
        DbContext = dbContext;
        Mapper = mapper;
    }

    public virtual async Task<IContact> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
        where TMessage : IContact
    {
        var entityToUpdate = await DbContext.Set<TContact>().WithSpecification(new ContactByIdSpec(message.Id)).FirstOrDefaultAsync(cancellationToken);

        if (entityToUpdate != null)
        {
            // The entity is tracked by the context, so mapping onto it in place is what
            // SaveChangesAsync persists as an update.
            Mapper.Map(message, entityToUpdate);
        }
        else
        {
            entityToUpdate = Mapper.Map<TContact>(message);
            await DbContext.AddAsync(entityToUpdate, cancellationToken);
        }

        await DbContext.SaveChangesAsync(cancellationToken);

        return entityToUpdate;
    }

    public virtual async Task<(IEnumerable<IContact> feedback, IEnumerable<IContact> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(TMessage message, CancellationToken cancellationToken)
        where TMessage : IDataMessage<TData>
        where TData : IContact
    {
        // One query loads every existing row whose Id appears in the batch, and the create and
        // update split below depends on this list.
        var dbEntities = await DbContext.Set<TContact>().Where(x => message.Data.Select(x => x.Id).Contains(x.Id)).ToListAsync(cancellationToken);

        // This is a lazy sequence, so it is evaluated again wherever it is enumerated, but
        // dbEntities does not change in between.
        var entitiesToCreate = message.Data.Where(x => !dbEntities.Exists(y => x.Id == y.Id));

        var createdEntities = Mapper.Map<IEnumerable<TContact>>(entitiesToCreate);

        var updatedEntities = new List<TContact>();

        foreach (var entityToUpdate in message.Data.Except(entitiesToCreate))
        {
            // Items left after removing the ones to create all have a matching row in dbEntities,
            // so First finds one.
            var entityMatch = dbEntities.First(s => s.Id == entityToUpdate.Id);

            Mapper.Map(entityToUpdate, entityMatch);

            updatedEntities.Add(entityMatch);
        }

        await DbContext.AddRangeAsync(createdEntities, cancellationToken);
        await DbContext.SaveChangesAsync(cancellationToken);
        // Created entities fill the first tuple element and updated entities fill the second.
        return (createdEntities, updatedEntities);
    }

    public virtual async Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken)
    {
        var entityToDelete = await DbContext.Set<TContact>().WithSpecification(new ContactByIdSpec(id)).FirstOrDefaultAsync(cancellationToken);

        if (entityToDelete != null)
        {
            DbContext.Remove(entityToDelete);

            await DbContext.SaveChangesAsync(cancellationToken);
        }

        // The method returns true even when no row had that Id, and in that case nothing is saved.
        return true;
    }

    public virtual async Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
    {
        var entitiesToDelete = await DbContext.Set<TContact>().WithSpecification(new ContactByIdSpec(ids)).ToListAsync(cancellationToken);

        // Ids with no matching row are skipped, and SaveChangesAsync still runs.
        DbContext.RemoveRange(entitiesToDelete);

        await DbContext.SaveChangesAsync(cancellationToken);

        return true;
    }
}
