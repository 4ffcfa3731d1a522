/*
 * Groups a player's PvP data: class info, the last class-change result, the previous class shown
 * on the rank point screen, the arena coin count, ranking data and battle info. All of them are
 * plain settable properties with no validation.
 */
using UnityEngine;

public class PvPUserData
{
	/// <summary>
	/// クラス
	/// </summary>
	public enum PvPClass
	{
		/// <summary>
		/// NONE is 0, and the enum value rises as the letter drops, from SSS at 1 to F at 9.
		/// </summary>
		NONE,	// なし
		SSS,	// Class SSS
		SS,
		S,
		A,
		B,
		C,
		D,
		E,
		F,
	}
	
	/// <summary>
	/// 自身のクラスの昇格・降格状態
	/// </summary>
	public enum PvPUserClassStatus
	{
		STAY,	// 変動なし
		UP,	// 上がった
		DOWN,	// 下がった
	}
	
	/// <summary>
	/// Reference fields stay null until assigned, and m_ClassChangeStatus starts at STAY.
	/// </summary>
	private PvPUserClassInfo m_ClassInfo;
	private PvPUserClassStatus m_ClassChangeStatus;
	private PvPClass m_LastClass;	// ランクポイント画面表示に使用する前回のクラス

	/// <summary>
	/// クラス情報
	/// </summary>
	public PvPUserClassInfo ClassInfo
	{
		get{return m_ClassInfo;}
		set{m_ClassInfo = value;}
	}
	

	/// <summary>
	/// クラス昇格/降格状態
	/// </summary>
	public PvPUserClassStatus ClassChangeStatus
	{
		get{return m_ClassChangeStatus;}
		set{m_ClassChangeStatus = value;}
	}
	
	/// <summary>
	/// ランクポイント画面表示に使用する前回のクラス
	/// </summary>
	public PvPClass LastClass
	{
		get{return m_LastClass;}
		set{m_LastClass = value;}
	}

	private int m_ArenaCoin;
	/// <summary>
	/// アリーナ交換コイン
	/// </summary>
	public int ArenaCoin {
		get{return m_ArenaCoin;}
		set{m_ArenaCoin = value;}
	}
	
	private RankingData m_RankingData;
	public RankingData RankingData
	{
		get { return m_RankingData; }
		set { m_RankingData = value; }
	}

	private PvPUserBattleInfo m_BattleBattleInfo;
	
	public PvPUserBattleInfo BattleInfo
	{
		get { return m_BattleBattleInfo; }
		set { m_BattleBattleInfo = value; }
	}
}
