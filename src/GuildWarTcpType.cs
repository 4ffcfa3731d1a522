using UnityEngine;

// ギルド戦の通信種類
public enum GuildWarTcpType {
	/// <summary>
	/// Message types for the guild war connection.
	/// </summary>
	BattleStart	= 1,	// バトル開始
	BattleEnd	= 2,	// バトル終了
	SetDeck		= 3,	// 旗へのデッキセット
}
