namespace Sputnik
{
	/// <summary>
	/// Scope kinds; NONE is zero, so an unset ScopeType field means NONE.
	/// </summary>
	public enum ScopeType
	{
		NONE,
		INTEP_INIT,
		STACK_INIT,
		BLOCK,
		FUNCTION,
	}
}
