using dalrimex.Bus.Saga;
using dalrimex.Bus.Saga.Persistence.Base;
using dalrimex.Participant.Core.Bus.Replication.Participants;
using dalrimex.Participant.Core.Domain.Participants;
using MassTransit;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace dalrimex.Participant.Core.Bus.Saga.Participants
{
    /// <summary>
    /// Activity base for ParticipantGetAll consumer response.
    /// Used for all services that have the ParticipantGetAll during saga workflow for data replication.
    /// </summary>
    public class ParticipantGetAllActivityBase : ActivityBase<SagaState, ParticipantGetAll.Response>
    {
        private readonly IParticipantConsumerService _consumerService;

        /// <summary>
        /// Activity base constructor.
        /// </summary>
        /// <param name="consumerService">Consumer service used by all inherited classed through dependency injection.</param>
        public ParticipantGetAllActivityBase(IParticipantConsumerService consumerService)
        {
            _consumerService = consumerService;
        }

        /// <inheritdoc />
        public override async Task<(IEnumerable<IParticipant> entitiesInserted, IEnumerable<IParticipant> entitiesUpdated)> Execute(BehaviorContext<SagaState, ParticipantGetAll.Response> context, IBehavior<SagaState, ParticipantGetAll.Response> next)
        {
            // Insert or update runs before the next step in the workflow, so later activities see
            // the synced attendees.
            var (entitiesInserted, entitiesUpdated) = await _consumerService.AddOrUpdateRangeAsync<ParticipantGetAll.Response, ParticipantGetAll.Data>(context.Message, context.CancellationToken);

            // The lists are returned only after the remaining workflow has run.
            await base.Execute(context, next);

            return (entitiesInserted, entitiesUpdated);
        }
    }

    /// <summary>
    /// Activity base for ParticipantGetAll All Ids consumer response.
    /// Used for all services that have the ParticipantGetAll during saga workflow for data replication.
    /// </summary>
    public class ParticipantGetAllIdsActivityBase<TParticipant> : ActivityBase<SagaState, ParticipantGetAll.IdsResponse>
        where TParticipant : class, IParticipant
    {
        private readonly DbContext _dbContext;

        /// <summary>
        /// Activity base constructor.
        /// </summary>
        /// <param name="dbContext">DbContext by dependency injection.</param>
        public ParticipantGetAllIdsActivityBase(DbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <inheritdoc cref="ActivityBase" />
        public override async Task Execute(BehaviorContext<SagaState, ParticipantGetAll.IdsResponse> context, IBehavior<SagaState, ParticipantGetAll.IdsResponse> next)
        {
            // Reads only the ids, without tracking, to find which local copies are no longer sent
            // by the other service.
            var dbIds = await _dbContext.Set<TParticipant>()
                .AsNoTracking()
                .Select(x => x.Id)
                .ToListAsync(context.CancellationToken);

            // An id is removed when it exists locally but is missing from the message; an empty
            // message removes every local attendee.
            var query = _dbContext.Set<TParticipant>().Where(x => dbIds.Except(context.Message.Data).Contains(x.Id));

            // RemoveRange enumerates the query, loading the stale rows into tracking so
            // SaveChanges can delete them.
            _dbContext.RemoveRange(query);

            // Deletions are saved before the next step so later activities do not see removed
            // attendees.
            await _dbContext.SaveChangesAsync(context.CancellationToken);

            await base.Execute(context, next);
        }
    }
}
