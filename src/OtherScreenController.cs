/*
 * Builds the "other" menu screen from a fixed, ordered list of menu types. It creates one
 * ListPartOther row for each type that ListPartOther.IsEnable allows, and passes this controller
 * in as "modalOther" so the rows can call its public button handlers. Most handlers just open a
 * named modal or screen through UIManager, some with a parameter dictionary. The isLock flag keeps
 * GoAccount, OnTrade and OnAchievement from opening a second modal until the first one's callback
 * runs, and GoHelp also refuses while it is set. isEnterCampainCode links CampaignCodeSent to
 * OnApplicationPause so that information is fetched again when the app resumes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherScreenController : UIWindow {

	/// <summary>
	/// Display order of the menu rows. Entries that ListPartOther.IsEnable rejects are skipped at
	/// setup, and an entry's index here also sets its starting y offset.
	/// </summary>
	private static ListPartOther.OtherMenuType[] MenuList = new ListPartOther.OtherMenuType[]{
		ListPartOther.OtherMenuType.FRIEND_INVITE,
		ListPartOther.OtherMenuType.PROFILE,
		ListPartOther.OtherMenuType.DATA_TRANSFER,
		ListPartOther.OtherMenuType.DATA_PC_TRANSFER,
		ListPartOther.OtherMenuType.EXCHANGE,
		ListPartOther.OtherMenuType.VOLUME,
		ListPartOther.OtherMenuType.PUSH_SETTING,
		ListPartOther.OtherMenuType.GUILD_SETTING,
		ListPartOther.OtherMenuType.OPTION_SAFEMODE,
		ListPartOther.OtherMenuType.OFFICILA_SITE,
		ListPartOther.OtherMenuType.OFFICILA_ACCOUNT,
		ListPartOther.OtherMenuType.LOBI_COMMUNITY,
		ListPartOther.OtherMenuType.PLAY_MOVIE,
		ListPartOther.OtherMenuType.HINT,
		ListPartOther.OtherMenuType.HISTORY,
		ListPartOther.OtherMenuType.POLICY,
		ListPartOther.OtherMenuType.INQUIRY,
		ListPartOther.OtherMenuType.PRIVACY_POLICY,
		ListPartOther.OtherMenuType.REGAL_1,
	};

	[SerializeField] UIPanel m_scrollPanel;
	[SerializeField] UIGrid MenuGrid;

	/// <summary>
	/// Set while a lock-guarded modal is open and cleared by that modal's close callback;
	/// Initialize resets it to false.
	/// </summary>
	private bool	isLock;
	/// <summary>
	/// Set when the campaign URL is opened outside the app, and consumed on the next resume in
	/// OnApplicationPause.
	/// </summary>
	private bool	isEnterCampainCode;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetupMenu();
		isLock = false;
		SetPanelDepthByParent(m_scrollPanel, 1);
	}

	private void SetupMenu()
	{

		// Unless both serialized references are assigned, no rows are created and the grid is not
		// repositioned.
		if (m_scrollPanel == null || MenuGrid == null)
			return;

		for (int i = 0; i < MenuList.Length; i++)
		{
			if (ListPartOther.IsEnable(MenuList[i]) == true)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				// Each row receives this controller so that its tap can reach the handlers below.
				param.Add("modalOther", this);
				param.Add("menuType", MenuList[i]);

				UIBase ui = UIManager.LoadCommonWidget("ListPartOther", param, MenuGrid.transform, true);
				Vector3 pos = ui.transform.localPosition;
				// The offset uses the index in MenuList, not the count of rows created, so
				// disabled entries leave gaps: an enabled entry at i = 3 starts at y = -600 even
				// if earlier entries were skipped. The grid reposition that follows lays the rows
				// out again.
				pos.y = -200 * i;
				ui.transform.localPosition = pos;
			}
		}
		MenuGrid.repositionNow = true;
		MenuGrid.Reposition();
	}

	private void Start()
	{
		// GameObject.Find searches active objects across the whole scene and returns the first
		// match by name, so at most one object of each name is destroyed here.
		GameObject go = GameObject.Find("ListPartDebug");
		if (go != null)
		{
			UnityEngine.Object.Destroy(go);
		}
		GameObject accessibilityListPart = GameObject.Find("ListPartAccessibility");
		if (accessibilityListPart != null)
		{
			UnityEngine.Object.Destroy(accessibilityListPart);
		}
	}

	//=============================================
	// Button event
	//=============================================

	// 「ユーザー情報」ボタン
	public void GoUserInfo()
	{
		UIManager.ShowModal("PopupUserProfile", null, null, false);
	}

	// 「各種設定」ボタン
	public void GoOptions()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("IgnoreBgmFade", true);
		UIManager.ShowModal("PopupOptions", param, null, false);
	}

	// 「エナジー受取方法」ボタン
	public void GoEnergy()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("IgnoreBgmFade", true);
		UIManager.ShowModal("PopupEnergy", param, null, false);
	}

	// 「プッシュ通知設定」ボタン
	public void GoPushOptions()
	{
		UIManager.ShowModal("PopupOptionsPush", null, null, false);
	}

	// 「ギルド入会タイプ」ボタン
	public void GoGuildOptions()
	{
		UIManager.ShowModal("PopupOptionsGuild", null, null, false);
	}

	// 「履歴」ボタン
	public void GoHistory()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		
		UIManager.ShowModal("PopupHistoryListView", param, null, false);
		Debug.Log("GO HISTORY");

	}

	// 「データ移行」ボタン
	public void GoTransfer()
	{
		UIManager.ShowModal("PopupTransferPlatformSelect", null, null, false);
	}

	public void OnTapPcTrans()
	{
		UIManager.ShowModal("ModalAndAppOption", null, null, false);
	}
	

	// 「モンスターアルバム」ボタン
	public void GoMonster()
	{
		UIManager.ChangeScreen("ScreenMonsterAlbumList");
		Debug.Log("GO MONSTER");
	}

	// 「クレジット」ボタン
	public void GoCredit()
	{
		UIManager.ShowModal("PopupCredit", null, null, false);
		Debug.Log("LOAD CREDIT POPUP");
	}

	// 「エスキャンペーン」ボタン
	public void CampaignCodeSent()
	{
		if(!string.IsNullOrEmpty(masterDataManager.Instance.campaignSiteUrl))
		{
			// The rewritten URL is stored back into master data, so a later tap runs
			// ReplaceUserCodeString on the already rewritten string. The user code is then
			// appended as the u query parameter before the URL is opened.
			masterDataManager.Instance.campaignSiteUrl = UIUtil.ReplaceUserCodeString(masterDataManager.Instance.campaignSiteUrl);
			// Raised before the app is left so that the resume handler knows to refresh.
			isEnterCampainCode = true;
			Application.OpenURL(masterDataManager.Instance.campaignSiteUrl + "&u=" + masterDataManager.Instance.userDataInfo.UserCode);
		}
		else
		{
			// When no campaign URL is set, the code is entered in an in-game popup instead.
			UIManager.ShowModal("PupupCampaignCode", null, null, false);
			Debug.Log("LOAD CAMPAIGN CODE POPUP");
		}
	}

	// 「利用規約」ボタン
	public void GoPolicy()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// GoPolicy and the three GoRule methods below open the same web popup and differ only in
		// the URL getter and the localization key for the title.
		param["url"] = APIAgent.Instance.GetUrlForSupportAgreement();
		param["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT1");
		UIManager.ShowModal("PopupOptionsWebPolicy", param, null, false);
		Debug.Log("LOAD POLICY POPUP");
	}

	public void GoRule1(){
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["url"] = APIAgent.Instance.GetUrlForSupportPayment();
		param["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT2");
		UIManager.ShowModal("PopupOptionsWebPolicy", param, null, false);
		Debug.Log("LOAD Rule 1");
	}
	
	public void GoRule2(){
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["url"] = APIAgent.Instance.GetUrlForSupportSpecificTrade();
		param["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT3");
		UIManager.ShowModal("PopupOptionsWebPolicy", param, null, false);
		Debug.Log("LOAD Rule 2");
	}

	public void GoRule3(){
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["url"] = APIAgent.Instance.GetUrlForSupportPrivacyPolicy();
		param["title"] = UIManager.LocalizeKey("PRIVACY_POLICY");
		UIManager.ShowModal("PopupOptionsWebPolicy", param, null, false);
		Debug.Log("LOAD Rule 3");
	}

	// 「公式」ボタン
	public void GoWebsite()
	{
		Application.OpenURL("http://www.official-site.example/");
	}

	// 「引き継ぎについて」ボタン
	public void GoAccount()
	{
		// Tap guard: a second tap before the modal's callback runs is ignored.
		if (isLock == true) return;
		isLock = true;
		
		UIManager.ShowModal("PopupOptionsSites", null, (x) =>
		{
			// Releases the lock when the modal reports back, so the guarded buttons work again.
			isLock = false;
		});
	
	}

	// 「お問い合わせ」ボタン
	public void GoHelp()
	{
		// Only checks the lock and never takes it, so this popup is blocked while a guarded modal
		// is open but can itself be opened repeatedly.
		if (isLock == true) return;

		UIManager.ShowModal("PopupCustomerLetter", null, null, false);
	}

	public void GoTipsList()
	{
		UIManager.ShowModal("PopupTipsList", null, null, false);
		Debug.Log("LOAD TIPSLIST POPUP");
	}

	public void GoFriendInvite()
	{
		// Does nothing, and shows no message, when the invite feature is unavailable.
		if (masterDataManager.Instance.isFriendInviteAvailable() == true) {
			UIManager.ShowModal("PopupInvite", null, null, false);
		}
	}

	public void GoLobiCommunity()
	{
		CommunityBridge.OfficialCommunityHandler();
	}

	public void GoLobiPlay()
	{
		RecWrapper.Instance.PresentLobiPlay();
	}
	
	public void OnTrade()
	{
		if (isLock == true) return;
		isLock = true;
		
		UIManager.ShowModal("ModalPrizeExchangeList", null, (dict) =>
		    {
				isLock = false;
			});
	}
	
	public void OnAchievement()
	{
		if (isLock == true) return;
		isLock = true;
		
		UIManager.ShowModal("PopupAchievementAndroid", null, (dict) =>
		{
			isLock = false;
		});
	}
	
	public void GoBack()
	{
		OnBack();
	}
	
	private void SupportSuccess()
	{
		Application.OpenURL(masterDataManager.Instance.userTemporary.m_oStrCompassSupoortUrl);
		this.isLock = false;
	}
	
	private void SupportError()
	{
		this.isLock = false;
	}

	public void GoDebugMenu()
	{
	}

	//========================================
	// OnApplicationPause
	//========================================
	public void OnApplicationPause(bool pauseStatus) {
		// pauseStatus false means the app has come back to the foreground.
		if (pauseStatus == false) 
		{ // 復帰
			if(isEnterCampainCode)
			{
				// Fetches the information list again after a return from the campaign site. The
				// flag is cleared on every resume, so the fetch runs once per visit.
				APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, null);
			}
			isEnterCampainCode = false;
		}
	}

	public void GoAccessibility()
	{
	}
}
