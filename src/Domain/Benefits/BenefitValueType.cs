namespace dalrimex.Participant.Core.Domain.Benefits;

/// <summary>
/// Lists the kinds of value a benefit holds, held in IBenefit.ValueType.
/// </summary>
public enum BenefitValueType
{
	Money,
	Bit,
	Numeric,
	Real,
	Percent,
	Date,
	String
}
