using UnityEngine;

// ギルド戦の種類
public enum GuildWarType {
	/// <summary>
	/// The only kind so far, numbered 0.
	/// </summary>
	GuildWar	= 0,	// ギルド戦
}
