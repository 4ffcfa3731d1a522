/*
 * Holds a player's PvP class together with the rules for moving up or down a class. It is filled
 * either with NONE and zero defaults or from a JSON object, and turns those rules into localized
 * display text and sprite names. UserStatusChangeText reads UserClassUpText and UserClassDownText.
 * Each of those picks a localized format string by change type and fills it with the threshold,
 * formatted with digit grouping. The icon helpers map a class number to a sprite name made of
 * "rank_" and its PvPUserData.PvPClass enum name.
 */
using UnityEngine;

public class PvPUserClassInfo
{
    /// <summary>
	/// クラス昇格/降格の条件タイプ
	/// </summary>
	public enum PvPClassChangeType
	{
		NONE,	// なし
		RANK,	// ランキング参照
		WIN_LOSE,	// 勝敗参照
	}

	private int pvpClass;		// 現在のクラス
	private int pvpMaxClass;	// 上がれる最大のクラス
	
	// クラスアップ条件
	private int classUpType;	// 昇格タイプ
	private int classUpCondition;	// 昇格条件
	
	// クラスダウン条件
	private int classDownType;	// 降格タイプ
	private int classDownCondition;	// 降格条件
	
	private int classWinCount;	// 現在の勝利数
	private int classPoint;		// 現在のポイント
	
	/// <summary>
	/// Every field starts at NONE or zero, so the three text properties return empty strings until
	/// values are set.
	/// </summary>
	public PvPUserClassInfo()
	{
		pvpClass = (int)PvPUserData.PvPClass.NONE;
		pvpMaxClass = (int)PvPUserData.PvPClass.NONE;
		classUpType = (int)PvPClassChangeType.NONE;
		classUpCondition = 0;
		classDownType = (int)PvPClassChangeType.NONE;
		classDownCondition = 0;
		classWinCount = 0;
		classPoint = 0;
	}
	
	/// <summary>
	/// A null or JSON-null input leaves every field at the int default of zero, which equals the
	/// NONE member of both enums; each read also passes NONE or zero as its fallback value.
	/// </summary>
	public PvPUserClassInfo(JSONObject json)
	{
    // The raw payload, or the word null, is logged before the null check, so even empty input is
    // written to the log.
    Debug.Log("<color=green>" + (json != null ? json.ToString() : "null") + "</color>");
		if(json != null && !json.IsNull)
		{
			// The current class is read from arenaClassId and the win count from classWinCnt; the
			// other keys match the field names.
			pvpClass          = json.GetInt("arenaClassId", (int)PvPUserData.PvPClass.NONE);
			pvpMaxClass       = json.GetInt("maxClass", (int)PvPUserData.PvPClass.NONE);
			classUpType       = json.GetInt("classUpType", (int)PvPClassChangeType.NONE);
			classUpCondition  = json.GetInt("classUpCondition", 0);
			classDownType     = json.GetInt("classDownType", (int)PvPClassChangeType.NONE);
			classDownCondition = json.GetInt("classDownCondition", 0);
			classWinCount     = json.GetInt("classWinCnt", 0);
			classPoint        = json.GetInt("classPoint", 0);
		}
	}

	/// <summary>
	/// 現在のクラス
	/// </summary>
	public int PvpClass
	{
		get{return pvpClass;}
		set{pvpClass = value;}
	}

	/// <summary>
	/// 上がれる最大クラス
	/// </summary>
	public int PvpMaxClass
	{
		get{return pvpMaxClass;}
		set{pvpMaxClass = value;}
	}
	
	/// <summary>
	/// クラスアップ条件タイプ
	/// </summary>
	public int ClassUpType
	{
		get{return classUpType;}
		set{classUpType = value;}
	}
	
	
	/// <summary>
	/// クラスアップ条件
	/// </summary>
	public int ClassUpCondition
	{
		get{return classUpCondition;}
		set{classUpCondition = value;}
	}
	
	/// <summary>
	/// クラスダウン条件タイプ
	/// </summary>
	public int ClassDownType
	{
		get{return classDownType;}
		set{classDownType = value;}
	}
	
	/// <summary>
	/// クラスダウン条件
	/// </summary>
	public int ClassDownCondition {
		get{return classDownCondition;}
		set{classDownCondition = value;}
	}
	
	
	/// <summary>
	/// 現在の勝利数
	/// </summary>
	public int ClassWinCount {
		get{return classWinCount;}
		set{classWinCount = value;}
	}
	
