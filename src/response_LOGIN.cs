/// <summary>
/// Reply of the login: the server time, the login bonus and stamp sheets, the tutorial progress
/// and which one-off tutorials were seen, the push notification settings stored on the server
/// ("flag1" to "flag7", each optional), the additional tutorials done ("additionalTutorialStatus", the bit set of
/// AdditionalTutorialManager.TUTORIAL_STEP that ADDITIONAL_TUTORIAL_SET_STEP sends as its statusId; optional), and
/// other per-player switches.
/// </summary>
public class response_LOGIN : responseBase
{
	/// <summary>
	/// The number of push notification flags, read as "flag1" to "flag7". m_flags and the reading
	/// loop are sized by it, while the Valid and Get pairs below are written out for exactly seven.
	/// </summary>
	private const int FLAG_NUM = 7;

	public int ServerUnixTime;
	public int loginBonus;
	public StampBonus stampBonus;
	public bool resume;
	public bool isShowBrotherHint;
	public bool isNewBargainCanceler;
	public bool newShopItemFlg;
	/// <summary>
	/// Starts as an empty array so that readers get no null when the reply lacks "newShopItemList".
	/// </summary>
	public int[] newShopItemList = new int[0];
	public int remainingSecond;
	public int repaymentStatus;
	public bool bonusMonsterInfoFlg;
	// 負の値: 送られていない
	public int onceStatusBf = -1;
	public int transTutoStage;
	public string friendInviteUrl = string.Empty;

	// 一度きりのチュートリアル（0: 未読）
	public int nickname;
	public int multiplay;
	public int evolution;
	public int unlockability;
	public int fusion;
	public int party;
	public int soul;
	public int fountain;
	public int evolutionPiece;
	public int soulPiece;
	public int dailyEvent;
	public int myMonsterMission;
	public int myMonsterMission2;
	public int PVPTutoWebView;
	public int SecondGacha;
	// AdditionalTutorialManager.TUTORIAL_STEP のビット、-1 は送られていない
	public int additionalTutorialStatus = -1;

	private TutorialData.STATUS m_tutorialStatus = TutorialData.STATUS.NONE;
	private int m_tutorialStep;
	private int m_tutorialGachaThemeId;
	// 0/1、-1 は送られていない
	private int[] m_flags = new int[FLAG_NUM];

	/// <summary>
	/// The second value is what the login caller passes (false); no reading depends on it.
	/// </summary>
	public response_LOGIN(JSONObject json, bool isDebug)
	{
		ServerUnixTime = json.GetInt("serverUnixTime", 0);
		loginBonus = json.GetInt("loginBonus", 0);
		JSONObject stamp = json.GetJSONObject("stampBonus");
		// stampBonus stays null when the sub-object is missing, null-valued or empty, so readers
		// must check for null.
		if (stamp != null && !stamp.IsNull && !stamp.IsEmpty)
		{
			stampBonus = new StampBonus(stamp);
		}
		resume = json.GetInt("resume", 0) != 0;
		isShowBrotherHint = json.GetInt("isShowBrotherHint", 0) != 0;
		isNewBargainCanceler = json.GetInt("isNewBargainCanceler", 0) != 0;
		newShopItemFlg = json.GetInt("newShopItemFlg", 0) != 0;
		// The empty default is replaced only when the key is present, and then by whatever
		// GetIntArray returns.
		if (json.HasField("newShopItemList"))
		{
			newShopItemList = json.GetIntArray("newShopItemList");
		}
		remainingSecond = json.GetInt("remainingSecond", 0);
		repaymentStatus = json.GetInt("repaymentStatus", 0);
		bonusMonsterInfoFlg = json.GetInt("bonusMonsterInfoFlg", 0) != 0;
		// The -1 default matches the field's starting value and marks that the reply did not send
		// it.
		onceStatusBf = json.GetInt("onceStatusBf", -1);
		transTutoStage = json.GetInt("transTutoStage", 0);
		friendInviteUrl = json.GetString("friendInviteUrl", string.Empty);

		JSONObject tutorial = json.GetJSONObject("tutorial");
		// Without a usable "tutorial" object, the status stays NONE and the step and gacha theme
		// stay 0.
		if (tutorial != null && !tutorial.IsNull)
		{
			// The integer is cast directly to TutorialData.STATUS; an absent "status" gives
			// STATUS.NONE.
			m_tutorialStatus = (TutorialData.STATUS)tutorial.GetInt("status", (int)TutorialData.STATUS.NONE);
			m_tutorialStep = tutorial.GetInt("step", 0);
			m_tutorialGachaThemeId = tutorial.GetInt("gachaThemeId", 0);
		}
		nickname = json.GetInt("nickname", 0);
		multiplay = json.GetInt("multiplay", 0);
		evolution = json.GetInt("evolution", 0);
		unlockability = json.GetInt("unlockability", 0);
		fusion = json.GetInt("fusion", 0);
		party = json.GetInt("party", 0);
		soul = json.GetInt("soul", 0);
		fountain = json.GetInt("fountain", 0);
		evolutionPiece = json.GetInt("evolutionPiece", 0);
		soulPiece = json.GetInt("soulPiece", 0);
		dailyEvent = json.GetInt("dailyEvent", 0);
		myMonsterMission = json.GetInt("myMonsterMission", 0);
		myMonsterMission2 = json.GetInt("myMonsterMission2", 0);
		PVPTutoWebView = json.GetInt("PVPTutoWebView", 0);
		// The key is "secondGacha", starting with a lower-case s, even though the field is named
		// SecondGacha.
		SecondGacha = json.GetInt("secondGacha", 0);
		additionalTutorialStatus = json.GetInt("additionalTutorialStatus", -1);

		for (int i = 0; i < FLAG_NUM; i++)
		{
			// Keys are built 1-based from a 0-based index: i = 0 reads "flag1" into m_flags[0],
			// and i = 6 reads "flag7" into m_flags[6]. A missing key stores -1.
			m_flags[i] = json.GetInt("flag" + (i + 1), -1);
		}
	}

	public TutorialData.STATUS GetTutorialStatus() { return m_tutorialStatus; }
	public int GetTutorialStep() { return m_tutorialStep; }
	public int GetTutorialGachaThemeId() { return m_tutorialGachaThemeId; }

	/// <summary>
	/// A flag is valid when the server sent it, meaning any stored value of 0 or more.
	/// </summary>
	public bool IsFlag1Valid() { return m_flags[0] >= 0; }
	public bool IsFlag2Valid() { return m_flags[1] >= 0; }
	public bool IsFlag3Valid() { return m_flags[2] >= 0; }
	public bool IsFlag4Valid() { return m_flags[3] >= 0; }
	public bool IsFlag5Valid() { return m_flags[4] >= 0; }
	public bool IsFlag6Valid() { return m_flags[5] >= 0; }
	public bool IsFlag7Valid() { return m_flags[6] >= 0; }

	/// <summary>
	/// Returns true only for a positive value. A missing flag (-1) and a sent 0 both read false, so
	/// the matching IsFlagNValid call is needed to tell them apart.
	/// </summary>
	public bool GetFlag1() { return m_flags[0] > 0; }
	public bool GetFlag2() { return m_flags[1] > 0; }
	public bool GetFlag3() { return m_flags[2] > 0; }
	public bool GetFlag4() { return m_flags[3] > 0; }
	public bool GetFlag5() { return m_flags[4] > 0; }
	public bool GetFlag6() { return m_flags[5] > 0; }
	public bool GetFlag7() { return m_flags[6] > 0; }
}
