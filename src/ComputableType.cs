namespace Sputnik
{
	/// <summary>
	/// The kind of a Computable node; statement lists and the interpreter switch on it.
	/// </summary>
	public enum ComputableType
	{
		GENERIC,
		SV,
		REGEX,
		MACRO,
		BLOCK,
		LABEL,
		GOTO,
		FUNCTION,
		STATICFUNCTION,
		STATICVARIABLE,
		OVERLOADEDOP,
		CLASS,
		CLASSEXTEND,
		CLASSINHERIT,
		ENUM,
		ENUMVARS,
	}
}
