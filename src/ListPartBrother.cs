/*
 * Renders one brother row and opens the popups it leads to. Initialize and OnUpdateData both feed
 * SetUp, which takes the brother, list type and callback from the data and shows the buttons,
 * icons, title and counters for that type. OnTap and OnClick_OpenProfile pass the stored
 * BrotherData and callback on to confirmation or profile modals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartBrother : DRVColumn
{
	
	[Header("ControlActive")]
	[SerializeField]
	GameObject	m_BtnCancel;
	[SerializeField]
	GameObject	m_BtnApply;
	[SerializeField]
	GameObject 	m_TextNew;
	[SerializeField]
	GameObject[] m_ApplicationIcon;
	
	[Header("SetIcon")]
	[SerializeField]
	UITexture	m_MonsterIcon;
	[SerializeField]
	UISprite	m_MonsterBorder;
	[SerializeField]
	UISprite	m_MonsterAwake;
	[SerializeField]
	UISprite	m_ArenaIcon;
	[SerializeField]
	UISprite	m_userNameFrame;
	[SerializeField]
	UISprite m_titleSprite;
	[SerializeField]
	UITexture m_titleSubTexture;
	[SerializeField]
	UITexture m_trophyTexture;
	
	[Header("SetText")]
	[SerializeField]
	UILabel		m_NameValue;
	[SerializeField]
	UILabel		m_RankValue;
	[SerializeField]
	UILabel		m_OrdealValue;
	[SerializeField]
	UILabel		m_LoginValue;
	[SerializeField]
	UILabel m_trophyValue;
	[SerializeField]
	UILabel m_titleLabel;
	
	[Header("DisplayParameter")]
	[SerializeField]
	ListType	Type;
	[SerializeField]
	GameObject m_BtnOldBrother;
	public const int	PartHeight = 150;
	/// <summary>
	/// Controls which buttons show in SetUp and which confirmation popup OnTap opens.
	/// </summary>
	public enum ListType
	{
		FriendList,
		ApplyList,
		OldBrotherCancelList,
		OldBrotherList,
	}
	
	private BrotherData	Brother;
	private	Action		Callback;
	
	/// <summary>
	/// Set while the profile popup is open, so repeated taps do not stack popups. It is cleared in
	/// the popup's close callback.
	/// </summary>
	private bool		m_inProfile;
	
	public override void Initialize(Dictionary<string, object> data , Action<Dictionary<string , object>> cb)
	{
		base.Initialize(data, cb);
		SetUp(data);
	}
	
	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
		SetUp(data);
	}
	
	/// <summary>
	/// Absent keys keep the value from the previous call, so an update may send only the changed
	/// entries. Brother is used without a null check, so the first call must carry "brotherData".
	/// "type" must box an int, because the double cast unboxes to int first.
	/// </summary>
	private void SetUp(Dictionary<string , object> data)
	{
		if(data == null) return;
		
		if(data.ContainsKey("brotherData"))
			Brother = (BrotherData)data["brotherData"];
		if(data.ContainsKey("type"))
			Type = (ListType)(int)data["type"];
		if(data.ContainsKey("callback"))
			Callback = (Action)data["callback"];
		
		m_BtnCancel.SetActive(Type == ListType.FriendList);
		m_BtnApply.SetActive(Type == ListType.ApplyList);
		m_BtnOldBrother.SetActive(Type == ListType.OldBrotherCancelList);
		m_TextNew.SetActive(Brother.isNew);
		// Follow and follower markers are hidden for both old-brother types. Otherwise they
		// reflect the brother's FollowType.
		if(Type == ListType.OldBrotherCancelList || Type == ListType.OldBrotherList)
		{
			m_ApplicationIcon[0].SetActive(false);
			m_ApplicationIcon[1].SetActive(false);
		}
		else
		{
			m_ApplicationIcon[0].SetActive(Brother.FollowType == BrotherData.FOLLOW_TYPE.FOLLOW);
			m_ApplicationIcon[1].SetActive(Brother.FollowType == BrotherData.FOLLOW_TYPE.FOLLOWER);
		}
		
		monsterMasterData m_monsterMasterData = masterDataManager.Instance.getMonsterMasterData(Brother.LeadMonsterId);
		MonsterManager.SetMonsterIconTexture(m_monsterMasterData.MonsterId, m_MonsterIcon);
		// The border uses the monster's attribute only when the lead monster is awakened.
		// Otherwise it passes 0.
		MonsterManager.SetMonsterBorderTexture(Brother.IsLeadMonsterAwake ? m_monsterMasterData.Attribute : 0, m_MonsterBorder, m_MonsterAwake, false);
		PvPUserClassInfo.SetupClassIcon( m_ArenaIcon , Brother.ArenaClassId );
		
		UserTitle.SetupTitle(m_titleLabel , m_titleSprite , m_titleSubTexture , Brother.TitleId , false, null , null);
		
		AssetManager.SetItemTexture(16 , m_trophyTexture);
		
		m_NameValue.text = Brother.Nickname;
		// "n0" formats with group separators and no decimals under the current culture, for
		// example 12345 as "12,345" under en-US.
		m_RankValue.text = Brother.Level.ToString("n0");
		m_OrdealValue.text = Brother.EventClrCnt.ToString("n0");
		m_LoginValue.text = Brother.LoginTime;
		
		m_trophyValue.text = Brother.TrophyCnt.ToString("n0");
		
		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(Brother.FrameId);
		
		// While completion data is not open, the trophy counter's parent object is hidden,
		// including its icon.
		if(!masterDataManager.Instance.userCompletionData.IsOpen)
		{
			m_trophyValue.cachedTransform.parent.gameObject.SetActive(false);
		}
	}
	
	public void OnClick_OpenProfile()
	{
		if(m_inProfile) return;
		// Users with an id of zero or less get no profile popup.
		if(Brother.UserId <= 0) return;
		
		m_inProfile = true;
		
		Dictionary<string,object> data = new Dictionary<string, object>();
		data.Add("userId" , Brother.UserId);
        UIManager.ShowModal(Modal.type.PopupUserProfile, data, (Dictionary<string, object> x) => { m_inProfile = false; });
	}
	
	/// <summary>
	/// OldBrotherCancelList opens the old-brother delete confirmation and also passes the user id
	/// as a string. FriendList maps to delete, and every other type, including OldBrotherList, maps
	/// to apply.
	/// </summary>
	public override void OnTap()
	{
		if(Type == ListType.OldBrotherCancelList)
		{
			Dictionary<string, object> oldData = new Dictionary<string, object>();
			oldData.Add("type" , TW_PopupOldBrotherConfirm.ConfirmType.delete);
			oldData.Add("brotherData" , Brother);
			oldData.Add("callback" , Callback);
			oldData.Add("callbackID" , Brother.UserId.ToString());
			UIManager.ShowModal(Modal.type.TW_PopupOldBrotherConfirm, oldData);
		}
		else
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			//type :FriendList = 0, ApplyList = 1
			data.Add("type", (Type == ListType.FriendList ? PopupBrotherConfirm.ConfirmType.delete : PopupBrotherConfirm.ConfirmType.apply));
			data.Add("brotherData" , Brother);
			data.Add("callback" , Callback);
			UIManager.ShowModal(Modal.type.PopupBrotherConfirm, data);
		}
	}
}
