using UnityEngine;

/// <summary>
/// Holds the state for one skill run. The three sequence fields advance separately for the main,
/// load and animation stages.
/// </summary>
public class battleSkillData
{
	public SEQ_SKILL	m_seq;					// スキルシーケンス番号
	public SEQ_SKILL_LOAD	m_seq_load;				// スキルロードシーケンス番号
	public SEQ_SKILL_ANIME	m_seq_anime;			// スキルアニメシーケンス番号

	public int			m_unit;					// プレイヤーのユニット番号
	public int			m_enemy;				// 敵のユニット番号
	
	public int			m_targetPlayer;			// ターゲットとなるプレイヤー番号

	/// <summary>
	/// Wait timer used by the sequence steps, starting at 0.
	/// </summary>
	public float		m_fTime;				// 待ち時間

	public int			m_loadCount;			// ロードカウンタ

	/// <summary>
	/// Only set for the cases listed here; it stays 0 otherwise.
	/// </summary>
	public int			m_cutinType;			// カットインのタイプ ※リーダー、フレンド、蘇生、装備のみ
	public int			m_cutinSkillId;			// カットインのスキルID ※リーダー、フレンドのみ
	public string		m_cutinSkillNameText;	// カットインのスキル名

	// コンストラクタ
	public battleSkillData()
	{
		m_unit		= 0;				// プレイヤーのユニット番号
		m_enemy		= 0;				// 敵のユニット番号
		m_targetPlayer	= 0;			// ターゲットとなるプレイヤー番号
		m_fTime		= 0.0f;				// 待ち時間
		m_loadCount = 0;				// ロードカウンタ
		// Starts idle, waiting for an order; the load and animation sequences start at their INIT
		// states.
		m_seq		= SEQ_SKILL.SEQ_SKILL_ORDER_WAIT;		// スキルシーケンス番号
		m_seq_load	= SEQ_SKILL_LOAD.SEQ_SKILL_LOAD_INIT;	// スキルロードシーケンス番号
		m_seq_anime	= SEQ_SKILL_ANIME.SEQ_SKILL_ANIME_INIT;	// スキルアニメシーケンス番号
		m_cutinType = 0;				// カットインのタイプ ※リーダー、フレンド、蘇生、装備のみ
		m_cutinSkillId = 0;				// カットインのスキルID ※リーダー、フレンドのみ
		m_cutinSkillNameText = "";		// カットインのスキル名
	}
	
	// ステート
	// スキル
	public enum SEQ_SKILL
	{
		SEQ_SKILL_ORDER_WAIT,							// 命令待ち
		SEQ_SKILL_INIT,									// 初期化
		SEQ_SKILL_LOAD,									// ロード
		SEQ_SKILL_EFFECT,								// 攻撃スキル演出
		SEQ_SKILL_EXEC,									// スキル実行
		SEQ_SKILL_PIECE_STATE_CHECK,					// ピースの状態チェック
		SEQ_SKILL_WAIT,									// 待機
		SEQ_SKILL_ATTACK_END,							// 攻撃終了
		SEQ_SKILL_ATTACK_ALL_END,						// 全完了待機
		SEQ_SKILL_PIECE_DELETE_END_CHECK,				// ピース削除完了チェック
		SEQ_SKILL_PIECE_DROP,							// ドロップ抽選
		SEQ_SKILL_PIECE_DROP_END_CHECK,					// ドロップ抽選完了チェック
		SEQ_SKILL_WEATHER_CHANGE,						// 攻撃による天気変化
		SEQ_SKILL_METAMORPHOSE,							// メタモルフォーゼ
		SEQ_SKILL_END,									// 終了
		SEQ_SKILL_END_ABILITY_CHANGE_WEATHER,			// 特効による天気変化
		SEQ_SKILL_END_ABILITY,							// 特効による偏姿現象
		/// <summary>
		/// The name is spelled this way in the code, and references must match it.
		/// </summary>
		SEQ_SKILL_DELEETE,								// 消去
	};
	// スキル
	public enum SEQ_SKILL_ANIME
	{
		SEQ_SKILL_ANIME_INIT,							// アニメ初期化
		SEQ_SKILL_ANIME_SKILL_CUTIN_INIT,				// スキルのカットイン初期化
		SEQ_SKILL_ANIME_SKILL_CUTIN,					// スキルのカットイン
		SEQ_SKILL_ANIME_SKILL_SEALED_CUTIN_INIT,		// スキルが使用出来なかった時のカットイン初期化
		SEQ_SKILL_ANIME_SKILL_SEALED_CUTIN,				// スキルが使用出来なかった時のカットイン
		SEQ_SKILL_ANIME_SKILL_EFFECT_INIT,				// スキル効果の初期化
		SEQ_SKILL_ANIME_SKILL_EFFECT_LOAD,				// スキル効果のロード
		SEQ_SKILL_ANIME_SKILL_EFFECT_START,				// スキル効果の追加前準備
		SEQ_SKILL_ANIME_SKILL_EFFECT,					// スキル効果
		SEQ_SKILL_ANIME_END								// スキル効果演出の終了
	};
	// スキルロード
	public enum SEQ_SKILL_LOAD
	{
		SEQ_SKILL_LOAD_INIT,							// ロード初期化
		SEQ_SKILL_LOAD_MAIN,							// ロード処理
		SEQ_SKILL_LOAD_END,								// ロード完了
	};
}
