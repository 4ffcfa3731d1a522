/*
 * Plays the seal-release reveal for one monster, whose id comes from the data passed to
 * Initialize. Initialize looks up the monster's master data and closes at once if there is none;
 * otherwise it sets the name, attribute effect, seal colour and textures, then starts startAnim.
 * SetMonsterImage either applies the monster texture or requests a download whose callback calls
 * it again, until the image exists or three requests have been made. startAnim polls m_downloaded
 * and only then plays the animation and sets m_animationStarted. That flag gates Hide and the
 * looping shock sound started by PlaySe, and OnFinal shows the overlay chat that Initialize hid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// わくわくの実封印解放演出するモーダル.
/// </summary>
public class ModalEncounterReleaseAnimation : UIWindow
{
	/// <summary>
	/// Values 0 to 5 in this order match the integer cases that PlaySe switches on.
	/// </summary>
	private enum SE_SEQUENCE
	{
		APPEAR_DOOR,            //1. ドア出現
		VIBRATE_DOOR,           //2. ドアゆらゆら
		OPEN_DOOR,              //3. ドア開き始め
		GO_TO_ANOTHER,          //4. 異世界移動
		APPERA_MONSTER,         //5. モンスター出現
		BIRI_BIRI,              //6. びりびり
	}

	[SerializeField]
    private UILabel m_monsterNameLabel = null;

	[SerializeField]
	private UITexture m_monsterImage = null;
	
	[SerializeField]
	private UITexture m_titleImage = null;

	[SerializeField]
	private UITexture[] m_doorImage = null;

	[SerializeField]
	private UITexture m_frameImage = null;

	[SerializeField]
	private GameObject m_doorEffects = null;

	[SerializeField]
	private GameObject[] m_attributeEffects = null;

	[SerializeField]
	private ParticleColorChange m_particleColorChange = null;
	
	/// <summary>
	/// Hide does nothing and the shock loop never runs until startAnim sets this.
	/// </summary>
	private bool m_animationStarted = false;
	/// <summary>
	/// Set true once the image exists or the retries run out, and startAnim waits on it.
	/// </summary>
	private bool m_downloaded = false;

	private int m_monsterId = 0;
	/// <summary>
	/// Counts download requests, so at most three are made before the animation goes ahead without
	/// the image.
	/// </summary>
	private int m_retries = 0;

	private int m_attributeIndex = 0;

    /// <summary>
    /// モーダルに渡されたパラメータを使って初期化する
    /// </summary>
    /// <param name="data">パラメータ</param>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string,object>> cb)
    {
        base.Initialize(data, cb);
		
		// A missing key gives 0, and the master lookup below then decides whether the modal stays
		// open.
		m_monsterId = UIUtil.GetData<int>(data, "monsterId", 0);

		monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(m_monsterId);

		if (monsterMasterData == null)
		{
			// base.Hide is called directly because the overridden Hide returns early while
			// m_animationStarted is still false.
			base.Hide();
			return;
		}

		// All effects are turned off first so that at most one, the monster's own attribute, is
		// left active.
		for (int i = 0; i < m_attributeEffects.Length; i++)
		{
			m_attributeEffects[i].SetActive(false);
		}

        if (monsterMasterData != null)
        {
            SetMonsterImage();
            m_monsterNameLabel.text = monsterMasterData.MonsterName;
            // Attribute is 1-based: Attribute 3 turns on m_attributeEffects[2], and 0 or an
            // out-of-range value leaves all of them off.
            m_attributeIndex = monsterMasterData.Attribute - 1;
			if (m_attributeIndex >= 0 && m_attributeIndex < m_attributeEffects.Length)
			{
				m_attributeEffects[m_attributeIndex].SetActive(true);
			}
			// 封印石の色味変更.
			if( m_particleColorChange != null )
			{
				m_particleColorChange.changeColor( (monsterMasterData.MONSTER_ATTRIBUTE)monsterMasterData.Attribute, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE );
			}
		}
        else
        {
            m_monsterNameLabel.text = string.Empty;
        }


		AssetManager.MapEventObjects.SetTexture(m_titleImage, "encounter_logo", null);
		AssetManager.MapEventObjects.SetTexture(m_frameImage, "Encounter_Map_obj_01", null);

		// One texture is shared by every door image.
		Texture texture = AssetManager.MapEventObjects.GetTexture("Encounter_Map_obj_02");

		foreach (UITexture uiTexture in m_doorImage)
		{
			uiTexture.mainTexture = texture;
		}

		// OnFinal shows the overlay chat again.
		Singleton<ChatManager>.Instance.HideOverlayChat();

		StartCoroutine(startAnim());
    }

	private void SetMonsterImage()
	{
		// For id 12 the path is "Images/QuestMonster/monster_0012".
		string uri = string.Format("Images/QuestMonster/monster_{0}", m_monsterId.ToString("D4"));

		if (AssetManager.IsImageExists(uri))
		{
			MonsterManager.SetMonsterTexture(m_monsterId, m_monsterImage, null, true, false, 0);
			m_downloaded = true;
		}
		else if (m_retries < 3)
		{
			m_downloaded = false;

			List<int> list = new List<int>();
			list.Add(m_monsterId);
			APIAccessParameter aPIAccessParameter = new APIAccessParameter();
			aPIAccessParameter.m_naMonsterIdsForConsume = list.ToArray();
			// DownloadFinish is named in both string arguments, so either one leads back into
			// SetMonsterImage, which checks again for the image.
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "DownloadFinish", "DownloadFinish", aPIAccessParameter, false);
			m_retries++;
		}
		else
		{
			// Giving up still sets the flag, so startAnim stops waiting and the animation plays
			// without the monster image.
			m_downloaded = true;
		}
	}

	private void DownloadFinish()
	{
		SetMonsterImage();
	}

	private IEnumerator startAnim()
	{
		// Waits at least one end of frame even when the image was already there.
		yield return new WaitForEndOfFrame();

		while (!m_downloaded)
		{
			yield return new WaitForEndOfFrame();
		}

		m_animationStarted = true;

		if (m_animation != null)
		{
			m_animation.Play();
		}
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public override void Hide()
	{
		// Close requests made while the image is still loading are ignored.
		if (!m_animationStarted)
		{
			return;
		}

		if (m_animation != null && m_animation.isPlaying)
		{
			// While the animation is playing, each state jumps to 99% and the door effects are
			// hidden, and the modal stays open; a Hide after playback has stopped closes it.
			foreach (AnimationState item in m_animation)
			{
				item.normalizedTime = 0.99f;
				m_doorEffects.SetActive(false);
			}
		}
		else
		{
			// The shock loop was started by name, so it can be stopped by name here before the
			// window hides.
			base.StopCoroutine("_playSE");
			base.Hide();
		}
	}

    public override void OnFinal()
    {
		Singleton<ChatManager>.Instance.ShowOverlayChat();
        base.OnFinal();
    }

	public void PlaySe(int sequence)
	{
		switch (sequence)
		{
		case 0:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_APPEAR);
			break;
		case 1:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_SWAY);
			break;
		case 2:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_OPEN);
			break;
		case 3:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DIMENSION_ENTER);
			break;
		case 4:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_MONTER_APPERAR);
			break;
		case 5:
			// Started by string name so that Hide can stop it with StopCoroutine("_playSE").
			base.StartCoroutine("_playSE");
			break;
		}
	}

	private IEnumerator _playSE()
	{
		// Loops until one of the flags is cleared or Hide stops the coroutine.
		while (m_downloaded && m_animationStarted)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_SHOCK);
			// Random.value lies in [0, 1], so the pause between shocks is 1 to 3 seconds.
			yield return new WaitForSeconds(UnityEngine.Random.value * 2f + 1f);
		}
	}
}
