/*
 * Base class for the guild create/edit wizard steps; each step is a widget configured by the
 * dictionary passed to Initialize. The navigation properties read their callbacks from that
 * dictionary on every access. The button handlers call those callbacks only while m_isLock is
 * false; the lock is set while a shop popup or server request is pending and cleared in their
 * callbacks. Subclasses write into the guild manager's edit guild through SetEditData. OnTapDoEdit
 * either checks mana and sends a create request, or sends only the changed fields as an update.
 * cbCreateSuccess turns the manager's edit result into a toast, then moves on to the next step or
 * back to name input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class WidgetGuildEditStep : UICommonWidget
{
    public enum SLIDE_TYPE {
		GUILD_MAKE,
	};

	[SerializeField]
	UILabel		TitleLabel;
	[SerializeField]
	GameObject	NextButton;

	[SerializeField]
	GameObject CloseButton;
	[SerializeField]
	GameObject ConfirmButton;
	TweenPosition	EnterTween;
	TweenPosition	LeaveTween;

	/// <summary>
	/// True when the user was not in a guild at Initialize. It selects create versus update, the
	/// title and the success message.
	/// </summary>
	public 	bool		m_isCreate;
	
	GuildData m_editGuildData;			

	/// <summary>
	/// Held while the mana shop popup or an API request is in flight; every button handler returns
	/// early while it is set.
	/// </summary>
	protected bool m_isLock = false;


	/// <summary>
	/// Each of these properties looks its key up in m_data at call time, so a missing key yields
	/// false or null, and the handlers then do nothing.
	/// </summary>
	bool HasNext{	get{	return UIUtil.GetData<bool>		(m_data,"HasNext",false);			}}
	Action NextAction{	get{	return UIUtil.GetData<Action>		(m_data,"NextAction",null);		}}
	bool HasBack{	get{	return UIUtil.GetData<bool>		(m_data,"HasBack",false);			}}
	Action BackAction{		get{	return UIUtil.GetData<Action>	(m_data,"BackAction",null);	}}
	Action HideAction{		get{	return UIUtil.GetData<Action>	(m_data,"HideAction",null);		}}
	Action NameErrorAction{		get{	return UIUtil.GetData<Action>	(m_data,"NameErrorAction",null);	}}
	PopupSlideGuildEdit.FROM_TYPE FromType{	get{	return UIUtil.GetData<PopupSlideGuildEdit.FROM_TYPE>(m_data,"fromType",PopupSlideGuildEdit.FROM_TYPE.OTHER);}}
	
	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb){
		base.Initialize(data,cb);
		m_isLock = false;
		// Evaluated once per Initialize; later changes to guild membership do not update it.
		m_isCreate = !(Singleton<GuildManager>.Instance.IsInGuild());
		Setup();
	}

	void Setup(){ 		
		// Next starts disabled; subclasses enable it through UnlockButton once their inputs allow.
		UIUtil.SetDisableButtonWithLabel(NextButton, true, false, 0.6f, false);
		//タイトルのラベル変更


		if (TitleLabel != null) {
			TitleLabel.text = UIManager.LocalizeKey(m_isCreate ? "GUILD_MAKE_TITLE" : "GUILD_MENU_02","");			
		}

	}

	//==============================================================
	// 	ボタンのロック処理
	//==============================================================	
	public void UnlockButton(bool _isActive){
		// Skips the change when the button is already in the requested state. Without a UIButton
		// component the change is always applied.
		UIButton __button = NextButton.GetComponent<UIButton>();
		if( (__button != null) && (__button.isEnabled == _isActive) ) { return; }
		UIUtil.SetDisableButtonWithLabel(NextButton, !_isActive, false, 0.6f, false);
	}
    public bool CheckLock()
    {
        return m_isLock;
    }
	//==============================================================
	// イベント
	//==============================================================
	public void OnHideButton(){
		if(m_isLock) { return; }
		if(HideAction == null){
			return;
		}
		HideAction();
	}

	public virtual void OnNextButton(){
		if(m_isLock) { return; }
		if(NextAction == null){
			return;
		}

		NextAction();
	}

	public virtual void OnBackButton(){
		if(m_isLock) { return; }
		if(BackAction == null){
			return;
		}
		BackAction();
	}
	/// <summary>
	/// The create path checks mana first; when mana is short it opens the shop instead and sends
	/// nothing.
	/// </summary>
	public virtual void OnTapDoEdit(){
		if(m_isLock) { return;}
		if(m_isCreate){
			if(!CheckEnoughMoney())	{	return;	}
			RequestGuildCreate();
		}
		else{
			RequestGuildUpdate();
		}
	}	

	//必要金額チェック
	//PopupManaShop -->
	//GuildCreate
	/// <summary>
	/// 队伍创建时检查必须资金。
	/// </summary>
	/// <returns><c>true</c>, 如果可能的话 <c>false</c> 不可能.</returns>
	bool CheckEnoughMoney(){
		// For example, with 5,000 mana and 10,000 needed, the shop opens and false is returned;
		// equal amounts pass.
		int needMoney = Singleton<GuildManager>.Instance.GetNeedManaGuildMake();
		int mana = masterDataManager.Instance.userDataInfo.Gamemoney;
		if (mana < needMoney) {

			PopupManaShop(needMoney);
			return false;
		}
		return true;
	}	

	//マナショップから戻った時の処理
	protected virtual void ReturnFromShop(){}		
	private void PopupManaShop(int _needMoney){
		m_isLock = true;
		// Both callbacks do the same thing: let a subclass refresh its display, then release the
		// lock.
		Action successCB =  ()=>{ ReturnFromShop(); m_isLock = false; };
		Action cancelCB = ()=>{ ReturnFromShop(); m_isLock = false; };
		Dictionary<string, object> passData = new Dictionary<string, object>();
		
		passData.Add("Title", UIManager.LocalizeKey("REQUIRE_MANA_TITLE", "マナが不足しています"));
		passData.Add("Message", UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP", "SHOPへ移動しますか？"));
		passData.Add("Layout", ModalMessage.Layout.TWO_BUTTON );
		UIManager.ShowModal("ModalMessage", passData, delegate (Dictionary<string, object> data) {
			// Only a "success" response opens the shop; any other answer, or a missing key, runs
			// cancelCB, which releases the lock.
			if (data.ContainsKey("Response") && ((string)data["Response"] == "success")) 
			{	
				int needMoney = _needMoney;
				// Passes the needed amount to the shop; the shop's callbacks later release the
				// lock.
				ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false, successCB, cancelCB, null, false, false, ShopManager.FromWhrere.NONE, needMoney );
				
				
			}else{
				cancelCB();
			}
		});
	}



	protected virtual void RequestGuildCreate(){
		m_isLock = true;
		APIAccessParameter __param = new APIAccessParameter ();
		__param.m_parameterDictionary = new Dictionary<string, object>();
		GuildData __setGD = Singleton<GuildManager>.Instance.GetEditGuild();
		__param.m_parameterDictionary.Add("createGD", __setGD);
		// The callbacks are given as method name strings, so they must keep matching
		// cbCreateSuccess and cbCreateFail.
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_CREATE, this, "cbCreateSuccess", "cbCreateFail", __param);

	}
	private void RequestGuildUpdate(){
		m_isLock = true;
		GuildData __beforeData = Singleton<GuildManager>.Instance.GetMyGuild();
		GuildData __setData = Singleton<GuildManager>.Instance.GetEditGuild();
		// Only the differences between the current guild and the edited copy are sent.
		GuildData __sendData = __beforeData.GetDiff(__setData);
		// A diff with empty name and comment, zero mood and time, and a negative SettingBf counts
		// as no change: the complete toast shows and NextAction runs without contacting the
		// server.
		if( string.IsNullOrEmpty(__sendData.GuildName) && string.IsNullOrEmpty(__sendData.GuildComment) && (int)(__sendData.MoodType) == 0 && (int)(__sendData.TimeType) == 0 && __sendData.SettingBf < 0){
			GuildManager.ShowToast(UIManager.LocalizeKey("GUILD_EDIT_COMPLETE", null),	()=>{
				if( NextAction != null){	NextAction();		}
			});
			return;
		}

		APIAccessParameter __param = new APIAccessParameter ();
		__param.m_parameterDictionary = new Dictionary<string, object>();		
		__param.m_parameterDictionary.Add("updateGD", __sendData);
		// Update shares the create callbacks; m_isCreate chooses the message there.
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_UPDATE_INFO, this, "cbCreateSuccess", "cbCreateFail", __param);
	}
	void cbCreateSuccess(){
		
		m_isLock = false;
		// This default message is kept for any result not handled below. Every result other than
		// SUCCESS leaves IsBackToNameInput true.
		string __lKey = (m_isCreate) ? "GUILD_CREATE_SUCCESS" : "GUILD_EDIT_COMPLETE";
		bool IsBackToNameInput = true;
		switch (Singleton<GuildManager>.Instance.GuildEditResult) {
			case GuildManager.RESULT_EDIT_TYPE.DUPLICATE_NAME:
				__lKey = "GUILD_DUPLICATE_NAME";
				break;
			case GuildManager.RESULT_EDIT_TYPE.NG_COMMENT:
				__lKey = "GUILD_NG_COMMENT";
				break;
			case GuildManager.RESULT_EDIT_TYPE.NG_NAME:
				__lKey = "GUILD_NG_NAME";
				break;
			case GuildManager.RESULT_EDIT_TYPE.SUCCESS:
				if(m_isCreate){
					//チュートリアルフラグセット
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_NEED_SEARCH_MEMBER_TUTO, 1);
					TeldevoPrefs.Save();
                    //ギルドチャット新規入室
                    string guildRoomId = masterDataManager.Instance.userDataInfo.GuildRoomId;
                    if(!string.IsNullOrEmpty(guildRoomId)){
                        Singleton<ChatManager>.Instance.SetJoinMessage(UIUtil.Format(UIManager.LocalizeKey("CHAT_SYSTEM_MSG01", null)
                            ,masterDataManager.Instance.userDataInfo.Name));
                        Singleton<ChatManager>.Instance.JoinGuildChat(guildRoomId,true);
                    }
				}else{
					GuildData __setData = Singleton<GuildManager>.Instance.GetEditGuild();
					// On edit success, the edited copy becomes the user's guild and the detail
					// info is marked dirty.
					Singleton<GuildManager>.Instance.SetMyGuild(__setData);
					Singleton<GuildManager>.Instance.AddDirtyData(GuildManager.DIRTY.DETAIL_INFO);
				}															
				IsBackToNameInput = false;
				break;
			case GuildManager.RESULT_EDIT_TYPE.UNKNOWN_ERROR:
				// An unknown error goes to the failure path with no argument and skips the toast.
				cbCreateFail();
				return;
		}

		// The next step runs only after the toast: name or comment errors lead to NameErrorAction,
		// success leads to NextAction.
		GuildManager.ShowToast(UIManager.LocalizeKey(__lKey, null),	()=>{
			if(IsBackToNameInput){
				if( NameErrorAction != null){	NameErrorAction();		}
			}else if( NextAction != null){	NextAction();		}

		});

	}
	protected virtual void cbCreateFail(object _cbarg = null){
		m_isLock = false;
		// Passes the API error argument to the guild manager's handler; the argument is null when
		// called from cbCreateSuccess.
		Singleton<GuildManager>.Instance.HandleAPIError(_cbarg, this, false);		
	}
	//==============================================================
	// Helper
	//==============================================================	
	public static List<Dictionary<string, object>> GetSlideHelpParam(SLIDE_TYPE slideType){
		// Only GUILD_MAKE is handled; any other value logs an error and returns null.
		switch (slideType) {
			case SLIDE_TYPE.GUILD_MAKE:
				return GuildMakeParam;
			default:
				UnityEngine.Debug.LogError("GetSlideHelpParam unknown " + slideType);
				break;
		}
		return null;
	} 

	private static List<Dictionary<string, object>> GuildMakeParam{
		get{

			var __list = new List<Dictionary<string,object>>();			
			// Builds a new list on each call, with three entries naming WidgetGuildEditStep1,
			// WidgetGuildEditStep2 and WidgetGuildEditStep3.
			for(int i=1; i < 4; i++){
				var __unit = new Dictionary<string, object>{
					{"WidgetName", "WidgetGuildEditStep" + i}	
				};
				
				__list.Add(__unit);
			}		
			
			return __list;
		}
	}
	/// <summary>
	/// Replaces the edit guild with a new GuildData carrying the given name and comment.
	/// </summary>
	public void SetEditData(string _gName, string _gComment){
		GuildData __setGD = Singleton<GuildManager>.Instance.GetEditGuild();
		LeaderMonsterData __leaderMonster = null;
		int __leaderUserId = 0;
		int __leaderLevel = 0;		
		string __leaderName = string.Empty;				
		// When creating, the leader comes from the current user and the leader user id stays 0;
		// when editing, the leader is copied from the edit guild.
		if( m_isCreate ){
			__leaderMonster = masterDataManager.Instance.userDataInfo.LeaderMonster;
			__leaderName = masterDataManager.Instance.userDataInfo.Name;
			__leaderLevel = masterDataManager.Instance.userDataInfo.Lv;
						
		}else{
			__leaderMonster = __setGD.LeaderMonster;
			__leaderUserId = __setGD.LeaderUserId;
			__leaderName = __setGD.LeaderName;
			__leaderLevel = __setGD.LeaderLevel;
		}

		//とりあえず入れておく
		GuildData.MOOD_TYPE __mType;
		GuildData.TIME_TYPE __tType;
		bool __isAB;
		// A mood value of 0 means the settings are not chosen yet, so BEGINNER, ALLDAY and auto
		// accept are filled in; otherwise the existing settings are kept.
		if( (int)(__setGD.MoodType) == 0){
			__mType = GuildData.MOOD_TYPE.BEGINNER;
			__tType = GuildData.TIME_TYPE.ALLDAY;
			__isAB = true;
		}else{
			__mType = __setGD.MoodType;
			__tType = __setGD.TimeType;
			__isAB = __setGD.IsAutoAccept;
		}
		
		GuildData __destGD = new GuildData(__setGD.GuildId, __leaderMonster, __leaderUserId, __leaderName, __leaderLevel, 		
		                              _gName, _gComment, __mType, __tType, __isAB, __setGD.MemberCnt, __setGD.MemberMax);
		Singleton<GuildManager>.Instance.SetEditGuild(__destGD);
	}
	/// <summary>
	/// Replaces the edit guild with a copy that changes only mood, time and auto accept.
	/// </summary>
	public void SetEditData(GuildData.MOOD_TYPE _moodType, GuildData.TIME_TYPE _timeType, bool _isAutoAccept){
		GuildData __setGD = Singleton<GuildManager>.Instance.GetEditGuild();
		GuildData __destGD = new GuildData(__setGD.GuildId, __setGD.LeaderMonster, __setGD.LeaderUserId, __setGD.LeaderName, __setGD.LeaderLevel, 		
		                                   __setGD.GuildName, __setGD.GuildComment, _moodType, _timeType, _isAutoAccept, __setGD.MemberCnt, __setGD.MemberMax);
		Singleton<GuildManager>.Instance.SetEditGuild(__destGD);
	}

	//==============================================================
	// デバッグ出力
	//============================================================== 	
	[Conditional("DEBUG_GUILD_EDIT_STEP")]
	protected void _DebugLog(object message) {		
		// Calls to this method are compiled out unless DEBUG_GUILD_EDIT_STEP is defined, as the
		// Conditional attribute requires.
		UnityEngine.Debug.Log( "<color=#ad22e6ff>["+ this.GetType().FullName+ "]" + message +"</color>");
	}
		
}
