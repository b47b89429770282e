/*
 * Replicates cost-center messages from the bus into the TCostCenter set of an Entity Framework
 * Core context, matching rows by Id. Upserts load stored rows, map message data onto them with
 * AutoMapper, add the new ones and save. Removals delete the matching rows. Each public method
 * calls SaveChangesAsync itself, so every call commits on its own.
 */
using Ardalis.Specification.EntityFrameworkCore;
using AutoMapper;
using dalrimex.Bus.Contracts;
using dalrimex.Participant.Core.Domain.CostCenters;
using dalrimex.Participant.Core.Domain.CostCenters.Specifications;
using Microsoft.EntityFrameworkCore;

namespace dalrimex.Participant.Core.Bus.Replication.CostCenters;

public class CostCenterConsumerServiceBase<TCostCenter>(DbContext dbContext, IMapper mapper) : ICostCenterConsumerService
    where TCostCenter : class, ICostCenter
{
    protected readonly DbContext DbContext = dbContext;
    protected readonly IMapper Mapper = mapper;

    public virtual async Task<ICostCenter> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
        where TMessage : ICostCenter
    {
        // A miss means the cost center is new, so it is mapped into a fresh tracked entity. A hit
        // is mapped over in place and saved through change tracking.
        var entity = await DbContext.Set<TCostCenter>().WithSpecification(new CostCenterByIdSpec(message.Id)).FirstOrDefaultAsync(cancellationToken);
        if (entity == null)
        {
            entity = Mapper.Map<TCostCenter>(message);
            await DbContext.AddAsync(entity, cancellationToken);
        }
        else
        {
            Mapper.Map(message, entity);
        }

        await DbContext.SaveChangesAsync(cancellationToken);
        return entity;
    }

    public virtual async Task<(IEnumerable<ICostCenter>, IEnumerable<ICostCenter>)> AddOrUpdateRangeAsync<TMessage, TData>(TMessage message, CancellationToken cancellationToken)
        where TMessage : IDataMessage<TData>
        where TData : ICostCenter
    {
        // One query fetches the stored rows whose Id is in the batch. For data with Ids A and B
        // where only B is stored, dbEntities holds B.
        var dbEntities = await DbContext.Set<TCostCenter>().Where(x => message.Data.Select(x => x.Id).Contains(x.Id)).ToListAsync(cancellationToken);

        // This is a deferred query, so it is evaluated again by the mapping and by Except below.
        var entitiesToAdd = message.Data.Where(x => !dbEntities.Exists(y => x.Id == y.Id));
        var addedEntities = Mapper.Map<IEnumerable<TCostCenter>>(entitiesToAdd);

        var updatedEntities = new List<TCostCenter>();

        foreach (var entityToUpdate in message.Data.Except(entitiesToAdd))
        {
            // First finds a match here, since items with no stored row went to entitiesToAdd.
            var dbEntity = dbEntities.First(s => s.Id == entityToUpdate.Id);

            Mapper.Map(entityToUpdate, dbEntity);
            updatedEntities.Add(dbEntity);
        }

        await DbContext.AddRangeAsync(addedEntities, cancellationToken);
        await DbContext.SaveChangesAsync(cancellationToken);
        return (addedEntities, updatedEntities);
    }

    public virtual async Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken)
    {
        var entity = await DbContext.Set<TCostCenter>().WithSpecification(new CostCenterByIdSpec(id)).FirstOrDefaultAsync(cancellationToken);

        // An unknown Id still returns true, without saving, so repeated removals succeed.
        if (entity == null)
        {
            return true;
        }

        DbContext.Remove(entity);
        await DbContext.SaveChangesAsync(cancellationToken);

        return true;
    }

    public virtual async Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
    {
        // Ids with no stored row are just absent from the list, and true is returned either way.
        var entities = await DbContext.Set<TCostCenter>().WithSpecification(new CostCenterByIdSpec(ids)).ToListAsync(cancellationToken);

        DbContext.RemoveRange(entities);
        await DbContext.SaveChangesAsync(cancellationToken);

        return true;
    }
}
