/*
 * Shows a user profile popup for either the local player or another user, chosen by the userId
 * passed to Initialize. Initialize resets state and calls LoadUserData, which either reuses cached
 * profile data from masterDataManager or calls GetUserData to request it. The request's success
 * callback CbSuccess runs LoadUserData again, and its failure callback LoadUserDataFail retries.
 * Once data is present, SetupUserData builds the accordion widget list, the frame art and, for the
 * local user, bonus item rows. SetupMainProfile fills the header labels, leader icon, edit button
 * and guild buttons. m_apiLock blocks Hide during a request, and m_popupLock lets only one child
 * modal open at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupUserProfile : UIWindow {
	// ユーザープロフィール情報の取得結果のキャッシュ
	const int EXTRA_INFO_CACHE_TIME = 60;
	
#region フレームパーツオブジェクト

	/// <summary>
	/// フレームパーツの背景テクスチャ
	/// </summary>
	[Header("Frame Parts Objects")]
	[SerializeField] UITexture m_frameBackground;
	/// <summary>
	/// フレームパーツの左側のスプライト
	/// </summary>
	[SerializeField] UISprite[] m_frameLeftSprites;
	/// <summary>
	/// フレームパーツの右側のスプライト
	/// </summary>
	[SerializeField] UISprite[] m_frameRightSprites;
	/// <summary>
	/// フレームパーツの角側のスプライト
	/// </summary>
	[SerializeField] UISprite[] m_frameCornerSprites;
	/// <summary>
	/// フレームパーツの辺側のオブジェクト
	/// </summary>
	[SerializeField] GameObject[] m_frameSideObjects;
	/// <summary>
	/// フレームパーツの名前フレーム
	/// </summary>
	[SerializeField] UISprite m_frameName;
	/// <summary>
	/// フレームパーツの数値フレーム
	/// </summary>
	[SerializeField] UISprite m_frameNumber;
	/// <summary>
	/// フレームパーツのフチ取りスプライト
	/// </summary>
	[SerializeField] UISprite[] m_frameColoring;
	/// <summary>
	/// フレームパーツの発光スプライト
	/// </summary>
	[SerializeField] UISprite[] m_frameColoringShine;
	
#endregion
	
#region メインプロフィールオブジェクト

	/// <summary>
	/// メインプロフィールのユーザー名
	/// </summary>
	[Header("Main Profile Objects")]
	[SerializeField] UILabel m_nameLabel;
	/// <summary>
	/// メインプロフィールのユーザーID
	/// </summary>
	[SerializeField] UILabel m_userCodeLabel;
	/// <summary>
	/// メインプロフィールのユーザーランク表記ラベル
	/// </summary>
	[SerializeField] UILabel m_userRankLabel;
	/// <summary>
	/// メインプロフィールの名前フレーム
	/// </summary>
	[SerializeField] UISprite m_userNameFrame;
	/// <summary>
	///メインプロフィールのチャンピオンシップ叙勲アイコン
	/// </summary>
	[SerializeField] GameObject m_championshipHonor;
	/// <summary>
	///メインプロフィールの称号テクスチャ
	/// </summary>
	[SerializeField] UISprite m_userMainTitleTexture;	//	季節限定称号専用オブジェクト
	/// <summary>
	///メインプロフィールのイベント称号テクスチャ
	/// </summary>
	[SerializeField] UITexture m_eventHonorTexture;		//	イベント報酬称号専用オブジェクト
	/// <summary>
	///メインプロフィールの称号テクスチャ
	/// </summary>
	[SerializeField] UITexture m_userSubTitleTexture;
	/// <summary>
	///メインプロフィールの称号テクスチャ
	/// </summary>
	[SerializeField] UITexture m_userFreeTitleTexture;
	/// <summary>
	/// メインプロフィールの称号テキストラベル
	/// </summary>
	[SerializeField] UILabel m_userTitleLabel;
	/// <summary>
	/// メインプロフィールの称号数字ラベル
	/// </summary>
	[SerializeField] UILabel m_userRankNumber;
	/// <summary>
	/// メインプロフィールの経験値バー
	/// </summary>
	[SerializeField] UIProgressBar m_userRankProgress;
	/// <summary>
	/// メインプロフィールのモンスターアイコン位置
	/// </summary>
	[SerializeField] Transform m_monsterIconLocator;
	/// <summary>
	/// 編集ボタン
	/// </summary>
	[SerializeField] GameObject m_editButton;
	/// <summary>
	/// EXPグループ
	/// </summary>
	[SerializeField] GameObject m_expGroup;
	/// <summary>
	/// EXPラベル
	/// </summary>
	[SerializeField] UILabel m_expLabel;
		
#endregion

#region その他オブジェクト

	/// <summary>
	/// アコーディオンホルダー
	/// </summary>
	[Header("Others")]
	[SerializeField] AccordionHolder m_accordionHolder;
	/// <summary>
	/// アコーディオン位置
	/// </summary>
	[SerializeField] Transform m_accordionLocator;
	/// <summary>
	/// スクロールパネル
	/// </summary>
	[SerializeField] UIPanel m_scrollPanel;
	/// <summary>
	/// スクロールバーパネル
	/// </summary>
	[SerializeField] UIPanel m_scrollBarPanel;
	
#endregion

#region オブジェクト／ギルド用

	/// <summary>
	/// 所属ギルド（上部小窓）
	/// </summary>
	[Header("Guild")]
	[SerializeField] GameObject m_topBelongGuild;
	/// <summary>
	/// 所属ギルドの名前
	/// </summary>
	[SerializeField] UILabel m_guildNameLabel;
	/// <summary>
	/// 所属ギルドなしの名前表示
	/// </summary>
	[SerializeField] UILabel m_noneGuildNameLabel;
	/// <summary>
	/// 招待ボタン
	/// </summary>
	[SerializeField] GameObject m_btnGuildInvite;
	/// <summary>
	/// ギルド加入申請ボタン
	/// </summary>
	[SerializeField] GameObject m_btnGuildProfile;
	/// <summary>
	/// ギルドボタン
	/// </summary>
	[SerializeField] UIButton m_btnBelongGuild;
	
#endregion
	
	/// <summary>
	/// Exactly one of the two close buttons is active; SetupMainProfile picks the left one when a
	/// guild invite or join-request button is shown.
	/// </summary>
	[SerializeField] GameObject m_btnCloseCenter;
	[SerializeField] GameObject m_btnCloseLeft;
	
	/// <summary>
	/// Stays 0 when Initialize received no userId, in which case the local user's data is shown.
	/// </summary>
	int m_userId;
	userData m_userData;
	bool m_apiLock;
	/// <summary>
	/// Created by the first SetupUserData call; later calls pass new data to it through UpdateData.
	/// </summary>
	WidgetUserProfile m_profileWidget;
	bool m_isLocal;
	/// <summary>
	/// Counts profile requests for this window. GetUserData stops sending once it exceeds 2, so at
	/// most three requests go out, and nothing in this class lowers it.
	/// </summary>
	int m_apiCount;
	MonsterIconLight m_monsterIcon;
	/// <summary>
	/// Set when a child modal opens and cleared in that modal's close callback, so repeated taps
	/// open only one modal.
	/// </summary>
	bool m_popupLock = false;
	/// <summary>
	/// These three flags come from the Initialize data and force off the guild invite, join-request
	/// and guild-profile buttons, whatever the other checks say.
	/// </summary>
	bool m_isForceIgnoreGuildInvite = false;
	bool m_isForceIgnoreGuildJoin = false;
	bool m_isForceIgnoreGuildProfJump = false;
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);
		
		m_popupLock = false;
		
		//Frameの初期化
		TurnFrameOff();

		// The scroll panel gets offset 1 and its scroll bar gets 3; accordion panels added later
		// get 2, which falls between these two values.
		SetPanelDepthByParent(m_scrollPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 3);
		
		m_userId = 0;
		if(data != null && data.ContainsKey("userId")) {
			// The value must be a boxed int, or this cast throws.
			m_userId = (int)data["userId"];
		}
		
		m_isForceIgnoreGuildInvite = UIUtil.GetData<bool>(m_data, "ignoreInvite", false);
		m_isForceIgnoreGuildJoin   = UIUtil.GetData<bool>(m_data, "ignoreJoin"  , false);
		m_isForceIgnoreGuildProfJump = UIUtil.GetData<bool>(m_data, "ignoreGProf"  , false);

		// Zero or the logged-in user's own id both mean the local profile. That choice controls
		// the cache path, the hidden frame tab, the user code, the EXP display and the bonus rows.
		m_isLocal = m_userId == 0 || m_userId == masterDataManager.Instance.userDataInfo.UserId;
		
		// Both start hidden; SetupMainProfile turns them on only when its own checks pass.
		m_editButton.SetActive(false);
		m_expGroup.SetActive(false);

		LoadUserData();
	}
	
	/// <summary>
	/// Clears the request lock, starts from the local user's data and then picks a path. For
	/// another user, cached otherUserDataInfo is used only if it has the same id and its
	/// ExtraInfoTimeSinceUpdate is below EXTRA_INFO_CACHE_TIME. Otherwise a request is made, and
	/// nothing is drawn until it returns. CbSuccess also calls this method, so the choice is made
	/// again after each response.
	/// </summary>
	public void LoadUserData() {
		m_apiLock = false;
		
		m_userData = masterDataManager.Instance.userDataInfo;
		if(!m_isLocal) {
			if(m_userId == masterDataManager.Instance.otherUserDataInfo.UserId && 
				masterDataManager.Instance.otherUserDataInfo.ExtraInfoTimeSinceUpdate < EXTRA_INFO_CACHE_TIME) {
				//前回Fetchしたのをキャッシュから読み出し
				m_userData = masterDataManager.Instance.otherUserDataInfo;
				SetupUserData();
				SetupMainProfile();
			} else {
				//データ取得
				GetUserData();
			}
		} else { //本人の場合　
			// For the local user, stale data is still drawn at once after ResetExtraInfo, and the
			// refresh request runs afterwards, so the header is filled while waiting.
			if(m_userData.ExtraInfoTimeSinceUpdate < EXTRA_INFO_CACHE_TIME) {
				//キャッシュ使う
				SetupUserData();
				SetupMainProfile();
			} else {
				//リフレッシュしつつSetup()
				m_userData.ResetExtraInfo();
				SetupUserData();
				SetupMainProfile();
				// CbSuccess calls LoadUserData again. If the data still counts as stale, it
				// resets, redraws and requests again, limited by m_apiCount.
				GetUserData();
			}
		}
	}
	
	private void GetUserData() {
		// Once the cap is reached nothing is sent, no spinner is shown, and m_apiLock keeps its
		// current value.
		if(m_apiCount > 2) {
			return;
		}
		
		UIManager.ShowOverlay("Spinner");

		// Another user's content is swapped for the overlay wrapper until a response arrives. The
		// local profile is not swapped because it was already drawn.
		if (!m_isLocal)
		{
			base.transform.FindChild("wrap").gameObject.SetActive(false);
			base.transform.FindChild("WrapOverlay").gameObject.SetActive(true);
		}

		APIAccessParameter accessParam = new APIAccessParameter();
		accessParam.m_parameterDictionary = new Dictionary<string, object>();
		accessParam.m_parameterDictionary.Add("targetUserId", m_userId);
		
		// Set before the call so Hide is ignored while the request is pending.
		m_apiLock = true;
		
		// The callbacks are given by method name: CbSuccess on success and LoadUserDataFail on
		// failure.
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_USER_PROFILE_INFO, this, "CbSuccess", "LoadUserDataFail", accessParam, false);
		m_apiCount++;
	}
	
	private void CbSuccess() {
		// Restores the content wrapper in both the local and remote cases. It then runs
		// LoadUserData again, which either draws the now-cached data or requests once more.
		base.transform.FindChild("wrap").gameObject.SetActive(true);
		base.transform.FindChild("WrapOverlay").gameObject.SetActive(false);

		LoadUserData();
		UIManager.CloseOverlay("Spinner");
	}
	
	/// <summary>
	/// Unlocks Hide and retries at once. After the third request, GetUserData returns without
	/// sending, which ends the retries and leaves the popup closable.
	/// </summary>
	public void LoadUserDataFail() {
		base.transform.FindChild("wrap").gameObject.SetActive(true);
		base.transform.FindChild("WrapOverlay").gameObject.SetActive(false);

		UIManager.CloseOverlay("Spinner");
		m_apiLock = false;
		GetUserData();
	}
	
	public override void Hide() {
		// While a profile request is pending, closing is refused, so the popup stays until a
		// callback clears the lock.
		if(m_apiLock) {
			return;
		}
		
		base.Hide();
	}
	
	public override void OnFinal() {
		base.OnFinal();
		
		// The background reference is dropped first so that UnloadUnusedAssets can free that
		// texture.
		m_frameBackground.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// The first call loads WidgetUserProfile and walks its accordion objects by position, matching
	/// each position against ProfileAccordionType. Hidden positions are skipped before
	/// AddAccordionObject, so only visible accordions join m_accordionHolder. Frame art and bonus
	/// rows are built only on this first call; later calls just pass the new userData to the
	/// existing widget.
	/// </summary>
	public void SetupUserData() {
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("userData", m_userData);

		if(m_profileWidget == null) {
			//要求：プロフィールウィジェットの読み込み
			m_profileWidget = (WidgetUserProfile)UIManager.LoadCommonWidget("WidgetUserProfile", param, m_accordionLocator, true);
			WidgetAccordionObject[] accordions = m_profileWidget.GetAccordionObjects();
			int index = 0;
			foreach(WidgetAccordionObject accObj in accordions) {
				index++;
				// Position 0, the frame tab, is hidden for other users. This branch and the
				// championship branch below skip the switch, so their objects are never added to
				// the holder.
				if(!m_isLocal && index - 1 == 0) {
					//フレンドはフレーム情報表示タブを隠す
					accObj.gameObject.SetActive(false);
				}
				// チャンピオンシップ戦績を表示可能でなければ隠す
				else if(!Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsEnableChampionship
					&& index - 1 == (int)ProfileAccordionType.ChampionshipProfile) 
				{
					accObj.gameObject.SetActive(false);
				}
				else {
					// index has already been incremented, so index-1 is the zero-based position.
					// Positions past StarCharacter match no case and are added as they are.
					switch(index-1) {
					case (int)ProfileAccordionType.FrameProfile:
						//フレーム情報
						if(TW_CloseManager.Instance.
							DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableFramInfo]) {
							//表示しない
							accObj.gameObject.SetActive(false);
							// continue skips the holder registration below, which keeps the hidden
							// tab out of m_accordionHolder.
							continue;
						}
						break;
					case (int)ProfileAccordionType.ChampionshipProfile:
						// チャンピオンシップが可能ユーザならば常時表示
						if(!Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship) {
							accObj.gameObject.SetActive(false);
							continue;
						}
						break;
					case (int)ProfileAccordionType.ArenaRecord:
						//アリーナ戦績
						if(masterDataManager.Instance.userEtcData.
								GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT)==null)
						{
							//非表示
							accObj.gameObject.SetActive(false);
							continue;
						}

						break;
					case (int)ProfileAccordionType.CampaignRecord:
						//キャンペーン戦績
						if(!masterDataManager.Instance.userCompletionData.IsOpen)
						{
							accObj.gameObject.SetActive(false);
							continue;
						}
						break;
					case (int)ProfileAccordionType.StarCharacter:
						//スター別戦績
						if(TW_CloseManager.Instance.
							DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableCHALLENGE_STARInfo]) {
							//表示しない
							accObj.gameObject.SetActive(false);
							continue;
						}
						break;
					}
					if(accObj != null) {
						SetPanelDepthByParent(accObj.GetPanel(), 2);
						m_accordionHolder.AddAccordionObject(accObj);
					}
				}
			}
			// Frame art is set only on this first pass, after the accordions are registered.
			SetupFrame();
			
			//ボーナス項目（EffectList使うためにTransform部を流用しているだけ）
			if(m_isLocal) {
				//1つ目：近傍エレメンタルカードの絶対値表示のWidget
				param["ItemType"] = UserBonusItem.BONUS_TYPE.ELEMENTAL_CARD;
				// The same param dictionary is reused for every row. userData and ItemType stay in
				// it, while bonusItem and Parent are overwritten for each item.
				param["Parent"] = this;
				WidgetUserProfileItem elemContainer = (WidgetUserProfileItem)UIManager.LoadCommonWidget("WidgetUserProfileItem", param, m_accordionLocator, true);
				SetPanelDepthByParent(elemContainer.GetPanel(), 2);
				m_accordionHolder.AddAccordionObject(elemContainer);
				
				//2つ目には示したBonusItemのNode以外を列挙。ただし種別ごとに一つだけ
				Dictionary<UserBonusItem.BONUS_TYPE, bool> alreadyLookedTypes = 
					new Dictionary<UserBonusItem.BONUS_TYPE, bool>();
				// Items that are IsAvailable but not IsInStore are skipped. For each bonus type,
				// the first remaining item stores false and the second flips it to true; both get
				// a row, and any later item of that type is skipped. For example, three eligible
				// entries of one type give two rows.
				List<UserBonusItem> bonusList = masterDataManager.Instance.userEtcData.GetBonusItemList();
				foreach(UserBonusItem item in bonusList) {
					if(item.IsAvailable && !item.IsInStore) {
						//利用済み
						continue;
					}
					if(alreadyLookedTypes.ContainsKey(item.BonusType)) {
						//既に存在。一応値が入っている場合はスルー。（このままshop,eventを棄却するため。）
						if(alreadyLookedTypes[item.BonusType]) {
							continue;
						}
						else {
							alreadyLookedTypes[item.BonusType] = true;
						}
					}
					else {
						alreadyLookedTypes[item.BonusType] = false;
					}
					
					param["bonusItem"] = item;
					param["Parent"] = this;
					WidgetUserProfileItem container = (WidgetUserProfileItem)UIManager.LoadCommonWidget("WidgetUserProfileItem", param, m_accordionLocator, true);
					SetPanelDepthByParent(container.GetPanel(), 2);
					m_accordionHolder.AddAccordionObject(container);
				}
			}
		}
		else {
			// Later calls keep the existing widget and only refresh its data.
			m_profileWidget.UpdateData(param, null);
		}
	}
	
	/// <summary>
	/// Returns true only for DISPLAY_NEAREST_ELEMENTAL_CARD; every other item yields false.
	/// </summary>
	private bool IsShowBonusItem(ShopData.SHOP_ITEM item) {
		bool result = false;
		
		switch(item) {
		case ShopData.SHOP_ITEM.DISPLAY_NEAREST_ELEMENTAL_CARD:
			//近傍エレメンタル表示
			result = true;
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Hides every frame part except the left and right sprites, so none of them shows until
	/// SetupFrame turns the needed parts back on.
	/// </summary>
	private void TurnFrameOff() {
		this.m_frameBackground.gameObject.SetActive(false);
		foreach(UISprite sprite in this.m_frameCornerSprites) {
			sprite.gameObject.SetActive(false);
		}
		foreach(GameObject obj in this.m_frameSideObjects) {
			obj.SetActive(false);
		}
		this.m_frameName.gameObject.SetActive(false);
		this.m_frameNumber.gameObject.SetActive(false);
	}

	/// <summary>
	/// Assigns each frame part's art from m_userData.FrameId, then chooses which corner and side
	/// pieces to show. FrameId is expected to be 1 or more: displayIndex is the column (0 to 2) and
	/// displayLine is the row, counted from 1.
	/// </summary>
	private void SetupFrame() {
		AssetManager.SetGeneralTexture( UserFrame.GetFrameBackgroundImage(m_userData.FrameId), this.m_frameBackground);
		this.m_frameBackground.gameObject.SetActive(true);
		foreach(UISprite sprite in this.m_frameLeftSprites) {
			sprite.spriteName = UserFrame.GetFrameLeftImage(m_userData.FrameId);
		}
		foreach(UISprite sprite in this.m_frameRightSprites) {
			sprite.spriteName = UserFrame.GetFrameRightImage(m_userData.FrameId);
		}
		foreach(UISprite sprite in this.m_frameCornerSprites) {
			sprite.spriteName = UserFrame.GetFrameCornerImage(m_userData.FrameId);
		}
		this.m_frameName.spriteName = UserFrame.GetFrameBackgroundNameImage(m_userData.FrameId);
		this.m_frameName.gameObject.SetActive(true);
		
		this.m_frameNumber.spriteName = UserFrame.GetFrameBackgroundNumberImage(m_userData.FrameId);
		this.m_frameNumber.gameObject.SetActive(true);
		
		int displayIndex = (m_userData.FrameId-1)%3;
		int displayLine = ((m_userData.FrameId-1)/3) + 1;
		for(int i=0; i < displayIndex+1; i++) {
			if(displayLine == 1 && i==2 || displayLine != 1) {
				this.m_frameCornerSprites[i].gameObject.SetActive(true);
			}
		}
		this.m_frameSideObjects[displayIndex].SetActive(true);
		foreach(UISprite sprite in this.m_frameColoring) {
			sprite.color = UserFrame.GetFrameEffectColor(m_userData.FrameId);
		}
		foreach(UISprite sprite in this.m_frameColoringShine) {
			sprite.color = UserFrame.GetFrameShineEffectColor(m_userData.FrameId);
		}
		// This switch also hides the frame tab in SetupUserData. Here it turns off the name and
		// number frames that were just enabled above.
		if (TW_CloseManager.Instance.
			DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableFramInfo]) {
			//表示しない
			this.m_frameName.gameObject.SetActive(false);
			this.m_frameNumber.gameObject.SetActive(false);
		}
	}
	
	//web上のwidget/user_profile.tplの数調整必須
	private enum ProfileAccordionType {
		/// <summary>
		/// SetupUserData compares these values with accordion positions, so their order must follow
		/// the order returned by GetAccordionObjects.
		/// </summary>
		FrameProfile = 0,			//フレーム情報
		ChampionshipProfile,		//チャンピオンシッププロフィール
		ArenaRecord,				//アリーナ戦績
		CampaignRecord,				//キャンペーン戦績
		StarCharacter				//スター別戦績
	}

#region イベントハンドラ・ダイアログ呼び出し

	/// <summary>
	/// Opens the edit popup. Its callback redraws the header only when the result carries
	/// userDataChanged, which PopupUserProfileEdit adds after a successful save, and only when the
	/// shown profile is the local user's.
	/// </summary>
	public void OnClick_ChangeProfile() {
		if(m_popupLock) {
			return;
		}
		m_popupLock = true;
		
		System.Action<Dictionary<string, object>> cb = delegate(Dictionary<string, object> dict) {
			m_popupLock = false;
			//プロフィール変更ポップアップからの変更完了報告
			if(dict != null && dict.ContainsKey("userDataChanged") && m_userData.UserId == 
				masterDataManager.Instance.userDataInfo.UserId) {
				// Read again from masterDataManager so the header shows the saved values.
				m_userData = masterDataManager.Instance.userDataInfo;
				SetupMainProfile();
			}
		};

		UIManager.ShowModal("PopupUserProfileEdit", null, cb);
	}
	
#endregion
	
	// メイン部分のセットアップ
	private void SetupMainProfile() {
		//タイトル
		
		UITexture eventTexture = m_eventHonorTexture;

		// Fills the header from m_userData with the title art, rank, name, leader icon, EXP, edit
		// button, guild section and close-button layout. It runs after each data load and after a
		// saved edit.
		UserTitle.SetupTitle(m_userTitleLabel, m_userMainTitleTexture, m_userSubTitleTexture, m_userData.TitleId, false, eventTexture, m_userFreeTitleTexture);
		
		m_userRankLabel.text = UIUtil.Format(UIManager.LocalizeKey("PROFILE_RANK_BANNER"), new object[] {m_userData.Lv});
		
		m_nameLabel.text = m_userData.Name;
		if(m_isLocal) {
			// コード有効
			m_userCodeLabel.transform.parent.gameObject.SetActive(true);
			
			m_userCodeLabel.text = m_userData.UserCode;
			
			m_expGroup.SetActive(true);
			
			// Shows the EXP still needed for the next level, clamped at 0 and formatted with group
			// separators. For example, 1500 needed with 300 held gives 1,200. It reads the local
			// user's data, not m_userData.
			m_expLabel.text = (Mathf.Max(masterDataManager.Instance.userDataInfo.ExpForNextLevel - masterDataManager.Instance.userDataInfo.NowExp, 0)).ToString("n0");
		}
		else {
			// コード無効
			m_userCodeLabel.transform.parent.gameObject.SetActive(false);
		}

		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(m_userData.FrameId);

		// The icon widget is loaded once and reused on later redraws.
		if(m_monsterIcon == null) {
			//要求　モンスターアイコンの読み込み
			m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_monsterIconLocator, true);
		}
		m_monsterIcon.SetMonster(m_userData.LeaderMonster);
		
		m_userRankNumber.text = m_userData.Lv.ToString();
		if(m_isLocal) {
			float now = (float)masterDataManager.Instance.userDataInfo.NowExp;
			float max = (float)masterDataManager.Instance.userDataInfo.ExpForNextLevel;
			// The bar value is the EXP fraction, so 300 of 1200 gives 0.25, and barLength 1 leaves
			// it unchanged. Other users always get a full bar.
			float currentValue = now / max;
			
			float value = currentValue;
			float barLength = 1;
			
			float nowValue = value * barLength;

			m_userRankProgress.value = nowValue;
		} else {
			m_userRankProgress.value = 1f;
		}
		
		// 編集ボタン
		bool showEditButton = (m_userData.UserId == masterDataManager.Instance.userDataInfo.UserId);
		
	 	// The edit button needs two things: the shown profile must be the local user's, and there
	 	// must be a current screen that is not ScreenBattle. A null screen also hides it.
	 	var current_screen = UIManager.CurrentScreen();
		if(showEditButton && current_screen != null && current_screen.GetType() != typeof(ScreenBattle))
		 {
			m_editButton.SetActive(true);
		}
		else {
			m_editButton.SetActive(false);
		}

		// ギルド情報初期化
		GuildManager gm = Singleton<GuildManager>.Instance;
		// Invite is allowed only when it is not forced off, the profile belongs to someone else,
		// the local user is in a guild with RECRUIT_ACT permission, and the target is not already
		// in that guild. Every other path sets it false.
		if(gm.IsEnableGuild(false)) {
			m_topBelongGuild.SetActive(true);
			
			// 招待ボタン
			bool enableInvite = true;
			// 強制的にIgnore
			if(m_isForceIgnoreGuildInvite) {
				enableInvite = false;
			}
			else if(!showEditButton && gm.IsInGuild()) // 他人のプロフィールで自分がギルドに所属している
			{
				if(!GuildMemberData.IsPermission(gm.GetSelfRole(),GuildMemberData.PERMISSION.RECRUIT_ACT)) {
					// 権限自体をもたない
					enableInvite = false;
				}
				else if(m_userData.GuildId == gm.GetMyGuild().GuildId) {
					// 同じギルド
					enableInvite = false;
				}
			}
			else {
				//自由所属
				enableInvite = false;
			}
			m_btnGuildInvite.SetActive(enableInvite);
			
			// 所属ギルド情報
			bool existGuild = m_userData.GuildId > 0;
			// A GuildId above 0 means the user belongs to a guild; 0 or less shows the no-guild
			// label instead.
			if(existGuild) {
				m_guildNameLabel.text = m_userData.GuildName;
			}
			m_guildNameLabel.gameObject.SetActive(existGuild);
			m_noneGuildNameLabel.gameObject.SetActive(!existGuild);
			
			// ギルドとしてボタン
			bool useGuildProfile = existGuild && !m_isForceIgnoreGuildProfJump;
			// The button and its BoxCollider are toggled together, so the guild name can be tapped
			// only when a guild exists and the jump is not forced off.
			m_btnBelongGuild.enabled = useGuildProfile;
			
			// ギルド名も押せるボタン
			BoxCollider col = m_btnBelongGuild.gameObject.GetComponent<BoxCollider>();
			if(col != null) {
				col.enabled = useGuildProfile;
			}

			// ギルド加入申請（所属していないもの、招待ボタンが出ない　相手がギルドに所属してる）
			bool enableJoinReq = false;
			if(!m_isForceIgnoreGuildJoin) {
				// The join request appears only for someone else's profile, when the local user
				// has no guild, the target has one, and the invite button is off.
				if(!enableInvite && !showEditButton && !gm.IsInGuild() && existGuild) {
					enableJoinReq = true;
				}
			}
			m_btnGuildProfile.SetActive(enableJoinReq);

			
		}
		else {
			// ギルド機能無効
			m_topBelongGuild.SetActive(false);
			m_btnGuildInvite.SetActive(false);
			m_btnGuildProfile.SetActive(false);
		}
		
		// 表示してる系の配置を切り替えないといけない感じ
		bool enableLeftClose = m_btnGuildInvite.activeSelf || m_btnGuildProfile.activeSelf;
		m_btnCloseLeft.SetActive(enableLeftClose);
		m_btnCloseCenter.SetActive(!enableLeftClose);
	}
	
	/// <summary>
	/// メインプロフィールのモンスターアイコン押下イベント
	/// </summary>
	public void OnClick_MonsterIcon() {
		// Builds a userMonsterData from the leader summary for the information modal; if the
		// leader's MonsterId has no master data, nothing opens.
		monsterMasterData mData = masterDataManager.Instance.getMonsterMasterData(m_userData.LeaderMonster.MonsterId);
		if(mData == null)
			return;
			
		userMonsterData data = new userMonsterData();
		data.UserMonsterId = 1;
		data.Level = m_userData.LeaderMonster.MonsterLevel;
		data.MonsterId = m_userData.LeaderMonster.MonsterId;
		data.Souls = m_userData.LeaderMonster.MonsterSouls;
		data.ForceSetAbilities(m_userData.LeaderMonster.MonsterAwakend);
		// The EX ability id comes from master data only when MonsterExUnlock is set; otherwise it
		// is 0.
		data.ExAbilityId = m_userData.LeaderMonster.MonsterExUnlock ? mData.ExAbilityId : 0;
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("monster:userMonsterData", data);
		dict.Add("IsGacha", true);
		
		UIManager.ShowModal("ModalMonsterInformation", dict);
	}
	
	
	public void OnClick_GuildInvite() {
		if(m_popupLock) {
			return;
		}
		m_popupLock = true;
		
		GuildMemberData mmgrMemData = new GuildMemberData(m_userData);
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("GuildMember", mmgrMemData);
		
		// m_popupLock is released only in this close callback.
		UIManager.ShowModal("PopupGuildMemberInvite", dict, delegate(Dictionary<string, object> result) {
			m_popupLock = false;
		});	
	}

	public void OnClick_GuildJoin() {
		// The guild check comes before m_popupLock is taken, so this early return never leaves the
		// lock set.
		bool existGuild = m_userData.GuildId > 0;
		if(!existGuild) {
			return;
		}

		if(m_popupLock) {
			return;
		}
		m_popupLock = true;

		//ギルドリクエストポップアップ
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("GuildId", m_userData.GuildId);
		dict.Add("ReqType", PopupGuildRequest.REQUEST_TYPE.JOIN_REQ);
		dict.Add("UserData", m_userData);
		
		UIManager.ShowModal("PopupGuildRequest", dict, delegate(Dictionary<string, object> result) {
			m_popupLock = false;
		});
	}
	
	/// <summary>
	/// ギルドプロフィール遷移
	/// </summary>
	public void OnClick_GuildProfile() {
		// As in OnClick_GuildJoin, the guild check runs first so the lock is taken only when the
		// modal actually opens.
		bool existGuild = m_userData.GuildId > 0;
		if(!existGuild) {
			return;
		}
		
		if(m_popupLock) {
			return;
		}
		m_popupLock = true;
		
		//ギルドプロフィールポップアップ
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("GuildId", m_userData.GuildId);
		
		UIManager.ShowModal("PopupGuildProfile", dict, delegate(Dictionary<string, object> result) {
			m_popupLock = false;
		});
	}
}
