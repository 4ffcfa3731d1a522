/*
 * Holds one PvP event notice read from server JSON and tracks its countdown on the client. Both
 * constructors and ForceUpdateRemainTime record creationTimeStamp as local seconds since 1970.
 * IsValid and DisplayTimeString subtract that baseline from the current time to find how much of
 * RemainingSecond has elapsed. When an assetbundle block is present, the JSON constructor also
 * starts a banner download keyed by the image file name and slot.
 */
using System;
using UnityEngine;

/// <summary>
/// PvPイベント情報.
/// </summary>
public class WorldPvPEventInfo
{
	public WorldPvPEventInfo()
	{
		informationId = 0;
		open_time = 0;
		close_time = 0;
		remaining_second = 0;
		description = string.Empty;
		slot_index = 0;
		banner_image_path = string.Empty;
		access_url = string.Empty;
		generic_msg = string.Empty;

		System.TimeSpan subTime = System.DateTime.Now - new System.DateTime(1970, 1, 1);
		creationTimeStamp = (int)subTime.TotalSeconds;
	}

	/// <summary>
	/// With a null or JSON-null argument nothing is read, so creationTimeStamp and RemainingSecond
	/// stay 0, IsValid reports false, and the string fields stay null rather than empty.
	/// </summary>
	public WorldPvPEventInfo( JSONObject json )
	{
		if ( json != null && !json.IsNull )
		{
			int type = json.GetInt( "type", 0 );
			// Looks for the enum member whose number equals type; if none matches, ViewBalloonType
			// keeps its default, NONE.
			foreach( BalloonType t in Enum.GetValues( typeof( BalloonType ) ) ) 
			{
				if( (int)t == type )
				{
					ViewBalloonType = t;
				}
			}
			BalloonMessage = json.GetString( "balloonMsg", string.Empty );
			informationId = json.GetInt( "informationId", 0 );
			open_time = json.GetInt( "openTime", 0 );
			close_time = json.GetInt( "closeTime", 0 );
			remaining_second = json.GetInt( "remainingSecond", 0 );
			description = json.GetString( "description", string.Empty );
			worldPositionId = json.GetInt( "worldPositionId", 0 );
			generic_msg = json.GetString( "genericMsg", string.Empty );
			// Falls back to -1 when playableUserLevel is absent, unlike the 0 used for the other
			// fields.
			requiredRank = json.GetInt( "playableUserLevel", -1 );

			//------------------------------------------
			// バナー情報.
			//------------------------------------------
			JSONObject assetBandle_obj = json.GetJSONObject( "assetbundle" );
			// The banner fields and the download are set only when this block exists; without it,
			// BannerImagePath and AccessURL remain null.
			if( assetBandle_obj != null && ! assetBandle_obj.IsNull )
			{
				banner_image_path = assetBandle_obj.GetString( "assetbundlePath", string.Empty );
				access_url = assetBandle_obj.GetString( "accessPath", string.Empty );
				slot_index = assetBandle_obj.GetInt( "slotIndex", 0 );

				DownLoadBannerImage( banner_image_path, access_url, slot_index );
			}

			// Set after parsing, so the countdown baseline matches the moment the data arrived.
			System.TimeSpan subTime = System.DateTime.Now - new System.DateTime(1970, 1, 1);
			creationTimeStamp = (int)subTime.TotalSeconds;
		}
	}

	//バルーンメッセージ.
	public string BalloonMessage { get; private set; }
	public enum BalloonType
	{
		NONE = 0,
		OPEN_CHAMPIONSHIP,
		LIFE_FREE_BY_CLASS,
		LIFE_FREE_DAY,
		COLLABO,
	}
	public BalloonType ViewBalloonType { get; private set; }

	// アップデートの基準になるタイムスタンプ.
	private int creationTimeStamp;

	//informationId
	private int informationId;
	public int InformationId { get{ return informationId; } set{ informationId = value; } }

	// 開始時間.
	private int open_time;
	public int OpenTime{ get{ return open_time; } set{ open_time = value; } }
	
	// 終了時間.
	private int close_time;
	public int CloseTime{ get{ return close_time; } set{ close_time = value; } }

	// 残り秒数.
	private int remaining_second;
	public int RemainingSecond{ get{ return remaining_second; } set{ remaining_second = value; } }

