namespace Sputnik
{
	/// <summary>
	/// Byte-backed value kinds; CHAR is zero, so a default value reads as CHAR.
	/// </summary>
	public enum SVType : byte
	{
		CHAR,
		BYTE,
		SBYTE,
		INT16,
		INT32,
		INT64,
		UINT16,
		UINT32,
		UINT64,
		FLOAT,
		DOUBLE,
		STRING,
		REFERENCE,
		ARRAY,
		OBJECT,
		ERROR,
	}
}
