using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Ardalis.Specification.EntityFrameworkCore;
using AutoMapper;
using dalrimex.Bus.Contracts;
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Participant.Core.Domain.Benefits.Specifications;
using Microsoft.EntityFrameworkCore;

namespace dalrimex.Participant.Core.Bus.Replication.Benefits;

/// <summary>
/// Generic base implementation handling the shared data logic of
/// insert/update/delete for any benefit type.
/// </summary>
public class BenefitConsumerServiceBase<TBenefit>(DbContext dbContext, IMapper mapper)
    : IBenefitConsumerService
    where TBenefit : class, IBenefit
{
    protected readonly DbContext DbContext = dbContext;
    protected readonly IMapper Mapper = mapper;

    /// <summary>
    /// Adds a new benefit or updates the attributes of the existing one.
    /// </summary>
    public virtual async Task<IBenefit> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken)
        where TMessage : IBenefit
    {
        var entity = await DbContext.Set<TBenefit>()
            .WithSpecification(new BenefitByIdSpec(message.Id))
            .FirstOrDefaultAsync(cancellationToken);

        if (entity is null)
        {
            entity = Mapper.Map<TBenefit>(message);
            await DbContext.AddAsync(entity, cancellationToken);
        }
        else
        {
            // Maps onto the tracked instance so change tracking picks up the modified properties.
            Mapper.Map(message, entity);
        }
        await DbContext.SaveChangesAsync(cancellationToken);

        return entity;
    }

    /// <summary>
    /// Adds new benefits or updates the attributes of the existing ones.
    /// </summary>
    public virtual async Task<(IEnumerable<IBenefit> feedback, IEnumerable<IBenefit> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(
        TMessage message, CancellationToken cancellationToken)
        where TMessage : IDataMessage<TData> where TData : IBenefit
    {
        // Loads all existing rows for the batch in one query. The Id list from message.Data is
        // translated into a single IN-style filter.
        var dbEntities = await DbContext.Set<TBenefit>()
            .Where(x => message.Data.Select(d => d.Id).Contains(x.Id))
            .ToListAsync(cancellationToken);

        var entitiesToInsert = message.Data.Where(x => !dbEntities.Exists(y => x.Id == y.Id));
        // Mapping happens once, so the same instances are added by AddRangeAsync and returned
        // below. An Id that appears twice among new items yields two inserts with one key, and
        // SaveChangesAsync fails.
        var typedEntitiesToInsert = Mapper.Map<IEnumerable<TBenefit>>(entitiesToInsert);

        List<TBenefit> updatedEntities = [];
        // entitiesToInsert and entitiesToUpdate are lazy queries, re-evaluated against dbEntities
        // each time they are enumerated. Except uses default equality on the message items and also
        // drops duplicates, so a repeated Id is updated only once.
        var entitiesToUpdate = message.Data.Except(entitiesToInsert);
        foreach (TData entityToUpdate in entitiesToUpdate)
        {
            // First cannot throw here, because every item in entitiesToUpdate matched a loaded
            // entity in the entitiesToInsert filter.
            var updatedEntity = dbEntities.First(s => s.Id == entityToUpdate.Id);
            Mapper.Map(entityToUpdate, updatedEntity);
            updatedEntities.Add(updatedEntity);
        }

        await DbContext.AddRangeAsync(typedEntitiesToInsert, cancellationToken);
        // Inserts and the tracked updates from the loop are saved together in one SaveChangesAsync
        // call.
        await DbContext.SaveChangesAsync(cancellationToken);

        return (typedEntitiesToInsert, updatedEntities);
    }

    /// <summary>
    /// Removes benefit by identifier.
    /// </summary>
    /// <param name="id">Identifier of benefit.</param>
    /// <param name="cancellationToken">An optional cancellation token.</param>
    /// <returns>Returns true if benefit is removed successfully.</returns>
    public virtual async Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken)
    {
        var entity = await DbContext.Set<TBenefit>().WithSpecification(new BenefitByIdSpec(id)).
            FirstOrDefaultAsync(cancellationToken);

        // A missing Id is not an error, and the method still returns true. This keeps repeated
        // delete messages idempotent.
        if (entity is not null)
        {
            DbContext.Remove(entity);
            await DbContext.SaveChangesAsync(cancellationToken);
        }

        return true;
    }

    /// <summary>
    /// Removes all benefits by identifier range.
    /// </summary>
    /// <param name="ids">Identifier range of benefits.</param>
    /// <param name="cancellationToken">An optional cancellation token.</param>
    /// <returns>Returns true if benefits are removed successfully.</returns>
    public virtual async Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
    {
        var entities = await DbContext.Set<TBenefit>()
            .WithSpecification(new BenefitByIdSpec(ids))
            .ToListAsync(cancellationToken);
        // An empty match list produces no deletes, and the method still returns true.
        DbContext.RemoveRange(entities);
        await DbContext.SaveChangesAsync(cancellationToken);
        return true;
    }
}