	/// 有効かどうか.
	public bool IsValid { 
		// Example: with RemainingSecond 600 and creation 100 seconds ago, the check is 100 < 600,
		// so the event stays valid until 600 seconds have passed.
		get{ 
			System.TimeSpan subTime = System.DateTime.Now - new System.DateTime(1970, 1, 1);
			int nowTimeStamp = (int)subTime.TotalSeconds;
			//残り時間を計算.
			int sabunTime = nowTimeStamp - creationTimeStamp;
			//残り時間が0以上なら有効.
			if( sabunTime < this.RemainingSecond )
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>残り時間を強制シンクする.</summary>
	public void ForceUpdateRemainTime( int _RemainingSecond )
	{
		// Only a value at least as large as the current RemainingSecond is accepted; a smaller one
		// returns early without moving the baseline. When a value is accepted, the baseline is
		// reset to now, so the new value counts down from this moment.
		if( _RemainingSecond < this.RemainingSecond )
		{
			return;
		}
		this.remaining_second = _RemainingSecond;
		
		System.TimeSpan subTime = System.DateTime.Now - new System.DateTime(1970, 1, 1);
		creationTimeStamp = (int)subTime.TotalSeconds;
	}

	// 内容.
	private string description;
	public string Description{ get{ return description; } set{ description = value; } }

	// 位置.
	private int worldPositionId; 
	public int WorldPositionId{ get{ return worldPositionId; } set{ worldPositionId = value; } }

	// バナー表示位置.
	private int slot_index;
	public int SlotIndex{ get{ return slot_index; } set{ slot_index = value; } }


	// バナー画像パス.
	private string banner_image_path;
	public string BannerImagePath{ get{ return banner_image_path; } set{ banner_image_path = value; } }

	// アクセスURL.
	private string access_url;
	public string AccessURL{ get{ return access_url; } set{ access_url = value; } }

	// 自由にマスター登録できる内容パス.
	private string generic_msg;
	public string GenericMsg{ get{ return generic_msg; } set{ generic_msg = value; } }

	private int requiredRank;
	public int RequiredRank{ get{ return requiredRank; } set{ requiredRank = value; } }

	/// <summary>
	/// While the event is valid, this shows the time left to close, measured from the local
	/// baseline; otherwise it shows the time until open_time, measured against UTC seconds. Clamp
	/// turns a negative gap into 0, and a gap of 0 returns the PVP_TIME_FRIEND_BATTLE text.
	/// Example: 600 remaining with 100 elapsed gives 500, which is formatted into
	/// PVP_TIME_LEFT_TO_CLOSE. useLong selects the long or short duration format.
	/// </summary>
	public string DisplayTimeString( bool useLong = true )
	{
		if( this.IsValid )
		{
			System.TimeSpan subTime = System.DateTime.Now - new System.DateTime(1970, 1, 1);
			int nowTimeStamp = (int)subTime.TotalSeconds;
			//残り時間を計算.
			int sabunTime = nowTimeStamp - creationTimeStamp;
			int viewTime = RemainingSecond - sabunTime;
			viewTime = Mathf.Clamp(viewTime , 0 , viewTime );
			if( viewTime <= 0 ) return UIManager.LocalizeKey( "PVP_TIME_FRIEND_BATTLE" );
			string wrkKey = UIManager.LocalizeKey( "PVP_TIME_LEFT_TO_CLOSE" );
			if( useLong )
			{
				string str_wrkTime = UIUtil.ConvertRemainingSecToString(viewTime);
				return string.Format( wrkKey , str_wrkTime );
			}
			else
			{
				string str_wrkTime = UIUtil.ConvertRemainingSecToStringShort(viewTime);
				return string.Format( wrkKey , str_wrkTime );
			}
		}
		else
		{
			System.TimeSpan subTime = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
			int nowTimeStamp = (int)subTime.TotalSeconds;
			int viewTime = this.open_time - nowTimeStamp;
			viewTime = Mathf.Clamp(viewTime , 0 , viewTime );
			if( viewTime <= 0 ) return UIManager.LocalizeKey( "PVP_TIME_FRIEND_BATTLE" );
			string wrkKey = UIManager.LocalizeKey( "PVP_TIME_NEED_TO_OPEN" );
			if( useLong )
			{
				string str_wrkTime = UIUtil.ConvertRemainingSecToString(viewTime);
				return string.Format( wrkKey , str_wrkTime );
			}
			else
			{
				string str_wrkTime = UIUtil.ConvertRemainingSecToStringShort(viewTime);
				return string.Format( wrkKey , str_wrkTime );
			}
		}
	}

	private void DownLoadBannerImage( string imagePath, string accessURL, int slotIndex )
	{
		// The download key is the file name without its extension followed by the slot number, so
		// banner.png in slot 2 gives banner2.
		string keyStr = System.IO.Path.GetFileNameWithoutExtension( imagePath ) + slotIndex;
		DownloadManager.Instance.StartDownloadRawImage( imagePath, accessURL, keyStr );
	}
}
