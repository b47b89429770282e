/*
 * Concrete entity classes that the calling service stores. Each one implements one of the
 * library's domain interfaces, so the library's generic configurations, consumer services and saga
 * activities can be closed over it. Nine of the eleven derive from Audited and share its four
 * audit fields; FunctionalKey and SearchFilter have none. The classes hold data only: Wiring maps
 * bus messages onto Benefit, Contact, CostCenter, Privilege and Participant, and
 * RegistrationDbContext turns every class into a table.
 */
using dalrimex.Participant.Core.Domain.Benefits;
using dalrimex.Participant.Core.Domain.Contacts;
using dalrimex.Participant.Core.Domain.CostCenters;
using dalrimex.Participant.Core.Domain.Dashboards;
using dalrimex.Participant.Core.Domain.FunctionalKeys;
using dalrimex.Participant.Core.Domain.ParticipantBenefitValues;
using dalrimex.Participant.Core.Domain.ParticipantRolePrivileges;
using dalrimex.Participant.Core.Domain.Participants;
using dalrimex.Participant.Core.Domain.PrivilegeBenefitValues;
using dalrimex.Participant.Core.Domain.Privileges;
using dalrimex.Participant.Core.Domain.SearchFilters;

namespace ParticipantExample;

// The calling service's entities: one concrete class for each domain interface of the library.

public abstract class Audited
{
    /// <summary>
    /// CreatedBy starts as an empty string, so it is not null on a new object, while LastModifiedBy
    /// may be null. Both dates hold DateTime.MinValue until they are set.
    /// </summary>
    public string CreatedBy { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public string? LastModifiedBy { get; set; }
    public DateTime LastModifiedAt { get; set; }
}

public class Benefit : Audited, IBenefit
{
    public Guid Id { get; set; }
    public Guid EventId { get; set; }
    public string Name { get; set; } = string.Empty;
    public BenefitValueType ValueType { get; set; }
    public BenefitCalculationType CalculationType { get; set; }
    public int Order { get; set; }
    public string ConcatSeparator { get; set; } = string.Empty;
}

public class Contact : Audited, IContact
{
    public Guid Id { get; set; }
    public Guid OperationId { get; set; }
    public string Key { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Firstname { get; set; } = string.Empty;
    public string Lastname { get; set; } = string.Empty;
    public string ExternalReference { get; set; } = string.Empty;
}

public class CostCenter : Audited, ICostCenter
{
    public Guid Id { get; set; }
    public Guid EventId { get; set; }
    public string Name { get; set; } = string.Empty;
}

/// <summary>
/// Has no Id of its own. A row is described by the participant role and the event it belongs to,
/// plus an Order value.
/// </summary>
public class DashboardRole : Audited, IDashboardRole
{
    public Guid ParticipantRoleId { get; set; }
    public Guid EventId { get; set; }
    public int Order { get; set; }
}

/// <summary>
/// Not audited. It keeps a Prefix and a Counter for one entity type within an operation; Counter is
/// unsigned, so it cannot hold a negative value.
/// </summary>
public class FunctionalKey : IFunctionalKey
{
    public Guid Id { get; set; }
    public Guid OperationId { get; set; }
    public EntityType EntityType { get; set; }
    public string Prefix { get; set; } = string.Empty;
    public uint Counter { get; set; }
}

/// <summary>
/// Links a participant to a benefit, with an optional cost center. Value is a string whatever the
/// benefit's ValueType is.
/// </summary>
public class ParticipantBenefitValue : Audited, IParticipantBenefitValue
{
    public Guid ParticipantId { get; set; }
    public Guid BenefitId { get; set; }
    public Guid? CostCenterId { get; set; }
    public string Value { get; set; } = string.Empty;
}

public class Participant : Audited, IParticipant
{
    public Guid Id { get; set; }
    public Guid EventId { get; set; }
    public Guid? ContactId { get; set; }
    public Guid? ApplicationUserId { get; set; }
    public Guid? ProfileId { get; set; }
    public string Email { get; set; } = string.Empty;
    public string Firstname { get; set; } = string.Empty;
    public string Lastname { get; set; } = string.Empty;
    public string PhotoUrl { get; set; } = string.Empty;
    public string Biography { get; set; } = string.Empty;
    public ParticipantInvitationStatus InvitationStatus { get; set; }
    public string PrivilegesComment { get; set; } = string.Empty;
    /// <summary>
    /// Both nullable dates stay null unless a message sets them; no participant in the example sets
    /// them.
    /// </summary>
    public DateTime? CreditConsumptionDate { get; set; }
    public DateTime? DeletedAt { get; set; }
    public string Key { get; set; } = string.Empty;
    public string ExternalReference { get; set; } = string.Empty;
}

/// <summary>
/// Joins a participant role to a privilege, with IsPotential as an extra flag on the pair.
/// </summary>
public class ParticipantRolePrivilege : Audited, IParticipantRolePrivilege
{
    public Guid ParticipantRoleId { get; set; }
    public Guid PrivilegeId { get; set; }
    public bool IsPotential { get; set; }
}

public class PrivilegeBenefitValue : Audited, IPrivilegeBenefitValue
{
    public Guid PrivilegeId { get; set; }
    public Guid BenefitId { get; set; }
    public string Value { get; set; } = string.Empty;
}

public class Privilege : Audited, IPrivilege
{
    public Guid Id { get; set; }
    public Guid EventId { get; set; }
    public Guid? CostCenterId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Order { get; set; }
    public string Key { get; set; } = string.Empty;
}

/// <summary>
/// Like FunctionalKey, it does not derive from Audited and has no audit fields.
/// </summary>
public class SearchFilter : ISearchFilter
{
    public Guid Id { get; set; }
    public Guid EventId { get; set; }
    public SearchFilterScope Scope { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}
