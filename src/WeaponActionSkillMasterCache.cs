using UnityEngine;

public class WeaponActionSkillMasterCache
{
	public enum WP_SKILL_TYPE
	{
		NONE = 0,

		/// <summary>
		/// The values are implicit and in order, as numbered in the trailing comments
		/// (PIECE_ERASE_DROP is 1, BOARD_HEAL_EREA_DEF_UP is 41); inserting a member shifts every
		/// value after it.
		/// </summary>
		PIECE_ERASE_DROP,							// ピース消去(落ちものコンボ)			1
		PIECE_FREEZE,								// ピース凍結(落ちものコンボ)			2
		UNIT_QUICK_SKILL,							// クイックスキル（スキルターン消費）	3
		BOARD_HEAL_EREA,							// オーブ回復範囲							4
		PIECE_DARKNESS,								// ピース暗闇(落ちものコンボ)			5
		CREATE_ANTI_PIECE_CORE,						// アンチピースコア生成(落ちもの)		6
		PIECE_CHARGE_TARGET_ATTRIBUTE,				// ピース滅気配条件(落ちもの)			7
		PIECE_ERASER,								// ドロップ消去							8
		PIECE_CORE_ERASER,							// コア消去								9
		PIECE_CORE_ROCK_ERASER,						// ロックコア消去						10
		PIECE_CONDITION_WHIRLWIND,					// ピース塵旋風(落ちものコンボ)			11
		CHANGE_WEATHER,								// セル変化天候変化						12
		PIECE_CONDITION_STATUS_GUARD,				// ピース状態異常ガード(落ちものコンボ)	13
		TRANS_TARGET_OTHER_PIECE,					// ピース全属性変化						14
		PIECE_NUM_BORDER_REFRESH,					// ピース個数条件再配置					15
		UNIT_ATTACK_UP_ENEMY_DAMAGE_UP,				// 属性主／敵属性被ダメUP				16
		TURN_FIXING_GUARD,							// ピース制限固定ガード					17
		EVERY_TURN_ATK_UP,							// ターンごとに攻撃力UP					18
		PIECE_FREEZE_TARGET_ATTRIBUTE,				// ピース気配消去						19
		POWER_DOWN_ALL,								// 全てのパーティメンバーの攻撃・防御UP中のスキルを全て解除		20
		SKILL_POISON_GRANT,							// 毒付与不能+既に毒を付与していたら全て解除（スキル限定効果）	21
		HP_RECOVER,									// HP回復								22
		HP_DRAIN_GRANT,								// HP吸収								23
		BAD_COEFFICIENT_ADD_POINT,					// 気配アップ（条件と効果量を個別で設定する）24
		WEATHER_REFRESH_PIECE_ERASER,				// 天候リフレッシュ(ドロップ消去)		25
		PIECE_TRANS,								// ピース変化							26
		ROCK_CHANGE_VOLCANO,						// 溶岩地形付与(スキル効果限定)	27
		WEAPON_ATTACK_UP_TURN,						// 装備武器アイコンスキル・攻撃・倍率UP	28
		CREATE_PIECE_CHANGE_FLOOR,					// 特別配置変化床生成（付与した属性床に変化）	29
		REGENERATION_GRANT_TURN,					// リジェネ付与（ターン制(同一パーティの奴にも防げる)）	30
		CREATE_MIRROR_FLOOR,						// 特殊配置専用変化床生成（付与したセルデータに変化）		31
		DEFENSE_UP_ONCE,							// 防御を一度強化(次に攻撃を受けるまでのor次に攻撃を受けたら終了)（アイコンスキルはゲージ全回復効果）	32
		ATTRIBUTE_DEFENSE_UP_TURN,					// 防御・対象属性の被ダメ軽減						33
		ATTACK_UP_TURN,								// ターン経過攻撃力アップ							34
		BOARD_EQUALITY_REFRESH,						// 盤面がゼロ揃い配置確定で同時消し程度変更		35

