/*
 * Holds one single event as the client sees it. The JSON constructor copies the event's fields,
 * builds the list of layers, fills the banner path and URL from the asset bundle block, and then
 * starts the banner download. Several getters are derived from the layers rather than stored:
 * WorldStageId follows the last unlocked layer, and NewFlg and IsClear also read the layers.
 * Validity is time based: the second count taken at construction is compared with RemainingSecond
 * on each IsValid read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class WorldSingleEventInfo
{
	public WorldSingleEventInfo()
	{
		worldSingleEventId 	= 0;
		openTime			= 0;
		closeTime			= string.Empty;
		informationId		= 0;
		remainingSecond		= 0;
		// Defaults to 1 here, while the JSON constructor falls back to 0 by writing the field
		// directly, which the Attribute setter would not accept.
		attribute			= 1;
		// -1 stands for no player level restriction, the same meaning the JSON constructor gives a
		// missing playableUserLevel.
		requiredRank		= -1;

		ActionFlag = false;
		
		bannerImagePath 	= string.Empty;
		accessUrl			= string.Empty;

		pushId				= 0;
		pushBaseSecond		= 0;
		pushMessage			= string.Empty;
		PushRecivedFlg		= false;

		creationTimeStamp	= this.GetNowTime();

		BannerDownloadFinished = false;
		// Runs with the empty path and URL set above.
		DownLoadBannerImage();
	}

	/// <summary>
	/// ワールド単イベント情報
	/// </summary>
	public WorldSingleEventInfo(JSONObject _json)
	{
		// Taken first, so the clock for IsValid starts before parsing and before the download
		// request.
		creationTimeStamp = this.GetNowTime();
		
		worldSingleEventId	= _json.GetInt(		"worldSingleEventId",	0);
		worldStageId		= _json.GetInt(		"worldStageId",			0);
		WorldPositionId		= _json.GetInt(		"worldPositionId",		0);

		OpenTime			= _json.GetInt(		"openTime",				0);
		CloseTime			= _json.GetString(	"closeTime",			string.Empty);
		RemainingSecond		= _json.GetInt(		"remainingSecond",		0);
		InformationId		= _json.GetInt(		"informationId",		0);
		
		// Written to the field, not through Attribute, so a missing key keeps 0 instead of being
		// rejected by the setter.
		attribute			= _json.GetInt(		"attribute",			0);
		// Only the value 1 counts as set; 0, 2 or a missing key all give false.
		ActionFlag			= (_json.GetInt(	"actionFlg",			0)	== 1) ? true : false;
		PushRecivedFlg		= (_json.GetInt(	"pushRecivedFlg",		0)	== 1) ? true : false;
		pushId				= _json.GetInt(		"pushId",				0);
		pushBaseSecond		= _json.GetInt(		"basePushSecond",		0);
		// A missing pushMessage falls back to the localized PUSH_MESSAGE_TEXT string rather than
		// an empty one.
		pushMessage			= _json.GetString(	"pushMessage",			UIManager.LocalizeKey( "PUSH_MESSAGE_TEXT" ) );

		//パーティレベル制限	: playableUserLevel	が存在する場合はそれをプレイ可能条件としてサンタで定義
		//											: 存在しない場合 -1 を設定してプレイ制限無しとする
		requiredRank		= _json.GetInt(		"playableUserLevel",		-1);

		JSONObject _infoArrayJson = _json.GetJSONObject("layerInfo");
		// Layers are read only when layerInfo is present, is not JSON null and passes the
		// IsProperArray check for worldStageId; otherwise the list stays empty. They are added in
		// JSON order, which WorldStageId depends on.
		if (_infoArrayJson != null && !_infoArrayJson.IsNull && _infoArrayJson.IsProperArray("worldStageId"))
		{
			for(int i = 0; i < _infoArrayJson.Count; i++)
			{
				AddLayer(new WorldSingleEventLayerInfo(_infoArrayJson[i]));
			}
		}
		
		// Must come after the layers are added, because WorldStageId, used to format both strings,
		// is taken from the last unlocked layer.
		JSONObject _assetbundle = _json.GetJSONObject("assetbundle");
		if (_assetbundle != null && !_assetbundle.IsNull)
		{
			BannerImagePath	= _assetbundle.GetString("assetbundlePath", string.Empty);
			BannerImagePath	= UIUtil.Format(BannerImagePath, WorldStageId);							//ファイル末尾にworldStageIdを追記する
			AccessURL		= _assetbundle.GetString("accessPath", 		string.Empty);				
			AccessURL		= UIUtil.Format(AccessURL, WorldStageId);								//ファイル末尾にworldStageIdを追記する
		}

		// Cleared before the request; the download callback sets it back to true.
		BannerDownloadFinished = false;
		DownLoadBannerImage();		
	}
	

	
	/// <summary>
	/// レイヤーのListを取得
	/// </summary>
	/// <value>The layer info.</value>
	public List<WorldSingleEventLayerInfo> LayerInfo
    {
		get {
			return layerInfo;
		}
	}
	
	/// <summary>
	/// WorldSingleEventLayerInfoのAdd 
	/// </summary>
	/// <param name="layer">Layer.</param>
	public void AddLayer( WorldSingleEventLayerInfo layer )
	{
		// Appends in call order with no duplicate check; that order decides which unlocked layer
		// WorldStageId reports.
		layerInfo.Add(layer); 
	}

	
	
	/* フィールド */

	/// <summary>
	/// ワールド単イベントId
	/// </summary>
	private int worldSingleEventId;

	/// <summary>
	/// ステージId//解禁されている中で最後のステージ
	/// </summary>
	private int worldStageId;
	
	/// <summary>
	/// オープン時間
	/// </summary>
	private int openTime;
	
	/// <summary>
	/// クローズ時間
	/// </summary>
	private string closeTime;

	/// <summary>
	/// イベント_残り秒数
	/// </summary>
	private int remainingSecond;

	/// <summary>
	/// うち、最新を保持するレイヤーリスト
	/// </summary>
	private List<WorldSingleEventLayerInfo> layerInfo = new List<WorldSingleEventLayerInfo>();

	/// <summary>
	/// お知らせID
	/// </summary>
	private int informationId;
	
	/// <summary>
	/// 属性ID
	/// </summary>
	private int attribute;

	/// <summary>
	/// バナー画像
	/// </summary>
	private string bannerImagePath;
	
	/// <summary>
	/// アクセスURL
	/// </summary>
	private string accessUrl;
	
	/// <summary>
	/// プッシュID
	/// </summary>
	private int pushId;
	
	/// <summary>
	/// プッシュ時間
	/// </summary>
	private int pushBaseSecond;
	
	/// <summary>
	/// プッシュメッセージ
	/// </summary>
	private string pushMessage;
	
	/// <summary>
	/// JSONデータの生成された時点 UNIXTIME
	/// </summary>
	private int creationTimeStamp;

	/// <summary>
	/// プレイ可能プレイヤーレベル
	/// </summary>
	private int requiredRank;

