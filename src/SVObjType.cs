namespace Sputnik
{
	/// <summary>
	/// Byte-backed object kinds; CLASS is zero, so a default value reads as CLASS.
	/// </summary>
	public enum SVObjType : byte
	{
		CLASS,
		FILE,
		BINARY,
		ASSEMBLY,
		METHOD,
		MYSQL,
		MYSQLDATA,
		DLLSTRUCT,
		OBJECT,
		SERVER,
		CLIENT,
		GUIOBJECT,
		SOCKET,
		STREAM,
		ERROR,
	}
}
