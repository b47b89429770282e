/*
 * Deletes stored contacts of type TContact whose ids are missing from the incoming id list, saves
 * that deletion, then hands control to the next saga behavior.
 */
using dalrimex.Bus.Saga;
using dalrimex.Bus.Saga.Persistence.Base;
using dalrimex.Participant.Core.Domain.Contacts;
using MassTransit;
using Microsoft.EntityFrameworkCore;

namespace dalrimex.Participant.Core.Bus.Saga.Contacts;

public class ContactGetAllIdsActivityBase<TContact> : ActivityBase<SagaState, ContactGetAll.IdsResponse>
    where TContact : class, IContact
{
    private readonly DbContext _dbContext;

    public ContactGetAllIdsActivityBase(DbContext dbContext)
    {
        _dbContext = dbContext;
    }

    public override async Task Execute(BehaviorContext<SagaState, ContactGetAll.IdsResponse> context,
        IBehavior<SagaState, ContactGetAll.IdsResponse> next)
    {
        // Ids are read without tracking, and stored ids absent from the message are the ones
        // removed; stored 1,2,3 against message 2,3 deletes 1.
        var dbIds = await _dbContext
            .Set<TContact>()
            .AsNoTracking()
            .Select(x => x.Id)
            .ToListAsync(context.CancellationToken);

        var query = _dbContext
            .Set<TContact>()
            .Where(x => dbIds
                .Except(context.Message.Data)
                .Contains(x.Id));

        _dbContext.RemoveRange(query);

        // Removals reach the database only here, before the next behavior runs.
        await _dbContext.SaveChangesAsync(context.CancellationToken);
        await base.Execute(context, next);
    }
}
