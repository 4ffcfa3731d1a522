/*
 * Plain data holder for a stage result screen: names, drops, mana, experience, boosts, party
 * member arrays and the playing users.
 */
using System.Collections.Generic;

/// <summary>
/// ステージリザルトウィンドウ用の構造体
/// StageResultWindowDataを持つので、やることがほとんど同じなのですが、
/// 今は一時対応ということで、こちらを利用.
/// </summary>
public class StageResultInfoForUI
{
	public List<userMonsterData> rentalMonsterList
	{
		get;
		set;
	}

    /// <summary>
    /// Both boosts start at 1 rather than 0.
    /// </summary>
    public int campaignBoost = 1;

    public int totalExpBoost = 1;
    
    public int stageID;
    
    public int droppedMaterialId;
    
    public int[] droppedMonsterNumList;
    
    public int totalMana;
    
    public string stageName;
    
    public string worldName;
    
    public int awakenMonsterId;
    
    public int awakenAbilityId;
    
    public int ExAbilityUnlockMonsterId;
    
    public int ExAbilityUnlockAbilityId;
    
    public int[] memberMonsterGainedNetExp;
    
    public int[] memberMonsterId;// 味方モンスターパーティにいる、キャラクターマスターID
    
    public int[] memberMonsterCurrentLv;// 味方モンスターパーティにいる、キャラクターの現在レベル
    
    public int[] memberMonsterCurrentExp;// 味方モンスターパーティにいる、キャラクターの現在経験値
    
    public int[] memberMonsterExpForNextLevel;// 味方モンスターパーティにいる、キャラクターの次Lvまでに必要な経験値
    
    public int gainedExp;
    
    public bool isBorgCampaign;
    
	public bool isExpCampaign;

    public int elementalCardBoost;

    /// <summary>プレイ中のユーザーの情報 ギルドクエストおよびバラエティクエストを参照.</summary>
    public List<DungeonResultData.UserData> playUserList = new List<DungeonResultData.UserData>();
    
    /// <summary>
    /// True only when both the ability and monster ids are positive; zero means none.
    /// </summary>
    public bool IsEnableAwaken
    {
        get{ return awakenAbilityId>0 && awakenMonsterId>0; }
    }
    
    /// <summary>
    /// Same rule for the extra ability unlock ids.
    /// </summary>
    public bool IsEnableExtraEpisode
    {
        get{ return ExAbilityUnlockAbilityId>0 && ExAbilityUnlockMonsterId>0; }
    }
}
