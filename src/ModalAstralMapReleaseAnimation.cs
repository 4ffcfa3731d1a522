/*
 * Shows the astral map release modal for one monster. Initialize loads the monster master data,
 * shows its name and its attribute door effect, and requests its image. startAnim waits until
 * SetMonsterImage reports the image ready, or until three download attempts have been used, then
 * plays the normal clip or the rare boss clip. Hide fast-forwards a playing clip on the first call
 * and closes the window on a later call. OnFinal restores the chat overlay and may open a one-time
 * rare boss tutorial, and PlaySe maps sequence numbers to sound effects.
 */
#define CONDITION_BRANCH_DEFINE
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>星墳　モーダル解放表示演出</summary>
public class ModalAstralMapReleaseAnimation : UIWindow
{
	#region SerializeField
	[SerializeField] private UILabel m_monsterNameLabel;
	[SerializeField] private UILabel m_rareMonsterNameLabel;
    [SerializeField] private	UITexture			m_monsterImage;
    [SerializeField] private	GameObject[]		m_attributeEffects;
	#endregion

	#region Member Variables
	/// <summary>
	/// Set by startAnim. Until then Hide ignores taps and the shock sound loop does not run.
	/// </summary>
	private bool				m_animationStarted	= false;
	/// <summary>
	/// startAnim waits on this. It becomes true once the image is set or the download attempts run
	/// out.
	/// </summary>
	private bool				m_downloaded		= false;

	private	int					m_monsterId			= 0;
	/// <summary>
	/// Number of download attempts so far, capped at three.
	/// </summary>
	private	int					m_retries			= 0;
	private	int					m_attributeIndex;
	private bool				isRareBoss = false;
	#endregion

	#region Constants
	/// <summary>
	/// PlaySe compares its int argument against these values, so 0 is APPEAR_DOOR and 5 is
	/// BIRI_BIRI.
	/// </summary>
	private enum SE_SEQUENCE : int
	{
		APPEAR_DOOR,
		VIBRATE_DOOR,
		OPEN_DOOR,
		GO_TO_ANOTHER,
		APPERA_MONSTER,
		BIRI_BIRI,
	};
	#endregion

	#region Public Interface
	/// <summary>初期化。</summary>
    /// <param name="cb">コールバック指示。</param>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_monsterId = UIUtil.GetData<int>(data, "MonsterId", 0);

		isRareBoss = UIUtil.GetData<bool>(data, "isRareBoss", false);

		monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( m_monsterId );
		if (monsterData == null)
		{
			// For an unknown monster, the window closes through the base Hide, which bypasses the
			// override that would ignore the call before the animation starts.
			base.Hide();
			return;
		}

		// Every attribute effect starts off, so at most one is shown.
		for(int i = 0; i < m_attributeEffects.Length; i++)
		{
			m_attributeEffects[i].SetActive(false);
		}

        if (monsterData != null)
        {
			// モンスターの画像を設定
			SetMonsterImage();

			m_monsterNameLabel.text = monsterData.MonsterName;
			m_rareMonsterNameLabel.text = monsterData.MonsterName;

			// モンスターの属性によるモーダル扉演出の塗りに切り替え
			m_attributeIndex	= monsterData.Attribute - 1;

			if(	m_attributeIndex >= 0 &&
				m_attributeIndex < m_attributeEffects.Length)
			{
				m_attributeEffects[ m_attributeIndex ].SetActive( true );

			}

		}
		else
        {
			m_monsterNameLabel.text = string.Empty;
			m_rareMonsterNameLabel.text = string.Empty;
		}

		Singleton<ChatManager>.Instance.HideOverlayChat ();

