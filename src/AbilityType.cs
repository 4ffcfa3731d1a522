/// <summary>
/// Kinds of ability shown in the ability list (NUM is the number of kinds).
/// </summary>
public enum AbilityType
{
	Evolution,
	Soul,
	Arousal,
	Rebirth,
	Ex,
	NUM,
}
