/*
 * Plays music on two AudioSources and sound effects on eight channels, as a lazily created
 * persistent singleton. Music requests go through StartBGM: a matching song is kept, or the old
 * song moves to the sub source to fade out, or it is stopped, and then the new clip is loaded and
 * started. Update eases both volumes toward their targets, wraps loops to the loop point, counts
 * plays and starts queued songs. playSE picks a channel by reuse, free slot or priority and loads
 * clips on demand. Native stop reasons pause everything and freeze Update's music work until all
 * of them are resumed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// ゲーム全体のサウンド管理（BGM と SE）
// BGM は BGMSettings の２つの AudioSource（メインとサブ）で、SE は SoundChannel の AudioSource で鳴らします。
// 音量は ClientDataMgr の OPTION_BGM / OPTION_SE（0～100）から読み、0 のときは鳴らしません。
public class GameSoundManager : MonoBehaviour
{
	// BGM の ID（SoundManagerInterface.GetBGMSettings がファイルを決めます）
	public enum _SOUND_BGM
	{
		_SOUND_BGM_NONE,
		_SOUND_BGM_BOSS,
		_SOUND_BGM_BATTLE,
		_SOUND_BGM_START_QUEST,
		_SOUND_BGM_MAP,
		_SOUND_BGM_UNDERGROUND,
		_SOUND_BGM_UNDERGROUND_EVENT,
		_SOUND_BGM_DIVINE_PALACE,
		_SOUND_BGM_PVP_STAGE_RESULT,
		_SOUND_BGM_CHAMPIONSHIP_JINGLE_FINAL,
		_SOUND_BGM_CHAMPIONSHIP_JINGLE_SEMIFINAL,
		_SOUND_BGM_CHAMPIONSHIP_JINGLE_QUALIFYING,
		_SOUND_BGM_PVP_STAGE_WIN,
		_SOUND_BGM_PVP_STAGE_LOSE,
		_SOUND_BGM_MIRAGE_RELEASE,
		_SOUND_BGM_PVP_START_QUEST,
		_SOUND_BGM_ARENA_LOBBY,
		_SOUND_BGM_ASTRAL_BEAST_DAY,
		_SOUND_BGM_ASTRAL_BEAST_NIGHT,
		_SOUND_BGM_ASTRAL_SPIRIT_DAY,
		_SOUND_BGM_ASTRAL_SPIRIT_NIGHT,
		_SOUND_BGM_ASTRAL_DRAGON_DAY,
		_SOUND_BGM_ASTRAL_DRAGON_NIGHT,
		_SOUND_BGM_ASTRAL_DEVIL_DAY,
		_SOUND_BGM_ASTRAL_DEVIL_NIGHT,
		_SOUND_BGM_ASTRAL_GOD_DAY,
		_SOUND_BGM_ASTRAL_GOD_NIGHT,
		_SOUND_BGM_ASTRAL_HUMAN_DAY,
		_SOUND_BGM_ASTRAL_HUMAN_NIGHT,
		_SOUND_BGM_ASTRAL_MACHINE_DAY,
		_SOUND_BGM_ASTRAL_MACHINE_NIGHT,
		_SOUND_BGM_CHAMPIONSHIP_LOBBY,
		_SOUND_BGM_CHAMPIONSHIP_LOBBY_SEMIFINAL,
		_SOUND_BGM_CHAMPIONSHIP_LOBBY_FINAL,
		_SOUND_BGM_TITLE,
		_SOUND_BGM_ENCOUNTER,
		_SOUND_BGM_GACHA,
		_SOUND_BGM_GUILD_RAID,
		_SOUND_BGM_GUILD_WAR,
		_SOUND_BGM_MYPAGE,
		_SOUND_BGM_REBIRTH_TOP,
		_SOUND_BGM_SOLO_TOWER,
		_SOUND_BGM_TOWER_MAP,
		_SOUND_BGM_BOSS_LAST,
		_SOUND_BGM_BOSS_ALERT,
		_SOUND_BGM_STAGE_CLEAR,
		_SOUND_BGM_STAGE_CLEAR_NO_FANFARE,
		_SOUND_BGM_GAMEOVER,
		_SOUND_BGM_COLLABO_STAGE_CLEAR,
	}

	// SE の ID（ファイル名は ID の名前から作ります：Sound/se_名前の小文字）
	public enum _SOUND_SE
	{
		_SOUND_SE_EVO_NEW_ABILITY_UNLOCK,
		_SOUND_SE_REBIRTH_HERO_FLASH,
		/// <summary>
		/// This is not the first value. Setup skips it, playSE rejects it, and the code below
		/// treats it as "no effect", so the two values before it are real effects.
		/// </summary>
		_SOUND_SE_NONE,
		_SOUND_SE_DIALOG_OPEN,
		_SOUND_SE_OK,
		_SOUND_SE_CANCEL,
		_SOUND_SE_ABILITY_SIGN_BEAT,
		_SOUND_SE_PVPRANKDOWN,
		_SOUND_SE_PVPRANKUP,
		/// <summary>
		/// These two names lack the _SOUND_SE_ prefix, so Setup keeps the whole name: they load
		/// from Sound/se_result_collabo_sp_clear and Sound/se_result_collabo_sp_failure, in the
		/// normal type.
		/// </summary>
		result_collabo_sp_clear,
		result_collabo_sp_failure,
		_SOUND_SE_PUZZLE_MIKATA_DEAD,
		_SOUND_SE_ABILITY_SIGN_KIN,
		_SOUND_SE_ABILITY_SIGN_RIPPLE,
		_SOUND_SE_MANA_INFUSE,
		_SOUND_SE_MAP_EVENT_BOSS_UNLOCK,
		_SOUND_SE_MAP_CLOUD_CLEAR,
		_SOUND_SE_GACHA_MONSTER_GET,
		_SOUND_SE_EVO_STOP,
		_SOUND_SE_GACHA_MONSTER_GET_SHORT,
		_SOUND_SE_BATTLE_AREANA_BOX_OUT,
		_SOUND_SE_BATTLE_AREANA_BOX_IN,
		_SOUND_SE_MAP_MANA_HIT,
		_SOUND_SE_GACHA_MONSTER_MOVE_RARE_RAINBOW,
		_SOUND_SE_GACHA_MONSTER_ARRIVAL_RARE_RAINBOW,
		_SOUND_SE_GACHA_BALL_OPEN,
		_SOUND_SE_GACHA_LIGHT_MOVE,
		_SOUND_SE_MONSTER_LV_UP,
		_SOUND_SE_EVO_NEW_SKILL_UNLOCK,
		_SOUND_SE_EXP_GAUGE_UP,
		_SOUND_SE_CRYSTAL_GET,
		_SOUND_SE_MANA_DROP,
		_SOUND_SE_RANK_UP_CRACKER,
		_SOUND_SE_PIECE_BREAK,
		_SOUND_SE_GACHA_SKILL_FEATURE,
		_SOUND_SE_PVP_ITEM_EXCHANGE,
		_SOUND_SE_PUZZLE_CHANGE_TRIBE,
		_SOUND_SE_PUZZLE_SKILL_STATUSUP,
		_SOUND_SE_MAP_SMOKE,
		_SOUND_SE_DIVINE_OPEN,
		_SOUND_SE_DIVINE_MONSTER_LIGHT,
		_SOUND_SE_PIECE_FIT_FLASH,
		_SOUND_SE_DIVINE_MOVE,
		_SOUND_SE_EVO_FLASH,
		_SOUND_SE_MAP_CHIKA_UNLOCK,
		_SOUND_SE_CHAMPIONSHIP_WIN_SHINE,
		_SOUND_SE_ABILITY_START,
		_SOUND_SE_RANK_UP,
		_SOUND_SE_MAP_FLASH,
		_SOUND_SE_BATTLE_AREANA_COIN,
		_SOUND_SE_EVENT_MONSTER_TITLE,
		_SOUND_SE_MIRAGE_DOOR_APPEAR,
		_SOUND_SE_MIRAGE_DOOR_SWAY,
		_SOUND_SE_MIRAGE_DOOR_OPEN,
		_SOUND_SE_MIRAGE_DIMENSION_ENTER,
		_SOUND_SE_MIRAGE_MONTER_APPERAR,
		_SOUND_SE_MIRAGE_SHOCK,
		_SOUND_SE_CHAMPIONSHIP_WIN_TITLE,
		_SOUND_SE_CHAMPIONSHIP_FIREWORKS,
		_SOUND_SE_EVO_GLOW,
		_SOUND_SE_CHAMPIONSHIP_RESULT_ROLL,
		_SOUND_SE_PUZZLE_ENCOUNT_BOSS,
		_SOUND_SE_PIECE_FADEOUT,
		_SOUND_SE_GACHA_STAR_FLY,
		_SOUND_SE_EVO_OVER,
		_SOUND_SE_AROUSAL_TREMBLE,
		_SOUND_SE_SOUL_CHANGE,
		_SOUND_SE_MAP_MISSION_CLEAR,
		_SOUND_SE_SOUL_FALL,
		_SOUND_SE_SOUL_IN,
		_SOUND_SE_SOUL_GROW_1,
		_SOUND_SE_SOUL_GROW_2,
		_SOUND_SE_SOUL_GROW_3,
		_SOUND_SE_SOUL_GROW_4,
		_SOUND_SE_SOUL_UP_TEXT,
		_SOUND_SE_SOUL_MAX,
		_SOUND_SE_SOUL_JIGGLE,
		_SOUND_SE_PIECE_FADEIN,
		_SOUND_SE_PIECE_FIT,
		_SOUND_SE_RESULT_MANA_COUNT,
		_SOUND_SE_RESULT_TREASURE_LIST,
		_SOUND_SE_SOUL_UP,
		_SOUND_SE_EVENT_MONSTER_APPER,
		_SOUND_SE_EVENT_MONSTER_MOVE,
		_SOUND_SE_ITEM_DROP,
		_SOUND_SE_ABILITY_FIRST,
		_SOUND_SE_ABILITY_LOOP,
		_SOUND_SE_LEVEL_MAX,
		_SOUND_SE_RESULT_TREASURE_DROP,
		_SOUND_SE_MONSTER_LV_MAX,
		_SOUND_SE_EVO_STATUS_UP,
		_SOUND_SE_MEMBER_IN,
		_SOUND_SE_MEMBER_OUT,
		_SOUND_SE_SWIPE,
		_SOUND_SE_MAP_MISSION_START,
		_SOUND_SE_LIFE_DOWN,
		_SOUND_SE_REBIRTH_BATTLE_CLEAR,
		_SOUND_SE_LIFE_RECOVER,
		_SOUND_SE_DIALOG_CLOSE,
		_SOUND_SE_GACHA_CRANK,
		_SOUND_SE_PUZZLE_ENEMY_BUFF_HEAL,
		_SOUND_SE_MAP_CLOUD,
		_SOUND_SE_DIVINE_IN,
		_SOUND_SE_EVO_AURA,
		_SOUND_SE_PUZZLE_SKILL_GENOCIDE_SMALL,
		_SOUND_SE_PUZZLE_SKILL_REVIVE,
		_SOUND_SE_EVO_MOVE,
		_SOUND_SE_EVO_FIT,
		_SOUND_SE_STAGE_FORCE_OPEN,
		_SOUND_SE_REBIRTH_HERO_EVOLVE,
		_SOUND_SE_REBIRTH_HERO_EVOLVE_JINGLE,
		_SOUND_SE_REBIRTH_BATTLE_UNLOCK,
		_SOUND_SE_REBIRTH_PAGE_FLIP,
		_SOUND_SE_REBIRTH_BOOK_DROP,
		_SOUND_SE_BATTLE_AREANA_RESULT_KILL,
		_SOUND_SE_RANKING_ANIMATION_OVERTAKE,
		_SOUND_SE_PUZZLE_EMOTION,
		_SOUND_SE_STORY_MESSAGE,
		_SOUND_SE_PUZZLE_ENEMY_DEAD,
		_SOUND_SE_PUZZLE_HIT_ENEMY_NOMAL,
		_SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE,
		_SOUND_SE_PUZZLE_HIT_SKILL,
		_SOUND_SE_PUZZLE_HEAL_ALL_SMALL,
		_SOUND_SE_PUZZLE_SKILL_KYOJIN_NO_CHIKARA,
		_SOUND_SE_PUZZLE_HEAL_ALL_LARGE,
		_SOUND_SE_PUZZLE_SKILL_GUARD,
		_SOUND_SE_PUZZLE_OJAMA_DAMAGE,
		_SOUND_SE_PUZZLE_COLLABO_PIECE_SELECT,
		_SOUND_SE_PUZZLE_MOVE,
		_SOUND_SE_PUZZLE_COLLABO_PIECE_MATCH,
		_SOUND_SE_PUZZLE_DELETE1,
		_SOUND_SE_PUZZLE_COLLABO_PIECE_MATCH_DISABLE,
		_SOUND_SE_PUZZLE_MATCH_NOPARTY,
		_SOUND_SE_PUZZLE_LOCKON,
		_SOUND_SE_PUZZLE_MANA_DROP,
		_SOUND_SE_PUZZLE_MONSTER_DEAD_ZAKO,
		_SOUND_SE_PUZZLE_MONSTER_DEAD_BOSS,
		_SOUND_SE_PUZZLE_ENERGY_IN,
		_SOUND_SE_PUZZLE_SKILL_SLOW,
		_SOUND_SE_PUZZLE_ATTACK,
		_SOUND_SE_PUZZLE_SKILL_AURA,
		_SOUND_SE_PUZZLE_COMMON_CHARGE,
		_SOUND_SE_PUZZLE_SKILL_STANDBY_ENERGY,
		_SOUND_SE_PUZZLE_ENEMY_DANGEER_LOCKON,
		_SOUND_SE_PUZZLE_ENEMY_BUFF_ATTACK,
		_SOUND_SE_PUZZLE_ENEMY_BUFF_DEFENCE,
		_SOUND_SE_PUZZLE_BAD_POISON,
		_SOUND_SE_PUZZLE_ENEMY_ANGER_GAUGE,
		_SOUND_SE_PUZZLE_SKILL_EFFECTRESET,
	}

	// SE の種類（まとめてロード・アンロードする単位）
	public enum _SOUND_SE_TYPE
	{
		_SE_REBIRTH_TOP,
		SOUND_SE_MAP,
		_SE_NORMAL,
		_SE_BATTLE,
	}

	// SE のチャンネル番号（SoundChannel の添字）
	public enum _SOUND_SE_CHANNEL
	{
	}

	// playSE の優先度：小さいほど優先され、空きチャンネルが無いときは優先度の低い SE のチャンネルを奪います
	public static class _SOUND_SE_PRIORITY
	{
		public const int _SOUND_SE_PRIORITY_HIGHEST = 0;
	}
	public static class VOICE_TYPE
	{
		public const int NPCVOICE = 1;
	}
	public static class SOUND_CHANNEL
	{
		public const int UI = 2;
	}
	public static class _SE_CATEGORY
	{
		public const int _SE_CATEGORY_3 = 3;
	}
	public static class _SOUND_CATEGORY
	{
		public const int _SOUND_CATEGORY_3 = 3;
	}
	public static class _SOUND_CHANNEL
	{
		public const int _SOUND_CH_PUZZLE = 4;
	}
	public static class _SEPLAYHELP_PRIORITY
	{
		public const int _SEPLAYHELP_PRIORITY_PUZZLE = 4;
	}

	const int SE_CHANNEL_NUM = 8;			// SE のチャンネル数
	const int SE_PLAY_WAIT = 2;				// 同じ SE を同じチャンネルで鳴らし直すまでのフレーム数
	/// <summary>
	/// At 1.0, an untimed fade from full volume to silence takes one second. Fade-ins requested
	/// only by a flag use 1 divided by this value as their time, which is also one second.
	/// </summary>
	const float BGM_FADE_SPEED = 1.0f;		// 時間指定の無いフェードの速さ（音量／秒）

	static GameSoundManager instance;
	public static GameSoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake at once, so Setup has already run by the time the getter
				// returns.
				GameObject go = new GameObject("SINGLETON::GameSoundManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GameSoundManager>();
			}
			return instance;
		}
	}

	public static GameSoundManager GetInstance()
	{
		return Instance;
	}

	BGMSettings bgm;								// BGM の再生状況
	SoundChannel[] channels;						// SE のチャンネル
	int[] channelPriority;							// チャンネルごとに鳴っている SE の優先度
	Dictionary<_SOUND_SE, SoundInfo> seInfo;		// SE のファイル情報

	float bgmVolume = 1.0f;							// オプションの BGM 音量
	float seVolume = 1.0f;							// オプションの SE 音量
	bool allowNewPlay = true;						// 新しい再生を受け付けるか
	readonly HashSet<string> nativeStops = new HashSet<string>();	// 音を止めている理由

	float fadeInTime;								// 再生中の BGM のフェードイン時間
	float fadeOutTime;								// サブに移った BGM のフェードアウト時間
	int playCount = -1;								// 残りの再生回数（-1 は無制限）

	void Awake()
	{
		// A second manager placed in a scene does not replace an existing instance, but it still
		// builds its own sources.
		if (instance == null) instance = this;
		Setup();
	}

	void OnDestroy()
	{
		// Clearing the field lets the getter create a fresh manager after this one is destroyed.
		if (instance == this) instance = null;
	}

	void Setup()
	{
		// Setup runs only once, since a non-null bgm means the sources, channels and effect table
		// already exist. Update and the public methods call it so that they work even before
		// Awake.
		if (bgm != null) return;
		bgm = new BGMSettings();
		bgm.channelBgmMain = gameObject.AddComponent<AudioSource>();
		bgm.channelBgmSub = gameObject.AddComponent<AudioSource>();
		bgm.channelBgmMain.playOnAwake = false;
		bgm.channelBgmSub.playOnAwake = false;

		channels = new SoundChannel[SE_CHANNEL_NUM];
		// Parallel to channels by index, holding the priority of whatever each channel is playing.
		channelPriority = new int[SE_CHANNEL_NUM];
		for (int i = 0; i < SE_CHANNEL_NUM; i++)
		{
			channels[i] = new SoundChannel(gameObject);
			channels[i].channelSe.playOnAwake = false;
		}

		seInfo = new Dictionary<_SOUND_SE, SoundInfo>();
		foreach (_SOUND_SE se in Enum.GetValues(typeof(_SOUND_SE)))
		{
			if (se == _SOUND_SE._SOUND_SE_NONE) continue;
			string name = se.ToString();
			// Cutting the prefix and lowercasing gives the file path: _SOUND_SE_PUZZLE_MOVE
			// becomes Sound/se_puzzle_move in the battle type. Clips start unloaded.
			if (name.StartsWith("_SOUND_SE_")) name = name.Substring("_SOUND_SE_".Length);
			seInfo[se] = new SoundInfo(GetSEType(name), "Sound/se_" + name.ToLowerInvariant());
		}
	}

	// SE の名前から種類を決めます
	static _SOUND_SE_TYPE GetSEType(string name)
	{
		// The prefix left after _SOUND_SE_ decides the bulk load group: MAP_FLASH goes to map,
		// REBIRTH_PAGE_FLIP to rebirth top, and OK to normal.
		if (name.StartsWith("PUZZLE_")) return _SOUND_SE_TYPE._SE_BATTLE;
		if (name.StartsWith("MAP_")) return _SOUND_SE_TYPE.SOUND_SE_MAP;
		if (name.StartsWith("REBIRTH_")) return _SOUND_SE_TYPE._SE_REBIRTH_TOP;
		return _SOUND_SE_TYPE._SE_NORMAL;
	}

	void Update()
	{
		Setup();
		// Unscaled time keeps fades moving while Time.timeScale is 0 or changed.
		float dt = Time.unscaledDeltaTime;

		// SE：ウェイトを減らし、鳴り終わったチャンネルを空ける
		for (int i = 0; i < channels.Length; i++)
		{
			channels[i].ReduceWait();
			// A channel is freed only once its clip has ended and no native stop is active,
			// because paused sources also report that they are not playing.
			if (channels[i].playSeId != _SOUND_SE._SOUND_SE_NONE && !channels[i].channelSe.isPlaying && nativeStops.Count == 0)
			{
				channels[i].Reset();
				channels[i].ResetPitch();
			}
		}

		// While any stop reason is held, volumes, loop wrapping, play counts and queued songs are
		// all left untouched.
		if (nativeStops.Count > 0) return;

		// BGM：音量を目標へ近づける
		bgm.volume = MoveVolume(bgm.volume, bgm.desiredVolume, fadeInTime, dt);
		bgm.subVolume = MoveVolume(bgm.subVolume, bgm.desiredSubVolume, fadeOutTime, dt);
		ApplyBGMVolume();
		// Once the outgoing song reaches silence it is stopped, and its clip reference is dropped.
		if (bgm.channelBgmSub.isPlaying && bgm.subVolume <= 0.0f)
		{
			bgm.channelBgmSub.Stop();
			bgm.bgmOldClip = null;
		}

		AudioSource main = bgm.channelBgmMain;
		if (bgm.playingBgm != _SOUND_BGM._SOUND_BGM_NONE)
		{
			// ループ点へ戻す
			if (bgm.loop && main.clip != null && main.clip.length > 0.0f && main.time >= main.clip.length)
			{
				// The overshoot past the end is carried over: a 120 s clip with a 10 s loop point,
				// read at 120.02 s, resumes at 10.02 s. A count of 2 drops to 1 on the first wrap
				// and stops the song on the second; -1 never stops it here.
				main.time = bgm.loopPoint + (main.time - main.clip.length);
				bgm.hasLooped = true;
				if (playCount > 0 && --playCount == 0) StopMain();
			}
			else if (!main.isPlaying)
			{
				// A finished non-looping song clears playingBgm, which lets a song from queueBGM
				// start below.
				StopMain();
			}
		}

		// フェードアウト後の予約
		if (bgm.fadeQueuedClip != _SOUND_BGM._SOUND_BGM_NONE && bgm.volume <= 0.0f)
		{
			_SOUND_BGM next = bgm.fadeQueuedClip;
			bgm.fadeQueuedClip = _SOUND_BGM._SOUND_BGM_NONE;
			// The fade left the target at 0, so it is put back to full before the waiting song
			// starts.
			bgm.desiredVolume = 1.0f;
			// This runs only after the main volume has reached zero. The new song fades in over
			// one second if FadeOutToPlay asked for it, and starts at full volume otherwise.
			StartBGM(next, -1, 0.0f, 0.0f, true, bgm.queuedClipShouldFadeIn ? 1.0f / BGM_FADE_SPEED : 0.0f, 0.0f, false, -1);
		}

		// 今の曲が終わったら次の予約を鳴らす
		if (bgm.playingBgm == _SOUND_BGM._SOUND_BGM_NONE && bgm.nextQueuedClip != _SOUND_BGM._SOUND_BGM_NONE)
		{
			PlayQueued();
		}
	}

	static float MoveVolume(float now, float target, float time, float dt)
	{
		// A positive time makes a full 0-to-1 change take that many seconds: with time 2 and a 0.5
		// s frame, the volume moves 0.25. A zero time falls back to BGM_FADE_SPEED per second.
		float step = time > 0.0f ? dt / time : dt * BGM_FADE_SPEED;
		return Mathf.MoveTowards(now, target, step);
	}

	void ApplyBGMVolume()
	{
		// The option volume multiplies the fade volumes, so fades never need to know the option
		// value.
		bgm.channelBgmMain.volume = bgm.volume * bgmVolume;
		bgm.channelBgmSub.volume = bgm.subVolume * bgmVolume;
		bgm.channelBgmMain.mute = bgm.mute;
		bgm.channelBgmSub.mute = bgm.mute;
	}

	void StopMain()
	{
		bgm.channelBgmMain.Stop();
		bgm.playingBgm = _SOUND_BGM._SOUND_BGM_NONE;
		// Resets the count to unlimited so the next song does not inherit it.
		playCount = -1;
	}

	// 予約してある BGM を鳴らす
	void PlayQueued()
	{
		_SOUND_BGM next = bgm.nextQueuedClip;
		// Cleared before the start, with the other queued settings reset afterwards, so a queued
		// entry plays only once.
		bgm.nextQueuedClip = _SOUND_BGM._SOUND_BGM_NONE;
		StartBGM(next, bgm.nextQueuedClipTrack, bgm.nextQueuedClipLoopPoint, bgm.nextQueuedClipStartPoint, true, 0.0f, 0.0f, false, -1);
		bgm.nextQueuedClipTrack = -1;
		bgm.nextQueuedClipLoopPoint = 0.0f;
		bgm.nextQueuedClipStartPoint = 0.0f;
		bgm.nextQueuedClipAsyncFlag = true;
	}

	// BGM を鳴らし始めます。track が 0 以上なら「名前_track」のファイルを、loopPoint / startPoint が 0 より大きければそれを使います。
	void StartBGM(_SOUND_BGM id, int track, float loopPoint, float startPoint, bool isLoop, float fadeIn, float fadeOut, bool isFadeOut, int count)
	{
		Setup();
		if (id == _SOUND_BGM._SOUND_BGM_NONE)
		{
			stopBGM();
			return;
		}
		// 同じ曲が鳴っていれば鳴らし直さない
		if (bgm.playingBgm != _SOUND_BGM._SOUND_BGM_NONE && SoundManagerInterface.CompareBGMS(bgm.playingBgm, id) && track < 0)
		{
			bgm.playingBgm = id;
			return;
		}

		// 今の曲はサブへ移してフェードアウト、またはすぐ止める
		bgm.channelBgmSub.Stop();
		if (isFadeOut && bgm.channelBgmMain.isPlaying)
		{
			AudioSource old = bgm.channelBgmMain;
			// The two sources swap roles, so the old song keeps playing on what is now the sub
			// source, starting at the current volume and fading to 0 over the fade-out time set
			// below.
			bgm.channelBgmMain = bgm.channelBgmSub;
			bgm.channelBgmSub = old;
			bgm.bgmOldClip = bgm.bgmMainClip;
			bgm.isOldLocal = bgm.isLocal;
			bgm.subVolume = bgm.volume;
			bgm.desiredSubVolume = 0.0f;
		}
		else
		{
			bgm.channelBgmMain.Stop();
			bgm.subVolume = 0.0f;
			bgm.desiredSubVolume = 0.0f;
		}

		// Defaults for the id come from GetBGMSettings. Explicit arguments override them only when
		// given (track 0 or more, points above 0), and isLoop can only turn looping off.
		bgm.ResetForNextSong();
		SoundManagerInterface.GetBGMSettings(id, bgm);
		if (track >= 0) bgm.track = track;
		if (loopPoint > 0.0f) bgm.loopPoint = loopPoint;
		if (startPoint > 0.0f) bgm.startPoint = startPoint;
		bgm.loop = bgm.loop && isLoop;

		string file = bgm.path + bgm.name;
		if (track > 0) file += "_" + track;
		// Marks the id as loading for the duration of the synchronous load, then clears it.
		bgm.loadBgmClip = id;
		bgm.bgmMainClip = Resources.Load<AudioClip>(file);
		bgm.loadBgmClip = _SOUND_BGM._SOUND_BGM_NONE;

		AudioSource main = bgm.channelBgmMain;
		main.clip = bgm.bgmMainClip;
		main.loop = bgm.loop;
		main.pitch = 1.0f;
		bgm.playingBgm = id;
		playCount = count;
		fadeInTime = fadeIn;
		fadeOutTime = fadeOut;
		// With a fade-in the song starts silent, and Update raises it toward desiredVolume over
		// fadeIn seconds.
		bgm.volume = fadeIn > 0.0f ? 0.0f : bgm.desiredVolume;
		ApplyBGMVolume();
		main.Play();
		// Set after Play so that playback begins at the start point.
		main.time = bgm.startPoint;
	}

	//------------------------------------------------------------------
	// BGM
	//------------------------------------------------------------------

	// 今の BGM をフェードアウトしてから _bgm を鳴らします（NONE ならフェードアウトして止めるだけ）
	public void FadeOutToPlay(_SOUND_BGM _bgm, bool fadeIn = false)
	{
		if (!allowNewPlay) return;
		Setup();
		if (bgm.playingBgm == _SOUND_BGM._SOUND_BGM_NONE)
		{
			// With nothing playing there is nothing to fade, so the song starts at once.
			StartBGM(_bgm, -1, 0.0f, 0.0f, true, fadeIn ? 1.0f / BGM_FADE_SPEED : 0.0f, 0.0f, false, -1);
			return;
		}
		// Clearing the fade-in time makes the fade-out run at the default speed, so full volume
		// reaches silence in one second.
		fadeInTime = 0.0f;
		bgm.desiredVolume = 0.0f;
		bgm.queuedClipShouldFadeIn = fadeIn;
		if (_bgm == _SOUND_BGM._SOUND_BGM_NONE)
		{
			// The coroutine waits for silence, then stops. If a later request raises desiredVolume
			// first, it ends without stopping anything.
			StartCoroutine(StopAfterFade());
			return;
		}
		// Update starts this song once the main volume has reached 0.
		bgm.fadeQueuedClip = _bgm;
	}

	IEnumerator StopAfterFade()
	{
		while (bgm.volume > 0.0f && bgm.desiredVolume <= 0.0f) yield return null;
		if (bgm.desiredVolume <= 0.0f)
		{
			stopBGM();
			bgm.desiredVolume = 1.0f;
		}
	}

	// 今の曲が終わったら鳴らす BGM を予約します（何も鳴っていなければすぐ鳴らします）
	public void queueBGM(_SOUND_BGM _bgm, int track = -1, float loopPoint = 0.0f, float startPoint = 0.0f, bool asyncFlag = true)
	{
		Setup();
		// Each call overwrites any earlier entry, so only the most recently queued song is kept.
		bgm.nextQueuedClip = _bgm;
		bgm.nextQueuedClipTrack = track;
		bgm.nextQueuedClipLoopPoint = loopPoint;
		bgm.nextQueuedClipStartPoint = startPoint;
		bgm.nextQueuedClipAsyncFlag = asyncFlag;
		if (bgm.playingBgm == _SOUND_BGM._SOUND_BGM_NONE && allowNewPlay) PlayQueued();
	}

	public void playBGMDelay(float delay, _SOUND_BGM _bgm)
	{
		StartCoroutine(PlayBGMDelay(delay, _bgm));
	}

	IEnumerator PlayBGMDelay(float delay, _SOUND_BGM _bgm)
	{
		// WaitForSeconds uses scaled time, unlike the fades, and allowNewPlay is checked when the
		// delay ends, not when it is scheduled.
		yield return new WaitForSeconds(delay);
		playBGM(_bgm);
	}

	// BGM を鳴らします。playCnt は再生回数（-1 で無制限）、fadeInTime / fadeOutTime はフェードの秒数、
	// isLoop が false ならループしない、isFadeOut が true なら今の曲をサブでフェードアウトさせます。
	public void playBGM(_SOUND_BGM _bgm, int playCnt = -1, float fadeInTime = 0.0f, float fadeOutTime = 0.0f, bool isLoop = true, bool isFadeOut = true)
	{
		if (!allowNewPlay) return;
		Setup();
		// Drops a song waiting on a fade-out so that it cannot replace this one later.
		bgm.fadeQueuedClip = _SOUND_BGM._SOUND_BGM_NONE;
		// Restores a full target only when a fade-out left it at 0; any other level, such as one
		// set by setBgmNextVol, is kept.
		bgm.desiredVolume = bgm.desiredVolume <= 0.0f ? 1.0f : bgm.desiredVolume;
		StartBGM(_bgm, -1, 0.0f, 0.0f, isLoop, fadeInTime, fadeOutTime, isFadeOut, playCnt);
	}

	public void stopBGM()
	{
		Setup();
		StopMain();
		bgm.channelBgmSub.Stop();
		bgm.fadeQueuedClip = _SOUND_BGM._SOUND_BGM_NONE;
	}

	// 今の BGM の音量（フェード中はその途中の値）
	public float getNowVolume()
	{
		Setup();
		return bgm.volume;
	}

	// BGM の音量をこの値へフェードさせます
	public void setBgmNextVol(float vol)
	{
		Setup();
		fadeInTime = 0.0f;
		bgm.desiredVolume = vol;
	}

	// オプションの BGM 音量を読み直します
	public void updateBGMSetting()
	{
		Setup();
		// The option is stored as 0 to 100, with 100 as the default: 40 gives 0.4, and
		// out-of-range values are clamped into 0 to 1.
		bgmVolume = Mathf.Clamp01(ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_BGM, 100) / 100.0f);
		bgm.mute = bgmVolume <= 0.0f;
		ApplyBGMVolume();
	}

	// BGM の音量をすぐに変えます
	public void changeBGMVolume(float vol)
	{
		Setup();
		// Both the current and the target values are set, so Update does not fade the volume back.
		bgm.volume = vol;
		bgm.desiredVolume = vol;
		ApplyBGMVolume();
	}

	// 今の BGM を止めて覚えておきます
	public void pausePlayingBgm()
	{
		Setup();
		// Only the id is kept, so playPauseBgm restarts the song from its start point rather than
		// from where it stopped.
		bgm.pauseBgm = bgm.playingBgm;
		StopMain();
	}

	public void clearPauseBgm()
	{
		Setup();
		bgm.pauseBgm = _SOUND_BGM._SOUND_BGM_NONE;
	}

	// pausePlayingBgm で止めた BGM を鳴らし直します
	public void playPauseBgm()
	{
		Setup();
		_SOUND_BGM paused = bgm.pauseBgm;
		bgm.pauseBgm = _SOUND_BGM._SOUND_BGM_NONE;
		// Replays through playBGM's defaults: an unlimited count, looping, and a fade-out of
		// whatever is playing.
		if (paused != _SOUND_BGM._SOUND_BGM_NONE) playBGM(paused);
	}

	public _SOUND_BGM GetPlayingBGM()
	{
		Setup();
		return bgm.playingBgm;
	}

	//------------------------------------------------------------------
	// SE
	//------------------------------------------------------------------

	// SE を鳴らして、使ったチャンネルの番号を返します（鳴らさなかったときは -1）。
	// overlap が false のとき、同じ SE が鳴っていればそのチャンネルで鳴らし直します。
	public int playSE(_SOUND_SE _se, bool loop = false, bool overlap = false, int priority = 3)
	{
		Setup();
		// Returns -1 while new plays are blocked, for NONE, during native stops, or when the
		// effect has no table entry.
		if (!allowNewPlay || _se == _SOUND_SE._SOUND_SE_NONE || nativeStops.Count > 0) return -1;
		SoundInfo info;
		if (!seInfo.TryGetValue(_se, out info)) return -1;

		int ch = -1;
		if (!overlap)
		{
			for (int i = 0; i < channels.Length; i++)
			{
				if (channels[i].playSeId != _se) continue;
				// 同じフレームに重ねて鳴らさない
				if (channels[i].playSetWait > 0) return i;
				ch = i;
				break;
			}
		}
		if (ch < 0) ch = FindFreeChannel(priority);
		if (ch < 0) return -1;

		// The first play loads the clip synchronously and stores it in the shared entry, so later
		// calls and other channels reuse it. The channel's loading flags are set only while that
		// load runs.
		if (info.seClip == null)
		{
			channels[ch].loadingSe = true;
			channels[ch].loadSeId = _se;
			info.seClip = Resources.Load<AudioClip>(info.seFileName);
			channels[ch].loadingSe = false;
			channels[ch].loadSeId = _SOUND_SE._SOUND_SE_NONE;
		}

		SoundChannel c = channels[ch];
		c.channelSe.Stop();
		c.ResetPitch();
		c.channelSe.clip = info.seClip;
		c.channelSe.loop = loop;
		// The option volume is applied on every play, so a channel always starts at the current
		// setting.
		c.channelSe.volume = seVolume;
		c.channelSe.mute = seVolume <= 0.0f;
		c.channelSe.Play();
		c.playSeId = _se;
		c.playSeLoop = loop;
		c.playSetWait = SE_PLAY_WAIT;
		// The priority is recorded so that later requests can decide whether they may take this
		// channel.
		channelPriority[ch] = priority;
		return ch;
	}

	public int playSE(_SOUND_SE _se, bool loop, bool overlap, uint priority)
	{
		return playSE(_se, loop, overlap, (int)priority);
	}

	// 空いているチャンネル、無ければ priority 以下の優先度で鳴っている一番優先度の低いチャンネル
	int FindFreeChannel(int priority)
	{
		int found = -1;
		for (int i = 0; i < channels.Length; i++)
		{
			// An idle or finished channel is taken immediately, choosing the lowest index first.
			if (channels[i].playSeId == _SOUND_SE._SOUND_SE_NONE || !channels[i].channelSe.isPlaying) return i;
			// Otherwise the channel with the largest priority number that is at least the request
			// is chosen. A request of 3 with busy channels at 1, 3 and 5 takes the one at 5; if
			// every channel's number is below the request, nothing plays.
			if (channelPriority[i] >= priority && (found < 0 || channelPriority[i] > channelPriority[found])) found = i;
		}
		return found;
	}

	public bool checkPlayingSe(_SOUND_SE _se)
	{
		Setup();
		foreach (SoundChannel c in channels)
		{
			if (c.playSeId == _se && c.channelSe.isPlaying) return true;
		}
		return false;
	}

	// ループ再生中の SE を全て止めます
	public void stopLoopSe()
	{
		Setup();
		for (int i = 0; i < channels.Length; i++)
		{
			// Only looping effects are stopped; one-shot effects play to their end.
			if (channels[i].playSeLoop) StopChannel(i);
		}
	}

	public void stopLoopSeChannel(int ch)
	{
		Setup();
		if (ch >= 0 && ch < channels.Length && channels[ch].playSeLoop) StopChannel(ch);
	}

	public void stopAllSE()
	{
		Setup();
		for (int i = 0; i < channels.Length; i++) StopChannel(i);
	}

	public void stopSeChannel(_SOUND_SE_CHANNEL ch)
	{
		Setup();
		int i = (int)ch;
		if (i >= 0 && i < channels.Length) StopChannel(i);
	}

	void StopChannel(int i)
	{
		channels[i].channelSe.Stop();
		channels[i].Reset();
		channels[i].ResetPitch();
	}

	// 種類ごとに SE をロードします。loopMode が true なら１フレームに１つずつ、false ならすぐに全部ロードします。
	public void loadAllSEofType(bool loopMode, params _SOUND_SE_TYPE[] types)
	{
		Setup();
		List<SoundInfo> list = new List<SoundInfo>();
		foreach (SoundInfo info in seInfo.Values)
		{
			// Only unloaded effects of the listed types are gathered, so repeat calls do not load
			// anything twice.
			if (info.seClip == null && Array.IndexOf(types, info.seType) >= 0) list.Add(info);
		}
		if (loopMode)
		{
			// One load per frame. The null check inside skips entries that playSE has loaded in
			// the meantime.
			StartCoroutine(LoadSELoop(list));
			return;
		}
		foreach (SoundInfo info in list) info.seClip = Resources.Load<AudioClip>(info.seFileName);
	}

	IEnumerator LoadSELoop(List<SoundInfo> list)
	{
		foreach (SoundInfo info in list)
		{
			if (info.seClip == null) info.seClip = Resources.Load<AudioClip>(info.seFileName);
			yield return null;
		}
	}

	public void unloadAllSEofType(params _SOUND_SE_TYPE[] types)
	{
		Setup();
		foreach (KeyValuePair<_SOUND_SE, SoundInfo> pair in seInfo)
		{
			if (Array.IndexOf(types, pair.Value.seType) < 0 || pair.Value.seClip == null) continue;
			// Effects that are still sounding stay loaded.
			if (checkPlayingSe(pair.Key)) continue;
			Resources.UnloadAsset(pair.Value.seClip);
			pair.Value.seClip = null;
		}
	}

	// オプションの SE 音量を読み直します
	public void updateSESetting()
	{
		Setup();
		seVolume = Mathf.Clamp01(ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_SE, 100) / 100.0f);
		foreach (SoundChannel c in channels)
		{
			// Also changes channels that are already playing.
			c.channelSe.volume = seVolume;
			c.channelSe.mute = seVolume <= 0.0f;
		}
	}

	public void SetChannelPitch(int ch, float pitch)
	{
		Setup();
		if (ch >= 0 && ch < channels.Length) channels[ch].SetPitch(pitch);
	}

	//------------------------------------------------------------------
	// その他
	//------------------------------------------------------------------

	// ロードしたサウンドを全て手放します（鳴っている SE と BGM は除く）
	public void ReleaseSoundBundle()
	{
		Setup();
		foreach (KeyValuePair<_SOUND_SE, SoundInfo> pair in seInfo)
		{
			if (pair.Value.seClip == null || checkPlayingSe(pair.Key)) continue;
			Resources.UnloadAsset(pair.Value.seClip);
			pair.Value.seClip = null;
		}
		// The current song's clip stays referenced; only the outgoing song's clip is released, and
		// only once the sub source is idle.
		if (!bgm.channelBgmSub.isPlaying) bgm.bgmOldClip = null;
	}

	// 端末側の事情（reason）で音を止めます。全ての reason が Native_ResumeAudio されるまで止めたままです。
	public void Native_StopAudio(string reason)
	{
		Setup();
		// Sources pause only for the first reason; a repeated reason or any further reason is just
		// added to the set.
		if (!nativeStops.Add(reason ?? string.Empty) || nativeStops.Count > 1) return;
		bgm.channelBgmMain.Pause();
		bgm.channelBgmSub.Pause();
		foreach (SoundChannel c in channels) c.channelSe.Pause();
	}

	public void Native_ResumeAudio(string reason)
	{
		Setup();
		// Playback resumes only when the last held reason is removed, and an unknown reason does
		// nothing. Music resumes if a song is set, and only looping effects are played again;
		// Update then frees the paused one-shot channels.
		if (!nativeStops.Remove(reason ?? string.Empty) || nativeStops.Count > 0) return;
		if (bgm.playingBgm != _SOUND_BGM._SOUND_BGM_NONE) bgm.channelBgmMain.Play();
		foreach (SoundChannel c in channels)
		{
			if (c.playSeId != _SOUND_SE._SOUND_SE_NONE && c.playSeLoop) c.channelSe.Play();
		}
	}

	// false の間は新しい BGM・SE の再生を受け付けません
	public void SetAllowNewPlayCommands(bool allow)
	{
		// Blocks playBGM, FadeOutToPlay, playSE and the immediate start in queueBGM. queueBGM
		// still stores the request, and Update can still start queued and fade-queued songs.
		allowNewPlay = allow;
	}
}
