/*
 * Plays the release animation for a mirage tower layer: Initialize switches the BGM, fills the
 * door textures, titles, subtitle and attribute effects from the monster's master data, then
 * starts startAnim. startAnim holds the animation until m_downloaded is true, which
 * SetMonsterImage sets once the monster texture is on disk or its retries are used up;
 * DownloadFinish re-enters SetMonsterImage after each download request. Hide is refused until the
 * animation has started and finished playing. PlaySe maps an integer step to a sound, and its last
 * step starts a looping shock sound that Hide stops.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


/// <summary>
/// 蜃気楼開放演出画面
/// </summary>
public class ModalMirageReleaseAnimation : UIWindow
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_titleLabelShadow;

	[SerializeField]
	private UILabel m_subTitleLabel;

	[SerializeField]
	private UITexture m_monsterImage;

	[SerializeField]
	private UITexture m_MirageTitleImage;

	[SerializeField]
	private GameObject[] m_attributeEffects;

	[SerializeField]
	private ParticleColorChange m_particleColorChange;

	[SerializeField]
	private UITexture[] m_doorImages;

	/// <summary>
	/// m_animationStarted and m_downloaded gate both Hide and the _playSE loop; m_retries counts
	/// download requests for the monster image, capped at 3.
	/// </summary>
	private bool m_animationStarted;
	private bool m_downloaded;
	private int m_monsterId;
	private int m_retries;
	
	private int m_attributeIndex;

	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		GameSoundManager.Instance.FadeOutToPlay(GameSoundManager._SOUND_BGM._SOUND_BGM_MIRAGE_RELEASE, false);

		Texture texture = AssetManager.GeneralImages.GetTexture("MirageTower_door");
		foreach(UITexture image in m_doorImages)
		{
			image.mainTexture = texture;
		}



		int layer = UIUtil.GetData(data, "layer", 2);
		m_monsterId = UIUtil.GetData(data, "monsterId", 0);
		int stageId = UIUtil.GetData(data, "stageId", 0);
		
		// Marks the world single event that owns this stage for a forced popup. break leaves only
		// the inner loop, so if several events list the stage, the last one iterated wins.
		if(masterDataManager.Instance.worldQuestData != null && masterDataManager.Instance.worldQuestData.worldSingleEventInfo != null)
		{
			foreach (KeyValuePair<int, WorldSingleEventInfo> worldSingleEvent in masterDataManager.Instance.worldQuestData.worldSingleEventInfo)
			{
				foreach (WorldSingleEventLayerInfo layerInfo in worldSingleEvent.Value.LayerInfo)
				{
					if(layerInfo.WorldStageId == stageId)
					{
						masterDataManager.Instance.worldQuestData.forcePopupWorldSingleEvent = worldSingleEvent.Value;
						break;
					}
				}
			}
		}
		
		foreach(GameObject effect in m_attributeEffects)
		{
			effect.SetActive(false);
		}

		monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(m_monsterId);

		UIUtil.SetActive(m_MirageTitleImage, monsterData != null);
		// Without master data there is no image to fetch, so the animation may start at once;
		// otherwise SetMonsterImage decides.
		m_downloaded = monsterData == null;

		if(monsterData != null)
		{
			SetMonsterImage();

			m_subTitleLabel.text = UIUtil.Format(UIManager.LocalizeKey("MIRAGE_RELEASE_TEXT_01"), monsterData.MonsterName, layer);
			
			// Attributes are numbered from 1 while m_attributeEffects is indexed from 0; an
			// attribute outside the array shows no effect.
			m_attributeIndex = monsterData.Attribute - 1;
			if(m_attributeIndex >= 0 && m_attributeIndex < m_attributeEffects.Length)
			{
				m_attributeEffects[m_attributeIndex].SetActive(true);
			}
			if(m_particleColorChange != null)
			{
				m_particleColorChange.changeColor((monsterMasterData.MONSTER_ATTRIBUTE)monsterData.Attribute, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE);
			}

			const int TITLE_CHARACTERS_PER_FILE = 4;

			// Each title texture holds four layers stacked vertically. Layer 6: (6-1)/4+1 = 2, so
			// the asset name ends in _02.
			int textureIndex = (layer - 1) / TITLE_CHARACTERS_PER_FILE + 1;
			string assetName = "MirageTowerTitle_" + monsterData.Attribute.ToString("D3") + "_" + textureIndex.ToString("D2");

			m_MirageTitleImage.mainTexture = AssetManager.GetEventBannerTexture(assetName);

			// Picks the quarter strip for the layer inside its file, counting from the top since
			// UV y grows upward. Layer 6: 0.25*5 = 1.25, fraction 0.25, uvY = 0.5, the second
			// strip; layer 1 gives 0.75, the top strip, and layer 4 gives 0, the bottom strip.
			float uvY = 0.25f * (layer - 1);
			uvY = 0.75f - (uvY - Mathf.Floor(uvY));
			m_MirageTitleImage.uvRect = new Rect(0f, uvY, 1f, 0.25f);
		}

		m_titleLabel.text = UIUtil.Format(UIManager.LocalizeKey("MIRAGE_RELEASE_TITLE"), layer);
		m_titleLabelShadow.text = m_titleLabel.text;
		
		StartCoroutine(startAnim());
	}

	/// <summary>
	/// Uses the local image when it exists; otherwise requests the monster asset bundle and waits
	/// for DownloadFinish to call back here. After three requests it stops and lets the animation
	/// run without the image.
	/// </summary>
	private void SetMonsterImage()
	{
		string filePath = "Images/QuestMonster/monster_" + m_monsterId.ToString("D4");
		
		if (AssetManager.IsImageExists(filePath))
		{
			MonsterManager.SetMonsterTexture(m_monsterId, m_monsterImage, null, true);
			m_downloaded = true;
		}
		else
		{
			if (m_retries < 3)
			{
				m_downloaded = false;
				var monsterIdList = new List<int>();
				monsterIdList.Add(m_monsterId);
				var param = new APIAccessParameter();
				param.m_naMonsterIdsForConsume          = monsterIdList.ToArray();
				// Success and error both name DownloadFinish, so every outcome re-checks the file
				// and may trigger another request.
				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE,
				                         this,
				                         "DownloadFinish",
				                         "DownloadFinish",
				                         param,     // 引数
				                         false     // 通信終了/エラー時に自動的にこのクラスを削除するか
				                         );
				m_retries++;
			}
			else
			{
				m_downloaded = true;
			}
		}
	}
	
	private void DownloadFinish()
	{
		SetMonsterImage();
	}
	
	IEnumerator startAnim()
	{
		yield return new WaitForEndOfFrame();

		// モンスター画像がダウンロードされるまで待つ
		while (!m_downloaded)
		{
			yield return new WaitForEndOfFrame();
		}

		// 画面のトランジションで弾かれないように
		m_animationStarted = true;

		if(m_animation != null)
		{
			m_animation.Play();
		}
	}

	/// <summary>
	/// Closing is refused before startAnim has started the animation and while it is still playing,
	/// so early taps do nothing.
	/// </summary>
	public override void Hide()
	{
		if(!m_animationStarted)
		{
			// 演出開始前の場合は終了しない
			return;
		}

		if(m_animation != null && m_animation.isPlaying)
		{
			// 演出中は終了しない
			return;
		}

		// The string form matches the string form used in PlaySe, so this stops the looping shock
		// sound.
		StopCoroutine("_playSE");

		base.Hide();
	}

	private enum SE_SEQUENCE
	{
		APPEAR_DOOR,
		VIBRATE_DOOR,
		OPEN_DOOR,
		GO_TO_ANOTHER,
		APPERA_MONSTER,
		BIRI_BIRI,
	}

	/// <summary>
	/// sequence is compared with the SE_SEQUENCE values 0 to 5; other numbers play nothing.
	/// BIRI_BIRI starts the looping coroutine instead of a single sound.
	/// </summary>
	public void PlaySe(int sequence)
	{
		switch(sequence)
		{
		case (int)SE_SEQUENCE.APPEAR_DOOR:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_APPEAR);
			break;
		case (int)SE_SEQUENCE.VIBRATE_DOOR:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_SWAY);
			break;
		case (int)SE_SEQUENCE.OPEN_DOOR:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DOOR_OPEN);
			break;
		case (int)SE_SEQUENCE.GO_TO_ANOTHER:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_DIMENSION_ENTER);
			break;
		case (int)SE_SEQUENCE.APPERA_MONSTER:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_MONTER_APPERAR);
			break;
		case (int)SE_SEQUENCE.BIRI_BIRI:
			StartCoroutine("_playSE");
			break;
		}
	}
	 /// <summary>
    /// 待機SE
    /// </summary>
    private IEnumerator _playSE()
    {
		// Repeats the shock sound at random gaps of 1 to 3 seconds for as long as both flags stay
		// true.
		while(m_downloaded && m_animationStarted)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MIRAGE_SHOCK);
			yield return new WaitForSeconds(UnityEngine.Random.value * 2 + 1);
        }
    }

}
