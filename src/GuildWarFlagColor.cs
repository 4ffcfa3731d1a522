using UnityEngine;

// ギルド戦の旗の種類
public enum GuildWarFlagColor {
	/// <summary>
	/// Numbered as sent over the network; do not renumber.
	/// </summary>
	White = 0,		// 白
	Red   = 1,		// 赤
	Blue  = 2,		// 青
	Yellow= 3,		// 黄
	Green = 4,		// 緑
}
