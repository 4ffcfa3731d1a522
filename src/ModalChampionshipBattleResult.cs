/*
 * Plays the animated result screen for the player's latest championship round. Initialize reads
 * the round data, result type and result text and fills the stat labels. It then branches on round
 * type and result type to one Show method, which stops the current BGM and fires one Animator
 * trigger. The parameterless sound and BGM methods and UnLock have no caller in this class. Hide
 * is ignored until UnLock clears m_lock, so the early exits in Initialize call base.Hide directly
 * to close the window anyway.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipBattleResult : UIWindow
{
	private const float TOUCH_PROTECTION_TIME = 3f;

	private const float WIN_LOSE_ANIMATION_TIME = 2f;

	private const float COIN_COUNTUP_WAIT_TIME = 0.5f;

	private const float ONE_COUNT_ANIMATION_RATE = 0.15f;

	[SerializeField]
	private UILabel m_WinMainRankLabel;

	[SerializeField]
	private UILabel m_LoseMainRankLabel;

	[SerializeField]
	private UILabel m_RankingClear;

	[SerializeField]
	private UILabel m_allWinPoint;

	[SerializeField]
	private UILabel m_battleCount;

	[SerializeField]
	private UILabel m_winCount;

	[SerializeField]
	private UILabel m_loseCount;

	[SerializeField]
	private UILabel m_crushNum;

	[SerializeField]
	private GameObject m_LoseNumObj;

	[SerializeField]
	private GameObject m_Logo;

	private ChampionshipTopInfo m_topInfo;

	private Animator m_anim;

	private int m_resultType;

	private string m_resultText;

	private bool m_ShowReulstRanking;

	private int m_resultValue;

	/// <summary>
	/// Starts true, so the overridden Hide does nothing; only UnLock clears it, and it also enables
	/// closing on an outside touch.
	/// </summary>
	private bool m_lock = true;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_anim = base.gameObject.GetComponent<Animator>();
		m_topInfo = UIUtil.GetData<ChampionshipTopInfo>(data, "topInfo", null);
		m_resultType = UIUtil.GetData(data, "resultType", 0);
		m_resultText = UIUtil.GetData<string>(data, "resultText", null);
		// Defaults to true when the key is absent; only ShowLose reads it.
		m_ShowReulstRanking = UIUtil.GetData(data, "showRanking", true);
		// If any piece of input is missing, the window closes at once without loading the logo or
		// starting an animation.
		if (m_topInfo == null || m_resultType == 0 || string.IsNullOrEmpty(m_resultText))
		{
			base.Hide();
			return;
		}
		Dictionary<string, object> dictionary;
		Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
		dictionary2.Add("useRecent", true);
		dictionary = dictionary2;
		ChampionshipUtil.LoadLogo(m_Logo, dictionary);
		SetBattleData();
		// Outside taps stay disabled until UnLock turns them back on.
		CloseOnOutsideTouch = false;
		AllocateFunc();
		Singleton<ChatManager>.Instance.HideOverlayChat();
		ShowScreenShotOverlay();
	}

	private void AllocateFunc()
	{
		// RoundType 2 goes to the final handler, while 1 and 0 both end in AllocateAnimFunc; any
		// other value hides the window.
		switch (m_topInfo.RecentData.RoundType)
		{
		case 2:
			ShowFinal();
			break;
		case 1:
			ShowSemiFinal();
			break;
		case 0:
			ShowQualifying();
			break;
		default:
			base.Hide();
			break;
		}
	}

	private void SetBattleData()
	{
		m_allWinPoint.text = m_topInfo.RecentData.WinPoint.ToString();
		m_battleCount.text = m_topInfo.RecentData.BattleCount.ToString();
		m_winCount.text = m_topInfo.RecentData.WinCount.ToString();
		m_loseCount.text = m_topInfo.RecentData.LoseCount.ToString();
		m_crushNum.text = m_topInfo.RecentData.CrushNum.ToString();
		m_RankingClear.text = m_resultText;
	}

	/// <summary>
	/// Same mapping as AllocateAnimFunc except result type 1, which fires the ChampionAll trigger
	/// instead of Campion.
	/// </summary>
	private void ShowFinal()
	{
		switch (m_resultType)
		{
		case 1:
			ShowFinalChampion();
			break;
		case 2:
			ShowWin();
			break;
		case 3:
			ShowLose();
			break;
		case 4:
			ShowSecondChampion();
			break;
		case 5:
			ShowThroughGame();
			break;
		default:
			base.Hide();
			break;
		}
	}

	private void ShowSemiFinal()
	{
		AllocateAnimFunc();
	}

	private void ShowQualifying()
	{
		AllocateAnimFunc();
	}

	/// <summary>
	/// Maps result types 1 to 5 onto champion, win, lose, second and breakthrough triggers; 0 is
	/// rejected earlier in Initialize, and any other value hides the window.
	/// </summary>
	private void AllocateAnimFunc()
	{
		switch (m_resultType)
		{
		case 1:
			ShowChampion();
			break;
		case 2:
			ShowWin();
			break;
		case 3:
			ShowLose();
			break;
		case 4:
			ShowSecondChampion();
			break;
		case 5:
			ShowThroughGame();
			break;
		default:
			base.Hide();
			break;
		}
	}

	private void ShowFinalChampion()
	{
		// Without an Animator nothing happens here, not even stopping the BGM.
		if (!(m_anim == null))
		{
			GameSoundManager.Instance.stopBGM();
			m_anim.SetTrigger("ChampionAll");
		}
	}

	private void ShowChampion()
	{
		Debug.Log("call ShowChampion");
		if (!(m_anim == null))
		{
			GameSoundManager.Instance.stopBGM();
			m_anim.SetTrigger("Campion");
		}
	}

	private void ShowWin()
	{
		Debug.Log("call ShowWin");
		if (!(m_anim == null))
		{
			GameSoundManager.Instance.stopBGM();
			// Win and breakthrough both write the rank into the win label; the lose case uses its
			// own label.
			m_WinMainRankLabel.text = m_topInfo.RecentData.Ranking.ToString();
			m_anim.SetTrigger("Clear");
		}
	}

	private void ShowSecondChampion()
	{
		Debug.Log("call ShowSecondChampion");
		if (!(m_anim == null))
		{
			GameSoundManager.Instance.stopBGM();
			m_anim.SetTrigger("Second");
		}
	}

	private void ShowThroughGame()
	{
		Debug.Log("call ShowThroughGame");
		if (!(m_anim == null))
		{
			GameSoundManager.Instance.stopBGM();
			m_WinMainRankLabel.text = m_topInfo.RecentData.Ranking.ToString();
			m_anim.SetTrigger("Breakthrough");
		}
	}

	private void ShowLose()
	{
		Debug.Log("call ShowLose");
		if (!(m_anim == null))
		{
			// With ranking hidden, the rank number object is switched off and the lose label is
			// left unset.
			if (!m_ShowReulstRanking)
			{
				UIUtil.SetActive(m_LoseNumObj, false);
				m_anim.SetTrigger("Lose");
				return;
			}
			m_LoseMainRankLabel.text = m_topInfo.RecentData.Ranking.ToString();
			m_anim.SetTrigger("Lose");
		}
	}

	private void ShowScreenShotOverlay()
	{
		// The overlay is shown only when screenshots are enabled, but OnFinal destroys it by name
		// either way.
		if (masterDataManager.Instance.UseScreenShot)
		{
			UIManager.ShowOverlay("ScreenShotOverlay", null, null);
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
		UIManager.Internal.DestroyOverlay("ScreenShotOverlay");
	}

	private void SE_WIN_TITLE()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_WIN_TITLE, false, false, 3);
	}

	private void SE_FIREWORKS()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_FIREWORKS, false, false, 3);
	}

	private void SE_WIN_SHINE()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_WIN_SHINE, false, false, 3);
	}

	private void SE_GLOW()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_GLOW, false, false, 3);
	}

	private void SE_ARENA_BOX_OUT()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, false, 3);
	}

	private void SE_RESULT_ROLL()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_RESULT_ROLL, false, false, 3);
	}

	/// <summary>
	/// Result type 1 plays a round-specific jingle, and 2, 4 and 5 go straight to the stage result
	/// BGM. A lose (3) starts no BGM, so the music stopped by ShowLose stays off.
	/// </summary>
	private void BEAT_BGM()
	{
		switch (m_resultType)
		{
		case 1:
			bgmJingle();
			break;
		case 2:
		case 4:
		case 5:
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_RESULT, -1, 0f, 0f, true, true);
			break;
		}
	}

	private void bgmJingle()
	{
		switch (m_topInfo.RecentData.RoundType)
		{
		case 2:
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_FINAL, -1, 0f, 0f, true, true);
			// Started by name so that Hide can cancel it with StopCoroutine using the same string;
			// a RoundType outside 0 to 2 plays nothing.
			StartCoroutine("_waitStageResult");
			break;
		case 1:
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_SEMIFINAL, -1, 0f, 0f, true, true);
			StartCoroutine("_waitStageResult");
			break;
		case 0:
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_QUALIFYING, -1, 0f, 0f, true, true);
			StartCoroutine("_waitStageResult");
			break;
		}
	}

	/// <summary>
	/// After three seconds the stage result BGM goes through queueBGM rather than playBGM.
	/// </summary>
	private IEnumerator _waitStageResult()
	{
		yield return new WaitForSeconds(3f);
		GameSoundManager.Instance.queueBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_RESULT, -1, 0f, 0f, true);
	}

	private void UnLock()
	{
		if (m_lock)
		{
			CloseOnOutsideTouch = true;
			m_lock = false;
		}
	}

	public override void Hide()
	{
		Debug.Log("hide called");
		if (!m_lock)
		{
			// Cancelling the pending coroutine keeps the stage result BGM from being queued after
			// the window has closed.
			StopCoroutine("_waitStageResult");
			base.Hide();
		}
	}
}
