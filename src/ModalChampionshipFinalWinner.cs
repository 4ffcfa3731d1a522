/*
 * Shows the championship final winners for the veteran league and, when present, the rookie
 * league, filling a fixed set of rank slots with each ranked player's monster, score, win counts,
 * name, title and name plate. Initialize reads the veteran result and calls SetUp, which redraws
 * background, logo, heading and slots from m_winnerInfo and m_currentLeagueType. The other-league
 * button switches leagues through ShowRookie and ShowVeteran, which replace both fields before
 * calling SetUp again. m_isLock blocks that button and Hide during a transition; SetUp or
 * _waitLock sets it, and FinishAnimation or _waitLock clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ModalChampionshipFinalWinner : UIWindow
{
	// ----------------------------------------------- 
	// UIパーツ

	[SerializeField] private GameObject[] m_RankUserObjes;
	[SerializeField] private UITexture m_BackGroundTexture;
	[SerializeField] private UILabel m_TitleText;
	[SerializeField] private UIPanel m_BGPanel;
	[SerializeField] private GameObject m_RookieBGObj;
	[SerializeField] private UISprite[] BgDeco;
	[SerializeField] private UISprite[] BgGoddess;
	[SerializeField] private GameObject m_OtherLeagueResultButton;
	[SerializeField] private UILabel m_OtherLeagueResultLabel;
	[SerializeField] private Transform m_LogoObj;
	/// <summary>
	/// Created by the first SetUp call and reused by later ones through UpdateData.
	/// </summary>
	private WidgetChampionshipLogo m_LogoWidget;

	// ------------------------------------------------

	private bool m_isLock = false;		// アニメーション中はtrue
	
	private bool m_AlreadyShowRookie = false;	//ルーキー結果を見たことがあるかどうか

	/// <summary>
	/// Result of the league currently on screen; ShowRookie and ShowVeteran replace it with the
	/// matching entry from the window data.
	/// </summary>
	private ChampionshipFinalWinnerInfo m_winnerInfo = null;
	/// <summary>
	/// Picks the background, the heading text and which league the other-league button switches to.
	/// </summary>
	private PvPInfomation.LeagueLevelType m_currentLeagueType = PvPInfomation.LeagueLevelType.VETERAN;

	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> BgTextureNameDic = new Dictionary<PvPInfomation.LeagueLevelType, string>()
	{
		{ PvPInfomation.LeagueLevelType.VETERAN, "PVP_Winner_Bg_000"},
		{ PvPInfomation.LeagueLevelType.ROOKIE, "PvP_Sky_Blue"},
		{ PvPInfomation.LeagueLevelType.NONE,"PvP_Sky_Blue"},
	};

	/// <summary>
	/// Sprite names for BgDeco by league; NONE shares the rookie sprite here and in the goddess
	/// table, and SetTexture indexes both directly, so a league type absent from them throws
	/// KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> BgDecoNameDic = new Dictionary<PvPInfomation.LeagueLevelType, string>()
	{
		{ PvPInfomation.LeagueLevelType.VETERAN, "PvP_BG_Gold"},
		{ PvPInfomation.LeagueLevelType.ROOKIE, "PvP_BG"},
		{ PvPInfomation.LeagueLevelType.NONE,"PvP_BG"},
		
	};
	
	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> BgGoddessNameDic = new Dictionary<PvPInfomation.LeagueLevelType, string>()
	{
		{ PvPInfomation.LeagueLevelType.VETERAN, "PvP_Goddess_Gold"},
		{ PvPInfomation.LeagueLevelType.ROOKIE, "PvP_Goddess"},
		{ PvPInfomation.LeagueLevelType.NONE,"PvP_Goddess"},
		
	};

	
	/// <summary>
	/// Localization keys naming each league's result, shown on the button that leads to that
	/// league; NONE reuses the rookie key.
	/// </summary>
	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> OtherLeagueButtonLabelKey = new Dictionary<PvPInfomation.LeagueLevelType, string>()
	{
		{ PvPInfomation.LeagueLevelType.VETERAN, "CHAMPIONSHIP_WINNER_VETERAN"},
		{ PvPInfomation.LeagueLevelType.ROOKIE, "CHAMPIONSHIP_WINNER_ROOKIE"},
		{ PvPInfomation.LeagueLevelType.NONE, "CHAMPIONSHIP_WINNER_ROOKIE"},
		
	};

	/// <summary>
	/// Returns an empty string for a league with no key instead of throwing, unlike the direct
	/// indexing used for the background tables.
	/// </summary>
	private static string GetOtherLeagueButtonLabel(PvPInfomation.LeagueLevelType leagueLevelType)
	{
		if (!OtherLeagueButtonLabelKey.ContainsKey(leagueLevelType))
		{
			return string.Empty;
		}
		return UIManager.LocalizeKey(OtherLeagueButtonLabelKey[leagueLevelType]);
	}

	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb);
		
		// The veteran result is always shown first; without it, or without its per-rank results,
		// the window closes at once.
		m_winnerInfo = UIUtil.GetData<ChampionshipFinalWinnerInfo>(data, "veteranResult");
		if(m_winnerInfo == null ||
		   m_winnerInfo.FinalUserResults == null)
		{
			// Calls base.Hide directly, so the m_isLock check in this class's Hide is skipped.
			base.Hide();
			return;
		}
		// The button stays hidden until FinishAnimation and starts labelled with the rookie
		// league, since veteran is shown first.
		UIUtil.SetActive(m_OtherLeagueResultButton, false);
		m_currentLeagueType = PvPInfomation.LeagueLevelType.VETERAN;
		UIUtil.SetText(m_OtherLeagueResultLabel, GetOtherLeagueButtonLabel(PvPInfomation.LeagueLevelType.ROOKIE));
		SetUp(true);
	}

	// ------------------------------------------------

	private void SetUp(bool _playAnim = true)
	{
		SetTexture();
		// Locks only when animating; m_isLock then stays true until FinishAnimation clears it.
		if( _playAnim ) m_isLock = true;

		Dictionary<string, object> logoData = new Dictionary<string, object>
		{
			{"LeagueLevelType", m_currentLeagueType},
			{"roundType", PvPInfomation.RoundType.FINAL},
			{"roundName", m_winnerInfo.RoundName}
		};
		if (m_LogoWidget == null)
		{
			m_LogoWidget = ChampionshipUtil.LoadLogo(m_LogoObj, logoData) as WidgetChampionshipLogo;
		}
		else
		{
			m_LogoWidget.UpdateData(logoData);
		}

		// 称号
		string staffText = UIManager.LocalizeKey("CHAMPIONSHIP_STRONGET_USER");
		if (m_currentLeagueType == PvPInfomation.LeagueLevelType.ROOKIE)
		{
			staffText = UIManager.LocalizeKey("CHAMPIONSHIP_ROOKIE_STRONGET_USER");
		}
		// EventCount fills the placeholder in the localized heading; the rookie league uses its
		// own key.
		m_TitleText.text = UIUtil.Format(staffText, m_winnerInfo.EventCount);

		// Ranks outside 1..m_RankUserObjes.Length are ignored by SetUserInfo, and slots with no
		// entry are hidden.
		for (int i = 0; i < m_RankUserObjes.Length; i++)
		{
			// Example: with three slots and results for ranks 1 and 3, slots 0 and 2 are shown and
			// slot 1 is hidden.
			UIUtil.SetActive(m_RankUserObjes[i], m_winnerInfo.FinalUserResults.ContainsKey(i + 1));
		}
		foreach( int rank in m_winnerInfo.FinalUserResults.Keys )
		{
			SetUserInfo(rank, m_winnerInfo.FinalUserResults[rank]);
		}

		// Without _playAnim (returning to veteran, or viewing rookie again) the slots change at
		// once and the BGM is left as it is.
		if( _playAnim && m_animation != null )
		{
			// 演出用のSE・BGM
			GameSoundManager.Instance.FadeOutToPlay(GameSoundManager._SOUND_BGM._SOUND_BGM_NONE);
			m_animation.enabled = true;
			m_animation.Play("ChampionshipFinalWinner");
		}
	}

	//背景のセットアップ
	private void SetTexture()
	{
		// Only the veteran league loads a texture; if the lookup returns null the previous texture
		// stays, and the rookie view uses m_RookieBGObj instead.
		if (m_currentLeagueType == PvPInfomation.LeagueLevelType.VETERAN)
		{
			Texture bgTexture = AssetManager.PvP.GetTexture(BgTextureNameDic[m_currentLeagueType]);
			if (bgTexture != null)
			{
				m_BackGroundTexture.mainTexture = bgTexture;
			}
		}

		// For NONE both background objects end up hidden.
		UIUtil.SetActive(m_RookieBGObj, m_currentLeagueType == PvPInfomation.LeagueLevelType.ROOKIE);
		UIUtil.SetActive(m_BackGroundTexture.gameObject, m_currentLeagueType == PvPInfomation.LeagueLevelType.VETERAN);
		
		for (int i = 0; i < BgDeco.Length; i++)
		{
			BgDeco[i].spriteName = BgDecoNameDic[m_currentLeagueType];
		}
		for (int i = 0; i < BgGoddess.Length; i++)
		{
			BgGoddess[i].spriteName = BgGoddessNameDic[m_currentLeagueType];
		}
	}
	
	private void SetUserInfo(int _rank, ChampionshpResultUserInfoForFinal _data)
	{
		// Out-of-range ranks, such as 0 or 4 with three slots, are skipped without any message.
		if (_rank < 1 || _rank > m_RankUserObjes.Length )
		{
			return;
		}

		var obj = m_RankUserObjes[_rank - 1 ];
		
		if (obj == null)
		{
			Debug.LogError("object is null");
			return;
		}

		// The child paths below are fixed names in the slot object; each slot needs all of them.
		var monster = obj.transform.FindChild("monster").GetComponent<UITexture>();

		var rank = obj.transform.FindChild("RankinDetail/T_RankingNum").GetComponent<UILabel>();
		var daily = obj.transform.FindChild("RankinDetail/T_Daily").GetComponent<UILabel>();
		var weekly = obj.transform.FindChild("RankinDetail/T_Weekly").GetComponent<UILabel>();

		var name = obj.transform.FindChild("Name").GetComponent<UILabel>();
		var titleText = obj.transform.FindChild("Name/TitlePosition/TitleText").GetComponent<UILabel>();
		var honorIcon = obj.transform.FindChild("Name/TitlePosition/Crown/Honor_Icon").GetComponent<UITexture>();
		var honorFrame = obj.transform.FindChild("Name/TitlePosition/Crown/Honor_frame_sprite").GetComponent<UISprite>();
		var honorFrameGold = obj.transform.FindChild("Name/TitlePosition/Crown/Honor_frame_tex").GetComponent<UITexture>();
		var honorFreeIcon = obj.transform.FindChild("Name/TitlePosition/Crown/Honor_Icon_free").GetComponent<UITexture>();
		var namePlate = obj.transform.FindChild("Name/NamePlate").GetComponent<UISprite>();

		var skinId = _data.SkinID;
		MonsterManager.SetMonsterTexture(_data.MonsterID, monster, null, true, false, skinId );
		// The rank label receives Score, while the daily and weekly labels get QualifyingWinCount
		// and SemiFinalWinCount through localized formats.
		rank.text = _data.Score.ToString();
		daily.text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WINNER_RESULT_DAILY"), _data.QualifyingWinCount);
		weekly.text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WINNER_RESULT_WEEKLY"), _data.SemiFinalWinCount);
		name.text = _data.NickName;

		var tmpTexture = honorFrameGold;
		UserTitle.SetupTitle( titleText, honorFrame, honorIcon, _data.TitleId, false, tmpTexture, honorFreeIcon );
		namePlate.spriteName = UserFrame.GetNameFrameSprite(_data.FrameId);

	}


	private void FinishAnimation()
	{

		m_isLock = false;

		// The other-league button appears only once the opening animation ends, and only if m_data
		// holds a veteran result.
		UIUtil.SetActive(m_OtherLeagueResultButton, UIUtil.GetData<ChampionshipFinalWinnerInfo>(m_data, "veteranResult") != null);
		
	}


	



	public void OnTap_OtherLeagueLevel()
	{

		// Taps during an animation or the half-second lock are ignored; with NONE as the current
		// league the switch does nothing.
		if (m_isLock) return;

		switch (m_currentLeagueType)
		{
			case PvPInfomation.LeagueLevelType.ROOKIE:

				ShowVeteran();
				
				break;
			
			case PvPInfomation.LeagueLevelType.VETERAN:
				
				ShowRookie();
				
				break;
		}

	}

	//ルーキーの結果を見る
	private void ShowRookie()
	{
		// ルーキー用データに入れ替え
		m_winnerInfo = UIUtil.GetData<ChampionshipFinalWinnerInfo>(m_data, "rookieResult");

		// Without a rookie result the screen is not redrawn.
		if (m_winnerInfo == null)
		{
			return;
		}

		//変更前のLevelTypeを入れておいて前のリーグに戻れるようにする
		UIUtil.SetText(m_OtherLeagueResultLabel, GetOtherLeagueButtonLabel(m_currentLeagueType));

		
		// The label was set from the old league first, so after this switch the button names the
		// league just left.
		m_currentLeagueType = PvPInfomation.LeagueLevelType.ROOKIE;
		
		// The first rookie view plays the full animation and lock; later views redraw at once and
		// hold only the 0.5-second lock from _waitLock.
		SetUp(!m_AlreadyShowRookie);

		if (m_AlreadyShowRookie)
		{
			StartCoroutine(_waitLock());
		}
		
		// Set after SetUp so the first call still sees false and animates.
		m_AlreadyShowRookie = true;
	}

	
	//ベテランの結果を見る
	private void ShowVeteran()
	{
		// ベテラン用データに入れ替え
		m_winnerInfo = UIUtil.GetData<ChampionshipFinalWinnerInfo>(m_data, "veteranResult");

		if (m_winnerInfo == null)
		{
			return;
		}


		//変更前のLevelTypeを入れておいて前のリーグに戻れるようにする
		UIUtil.SetText(m_OtherLeagueResultLabel, GetOtherLeagueButtonLabel(m_currentLeagueType));

		m_currentLeagueType = PvPInfomation.LeagueLevelType.VETERAN;
		// Returning to veteran never replays the animation; the coroutine sets m_isLock before its
		// first yield, so the lock is on before SetUp runs.
		StartCoroutine(_waitLock());
		SetUp(false);
	}



	private IEnumerator _waitLock()
	{
		// Holds taps and Hide off for 0.5 seconds, then unlocks whatever else is running.
		m_isLock = true;
		yield return new WaitForSeconds(0.5f);
		m_isLock = false;
	}
	
	// ------------------------------------------------

	public override void Hide()
	{
		// While locked, Hide requests are dropped, not delayed.
		if (m_isLock) return;

		base.Hide();
	}


	private void BGM_START()
	{
		// Starts the looping semifinal jingle; _PlayBgm then queues the battle BGM one second
		// later.
		GameSoundManager.Instance.playBGM( GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_SEMIFINAL, playCnt: -1, fadeInTime: 0.0f, fadeOutTime: 0.0f, isLoop: true, isFadeOut: true);
		StartCoroutine(_PlayBgm());
	}

	private IEnumerator _PlayBgm()
	{
		yield return new WaitForSeconds(1.0f);
		GameSoundManager.Instance.queueBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_BATTLE, 24, 0.0f, 13.5f, true);
	}


	// ------------------------------------------------ 
	// SE
	
	private void SE_WINNER_TITLE()
	{
		// Each SE_ method plays one fixed sound effect and does nothing else.
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENCOUNT_BOSS );
	}

	private void SE_WHITE_FLASH()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_OPEN );
	}

	private void SE_WHITE_FLASH_IMPACT()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_HERO_FLASH );
	}

	private void SE_USERMOVE()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FADEOUT );
	}

	private void SE_VICTORY()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_GACHA_STAR_FLY );
	}

	private void SE_VICTORY_AFTER()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_OVER );
	}
	
}
