/*
 * Copies privilege records from bus messages into the database through EF Core, for one entity
 * type TPrivilege. Single and batch upserts look up stored rows by Id, then either map a message
 * into a new entity or map it onto the tracked one, and save once. Removal by one Id or a list of
 * Ids deletes whatever rows are found and saves.
 */
using Ardalis.Specification.EntityFrameworkCore;
using AutoMapper;
using dalrimex.Bus.Contracts;
using dalrimex.Participant.Core.Domain.Privileges;
using dalrimex.Participant.Core.Domain.Privileges.Specifications;
using Microsoft.EntityFrameworkCore;

namespace dalrimex.Participant.Core.Bus.Replication.Privileges;

public class PrivilegeConsumerServiceBase<TPrivilege>
    : IPrivilegeConsumerService where TPrivilege : class, IPrivilege
{
    protected readonly DbContext DbContext;
    protected readonly IMapper Mapper;

    public PrivilegeConsumerServiceBase(DbContext dbContext, IMapper mapper)
    {
        DbContext = dbContext;
        Mapper = mapper;
    }

    /// <summary>
    /// If a stored row has the message's Id, the message is mapped onto it; otherwise a new entity
    /// is mapped and added. The tracked entity is returned after saving.
    /// </summary>
    public virtual async Task<IPrivilege> AddOrUpdateAsync<TMessage>(TMessage message,
        CancellationToken cancellationToken) where TMessage : IPrivilege
    {
        var dbEntity = await DbContext.Set<TPrivilege>().WithSpecification(new PrivilegeByIdSpec(message.Id))
            .FirstOrDefaultAsync(cancellationToken);

        if (dbEntity == null)
        {
            dbEntity = Mapper.Map<TPrivilege>(message);
            await DbContext.AddAsync(dbEntity, cancellationToken);
        }
        else
            Mapper.Map(message, dbEntity);

        await DbContext.SaveChangesAsync(cancellationToken);
        return dbEntity;
    }

    public virtual async Task<(IEnumerable<IPrivilege> feedback, IEnumerable<IPrivilege> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
        TMessage message, 
        CancellationToken cancellationToken)
        where TMessage : IDataMessage<TData>
        where TData : IPrivilege
    {
        // Loads in one query every stored row whose Id occurs in the message data, so the later
        // lookups run in memory.
        var dbEntities = await DbContext.Set<TPrivilege>()
            .Where(x => message.Data.Select(m => m.Id).Contains(x.Id))
            .ToListAsync(cancellationToken);

        // This is a lazy sequence, so Mapper.Map and Except below each enumerate it again against
        // the same loaded list.
        var newEntities = message.Data.Where(x => !dbEntities.Exists(y => x.Id == y.Id));
        var addedEntities = Mapper.Map<IEnumerable<TPrivilege>>(newEntities);

        var updatedEntities = new List<TPrivilege>();
        // Any item that is not new has a loaded row, so First finds it; mapping onto the tracked
        // entity lets SaveChanges write the change.
        foreach (var entityToUpdate in message.Data.Except(newEntities))
        {
            var existing = dbEntities.First(s => s.Id == entityToUpdate.Id);
            Mapper.Map(entityToUpdate, existing);
            updatedEntities.Add(existing);
        }
        
        await DbContext.AddRangeAsync(addedEntities, cancellationToken);
        await DbContext.SaveChangesAsync(cancellationToken);
        // The first element holds the added entities, the second the updated ones.
        return (addedEntities, updatedEntities);
    }

    public virtual async Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken)
    {
        var dbEntity = await DbContext.Set<TPrivilege>().WithSpecification(new PrivilegeByIdSpec(id)).FirstOrDefaultAsync(cancellationToken);
        if (dbEntity != null)
        {
            DbContext.Remove(dbEntity);
            await DbContext.SaveChangesAsync(cancellationToken);
        }
        // Returns true whether or not a row existed.
        return true;
    }

    public virtual async Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
    {
        // Ids with no stored row are skipped, and SaveChanges still runs when nothing was found.
        var dbEntities = await DbContext.Set<TPrivilege>().WithSpecification(new PrivilegeByIdSpec(ids)).ToListAsync(cancellationToken);
        DbContext.RemoveRange(dbEntities);

        await DbContext.SaveChangesAsync(cancellationToken);
        return true;
    }
}
