/// <summary>
/// One piece of the board as it was before a break chance, to put back after it.
/// </summary>
public struct BREAK_CHANCE_BEFORE_BOARD_INFO
{
	public int pieceX;
	public int pieceY;
	public int pieceType;
}
