/*
 * Holds the outcome of a finished dungeon for display: money and experience totals, arena points,
 * rewards, drops, score events, the players taking part and retry settings. The static
 * response_WORLD_END_DUNGEON builds an instance from a JSON object. It reads each key with a
 * default, so a missing key gives 0, false or an empty string, and it adds into the lists and
 * dictionaries the constructor created empty. Parsing also saves the stage id to local prefs when
 * the first-clear flag is set. The Show properties and HasEventResult derive display decisions
 * from the parsed fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonResultData {

    /// <summary>
    /// Snapshot of one player, read from one userList entry. The setters are private, so only the
    /// constructor fills the values.
    /// </summary>
    public struct UserData
    {
        /// <summary>
        /// ": this()" zero-initialises the struct first, which C# requires before auto-property
        /// setters may be used inside a struct constructor. The leader monster is built from
        /// playMonsterId, skinId and mStatBf, each of which is 0 when absent.
        /// </summary>
        public UserData(JSONObject json) : this()
        {
            UserId = json.GetInt("userId", 0);
            Level = json.GetInt("level", 0);
            NickName = json.GetString("nickname", string.Empty);
            FrameId = json.GetInt("frameId", 0);
            LeaderMonster = new LeaderMonsterData(json.GetInt("playMonsterId", 0), json.GetInt("skinId", 0), json.GetInt("mStatBf", 0));
            GuildId = json.GetInt("guildId", 0);
            TrophyNum = json.GetInt("trophy", 0);
        }

        public int UserId { get; private set; }
        public int Level { get; private set; }
        public string NickName { get; private set; }
        public int FrameId { get; private set; }
        public LeaderMonsterData LeaderMonster { get; private set; }
        public int GuildId { get; private set; }
        public int TrophyNum { get; private set; }

        public void Dump()
        {
            Debug.Log("<color=orange>UserId:" + UserId + " Level:" + Level + " NickName:" + NickName + " FrameId:" + FrameId + " PlayMonsId:" + LeaderMonster.MonsterId + " GuildId:" + GuildId + "</color>");
        }
    }

    public int totalMoney { get; set; }

    public int TotalExp { get; set; }

    public int TotalMonsterExp { get; set; }

    public int arenaBeforePt { get; set; }

    public int arenaAddArenaPt { get; set; }

    public int arenaWinBonusPt { get; set; }

    public int rankingFlg { get; set; }

    /// <summary>
    /// Each key of the JSON monsterExpList object, parsed as an int, maps to the int stored under
    /// it.
    /// </summary>
    public Dictionary<int, int> monsterExpList { get; set; }

    /// <summary>
    /// Keyed by userMonsterId, with abilityId as the value, filled from abilityDropList entries.
    /// </summary>
    public Dictionary<int, int> AbilityDropList { get; set; }

    public float afterSecretAbilityPercent { get; set; }
    
    public int bonusAbilityPercent { get; set; }

    public int highScore { get; set; }

    public enum NEXT_ACTION_TYPE
    {
        EXP_QUEST_TUTO = 1
    }
	
    public int[] ChallengeComplete { get; set; }

    public bool HasAdviceResult { get; set; }
    public int[] adviceResultData { get; set; }

    public int eventBonusRate { get; set; }
    public int eventBonusSeasonalRate { get; set; }
    public int refundStamina { get; set; }
    public bool IsTimeOutGame { get; set; }
    public string CutBackMsg { get; set; }
    public int strWinCnt { get; set; }
    public int strWinPt { get; set; }
    public int stgBattlePt { get; set; }
	public int StageId { get; set; }
    public bool FirstClearFlg{get;set;}
	public List<ScoreData> scoreDataList{get;set;}
    public List<DungeonRewardData> RewardList {get;set;}

    public ExtraRewardOverall extraRewardOverall { get; set; }

    public List<DungeonEventDropData> eventDropDataList{get;set;}
    public int unlockArtifactSlotNum { get; set; }
    public int mirageUnlockMonster{get;set;}
    public int mirageStageId{get;set;}
    public int mirageUnlockLayer{get;set;}

    public int UnLockExAbilityID { get; set; }
    public int UnlockExAbilityMonsterCategoryId { get; set; }
    public int beginnerUserExpUpRate { get; set; }
    /// <summary>
    /// Creates the collections that the factory adds to, so it can call Add without null checks.
    /// ChallengeComplete, adviceResultData, scoreDataList, rentalMonsterList and gaugePrize are
    /// left null here.
    /// </summary>
    public DungeonResultData()
    {
        totalMoney = 0;
        TotalExp = 0;
        TotalMonsterExp = 0;
        monsterExpList = new Dictionary<int, int>();
        AbilityDropList = new Dictionary<int, int>();
        RewardList = new List<DungeonRewardData>();
        eventDropDataList = new List<DungeonEventDropData>();
        refundStamina = 0;
        // -1 marks that no mirage unlock was parsed. The factory overwrites these values only when
        // a mirageUnlock object is present, and then a key missing inside that object gives 0, not
        // -1.
        mirageUnlockMonster = -1;
        mirageStageId = -1;
        PlayUserList = new List<UserData>();
    }

    public bool BonusInfoFlg { get; set; }
    public List<UserData> PlayUserList { get; private set; }

    public GaugePrize gaugePrize { get; set; }

    public int questRetryFlg { get; set; }

    public string questRetryMsg { get; set; }

    public string encounterMessage { get; set; }

    public bool isGuerrillaFlg { get; set; }

    public int chestMaxStatusBf { get; set; }

    public List<userMonsterData> rentalMonsterList { get; set; }

    /// <summary>
    /// Returns false for every instance, whatever was parsed.
    /// </summary>
    public bool ShowGaugeOnRewardTop{
        get{
            return false;
        }
    }

    /// <summary>
    /// True only when questRetryFlg is exactly 1, so a value of 2, for example, hides the retry.
    /// </summary>
    public bool ShowRetryOnReward{
        get{
            return (questRetryFlg == 1);
        }
    }

    public bool ShowGaugeOnRewardClose{
        get{
            return false;
        }
    }

    /// <summary>
    /// Scans the drops in list order and returns true at the first RESULT_MONSTER entry. An empty
    /// list gives false.
    /// </summary>
    public Boolean HasEventResult(){
        for (int i = 0; i < eventDropDataList.Count; i++){
            if (eventDropDataList[i].prizeCategory == (int)DungeonEventDropData.PRIZE_CATEGORY.RESULT_MONSTER){
                return true;
            }
        }

        return false;
    }

    public bool openResult { get; set; }
    /// <summary>
    /// Filled from the same isTimeOutGame key as IsTimeOutGame, but with &gt; 0 instead of == 1. A
    /// value of 2 therefore makes this true while IsTimeOutGame stays false.
    /// </summary>
    public bool isTimeOutGame { get; set; }
    public int nextActionBf { get; set; }

    static public DungeonResultData response_WORLD_END_DUNGEON(JSONObject json)
    {
        // A null input logs a warning and returns null, so callers must check the result before
        // using it.
        if (json == null)
        {
            Debug.LogWarning("in the world end dungeon. json is null!!");
            return null;
        }

        DungeonResultData result = new DungeonResultData();
        result.totalMoney = json.GetInt("totalMoney", 0);
        result.TotalExp = json.GetInt("totalExp", 0);
        result.TotalMonsterExp = json.GetInt("totalMonsterExp", 0);
        result.arenaBeforePt = json.GetInt("beforePt", 0);
        result.arenaAddArenaPt = json.GetInt("addPt", 0);
        result.arenaWinBonusPt = json.GetInt("winBonusPt", 0);
        result.eventBonusRate = json.GetInt("eventBonusRate", 0);
        result.eventBonusSeasonalRate = json.GetInt("eventBonusSeasonalRate", 0);
        result.ChallengeComplete = json.GetIntArray("challengeStatusList");
        // Any positive winAdviceFlg counts as true, not only 1.
        result.HasAdviceResult = json.GetInt("winAdviceFlg", 0) > 0;
        result.adviceResultData = json.GetIntArray("winAdviceList");

        result.afterSecretAbilityPercent = json.GetFloat("afterSecretAbilityPercent", 0);
        result.bonusAbilityPercent = json.GetInt("bonusAbilityPercent", 0);

        result.rankingFlg = json.GetInt("rankingFlg", 0);
        result.refundStamina = json.GetInt("refundStamina", 0);
        result.IsTimeOutGame = json.GetInt("isTimeOutGame", 0) == 1;
        result.CutBackMsg = json.GetString("cutBackMsg", string.Empty);
        result.strWinCnt = json.GetInt("strWinCnt", 0);
        result.strWinPt = json.GetInt("strWinPt", 0);
        result.stgBattlePt = json.GetInt("stgBattlePt", 0);
        result.StageId = json.GetInt("stageId", 0);
        result.FirstClearFlg = (json.GetInt("firstClearFlg", 0) > 0);

        result.UnLockExAbilityID = json.GetInt("unlockExAbilityId", 0);
        result.UnlockExAbilityMonsterCategoryId = json.GetInt("unlockExMonsterCategory", 0);


        result.beginnerUserExpUpRate = json.GetInt("beginnerUserExpUpRate", 0);
        result.nextActionBf = json.GetInt("nextActionBf", 0);
        // On a first clear, the stage id is written to prefs and saved at once, so this parse has
        // a lasting side effect. Parsing the same JSON again writes the value again.
        if (result.FirstClearFlg)
        {
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID, result.StageId);
            TeldevoPrefs.Save();
        }

        JSONObject mirageObj = json.GetJSONObject("mirageUnlock");
        if (mirageObj != null)
        {
            result.mirageUnlockMonster = mirageObj.GetInt("monsterId", 0);
            result.mirageUnlockLayer = mirageObj.GetInt("layerId", 0);
            result.mirageStageId = mirageObj.GetInt("stageId", 0);
        }
        JSONObject obj = json.GetJSONObject("eventDropList");
        // Entries are added only when IsProperArray accepts the object with the key eventType.
        // Otherwise the list stays empty.
        if (obj != null && obj.IsProperArray("eventType"))
        {
            for (int i = 0; i < obj.Count; i++)
            {

                result.eventDropDataList.Add(new DungeonEventDropData(obj[i]));
            }
        }
        JSONObject ability_drop = json.GetJSONObject("abilityDropList");
        if (ability_drop != null && ability_drop.IsProperArray("userMonsterId"))
        {
            for (int i = 0; i < ability_drop.Count; i++)
            {
                int user_monster_id = ability_drop[i].GetInt("userMonsterId", 0);
                int ability_id = ability_drop[i].GetInt("abilityId", 0);
                // Dictionary.Add throws ArgumentException when two entries share a userMonsterId,
                // so a duplicate stops the whole parse.
                result.AbilityDropList.Add(user_monster_id, ability_id);
            }
        }

        // The extra rewards are built from the whole JSON and then merged with the asset bundle
        // info of the user temporary data. The merge must run after creation, because it reads the
        // object just built.
        result.extraRewardOverall = ExtraRewardOverall.CreateExtraRewardsByJson(json);
        ExtraRewardOverall.MergeAssetBundleInfo(result.extraRewardOverall, masterDataManager.Instance.userTemporary);

        JSONObject obj2 = json.GetJSONObject("prizeList");
        if (obj2 != null && obj2.IsProperArray("prizeCategory"))
        {
            for (int i = 0; i < obj2.Count; i++)
            {
                DungeonRewardData data = new DungeonRewardData(obj2[i]);
                result.RewardList.Add(data);
            }
        }

        JSONObject monsterExpItemList = json.GetJSONObject ("monsterExpList");
        if (monsterExpItemList != null && monsterExpItemList.keys != null)
        {
			foreach (string str in monsterExpItemList.keys)
			{
				// Each key is a numeric string turned into an int. For example, {"105": 300} gives
				// monsterExpList[105] = 300. A non-numeric key makes int.Parse throw
				// FormatException.
				result.monsterExpList.Add (int.Parse(str), monsterExpItemList.GetInt(str, 0));
            }
        }

        // highScore is set only when the key exists. Otherwise it keeps the int default of 0.
        if (json.HasField("highScore"))
        {
            result.highScore = json.GetInt("highScore", 0);
        }

        // イベント用スコアに変更されたら中身をパースする
        result.scoreDataList = new System.Collections.Generic.List<ScoreData>();
        // Each entry is read as a pair: index 0 is the message key and index 1 is the score.
        JSONObject scores = json.GetJSONObject("scoreEventData");
        if(scores != null){
	        for(int i=0;i<scores.Count;++i) {
	            ScoreData score_data = new ScoreData();
                // The score may arrive as a string or as a number. A string goes through
                // int.Parse, which throws on text such as "1.5". A number is cast to int, which
                // drops any fraction, so 12.9 becomes 12. Any other kind leaves Score as the new
                // ScoreData left it.
                if (scores[i][1].IsString)
                {
	                score_data.Score = int.Parse(scores[i][1].str);
	            } 
                else if (scores[i][1].IsNumber)
                {
	                score_data.Score = (int)scores[i][1].n;
	            }
	            score_data.MessageKey = scores[i][0].str;
	            result.scoreDataList.Add (score_data);
	        }
        }

        result.unlockArtifactSlotNum = json.GetInt("unlockedAfSlotCnt", 0);
        result.BonusInfoFlg = json.GetInt("bonusInfoFlg", 0) > 0;

        // Both HasField and the null check guard this read, and each entry becomes one UserData in
        // array order.
        if (json.HasField("userList"))
        {
	        JSONObject users = json.GetJSONObject("userList");
	        if (users != null)
	        {
		        for (int i = 0; i < users.Count; ++i) 
		        {
			        result.PlayUserList.Add (new UserData(users[i]));
		        }
	        }
        }

        result.questRetryFlg = json.GetInt("questRetryFlg", 0);
        result.questRetryMsg = json.GetString("questRetryMsg", string.Empty);
        result.encounterMessage = json.GetString("encounterMessage", string.Empty);
        result.isGuerrillaFlg = json.GetInt("isGuerrillaFlg", 0) == 1;
        result.chestMaxStatusBf = json.GetInt("chestMaxStatusBf", 0);

        result.gaugePrize = GaugePrize.CreateByJson( json.GetJSONObject( "gaugePrize" ) );

        JSONObject rentalMonster = json.GetJSONObject("rentalMonsterList");
        // The list is created only when the key holds an array, so it stays null otherwise, and
        // callers must check for null rather than for an empty list. Each entry is read as a
        // RentalPartyMonster and converted to user monster data.
        if(rentalMonster != null && rentalMonster.IsArray) {
            result.rentalMonsterList = new List<userMonsterData>();
            for(int i = 0; i < rentalMonster.Count; i++) {
                result.rentalMonsterList.Add(new RentalPartyMonster(rentalMonster[i]).ToUserMonster());
            }
        }

        result.openResult = json.GetInt("openResult", 0) > 0;
        // This uses the same key as IsTimeOutGame above but with the looser > 0 test.
        result.isTimeOutGame = json.GetInt("isTimeOutGame", 0) > 0;

        return result;
    }
}
