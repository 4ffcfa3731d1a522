/*
 * Lets the player pick one reward for a mission from a server-supplied list. Initialize seeds the
 * current choice from the mission's SelectionId, sets the texts and panel depths, then requests
 * MISSION_REWARD_SELECT_LIST. APIAgent calls getSuccess or getError back by name. With two or more
 * entries, SetIcons fills the scroll view and wires each icon to CallbackSelector, which keeps at
 * most one icon selected. OnClickedSubmit sends the chosen id, then reloads the mission list
 * before the window hides.
 */
using System.Collections.Generic;
using UnityEngine;


public class PopupMissionRewardSelectList : UIWindow
{
	[SerializeField]
	private UILabel TitleLabel;
	
	[SerializeField]
	private UILabel DescriptionLabel;

	[SerializeField]
	private UIPanel m_ScrollBarPanel;

	private List<MissionRewardSelectData> m_rewardSelectDataList;

	private EventData.EVENT_TYPE EventType
	{
		get{return this.GetData<EventData.EVENT_TYPE>("EventType", EventData.EVENT_TYPE.NONE);}
	}
	
	private int MissionId
	{
		get{return this.GetData<int>("MissionId", 0);}
	}
	
	private Mission _MissionData;

	private Mission MissionData
	{
		get
		{
			if (_MissionData == null)
			{
				_MissionData = MissionManager.GetMissionByMissionID(EventType, MissionId);
			}
			return _MissionData;
		}
	}

	/// <summary>
	/// Holds a RewardUniqueId. SetIcons compares it with each icon, and it is sent as
	/// m_nProfileTargetUserMonsterId on submit.
	/// </summary>
	private int m_selectedId;									// 選択している報酬 
	private WidgetMissionRewardSelectIcon m_selectedIcon;		// 選択しているアイコン 
	private ScrollViewSystem m_viewSystem;
	private Transform m_scrollBar;
	private MonsterIconLight m_monsterIcon;

	public override void Initialize (Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb)
	{
		base.Initialize (data, cb);
		
		// Starts from the mission's saved choice, so reopening shows the earlier pick.
		m_selectedId = MissionData.SelectionId;
		
		TitleLabel.text			= UIManager.LocalizeTitleKey("MISSION_REWARD_SELECT");		// 報酬タイトル 
		DescriptionLabel.text	= UIManager.LocalizeKey("MISSION_REWARD_SELECT");			// 報酬文章   
		
		//スクロールビュー送る
		m_viewSystem			= transform.FindChild("Wrap/ScrollViewSystem").GetComponent<ScrollViewSystem>();
		m_viewSystem.Init();
		if( m_viewSystem.ScrollView != null )
		{
			// ScrollView can be null after Init, so its depth is only set when present.
			SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);
		}
		
		// スクロールバー 
		m_scrollBar				= transform.FindChild("Wrap/ScrollViewSystem/Drag/ScrollBarContainer");
		if( m_scrollBar != null )
		{
			SetPanelDepthByParent(m_scrollBar.GetComponent<UIPanel>(), 1);
		}
		
		// スクロールバー 
		if( m_ScrollBarPanel != null )
		{
			SetPanelDepthByParent(m_ScrollBarPanel, 1);
		}

		APIAccessParameter paramData		= new APIAccessParameter();
		paramData.m_nInformationId			= MissionId;
		paramData.m_nPresentRecieveType		= (int)EventType;
		
		// Callback names are passed as strings and must match the private method names exactly.
		APIAgent.Instance.Access(APIAccessId.ID.MISSION_REWARD_SELECT_LIST, this, "getSuccess", "getError", paramData);
	}

	private void getSuccess()
	{
		// The list is read from MissionManager after the request succeeds.
		m_rewardSelectDataList	= MissionManager.RewardSelectList;
		
		// 選択アイテム無し場合はウィンドウを閉じる 
		if(m_rewardSelectDataList.Count == 1)
		{
			// A single entry leaves nothing to choose, so the window closes without building
			// icons.
			Hide();
		}
		// 選択アイテムが無い場合もウィンドウを閉じる 
		else if(m_rewardSelectDataList.Count == 0)
		{
			Hide();
		}
		// 選択肢がある場合のみアイコンを設定する 
		else if(m_rewardSelectDataList.Count >= 2)
		{
			SetIcons();
		}
	}

	private void getError()
	{
	}

	void SetIcons()
	{
		int index						= 0;
		List<Dictionary<string,object>> dictList = new List<Dictionary<string, object>>();
		for(int i = 0; i < m_rewardSelectDataList.Count; i++)
		{
			Dictionary<string,object> dict 	= new Dictionary<string, object>();
			
			dict.Add("rewardId", m_rewardSelectDataList[i].RewardId );
			dict.Add("rewardUniqueId", m_rewardSelectDataList[i].RewardUniqueId);
			// Every entry is tagged with the MONSTER category.
			dict.Add("rewardCategory", AssetData.CATEGORY.MONSTER);
			
			dictList.Add(dict);
			index++;
		}
		
		// スクロールビューに反映 
		m_viewSystem.SetData("WidgetMissionRewardSelectIcon",dictList, null, true);
		
		// 各アイコンにコールバック設定をする 
		foreach(var targetIcon in m_viewSystem.GetComponentsInChildren<WidgetMissionRewardSelectIcon>())
		{
			// This loop finds icons as children, so it must follow SetData, which fills the scroll
			// view.
			targetIcon.SetCallbackSelector(this.CallbackSelector);
			
			// m_selectedIdと同じならば選択状態にする 
			if( targetIcon.RewardUniqueId == m_selectedId )
			{
				// If no icon matches, nothing is highlighted and m_selectedId keeps its seeded
				// value.
				SelectIcon(targetIcon);
			}
		}		
	}

	public override void Hide ()
	{
		base.Hide();
	}

	public void OnClickedSubmit()
	{
		APIAccessParameter paramData		= new APIAccessParameter();
		paramData.m_nInformationId			= MissionId;
		paramData.m_nPresentRecieveType		= (int)EventType;
		paramData.m_nProfileTargetUserMonsterId	= m_selectedId;
		
		APIAgent.Instance.Access(APIAccessId.ID.MISSION_REWARD_SELECT_SUBMIT, this, "submitSuccess", "submitError", paramData);
	}
	
	private void submitSuccess()
	{
		// Hide waits until the mission list has been reloaded after a successful submit.
		APIAgent.Instance.Access(APIAccessId.ID.MISSION_LIST, this, "reloadSuccess", "reloadError");
	}
	
	private void submitError()
	{
	}
	
	private void reloadSuccess()
	{
		Hide();
	}
	
	private void reloadError()
	{
	}
	
	public void CallbackSelector( WidgetMissionRewardSelectIcon selectedIcon )
	{
		SelectIcon(selectedIcon);
	}

	private void SelectIcon( WidgetMissionRewardSelectIcon selectedIcon )
	{
		if( m_selectedIcon == selectedIcon )
		{
			// Tapping the icon that is already selected changes nothing.
			return;
		}
		
		// 選択モード解除 
		if( m_selectedIcon != null)
		{
			m_selectedIcon.SetSelect(false);
		}
		
		m_selectedIcon						= selectedIcon;		// 新しく選択したものに差し替え 
		m_selectedIcon.SetSelect(true);						// 選択モードにする

		// Example: with icon 3 selected, tapping icon 5 deselects 3, selects 5 and sets
		// m_selectedId to 5.
		m_selectedId						= m_selectedIcon.RewardUniqueId;
	}
}
