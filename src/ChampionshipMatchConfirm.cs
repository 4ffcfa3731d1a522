/*
 * Parses one match result reply into read-only properties and turns its reward parts into
 * AssetData lists for display. The constructor reads each field once. Optional fields are read
 * only when their key is present; otherwise the property keeps its default: null for the nullable
 * enums and lists, 0 or false for the rest. GetRewardAssetData combines regular rewards with login
 * rewards that are not boxes. GetArtifactRewardData combines artifacts from the general and stamp
 * extra rewards. Both return new lists, empty when there is nothing to show.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// チャンピオンシップマッチ結果情報クラス.
/// </summary>
public class ChampionshipMatchConfirm
{
    /// <summary>
    /// マッチ結果.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Values 1 to 5 are meant to be compared with GameResultType, which is kept as an int.
        /// </summary>
        RESULT_TYPE_WIN = 1,	                //占領ミッション成功.
        RESULT_TYPE_END = 2,	                //時間切れによる試合中断.
        RESULT_TYPE_FAILED = 3, 				//他占領ミッション失敗.
        RESULT_TYPE_WIN_SECOND = 4, 			//占領ミッション2回目以降.
        RESULT_TYPE_THROUGH = 5, 				//不戦敗.
    }

    /// <summary>
    /// 予選・準決勝初回勝利報酬確認ポップアップ表示
    /// </summary>
    public enum HelpPopupType
    {
        /// <summary>
        /// First-win types are 1 and 2 and lose types are 11 and 12. Any other number is still cast
        /// and stored, just without a name.
        /// </summary>
        QualifyingFirstWin = 1, // 予選初回勝利.
        SemifinalFirstWin, // 準決勝初回勝利.
        QualifyingLose = 11, // 予選敗北.
        SemifinalLose, // 準決勝敗北.
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public ChampionshipMatchConfirm(JSONObject json)
    {
        // 報酬情報.
        var rewordListJson = json.GetJSONObject("rewardList");
        // A missing rewardList leaves RewardData null, and GetRewardAssetData then returns an
        // empty list.
        RewardData = rewordListJson != null ? new ChampionshipRewardData(rewordListJson) : null;
        
        if (json.HasField("resultType"))
        {
            GameResultType = json.GetInt("resultType", 0);
        }

        if (json.HasField("resultText"))
        {
            GameResultText = json.GetString("resultText", string.Empty);
        }

        if (json.HasField("resultShowRankFlg"))
        {
            ShowRanking = json.GetInt("resultShowRankFlg", 0) > 0;
        }

        if (json.HasField("helpPopUpType"))
        {
            // Nullable, so a missing key (null) stays distinct from any value the server sends,
            // including 0.
            PopupType = (HelpPopupType)json.GetInt("helpPopUpType", 0);
        }

        if (json.HasField("updateSeedRoundType"))
        {
            UpdateSeedRoundType = (PvPInfomation.RoundType)json.GetInt("updateSeedRoundType",0);
        }

        if (json.HasField("knockDownMonsters"))
        {
            KnockDownMonsterIDArray = json.GetIntArray("knockDownMonsters");
        }

        // Only exactly 1 counts as true; 2 or a missing key give false.
        IsGetStamp = json.GetInt("isStamp", 0) == 1;

        if (json.HasField("loginReward"))
        {
            JSONObject jsonLoginRewardList = json.GetJSONObject("loginReward");
            // Built only when loginReward is an array; each element's position becomes its reward
            // ID.
            if (jsonLoginRewardList != null && jsonLoginRewardList.IsArray)
            {
                LoginRewardList = new List<ChampionshipCalendarStampRewardItem>();
                for (int i = 0; i < jsonLoginRewardList.Count; ++i)
                {
                    var jsonItem = new ChampionshipCalendarStampRewardItem(i,jsonLoginRewardList[i]);
                    if (jsonItem != null)
                    {
                        LoginRewardList.Add(jsonItem);
                    }
                }
            }

        }

        if(json.HasField("loginGachaResult"))
        {
            // The stamp gacha result is parsed on its own, apart from the general extra reward
            // below.
            ExtraRewardForStamp = ExtraRewardOverall.CreateExtraRewardsByJson(json.GetJSONObject("loginGachaResult"));
        }

        // These counts default to 0 when their key is absent.
        ToOpenBoxNum = json.GetInt("openBoxNum", 0);
        AlreadyMonsterNum = json.GetInt("alreadyNum", 0);
        AddBoxNum = json.GetInt("addBoxNum", 0);
        GetArtifactNum = json.GetInt("getArtifactNum", 0);
        AddArtifactNumByClassUp = json.GetInt("addArtifactClassUp", 0);
        NextOpenTime = json.GetInt("nextOpenUxTime", 0);
        // The general extra reward is built from the top-level reply itself, not from a
        // sub-object.
        ExtraReward = ExtraRewardOverall.CreateExtraRewardsByJson(json);

        // TreasureHuntの報酬情報.
        var treasureData = json.GetJSONObject("extPrizeArtifacts2");
        // Parsed the same way as rewardList, but from "extPrizeArtifacts2"; null when absent.
        TW_TreastureData = treasureData != null ? new ChampionshipRewardData(treasureData) : null;

        // TW報酬リストの取得.
        if (json.HasField("battleUserList")){
            var jsonBattleUserList = json.GetJSONObject("battleUserList");
            // Built only when battleUserList is an array; otherwise ResultBattleUserList stays
            // null.
            if (jsonBattleUserList != null && jsonBattleUserList.IsArray)
            {
                ResultBattleUserList = new List< ChampionshipResultBattleUser>();
                for (int i = 0; i < jsonBattleUserList.Count; ++i)
                {
                    ChampionshipResultBattleUser cResultUser = new ChampionshipResultBattleUser(jsonBattleUserList[i]);
                    if (cResultUser != null){
                        ResultBattleUserList.Add(cResultUser);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 試合の結果タイプ.
    /// ResultType参照.
    /// </summary>
    public int GameResultType { get; private set; }

    /// <summary>
    /// 文字列で返却された試合の結果.
    /// 勝利、敗北、不戦敗、棄権で表示される.
    /// </summary>
    public string GameResultText { get; private set; }

    /// <summary>
    /// チャンピオンシップSeedエリアを表示するかどうかのフラグ.
    /// </summary>
    public bool ShowRanking { get; private set; }

    /// <summary>
    /// おめでとうポップアップの種類.
    /// HelpPopupTypeを参照.
    /// </summary>
    public HelpPopupType? PopupType { get; private set; }

    /// <summary>
    /// シードランキングを更新するかどうか.
    /// 0:更新無し, 1:予選,2:本戦.
    /// </summary>
    public PvPInfomation.RoundType? UpdateSeedRoundType { get; private set; }

    /// <summary>
    /// KillDownになったモンスターIDのリスト.
    /// </summary>
    public int[] KnockDownMonsterIDArray { get; private set; }

    /// <summary>
    /// 通常試合報酬リスト.
    /// </summary>
    public ChampionshipRewardData RewardData { get; private set; }

    /// <summary>
    /// TWの報酬リスト.
    /// </summary>
    public ChampionshipRewardData TW_TreastureData { get; private set; }

    /// <summary>
    /// 開けるレアリティ.
    /// 0:開けない、1:普通、2:レア、3:S固定.
    /// </summary>
    public int ToOpenBoxNum{ get; private set; }

    /// <summary>
    /// 既に所有しているモンスター.
    /// </summary>
    public int AlreadyMonsterNum { get; private set; }

    /// <summary>
    /// 追加で手に入るレアリティ.
    /// </summary>
    public int AddBoxNum { get; private set; }

    /// <summary>
    /// 合体で手に入る封印石の数.
    /// </summary>
    public int GetArtifactNum { get; private set; }

    /// <summary>
    /// クラスアップで手に入る封印石の数.
    /// </summary>
    public int AddArtifactNumByClassUp { get; private set; }

    /// <summary>
    /// 次に開けれるまでの時間.
    /// </summary>
    public int NextOpenTime { get; private set; }

    /// <summary>
    /// アイテムイベントの報酬.
    /// </summary>
    public ExtraRewardOverall ExtraReward { get; private set; }

    /// <summary>
    /// スタンプを取得できるかどうか.
    /// 1：取得できる 0：取得できない.
    /// </summary>
    public bool IsGetStamp { get; private set; }

    /// <summary>
    /// スタンプイベントの報酬.
    /// </summary>
    public List<ChampionshipCalendarStampRewardItem> LoginRewardList { get; private set; }

    /// <summary>
    /// スタンプイベントの宝箱報酬.
    /// </summary>
    public ExtraRewardOverall ExtraRewardForStamp { get; private set; }

    /// <summary>
    /// TW報酬リスト
    /// </summary>
    public List<ChampionshipResultBattleUser> ResultBattleUserList { get; private set; }

    #region AssetData List
    /// <summary>
    /// 報酬アイテムを一括でAssetDataのリストで返却する.
    /// </summary>
    /// <returns>報酬アイテムリスト.</returns>
    public List<AssetData> GetRewardAssetData()
    {
        List<AssetData> assets = new List<AssetData>();

        // With no regular rewards the method returns at once, so login rewards are not added in
        // that case either.
        if (RewardData == null || RewardData.RewardList == null) return assets;

        // Description order of precedence: the shared localized text comes first; if that is
        // empty, each reward uses its own RewardText; if both are empty, the asset keeps no
        // description.
        string listDisc = UIManager.LocalizeKey("CHAMPIONSHIP_REWARD_LIST_DISC", string.Empty);

        for (int i = 0; i < RewardData.RewardList.Count; ++i)
        {
            ChampionshipRewardItem reward = RewardData.RewardList[i];
            var item = new AssetData((AssetData.CATEGORY)reward.AssetCategoryId, reward.AssetValue, reward.AssetNum);

            string desc = listDisc;
            if(string.IsNullOrEmpty(desc)){
                desc = reward.RewardText;
            }

            if(!string.IsNullOrEmpty(desc))
            {
                item.Description = desc;
            }

            assets.Add(item);
        }

        //ログインボーナスの報酬（スタンプ関係のもの)を取得チャンピオンシップ昇格者の場合は宝箱を除く
        if (LoginRewardList != null && LoginRewardList.Count > 0)
        {
            for (int i = 0; i < LoginRewardList.Count; i++)
            {
                bool isTreasure = false;
                // Login rewards whose item master data is of box type are left out; every other
                // login reward gets the login reward description.
                if(LoginRewardList[i].AssetCategoryId == (int)AssetData.CATEGORY.ITEM)
                {
                    ItemTable.ItemData data = MasterDataAssets.GetItemData(LoginRewardList[i].AssetValue);
                    if(data.Type == (int)ItemTable.eType.BOXITEM)isTreasure = true;
                }
                if (!isTreasure)
                {
                    var item = new AssetData((AssetData.CATEGORY)LoginRewardList[i].AssetCategoryId, LoginRewardList[i].AssetValue, LoginRewardList[i].AssetNum);
                    item.Description = UIManager.LocalizeKey("CHAMPIONSHIP_LOGIN_REWARD_LIST_DISC", null);
                    assets.Add(item);
                }
            }
        }
        return assets;
    }

    /// <summary>
    /// 報酬のアーティファクトだけを抽出してAssetDataのリストで返却.
    /// </summary>
    /// <returns></returns>
    public List<AssetData> GetArtifactRewardData()
    {
        List<AssetData> assets = new List<AssetData>();
        // The result lists the general extra reward's artifacts first, then the stamp reward's
        // artifacts.
        if(ExtraReward == null && ExtraRewardForStamp == null){
            return assets;
        }

        if (ExtraReward != null)
        {
            assets.AddRange(ArtifactList_2_AssetList(ExtraReward.artifactList,
                "CHAMPIONSHIP_REWARD_DESC_LEAGUE_BOX"));
        }
        if (ExtraRewardForStamp != null)
        {
            assets.AddRange(ArtifactList_2_AssetList(ExtraRewardForStamp.artifactList,
                "CHAMPIONSHIP_REWARD_DESC_STAMP_ARTI_BOX"));
        }

        return assets;
    }

    List<AssetData> ArtifactList_2_AssetList(List<ExtraRewardArtifact> _artiList, string _descKey = "")
    {
        List<AssetData> assets = new List<AssetData>();
        if(_artiList == null || _artiList.Count == 0)return assets;
        for (int i = 0; i < _artiList.Count; i++)
        {
            // Each artifact becomes one asset with count 1, using its afterArtifactId.
            AssetData art = new AssetData(AssetData.CATEGORY.ARTIFACT,_artiList[i].afterArtifactId,1);
            // An empty key leaves the description unset.
            if(!string.IsNullOrEmpty(_descKey))
                art.Description = UIManager.LocalizeKey(_descKey,null);
            assets.Add(art);
        }
        return assets;
    }
    #endregion

    /// <summary>
    /// Shallow Copyを実行して結果を返却する.
    /// </summary>
    /// <returns>クラスのコピー.</returns>
    public ChampionshipMatchConfirm ShallowCopy()
    {
        // MemberwiseClone copies field references, so the copy shares RewardData, the lists and
        // the arrays with the original. A change to a list's contents through either object is
        // seen by both.
        return (ChampionshipMatchConfirm)this.MemberwiseClone();
    }
}
