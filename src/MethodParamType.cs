/*
 * Byte-backed parameter kind tags: NULL is zero, then scalar kinds, then ARRAY_ and LIST_ variants
 * in the same element order.
 */
namespace Sputnik
{
	public enum MethodParamType : byte
	{
		NULL,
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
		OBJECT,
		/// <summary>
		/// ARRAY_CHAR is 14 and LIST_CHAR is 27, so each array tag sits 13 above its scalar and
		/// each list tag 26 above.
		/// </summary>
		ARRAY_CHAR,
		ARRAY_BYTE,
		ARRAY_SBYTE,
		ARRAY_INT16,
		ARRAY_INT32,
		ARRAY_INT64,
		ARRAY_UINT16,
		ARRAY_UINT32,
		ARRAY_UINT64,
		ARRAY_FLOAT,
		ARRAY_DOUBLE,
		ARRAY_STRING,
		ARRAY_OBJECT,
		LIST_CHAR,
		LIST_BYTE,
		LIST_SBYTE,
		LIST_INT16,
		LIST_INT32,
		LIST_INT64,
		LIST_UINT16,
		LIST_UINT32,
		LIST_UINT64,
		LIST_FLOAT,
		LIST_DOUBLE,
		LIST_STRING,
		LIST_OBJECT,
	}
}
