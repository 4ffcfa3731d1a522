namespace UI
{
	/// <summary>
	/// Kinds of guild war action in the war log (the fourth value of a log entry).
	/// </summary>
	public enum ACT_TYPE
	{
		OCCUPATION,
		BATTLE,
	}
}
