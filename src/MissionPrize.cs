/*
 * Reads one reward entry from a mission's pList and keeps a reference to the owning Mission.
 * Through that reference it exposes the mission's id, event type and guild flag, and builds a
 * result message from the mission's description.
 */
using UnityEngine;

/**
 * @file    MissionPrize.cs
 * @brief   ミッション報酬データクラス
 */
public class MissionPrize
{
  /**
   * コンストラクタ
   */
  public MissionPrize(JSONObject json, Mission mission)
  {   
      PrizeCategory   = json.GetInt("pCat");
      PrizeValue      = json.GetInt("pVal");   
      PrizeNum        = json.GetInt("pNum");
      PrizeExtraValue = json.GetInt("pExVal");
      // Mission.IsContainSelectablePrize checks this field for the Select value.
      NoticeViewType  = (MissionNoticeViewType)json.GetInt("nVType");
      MissionData     = mission;
  }
    
	/** 報酬カテゴリーID */
	public int PrizeCategory { get; private set; }
	/** 報酬情報 */
	public int PrizeValue    { get; private set; }
	/** 報酬数 */
	public int PrizeNum      { get; private set; }
	/** 報酬値追加情報 */
	public int PrizeExtraValue { get; private set; }
  /** 報酬メッセージ表示タイプ */
  public MissionNoticeViewType NoticeViewType { get; private set; }

  /** ミッション情報 */
  private Mission MissionData { get; set; }
  /** ミッションID */
  public int      MissionId { get { return MissionData.MissionId; } }
  /** イベントタイプ */
  public EventData.EVENT_TYPE EventType { get { return MissionData.EventType; } }
  /** ギルドミッション有無 */
  public bool IsGuildMission { get { return MissionData.IsGuildMission; } }

  /** 結果メッセージ */
  public string ResultMessage { 
    get {
        // Rebuilt on every read by formatting the localized MISSION_RESULT_LISTPART_DESCRIPTION
        // text with the owning mission's description.
        return UIUtil.Format(UIManager.LocalizeKey("MISSION_RESULT_LISTPART_DESCRIPTION"), MissionData.Description);
    }
  }
}
