namespace Sputnik
{
	/// <summary>
	/// Byte-backed control outcomes; NONE is zero, so a default value means none.
	/// </summary>
	public enum ReturnFlag : byte
	{
		NONE,
		REDO,
		GOTO,
		CONTINUE,
		BREAK,
		RETURN,
	}
}
