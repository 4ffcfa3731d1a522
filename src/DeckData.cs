/// <summary>
/// デッキのデータ
/// </summary>
public struct DeckData
{
	/// <summary>
	/// userMonserData is filled only during multiplayer.
	/// </summary>
	public int userMonsterId;
	// マルチ用に一時使用
	public MultiUserMonsterData userMonserData;
}
