/*
 * Replicates participant messages into an Entity Framework store for one participant entity type.
 * Each method loads rows by id, then uses AutoMapper to create or overwrite them, or removes them,
 * and commits with one SaveChangesAsync per call. The context and mapper are shared across calls
 * and exposed to derived classes, which can override each method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ardalis.Specification;
using Ardalis.Specification.EntityFrameworkCore;
using AutoMapper;
using dalrimex.Bus.Contracts;
using dalrimex.Participant.Core.Domain.Participants;
using dalrimex.Participant.Core.Domain.Participants.Specifications;
using Microsoft.EntityFrameworkCore;

namespace dalrimex.Participant.Core.Bus.Replication.Participants;

public class ParticipantConsumerServiceBase<TParticipant> : IParticipantConsumerService
    where TParticipant : class, IParticipant
{
    protected readonly DbContext DbContext;
    protected readonly IMapper Mapper;

    public ParticipantConsumerServiceBase(DbContext dbContext, IMapper mapper)
    {
        DbContext = dbContext;
        Mapper = mapper;
    }

    public virtual async Task<IParticipant> AddOrUpdateAsync<TMessage>(TMessage message, CancellationToken cancellationToken) where TMessage : IParticipant
    {
        var dbParticipant = await DbContext.Set<TParticipant>().WithSpecification(new ParticipantByIdSpec(message.Id)).FirstOrDefaultAsync(cancellationToken);

        // A missing row is created from the message. An existing row is overwritten in place, so
        // the tracked entity is both what gets saved and what is returned.
        if (dbParticipant == null)
        {
            dbParticipant = Mapper.Map<TParticipant>(message);
            await DbContext.AddAsync(dbParticipant, cancellationToken);
        }
        else
        {
            Mapper.Map(message, dbParticipant);
        }

        await DbContext.SaveChangesAsync(cancellationToken);

        return dbParticipant;
    }

    public virtual async Task<(IEnumerable<IParticipant> feedback, IEnumerable<IParticipant> failedMessages)> AddOrUpdateRangeAsync<TMessage, TData>(TMessage message, CancellationToken cancellationToken)
        where TMessage : IDataMessage<TData>
        where TData : IParticipant
    {
        var dbEntities = await DbContext.Set<TParticipant>().Where(x => message.Data.Select(s => s.Id).Contains(x.Id)).ToListAsync(cancellationToken);

        // This query is lazy and runs again on each enumeration below. Since dbEntities does not
        // change, every pass yields the same items. Example: data ids A, B and C with only B
        // stored gives A and C to insert and B to update.
        var entitiesToAdd = message.Data.Where(x => !dbEntities.Exists(y => x.Id == y.Id));

        var insertedParticipants = Mapper.Map<IEnumerable<TParticipant>>(entitiesToAdd);
        var updatedParticipants = new List<TParticipant>();
        foreach (var entityToUpdate in message.Data.Except(entitiesToAdd))
        {
            var dbEntity = dbEntities.First(s => s.Id == entityToUpdate.Id);
            Mapper.Map(entityToUpdate, dbEntity);
            updatedParticipants.Add(dbEntity);
        }

        await DbContext.AddRangeAsync(insertedParticipants, cancellationToken);
        await DbContext.SaveChangesAsync(cancellationToken);

        // The first item holds the newly inserted entities and the second the updated tracked
        // ones.
        return (insertedParticipants, updatedParticipants);
    }

    public virtual async Task<bool> RemoveAsync(Guid id, CancellationToken cancellationToken)
    {
        var dbEntity = await DbContext.Set<TParticipant>().WithSpecification(new ParticipantByIdSpec(id)).FirstOrDefaultAsync(cancellationToken);

        if (dbEntity != null)
        {
            DbContext.Remove(dbEntity);
            await DbContext.SaveChangesAsync(cancellationToken);
        }

        // Returns true whether or not the row existed; a missing id changes nothing.
        return true;
    }

    public virtual async Task<bool> RemoveRangeAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
    {
        // Ids with no matching row are skipped, and the result is true however many rows were
        // removed.
        var dbEntities = await DbContext.Set<TParticipant>().WithSpecification(new ParticipantByIdSpec(ids)).ToListAsync(cancellationToken);
        DbContext.RemoveRange(dbEntities);

        await DbContext.SaveChangesAsync(cancellationToken);

        return true;
    }
}
