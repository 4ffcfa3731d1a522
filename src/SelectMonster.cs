using System.Collections.Generic;

/// <summary>
/// 選択したモンスターの情報
/// </summary>
public struct SelectMonster
{
	/// <summary>
	/// 選択したモンスターのUSER ID
	/// </summary>
	public List<int> UserID;
	/// <summary>
	/// どのポジションのモンスターが選択されているか
	/// </summary>
	public List<int> position;
	/// <summary>
	/// ユーザーモンスターID
	/// </summary>
	public List<int> userMonsterId;
}
