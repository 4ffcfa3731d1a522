/*
 * Fills a difficulty picker with one button per slot, where slot i stands for difficulty i+1. The
 * data passed to Initialize decides the source: a world event's difficulty info, a tower
 * multi-stage category, or neither. For each slot with data, it writes the stage and area names,
 * then SetConsumeDisp shows either the required items (through SetItemList) or the stamina cost.
 * SetConsumeLifeDisp then adds a reduced life-cost badge when one applies. Slots without data go
 * through DisableButton. OnButtonPress reads the event info, category id and forced-open flag that
 * Initialize stored, opens the confirm window for the chosen stage and hides this one, so
 * Initialize must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalQuestDifficulty : UIWindow
{
	/// <summary>
	/// Holds the same text as the key Initialize reads for the tower category id, so callers can
	/// build the data dictionary with it.
	/// </summary>
	public const string INITKEY_TOWER_MULTIPLE = "TowerMultipleStageCategoryId";
	[SerializeField]
	private GameObject[] m_difficultyButtons;
	[SerializeField]
	private UILabel[] m_staminaLabels;
	[SerializeField]
	private UILabel[] m_difficultyLabels;
	[SerializeField]
	private UILabel[] m_difficultyLevels;
	[SerializeField]
	private UILabel[] m_noStaminaLabels;
	[SerializeField]
	private UILabel m_areaLabel;
	[SerializeField]
	private UILabel m_stageLabel;
	[SerializeField]
	private GameObject m_dropBonus;
	[SerializeField]
	private GameObject[] m_lifeList;
	private WorldEventInfo m_eventInfo;
	private Header m_header;
	private int m_towerMultipleStageCategoryId;
	private bool m_isForceOpened;
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data != null)
		{
			// The event info key wins: when it is present, the tower category key is not read even
			// if it is also set.
			if (data.ContainsKey("EventInfo"))
			{
				m_eventInfo = (WorldEventInfo)data["EventInfo"];
			}
			else if (data.ContainsKey("TowerMultipleStageCategoryId"))
			{
				m_towerMultipleStageCategoryId = (int)data["TowerMultipleStageCategoryId"];
			}
			if (data.ContainsKey("isForceOpened"))
			{
				m_isForceOpened = (bool)data["isForceOpened"];
			}
		}
		// Three modes: event info present, then a positive tower category id, else no data. A
		// category id of zero or less counts as no data.
		if (m_eventInfo != null)
		{
			for (int i = 0; i < m_difficultyButtons.Length; i++)
			{
				WorldEventDifficultyInfo worldEventDifficultyInfo = null;
				// Difficulty ids start at 1, so with three buttons slots 0, 1 and 2 ask for
				// difficulties 1, 2 and 3.
				worldEventDifficultyInfo = m_eventInfo.GetDifficultyInfo(i + 1);
				if (worldEventDifficultyInfo != null)
				{
					int worldStageId = worldEventDifficultyInfo.WorldStageId;
					WorldStageTable.WorldStageData worldStageMasterByDungeonID = MasterDataAssets.GetWorldStageMasterByDungeonID(worldStageId);
					if (worldStageMasterByDungeonID != null)
					{
						// The area and stage labels are shared by all slots, so each slot that
						// finds a stage record overwrites them and the last such slot's names stay
						// on screen.
						m_stageLabel.text = worldStageMasterByDungeonID.Name;
						WorldAreaTable.WorldAreaData worldArea = MasterDataAssets.GetWorldArea(worldStageMasterByDungeonID.WorldAreaId);
						m_areaLabel.text = worldArea.Name;
					}
					SetConsumeDisp(i, worldStageId, worldEventDifficultyInfo.NeedStamina);
					// Once the stage has been challenged in single or multi play, this slot's
					// no-stamina label is hidden.
					if (worldEventDifficultyInfo.HasSingleChallenged || worldEventDifficultyInfo.HasMultiChallenged)
					{
						if (m_noStaminaLabels[i] != null)
						{
							m_noStaminaLabels[i].enabled = false;
						}
					}
					// The label's current text serves as the format template, with the absolute
					// difficulty filled into it.
					m_difficultyLabels[i].text = UIUtil.Format(m_difficultyLabels[i].text, worldEventDifficultyInfo.AbsoluteDifficulty);
					m_difficultyLevels[i].text = worldEventDifficultyInfo.AbsoluteDifficulty.ToString();
					SetConsumeLifeDisp(i, worldStageId, worldEventDifficultyInfo.NeedStamina, worldEventDifficultyInfo.HasSingleChallenged, worldEventDifficultyInfo.HasMultiChallenged);
				}
				else
				{
					m_staminaLabels[i].text = string.Empty;
					if (m_noStaminaLabels[i] != null)
					{
						m_noStaminaLabels[i].enabled = false;
					}
					// Slot index 2, the third difficulty, is tied to the drop bonus object, which
					// is hidden when that difficulty has no data.
					if (i == 2)
					{
						m_dropBonus.SetActive(false);
					}
					// With isDisp left false, the button is greyed and then deactivated entirely.
					this.DisableButton(m_difficultyButtons[i]);
				}
			}
		}
		else if (m_towerMultipleStageCategoryId > 0)
		{
			WorldTowerMultipleStages towerMultipleStages = masterDataManager.Instance.worldQuestData.towerMultipleStages;
			for (int j = 0; j < m_difficultyButtons.Length; j++)
			{
				// The slot index becomes the difficulty enum by adding 1, the same mapping as
				// event mode.
				WorldTowerMultipleStages.MulStage stage = towerMultipleStages.GetStage(m_towerMultipleStageCategoryId, (WorldEventDifficultyInfo.DIFFICULTY)(j + 1));
				if (stage == null)
				{
					m_staminaLabels[j].text = string.Empty;
					if (m_noStaminaLabels[j] != null)
					{
						m_noStaminaLabels[j].enabled = false;
					}
					if (j == 2)
					{
						m_dropBonus.SetActive(false);
					}
					this.DisableButton(m_difficultyButtons[j]);
				}
				else
				{
					int worldStageId2 = stage.WorldStageId;
					WorldStageTable.WorldStageData worldStageMasterByDungeonID = MasterDataAssets.GetWorldStageMasterByDungeonID(worldStageId2);
					if (worldStageMasterByDungeonID != null)
					{
						m_stageLabel.text = worldStageMasterByDungeonID.Name;
						WorldAreaTable.WorldAreaData worldArea = MasterDataAssets.GetWorldArea(worldStageMasterByDungeonID.WorldAreaId);
						m_areaLabel.text = worldArea.Name;
					}
					// Unlike event mode, this reads NeedStamina from the stage record, so the
					// cost shows only when the record exists.
					if (worldStageMasterByDungeonID != null)
					{
						SetConsumeDisp(j, worldStageId2, worldStageMasterByDungeonID.NeedStamina);
					}
					// In tower mode a found stage always has its no-stamina label hidden, whatever
					// its challenge state.
					if (m_noStaminaLabels[j] != null)
					{
						m_noStaminaLabels[j].enabled = false;
					}
					if (worldStageMasterByDungeonID != null)
					{
						// Both challenged flags are passed as true, so solo and multi costs each
						// start at the full NeedStamina before GetConsumeLife caps them.
						SetConsumeLifeDisp(j, worldStageId2, worldStageMasterByDungeonID.NeedStamina, true, true);
					}
					// Locked stages stay visible but greyed and unclickable, since isDisp true
					// keeps the object active.
					if (stage.LockState == WorldTowerMultipleStages.LockStat.LOCKED)
					{
						this.DisableButton(m_difficultyButtons[j], true);
					}
				}
			}
		}
		else
		{
			// With no event info and no positive category id, every button is greyed and hidden.
			GameObject[] difficultyButtons = m_difficultyButtons;
			foreach (GameObject o in difficultyButtons)
			{
				this.DisableButton(o);
			}
		}
	}

	/// <summary>
	/// If the current world's quest needs items for stageId, it fills the item panel and hides the
	/// life list. Otherwise it shows the life list, hides all three item panels and writes
	/// needStamina to the stamina label. With more than three items, SetItemList returns early but
	/// the life list is still hidden here.
	/// </summary>
	private void SetConsumeDisp(int idx, int stageId, int needStamina)
	{
		int num = idx;
		List<WorldStageRequirementItem> needItemListForQuest = QuestManager.Instance.GetNeedItemListForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), stageId);
		if (needItemListForQuest != null && needItemListForQuest.Count > 0)
		{
			this.SetItemList(this.m_difficultyButtons[num], needItemListForQuest);
			if (this.m_lifeList[num] != null)
			{
				this.m_lifeList[num].SetActive(false);
			}
		}
		else
		{
			if (this.m_lifeList[num] != null)
			{
				this.m_lifeList[num].SetActive(true);
			}
			this.m_difficultyButtons[num].transform.FindChild("ItemSingle").gameObject.SetActive(false);
			this.m_difficultyButtons[num].transform.FindChild("ItemDouble").gameObject.SetActive(false);
			this.m_difficultyButtons[num].transform.FindChild("ItemTriple").gameObject.SetActive(false);
			this.m_staminaLabels[num].text = needStamina.ToString();
		}
	}

	/// <summary>
	/// Solo cost (num3) and multi cost (num2) each start at needStamina. Each drops to 0 if that
	/// mode was not yet challenged, then is capped by GetConsumeLife, called with false for solo
	/// and true for multi. Example: needStamina 10, both modes challenged, solo cap 5, multi cap 10
	/// gives num3 5 and num2 10, so the badge shows the solo text with cost 5.
	/// </summary>
	private void SetConsumeLifeDisp(int idx, int stageId, int needStamina, bool singleChallenged, bool multiChallenged)
	{
		int num = idx;
		int num2 = needStamina;
		int num3 = needStamina;
		if (!singleChallenged)
		{
			num3 = 0;
		}
		if (!multiChallenged)
		{
			num2 = 0;
		}
		int consumeLife = DataAgent.Instance.GetConsumeLife(stageId, false, false);
		if (num3 > consumeLife)
		{
			num3 = consumeLife;
		}
		int consumeLife2 = DataAgent.Instance.GetConsumeLife(stageId, true, false);
		if (num2 > consumeLife2)
		{
			num2 = consumeLife2;
		}
		Transform transform = this.m_difficultyButtons[num].transform.FindChild("life_bomb_1");
		if (transform != null)
		{
			// The badge shows only when at least one cost differs from needStamina. If neither
			// mode was challenged, both costs are 0, equal, and shown as a combined cost of 0.
			if (num2 != needStamina || num3 != needStamina)
			{
				transform.gameObject.SetActive(true);
				// Equal costs use the combined label; otherwise the cheaper mode's label is shown
				// with that mode's cost.
				if (num2 == num3)
				{
					transform.FindChild("SoloMulti_text_01").gameObject.SetActive(true);
					transform.FindChild("Solo_text_01").gameObject.SetActive(false);
					transform.FindChild("Multi_text_01").gameObject.SetActive(false);
					transform.FindChild("Cost_0").GetComponent<UILabel>().text = num3.ToString();
				}
				else if (num3 < num2)
				{
					transform.FindChild("Solo_text_01").gameObject.SetActive(true);
					transform.FindChild("Multi_text_01").gameObject.SetActive(false);
					transform.FindChild("SoloMulti_text_01").gameObject.SetActive(false);
					transform.FindChild("Cost_0").GetComponent<UILabel>().text = num3.ToString();
				}
				else if (num3 > num2)
				{
					transform.FindChild("Multi_text_01").gameObject.SetActive(true);
					transform.FindChild("Solo_text_01").gameObject.SetActive(false);
					transform.FindChild("SoloMulti_text_01").gameObject.SetActive(false);
					transform.FindChild("Cost_0").GetComponent<UILabel>().text = num2.ToString();
				}
			}
			else
			{
				transform.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The panel is picked by item count from 1 to 3, showing that panel and hiding the other two.
	/// Any other count returns before any panel is touched.
	/// </summary>
	private void SetItemList(GameObject button, List<WorldStageRequirementItem> reqItemList)
	{
		Transform transform = null;
		switch (reqItemList.Count)
		{
		case 1:
			transform = button.transform.FindChild("ItemSingle");
			button.transform.FindChild("ItemSingle").gameObject.SetActive(true);
			button.transform.FindChild("ItemDouble").gameObject.SetActive(false);
			button.transform.FindChild("ItemTriple").gameObject.SetActive(false);
			break;
		case 2:
			transform = button.transform.FindChild("ItemDouble");
			button.transform.FindChild("ItemSingle").gameObject.SetActive(false);
			button.transform.FindChild("ItemDouble").gameObject.SetActive(true);
			button.transform.FindChild("ItemTriple").gameObject.SetActive(false);
			break;
		case 3:
			transform = button.transform.FindChild("ItemTriple");
			button.transform.FindChild("ItemSingle").gameObject.SetActive(false);
			button.transform.FindChild("ItemDouble").gameObject.SetActive(false);
			button.transform.FindChild("ItemTriple").gameObject.SetActive(true);
			break;
		default:
			return;
		}
		for (int i = 0; i < reqItemList.Count; i++)
		{
			WorldStageRequirementItem worldStageRequirementItem = reqItemList[i];
			// The D2 format gives child names Item01, Item02 and Item03 for i equal to 0, 1 and 2.
			Transform transform2 = transform.FindChild($"Item{i + 1:D2}");
			transform2.gameObject.SetActive(true);
			UILabel component = transform2.FindChild("Possession_E").gameObject.GetComponent<UILabel>();
			component.text = worldStageRequirementItem.ReqNumString;
			GameObject gameObject = transform2.FindChild("Item_texture").gameObject;
			GameObject gameObject2 = transform2.FindChild("mana_texture").gameObject;
			GameObject gameObject3 = transform2.FindChild("crystal_texture").gameObject;
			// Category 4 shows the mana texture and category 2 the crystal texture. Any other
			// category loads the item's own texture by ItemId.
			switch (worldStageRequirementItem.Category)
			{
			case 4:
				gameObject.SetActive(false);
				gameObject2.SetActive(true);
				gameObject3.SetActive(false);
				break;
			case 2:
				gameObject.SetActive(false);
				gameObject2.SetActive(false);
				gameObject3.SetActive(true);
				break;
			default:
				UserItemData.SetItemTexture(worldStageRequirementItem.ItemId, gameObject.GetComponent<UITexture>());
				gameObject.SetActive(true);
				gameObject2.SetActive(false);
				gameObject3.SetActive(false);
				break;
			}
		}
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	/// <summary>
	/// Tints every child UISprite with a fixed grey, partly transparent colour and turns off the
	/// BoxCollider so the button takes no clicks. It then leaves the object active only when isDisp
	/// is true.
	/// </summary>
	private void DisableButton(GameObject o, bool isDisp = false)
	{
		UISprite[] componentsInChildren = o.GetComponentsInChildren<UISprite>();
		foreach (UISprite uISprite in componentsInChildren)
		{
			uISprite.color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
		}
		o.GetComponent<BoxCollider>().enabled = false;
		o.SetActive(isDisp);
	}

	/// <summary>
	/// Here difficulty is already 1-based and used without adding 1, matching the ids Initialize
	/// asked for. A missing entry just hides the window, and with neither mode set nothing happens.
	/// </summary>
	public void OnButtonPress(int difficulty)
	{
		WorldEventDifficultyInfo worldEventDifficultyInfo = null;
		Debug.Log("difficulty === " + difficulty);
		if (m_eventInfo != null)
		{
			worldEventDifficultyInfo = m_eventInfo.GetDifficultyInfo(difficulty);
			if (worldEventDifficultyInfo == null)
			{
				Hide();
				return;
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Mode", "Event");
			dictionary.Add("DungeonID", worldEventDifficultyInfo.WorldStageId);
			dictionary.Add("MonsterID", m_eventInfo.MonsterId1);
			dictionary.Add("WorldEventId", m_eventInfo.WorldEventId);
			dictionary.Add("Attribute", m_eventInfo.Attribute);
			dictionary.Add("MonsterName", m_eventInfo.MonsterName);
			dictionary.Add("WorldEventDifficultyInfo", worldEventDifficultyInfo);
			dictionary.Add("isForceOpened", m_isForceOpened);
			// The confirm window is opened before this window hides; tower mode below does the
			// same with Mode "Normal" and the tower event info instead of monster data.
			UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, dictionary, null, false);
			Hide();
		}
		else if (m_towerMultipleStageCategoryId > 0)
		{
			WorldTowerMultipleStages towerMultipleStages = masterDataManager.Instance.worldQuestData.towerMultipleStages;
			WorldTowerMultipleStages.MulStage stage = towerMultipleStages.GetStage(m_towerMultipleStageCategoryId, (WorldEventDifficultyInfo.DIFFICULTY)difficulty);
			if (stage == null)
			{
				Hide();
				return;
			}
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("Mode", "Normal");
			dictionary2.Add("DungeonID", stage.WorldStageId);
			dictionary2.Add("WorldTowerEventInfo", masterDataManager.Instance.worldQuestData.towerEventInfo);
			dictionary2.Add("isForceOpened", m_isForceOpened);
			UIManager.ShowModal(masterDataManager.Instance.confirmWindowName, dictionary2, null, false);
			Hide();
		}
	}
}
