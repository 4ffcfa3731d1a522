using UnityEngine;

/// <summary>
/// One layer of a single-path event; a flag counts as set only when its value equals exactly 1.
/// </summary>
public class WorldSingleEventLayerInfo
{
	public WorldSingleEventLayerInfo()
	{
		layerNumber = 0;
		worldStageId = 0;
		IsClear = false;
		NewFlg = false;
		title = string.Empty;
	}

	/// <summary>
	/// JSON解析用
	/// </summary>
	/// <param name="_json">Json.</param>
	public WorldSingleEventLayerInfo(JSONObject _json)
	{
		// A null JSON leaves every field at its default, and the title at null.
		if (_json != null)
		{
			layerNumber   = _json.GetInt(		"layerNumber",		0);
			worldStageId  = _json.GetInt(		"worldStageId",		0);
			IsClear		  = (_json.GetInt(		"isClearFlg",		0) == 1) ? true : false;
			NewFlg		  = (_json.GetInt(		"newFlg",			0) == 1) ? true : false;
			IsLocked		  = (_json.GetInt(		"lockedFlg",			0) == 1) ? true : false;
			title		  = _json.GetString(	"title",			string.Empty);
		}
	}



	private int layerNumber;
	
	/// <summary>
	/// レイヤー番号
	/// </summary>
	/// <value>The quest layer ID.</value>
	public int LayerNumber
    {
		get {
			return layerNumber;
		}
		set {
			layerNumber = value;
		}
	}
	
	private int worldStageId;

	/// <summary>
	/// ワールドダンジョンステージId
	/// </summary>
	public int WorldStageId
    {
		get {
			return worldStageId;
		}
		set {
			worldStageId = value;
		}
	}

	/// <summary>
	/// 新フラグ
	/// </summary>
	public bool NewFlg { get; set; }
	
	/// <summary>
	/// クリアフラグ
	/// </summary>
	public bool IsClear { get; set; }

	/// <summary>
	/// 未開放フラグ
	/// </summary>
	public bool IsLocked { get; set; }
	
	
	/// <summary>
	/// レイヤの名称
	/// </summary>
	private string title;

	/// <summary>
	/// レイヤの名称
	/// </summary>
	/// <value>The layer name.</value>
	public string Title
    {
		get {
			return title;
		}
		set {
			title = value;
		}
	}

	/// <summary>
	/// 南極イベントスタミナ無料判定
	/// </summary>
	/// <returns><c>true</c>, if staminafree was ised, <c>false</c> otherwise.</returns>
	public bool IsStaminaFree()
    {
		// Free only when this layer is new and the master data's first-play-free flag is on.
		if( (NewFlg == true) && (masterDataManager.Instance.singleEventFirstFreeFlg == true) )
        {
			return true;
		}
		
		return false;
	}

}
