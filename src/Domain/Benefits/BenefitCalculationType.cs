/*
 * Lists the ways a benefit's value is calculated, held in IBenefit.CalculationType.
 */
namespace dalrimex.Participant.Core.Domain.Benefits;

public enum BenefitCalculationType
{
	HighestRank,
	LowestRank,
	MaxValue,
	MinValue,
    Concat
}