	/// <summary>
	/// 現在のポイント
	/// </summary>
	public int ClassPoint {
		get{return classPoint;}
		set{classPoint = value;}
	}
	
	/// <summary>
	/// クラスアップのテキストを取得
	/// </summary>
	public string UserClassUpText
	{
		get
		{
			string text = string.Empty;
			string condition = string.Empty;
			// Casting an int outside the enum does not throw; any value other than RANK or
			// WIN_LOSE, NONE included, matches no case and leaves condition empty.
			PvPClassChangeType changeType = (PvPClassChangeType)ClassUpType;
			switch(changeType)
			{
				case PvPClassChangeType.RANK:
					condition = UIManager.LocalizeKey("PVP_USER_CLASS_UP_TYPE_RANK");
					break;
				case PvPClassChangeType.WIN_LOSE:
					condition = UIManager.LocalizeKey("PVP_USER_CLASS_UP_TYPE_WIN");
					break;
			}
			
			// Text is produced only when a format string was found and the threshold is positive,
			// so a condition of 0 gives an empty string even for a valid type. The threshold is
			// formatted with n0 first, so 12345 becomes "12,345" under a culture using comma
			// grouping, and that string fills placeholder {0} of the localized text.
			if (!string.IsNullOrEmpty(condition) && ClassUpCondition > 0)
			{
				text = string.Format(condition, (string.Format("{0:n0}", ClassUpCondition)));
			}
			return text;
		}
	}

	/// <summary>
	/// クラスダウンのテキストを取得
	/// </summary>
	public string UserClassDownText
	{
		get
		{
			string text = string.Empty;
			string condition = string.Empty;
			PvPClassChangeType changeType = (PvPClassChangeType)ClassDownType;
			switch(changeType)
			{
				case PvPClassChangeType.RANK:
					condition = UIManager.LocalizeKey("PVP_USER_CLASS_DOWN_TYPE_RANK");
					break;
				case PvPClassChangeType.WIN_LOSE:
					condition = UIManager.LocalizeKey("PVP_USER_CLASS_DOWN_TYPE_LOSE");
					break;
			}
			
			// Same rule as the class-up text: an unmatched type or a ClassDownCondition of zero or
			// less gives an empty string.
			if (!string.IsNullOrEmpty(condition) && ClassDownCondition > 0)
			{
				text = string.Format(condition, (string.Format("{0:n0}", ClassDownCondition)));
			}
			return text;
		}
	}

	/// <summary>
	/// クラス昇格/降格ステータス
	/// </summary>
	public string UserStatusChangeText
	{
		get 
		{
			string upText = UserClassUpText;
			string downText = UserClassDownText;
			string text = string.Empty;
			// The slash depends on the types, not the texts. An up type of RANK with
			// ClassUpCondition 0 and a down type of WIN_LOSE with condition 3 therefore gives "/"
			// followed by only the down text.
			if (ClassUpType!= (int)PvPClassChangeType.NONE && ClassDownType != (int)PvPClassChangeType.NONE)
			{
				text = upText + "/" + downText;
			}
			else
			{
				// With at most one type set, at least one text is empty, so concatenation yields
				// whichever one exists, or an empty string.
				text = upText + downText;
			}
			
			return text;
		}
	}
	
	
	/// <summary>
	/// 自クラスのアイコンを設定
	/// </summary>
	public void SetupOwnClassIcon(UISprite ClassIcon)
	{
		SetupClassIcon(ClassIcon, PvpClass);
	}
	
	
	/// <summary>
	/// 指定のクラスのアイコンを設定
	/// </summary>
	public static void SetupClassIcon(UISprite ClassIcon, int Class)
	{
		// The enum name forms the sprite name: class 1 gives "rank_SSS" and 0 gives "rank_NONE",
		// while a number outside the enum gives its digits, such as "rank_12".
		string name = ((PvPUserData.PvPClass)Class).ToString();
		ClassIcon.spriteName = "rank_" + name;
	}

	/// <summary>
	/// Returns the same name SetupClassIcon assigns, for callers that need the string without a
	/// UISprite.
	/// </summary>
	public static string GetClassIconSpriteName(int Class) {
		return "rank_" + ((PvPUserData.PvPClass)Class).ToString();
	}
}
