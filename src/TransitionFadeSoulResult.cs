/*
 * Transition screen that shows a tutorial soul-gate image and caption beside a schedule of
 * upcoming items from masterDataManager's loading info. StartTransition fills the image and text.
 * SetupSchedule then hides every slot and places each scheduled item into a top or bottom row
 * through SetupTopObject or SetupBottomObject, which share one slot counter. Each slot shows
 * either a bordered monster icon or a schedule icon loaded by SetScheduleIcon. FinishTransition
 * clears names and texture references before unloading unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransitionFadeSoulResult : UITransitionComponent
{
	[Header("For SoulGate")]
	[SerializeField]
	private UITexture m_soulResultImage;

	[SerializeField]
	private UILabel m_soulResultLabel;

	[Header("For Schedule")]
	[SerializeField]
	private GameObject m_schedule;

	[SerializeField]
	private UILabel m_scheduledTitle;

	/// <summary>
	/// The top arrays are parallel: slot i uses element i of each. Only m_topObjects is
	/// bounds-checked, so the others need at least as many entries. The bottom arrays follow the
	/// same rule.
	/// </summary>
	[SerializeField]
	private GameObject[] m_topObjects;

	[SerializeField]
	private UITexture[] m_topTextures;

	[SerializeField]
	private UITexture[] m_topIcons;

	[SerializeField]
	private UITexture[] m_topBorders;

	[SerializeField]
	private UILabel[] m_topLabels;

	[SerializeField]
	private UILabel[] m_topNames;

	[SerializeField]
	private GameObject[] m_bottomObjects;

	[SerializeField]
	private UITexture[] m_bottomTextures;

	[SerializeField]
	private UITexture[] m_bottomIcons;

	[SerializeField]
	private UITexture[] m_bottomBorders;

	[SerializeField]
	private UILabel[] m_bottomLabels;

	[SerializeField]
	private UILabel[] m_bottomNames;

	[SerializeField]
	private GameObject m_mainEventTriangle;

	[SerializeField]
	private UILabel m_currentTimeLabel;

	/// <summary>
	/// Guards the schedule localization so it runs only on the first StartTransition of this
	/// instance.
	/// </summary>
	private bool m_localized;

	private void Awake()
	{
		this.Init();
	}

	public override void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		base.StartTransition(null);
		if (!this.m_localized)
		{
			this.m_localized = true;
			UIUtil.LocalizeObject(this.m_schedule, false);
		}
		this.m_mainEventTriangle.SetActive(false);
		this.SetupSchedule();
		Texture texture = AssetManager.Tutorial.GetTexture("tutorial_soul_gate_info");
		if (texture != null)
		{
			this.m_soulResultImage.mainTexture = texture;
		}
		this.m_soulResultLabel.text = UIManager.LocalizeKey("SOUL_GATE_SCHEDULE", null);
	}

	private void SetupSchedule()
	{
		if (masterDataManager.Instance.loadingInfo == null)
		{
			this.m_schedule.SetActive(false);
			return;
		}
		List<LoadingInfoItem> allScheduledItems = masterDataManager.Instance.loadingInfo.GetAllScheduledItems();
		if (allScheduledItems.Count <= 0)
		{
			this.m_schedule.SetActive(false);
			return;
		}
		this.m_scheduledTitle.text = UIManager.LocalizeTitleKey("SCHEDULE_ITEM_RESERVED", null);
		this.m_schedule.SetActive(true);
		// Device local time in 24-hour form, for example 14:05.
		this.m_currentTimeLabel.text = DateTime.Now.ToString("HH:mm");
		int i = 0;
		int num = this.m_topObjects.Length;
		while (i < num)
		{
			this.m_topObjects[i].SetActive(false);
			i++;
		}
		int j = 0;
		int num2 = this.m_bottomObjects.Length;
		while (j < num2)
		{
			this.m_bottomObjects[j].SetActive(false);
			j++;
		}
		// Shared slot index for both rows. It advances only when a setup call returns true, so a
		// rejected or shifted item does not use up a slot.
		int num3 = 0;
		foreach (LoadingInfoItem current in allScheduledItems)
		{
			bool flag = true;
			// DisplayPosition 1 means the top row; any other value goes to the bottom row.
			if (current.DisplayPosition == 1)
			{
				flag = this.SetupTopObject(num3, current, true);
			}
			else
			{
				flag = this.SetupBottomObject(num3, current, true);
			}
			if (flag)
			{
				num3++;
			}
		}
	}

	private bool SetupTopObject(int index, LoadingInfoItem item, bool checkPrevious = true)
	{
		// Items past the last top slot are dropped and leave the shared counter unchanged, so the
		// bottom items that follow keep using the same index.
		if (index < 0 || index >= this.m_topObjects.Length)
		{
			return false;
		}
		this.m_topObjects[index].SetActive(true);
		// A positive MonsterId shows the monster icon with its border; otherwise the schedule icon
		// is used and the border is hidden.
		if (item.MonsterId > 0)
		{
			this.m_topBorders[index].gameObject.SetActive(true);
			MonsterManager.SetMonsterIconTexture(item.MonsterId, this.m_topTextures[index], 0);
			this.m_topTextures[index].gameObject.SetActive(true);
			this.m_topIcons[index].gameObject.SetActive(false);
		}
		else
		{
			this.m_topBorders[index].gameObject.SetActive(false);
			this.SetScheduleIcon(item.ScheduleIcon, this.m_topIcons[index]);
			this.m_topTextures[index].gameObject.SetActive(false);
			this.m_topIcons[index].gameObject.SetActive(true);
		}
		this.m_topNames[index].text = item.Name;
		this.m_topLabels[index].text = item.StartTimeToString();
		return true;
	}

	private bool SetupBottomObject(int index, LoadingInfoItem item, bool checkPrevious = true)
	{
		int num = index - 1;
		// If the bottom slot just before this index is still hidden, the item fills that slot
		// instead and false is returned so the counter stays put. Example: a top item takes index
		// 0; the next bottom item arrives at index 1, finds bottom slot 0 hidden, fills it and
		// returns false; the item after that arrives at index 1 again and fills bottom slot 1.
		if (checkPrevious && num >= 0 && num < this.m_bottomObjects.Length && !this.m_bottomObjects[num].activeSelf)
		{
			this.SetupBottomObject(num, item, false);
			return false;
		}
		if (index < 0 || index >= this.m_bottomObjects.Length)
		{
			return false;
		}
		this.m_bottomObjects[index].SetActive(true);
		if (item.MonsterId > 0)
		{
			this.m_bottomBorders[index].gameObject.SetActive(true);
			MonsterManager.SetMonsterIconTexture(item.MonsterId, this.m_bottomTextures[index], 0);
			this.m_bottomTextures[index].gameObject.SetActive(true);
			this.m_bottomIcons[index].gameObject.SetActive(false);
		}
		else
		{
			this.m_bottomBorders[index].gameObject.SetActive(false);
			this.SetScheduleIcon(item.ScheduleIcon, this.m_bottomIcons[index]);
			this.m_bottomTextures[index].gameObject.SetActive(false);
			this.m_bottomIcons[index].gameObject.SetActive(true);
		}
		this.m_bottomNames[index].text = item.Name;
		this.m_bottomLabels[index].text = item.StartTimeToString();
		return true;
	}

	private void SetScheduleIcon(int iconId, UITexture ut)
	{
		// Zero or negative ids disable the texture without loading anything.
		if (iconId <= 0)
		{
			ut.enabled = false;
			return;
		}
		Texture texture = null;
		// D2 pads to at least two digits: id 7 gives ScheduleIcon_07, and id 123 gives
		// ScheduleIcon_123.
		string file = "ScheduleIcon_" + iconId.ToString("D2");
		texture = (AssetManager.LoadGameObject("Images/GeneralIcons/GeneralIcons", file, typeof(Texture), false, false, false, false, null) as Texture);
		if (texture != null)
		{
			ut.mainTexture = texture;
			ut.enabled = true;
		}
		else
		{
			// A failed load also disables the texture, so the slot shows no icon.
			ut.enabled = false;
		}
	}

	private void SetupMainImage(int startingScreen)
	{
	}

	public override void FinishTransition()
	{
		// Clears the name labels and every slot texture reference so this component no longer
		// holds them when unused assets are unloaded.
		this.m_soulResultImage.mainTexture = null;
		int i = 0;
		int num = this.m_topNames.Length;
		while (i < num)
		{
			this.m_topNames[i].text = string.Empty;
			i++;
		}
		int j = 0;
		int num2 = this.m_bottomNames.Length;
		while (j < num2)
		{
			this.m_bottomNames[j].text = string.Empty;
			j++;
		}
		int k = 0;
		int num3 = this.m_topTextures.Length;
		while (k < num3)
		{
			this.m_topTextures[k].mainTexture = null;
			k++;
		}
		int l = 0;
		int num4 = this.m_bottomTextures.Length;
		while (l < num4)
		{
			this.m_bottomTextures[l].mainTexture = null;
			l++;
		}
		int m = 0;
		int num5 = this.m_topIcons.Length;
		while (m < num5)
		{
			this.m_topIcons[m].mainTexture = null;
			m++;
		}
		int n = 0;
		int num6 = this.m_bottomIcons.Length;
		while (n < num6)
		{
			this.m_bottomIcons[n].mainTexture = null;
			n++;
		}
		Resources.UnloadUnusedAssets();
		Debug.Log("=====ソウルゲートのtransition ui finish");
	}
}