		StartCoroutine( startAnim() );

	}

	/// <summary>モンスターのテクスチャを設定する。</summary>
	private void SetMonsterImage()
	{
		// D4 pads the id to four digits, so id 12 gives monster_0012.
		string	monsterImageName = "Images/QuestMonster/monster_" + m_monsterId.ToString( "D4" );

        //イメージ取得
        if (AssetManager.IsImageExists(monsterImageName))
		{
			MonsterManager.SetMonsterTexture(m_monsterId, m_monsterImage, null);
			m_downloaded	= true;
		}
        else
		{
			if(	m_retries < 3)
			{
				m_downloaded = false;
				List<int> monsters = new List<int>();
				monsters.Add(m_monsterId);
				APIAccessParameter paramter = new APIAccessParameter();
				paramter.m_naMonsterIdsForConsume = monsters.ToArray();
				// DownloadFinish is named as both the success and the failure callback, so either
				// outcome runs this check again.
				APIAgent.Instance.Access( APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "DownloadFinish", "DownloadFinish", paramter, false);
				m_retries++;
			}
			else
			{
				// After three attempts the animation goes ahead without the image.
				m_downloaded	= true;
			}
		}
	}

	/// <summary>ダウンロード完了側。</summary>
	private void DownloadFinish()
	{
		SetMonsterImage();
	}

	/// <summary>アニメを実行する処理。</summary>
	private IEnumerator startAnim()
	{
		yield return new WaitForEndOfFrame();

		// Checks every frame. SetMonsterImage, or running out of retries, eventually sets this
		// flag.
		while( !m_downloaded )
		{
			yield return new WaitForEndOfFrame();
		}


		m_animationStarted	= true;

		if ( m_animation != null )
		{
			if (isRareBoss)
			{
				m_animation.Play("ModalAstralMapReleaseRareAnimation");
			}
			else
			{
				m_animation.Play();
			}
		}


	}

	/// <summary>アニメーションタップ時のイベント。</summary>
	public override void Hide()
    {
		if( !m_animationStarted )
        {
			return;
		}

		// A tap while a clip plays jumps every state to 99% and returns. The window closes only on
		// a tap after playback ends.
		if( m_animation != null && m_animation.isPlaying )
        {
			foreach( AnimationState state in m_animation )
            {
				state.normalizedTime	= 0.99f;

			}

			return;
		}

		// The shock sound loop was started by name, so it can be stopped by name here.
		StopCoroutine("_playSE");
		base.Hide();
	}

	public override void OnFinal()
	{
		Singleton<ChatManager>.Instance.ShowOverlayChat (null, null);
		OpenSubTuto();
		base.OnFinal();
	}

	public void OpenSubTuto()
	{
		//レアボス解放時
		if (isRareBoss && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.RAREBOSS_SUB_TUTO) == 0)
		{
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.RAREBOSS_SUB_TUTO, 1);
			TeldevoPrefs.Save();

			UIUtil.OpenSlideHelp(new List<List<string>>() { new List<string>() { "ASTRAL_RAREBOSS_SUBTUTO_01", "Tutorial_AstralMap_Release_004" } });
		}
	}

	public void PlaySe(int sequence)
	{
        switch (sequence)
        {
            //扉が出現する時
            case (int)SE_SEQUENCE.APPEAR_DOOR:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_APPEAR, false, false, 3);
                break;
            //扉が揺れる時
            case (int)SE_SEQUENCE.VIBRATE_DOOR:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_SWAY, false, false, 3);
                break;
            //扉が開く時
            case (int)SE_SEQUENCE.OPEN_DOOR:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_OPEN, false, false, 3);
                break;
            //別次元の移動
            case (int)SE_SEQUENCE.GO_TO_ANOTHER:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DIMENSION_ENTER, false, false, 3);
                break;
            //モンスター出現
            case (int)SE_SEQUENCE.APPERA_MONSTER:
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_MONTER_APPERAR, false, false, 3);
                break;
            //びりびり音
            case (int)SE_SEQUENCE.BIRI_BIRI:
                // Started by name so that Hide can stop it.
                StartCoroutine("_playSE");
                break;
        }
	}

	private IEnumerator _playSE()
    {
        // Plays again every 1 to 3 seconds (Random.value times 2, plus 1) for as long as both
        // flags are true.
        while (m_downloaded && m_animationStarted)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_SHOCK, false, false, 3);
            yield return new WaitForSeconds((UnityEngine.Random.value * 2.0f) + 1.0f);
        }
    }
    #endregion
}
