/*
 * Shows another player's profile for a confirmation step and sends one of several requests,
 * depending on ConfirmType, when the player confirms or cancels. Initialize copies optional
 * dictionary entries into fields and SetUp fills the icon, class, title and text labels from the
 * stored BrotherData. Requests go through APIAgent with this window and the callback method names
 * as strings, so those methods must keep their names. Every callback clears the
 * TW_OldBrotherManager timer, runs a stored action if one is set, and hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class TW_PopupOldBrotherConfirm : UIWindow 
{
	//----------------------------------------------------------------
	//Editor Component
	[Header("ControlActive")]
    [SerializeField]
    private GameObject m_TextSearch;
    [SerializeField]
    private GameObject m_TextCancel;
    [SerializeField]
    private GameObject m_TextApproval;
	
	[Header("SetIcon")]
	[SerializeField]
	private UITexture m_MonsterIcon;
	[SerializeField]
	private UISprite m_MonsterBorder ;
	[SerializeField]
	private UISprite m_MonsterAwake ;
	[SerializeField]
	private UISprite m_ArenaIcon;
	[SerializeField]
	private UISprite m_userNameFrame ;
	[SerializeField]
	private UISprite m_titleSprite ;
	[SerializeField]
	private UITexture m_titleSubTexture ;
	[SerializeField]
	private UILabel m_titleLabel ;
	
	[Header("SetText")]
	[SerializeField]
	private UILabel m_NameValue;
	[SerializeField]
	private UILabel m_RankValue;
	[SerializeField]
    private UILabel m_OrdealValue;
	[SerializeField]
	private UILabel m_LoginValue;
	//----------------------------------------------------------------
	[Header("DisplayParameter")]
    [SerializeField]
    private ConfirmType Type;
	private BrotherData Brother;
	private System.Action Callback = null;
    private System.Action CallbackFail = null;
	/// <summary>
	/// Sent with the request as "callBackCode" for Search and as "callBackId" for delete; empty
	/// unless supplied.
	/// </summary>
	private string CallbackID = string.Empty;
	public enum ConfirmType
	{
		Cancel,
		Search,
		delete,
	}
	//----------------------------------------------------------------


	//----------------------------------------------------------------
	// Virtual Function
	//----------------------------------------------------------------
	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		
		// Each entry is optional; a missing key keeps the field's previous or serialized value.
		// SetUp reads Brother, so "brotherData" must be supplied.
		if(data.ContainsKey("brotherData"))
		{
			Brother = (BrotherData)data["brotherData"];
		}
		if(data.ContainsKey("type"))
		{
			Type = (ConfirmType)data["type"];
		}
		if(data.ContainsKey("callback"))
		{
			Callback = (System.Action)data["callback"];
		}
		if(data.ContainsKey("callbackFail"))
		{
			CallbackFail = (System.Action)data["callbackFail"];
		}
		if(data.ContainsKey("callbackID"))
		{
			CallbackID = (string)data["callbackID"];
		}

		SetUp();
	}

	private void SetUp()
    {
        // Only Search and Cancel have text objects switched here; for delete both are hidden.
        m_TextSearch.SetActive(Type == ConfirmType.Search);
        m_TextCancel.SetActive(Type == ConfirmType.Cancel);
		
        monsterMasterData Monster = masterDataManager.Instance.getMonsterMasterData(Brother.LeadMonsterId);
        if (Monster != null)
        {
            MonsterManager.SetMonsterIconTexture(Monster.MonsterId, m_MonsterIcon);
			// Attribute 0 is passed to the border setter when the lead monster is not awakened.
			MonsterManager.SetMonsterBorderTexture(Brother.IsLeadMonsterAwake ? Monster.Attribute : 0, m_MonsterBorder, m_MonsterAwake);
        }
		
		PvPUserClassInfo.SetupClassIcon (m_ArenaIcon, Brother.ArenaClassId);

		m_NameValue.text = Brother.Nickname;
		m_RankValue.text = Brother.Level.ToString();
		m_OrdealValue.text = Brother.EventClrCnt.ToString();
		m_LoginValue.text = Brother.LoginTime;
		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(Brother.FrameId);
		
		UserTitle.SetupTitle(m_titleLabel, m_titleSprite, m_titleSubTexture, Brother.TitleId);
		
    }
    
	public override void OnFinal ()
	{
		base.OnFinal();
	}

	public override void Hide ()
	{
		base.Hide ();
	}

	//----------------------------------------------------------------
	// Event OneTap
	//----------------------------------------------------------------
	public void OnTapDone()
	{
		APIAccessParameter para = new APIAccessParameter();
		// All three types call the same API id and differ only in viewType and in which callback
		// key they send.
		switch(Type)
		{
		case ConfirmType.Search:
			para.m_parameterDictionary = new Dictionary<string, object>();
			para.m_parameterDictionary.Add("viewType", 2);
			para.m_parameterDictionary.Add("callBackCode", CallbackID);
			APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this,"SuccessCallback","FailCallback", para);
			break;
        case ConfirmType.Cancel:
			para.m_parameterDictionary = new Dictionary<string, object>();
			para.m_parameterDictionary.Add("viewType", 3);
			APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this,"SuccessCallback","FailCallback", para);
			break;
		case ConfirmType.delete:
			para.m_parameterDictionary = new Dictionary<string, object>();
			para.m_parameterDictionary.Add("viewType", 5);
			para.m_parameterDictionary.Add("callBackId", CallbackID);
			APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this,"SuccessCallback","FailCallback", para);
			break;
			
		default :
			Hide ();
			break;
		}
	}
	
	public void OnTapCancel()
	{
		APIAccessParameter para = new APIAccessParameter();
		// Only Cancel sends a request on the cancel tap; on success it runs ApplyFailCallback and
		// so the CallbackFail action. Other types just close.
		switch(Type)
		{
		case ConfirmType.Search:
            Hide ();
			break;
        case ConfirmType.Cancel:
            para.m_parameterDictionary = new Dictionary<string, object>();
            para.m_parameterDictionary.Add("viewType", 4);
            APIAgent.Instance.Access(APIAccessId.ID.OLDBROTHER_LIST, this,"ApplyFailCallback","FailCallback", para);
            break;
		default :
			Hide();
			break;
		}
	}

    private void ApplyFailCallback()
    {
		Singleton<TW_OldBrotherManager>.Instance.ClearTimer();

        if (CallbackFail != null)
        {
            CallbackFail();
        }

        Hide();
    }

    private void SuccessCallback()
    {
		Singleton<TW_OldBrotherManager>.Instance.ClearTimer();

		if (Callback != null)
        {
			Callback();
        }
		Hide();
    }

    /// <summary>
    /// Runs the same Callback as SuccessCallback, so the caller's action also runs when the request
    /// fails.
    /// </summary>
    private void FailCallback()
    {
		Singleton<TW_OldBrotherManager>.Instance.ClearTimer();

		if (Callback != null)
        {
			Callback();
        }
		Hide();
    }
}
