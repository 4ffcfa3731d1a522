/*
 * Shows the party entry limits of a quest stage and lets the player choose whether to edit the
 * party. Initialize reads the party index and stage ID, then Setup picks a one-limit or two-limit
 * layout from the stage's limit count. For each limit, it shows the text for that limit's type and
 * one monster icon for each category. Each icon uses the player's own monster of that category, or
 * else the category's highest evolution step. Each icon is flagged using the stage's deny check
 * and whether the party holds that category. The allow button returns EditParty = true, and both
 * buttons close the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupQuestCondition : UIWindow
{
	[SerializeField] private GameObject m_wrapSingle;
	[SerializeField] private GameObject m_wrapDouble;
	[Header("For Single")]
	[SerializeField] private UIPanel m_iconPanelSingle;
	[SerializeField] private List<GameObject> m_limitTextListSingle;
	[SerializeField] private List<GameObject> m_iconPosListSingle;
	[Header("For Double")]
	[SerializeField] private UIPanel m_iconPanelDouble1;
	[SerializeField] private UIPanel m_iconPanelDouble2;
	[SerializeField] private List<GameObject> m_limitTextList1Double;
	[SerializeField] private List<GameObject> m_limitTextList2Double;
	[SerializeField] private List<GameObject> m_iconPosList1Double;
	[SerializeField] private List<GameObject> m_iconPosList2Double;

	/// <summary>
	/// While this is true, both buttons ignore presses. Initialize sets it to false only after
	/// Setup has run.
	/// </summary>
	private bool m_isLock;

	private int m_partyIdx;
	private int m_stageId;
	
	public override void Initialize(Dictionary<string,object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);


		InterpretParam();

		Setup();

		m_isLock = false;
	}

	public override void Hide()
	{
		base.Hide();
	}

	private void InterpretParam()
	{
		// These keys come from the data passed to Initialize. Setup looks up the stage by this ID
		// and checks the party at this index.
		m_partyIdx = GetData<int>("PartyIndex");
		m_stageId = GetData<int>("WorldStageId");
	}

	private void Setup()
	{
		IStageInfo stageInfo = masterDataManager.Instance.worldQuestData.GetStageInfo (m_stageId);
		if (stageInfo == null) 
			return;

		int limitCount = stageInfo.EntryLimitList.Count;

		// The limit count picks the layout: one limit uses the single wrap, two use the double
		// wrap, and zero or more than two hide both.
		switch (limitCount)
		{
		case 1:
			UIUtil.SetActive(m_wrapSingle, true);
			UIUtil.SetActive(m_wrapDouble, false);
			SetupWrapSingle(stageInfo);
			break;
		case 2:
			UIUtil.SetActive(m_wrapSingle, false);
			UIUtil.SetActive(m_wrapDouble, true);
			SetupWrapDouble(stageInfo);
			break;
		default:
			UIUtil.SetActive(m_wrapSingle, false);
			UIUtil.SetActive(m_wrapDouble, false);
			break;
		}
	}

	private void SetupWrapSingle(IStageInfo stageInfo)
	{
		EntryLimitData limit = stageInfo.EntryLimitList [0];

		SwitchLimitTypeText (limit, m_limitTextListSingle);

		// The number of icons is capped by both the category count and the slot count. Extra
		// categories are dropped, and null slots are skipped without moving later icons into them.
		for (int i = 0; i < limit.MonsterCategoryList.Count; i++)
		{
			if(i >= m_iconPosListSingle.Count)
				break;

			if(m_iconPosListSingle[i] == null)
				continue;

			userMonsterData obj = masterDataManager.Instance.userMonster.getMonsterByCategory(limit.MonsterCategoryList[i]);
			int id = 0;

			if(obj != null)
				id = obj.MonsterId;

			// A category the player does not own falls back to the master data monster at its
			// highest evolution step. The id stays 0 if neither lookup finds a monster.
			if(id <= 0)
			{
				int maxStep = masterDataManager.Instance.getMaxStepMonsterMasterData( limit.MonsterCategoryList[i] );
				monsterMasterData data = masterDataManager.Instance.getEvolutionMonsterMasterData( limit.MonsterCategoryList[i], maxStep );
				if( data != null )
					id = data.MonsterId;
			}

			MonsterIconLight icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_iconPosListSingle[i].transform);

			// An owned monster is shown from its user data; otherwise the icon is built from the
			// ID alone.
			if(obj != null)
			{
				UIMonsterData uimonsterdata = new UIMonsterData(obj);
				icon.SetMonster(uimonsterdata, false);
			}
			else
			{
				icon.SetMonster(id, false);
			}

			// By operator precedence this is (check result != DENY) == (category in party). It is
			// true when a monster that is not denied has its category in the party, or when a
			// denied monster's category is absent.
			bool incompatible = !(QuestManager.Instance.CheckEntryLimitMonster(id, m_stageId) == EntryLimitData.ENTRY_LIMIT_TYPE.DENY) == 
				QuestManager.Instance.CheckMonsterCategoryInParty(m_partyIdx, limit.MonsterCategoryList[i]);
			icon.SetEntryLimit(incompatible);

			icon.SetUpDefaultEventTrigger();
		}

		SetPanelDepthByParent(m_iconPanelSingle, 1);
	}

	private void SetupWrapDouble(IStageInfo stageInfo)
	{
		for (int i = 0; i < stageInfo.EntryLimitList.Count; i++)
		{
			EntryLimitData limit = stageInfo.EntryLimitList[i];

			List<GameObject> limitTextList = null;
			List<GameObject> iconPosList = null;

			// Setup calls this only when there are exactly two limits, so i is 0 or 1. Each limit
			// gets its own text list and icon slot list.
			switch (i)
			{
			case 0:
				limitTextList = m_limitTextList1Double;
				iconPosList = m_iconPosList1Double;
				break;
			case 1:
				limitTextList = m_limitTextList2Double;
				iconPosList = m_iconPosList2Double;
				break;
			}

			SwitchLimitTypeText (limit, limitTextList);
			
			for (int j = 0; j < limit.MonsterCategoryList.Count; j++)
			{
				if(j >= iconPosList.Count)
					break;
				
				if(iconPosList[j] == null)
					continue;
				
				userMonsterData obj = masterDataManager.Instance.userMonster.getMonsterByCategory(limit.MonsterCategoryList[j]);
				int id = 0;

				if(obj != null)
					id = obj.MonsterId;

				if(id <= 0)
				{
					int maxStep = masterDataManager.Instance.getMaxStepMonsterMasterData( limit.MonsterCategoryList[j] );
					monsterMasterData data = masterDataManager.Instance.getEvolutionMonsterMasterData( limit.MonsterCategoryList[j], maxStep );
					if( data != null )
						id = data.MonsterId;
				}
				
				MonsterIconLight icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, iconPosList[j].transform);
				// Unlike the single layout, icons here are always set from the ID, even for
				// monsters the player owns.
				icon.SetMonster(id, false);

				bool incompatible = !(QuestManager.Instance.CheckEntryLimitMonster(id, m_stageId) == EntryLimitData.ENTRY_LIMIT_TYPE.DENY) == 
					QuestManager.Instance.CheckMonsterCategoryInParty(m_partyIdx, limit.MonsterCategoryList[j]);
				icon.SetEntryLimit(incompatible);

				icon.SetUpDefaultEventTrigger();
			}
		}

		SetPanelDepthByParent(m_iconPanelDouble1, 1);
		SetPanelDepthByParent(m_iconPanelDouble2, 1);
	}

	/// <summary>
	/// Resolves a category to a monster ID the same way the setup methods do. It then builds that
	/// monster's UI data marked with the entry-limit icon state.
	/// </summary>
	private UIMonsterData GetEntryLimitMonsterData(int monsterCategory)
	{
		userMonsterData obj = masterDataManager.Instance.userMonster.getMonsterByCategory (monsterCategory);
		int id = 0;

		if(obj != null)
			id = obj.MonsterId;

		if(id <= 0)
		{
			int maxStep = masterDataManager.Instance.getMaxStepMonsterMasterData( monsterCategory );
			monsterMasterData data = masterDataManager.Instance.getEvolutionMonsterMasterData( monsterCategory, maxStep );
			if( data != null )
				id = data.MonsterId;
		}

		UIMonsterData uiData = MonsterManager.GetMonsterDataByMonsterID (id);
		uiData.IconState = UIMonsterData.ICON_STATE.ENTRY_LIMIT;

		return uiData;
	}

	private void SwitchLimitTypeText(EntryLimitData limit, List<GameObject> textList)
	{
		// Index into the text list: 0 for NEED_AND, 1 for NEED_OR and 2 for DENY; any other type
		// keeps 0. Only the object at that index is activated, and all others are hidden.
		int index = 0;
		
		switch (limit.LimitType)
		{
		case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_AND:
			index = 0;
			break;
		case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_OR:
			index = 1;
			break;
		case EntryLimitData.ENTRY_LIMIT_TYPE.DENY:
			index = 2;
			break;
		}
		

		for (int i = 0; i < textList.Count; i++)
		{
			UIUtil.SetActive(textList[i], i == index);
		}
	}

	public void BtnAllow()
	{
		if(m_isLock)
			return;

		// The caller receives EditParty = true through the return data; BtnDeny closes the popup
		// without it.
		AddToReturnData("EditParty", true);
		Hide();
	}

	public void BtnDeny()
	{
		if(m_isLock)
			return;

		Hide();
	}
}
