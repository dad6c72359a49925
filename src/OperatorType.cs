/*
 * Int-backed operator tags; the first fifteen members match SymEQType member for member, so
 * casting between the two keeps the value, e.g. AppendBackEQ is 14 in both.
 */
namespace Sputnik
{
	public enum OperatorType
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
		OpOR,
		OpAND,
		OpEquate,
		OpEquateSTRICT,
		OpEquateNOT,
		OpEquateNOTSTRICT,
		OpEquateEQ,
		OpEquateEQI,
		OpEquateNEQ,
		OpEquateNEQI,
		OpCompareLOWER,
		OpCompareLOWEREQ,
		OpCompareHIGHER,
		OpCompareHIGHEREQ,
		OpCompareLOWERHIGHER,
		BinXOR,
		BinOR,
		BinAND,
		OpShiftLEFT,
		OpShiftRIGHT,
		OpAppend,
		OpAddPLUS,
		OpAddMINUS,
		OpMultDIVIDE,
		OpMultMULTIPLY,
		OpMultMODULUS,
		OpMultEXPONENTS,
		OpUnaryPLUS,
		OpUnaryMINUS,
		/// <summary>
		/// Cast tags put SBYTE before BYTE, unlike SVType, so they cannot map to SVType by a fixed
		/// offset.
		/// </summary>
		castSTRING,
		castCHAR,
		castSBYTE,
		castBYTE,
		castINT16,
		castINT32,
		castINT64,
		castUINT16,
		castUINT32,
		castUINT64,
		castFLOAT,
		castDOUBLE
	}
}
