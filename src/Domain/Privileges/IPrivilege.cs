using dalrimex.Core.Interfaces.Entity;

namespace dalrimex.Participant.Core.Domain.Privileges;

public interface IPrivilege : IKey, IAuditable
{
    public Guid Id { get; set; } // ID of the privilege
    public Guid EventId { get; set; } // FK to Event  
    /// <summary>
    /// Null means no cost center applies, whereas EventId is always required.
    /// </summary>
    public Guid? CostCenterId { get; set; } // FK to CostCenter (nullable)  
    public string Name { get; set; } // Name of the privilege 
    /// <summary>
    /// Nothing here keeps Order values unique or gap-free.
    /// </summary>
    public int Order { get; set; } // Order of privilege in list

}
