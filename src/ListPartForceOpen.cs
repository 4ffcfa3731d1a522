/*
 * Builds one event-list row for a world event: Initialize copies the event and banner-image
 * settings out of the data dictionary, then InitUI fills the soul, trophy, time and banner widgets
 * from master data. When the user's completion record for the event's first monster is not cached,
 * InitUI locks the parent popup and requests it from the server. GetCompletionSuccess or
 * GetCompletionFail then releases that lock, and the success path also fills the trophy labels.
 * SetTimeText arms a per-frame countdown that Update runs until the forced expiry time is no
 * longer positive, and OnTap opens the quest publicity popup for the event's stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartForceOpen : ListPartEventBase
{
	[SerializeField]
	private UILabel Time;

	[SerializeField]
	private UITexture BannerTexture;

	[SerializeField]
	private UILabel SoulValueLabel;

	[SerializeField]
	private UITexture TrophyIcon;

	[SerializeField]
	private UILabel TrophyValueLabel;

	[SerializeField]
	private UITexture TrophyIconCenter;

	[SerializeField]
	private UILabel TrophyValueLabelCenter;

	[SerializeField]
	private UILabel BalloonLabel;

	[SerializeField]
	private GameObject SoulGroup;

	[SerializeField]
	private GameObject SoulBurst;

	[SerializeField]
	private GameObject TrophyGroup;

	[SerializeField]
	private GameObject TrophyGroupCenter;

	/// <summary>
	/// Set only from the "EventInfo" entry; InitUI skips all widget setup while it is null.
	/// </summary>
	private WorldEventInfo m_eventInfo;

	/// <summary>
	/// Banner source settings: with all three non-empty the image is downloaded before loading, and
	/// with only the file path it is loaded directly.
	/// </summary>
	private string m_imageDownloadUrl = string.Empty;

	private string m_imageSaveId = string.Empty;

	private string m_imageFilePath = string.Empty;

	/// <summary>
	/// Counts RetryImageDrow checks; Clear resets it on each Initialize, and polling stops once it
	/// reaches 10, so there are at most ten checks 0.5 s apart.
	/// </summary>
	private int m_RetryCount;

	/// <summary>
	/// Gates the countdown in Update; SetTimeText sets it when time remains, and Update clears it
	/// when the forced expiry runs out.
	/// </summary>
	private bool m_needCountDown;

	/// <summary>
	/// True when the stage has sub-bosses; such stages hide both soul widgets and show the centered
	/// trophy group instead of the side one.
	/// </summary>
	private bool m_isMultipleBossStage;

	/// <summary>
	/// Popup owning this row; its IsLock stays set while the completion request is in flight.
	/// </summary>
	public PopupEventList Parent;

	/// <summary>
	/// Order matters: Clear and the field reads must run before InitUI, which depends on them. Only
	/// keys present in data overwrite fields, so a missing key keeps the value from a previous
	/// call.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		base.EventType = EVENT_TYPE_FOR_EVENTLIST.TOWER_EVENT;
		m_needCountDown = false;
		Clear();
		if (data.ContainsKey("EventInfo"))
		{
			m_eventInfo = (WorldEventInfo)data["EventInfo"];
		}
		if (data.ContainsKey("ImageFilePath"))
		{
			m_imageFilePath = (string)data["ImageFilePath"];
		}
		if (data.ContainsKey("ImageDownloadUrl"))
		{
			m_imageDownloadUrl = (string)data["ImageDownloadUrl"];
		}
		if (data.ContainsKey("ImageSaveId"))
		{
			m_imageSaveId = (string)data["ImageSaveId"];
		}
		Parent = UIUtil.GetData<PopupEventList>(data, "PopupEventList", null);
		InitUI();
	}

	private void Clear()
	{
		m_RetryCount = 0;
	}

	private void InitUI()
	{
		if (!(m_eventInfo == null))
		{
			BalloonLabel.text = UIManager.LocalizeKey("LIST_PART_FORCE_OPEN_BALLOON_TEXT");
			// The soul count comes from the user's monster found by the first boss monster's
			// category rather than by its id.
			int monsterCategoryId = masterDataManager.Instance.getMonsterMasterData(m_eventInfo.MonsterId1).MonsterCategoryId;
			m_isMultipleBossStage = (masterDataManager.Instance.getWorldStageMasterData(m_eventInfo.WorldStageId).SubBossMonsterIds.Count > 0);
			if (!m_isMultipleBossStage)
			{
				int num = 0;
				userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterCategoryId);
				// With no owned monster in that category the count stays 0, so the label reads
				// "0/99"; 99 is a fixed maximum.
				num = ((monsterByCategory == null) ? num : monsterByCategory.Souls);
				// A soul-burst monster shows the burst marker in place of the count.
				if (monsterByCategory != null && monsterByCategory.IsSoulBurst)
				{
					SoulGroup.SetActive(value: false);
					SoulBurst.SetActive(value: true);
				}
				else
				{
					SoulGroup.SetActive(value: true);
					SoulBurst.SetActive(value: false);
					// The localized two-value format replaces the "{0}/{1}" fallback and is then
					// filled with the soul count and the fixed cap.
					SoulValueLabel.text = UIManager.LocalizeKey("DEVIDE_2_VALUES", "{0}/{1}");
					SoulValueLabel.text = UIUtil.Format(SoulValueLabel.text, num, 99);
				}
			}
			else
			{
				SoulGroup.SetActive(value: false);
				SoulBurst.SetActive(value: false);
			}
			UserItemData.SetItemTexture((int)UserItemData.ITEM_ID.DIVINE_TROPHY, TrophyIcon);
			UserItemData.SetItemTexture((int)UserItemData.ITEM_ID.DIVINE_TROPHY, TrophyIconCenter);
			// A cached completion record fills the trophy label right away; otherwise the record
			// is fetched and GetCompletionSuccess fills the label later.
			EventCompletionMonsterItem monsterItemData = masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData(m_eventInfo.MonsterId1);
			if (monsterItemData != null)
			{
				TrophyValueLabel.text = UIManager.LocalizeKey("DEVIDE_2_VALUES", "{0}/{1}");
				TrophyValueLabel.text = UIUtil.Format(TrophyValueLabel.text, monsterItemData.CurrentTrophies, monsterItemData.MaxTrophies);
				if (m_isMultipleBossStage)
				{
					TrophyGroupCenter.SetActive(value: true);
					TrophyGroup.SetActive(value: false);
				}
				else
				{
					TrophyGroup.SetActive(value: true);
					TrophyGroupCenter.SetActive(value: false);
				}
			}
			else
			{
				TrophyGroup.SetActive(value: false);
				TrophyValueLabel.text = string.Empty;
				APIAccessParameter aPIAccessParameter = new APIAccessParameter();
				aPIAccessParameter.m_nMonsterId = m_eventInfo.MonsterId1;
				// The lock is released by either callback. The callbacks are passed by name as
				// strings, so these strings must match the method names below.
				Parent.IsLock = true;
				APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_MONSTER, this, "GetCompletionSuccess", "GetCompletionFail", aPIAccessParameter, isRetry: false);
			}
			// The center label mirrors the side label, which is still empty while the request is
			// pending.
			TrophyValueLabelCenter.text = TrophyValueLabel.text;
			SetTimeText();
			// An empty or null path leaves the banner texture unchanged.
			if (m_imageFilePath != null && m_imageFilePath.Length > 0)
			{
				if (m_imageDownloadUrl != null && m_imageDownloadUrl.Length > 0 && m_imageSaveId != null && m_imageSaveId.Length > 0)
				{
					Texture tex = null;
					Action cb = delegate
					{
						// Loading waits until the download finishes; a null result keeps whatever
						// texture the banner already had.
						tex = AssetManager.LoadTexture(m_imageFilePath, 1, 1, TextureFormat.RGBA4444);
						if (tex != null)
						{
							BannerTexture.mainTexture = tex;
						}
					};
					DownloadManager.Instance.StartDownloadRawImage(m_imageFilePath, m_imageDownloadUrl, m_imageSaveId, cb);
				}
				else
				{
					BannerTexture.mainTexture = AssetManager.LoadTexture(m_imageFilePath, 1, 1, TextureFormat.RGBA4444);
				}
			}
		}
	}

	/// <summary>
	/// Re-reads the record that the request should have stored and repeats InitUI's trophy layout.
	/// If the record is still missing, the labels stay empty and only the lock is released.
	/// </summary>
	public void GetCompletionSuccess()
	{
		EventCompletionMonsterItem monsterItemData = masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData(m_eventInfo.MonsterId1);
		if (monsterItemData != null)
		{
			TrophyValueLabel.text = UIManager.LocalizeKey("DEVIDE_2_VALUES", "{0}/{1}");
			TrophyValueLabel.text = UIUtil.Format(TrophyValueLabel.text, monsterItemData.CurrentTrophies, monsterItemData.MaxTrophies);
			TrophyValueLabelCenter.text = TrophyValueLabel.text;
			if (m_isMultipleBossStage)
			{
				TrophyGroupCenter.SetActive(value: true);
				TrophyGroup.SetActive(value: false);
			}
			else
			{
				TrophyGroup.SetActive(value: true);
				TrophyGroupCenter.SetActive(value: false);
			}
		}
		Parent.IsLock = false;
	}

	/// <summary>
	/// Releases the parent lock only; the trophy labels stay empty.
	/// </summary>
	public void GetCompletionFail()
	{
		Parent.IsLock = false;
	}

	/// <summary>
	/// Rebuilds the remaining-time text from ForceExpireTime every frame, but assigns the label
	/// only when the text changes.
	/// </summary>
	protected void Update()
	{
		if (m_needCountDown)
		{
			string text = string.Empty;
			if (m_eventInfo.ForceExpireTime > 0)
			{
				string arg = UIUtil.CalcRemainingSecString(m_eventInfo.ForceExpireTime);
				string format = UIManager.LocalizeKey("LEFT_COUNT_FORMAT", "残り {0}");
				text = UIUtil.Format(format, arg);
			}
			else
			{
				// Once the forced expiry is no longer positive, the time-over text is shown and
				// the countdown stops, so later frames do nothing for this row.
				text = UIManager.LocalizeKey("MISSION_TIME_OVER", "時間切れ");
				m_needCountDown = false;
			}
			if (text != Time.text)
			{
				Time.text = text;
			}
		}
	}

	/// <summary>
	/// Polls every 0.5 s for the banner image file and loads it once it exists; after the tenth
	/// failed check no further coroutine starts.
	/// </summary>
	private IEnumerator RetryImageDrow()
	{
		yield return new WaitForSeconds(0.5f);
		m_RetryCount++;
		if (AssetManager.IsImageExists(m_imageFilePath))
		{
			if (BannerTexture != null && m_imageFilePath != string.Empty)
			{
				BannerTexture.mainTexture = AssetManager.LoadTexture(m_imageFilePath, 1, 1, TextureFormat.RGBA4444);
			}
		}
		else if (m_RetryCount < 10)
		{
			StartCoroutine(RetryImageDrow());
		}
	}

	/// <summary>
	/// Closes every open modal before opening the quest publicity popup, passing the event and its
	/// stage master data.
	/// </summary>
	public void OnTap()
	{
		UIManager.HideAllModals();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(m_eventInfo.WorldStageId);
		dictionary.Add("EventInfo", m_eventInfo);
		dictionary.Add("StageMasterData", worldStageMasterData);
		UIManager.ShowModal("PopupQuestPublicity", dictionary);
	}

	/// <summary>
	/// Only arms the countdown: the label starts empty and Update writes the first text on the next
	/// frame. With no remaining seconds, the label's active state is left unchanged.
	/// </summary>
	private void SetTimeText()
	{
		if (m_eventInfo.RemainingSecond > 0)
		{
			Time.gameObject.SetActive(value: true);
			m_needCountDown = true;
			Time.text = string.Empty;
		}
	}
}