		WEAPON_SLASH_ALL,							// 武器アイコンスキル・オーブ把持															36
		FEW_ATTRIBUTE_PIECE_TRANS,					// 特定属性のオーブ変換																37
		RECOVER_PIECE_TRANS,						// 回復ピース変換																	38
		WAIT,										// 何もしない																		39
		TARGET_ENEMY_CHANGE_TRIBE_TURN,				// 対象属性敵種族変換																40
		BOARD_HEAL_EREA_DEF_UP,						// オーブ回復範囲																41
	}
	/// <summary>
	/// 落ちものコンボスキルの追加タイプ
	/// </summary>
	public enum WP_SKILL_ADD_TYPE
	{
		NONE = 0,						// スキルの種類は固定
		SLASH,							// ななめコンボで「追加」
		SLASH_DOUBLE,					// ななめコンボで1スキル辺りコンボ数「倍化」
	}
	/// <summary>
	/// コンボ条件の制御
	/// </summary>
	public enum WP_SKILL_CONDITION_TYPE
	{
		NONE = 0,
		COMBO_NUM,			// コンボ数
	}

	/// <summary>
	/// Every property reads straight from this row, so an instance made with null data throws on
	/// any property read.
	/// </summary>
	private WeaponActionSkillTable.WeaponActionSkillData	m_refWpnSkillData;
	private WeaponActionSkillMasterCache() { }

	/// <summary>
	/// The summary comments on these lines follow their property, so each one describes the
	/// property on its own line.
	/// </summary>
	public int		WpnSkillId					{ get{ return m_refWpnSkillData.WeaponActionSkillId;		} }				/// <summary> 装備武器アクションスキルID </summary>
	public string	Description					{ get{ return m_refWpnSkillData.Description;				} }				/// <summary> 装備武器アクションスキル内容 </summary>
	public int		SkillAttribute				{ get{ return m_refWpnSkillData.SkillAttribute;				} }				/// <summary> 属性 </summary>
	public int		Width						{ get{ return m_refWpnSkillData.Width;						} }				/// <summary> 幅 </summary>
	public int		Height						{ get{ return m_refWpnSkillData.Height;						} }				/// <summary> 高さ </summary>
	public string	PuzzleParam					{ get{ return m_refWpnSkillData.PuzzleParam;				} }				/// <summary> 落ちものに対しての効果 </summary>
	public int		ConditionType				{ get{ return m_refWpnSkillData.ConditionType;				} }				/// <summary> コンボ条件 </summary>
	public int		ConditionValue				{ get{ return m_refWpnSkillData.ConditionValue;				} }				/// <summary> コンボ条件値 </summary>
	public int		ProcType					{ get{ return m_refWpnSkillData.ProcType;					} }				/// <summary> スキル種別 </summary>
	public int		Turn						{ get{ return m_refWpnSkillData.Turn;						} }				/// <summary> ターン </summary>
	public int		Rate						{ get{ return m_refWpnSkillData.Rate;						} }				/// <summary> 発動率 </summary>
	public int		TargetType					{ get{ return m_refWpnSkillData.TargetType;					} }				/// <summary> 対象 </summary>
	public int		TargetAttribute				{ get{ return m_refWpnSkillData.TargetAttribute;			} }				/// <summary> 対象属性 </summary>
	public int		TargetTribe					{ get{ return m_refWpnSkillData.TargetTribe;				} }				/// <summary> 対象種族 </summary>
	public int		Value						{ get{ return m_refWpnSkillData.Value;						} }				/// <summary> 値 </summary>
	public int		ArenaValue					{ get{ return m_refWpnSkillData.ArenaValue;					} }				/// <summary> 値(アリーナ) </summary>
	public int		OptionTargetType			{ get{ return m_refWpnSkillData.OptionTargetType;			} }				/// <summary> オプション対象 </summary>
	public int		OptionTargetAttribute		{ get{ return m_refWpnSkillData.OptionTargetAttribute;		} }				/// <summary> オプション対象属性 </summary>
	public int		OptionTargetTribe			{ get{ return m_refWpnSkillData.OptionTargetTribe;			} }				/// <summary> オプション対象種族 </summary>
	public int		OptionValue					{ get{ return m_refWpnSkillData.OptionValue;				} }				/// <summary> オプション値 </summary>
	public int		ArenaOptionValue			{ get{ return m_refWpnSkillData.ArenaOptionValue;			} }				/// <summary> オプション値(アリーナ) </summary>
	public int		AddType						{ get{ return m_refWpnSkillData.AddType;					} }				/// <summary> 追加方法 </summary>
	public int		AddPoint					{ get{ return m_refWpnSkillData.AddPoint;					} }				/// <summary> 追加点数 </summary>
	public int		ArenaAddPoint				{ get{ return m_refWpnSkillData.ArenaAddPoint;				} }				/// <summary> 追加点数(アリーナ) </summary>
	public int		LimitNum					{ get{ return m_refWpnSkillData.LimitNum;					} }				/// <summary> 使用回数 </summary>
	public int		ChargeTurn					{ get{ return m_refWpnSkillData.ChargeTurn;					} }				/// <summary> チャージターン </summary>
	public int		FastAttackFlag				{ get{ return m_refWpnSkillData.FastAttackFlag;				} }				/// <summary> 先制攻撃 </summary>
	public int		IconType					{ get{ return m_refWpnSkillData.IconType;					} }				/// <summary> アイコン表示 </summary>
	public int		IconColor					{ get{ return m_refWpnSkillData.IconColor;					} }				/// <summary> アイコン表示色 </summary>
	public int		AnimationId					{ get{ return m_refWpnSkillData.AnimationId;				} }				/// <summary> アニメーションID </summary>

