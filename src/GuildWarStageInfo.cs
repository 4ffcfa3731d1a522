/*
 * Holds the client-side state of one guild war stage. Fixed data comes from the constructor's
 * positional array, and stage rules come from AddStageStaticInfo, which reads keyed fields.
 * Ownership and challenge state arrive either from an API reload with a sequence number "sq"
 * (AddStageInfo) or from pushes that carry a sequence id (UpdateStageInfo). InfoIsShort compares
 * the two sequence numbers to flag API data that is older than the latest push. Derived properties
 * combine this state with GuildWarManager's current status, the player's guild id and the
 * remaining challenge time, and decide what the UI may offer. In the positional arrays, a missing
 * entry falls back to 0, an empty string or -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildWarStageInfo
{

    /// <summary>
    /// Free is an alias with the same value as Neutral, so the two compare equal.
    /// </summary>
    public enum OwnStatus
    {
        Neutral, //!< 占拠者不在
        Ally, //!< 占拠者が同じギルド
        Enemy, //!< 占拠者が敵ギルド
        Free = Neutral,
    }

    /// <summary>
    /// ChallengeState derives this value; None also covers the case where the challenge timer has
    /// run out.
    /// </summary>
    public enum ChallengeStatus
    {
        None,     //!< 挑戦可能時間外
        Interval, //!< 挑戦中(確認ボタンで押せない時)
        Ally,     //!< 挑戦中(確認ボタンで押せる時)
        Enemy,    //!< 攻め込まれた時
        
        
        
    }

    public int GummyId { get; private set; }
    public int StageId { get; private set; }
    public int GummyType { get; private set; }
    public int Point { get; private set; }
    public int OwnGuildId { get; private set; }
    /// <summary>
    /// The flag color and guild name are looked up from GuildWarManager by guild id on every read;
    /// nothing is cached.
    /// </summary>
    public GuildWarFlagColor OwnGuildFlagColor { get { return GuildWarManager.GetFlagColor(OwnGuildId); } }
    public Color OwnGuildFlagColorReal { get { return GuildWarManager.GetFlagColorReal(OwnGuildId); } }
    public string OwnGuildName { get { return GuildWarManager.GetGuildName(OwnGuildId); } }
    public int ChallengeGuildId { get; private set; }
    public GuildWarFlagColor ChallengeGuildFlagColor { get { return GuildWarManager.GetFlagColor(ChallengeGuildId); } }
    public Color ChallengeGuildFlagColorReal { get { return GuildWarManager.GetFlagColorReal(ChallengeGuildId); } }
    public int ChallengeFinishTime { get; private set; }
    /// <summary>
    /// A value of -1 means no defense deck is set; unlike the other properties, this one has a
    /// public setter.
    /// </summary>
    public int DefenseDeckId { get; set; }
    public RankingData ChallengeUser { get; private set; }
    public string StageName { get; private set; }
    public string PuzzleBoardForm { get; private set; }
    public int NeedStamina { get; private set; }
    public int RevisionAttribute { get; private set; }
    public string RevisionAttributeVal { get; private set; }
    public int RevisionTribe { get; private set; }
    public string RevisionTribeVal { get; private set; }
    public int DefenseDeckMax { get; private set; }
    public int HpBonus { get; private set; }
    public int AttackBonus { get; private set; }
    /// <summary>
    /// Both sequences start at -1 in the constructor. AddStageInfo sets the API sequence and
    /// UpdateStageInfo sets the push sequence.
    /// </summary>
    public int LastApiSeq { get; private set; }
    public int LastTcpSeq { get; private set; }
    public List<RankingData> DefenseDeckList { get; private set; }
    public bool IsReload { get; private set; }

    /// <summary>
    /// 攻撃力・HPボーナスがあるかどうか
    /// </summary>
    public bool ExistsBonus
    {
        get
        {
            if (AttackBonus > 0) return true;
            if (HpBonus > 0) return true;

            return false;
        }
    }


    /// <summary>
    /// Read live from master data on every access, so a change of guild shows up in every derived
    /// state at once.
    /// </summary>
    public int MyGuildId { get { return masterDataManager.Instance.userDataInfo.GuildId; } }

    public OwnStatus OwnState
    {
        get
        {
            // An owner id of zero or less means the stage has no occupant.
            if (OwnGuildId <= 0) return OwnStatus.Neutral;
            if (OwnGuildId == MyGuildId) return OwnStatus.Ally;
            return OwnStatus.Enemy;
        }
    }
    public ChallengeStatus ChallengeState
    {
        get
        {
            // The checks run in order: game status, then remaining time, then guild ids. So with
            // ChallengeGuildId 5 and an expired finish time, the result is still None.
            if (GuildWarManager.CurrentStatus != GuildWarManager.GameStatus.InGame) return ChallengeStatus.None;
           if (UIUtil.CalcRemainingSec(ChallengeFinishTime) <= 0) return ChallengeStatus.None;

            // The timer is still running but there is no challenger, which gives Interval.
            if (ChallengeGuildId <= 0) return ChallengeStatus.Interval;
            if (ChallengeGuildId == MyGuildId) return ChallengeStatus.Ally;
            return ChallengeStatus.Enemy;
        }
    }

    public bool IsChallenging
    {
        get
        {
            // Reads ChallengeState twice, and each read re-evaluates the status and the remaining
            // time.
            if (ChallengeState == ChallengeStatus.Ally || ChallengeState == ChallengeStatus.Enemy) return true;
            return false;
        }
    }

    // 後からきたデータが古いと判定される場合、trueになる
    public bool InfoIsShort
    {
        get
        {
            // API前の場合
            if (LastApiSeq < 0) return true;
            // For example, an API sequence of 10 and a push sequence of 12 give true; 12 and 10
            // give false; equal values give false.
            return LastApiSeq < LastTcpSeq;
        }
    }

    /// <summary>
    /// 防衛デッキが埋まっているかどうか
    /// </summary>
    public bool IsSetFullParty
    {
        get
        {
            if (DefenseDeckList == null) return false;
            // DefenseDeckMax stays 0 until AddStageStaticInfo runs, so before then an empty list
            // already reads as full.
            return DefenseDeckList.Count == DefenseDeckMax;
        }
    }

    /// <summary>
    /// 編成済みかどうか
    /// </summary>
    public bool IsSetMyParty
    {
        get
        {
            // 自ギルドの場合は、デッキ設定が可能
            if (OwnState != OwnStatus.Ally) return false;

            // "-1"は、未編成
            return (DefenseDeckId > -1);
        }
    }

    /// <summary>
    /// 挑戦ができるかどうか
    /// </summary>
    public bool CanChallenge
    {
        get
        {
            if (GuildWarManager.CurrentStatus != GuildWarManager.GameStatus.InGame) return false;
            // 自ギルドには挑戦不可
            if (OwnState == OwnStatus.Ally) return false;
            // 通常状態でなければ挑戦不可
            if (ChallengeState != ChallengeStatus.None) return false;

            return true;
        }
    }

    /// <summary>
    /// デッキ設定ができるかどうか
    /// </summary>
    public bool CanSetDefenseDeck
    {
        get
        {
            if (GuildWarManager.CurrentStatus != GuildWarManager.GameStatus.InGame) return false;
            // 自ギルドでなければ設定不可
            if (OwnState != OwnStatus.Ally) return false;
            // 満員の場合は防衛不可
            if (IsSetFullParty) return false;
            // 編成済みの場合は設定不可
            if (IsSetMyParty) return false;

            return true;
        }
    }

    public GuildWarStageInfo(int gummyId, JSONObject json)
    {
        GummyId = gummyId;
        // A null json returns before the sequences are set to -1, so they stay 0 and InfoIsShort
        // reads false.
        if (json == null) return;

        // Array order: stage id, gummy type, point, stage name, HP bonus, attack bonus.
        StageId = (json.Count > 0) ? json[0].GetInt() : 0;
        GummyType = (json.Count > 1) ? json[1].GetInt() : 0;
        Point = (json.Count > 2) ? json[2].GetInt() : 0;
        StageName = (json.Count > 3) ? json[3].GetString() : string.Empty;
        HpBonus = (json.Count > 4) ? json[4].GetInt() : 0;
        AttackBonus = (json.Count > 5) ? json[5].GetInt() : 0;
        // A sequence of -1 marks that no API data has arrived yet, which makes InfoIsShort return
        // true.
        LastApiSeq = -1;
        LastTcpSeq = -1;
    }

    /// <summary>
    /// ステージ情報をセット
    /// </summary>
    /// <param name="json"></param>
    public void SetStageInfo(JSONObject json)
    {
        if (json == null) return;

        // Array order: owner guild, challenger guild, challenge finish time, defense deck id; a
        // missing deck id becomes -1.
        OwnGuildId = (json.Count > 0) ? json[0].GetInt() : 0;
        ChallengeGuildId = (json.Count > 1) ? json[1].GetInt() : 0;
        ChallengeFinishTime = (json.Count > 2) ? json[2].GetInt() : 0;
        DefenseDeckId = (json.Count > 3) ? json[3].GetInt() : -1;

        // Reports this stage's deck id to the deck manager after every ownership update, including
        // -1.
        GuildWarManager.Deck.UpdateMonsterDeckUsed(StageId, DefenseDeckId);
    }

    /// <summary>
    /// 静的なステージ情報をセット
    /// </summary>
    public void AddStageStaticInfo(JSONObject json)
    {
        if (json == null) return;

        // Unlike the positional arrays, this data is a keyed object, and every field has its own
        // default.
        PuzzleBoardForm = json.GetString("puzzleBoardForm", string.Empty);
        NeedStamina = json.GetInt("stamina", 0);
        RevisionAttribute = json.GetInt("revisionAttribute", 0);
        RevisionAttributeVal = json.GetString("revisionAttributeVal", string.Empty);
        RevisionTribe = json.GetInt("revisionTribe", 0);
        RevisionTribeVal = json.GetString("revisionTribeVal", string.Empty);
        DefenseDeckMax = json.GetInt("defenseDeckMax", 0);
    }

    /// <summary>
    /// ステージ情報リロード用にステージ情報をセット
    /// </summary>
    /// <param name="json"></param>
    public void AddStageInfo(JSONObject json)
    {
        if (json == null) return;

        // A missing "sq" gives 0, which is no longer negative, so InfoIsShort then compares it
        // against the push sequence.
        LastApiSeq = json.GetInt("sq", 0);
        JSONObject jsonSingle = json.GetJSONObject("st");
        SetStageInfo(jsonSingle);
        // When the field is absent, any previous challenger is cleared.
        if (json.HasField("challengeUser")) ChallengeUser = CreateRankingData(json.GetJSONObject("challengeUser"));
        else ChallengeUser = null;
        IsReload = false;
    }

    /// <summary>
    /// 防衛デッキリストをセット
    /// </summary>
    /// <param name="json"></param>
    public void AddDefenseDeckList(JSONObject json)
    {
        if (json == null) return;

        DefenseDeckList = CreateRankingDataList(json);
    }

    /// <summary>
    /// 防衛デッキリストのセット
    /// </summary>
    List<RankingData> CreateRankingDataList(JSONObject json)
    {
        List<RankingData> listData = new List<RankingData>();

        // A null, empty or non-array input returns an empty list rather than null.
        if (json == null || json.IsEmpty || !json.IsArray) return listData;

        foreach (JSONObject jsonM in json.list)
        {
            listData.Add(CreateRankingData(jsonM));
        }

        return listData;
    }

    /// <summary>
    /// UserInfo、RankingUserInfo等を作成するのに必要なJSONをセット
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    RankingData CreateRankingData(JSONObject json)
    {
        if (json == null) return null;

        // Positional layout: user info, then the monster list, then the pair of extra int arrays.
        JSONObject jsonUserInfo = (json.Count > 0) ? json[0] : null;
        JSONObject jsonMonsterInfo = (json.Count > 1) ? json[1] : null;
        JSONObject jsonBotties = (json.Count > 2) ? json[2] : null;

        // ユーザー基本情報
        int points = 0;
        string name = string.Empty;

        // モンスター情報まとめ
        List<int> listMonsterID = new List<int>();
        List<RankingUserMonsterDetail> listMonster = new List<RankingUserMonsterDetail>();

        // ボッチーズ情報まとめ
        int[] botties1 = new int[0];
        int[] botties2 = new int[0];

        // 基本ユーザー情報
        if (jsonUserInfo != null && jsonUserInfo.IsArray)
        {
            points = (jsonUserInfo.Count > 0) ? jsonUserInfo[0].GetInt() : 0;
            name = (jsonUserInfo.Count > 1) ? jsonUserInfo[1].GetString() : string.Empty;
        }

        // モンスター情報をまとめる
        if (jsonMonsterInfo != null && jsonMonsterInfo.IsArray)
        {
            foreach (JSONObject jsonM in jsonMonsterInfo.list)
            {
                // Empty entries are skipped in both lists, so listMonsterID and listMonster stay
                // parallel.
                if (jsonM == null || jsonM.IsEmpty) continue;
                // JSON解析
                int monsterUID = (jsonM.Count > 0) ? jsonM[0].GetInt() : 0;
                int friendSlotID = (jsonM.Count > 1) ? jsonM[1].GetInt() : 0;
                int lvUp = (jsonM.Count > 2) ? jsonM[2].GetInt() : 0;
                // The flags arrive as ints, and any value above 0 means true.
                bool isFriendMonster = (jsonM.Count > 3) ? jsonM[3].GetInt() > 0 : false;
                bool isAwakePeaked = (jsonM.Count > 4) ? jsonM[4].GetInt() > 0 : false;
                 int[] evolutionIDArr = (jsonM.Count > 5) ? jsonM[5].GetIntArray() : null;
                 int extraSkillLevel = (jsonM.Count > 6) ? jsonM[6].GetInt() : 0;

                // モンスター情報まとめ
                listMonsterID.Add(monsterUID);
                listMonster.Add(new RankingUserMonsterDetail(monsterUID, friendSlotID, lvUp, isFriendMonster, isAwakePeaked, extraSkillLevel, evolutionIDArr));
            }
        }

        // ボッチーズ情報をまとめる
        if (jsonBotties != null && !jsonBotties.IsEmpty && jsonBotties.IsArray && jsonBotties.Count > 1)
        {
            // JSON解析
            botties1 = jsonBotties[0].GetIntArray();
            botties2 = jsonBotties[1].GetIntArray();
        }

        // Only the points, monster ids, name, monster details and the two arrays come from the
        // JSON; every other argument is fixed at 0, empty or null.
        return new RankingData(
            0,
            points,
            0,
            0,
            0,
            0,
            listMonsterID.ToArray(),
            name,
            string.Empty,
            listMonster,
            null,
            0,
            botties1,
            botties2
            );
    }

    /// <summary>
    /// ステージ情報のアップデート
    /// </summary>
    /// <param name="json"></param>
    public void UpdateStageInfo(int sequenceId, JSONObject json)
    {
        if (json == null) return;

        // The push sequence is recorded whatever its order relative to the API sequence;
        // InfoIsShort does the comparison.
        LastTcpSeq = sequenceId;
        OwnGuildId = (json.Count > 0) ? json[0].GetInt() : 0;
        ChallengeGuildId = (json.Count > 1) ? json[1].GetInt() : 0;
        ChallengeFinishTime = (json.Count > 2) ? json[2].GetInt() : 0;

        // 防衛をしていて、自分以外が占領した場合は撤退する
        if (OwnGuildId != MyGuildId) DefenseDeckId = -1;
        // 挑戦者がいない時は、シュミレーションを見るデータを破棄
        if (ChallengeGuildId == 0) ChallengeUser = null;

        // Reports the deck id, which may have just been reset to -1, to the deck manager.
        GuildWarManager.Deck.UpdateMonsterDeckUsed(StageId, DefenseDeckId);
    }

    /// <summary>
    /// 攻略完了
    /// </summary>
    public void UpdateFinish()
    {
        // Clears the challenger and the timer but keeps the owner and ChallengeUser.
        this.ChallengeGuildId = 0;
        this.ChallengeFinishTime = 0;
    }

    public string RevisionAttributeText
    {
        get
        {
            if (RevisionAttribute == 0) return UIManager.LocalizeKey("GUILD_WAR_BONUS_NONE", "なし");

            string str = MonsterManager.GetAttributeName(RevisionAttribute);
            // The same value fills both the ATK and HP slots. For example, a name X with the value
            // "10" and the default format give "X(ATK+10 HP+10)".
            if (!string.IsNullOrEmpty(RevisionAttributeVal)) str = string.Format(UIManager.LocalizeKey("GUILD_WAR_STAGE_REVISION_FORMAT", "{0}(ATK+{1} HP+{2})"), str, RevisionAttributeVal,RevisionAttributeVal);
            return str;
        }
    }

    public string RevisionTribeText
    {
        get
        {
            if (RevisionTribe == 0) return UIManager.LocalizeKey("GUILD_WAR_BONUS_NONE", "なし");

            string str = MonsterManager.GetTribeName(RevisionTribe);
            if(!string.IsNullOrEmpty(RevisionTribeVal)) str = string.Format(UIManager.LocalizeKey("GUILD_WAR_STAGE_REVISION_FORMAT", "{0}(ATK+{1} HP+{2})"), str, RevisionTribeVal, RevisionTribeVal);
            return str;
        }
    }

    public string StagePointText
    {
        get
        {
            // "#,0" groups thousands, so 12345 becomes "12,345pt" with a comma-separated culture.
            return string.Format(UIManager.LocalizeKey("GUILD_WAR_STAGE_POINT_FORMAT", "{0:#,0}pt"), Point);
        }
    }

    public string StageOwnBonusText
    {
        get
        {
            // Negative bonuses get past this check but add no line, which yields an empty string.
            if (AttackBonus == 0 && HpBonus == 0) return UIManager.LocalizeKey("GUILD_WAR_BONUS_NONE", "なし");

            List<string> listStr = new List<string>();
            if (AttackBonus > 0) listStr.Add(string.Format(UIManager.LocalizeKey("GUILD_WAR_STAGE_BONUS_FORMAT_ATK", "ATK+{0:n0}"), AttackBonus));
            if (HpBonus > 0) listStr.Add(string.Format(UIManager.LocalizeKey("GUILD_WAR_STAGE_BONUS_FORMAT_HP", "HP+{0:n0}"), HpBonus));

            // For example, AttackBonus 500 and HpBonus 0 give the single line "ATK+500".
            return string.Join("\n", listStr.ToArray());
        }
    }

    public void SetChallengerFlagTexture(UITexture texture)
    {
        if (texture == null) return;

        Debug.LogWarning("SetChallengerFlagTexture color=" + ChallengeGuildFlagColor);
        // The texture name ends with the numeric value of the flag color.
        AssetManager.GuildWar.SetTexture(texture, string.Format("Guild_War_flag_{0}", (int)ChallengeGuildFlagColor));
    }
}
