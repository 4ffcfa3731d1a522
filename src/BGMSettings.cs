using UnityEngine;

// バックグラウンド再生用のクラス
public class BGMSettings
{
	public string			path = string.Empty ;			// BGM を探すパス
	public string			name = string.Empty ;			// BGM の名称(記録用)
	public int				track = -1 ;					// CD 音楽のトラック番号(記録用)
	public bool				loop = true ;					// ループON/OFF

	public float			loopPoint = 0.0f ;				// BGM のループ点(サンプル数)
	public float			startPoint = 0.0f ;				// BGM の再生開始点(サンプル数)

	public bool				isLocal = false ;				// 外部ファイルかどうか
	/// <summary>
	/// Records whether bgmOldClip came from an external file. ResetForNextSong leaves it unchanged,
	/// so it survives a song change.
	/// </summary>
	public bool				isOldLocal = false ;			// bgmOldClip が外部ファイルかどうか
	public bool				hasLooped = false ;				// ループを通過したか
	public bool				queuedClipShouldFadeIn = false ;
	/// <summary>
	/// Not cleared by ResetForNextSong, so mute persists across songs.
	/// </summary>
	public bool				mute = false ;					// ミュート

	public float			volume = 1.0f ;					// BGM の音量(記録用)
	/// <summary>
	/// The Target* values are what volume and subVolume move toward, e.g. 1.0 to 0.0 during a fade
	/// out.
	/// </summary>
	public float			desiredVolume = 1.0f ;			// BGM の目標音量
	public float			subVolume = 1.0f ;				// オーバー再生時の音量(記録用)
	public float			desiredSubVolume = 1.0f ;		// オーバー再生時の目標音量

	/// <summary>
	/// _SOUND_BGM_NONE means nothing is playing. ResetForNextSong does not touch the IDs, queues or
	/// AudioSources.
	/// </summary>
	public GameSoundManager._SOUND_BGM	playingBgm = GameSoundManager._SOUND_BGM._SOUND_BGM_NONE ;	// 再生中の ID
	public GameSoundManager._SOUND_BGM	pauseBgm = GameSoundManager._SOUND_BGM._SOUND_BGM_NONE ;	// 停止中の ID

	public AudioSource			channelBgmMain = null ;			// メイン再生用 audio source
	public AudioSource			channelBgmSub = null ;			// サブ再生用 audio source（重なり防止のためのバッファ）
	public AudioClip			bgmMainClip = null ;			// BGM のファイル情報（メイン）
	public AudioClip			bgmOldClip = null ;				// BGM のファイル情報（サブ）

	public GameSoundManager._SOUND_BGM	loadBgmClip = GameSoundManager._SOUND_BGM._SOUND_BGM_NONE ;				// 情報をロードする BGM の ID
	public GameSoundManager._SOUND_BGM	loadReservationBgmClip = GameSoundManager._SOUND_BGM._SOUND_BGM_NONE ;	// ロードを予約した BGM の ID

	/// <summary>
	/// Queued to start only after the current fade finishes, unlike nextQueuedClip.
	/// </summary>
	public GameSoundManager._SOUND_BGM	fadeQueuedClip	= GameSoundManager._SOUND_BGM._SOUND_BGM_NONE ;			// フェード後に予約した BGM の ID
	public GameSoundManager._SOUND_BGM	nextQueuedClip	= GameSoundManager._SOUND_BGM._SOUND_BGM_NONE ;			// 次に予約した BGM の ID
	public int							nextQueuedClipTrack = -1 ;								// 次に予約した CD 音楽のトラック番号
	public float						nextQueuedClipLoopPoint = 0.0f ;							// AIFF BGM のループ点(サンプル数)
	public float						nextQueuedClipStartPoint = 0.0f ;							// AIFF BGM の再生開始点(サンプル数)
	public bool							nextQueuedClipAsyncFlag = true ;						// 次に予約した BGM のリソース読み込みに AssetBundle を使用するとき true

	// コンストラクタ
	public BGMSettings()
	{
	}

	// 次の曲のために自分をリセットする
	public void ResetForNextSong()
	{
		// Restores per-song data to the field defaults. Volumes, mute, clips and queue fields are
		// kept, so the caller must set them separately.
		path				= string.Empty ;
		name				= string.Empty ;
		track				= -1 ;
		loop				= true ;

		loopPoint			= 0.0f ;
		startPoint			= 0.0f ;

		isLocal				= false ;
		hasLooped			= false ;
		queuedClipShouldFadeIn = false ;
	}
}
