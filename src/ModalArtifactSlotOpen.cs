/*
 * Shows the artifact slot unlock modal. Initialize writes the localized message with the user's
 * current slot count, plays the Unlock clip and starts a 5 second timer, after which DialogTapped
 * can close the window.
 */
#define CONDITION_BRANCH_DEFINE
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// アーティファクトスロット解放演出クラス
/// </summary>
public class ModalArtifactSlotOpen : UIWindow
{
	#region Constants
	/// <summary>
	/// Taps are ignored for this many seconds after Initialize.
	/// </summary>
	private const float WAIT_TAP_SEC = 5f;
	#endregion

	#region SerializeField
	[SerializeField] private UILabel m_artifactOpenText;
	[SerializeField] private Animation m_artifactAnimation;
	#endregion

	#region Member Variables
	private bool m_lock = true;
	#endregion
	
	#region Public Interface
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// The user's current artifact slot count from the user data fills the placeholder.
		m_artifactOpenText.text = string.Format(UIManager.LocalizeKey("ARTIFACT_SLOT_OPEN_TEXT", "{0}つのアーティファクトを\nセットできるようになりました！")
			, masterDataManager.Instance.userDataInfo.ArtifactSlotNum);
		if (m_artifactAnimation != null)
		{
			m_artifactAnimation.Play("Unlock");
		}

        m_lock = true;

		ShowUI();
	}

	/// <summary>
	/// Uiダイアログの初期設定
	/// </summary>
	protected void ShowUI()
	{
		StartCoroutine(co_waitForTheTap());
	}

	/// <summary>
	/// いきなりタップできない仕組み
	/// </summary>
	/// <returns>The for the tap.</returns>
	IEnumerator co_waitForTheTap()
	{
		yield return new WaitForSeconds(WAIT_TAP_SEC);
		m_lock = false;
	}

	public void DialogTapped()
	{
		if (!m_lock)
		{
			Hide();
		}
	}

	public override void Hide()
    {
		base.Hide();
	}

	/// <summary>
	/// This empty override means the back action does nothing, so a tap is the only way to close
	/// the window.
	/// </summary>
	public override void OnBack()
	{
	}

	/// <summary>
	/// Each PlaySE_ method plays one fixed sound effect once. Nothing in this class calls them.
	/// </summary>
	public void PlaySE_Cyclone()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_FLASH, false, false, 3);
	}
	public void PlaySE_ChainFlash()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_COIN, false, false, 3);
	}
	public void PlaySE_ChainBroken()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_WIN_SHINE, false, false, 3);
	}
	public void PlaySE_TextBan()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVENT_MONSTER_TITLE, false, false, 3);
	}
	#endregion
}
