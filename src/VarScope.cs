namespace Sputnik
{
	/// <summary>
	/// Variable scope filter; ANY is zero, so an unset VarScope means ANY.
	/// </summary>
	public enum VarScope
	{
		ANY,
		GLOBAL,
		LOCAL
	}
}
