/// <summary>
/// Piece states a battle counts for the score (MAX is the number of kinds).
/// </summary>
public enum SCORE_PIECE_STATUS_TYPE
{
	POISON,
	CONFU,
	PARALYSIS,
	MAX,
}
