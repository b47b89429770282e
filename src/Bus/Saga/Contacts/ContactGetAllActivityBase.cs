using dalrimex.Bus.Saga;
using dalrimex.Bus.Saga.Persistence.Base;
using dalrimex.Participant.Core.Bus.Replication.Contacts;
using dalrimex.Participant.Core.Domain.Contacts;
using MassTransit;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace dalrimex.Participant.Core.Bus.Saga.Contacts
{
    /// <summary>
    /// Activity base for ContactGetAll consumer response.
    /// Used for all services that have the ContactGetAll during saga workflow for data replication.
    /// </summary>
    public class ContactGetAllActivityBase : ActivityBase<SagaState, ContactGetAll.Response>
    {
        private readonly IContactConsumerService _consumerService;

        /// <summary>
        /// Activity base constructor.
        /// </summary>
        /// <param name="consumerService">Consumer service used by all inherited classed through dependency injection.</param>
        public ContactGetAllActivityBase(IContactConsumerService consumerService)
        {
            _consumerService = consumerService;
        }

        /// <inheritdoc />
        public override async Task<(IEnumerable<IContact> entitiesInserted, IEnumerable<IContact> entitiesUpdated)> Execute(BehaviorContext<SagaState, ContactGetAll.Response> context, IBehavior<SagaState, ContactGetAll.Response> next)
        {
            // Contacts from the response are inserted or updated before the workflow continues, so
            // later steps read the synced copies.
            var (entitiesInserted, entitiesUpdated) = await _consumerService.AddOrUpdateRangeAsync<ContactGetAll.Response, ContactGetAll.Data>(context.Message, context.CancellationToken);

            // Unlike the attendee id sync, this step removes nothing; contacts missing from the
            // response stay.
            await base.Execute(context, next);

            // The inserted and updated sets are handed back after the rest of the workflow
            // completes, for callers that need them.
            return (entitiesInserted, entitiesUpdated);
        }
    }
}
