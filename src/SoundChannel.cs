using UnityEngine;

// １チャンネル分のサウンドの再生状況
public class SoundChannel
{
	public AudioSource			channelSe ;			// SE 用 AudioSource
	public bool					loadingSe ;			// 再生中かどうか
	public bool					playSeLoop ;		// SE ループ再生フラグ
	public GameSoundManager._SOUND_SE	playSeId ;			// 再生中の SE の記録用
	public GameSoundManager._SOUND_SE	loadSeId ;			// ロード中の SE の記録用
	/// <summary>
	/// A countdown in calls to ReduceWait. It is zero when no wait is pending.
	/// </summary>
	public int					playSetWait ;		// SE 再生間隔

	// コンストラクタ
	public SoundChannel( GameObject gObj )
	{
		// Each channel adds its own AudioSource to gObj, so creating N channels on one object
		// gives it N sources.
		channelSe = gObj.AddComponent<AudioSource>() ;
		Reset() ;
	}

	// 再生していない状態にする
	public void Reset()
	{
		loadingSe		= false ;
		playSeLoop		= false ;
		playSeId		= GameSoundManager._SOUND_SE._SOUND_SE_NONE ;
		loadSeId		= GameSoundManager._SOUND_SE._SOUND_SE_NONE ;
		playSetWait		= 0 ;
	}

	// ウェイトを減らす
	public void ReduceWait()
	{
		// Stops the wait at zero so it never goes negative.
		if ( playSetWait > 0 )
			--playSetWait ;
	}

	// AudioSource のピッチを設定する
	public void SetPitch( float pitch )
	{
		channelSe.pitch = pitch ;
	}
	
	// AudioSource のピッチを初期化する
	public void ResetPitch()
	{
		SetPitch( 1.0f ) ;
	}
}
