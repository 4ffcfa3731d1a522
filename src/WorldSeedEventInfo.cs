using UnityEngine;
using System;

/// <summary>
/// One seed event as received from the server; validity is judged from the remaining seconds
/// counted from when this object was built, not from OpenTime or CloseTime.
/// </summary>
public class WorldSeedEventInfo
{
/* WorldSeedEventInfo.constructer */

	public WorldSeedEventInfo()
	{
		WorldSeedEventId = 0;
		WorldStageId = 0;
		Difficulity = 0;
		OpenTime = 0;
		CloseTime = string.Empty;
		NeedStamina = 0;
		Attributes = null;
		PushRecivedFlg = false;
		PushId = 0;

		//生成した（取得した）日時をUNIXTIMEを変換して保持
		TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1));
		// Casting TotalSeconds to int keeps whole seconds and fits until the year 2038.
		creationTimeStamp = (int)ts.TotalSeconds;
	}

/// <summary>
/// ワールド地下鉄イベント情報
/// </summary>
public WorldSeedEventInfo(JSONObject _json)
{
	// The id is read from the "worldDailyDungeonId" key even though the property is named for seed
	// events.
	WorldSeedEventId = _json.GetInt("worldDailyDungeonId", 0);
	WorldStageId = _json.GetInt("worldStageId", 0);
	WorldPositionId = _json.GetInt("worldPositionId", 0);
	Difficulity = _json.GetInt("difficulity", 0);
	OpenTime = _json.GetInt("openTime", 0);
	CloseTime = _json.GetString("closeTime", string.Empty);
	SubId = _json.GetInt("subId", 0);
	// Unlike the other fields, no default is passed here, so Attributes holds whatever GetIntArray
	// returns when the key is absent.
	Attributes = _json.GetIntArray("attribute");
	NeedStamina = _json.GetInt("needStamina", 0);
	RemainingSecond = _json.GetInt("remainingSecond", 0);    
	
	PushId = _json.GetInt("pushId", 0);
	PushBaseSecond = _json.GetInt("basePushSecond", 0);
	PushMessage = _json.GetString("pushMessage", string.Empty);
	// Any positive value counts as received, so 2 is treated the same as 1.
	PushRecivedFlg = _json.GetInt("pushRecivedFlg", 0) > 0; 
	//パーティレベル制限	: playableUserLevel	が存在する場合はそれをプレイ可能条件としてサンタで定義
	//											: 存在しない場合 -1 を設定してプレイ制限無しとする
	RequiredRank = _json.GetInt("playableUserLevel", -1);
	//生成した（取得した）日時をUNIXTIMEを変換して保持
	TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1));
	// The stamp is taken after parsing so that RemainingSecond and the stamp belong to the same
	// response.
	creationTimeStamp = (int)ts.TotalSeconds;
}
/* フィールド */

	/// <summary>
	/// ワールド地下鉄イベントId
	/// </summary>
	private int world_seed_event_id;

	/// <summary>
	/// ワールドステージId
	/// </summary>
	private int world_stage_id;

	/// <summary>
	/// 難易度ID
	/// </summary>
	private int difficulity;

	/// <summary>
	/// オープン時間
	/// </summary>
	private int open_time;

	/// <summary>
	/// クローズ時間
	/// </summary>
	private string close_time;

	/// <summary>
	/// 必要スタミナ
	/// </summary>
	private int need_stamina;

	/// <summary>
	/// 属性IDリスト
	/// </summary>
	private int[] attributes;

	/// <summary>
	/// イベント_残り秒数
	/// </summary>
	private int remaining_second;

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
	/// プッシュ受取フラグ
	/// </summary>
	private bool pushRecivedFlg;

	/// <summary>
	/// プレイ可能プレイヤーレベル
	/// </summary>
	private int requiredRank;

	/// <summary>
	/// JSONデータの生成された時点 UNIXTIME
	/// </summary>
	private int creationTimeStamp;

/* プロパティ */

	/// <summary>
	/// ワールド地下鉄イベントId
	/// </summary>
	public int WorldSeedEventId
    {
		get {
			return world_seed_event_id;
		}
		set {
			world_seed_event_id = value;
		}
	}

	/// <summary>
	/// ワールドステージId
	/// </summary>
	public int WorldStageId
    {
		get {
			return world_stage_id;
		}
		set {
			world_stage_id = value;
		}
	}
	
	/// <summary>
	/// ワールドポジションID
	/// </summary>
	public int WorldPositionId { get; set; }

	/// <summary>
	/// 難易度ID
	/// </summary>
	public int Difficulity
    {
		get {
			return difficulity;
		}
		set {
			difficulity = value;
		}
	}

	/// <summary>
	/// オープン時間
	/// </summary>
	public int OpenTime
    {
		get {
			return open_time;
		}
		set {
			open_time = value;
		}
	}

	/// <summary>
	/// クローズ時間
	/// </summary>
	public string CloseTime
    {
		get {
			return close_time;
		}
		set {
			close_time = value;
		}
	}

	/// <summary>
	/// イベントサブID
	/// </summary>
	public int SubId
    {
		get; private set;
	}
	/// <summary>
	/// 必要スタミナ
	/// </summary>
	public int NeedStamina
    {
		get {
			return need_stamina;
		}
		set {
			need_stamina = value;
		}
	}

	/// <summary>
	/// 属性IDリスト
	/// </summary>
	public int[] Attributes
    {
		get {
			return attributes;
		}
		set {
			attributes = value;
		}
	}

	/// <summary>
	/// イベント_残り秒数
	/// </summary>
	public int RemainingSecond
    {
		get {
			return remaining_second;
		}
		set {
			remaining_second = value;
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
	/// プッシュ受取フラグ
	/// </summary>
	public bool PushRecivedFlg
    {
		get {
			return pushRecivedFlg;
		}
		set {
			pushRecivedFlg = value;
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
			TimeSpan ts = (DateTime.Now - new DateTime (1970, 1, 1));
			int _uniTime = (int)ts.TotalSeconds;

			// Seconds elapsed since this object was built; a backward clock change makes it
			// negative and keeps the event valid longer.
			int _tmpTime = _uniTime - creationTimeStamp;
		    // Strictly less than: with RemainingSecond 600 the event is valid at 599 elapsed
		    // seconds and invalid at 600. A RemainingSecond of 0 is never valid.
		    if (_tmpTime < RemainingSecond) //JSONで取得した残り秒数となるまで　
		    {
		    	return true;
		    }
            return false;
		}
	}
	
	/// <summary>
	/// ワールド地下鉄イベントの終了時間を返却する
	/// </summary>
	public int TimeTillClose
    {
		get
        {
			TimeSpan ts = (DateTime.Now - new DateTime (1970, 1, 1));
			int _uniTime = (int)ts.TotalSeconds;

			int _tmpTime = _uniTime - creationTimeStamp;
			// Example: RemainingSecond 600 and 120 seconds elapsed gives 480. The result goes
			// negative once the event has expired.
			return (RemainingSecond - _tmpTime); //JSONで取得した残り秒数 から作成されてから経ったしばを引く
		}
	}
}