	/// <summary>
	/// 使用回数の表示の単位
	/// <remars>
	///	0がバトル画面・そうでない普通の表示に関して挙動がことなるので別途メソッドを用意した
	/// </remars>
	/// </summary>
	public static string LimitNumString(int _limitNum)
	{
		// A limit of 0 means unlimited and is shown as the localized infinity text, fetched once
		// and then cached.
		if (_limitNum == 0)
		{
			// The cache is kept only when the text is non-empty, so an empty lookup result is
			// fetched again on the next call.
			if (string.IsNullOrEmpty(s_infinityStr))
			{
				s_infinityStr = UIManager.LocalizeKey("DISP_INFINITY");
			}
			return s_infinityStr;
		}

		return _limitNum.ToString();
	}
	/// <summary>
	/// バトル用の<c>LimitNumString</c>
	/// </summary>
	/// <param name="_nowLimitNum">現在の値</param>
	/// <returns>使用回数の表示</returns>
	public string LimitNumStringForBattle(int _nowLimitNum)
	{
		// Only a master limit of 0 turns a current count of 0 into the infinity text; otherwise
		// the count is shown as a number.
		if (LimitNum == 0)
		{
			// マスタデータに0が使用回数部分にあるケースは「無限に使える」ような解釈なので
			// バトル画面表示では0を除いた値の表示になる
			return LimitNumString(_nowLimitNum);
		}

		return _nowLimitNum.ToString();
	}

	public static WeaponActionSkillMasterCache makeInstance(WeaponActionSkillTable.WeaponActionSkillData data)
	{
		WeaponActionSkillMasterCache wpnSkillMasterCache = new WeaponActionSkillMasterCache();
		wpnSkillMasterCache.m_refWpnSkillData = data;
		return wpnSkillMasterCache;
	}
	private static string s_infinityStr;

	[System.Diagnostics.Conditional("DEBUG_WPN_ACTION_SKILL_MASTER_CACHE")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=#e6add8ff>[WpnSkillMasterCache] " + message + "</color>");
	}
}
