namespace Sputnik
{
	/// <summary>
	/// Assignment tags whose values equal OperatorType's first fifteen members, with NONE at zero.
	/// </summary>
	public enum SymEQType
	{
		NONE,
		EQ,
		PlusEQ,
		MinusEQ,
		DivideEQ,
		MultiplyEQ,
		ModulusEQ,
		ExponentsEQ,
		BitwiseANDEQ,
		BitwiseOREQ,
		BitwiseExclusiveOREQ,
		BitwiseShiftLEFTEQ,
		BitwiseShiftRIGHTEQ,
		AppendEQ,
		AppendBackEQ,
	}
}
