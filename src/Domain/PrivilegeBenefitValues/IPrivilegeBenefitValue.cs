using dalrimex.Core.Interfaces.Entity;

namespace dalrimex.Participant.Core.Domain.PrivilegeBenefitValues;

/// <summary>
/// Unlike IPrivilege, this does not extend IKey; it pairs one privilege with one benefit through
/// the two ids.
/// </summary>
public interface IPrivilegeBenefitValue : IAuditable
{
    public Guid PrivilegeId { get; set; } // FK to Privilege  
    public Guid BenefitId { get; set; } // FK to Benefit  
    public string Value { get; set; } // Value of Benefit  
}
