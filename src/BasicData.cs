using UnityEngine;


/// <summary>
/// Stage basics passed between scenes.
/// </summary>
public struct BasicData
{
	/// <summary>
	/// 難易度ID
	/// </summary>
	public int DungeonID;
	/// <summary>
	/// ゲームモード
	/// </summary>
	public int GameMode;
	/// <summary>
	/// チュートリアルシーケンス
	/// </summary>
	public int tutorialSequence;

	/// <summary>
	/// タイプ ( デイリ | モーニング | 通常 )
	/// </summary>
	public int StageEventType;
}
