/*
 * Reads one entry of a mission's dList: a stage id, a monster id, and a clear flag that is true
 * for any cFlg value above 0.
 */
using UnityEngine;

/**
 * @file    MissionDecent.cs
 * @brief   ミッションデセントデータクラス
 */
public class MissionDecent
{
  /**
   * コンストラクタ
   */
  public MissionDecent(JSONObject json)
  {   
		StageId   = json.GetInt("sId");
		ClearFlg  = json.GetInt("cFlg") > 0 ? true : false;
		MonsterId = json.GetInt("mId");
  }

	/** ステージID */
	public int StageId      { get; private set; }
	/** クリアフラグ */
	public bool ClearFlg    { get; private set; }
	/** モンスターID */
	public int MonsterId    { get; private set; }
}
