/*
 * Maps three CLR enums to PostgreSQL enum types both on the Npgsql data source builder, for the
 * driver, and on the EF Core provider options, for the model, using one schema for both.
 */
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Participant.Core.Domain.Participants;
using Npgsql;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;
using dalrimex.Core.Extensions.Persistence;

namespace dalrimex.Participant.Core;

public static class Extensions
{
    public static void RegisterRegistrationEnums(this NpgsqlDataSourceBuilder builder, string schema = "registration")
    {
        builder.MapEnum<BenefitValueType>($"{schema}.BenefitValueType".ToSnakeCase());
        builder.MapEnum<BenefitCalculationType>($"{schema}.BenefitCalculationType".ToSnakeCase());
        builder.MapEnum<ParticipantInvitationStatus>($"{schema}.ParticipantInvitationStatus".ToSnakeCase());
    }

    public static void MapRegistrationEnums(this NpgsqlDbContextOptionsBuilder builder, string schema = "registration")
    {
        // Only the type name goes through ToSnakeCase and the schema is passed apart, unlike the
        // data-source method, which converts the whole qualified name.
        builder.MapEnum<BenefitValueType>("BenefitValueType".ToSnakeCase(), schema);
        builder.MapEnum<BenefitCalculationType>("BenefitCalculationType".ToSnakeCase(), schema);
        builder.MapEnum<ParticipantInvitationStatus>("ParticipantInvitationStatus".ToSnakeCase(), schema);
    }
}