/* プロパティ */
	/// <summary>
	/// ワールド単イベントId
	/// </summary>
	public int WorldSingleEventId
    {
		get {
			return worldSingleEventId;
		}
		set {
			worldSingleEventId = value;
		}
	}
	
	/// <summary>
	/// ワールドステージId：　最後にオープンしているレイヤーのID
	/// </summary>
	public int WorldStageId
    {
		get {
			// Walks every layer and stores the stage ID of the last one that is not locked; with
			// no unlocked layer the previously stored value is returned. Example: layers 101 open,
			// 102 open, 103 locked give 102.
			foreach (WorldSingleEventLayerInfo layer in layerInfo) {
				if (!layer.IsLocked) { worldStageId = layer.WorldStageId; }
			}
			return worldStageId;
		}
	}
	
	/// <summary>
	/// ワールドポジションID
	/// </summary>
	public int WorldPositionId { get; set; }

	/// <summary>
	/// オープン時間
	/// </summary>
	public int OpenTime
    {
		get {
			return openTime;
		}
		set {
			openTime = value;
		}
	}
	
	/// <summary>
	/// クローズ時間
	/// </summary>
	public string CloseTime
    {
		get {
			return closeTime;
		}
		set {
			closeTime = value;
		}
	}
	
	/// <summary>
	/// イベント_残り秒数
	/// </summary>
	public int RemainingSecond
    {
		get {
			return remainingSecond;
		}
		set {
			remainingSecond = value;
		}
	}
	
	/// <summary>
	/// 新フラグ
	/// </summary>
	public bool NewFlg
    {
		get {
			// Returns the new flag of the first layer whose stage ID equals the current
			// WorldStageId; no match, or no layers, gives false.
			foreach (WorldSingleEventLayerInfo layer in layerInfo) {
				// layerInfoからstageIdを比較し、合致したlayerのNewFlgを返す
				if (layer.WorldStageId == WorldStageId){
					return layer.NewFlg;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// お知らせID
	/// </summary>
	public int InformationId
	{
		get{
			return informationId;
		}
		set {
			informationId = value;
		}
	}

	/// <summary>
	/// 属性ID
	/// </summary>
	public int Attribute
	{
		get{
			return attribute;
		}
		set {
			// Values of 0 or below are ignored and the old attribute is kept.
			if ( value > 0 )
			{
				attribute = value;
			}
		}
	}

	/// <summary>
	/// クリアフラグを返す
	/// </summary>
	public bool IsClear
	{
		get{
			// True only when every layer is cleared; an empty layer list also counts as cleared.
			foreach (WorldSingleEventLayerInfo layer in layerInfo) {
				if (!layer.IsClear) { return false; }
			}
			
			return true;
		}
	}
	
	/// <summary>
	/// アクションフラグ
	/// </summary>
	public bool ActionFlag { get; set; }
	
	/// <summary>
	/// プッシュ受取フラグ
	/// </summary>
	public bool PushRecivedFlg { get; set; }

	/// <summary>
	/// バナー画像
	/// </summary>
	public string BannerImagePath
	{
		get {
			return bannerImagePath;
		}
		set {
			bannerImagePath = value;
		}
	}
	
	/// <summary>
	/// アクセスURL
	/// </summary>
	public string AccessURL
	{
		get {
			return accessUrl;
		}
		set {
			accessUrl = value;
		}
	}
	
	/// <summary>
	/// プッシュID
	/// </summary>
	public int PushId
	{
		get {
			return pushId;
		}
		set
		{
			pushId = value;
		}
	}
	
	/// <summary>
	/// プッシュ時間
	/// </summary>
	public int PushBaseSecond
	{
		get {
			return pushBaseSecond;
		}
		set {
			pushBaseSecond = value;
		}
	}
	
	/// <summary>
	/// プッシュメッセージ
	/// </summary>
	public string PushMessage
	{
		get {
			return pushMessage;
		}
		set {
			pushMessage = value;
		}
	}
	
	/// <summary>
	/// プレイ可能プレイヤーレベル
	/// </summary>
	public int RequiredRank
    {
		get {
			return requiredRank;
		}
		set {
			requiredRank = value;
		}
	}

	/// <summary>
	/// 生成した（取得した）データが有効か判定
	/// </summary>
	public bool IsValid
    {
		get
        {
			int _uniTime = this.GetNowTime();
			
			int _tmpTime = _uniTime - creationTimeStamp;
			// Valid while fewer seconds have passed since construction than the server said
			// remain. Example: with RemainingSecond 600, a read 599 seconds later gives true and
			// one at 600 seconds gives false; RemainingSecond 0 is false from the start unless the
			// clock moves back.
			if (_tmpTime < RemainingSecond) //JSONで取得した残り秒数となるまで　
			{
				return true;
			}
			return false;
		}
	}
	
	
	
	public void DownLoadBannerImage()
	{
		BannerDownloadFinished = false;
		// The save ID is the banner's file name without extension plus the stage ID; for example,
		// a path ending in banner.png with stage 12 gives banner12.
		string _saveId = System.IO.Path.GetFileNameWithoutExtension(BannerImagePath)
			+ WorldStageId;

		DownloadManager.Instance.StartDownloadRawImage(BannerImagePath, AccessURL, _saveId, () => {
			
			BannerDownloadFinished = true;
		});
	}

	
	public bool BannerDownloadFinished	{ get; set; }
	
	/// <summary>
	/// Whole seconds from 1970-01-01 to the local current time, truncated to int. It is used both
	/// for the creation stamp and for IsValid, so only the difference between two readings matters.
	/// </summary>
	private int GetNowTime()
	{
		TimeSpan ts = (DateTime.Now - new DateTime (1970, 1, 1));
		return (int)ts.TotalSeconds;
	}
}
