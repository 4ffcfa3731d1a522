/// <summary>
/// Kinds of core a battle counts for the score (MAX is the number of kinds).
/// </summary>
public enum SCORE_CORE_TYPE
{
	MAX,
}
