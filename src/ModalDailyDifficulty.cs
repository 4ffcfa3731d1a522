/*
 * Shows the difficulty choices for seed events passed in under "EventInfo", grouped by SubId (0,
 * 1, 2) and keyed by difficulty. Initialize picks the starting tab and calls UpdateDiffculty,
 * which fills m_viewEventInfo for that tab and enables one button per available difficulty. Update
 * then counts down the difficulty-1 entry of m_viewEventInfo each frame, and when it reaches zero
 * it requests the information list once and hides. OnButtonPress starts the stage of a shown
 * difficulty, while OnPopupDailySelec passes the difficulty-2 key and crystal events to the
 * "PopupDailySelect" modal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalDailyDifficulty : UIWindow
{
	[SerializeField]
	[Header("For Open")]
	private GameObject[] m_difficultyButtons;

	[SerializeField]
	private UILabel[] m_staminaLabels;

	[SerializeField]
	private UILabel m_areaLabel;

	[SerializeField]
	private UILabel m_stageLabel;

	[SerializeField]
	private UILabel m_timeLabel;

	[SerializeField]
	private TweenAlpha m_timeAlpah;

	[SerializeField]
	private UITexture m_headerImage;

	[SerializeField]
	private GameObject m_openObject;

	[SerializeField]
	[Header("For Close")]
	private GameObject m_closeObject;

	[SerializeField]
	[Header("For TabButton")]
	private GameObject m_tabObject;

	[SerializeField]
	private UISprite m_tabLeft;

	[SerializeField]
	private UISprite m_tabRight;

	[SerializeField]
	[Header("For FooterBtn")]
	private GameObject m_btnLeftObject;

	[SerializeField]
	private GameObject m_btnRightObject;

	[SerializeField]
	private GameObject m_btnSingleObject;

	private Dictionary<int, WorldSeedEventInfo> m_eventInfo;

	private Header m_header;

	private const string HEADER_IMAGE_NAME = "SoulGate_open";

	private int m_tabType;

	private Dictionary<int, WorldSeedEventInfo> m_viewEventInfo = new Dictionary<int, WorldSeedEventInfo>();

	private bool m_isLock;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_btnLeftObject.SetActive(true);
		m_btnRightObject.SetActive(true);
		m_btnSingleObject.SetActive(false);
		// When the force-stage entry for (10, 2) is missing, the right footer button stays hidden.
		ForceStageInfoItem crystalStageInfo = masterDataManager.Instance.forceStageInfo.GetItem(10, 2);
		if (crystalStageInfo == null)
		{
			m_btnRightObject.SetActive(false);
		}
		// Without "EventInfo" in the data, m_eventInfo stays null and the closed panel is shown
		// instead of the difficulty list.
		if (data != null && data.ContainsKey("EventInfo"))
		{
			m_eventInfo = (Dictionary<int, WorldSeedEventInfo>)data["EventInfo"];
		}
		if (m_eventInfo != null)
		{
			// If any SubId 2 events exist, tab 1 is selected and the tab row is shown. The row is
			// hidden again only when SubId 1 and SubId 0 are both empty, because tab 0 would have
			// nothing to show. For example, events with SubId 2 only give tab 1 with no tab row.
			Dictionary<int, WorldSeedEventInfo> seedEventInfo = GetSeedEventInfo(2);
			if (seedEventInfo.Count > 0)
			{
				m_tabObject.SetActive(true);
				m_tabType = 1;
				seedEventInfo = GetSeedEventInfo(1);
				if (seedEventInfo.Count == 0)
				{
					seedEventInfo = GetSeedEventInfo(0);
					if (seedEventInfo.Count == 0)
					{
						m_tabObject.SetActive(false);
					}
				}
			}
			else
			{
				m_tabObject.SetActive(false);
				m_tabType = 0;
			}
			UpdateDiffculty();
		}
		else
		{
			m_closeObject.SetActive(true);
			m_openObject.SetActive(false);
		}
		// The tutorial board appears until the player taps it, which saves the DailyEvent sub-step
		// so it is not shown again.
		if (!DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.DailyEvent])
		{
			GameObject overlay = UIManager.ShowOverlay("TutorialOverlay", null, null);
			TutorialOverlayManager TOM = overlay.GetComponent<TutorialOverlayManager>();
			TOM.ShowCommonBoardSmall("tutorial_soul_gate", UIManager.LocalizeKey("TUTORIAL_SOUL_GATE"), false, false, false, false, false, false);
			TOM.OnTap = delegate
			{
				TOM.HideBoard(true);
				DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.DailyEvent);
			};
		}
		if (m_headerImage != null)
		{
			UnityEngine.Object obj = AssetManager.LoadGameObject("Images/EventBanners/SoulGate_open", "SoulGate_open", typeof(Texture), false, false, false, false, null);
			Texture mainTexture = obj as Texture;
			m_headerImage.mainTexture = mainTexture;
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	private void Update()
	{
		// Only the difficulty-1 entry drives the countdown. If the view has no difficulty 1, the
		// label is left as UpdateDiffculty set it.
		WorldSeedEventInfo worldSeedEventInfo = null;
		if (m_viewEventInfo != null && m_viewEventInfo.ContainsKey(1))
		{
			worldSeedEventInfo = m_viewEventInfo[1];
		}
		if (worldSeedEventInfo == null)
		{
			return;
		}
		int timeTillClose = worldSeedEventInfo.TimeTillClose;
		bool isClosed = timeTillClose <= 0;
		if (!isClosed)
		{
			// For example, 3725 s gives 1 h, 2 min and 5 s, shown as "01:02:05". Hours are capped
			// at 99 so the field stays two digits.
			int hours = timeTillClose / 3600;
			int minutes = timeTillClose % 3600 / 60;
			int seconds = timeTillClose % 3600 % 60;
			if (hours > 99)
			{
				hours = 99;
			}
			// Above 600 seconds the text is plain white with no blinking. At 600 or below it is
			// wrapped in orange color markup and the alpha tween is enabled.
			if (timeTillClose > 600)
			{
				m_timeLabel.text = $"{hours:d2}:{minutes:d2}:{seconds:d2}";
				m_timeLabel.color = Color.white;
				m_timeAlpah.enabled = false;
			}
			else
			{
				m_timeLabel.text = $"[FFA500]{hours:d2}:{minutes:d2}:{seconds:d2}[FFFFFF]";
				m_timeAlpah.enabled = true;
			}
		}
		else
		{
			m_timeLabel.text = $"{0:d2}:{0:d2}:{0:d2}";
			// Disabling this component and setting m_isLock make sure the information request goes
			// out only once. Its string-named callbacks SuccessInformatin and ErrorInformatin both
			// hide the window.
			if (!m_isLock)
			{
				base.enabled = false;
				m_isLock = true;
				APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "SuccessInformatin", "ErrorInformatin");
			}
		}
	}

	/// <summary>
	/// Greys every child sprite and turns off the BoxCollider on o itself, so o must carry one.
	/// </summary>
	private void DisableButton(GameObject o)
	{
		UISprite[] componentsInChildren = o.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in componentsInChildren)
		{
			sprite.color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
		}
		o.GetComponent<BoxCollider>().enabled = false;
	}

	private void EnableButton(GameObject o)
	{
		UISprite[] componentsInChildren = o.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in componentsInChildren)
		{
			sprite.color = Color.white;
		}
		o.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// difficulty is the key in m_viewEventInfo, one higher than the button index. If there is no
	/// entry for it, the call does nothing.
	/// </summary>
	public void OnButtonPress(int difficulty)
	{
		WorldSeedEventInfo worldSeedEventInfo = null;
		if (m_viewEventInfo.ContainsKey(difficulty))
		{
			worldSeedEventInfo = m_viewEventInfo[difficulty];
		}
		if (worldSeedEventInfo != null)
		{
			WorldMapStaticInterface.StartLevel(worldSeedEventInfo.WorldStageId, false, null, null, null);
			Hide();
		}
	}

	public void OnTapHint()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("ModalHelp", "true");
		UIManager.ShowModal("PopupSoulGateInfo", dictionary, null, false);
	}

	/// <summary>
	/// Finds the difficulty-2 event among SubId 1, or among SubId 0 if SubId 1 has no events, and
	/// the difficulty-2 event among SubId 2. Because GetSeedEventInfo keys by difficulty, each loop
	/// matches at most one event. Only the events found are added to the arguments, and the
	/// RefreshEvent callback from this window's data is always forwarded.
	/// </summary>
	public void OnPopupDailySelec()
	{
		WorldSeedEventInfo keyEventInfo = null;
		Dictionary<int, WorldSeedEventInfo> keyEvents = new Dictionary<int, WorldSeedEventInfo>();
		keyEvents = GetSeedEventInfo(1);
		foreach (KeyValuePair<int, WorldSeedEventInfo> item in keyEvents)
		{
			if (item.Value != null && item.Value.Difficulity == 2)
			{
				keyEventInfo = item.Value;
			}
		}
		if (keyEvents.Count == 0)
		{
			keyEvents = GetSeedEventInfo(0);
			foreach (KeyValuePair<int, WorldSeedEventInfo> item in keyEvents)
			{
				if (item.Value != null && item.Value.Difficulity == 2)
				{
					keyEventInfo = item.Value;
				}
			}
		}
		WorldSeedEventInfo crystalEventInfo = null;
		Dictionary<int, WorldSeedEventInfo> crystalEvents = new Dictionary<int, WorldSeedEventInfo>();
		crystalEvents = GetSeedEventInfo(2);
		foreach (KeyValuePair<int, WorldSeedEventInfo> item in crystalEvents)
		{
			if (item.Value != null && item.Value.Difficulity == 2)
			{
				crystalEventInfo = item.Value;
			}
		}
		Dictionary<string, object> args = new Dictionary<string, object>();
		if (keyEventInfo != null)
		{
			args.Add("WorldSeedEventInfo", keyEventInfo);
		}
		if (crystalEventInfo != null)
		{
			args.Add("WorldSeedEventCrystalInfo", crystalEventInfo);
		}
		args.Add("RefreshEvent", UIUtil.GetData<Action<bool>>(m_data, "RefreshEvent"));
		UIManager.ShowModal("PopupDailySelect", args, null, false);
		Hide();
	}

	/// <summary>
	/// Only a change of tab triggers a refresh. UpdateDiffculty sets both tab sprites again for
	/// either tab.
	/// </summary>
	public void OnTapTab(int tabType)
	{
		if (m_tabType != tabType)
		{
			m_tabType = tabType;
			if (m_tabType == 0)
			{
				m_tabLeft.enabled = false;
				m_tabRight.enabled = true;
			}
			UpdateDiffculty();
		}
	}

	/// <summary>
	/// Filters m_eventInfo by SubId and re-keys the result by Difficulity, so m_eventInfo must be
	/// set. Two events with the same SubId and difficulty make Add throw an ArgumentException.
	/// </summary>
	private Dictionary<int, WorldSeedEventInfo> GetSeedEventInfo(int subId)
	{
		Dictionary<int, WorldSeedEventInfo> dictionary = new Dictionary<int, WorldSeedEventInfo>();
		foreach (KeyValuePair<int, WorldSeedEventInfo> item in m_eventInfo)
		{
			WorldSeedEventInfo worldSeedEventInfo = item.Value;
			if (worldSeedEventInfo.SubId == subId)
			{
				dictionary.Add(worldSeedEventInfo.Difficulity, worldSeedEventInfo);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Tab 0 shows SubId 1 events, falling back to SubId 0 when there are none, and tab 1 shows
	/// SubId 2 events. Any other tab value leaves the view empty, which shows the closed panel.
	/// </summary>
	private void UpdateDiffculty()
	{
		m_viewEventInfo.Clear();
		if (m_tabType == 0)
		{
			m_tabLeft.enabled = false;
			m_tabRight.enabled = true;
			m_viewEventInfo = GetSeedEventInfo(1);
			if (m_viewEventInfo.Count == 0)
			{
				m_viewEventInfo = GetSeedEventInfo(0);
			}
		}
		else if (m_tabType == 1)
		{
			m_tabLeft.enabled = true;
			m_tabRight.enabled = false;
			m_viewEventInfo = GetSeedEventInfo(2);
		}
		if (m_viewEventInfo.Count > 0)
		{
			m_openObject.SetActive(true);
			m_closeObject.SetActive(false);
			// Button i shows difficulty i + 1, so button 0 shows difficulty 1. The stage, area and
			// time labels are shared, so the highest available difficulty sets them last.
			for (int i = 0; i < m_difficultyButtons.Length; i++)
			{
				WorldSeedEventInfo worldSeedEventInfo = null;
				if (m_viewEventInfo.ContainsKey(i + 1))
				{
					worldSeedEventInfo = m_viewEventInfo[i + 1];
				}
				if (worldSeedEventInfo != null)
				{
					int worldStageId = worldSeedEventInfo.WorldStageId;
					WorldStageTable.WorldStageData worldStageMasterByDungeonID = MasterDataAssets.GetWorldStageMasterByDungeonID(worldStageId);
					if (worldStageMasterByDungeonID != null)
					{
						m_stageLabel.text = worldStageMasterByDungeonID.Name;
						WorldAreaTable.WorldAreaData worldArea = MasterDataAssets.GetWorldArea(worldStageMasterByDungeonID.WorldAreaId);
						m_areaLabel.text = worldArea.Name;
					}
					// This sets the starting text, and Update overwrites it each frame while a
					// difficulty-1 entry exists.
					m_timeLabel.text = LIstPartEvolveInfo.GetTimeString(worldSeedEventInfo.TimeTillClose);
					m_staminaLabels[i].text = worldSeedEventInfo.NeedStamina.ToString();
					EnableButton(m_difficultyButtons[i]);
				}
				else
				{
					m_staminaLabels[i].text = string.Empty;
					DisableButton(m_difficultyButtons[i]);
				}
			}
		}
		else
		{
			m_closeObject.SetActive(true);
			m_openObject.SetActive(false);
		}
	}

	/// <summary>
	/// Calls the RefreshEvent callback with true when the opener supplied one, then closes.
	/// </summary>
	private void SuccessInformatin()
	{
		Action<bool> action = UIUtil.GetData<Action<bool>>(m_data, "RefreshEvent");
		if (action != null)
		{
			action.Invoke(true);
		}
		Hide();
	}

	private void ErrorInformatin()
	{
		Hide();
	}

	/// <summary>
	/// In declaration order Non, Key and Crystal are 0, 1 and 2, the same numbers passed to
	/// GetSeedEventInfo as literals.
	/// </summary>
	public enum SubId
	{
		Non,
		Key,
		Crystal
	}

	/// <summary>
	/// Left is 0 and Right is 1, the values m_tabType holds.
	/// </summary>
	private enum TabType
	{
		Left,
		Right
	}
}
