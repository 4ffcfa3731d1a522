/*
 * Lets the player refill life by one of four routes: spending m_crystal crystals, using one of
 * item 46, using a VIP allowance, or tweeting a message the server offers. Initialize reads
 * callbacks and flags from the data dictionary, chooses a banner and fills counts and button
 * states through InitDisplay. On the very first open it shows a tutorial hint; on later opens it
 * requests the Twitter offer instead. Each route sets m_buttonLock before its request, and success
 * handlers converge on RecoverApiSuccess, which switches to a recovered layout. Closing goes
 * through Hide and runs CancelCB, while GoToQuest runs SuccessCB.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// スタミナ回復画面
/// </summary>
public class PopupRefillStamina : UIWindow
{
	[SerializeField]  UILabel 				LabelStatus; 
	[SerializeField]  UILabel 				LabelCurrentStamina; 
	[SerializeField]  UILabel 				LabelPriceName;
	[SerializeField]  UISprite 				SpriteCrystal;
	[SerializeField]  GameObject			Question;
	[SerializeField]  UILabel 				QuestionLabel;
	[SerializeField]  GameObject			Heart;
	[SerializeField]  GameObject			Broken;
	[SerializeField]  GameObject			RefillButtonDeactive;
	[SerializeField]  GameObject			BannerForMultiplay;
	[SerializeField]  UITexture				BannerForTwitter;
	[SerializeField]  GameObject			CloseButton;
	[SerializeField]  UIWidget				m_BG_Widget;
	[SerializeField]  UIWidget				m_BG_TexWidget;
	private Header							m_header;

	[Header("For Crystal")]
	[SerializeField]  GameObject			m_CrystalContainer;
	[SerializeField]  UILabel				m_NowCrystalNumLabel;
	[SerializeField]  UILabel				m_NeedCrystalNumLabel;
	[SerializeField]  UILabel				m_CrystalRecoveryLabel;
	[SerializeField]  UIButton				m_CrystalRevoeryButton;
	[SerializeField]  GameObject			m_CrystalWarningObj;

	[Header("For Life Potion")]
	[SerializeField]  GameObject			m_PotionContainer;
	[SerializeField]  UILabel				m_NowPotionNumLabel;
	[SerializeField]  UILabel				m_NeedPotionNumLabel;
	[SerializeField]  UILabel				m_PotionRecoveryLabel;
	[SerializeField]  UITexture				m_PotionTexture;
	[SerializeField]  UITexture				m_PotionTextureNeed;
	[SerializeField]  UIButton				m_PotionRecoveryButton;
	[SerializeField]  GameObject			m_PotionWarningObj;
	
	[SerializeField] [Header("For TW VIP Card")]
	GameObject				m_TWCardContainer;
	[SerializeField]
	UILabel				m_NowTWCardNumLabel;
	[SerializeField]
	UILabel				m_NeedTWCardNumLabel;
	[SerializeField]
	UIButton				m_TWCardRecoveryButton;
	[SerializeField]
	GameObject			m_TWCardWarningObj;

	// Delegates
	private System.Action 	SuccessCB;
	private System.Action 	MoveToMultiCB; 
	private System.Action 	CancelCB; 

	private bool IsMulti = false;
	/// <summary>
	/// Taken from the caller. It is forwarded to the crystal shop, and when true, GoToQuest hides
	/// the window itself.
	/// </summary>
	private bool IsGuestSingle = false;
	/// <summary>
	/// When true, GoToQuest hides the window after SuccessCB; otherwise the window stays open on
	/// that path.
	/// </summary>
	private bool HideAfterSuccessCallback = false;

	private float m_maxstamina;
	/// <summary>
	/// Blocks repeat taps while a request, shop, modal or overlay is pending. It is cleared only by
	/// the success handlers, Fail, TwitterLifeRecoveryInfoApiComplete, and the shop, exchange-list
	/// and overlay close callbacks.
	/// </summary>
	private bool m_buttonLock = false;

	/// <summary>
	/// Selects which banner SetActiveBanner shows: FRIEND and TWITTER each show one banner, and
	/// NONE hides both.
	/// </summary>
	private enum BANNER_TYPE
	{
		NONE		= 0,
		FRIEND		= 1,
		TWITTER		= 2,
	};
	/// <summary>
	/// Set only when the info response is valid. OnTapTwitterBanner tweets its message.
	/// </summary>
	private response_TWEET_LIFE_RECOVERY_INFO m_tweetLiveRecoveryInfo = null;
	/// <summary>
	/// Reset to FRIEND on each Initialize. Caller flags can lower it to NONE, and a valid Twitter
	/// offer raises it to TWITTER.
	/// </summary>
	private BANNER_TYPE m_bannerType = BANNER_TYPE.FRIEND;
	
	private int m_recommendFreePassId = 0;

	/// <summary>
	/// Lets OnTapClose offer the invite modal. RecoverApiSuccess clears it.
	/// </summary>
	private bool m_showInvite = true;
	/// <summary>
	/// CRYSTAL is 1 and POTION is 2, the same numbers RefillStamina and RefillStaminaByPotion send
	/// as "type".
	/// </summary>
	public enum LIFE_RECOVERY_TYPE
	{
		CRYSTAL = 1,
		POTION,
	}
	/// <summary>
	/// Crystal cost of one refill. It stays 5 unless the STAMINA_REFILL_COST constant exists.
	/// </summary>
	private int m_crystal = 5;
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize( data, cb);
		// Must run before InitDisplay, which indexes Vip_LvTable by the user's VIP level.
		initTW_VipTable();
		var indicator = UIManager.GetWindow( "WindowIndicator") as WindowIndicator;
		// Only these two fields are reset on every Initialize. The callbacks and other flags keep
		// their earlier values unless the data dictionary supplies new ones.
		HideAfterSuccessCallback = false;
		m_bannerType = BANNER_TYPE.FRIEND;
		
		// 定数テーブル情報取得
		var coststringData = MasterDataAssets.GetConstantNumber("STAMINA_REFILL_COST");
		m_crystal = coststringData != null ? coststringData.Value : m_crystal;

		// With null data, no callbacks are set and the banner type stays FRIEND.
		if(data !=null)
		{
			if(data.ContainsKey("SuccessCB"))
			{
				// Each value is cast directly, so a present key holding the wrong type throws
				// InvalidCastException.
				this.SuccessCB = (System.Action)data["SuccessCB"];
			}
			if(data.ContainsKey("CancelCB"))
			{
				this.CancelCB = (System.Action)data["CancelCB"];
			}
			if(data.ContainsKey("MoveToMulti"))
			{
				this.MoveToMultiCB = (System.Action)data["MoveToMulti"];
			}
			if(data.ContainsKey("HIDE"))
			{
				this.HideAfterSuccessCallback = (bool)data["HIDE"];
			}
			if(data.ContainsKey("ShowInvite"))
			{
				this.m_showInvite = (bool)data["ShowInvite"];
			}

			if( data.ContainsKey("recommendFreePassId") )
			{
				m_recommendFreePassId = (int)data["recommendFreePassId"];
			}
			
			if(data.ContainsKey("IsMulti"))
			{
				this.IsMulti = (bool)data["IsMulti"];
			}


			// シングル画面からのアクセスか判定
			if(data.ContainsKey("IsGuestSingle"))
			{
				// The key's presence, not its value, shows the close button and drops the friend
				// banner. IsGuestSingle itself takes the passed value.
				IsGuestSingle = (bool)data["IsGuestSingle"];
				UIUtil.SetActive(CloseButton, true);
				// If BannerForMultiplay is unassigned, the type stays FRIEND.
				if( BannerForMultiplay != null )
				{
					m_bannerType = BANNER_TYPE.NONE;
				}
			}

			if(data.ContainsKey("hideBanner"))
			{
				if( BannerForMultiplay != null )
				{
					m_bannerType = BANNER_TYPE.NONE;
				}
			}
			// Unlike the two checks above, this sets NONE without looking at BannerForMultiplay.
			if(data.ContainsKey("IsChampionship"))
			{
				// チャンピオンシップシーンの場合はバナーは表示しない
				m_bannerType = BANNER_TYPE.NONE;
			}

		}

		// Shows the chosen banner now. The else branch below may hide it again while loading.
		SetActiveBanner(m_bannerType);

		// 表示内容を更新
		this.InitDisplay();
		
		if(IsMulti) {
			// Hands Hide to the lobby, so a close from there runs this override and therefore
			// CancelCB.
			MultiplayerSystem.Lobby.RegisterRefillStaminaClose(Hide);
		}
		
		// The flag is saved before the hint starts, so the hint appears only once. On this path no
		// Twitter offer is requested and the banner stays as chosen above.
		if(!ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_LIFE_EMPTY_FIRSTIME)) {
			ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_LIFE_EMPTY_FIRSTIME, true);
			ClientDataMgr.SaveAll();
			// Started by name, so the coroutine method must keep the name ShowRefillHint.
			this.StartCoroutine("ShowRefillHint");
		} else {
			// Both banners are hidden and the window stays LOADING until
			// TwitterLifeRecoveryInfoApiComplete sets READY.
			SetActiveBanner(BANNER_TYPE.NONE);
			this.m_state = UIBase.UIState.LOADING;
			this.TwitterLifeRecoveryInfoApi();
		}
	}
	Dictionary<int,VipTable.VipData> Vip_LvTable=new Dictionary<int, VipTable.VipData>();
	private void initTW_VipTable()
	{
		VipTable viptable = (VipTable)DataAssetManager.Instance.GetTable("VipTable");
		// Clearing first keeps a second Initialize from adding the same VipLv again, which
		// Dictionary.Add would reject with an exception.
		Vip_LvTable.Clear();
		if(viptable.GetAllData!=null)
		{
			foreach(VipTable.VipData data in viptable.GetAllData)
			{
				Vip_LvTable.Add(data.VipLv, data);
			}
		}
	}
	private IEnumerator ShowRefillHint() {
		yield return new WaitForSeconds(0.25f);
		TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		TOM.HideCursors();
		TOM.HideBoard(true);

		string Title	= UIManager.LocalizeTitleKey("TUTORIAL_LIFE_EMPTY", "ライフ不足");
		string Message	= UIManager.LocalizeKey("TUTORIAL_LIFE_EMPTY", "ライフがたりません!");
		TOM.ShowCommonBoard(Title, "tutorial_life_empty",
		                    Message,
		                    true, false, 0.0f);
		// A tap only hides the board. The overlay is not closed here, unlike the VIP message,
		// which calls CloseOverlay.
		TOM.OnTap = delegate() {
			TOM.HideBoard(true);
		};
	}
	
	public override void OnFinal()
	{
		base.OnFinal();
	}
	
	/// <summary>
	/// 表示内容を更新する
	/// </summary>
	void InitDisplay()
	{
		// RecoverApiSuccess turns this object on; InitDisplay turns it back off whenever counts
		// are redrawn.
		UIUtil.SetActive(this.RefillButtonDeactive, false);

		// The n0 format groups thousands; for example, 12345 shows as 12,345 under a
		// comma-grouping culture.
		this.m_NowCrystalNumLabel.text = UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.StarPiece);
		// Item 46 is the id IsEnoughItem counts for POTION and the one the potion request sends.
		this.m_NowPotionNumLabel.text  = UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.GetItemCount(46));
		// The VIP allowance is the level's ActionAdd plus 3, valid while _expire_time2 is later
		// than local now. For example, ActionAdd 2 gives 5, and with Todaystamina 3 the label
		// shows 2. A level missing from Vip_LvTable makes the indexer throw.
		if (masterDataManager.Instance.TW_userVipData.Todaystamina<(Vip_LvTable[masterDataManager.Instance.TW_userVipData.vip_lv].ActionAdd+3) &&
			masterDataManager.Instance.TW_userVipData._expire_time2>System.DateTime.Now)
		{
			this.m_NowTWCardNumLabel.text = UIUtil.Format("{0:n0}", (Vip_LvTable[masterDataManager.Instance.TW_userVipData.vip_lv].ActionAdd+3) - masterDataManager.Instance.TW_userVipData.Todaystamina);
			UIUtil.SetActive(this.m_TWCardWarningObj, false);
			this.m_TWCardRecoveryButton.normalSprite =  ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.GREEN);
		}
		else
		{
			// If the allowance is used up or expired, the label shows 0, the warning appears and
			// the NORMAL sprite is used.
			this.m_NowTWCardNumLabel.text = UIUtil.Format("{0:n0}", 0);
			UIUtil.SetActive(this.m_TWCardWarningObj, true);
			this.m_TWCardRecoveryButton.normalSprite =  ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.NORMAL);
		}
		
		// The amounts needed per refill: m_crystal crystals, one potion or one VIP use.
		this.m_NeedCrystalNumLabel.text = UIUtil.Format("{0:n0}",  m_crystal);
		this.m_NeedPotionNumLabel.text = UIUtil.Format("{0:n0}",  1);
		this.m_NeedTWCardNumLabel.text = UIUtil.Format("{0:n0}",  1);

		// Without enough crystals, the button text switches to the shop, which is where
		// RefillStamina sends the player in that case.
		if (IsEnoughItem(LIFE_RECOVERY_TYPE.CRYSTAL) == false) {
			this.m_CrystalRecoveryLabel.text = UIManager.LocalizeKey("QUICKBUY_BTN_SHOP");
			this.m_CrystalRevoeryButton.normalSprite = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.NORMAL);
			UIUtil.SetActive(m_CrystalWarningObj, true);
		}
		else {
			this.m_CrystalRecoveryLabel.text = UIManager.LocalizeKey("RECOVERY_BY_CRYSTAL", "クリスタル\nで回復する");
			this.m_CrystalRevoeryButton.normalSprite = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.BLUE);
			UIUtil.SetActive(m_CrystalWarningObj, false);
		}

		// Without a potion, the button leads to the exchange list, matching RefillStaminaByPotion.
		if (IsEnoughItem(LIFE_RECOVERY_TYPE.POTION) == false) {
			this.m_PotionRecoveryLabel.text = UIManager.LocalizeKey("GO_TO_TRADE");
			this.m_PotionRecoveryButton.normalSprite = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.NORMAL);
			UIUtil.SetActive(m_PotionWarningObj, true);
		}
		else {
			this.m_PotionRecoveryLabel.text = UIManager.LocalizeKey("RECOVERY_BY_POTION", "ポーション\nで回復する");
			this.m_PotionRecoveryButton.normalSprite = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.GREEN);
			UIUtil.SetActive(m_PotionWarningObj, false);
		}

		// アイテム画像を表示
		if (m_PotionTexture != null) {
			// Both potion textures load item 46, and each is skipped if unassigned.
			AssetManager.SetItemTexture(46, m_PotionTexture);
		}
		// アイテム画像を表示
		if (m_PotionTextureNeed != null) {
			AssetManager.SetItemTexture(46, m_PotionTextureNeed);
		}
	}

	/// <summary>
	/// バナーの表示タイプを切り替える
	/// </summary>
	private void SetActiveBanner(BANNER_TYPE _type)
	{
		// For NONE both banners go off; FRIEND and TWITTER each turn exactly one on.
		if (_type == BANNER_TYPE.NONE)
		{
			BannerForMultiplay.SetActive(false);
			BannerForTwitter.gameObject.SetActive(false);
		}
		else 	{
			if (_type == BANNER_TYPE.FRIEND) {
				BannerForMultiplay.SetActive(true);
				BannerForTwitter.gameObject.SetActive(false);
			}
			else if (_type == BANNER_TYPE.TWITTER) {
				BannerForMultiplay.SetActive(false);
				BannerForTwitter.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// 決定ボタンを押した際に呼ばれるメソッド
	/// </summary>
	public void RefillStamina()
	{
		// クリスタル回復
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK,false, false, 3);
		
		// Ignores the tap while another refill, shop visit or request is still pending.
		if (this.m_buttonLock) {
			return;
		}
		
		this.m_buttonLock = true;

		// Without enough crystals, no refill happens. The shop opens with m_crystal, and the
		// display is recomputed when the player returns.
		if (IsEnoughItem(LIFE_RECOVERY_TYPE.CRYSTAL) == false) {
			// This one action serves as both shop callbacks, so the lock is released whichever way
			// the shop ends.
			System.Action gotoShopAndClose = () => {
				this.m_buttonLock = false;
				this.InitDisplay();
			};

			ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, IsGuestSingle, gotoShopAndClose, gotoShopAndClose, null, false, IsGuestSingle, ShopManager.FromWhrere.NONE, m_crystal);

		}
		else
		{
			Debug.Log("Before Life:" + DataAgent.Instance.Life);
			Debug.Log("Crystal Before:" + DataAgent.Instance.Crystal);
			APIAccessParameter param = new APIAccessParameter();
			Dictionary<string, object> parameterDictionary = new Dictionary<string, object>();
			// Type 1 with itemId 0 is the crystal request; the potion route sends type 2 with item
			// 46.
			parameterDictionary.Add("type", 1);
			parameterDictionary.Add("itemId", 0);
			param.m_parameterDictionary = parameterDictionary;
			// Handlers are named by string and must match this class's method names:
			// RecoverApiSuccess_Default on success, Fail otherwise.
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_RECOVER_STAMINA_ALL, this, "RecoverApiSuccess_Default", "Fail", param);
		}
	}
	

	// アイテムを継続できるか
	private bool IsEnoughItem(LIFE_RECOVERY_TYPE _type) {
		// Any type other than the two cases returns false.
		bool result = false;
		switch(_type) {
		case LIFE_RECOVERY_TYPE.CRYSTAL:
			// The >= test means holding exactly the cost is enough, for example 5 crystals against
			// a cost of 5.
			result = (masterDataManager.Instance.userDataInfo.StarPiece >= m_crystal);
			break;
		case LIFE_RECOVERY_TYPE.POTION:
			result = (masterDataManager.Instance.userDataInfo.GetItemCount(46) >= 1);
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// スタミナ回復ボタンを押した際に呼ばれるメソッド
	/// </summary>
	public void RefillStaminaByPotion()
	{
		if (m_buttonLock) {
			return;
		}
		
		this.m_buttonLock = true;
		
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK,false, false, 3);
		
		// Without a potion, the exchange list modal opens; its close callback releases the lock
		// and redraws counts.
		if (IsEnoughItem(LIFE_RECOVERY_TYPE.POTION) == false) {
			Dictionary<string, object> arg = new Dictionary<string, object>();
			UIManager.ShowModal("ModalPrizeExchangeList", arg, (x) =>
			                    {
				this.m_buttonLock = false;
				this.InitDisplay();
			});

		}
		else
		{

			APIAccessParameter param = new APIAccessParameter();
			Dictionary<string, object> parameterDictionary = new Dictionary<string, object>();
			parameterDictionary.Add("type", 2);
			parameterDictionary.Add("itemId", 46);
			param.m_parameterDictionary = parameterDictionary;
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_RECOVER_STAMINA_ALL, this, "RecoverApiSuccess_Default", "Fail", param);
		}

	}
	/// <summary>
	/// スタミナ回復(TW VIP特権)
	/// </summary>
	public void RefillStaminaBy_TW_VIP()
	{
		if (m_buttonLock) {
			return;
		}
		
		this.m_buttonLock = true;
		
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK,false, false, 3);
		
		// Repeats InitDisplay's allowance test against current data at the moment of the tap.
		if (masterDataManager.Instance.TW_userVipData.Todaystamina<(Vip_LvTable[masterDataManager.Instance.TW_userVipData.vip_lv].ActionAdd+3) &&
			masterDataManager.Instance.TW_userVipData._expire_time2>System.DateTime.Now)
		{
			Debug.Log("Before Life:" + DataAgent.Instance.Life);
			Debug.Log("Todaystamina Before:" + masterDataManager.Instance.TW_userVipData.Todaystamina);
			APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			param.m_parameterDictionary.Add("vipGetPrize", "5");
			// Sent to MISSION_PRIZE_RECEIVE rather than the stamina endpoint, but it shares the
			// default success handler and Fail.
			APIAgent.Instance.Access(APIAccessId.ID.MISSION_PRIZE_RECEIVE, this, "RecoverApiSuccess_Default", "Fail", param);
		}
		else
		{
			// The lock stays set until the player taps the message overlay.
			TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
			TOM.ShowMessage("可使用次數不足", TutorialOverlayManager.Middle, true);
			TOM.OnTap = delegate () {
				UIManager.CloseOverlay("TutorialOverlay");
				this.m_buttonLock = false;
			};
		}
	}
	private void RecoverApiSuccess_Twitter()
	{
		// The recovered amount comes from the tweet recovery response. Without a response, life
		// stays 0 and the generic message is used.
		response_TWEET_LIFE_RECOVERY recovery = masterDataManager.Instance.socialData.tweetLifeRecovery;
		
		int life = 0;
		if(recovery != null)
		{
			life = recovery.LifeRecoveryCnt;
		}
		
		// Passes the tweet's recovered count on; the other routes use the default of 0.
		RecoverApiSuccess(life);
	}
	
	private void RecoverApiSuccess_Default()
	{
		RecoverApiSuccess();
	}
	
	/// <summary>
	/// Shared end of every successful refill. It releases the lock, swaps in the recovered layout
	/// and hides both item panels and the VIP panel. It then refreshes counts and turns off the
	/// banners and the invite offer.
	/// </summary>
	private void RecoverApiSuccess(int life = 0)
	{
		
		m_buttonLock = false;
		RefillButtonDeactive.SetActive(true);
		Broken.SetActive(false);
		Heart.SetActive(true);
		UIUtil.SetActive(m_CrystalContainer, false);
		UIUtil.SetActive(m_PotionContainer, false);
		
		// ボタンを入れ替える
		SetUIForAfterConsumeLife();

		UIUtil.SetActive(m_TWCardContainer, false);
		
		m_NowCrystalNumLabel.text = UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.StarPiece.ToString());
		m_NowPotionNumLabel.text  = UIUtil.Format("{0:n0}", masterDataManager.Instance.userDataInfo.GetItemCount(46));
		UIUtil.SetActive(this.m_TWCardWarningObj, false);
		
		// 警告マークを消す
		UIUtil.SetActive(m_PotionWarningObj, false);
		UIUtil.SetActive(m_CrystalWarningObj, false);
		UIUtil.SetActive(LabelStatus.gameObject, false);

		// テキストを更新
		String EffectText = null;

		// メッセージを書き換え
		if (life > 0) {
			// A positive count fills the placeholder, for example a 3 from the tweet route; a
			// count of 0 shows the fixed message.
			EffectText = string.Format(UIManager.LocalizeKey("LIVE_RECOVERED", "ライフが{0}回復しました。"), life);
		}
		else {
			EffectText = UIManager.LocalizeKey("LIFE_MAX", "ライフが回復しました。");
		}

		QuestionLabel.text = EffectText;
	

		// サウンド再生
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER,false, false, 3);

		//Invite（招待）画面を出さない
		m_bannerType = BANNER_TYPE.NONE;
		// With banners and m_showInvite off, OnTapClose goes straight to Hide after a refill.
		SetActiveBanner(m_bannerType);
		m_showInvite = false;
		return;
	}

	private void Fail()
	{
		// Only the lock is released; the display keeps its state from before the tap.
		m_buttonLock = false;
	}
	
	/// <summary>
	/// 消費後の回復画面に変わってからのUIバランス調整用
	/// </summary>
	private void SetUIForAfterConsumeLife()
	{
		// Sizes are set absolutely, but positions use +=, so every call moves both backgrounds
		// another 110 units up.
		m_BG_Widget.height = 800;

		m_BG_TexWidget.height = 740;

		var bgpos = m_BG_Widget.transform.localPosition;
		bgpos.y += 110.0f;
		m_BG_Widget.transform.localPosition = bgpos;

		var bgtexpos = m_BG_TexWidget.transform.localPosition;
		bgtexpos.y += 110.0f;
		m_BG_TexWidget.transform.localPosition = bgtexpos;

		// Centres this object in its parent for the recovered layout.
		RefillButtonDeactive.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// ウェイトを設けてクエスト決定画面へ
	/// </summary>
	/// <returns>The and go to quest.</returns>
	private IEnumerator WaitAndGoToQuest()
	{
		yield return new WaitForSeconds(3.0f);
		
		GoToQuest();
	}
	
	/// <summary>
	/// ウェイトを設けてモーダル画面を閉じる
	/// </summary>
	/// <returns>The and close.</returns>
	private IEnumerator WaitAndClose()
	{
		yield return new WaitForSeconds(0.5f);
		
		this.Hide();
	}
	
	/// <summary>
	/// 友達招待
	/// </summary>
	public void OpenFriendInvite()
	{
		// Hide runs first and fires CancelCB before MoveToMultiCB. Clearing the callback
		// afterwards makes further taps do nothing.
		if(MoveToMultiCB != null) {
			Hide();
			MoveToMultiCB();
			MoveToMultiCB = null;
		}
	}

	public override void Hide()
	{
		// Every close through this override runs CancelCB, including closes from OnTapClose, the
		// invite modal, the lobby and OpenFriendInvite.
		if(CancelCB != null) {
			CancelCB();
		}
		base.Hide();
	}

	/// <summary>
	/// Back input is ignored by this window.
	/// </summary>
	public override void OnBack()
	{
	}

	/// <summary>
	/// モーダル画面を閉じて クエスト決定画面へ遷移させる
	/// </summary>
	public void GoToQuest()
	{
		// Cleared after use, so it runs at most once.
		if(SuccessCB != null) {
			SuccessCB();
			SuccessCB = null;
		}

		// ゲストシングル以外は、呼び出し側でHideされる
		if(IsGuestSingle || HideAfterSuccessCallback) {
			// Calling base.Hide bypasses the override, so CancelCB does not run on the success
			// path.
			try{
				base.Hide();
			} catch {}
		}
	}

	/// <summary>
	/// Close押下 友達招待モーダル表示
	/// </summary>
	public void OnTapClose()
	{
		// The invite modal appears only if this window still allows it and the manager reports
		// invites available and not yet shown. Closing the modal clears IsShowInvite and then
		// hides this window.
		if( m_showInvite && masterDataManager.Instance.isFriendInviteAvailable() && masterDataManager.Instance.IsShowInvite )
		{
			UIManager.ShowModal("PopupInvite", null, (dict) => { masterDataManager.Instance.IsShowInvite = false; this.Hide(); });
		}
		else
		{
			Hide();
		}
	}
	
	/// <summary>
	/// Twitterバナーのタップハンドラ
	/// </summary>
	public void OnTapTwitterBanner()
	{
		NpSingleton<NpTwitter>.Instance.UseWhiteList = false;
		// Uses the stored offer message, which exists only after a valid info response set the
		// Twitter banner.
		NpSingleton<NpTwitter>.Instance.Tweet(m_tweetLiveRecoveryInfo.info.Message, this.OnTweetComplete, this.OnTweetFailed);
	}
	private void OnTweetComplete()
	{
		// A completed tweet starts the recovery request; a failed tweet leaves everything
		// unchanged.
		TwitterLifeRecoveryApi();
	}
	private void OnTweetFailed(string err)
	{
	}
	
	/// <summary>
	/// Twitter　ライフ回復案内取得API
	/// </summary>
	private void TwitterLifeRecoveryInfoApi()
	{
		// Clears the previous offer so the completion handler reads only this response.
		m_buttonLock = true;
		masterDataManager.Instance.socialData.tweetLifeRecoveryInfo = null;
		APIAccessParameter param = new APIAccessParameter();
		APIAgent.Instance.Access(APIAccessId.ID.TWEET_LIFE_RECOVERY_INFO, this, "TwitterLifeRecoveryInfoApiComplete", "TwitterLifeRecoveryInfoApiFailed", param);
	}
	private void TwitterLifeRecoveryInfoApiComplete()
	{
		response_TWEET_LIFE_RECOVERY_INFO recovery_info = masterDataManager.Instance.socialData.tweetLifeRecoveryInfo;
		// Without a valid offer, the type chosen in Initialize is applied again. If that type is
		// FRIEND, this re-shows the friend banner that was hidden while loading.
		if(recovery_info != null && recovery_info.IsValid)
		{
			m_bannerType = BANNER_TYPE.TWITTER;
			m_tweetLiveRecoveryInfo = recovery_info;
		}
		SetActiveBanner(m_bannerType);
		m_state = UIBase.UIState.READY;
		m_buttonLock = false;
	}
	private void TwitterLifeRecoveryInfoApiFailed()
	{
		// On failure, the info request is sent again.
		TwitterLifeRecoveryInfoApi();
	}
	/// <summary>
	/// Twitter　ライフ回復API
	/// </summary>
	private void TwitterLifeRecoveryApi()
	{
		// Shares the lock with the other routes, so it does nothing while another request is
		// pending.
		if (m_buttonLock) {
			return;
		}
		m_buttonLock = true;
		
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK,false, false, 3);

		APIAccessParameter param = new APIAccessParameter();
		APIAgent.Instance.Access(APIAccessId.ID.TWEET_LIFE_RECOVERY, this, "RecoverApiSuccess_Twitter", "Fail", param);
	}
}
