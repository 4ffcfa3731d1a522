/*
 * Holds one player's profile, currencies, stamina, arena record, guild membership, party limits,
 * items and extra statistics. It is filled either field by field or from a server JSON object with
 * "playerInfo" and "playerPrivateInfo" parts. The JSON constructor reads both parts, then calls
 * FixTimeForStaminaRecovery, which turns the server's recovery seconds into a wall-clock deadline
 * that UpdateOnClient counts down to refill stamina locally. Extra statistics and titles arrive
 * separately through AddExtraInfo and AddTitleInfo, and CopyExtrasFromOther carries them between
 * instances. Party-group helpers split flat party indexes by a per-group maximum read from master
 * data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SELLEVIK.Zenbevan.Script;

[CpLuaClass("UserData")]
public class userData
{

	private int userId;
	private string userCode;
	private int lv;
	private int frameId;
	private int titleId;
	private int[] _holdingTitles;
	private int[] _holdingTitlesCount;
	private string name;
	private string description;
	private int starPiece = 0;
	private int stamina;
	private int staminaMax;
	private int recoverySec;
	private int exp;

	/// <summary>
	/// Stays null unless a constructor or the JSON "leaderMonster" object sets it; the
	/// LeaderMonster getter hides the null from callers.
	/// </summary>
	private LeaderMonsterData leaderMonster;

	/// <summary>
	/// Raw "custom" object from playerPrivateInfo; it is reset on each JSON load that has private
	/// info, so a missing key leaves it null.
	/// </summary>
	private JSONObject customParameters = null;

	private int gamemoney;
	private int friendPoint;
	private int unitLimitMax;
	private int friendLimitMax;
	private int partyCostMax;

	/// <summary>
	/// Null unless the private info carried "vipTicket".
	/// </summary>
	private VipData _vipData = null;

	private int _classId;
	private string _className;
	private int _straightWinCount;
	private int _maxClassId;
	private string _maxClassName;
	private int _maxStraightWinCount;
	private int _totalWinCount;
	private int _totalBattleCount;
	/// <summary>
	/// Written only from arenaData and exposed read-only through MaterialBonusRatio, so it stays 0
	/// when the JSON has no arena data.
	/// </summary>
	private float _materialBonusRatio;

	/// <summary>
	/// This group and the trophy, challenge-star, soul-max and solo-tower groups below are the
	/// extra statistics. AddExtraInfo writes them together, ResetExtraInfo clears them and
	/// CopyExtrasFromOther copies them. Each has a current count and a maximum, and most also have
	/// a per-category detail array.
	/// </summary>
	private int m_clearEventCount = 0;
	private int m_maxClearEventCount = 0;
	private int[] m_clearEventCountDetail = null;

	private int m_trophyCount = 0;
	public bool NeedUpdateTrophy = false;
	private int m_maxTrophyCount = 0;
	private int[] m_trophyCountDetail = null;

	private int m_challengeStarCount = 0;
	private int m_maxChallengeStarCount = 0;
	private int[] m_challengeStarCountDetail = null;

	private int m_soulMaxCount = 0;
	private int m_maxSoulMaxCount = 0;
	private int[] m_soulMaxCountDetail = null;

	private int m_soloTowerClearCount = 0;
	private int m_soloTowerMaxClearCount = 0;

	private bool m_canChallengeChampoiship = false;

	/// <summary>
	/// Unix seconds at the last AddExtraInfo call with updateTimestamp true; 0 means never fetched
	/// or reset.
	/// </summary>
	private int m_extraInfoTimestamp = 0;

	/// <summary>
	/// Maps item id to count. It starts empty and can be replaced wholesale through ItemList or
	/// shared with another instance by CopyExtrasFromOther.
	/// </summary>
	private Dictionary<int, int> m_itemList = new Dictionary<int, int>();

	public int missionNum {
		get;
		set;
	}

	/// <summary>
	/// Produces a blank player with zeroed numbers and empty strings; titles, detail arrays and
	/// leaderMonster stay null. GetDiff relies on this for the zeros in fields it does not
	/// subtract.
	/// </summary>
	public userData ()
	{
		this.userId = 0;
		this.userCode = string.Empty;
		this.lv = 0;
		this.name = string.Empty;
		this.description = string.Empty;
		this.starPiece = 0;
		this.stamina = 0;
		this.staminaMax = 0;
		this.recoverySec = 0;
		this.exp = 0;
		this.gamemoney = 0;
		this.friendPoint = 0;
		this.unitLimitMax = 0;
		this.friendLimitMax = 0;
		this.partyCostMax = 0;
		this.frameId = 0;
		ArtifactSlotNum = 0;
		GuildId = 0;
		GuildName = string.Empty;
	}

	/// <summary>
	/// Builds a player from a server response, and either part may be missing, leaving its fields
	/// at their defaults. With a null json nothing is read, but the stamina timer is still zeroed
	/// and a local push is still scheduled.
	/// </summary>
	public userData (JSONObject json)
	{

		if (json != null)
		{
			JSONObject jsonPlayerInfo = json.GetJSONObject ("playerInfo");
			JSONObject jsonPlayerPrivateInfo = json.GetJSONObject ("playerPrivateInfo");

			if (jsonPlayerInfo != null)
			{

				this.UserId = jsonPlayerInfo.GetInt ("userId", 0);
				this.UserCode = jsonPlayerInfo.GetString ("userCode", string.Empty);
				this.Lv = jsonPlayerInfo.GetInt ("level", 0);
				this.Name = jsonPlayerInfo.GetString ("nickname", string.Empty);
				this.Description = jsonPlayerInfo.GetString ("description", string.Empty);
				this.frameId = jsonPlayerInfo.GetInt ("frameId", 0);
				this.titleId = jsonPlayerInfo.GetInt ("titleId", 0);

				// Both counts use the same keys that AddExtraInfo reads, so a later AddExtraInfo
				// call overwrites them.
				this.ClearEventCount = jsonPlayerInfo.GetInt ("descentClearCnt", 0);
				this.ChallengeStarCount = jsonPlayerInfo.GetInt ("challengeClearCnt", 0);

				if (jsonPlayerInfo.HasField ("arenaData"))
				{
					var jsonArenaData = jsonPlayerInfo.GetJSONObject ("arenaData");
					this.ClassId = jsonArenaData.GetInt ("classId", 0);
					this.ClassName = jsonArenaData.GetString ("className", string.Empty);
					this.StraightWinCount = jsonArenaData.GetInt ("straightWinCnt", 0);
					this.MaxClassId = jsonArenaData.GetInt ("maxClassId", 0);
					this.MaxClassName = jsonArenaData.GetString ("maxClassName", string.Empty);
					this.MaxStraightWinCount = jsonArenaData.GetInt ("maxStraightWinCnt", 0);
					this.TotalWinCount = jsonArenaData.GetInt ("totalWinCnt", 0);
					this.TotalBattleCount = jsonArenaData.GetInt ("totalBattleCnt", 0);
					this._materialBonusRatio = jsonArenaData.GetFloat ("materialBonusRatio", 0f);
					this.LeagueLevelType = (PvPInfomation.LeagueLevelType)jsonArenaData.GetInt ("leagueLevelType", 0);
					// Only the exact value 1 counts as true; 0, a missing key or any other number
					// gives false.
					this.CanChallengeChampionship = jsonArenaData.GetInt ("canChallengeChampionship", 0) == 1;
				}
				if (jsonPlayerInfo.HasField ("leaderMonster"))
				{
					var jsonLeaderMonster = jsonPlayerInfo.GetJSONObject ("leaderMonster");
					if (jsonLeaderMonster != null)
					{
						this.LeaderMonster = new LeaderMonsterData (jsonLeaderMonster);
					}
				}
				// Without a "guild" object GuildId stays 0, so IsInGuild is false, and GuildName
				// and GuildRoomId stay null rather than empty as in the other constructors.
				if (jsonPlayerInfo.HasField ("guild"))
				{
					var jsonGuild = jsonPlayerInfo.GetJSONObject ("guild");
					if (jsonGuild != null)
					{
						this.GuildId = jsonGuild.GetInt ("id", 0);
						this.GuildName = jsonGuild.GetString ("name", string.Empty);
						this.GuildRoomId = jsonGuild.GetString ("roomId", string.Empty);
						this.GuildRole = jsonGuild.GetInt ("role", 0);
						// The guild's icon is held as a LeaderMonsterData built from the icon id,
						// the skin id and the "mStatBf" value.
						this.GuildLeaderMonster = new LeaderMonsterData (
							jsonGuild.GetInt ("iconId", 0),
							jsonGuild.GetInt ("skinId", 0),
							jsonGuild.GetInt ("mStatBf", 0));
					}
				}
			}

			if (jsonPlayerPrivateInfo != null)
			{
				this.StarPiece = jsonPlayerPrivateInfo.GetInt ("starPiece", 0);
				this.Stamina = jsonPlayerPrivateInfo.GetInt ("stamina", 0);
				this.StaminaMax = jsonPlayerPrivateInfo.GetInt ("staminaMax", 0);
				this.RecoverySec = jsonPlayerPrivateInfo.GetInt ("recovery", 0);
				this.Exp = jsonPlayerPrivateInfo.GetInt ("exp", 0);
				this.Gamemoney = jsonPlayerPrivateInfo.GetInt ("gamemoney", 0);
				this.FriendPoint = jsonPlayerPrivateInfo.GetInt ("friendPoint", 0);
				this.UnitLimitMax = jsonPlayerPrivateInfo.GetInt ("unitLimitMax", 0);
				this.FriendLimitMax = jsonPlayerPrivateInfo.GetInt ("friendLimitMax", 0);
				this.PartyCostMax = jsonPlayerPrivateInfo.GetInt ("deckMaxCost", 0);

				AddDeckNum = jsonPlayerPrivateInfo.GetInt ("addDeckNum", 0);
				ArtifactSlotNum = jsonPlayerPrivateInfo.GetInt ("artifactSlotNum", 0);

				missionNum = jsonPlayerPrivateInfo.GetInt ("missionNum", 0);

				this.Vip = null;
				// The VIP parser is handed the whole private-info object, not a sub-object, once
				// "vipTicket" is present.
				if (jsonPlayerPrivateInfo.HasField ("vipTicket"))
				{
					response_VIP_DATA _vipRes = new response_VIP_DATA (jsonPlayerPrivateInfo);
					this.Vip = _vipRes.CreateVipData ();
				}

				// Writes shared master-data state: each load with private info replaces the global
				// arena present campaign and clears it when "forcedPrize" is absent.
				masterDataManager.Instance.arenaPresentCampaign = null;
				if (jsonPlayerPrivateInfo.HasField ("forcedPrize"))
				{
					masterDataManager.Instance.arenaPresentCampaign = new PresentCampaign (jsonPlayerPrivateInfo.GetJSONObject ("forcedPrize"));
				}

				this.customParameters = null;
				if (jsonPlayerPrivateInfo.HasField ("custom"))
				{
					customParameters = jsonPlayerPrivateInfo.GetJSONObject ("custom");
				}
			}
		}
		// Runs last so that recoverySec is already set; it converts that value into the local
		// countdown fields and schedules the push notification.
		FixTimeForStaminaRecovery ();
	}

	/// <summary>
	/// Builds a lightweight profile for another player from a few known values; private fields are
	/// zeroed and the guild is reported as absent.
	/// </summary>
	public userData (int _userId, int _level, string _name, int _frameId, int _titleId, LeaderMonsterData _leader)
	{

		this.userId = _userId;
		this.lv = _level;
		this.name = _name;
		this.frameId = _frameId;
		this.titleId = _titleId;
		this.leaderMonster = _leader;

		userCode = string.Empty;
		description = string.Empty;
		starPiece = 0;
		stamina = 0;
		staminaMax = 0;
		recoverySec = 0;
		exp = 0;
		gamemoney = 0;
		friendPoint = 0;
		unitLimitMax = 0;
		friendLimitMax = 0;
		partyCostMax = 0;
		ArtifactSlotNum = 0;
		GuildId = 0;
		GuildName = string.Empty;
	}

	public int UserId {
		get {
			return userId;
		}
		set {
			userId = value;
		}
	}

	public string UserCode {
		get {
			return userCode;
		}
		set {
			userCode = value;
		}
	}

	public int Lv {
		get {
			return lv;
		}
		set {
			lv = value;
		}
	}

	public int FrameId {
		get {
			return frameId;
		}
		set {
			frameId = value;
		}
	}

	public int TitleId {
		get {
			return titleId;
		}
		set {
			titleId = value;
		}
	}

	public int[] HoldingTitles {
		get {
			return _holdingTitles;
		}
		set {
			_holdingTitles = value;
		}
	}

	public int[] HoldingTitlesCount {
		get {
			return _holdingTitlesCount;
		}
		set {
			_holdingTitlesCount = value;
		}
	}

	/// <summary>
	/// Guild fields are set only by constructors; outside code can read them but can change only
	/// GuildRoomId.
	/// </summary>
	public int GuildId { get; private set; }

	/// <summary>
	/// A guild id of 0 or below means no guild.
	/// </summary>
	public bool IsInGuild {
		get {
			return GuildId > 0;
		}
	}

	public string GuildName { get; private set; }

	public string GuildRoomId { get; set; }

	public int GuildRole { get; private set; }

	public LeaderMonsterData GuildLeaderMonster { get; private set; }

	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}

	public string Description {
		get {
			return description;
		}
		set {
			description = value;
		}
	}

	public int StarPiece {
		get {
			return starPiece;
		}
		set {
			starPiece = value;
		}
	}

	public int Stamina {
		get {
			return stamina;
		}
		set {
			stamina = value;
		}
	}

	public int StaminaMax {
		get {
			return staminaMax;
		}
		set {
			staminaMax = value;
		}
	}

	public int RecoverySec {
		get {
			return recoverySec;
		}
		set {
			recoverySec = value;
		}
	}

	public int Exp {
		get {
			return exp;
		}
		set {
			exp = value;
		}
	}

	/// <summary>
	/// Never returns null: with no leader set it returns a fresh default LeaderMonsterData on each
	/// call, so changes made to that object are not kept.
	/// </summary>
	public LeaderMonsterData LeaderMonster {
		get {
			if (leaderMonster == null)
			{
				return new LeaderMonsterData ();
			}
			return leaderMonster;
		}
		private set {
			leaderMonster = value;
		}
	}

	public JSONObject CustomParameters {
		get {
			return customParameters;
		}
		set {
			customParameters = value;
		}
	}

	/// <summary>
	/// グラクエのチュートリアル直後は半強制的に所持金を増やして表示してしまう仕様。
	/// ゲーム全体に関わるので、真に所持金額が必要な場合はRealGamemoney参照。
	/// </summary>
	/// <value>The gamemoney.</value>
	public int Gamemoney {
		// During the tutorial phase flagged by IsTutorialMana, and only when the "money" constant
		// exists, the shown amount is shifted by that constant. For example, with 1000 stored and
		// a constant of 500, the retry-gacha case reads 1500 and any other case reads 500. Outside
		// that phase, or with no constant, the stored value is returned, and the setter always
		// writes the stored value.
		get {

			// 所持金額強制増加
			if ( TutorialManager.Instance.IsTutorialMana )
			{
				if ( MasterDataAssets.GetConstantNumber ( "money" ) != null )
				{
					// 初回ガチャのみ加算
					if ( masterDataManager.Instance.isTutoRetryGacha () )
					{
						return gamemoney + MasterDataAssets.GetConstantNumber ( "money" ).Value;	
					}
					// それ以外は減少
					else 
					{
						return gamemoney - MasterDataAssets.GetConstantNumber ( "money" ).Value;
					}
				}
				// 0との正常比較を保持
				else 
				{
					return gamemoney;
				}

			}

			return gamemoney;
		}
		set { gamemoney = value; }
	}

	/// <summary>
	/// 現在のお金の実数
	/// </summary>
	/// <value>The real gamemoney.</value>
	public int RealGamemoney {
		get {
			// Bypasses the tutorial adjustment that Gamemoney applies.
			return gamemoney;
		}
	}
		

	public int FriendPoint {
		get {
			return friendPoint;
		}
		set {
			friendPoint = value;
		}
	}

	public int UnitLimitMax {
		get {
			return unitLimitMax;
		}
		set {
			unitLimitMax = value;
		}
	}

	public int FriendLimitMax {
		get {
			return friendLimitMax;
		}
		set {
			friendLimitMax = value;
		}
	}

	public int PartyCostMax {
		get {
			return partyCostMax;
		}
		set {
			partyCostMax = value;
		}
	}

	public VipData Vip {
		get {
			return _vipData;
		}
		set {
			_vipData = value;
		}
	}

	public int ClassId {
		get {
			return _classId;
		}
		set {
			_classId = value;
		}
	}

	public string ClassName {
		get {
			return _className;
		}
		set {
			_className = value;
		}
	}

	public int StraightWinCount {
		get {
			return _straightWinCount;
		}
		set {
			_straightWinCount = value;
		}
	}

	public int MaxClassId {
		get {
			return _maxClassId;
		}
		set {
			_maxClassId = value;
		}
	}

	public string MaxClassName {
		get {
			return _maxClassName;
		}
		set {
			_maxClassName = value;
		}
	}

	public int MaxStraightWinCount {
		get {
			return _maxStraightWinCount;
		}
		set {
			_maxStraightWinCount = value;
		}
	}

	public int TotalWinCount {
		get {
			return _totalWinCount;
		}
		set {
			_totalWinCount = value;
		}
	}

	public int TotalBattleCount {
		get {
			return _totalBattleCount;
		}
		set {
			_totalBattleCount = value;
		}
	}

	public float MaterialBonusRatio {
		get {
			return _materialBonusRatio;
		}
	}

	public int ClearEventCount {
		get { return m_clearEventCount; }
		set { m_clearEventCount = value; }
	}

	public int MaxClearEventCount {
		get { return m_maxClearEventCount; }
		set { m_maxClearEventCount = value; }
	}

	public int[] ClearEventCountDetail {
		get { return m_clearEventCountDetail; }
		set { m_clearEventCountDetail = value; }
	}

	/// <summary>
	/// Set only by casting arenaData's "leagueLevelType" integer; it stays at the enum's zero value
	/// otherwise.
	/// </summary>
	public PvPInfomation.LeagueLevelType LeagueLevelType { get; private set; }

	#region TrophyCount
	public int TrophyCount {
		get { return m_trophyCount; }
		set { m_trophyCount = value; }
	}

	public int MaxTrophyCount {
		get { return m_maxTrophyCount; }
		set { m_maxTrophyCount = value; }
	}

	public int[] TrophyCountDetail {
		get { return m_trophyCountDetail; }
		set { m_trophyCountDetail = value; }
	}
	#endregion

	#region ChallengeStarCount
	public int ChallengeStarCount {
		get { return m_challengeStarCount; }
		set { m_challengeStarCount = value; }
	}

	public int MaxChallengeStarCount {
		get { return m_maxChallengeStarCount; }
		set { m_maxChallengeStarCount = value; }
	}

	public int[] ChallengeStarCountDetail {
		get { return m_challengeStarCountDetail; }
		set { m_challengeStarCountDetail = value; }
	}
	#endregion

	#region SoulMaxCount
	public int SoulMaxCount {
		get { return m_soulMaxCount; }
		set { m_soulMaxCount = value; }
	}

	public int MaxSoulMaxCount {
		get { return m_maxSoulMaxCount; }
		set { m_maxSoulMaxCount = value; }
	}

	public int[] SoulMaxCountDetail {
		get { return m_soulMaxCountDetail; }
		set { m_soulMaxCountDetail = value; }
	}
	#endregion

	#region SoloTowerClearCount
	public int SoloTowerClearCount {
		get { return m_soloTowerClearCount; }
		set { m_soloTowerClearCount = value; }
	}

	public int SoloTowerMaxClearCount {
		get { return m_soloTowerMaxClearCount; }
		set { m_soloTowerMaxClearCount = value; }
	}
	#endregion

	public bool CanChallengeChampionship {
		get { return m_canChallengeChampoiship; }
		set { m_canChallengeChampoiship = value; }
	}

	/// <summary>
	/// Null until AddExtraInfo or CopyExtrasFromOther sets it.
	/// </summary>
	public ChampionshipTopInfo.ChampionshipUserInfo ChampionshipInfo { get; private set; }

	/// <summary>
	/// ExtraInfo(更新時刻を持たない付加情報)を取得してからの経過時間（秒）
	/// </summary>
	public int ExtraInfoTimeSinceUpdate {
		get {
			// Both sides are Unix seconds in UTC. When the stamp is 0 (never fetched, reset, or
			// loaded with updateTimestamp false), the result is the whole current Unix time, which
			// reads as a very large age.
			System.DateTime now = System.DateTime.UtcNow;
			System.TimeSpan ts = now - new System.DateTime(1970, 1, 1);
			int timestamp = (int)ts.TotalSeconds;
			return timestamp - m_extraInfoTimestamp;
		}
	}

	private int addDeckNum;

	/// <summary>
	/// ユーザランクと課金によって増加したパーティ数
	/// </summary>
	public int AddDeckNum {
		get { return addDeckNum; }
		set { addDeckNum = value; }
	}

	/// <summary>
	/// パーティの合計最大数（基本数 + ユーザランク&課金による増加数）
	/// </summary>
	public int DeckNumMax {
		get {
			// For example, a default of 10 plus 2 from "addDeckNum" gives 12.
			return MonsterManager.DeckDefaultNum + addDeckNum;
		}
	}

	/// <summary>
	/// 現在のパーティグループに存在できるパーティの最大数
	/// </summary>
	public int CurrentDeckNumByGrp {
		get {

			//ギルド戦中なら固定
			if ( GuildWarManager.InGuildWar ){
				// During a guild war the guild-war deck maximum takes precedence over the group
				// calculation.
				return GuildWarManager.Deck.MaxDeck;
			}


			// Every group is full-size except the one where the total runs out. With 5 per group
			// and DeckNumMax 12, groups 0 and 1 need 5 and 10 slots (at most 12) and get 5, while
			// group 2 needs 15 and gets 12 % 5 = 2.
			int partyMaxByGrp = masterDataManager.Instance.GetConstNumber (masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
			// グループに含まれるパーティ数は最大で"パーティグループ内の最大パーティ数"となるが、
			// パーティ合計最大数が（グループ番号+1）*"パーティグループ内の最大パーティ数"を上回る場合、そのグループでは残りの枠はすべて無効扱いとなる
			if ((CurrentPartyGroupIdx + 1) * partyMaxByGrp <= DeckNumMax) {
				return partyMaxByGrp;
			}
			return DeckNumMax % partyMaxByGrp;
		}
	}

	public int CurrentPartyGroupIdx {
		// Integer division of the last used party: with 5 per group, party 7 is in group 1. The
		// master-data divisor must not be 0 here or in the helpers below.
		get { return DataAgent.Instance.LastUsedParty / masterDataManager.Instance.GetConstNumber (masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty); }
	}

	public int CurrentPartyGroupIconId {
		get {
			// Falls back to icon id 0 when the master icon list has no entry for the current
			// group.
			int[] partyGrpIcons = masterDataManager.Instance.userMonster.partyGrpIconIds;
			int currentGrp = CurrentPartyGroupIdx;
			int res = 0;
			if (partyGrpIcons.Length > currentGrp) {
				res = partyGrpIcons [currentGrp];
			}

			return res;
		}
	}

	public static int CalcPartyGrpIdxByTotalPartyIdx (int _totalPartyIndex)
	{
		// Same division as CurrentPartyGroupIdx, but for any flat index.
		return _totalPartyIndex / masterDataManager.Instance.GetConstNumber (masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
	}

	public static int ConvertTotalPartyIdxToByGrp (int _totalPartyIndex)
	{
		// Position inside its group: with 5 per group, flat index 7 gives 2.
		return _totalPartyIndex % masterDataManager.Instance.GetConstNumber (masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
	}

	public int ConvertPartyIdxByGrpToTotal (int _partyIdxByGrp)
	{
		// Reverses ConvertTotalPartyIdxToByGrp within the current group only: slot 2 in group 1
		// with 5 per group gives 7.
		return _partyIdxByGrp + CurrentPartyGroupIdx * masterDataManager.Instance.GetConstNumber (masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
	}

	public static bool IsSamePartyGroup (int _totalPartyIdx1, int _totalPartyIdx2)
	{
		int partyMaxByGrp = masterDataManager.Instance.GetConstNumber (masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
		// Two flat indexes share a group when their quotients match: with 5 per group, 4 and 5
		// give 0 and 1, so the result is false.
		return _totalPartyIdx1 / partyMaxByGrp == _totalPartyIdx2 / partyMaxByGrp;
	}

	public int ArtifactSlotNum { get; set; }

	/// <summary>
	/// Experience gained inside the current level, measuring Exp against the CalcUser.CalcExp
	/// threshold for lv. ExpForNextLevel is the span from the lv threshold to the lv + 1 threshold.
	/// </summary>
	public int NowExp {
		get {
			return Exp - LevelExp;
		}
	}

	public int ExpForNextLevel {
		get {
			return NextExp - LevelExp;
		}
	}

	public int NextExp {
		get {
			return CalcUser.CalcExp (lv + 1);
		}
	}

	public int LevelExp {
		get {
			return CalcUser.CalcExp (lv);
		}
	}

	[CpLuaIgnoreBind]
	public Dictionary<int, int> ItemList {
		get { return m_itemList; }
		set {
			m_itemList = value;
		}
	}

	public int GetItemCount (int itemId)
	{

		// Non-positive ids return 0 without a lookup. Unknown ids also give 0, so here a count of
		// 0 and a missing entry look the same, unlike in DoesItemExist.
		if (itemId <= 0)
		{
			return 0;
		}
		if (m_itemList.ContainsKey (itemId))
		{
			return m_itemList [itemId];
		}
		return 0;
	}

	public void AddItem (int itemId, int value)
	{
		DebugEx.LogLime ("add item:" + itemId + "-" + value);
		// Adds to an existing count or creates the entry with the given value. A negative value
		// lowers the count, and AddItem never removes an entry, even at zero.
		if (m_itemList.ContainsKey (itemId))
		{
			m_itemList [itemId] += value;
		}
		else
		{
			m_itemList.Add (itemId, value);
		}
	}

	public bool DoesItemExist (int itemId)
	{
		// Tests only key presence, so an item whose count has dropped to 0 still exists.
		if (m_itemList.ContainsKey (itemId))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Countdown state that FixTimeForStaminaRecovery sets and UpdateOnClient advances. It holds
	/// the wall-clock time of full recovery, a positive marker that a countdown is running, and a
	/// rest time computed by CalcUser.CalcStaminaRestTime.
	/// </summary>
	private System.DateTime dateForStaminaRecoveryFull;
	private int timeForStaminaRecoveryFull;
	private int restTimeForStaminaRecovery;

	/**
	 *	完全回復まであと何秒か（responseが返してくる値
	 *	
	 */
	private int timeForRecovery;

	/// <summary>
	/// UpdateOnClient overwrites this field on each call while a countdown runs, so a value set
	/// from outside lasts only until the next tick.
	/// </summary>
	public int TimeForRecovery {
		get {
			return timeForRecovery;
		}
		set {
			timeForRecovery = value;
		}
	}

	//スタミナ描こう
	public string StaminaRecovery {
		get {
			// Returns an empty string once stamina is at or above its maximum. Otherwise the
			// minutes and seconds of restTimeForStaminaRecovery follow a fixed prefix. For
			// example, 125 seconds shows 02:05, and minutes are not wrapped into hours, so 3725
			// seconds shows 62:05.
			if (stamina >= staminaMax) {
				return string.Empty;
			}
			int min = restTimeForStaminaRecovery / 60;
			int sec = restTimeForStaminaRecovery % 60;
			string ret = "再" + min.ToString ("00") + ":" + sec.ToString ("00");
			return ret;
		}
	}

	public string TimeForRecoveryRestText {
		get {

			// Splits timeForRecovery into two-digit hours, minutes and seconds: 3725 gives
			// 01:02:05. Negative parts clamp to 0, so -30 gives 00:00:00, and 100 hours or more
			// print three hour digits.
			int restTime = timeForRecovery;

			string durationHour, durationMin, durationSec;

			int hour = restTime / 3600;
			if ( hour < 0 ){ hour = 0; }
			restTime -= ( hour * 3600 );

			int min = restTime / 60;
			if ( min < 0 ){ min = 0; }
			restTime -= ( min * 60 );

			int sec = restTime;
			if ( sec < 0 ){ sec = 0; }

			durationHour = hour.ToString ( "00" );
			durationMin = min.ToString ( "00" );
			durationSec = sec.ToString ( "00" );


			string ret = durationHour + ":" + durationMin + ":" + durationSec;

			return ret;
		}
	}

	public string TimeForRecoveryRestMessage {
		get {
			// Prefixes the hh:mm:ss text with a fixed full-life-recovery message.
			string ret = "LIFE全回復まであと" + TimeForRecoveryRestText;
			return ret;
		}
	}

	/**
	 *	userDataを受け取らなくても差分を作る。
	 */
	public userData GetDiff (userData after)
	{
		// Only level, star pieces, money, friend points, exp, max stamina and the three limits are
		// subtracted, each as after minus this. For example, level 10 before and 12 after gives lv
		// 2. The rest keep the parameterless constructor's zeros and empty strings, and money uses
		// the stored field, not the tutorial-adjusted Gamemoney.
		return new userData () {
			lv = after.lv - this.lv,
			starPiece = after.starPiece - this.starPiece,
			gamemoney = after.gamemoney - this.gamemoney,
			friendPoint = after.friendPoint - this.friendPoint,
			exp = after.exp - this.exp,
			staminaMax = after.staminaMax - this.staminaMax,
			unitLimitMax = after.unitLimitMax - this.unitLimitMax,
			friendLimitMax = after.friendLimitMax - this.friendLimitMax,
			partyCostMax = after.partyCostMax - this.partyCostMax
		};
	}

	public void DumpLog ()
	{
	}

	public void FixTimeForStaminaRecovery ()
	{

		// A non-positive recoverySec means stamina is full: every countdown value becomes 0, which
		// also stops UpdateOnClient.
		if (recoverySec <= 0) {

			timeForStaminaRecoveryFull = 0;
			restTimeForStaminaRecovery = 0;

			timeForRecovery = 0;

		} else {
			// Stores the deadline as local wall-clock time so UpdateOnClient can recompute the
			// remainder from DateTime.Now. The positive value set on the next line is what
			// UpdateOnClient treats as the running flag.
			dateForStaminaRecoveryFull = DateTime.Now.AddSeconds (recoverySec);
			timeForStaminaRecoveryFull = (int)Time.realtimeSinceStartup + recoverySec;

			restTimeForStaminaRecovery = CalcUser.CalcStaminaRestTime (recoverySec);

			timeForRecovery = recoverySec;
		}

		// Runs in both branches, so a zero timer also reaches LocalPushForStaminaRecovery.
		SetLocalPush ();

	}

	/// <summary>
	/// 独自に秒数を計測
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void UpdateOnClient (float deltaTime)
	{
		// Recomputes the remaining seconds from the deadline, then asks CalcUser.CalcLostStamina
		// how much stamina is still missing. At 0 or less, stamina is set to the maximum and all
		// countdown fields are cleared, so later calls do nothing until FixTimeForStaminaRecovery
		// runs again. Otherwise stamina becomes the maximum minus the missing amount.
		if (timeForStaminaRecoveryFull > 0) {
			TimeSpan duration = dateForStaminaRecoveryFull.Subtract (DateTime.Now);
			timeForRecovery = (int)duration.TotalSeconds;

			int lostStamina = CalcUser.CalcLostStamina (timeForRecovery);
			if (lostStamina <= 0) {
				stamina = staminaMax;

				timeForRecovery = 0;
				timeForStaminaRecoveryFull = 0;
				restTimeForStaminaRecovery = 0;
			} else {
				stamina = staminaMax - lostStamina;

				restTimeForStaminaRecovery = CalcUser.CalcStaminaRestTime (timeForRecovery);
			}
		}
	}

	public void SetLocalPush ()
	{
		// Sends whatever timeForRecovery holds now, so call it only after that field is updated.
		APIAgent.Instance.LocalPushForStaminaRecovery (timeForRecovery);
	}

	public void AddExtraInfo (JSONObject json, bool updateTimestamp = true)
	{
		// A null json leaves every statistic and the timestamp as they were.
		if (json == null)
		{
			return;
		}
		// ExtraInfoの取得時刻を更新
		if (updateTimestamp)
		{
			System.DateTime now = System.DateTime.UtcNow;
			System.TimeSpan ts = now - new System.DateTime(1970, 1, 1);
			m_extraInfoTimestamp = (int)ts.TotalSeconds;
		}
		else
		{
			// A zero stamp makes ExtraInfoTimeSinceUpdate report the data as very old.
			m_extraInfoTimestamp = 0;
		}
		// Every field is overwritten, so a key missing from json resets its count to 0.
		m_clearEventCount = json.GetInt ("descentClearCnt", 0);
		m_maxClearEventCount = json.GetInt ("descentClearMaxCnt", 0);
		m_clearEventCountDetail = json.GetIntArray ("descentClearDetailCnt");
		m_trophyCount = json.GetInt ("trophyCnt", 0);
		m_maxTrophyCount = json.GetInt ("trophyMaxCnt", 0);
		m_trophyCountDetail = json.GetIntArray ("trophyDetailCnt");
		m_challengeStarCount = json.GetInt ("challengeClearCnt", 0);
		m_maxChallengeStarCount = json.GetInt ("challengeClearMaxCnt", 0);
		m_challengeStarCountDetail = json.GetIntArray ("challengeClearDetailCnt");
		m_soulMaxCount = json.GetInt ("soulMaxMonsterCnt", 0);
		m_maxSoulMaxCount = json.GetInt ("soulMaxMonsterMaxCnt", 0);
		m_soulMaxCountDetail = json.GetIntArray ("soulMaxMonsterDetailCnt");
		m_soloTowerClearCount = json.GetInt ("singleEventClearCnt", 0);
		m_soloTowerMaxClearCount = json.GetInt ("singleEventClearMaxCnt", 0);

		// The championship data is built from the same json object.
		this.ChampionshipInfo = new ChampionshipTopInfo.ChampionshipUserInfo (json);
	}

	public void ResetExtraInfo ()
	{
		// Clears the stamp and every count and detail array; ChampionshipInfo, titles and items
		// are left as they are.
		this.m_extraInfoTimestamp = 0;
		this.m_clearEventCount = 0;
		this.m_maxClearEventCount = 0;
		this.m_clearEventCountDetail = null;
		this.m_trophyCount = 0;
		this.m_maxTrophyCount = 0;
		this.m_trophyCountDetail = null;
		this.m_challengeStarCount = 0;
		this.m_maxChallengeStarCount = 0;
		this.m_challengeStarCountDetail = null;
		this.m_soulMaxCount = 0;
		this.m_maxSoulMaxCount = 0;
		this.m_soulMaxCountDetail = null;
		this.m_soloTowerClearCount = 0;
		this.m_soloTowerMaxClearCount = 0;
	}

	public void AddTitleInfo (JSONObject json)
	{
		if (json == null) {
			return;
		}

		var userTitleArray = json.GetJSONObject ("userTitleList");
		// Rebuilds titles only when "userTitleList" is an array whose first element is a real
		// value; otherwise HoldingTitles and HoldingTitlesCount keep their earlier contents. Both
		// arrays share indexes, and a null entry leaves 0 at its position.
		if (userTitleArray != null && userTitleArray.IsArray && userTitleArray [0] != null && !userTitleArray [0].IsNull) {
			HoldingTitles = new int[userTitleArray.Count];
			HoldingTitlesCount = new int[userTitleArray.Count];
			for (int i = 0; i < userTitleArray.Count; i++) {
				JSONObject userTitle = userTitleArray [i];
				if (userTitle != null) {
					HoldingTitles [i] = userTitle.GetInt ("titleId", 0);
					HoldingTitlesCount [i] = userTitle.GetInt ("titleNum", 0);

				}
			}
		}
	}

	public void CopyExtrasFromOther (userData other)
	{
		// Copies references, not contents: the detail arrays, title arrays and item dictionary
		// become shared with other, so AddItem on either instance changes both. Level, stamina,
		// money and the other profile fields are not copied.
		this.m_clearEventCount = other.ClearEventCount;
		this.m_maxClearEventCount = other.MaxClearEventCount;
		this.m_clearEventCountDetail = other.ClearEventCountDetail;
		this.m_trophyCount = other.TrophyCount;
		this.m_maxTrophyCount = other.MaxTrophyCount;
		this.m_trophyCountDetail = other.TrophyCountDetail;
		this.m_challengeStarCount = other.ChallengeStarCount;
		this.m_maxChallengeStarCount = other.MaxChallengeStarCount;
		this.m_challengeStarCountDetail = other.ChallengeStarCountDetail;
		this.m_soulMaxCount = other.SoulMaxCount;
		this.m_maxSoulMaxCount = other.MaxSoulMaxCount;
		this.m_soulMaxCountDetail = other.SoulMaxCountDetail;
		this.m_soloTowerClearCount = other.SoloTowerClearCount;
		this.m_soloTowerMaxClearCount = other.SoloTowerMaxClearCount;
		this.HoldingTitles = other.HoldingTitles;
		this.HoldingTitlesCount = other.HoldingTitlesCount;
		this.ChampionshipInfo = other.ChampionshipInfo;
		this.ItemList = other.ItemList;
	}

	/// <summary>
	/// ユーザレベルが現在レンジ最大の場合は次期レンジの最小ランクを返す
	/// </summary>
	/// <returns></returns>
	public int GetLowestRankInCurrentZone ()
	{
		// Expects userRankZoneList to hold ascending zone bounds and returns the bound just below
		// the first bound above lv. With [1, 50, 100], level 30 gives 1, level 70 gives 50, and
		// level 120 falls through to the last bound, 100. The list needs at least one element for
		// that fall-through read.
		for (int i = 1; i < masterDataManager.Instance.userRankZoneList.Length; i++) {
			if (this.lv < masterDataManager.Instance.userRankZoneList [i]) {
				return masterDataManager.Instance.userRankZoneList [i - 1];
			}
		}
		// 最大を超えている
		return masterDataManager.Instance.userRankZoneList [masterDataManager.Instance.userRankZoneList.Length - 1];
	}

	/// <summary>
	/// ユーザレベルが現在レンジ最大の場合は最大ランクを返す
	/// </summary>
	/// <returns></returns>
	public int GetHighestRankInCurrentZone ()
	{
		// Same scan, but returns one below the next bound: with [1, 50, 100], level 30 gives 49
		// and level 70 gives 99.
		for (int i = 1; i < masterDataManager.Instance.userRankZoneList.Length; i++) {
			if (this.lv < masterDataManager.Instance.userRankZoneList [i]) {
				return masterDataManager.Instance.userRankZoneList [i] - 1;
			}
		}
		return -masterDataManager.Instance.userRankZoneList [masterDataManager.Instance.userRankZoneList.Length - 1];		// 最大を超えている.
	}
}
