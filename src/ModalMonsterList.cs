/*
 * Shows the player's monsters in a drum-roll list and, when weapon equipping is enabled, a second
 * tab of weapon icons. Taps are routed to an info modal, a leader pick or an equip confirmation,
 * depending on the caller's data. Initialize picks a view style and a starting tab, then ChangeTab
 * builds the chosen tab on demand: the monster list fills in a coroutine after the opening
 * animation, and the weapon list is built on its first visit. While the monster list fills,
 * m_apiLock makes tab changes, taps and Hide do nothing. The sort and filter popups rebuild the
 * monster list by replacing the drum view, which means the static icon callbacks must be set
 * again. Results reach the caller through AddToReturnData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalMonsterList : UIWindow
{
	#region ENUMARABLES

	/// <summary>
	/// ChangeTab casts the tab button's int straight to this enum and uses it as an index into
	/// m_tabsOn, so each button's value must follow this order.
	/// </summary>
	private enum TAB
	{
		MONSTER,
		WEAPON,
		MAX,
	}

	/// <summary>
	/// Decides what a monster tap does in OnTouch and which flags OnPress sends to the info modal.
	/// </summary>
	private enum ViewStyle {
		VIEW_MONSTERS,
		SELECT_LEADER,
		SELECT_EQUIP_MONSTER,
		SELECT_EQUIP_WEAPON,
	}

	#endregion

	#region SERIALIZABLE MEMBERS

	[SerializeField]
	private UIPanel panel;

	[SerializeField]
	private UILabel comSortBtnLabel;          //ソートボタンのラベル
	
	[SerializeField]
	protected DrumRollViewMonsterList DRVMonster;         //モンスター一覧表示

	[SerializeField]
	protected UIWrapContent DRVWrap;         //モンスター一覧表示

	[SerializeField]
	protected GameObject OrgDrumViewObject;

	[SerializeField]
	private UILabel AbilityTitle;  // アビリティーソートとフィルタのタイトル的な文字

	[SerializeField]
	protected GameObject m_buttonSort;  // ソートボタン
	[SerializeField]
	protected GameObject m_buttonFilter;  // フィルターボタン
	[SerializeField]
	protected GameObject m_buttonFilterNew;  // フィルターボタン「New」
	[SerializeField]
	protected GameObject m_buttonClose;  // 閉じるボタン

	[SerializeField]
	protected UILabel m_title;  // タイトル文

	[SerializeField]
	protected UILabel m_noMonsterLabel;		// 該当モンスターがいないとき用の文言

	[SerializeField]
	private ScrollViewSystem ViewSystem;

	[SerializeField]
	private BoxCollider coScrollView;

	[SerializeField]
	private UIPanel m_scrollBarPanel;

	[Header("ViewRoot")]
	[SerializeField]
	protected GameObject m_viewRootWeapon;

	[Header("Tab")]
	[SerializeField]
	protected GameObject m_tabRoot;
	/// <summary>
	/// One object per tab index; only the selected tab's object is active.
	/// </summary>
	[SerializeField]
	private GameObject[] m_tabsOn;  // 選択時オブジェクト	

	[SerializeField][Header("Weapon")]
	private UIPanel m_scrollPanelWeapon;
	[SerializeField]
	private UIPanel m_barPanelWeapon;
	[SerializeField]
	private UIWrapContent m_wrapWeapon;
	[SerializeField]
	private GameObject m_hintBtn;
	[SerializeField]
	private GameObject m_weaponTabNew;

	[SerializeField]
	private GameObject m_guildWarMark;		// GvG向けの機能誘導

	#endregion

	#region MEMBER VARIABLES

	private TAB m_selectTab;
	/// <summary>
	/// When false, the tab strip is hidden and the title label is shown in its place.
	/// </summary>
	private bool m_isActiveTab;

	/// <summary>
	/// On the monster tab this hides sort and filter and shows the centre close button.
	/// </summary>
	private bool m_useCloseOnly;

	private System.Action<UIMonsterData> DebugAPIAction = null;

	private ViewStyle m_viewStyle;

	/// <summary>
	/// Empty-list message; when it is null or empty, the label stays hidden instead.
	/// </summary>
	private string m_noMonsterText;

	private int m_equipWeaponId;
	private userMonsterData m_equipUsrMonsterData;
	private List<UserWeaponData> m_userWeaponList = null;

	private int m_desMonsterCategoryId;

	/// <summary>
	/// Set from the start of the monster list fill until _WaitToFillIcons ends; OnTab, Hide,
	/// OnTouch and OnPress return early while it is set.
	/// </summary>
	private bool m_apiLock = false;

	/// <summary>
	/// Together with m_userWeaponList, keeps InitialSetupWeapon to a single run.
	/// </summary>
	private bool isLoadedWeaponList = false;

	#endregion

	#region EVENT HANDLERS

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Clears the lock so that input is accepted until a monster list fill takes it again.
		m_apiLock = false;

		var str = UIManager.LocalizeKey(MonsterManager.GetSortStatusMsgKey(MonsterManager.CurrentBehaviour), string.Empty);
		comSortBtnLabel.text = str;

		m_useCloseOnly = UIUtil.GetData<bool>(data, "UseCloseOnly", false);

		string changeTitle = UIUtil.GetData<string>(data, "ChangeTitle", null);
		if(changeTitle != null)
		{
			m_title.text = changeTitle;
		}

		// The weapon tab is offered only when equipping is enabled and the caller did not pass
		// MonsterOnly.
		m_isActiveTab = WeaponManager.Instance.IsEnableEquip(false) && !UIUtil.GetData<bool>(data, "MonsterOnly", false);

		m_selectTab = TAB.MONSTER;
		// DefaultTabWpn opens on the weapon tab with the strip hidden, so the user can't switch to
		// monsters, unless forceTabActive below shows the strip again.
		if(m_isActiveTab && UIUtil.GetData<bool>(data, "DefaultTabWpn", false))
		{
			m_selectTab = TAB.WEAPON;
			m_isActiveTab = false;
		}
		if( UIUtil.GetData<bool>( data, "forceTabActive", false ) )
		{
			m_isActiveTab = true;
		}

		m_tabRoot.SetActive(m_isActiveTab);
		m_title.gameObject.SetActive(!m_isActiveTab);

		if(m_isActiveTab)
			m_weaponTabNew.SetActive(WeaponManager.Instance.IsShowEquipNew());

		m_viewStyle = ViewStyle.VIEW_MONSTERS;

		// The mere presence of SelectLeader, whatever its value, picks leader mode, and the equip
		// keys are then never read.
		if (data != null && data.ContainsKey("SelectLeader"))
		{
			m_viewStyle = ViewStyle.SELECT_LEADER;
		}
		else
		{
			m_equipWeaponId = UIUtil.GetData<int>(data, "EquipWeaponId", 0);
			m_equipUsrMonsterData = UIUtil.GetData<userMonsterData>(data, "EquipUsrMonsterData", null);

			m_desMonsterCategoryId = UIUtil.GetData<int>(data, "DesignatedMonster", 0);
			// Precedence: DesignatedMonster > 0 wins over EquipWeaponId > 0, which wins over
			// EquipUsrMonsterData. For example, passing both a weapon id of 5 and a monster gives
			// SELECT_EQUIP_MONSTER with the weapon grep.
			if (m_desMonsterCategoryId > 0)
			{
				m_viewStyle = ViewStyle.SELECT_EQUIP_MONSTER;
				m_noMonsterText = UIManager.LocalizeKey("NO_EQUIP_MONSTER");
				//Force a grep of monster list to show only the ones that can wield the weapon
				MonsterManager.SetEquipWeaponDesignatedGrep(m_desMonsterCategoryId);
			}
			else if (m_equipWeaponId > 0)
			{
				m_viewStyle = ViewStyle.SELECT_EQUIP_MONSTER;
				m_noMonsterText = UIManager.LocalizeKey("NO_EQUIP_MONSTER");
				WeaponMasterCache weaponMaster = WeaponManager.Instance.GetWeaponMaster(m_equipWeaponId);
				UserWeaponData pwep = WeaponManager.Instance.GetUserWeaponDataByMasterId(m_equipWeaponId);
				//Force a grep of monster list to show only the ones that can wield the weapon
				MonsterManager.SetEquipWeaponGrep(weaponMaster, pwep);
			}
			else if (m_equipUsrMonsterData != null)
			{
				m_viewStyle = ViewStyle.SELECT_EQUIP_WEAPON;
				m_noMonsterText = UIManager.LocalizeKey("NO_EQUIP_WEAPON");
			}
		}

		// Skipped only when the window opens on the weapon tab with the strip hidden, because the
		// monster list can't be reached then.
		if (m_selectTab == TAB.MONSTER || m_isActiveTab) {
			SetCustomCallBack ();
		}

		// A non-empty NoMonsterText from the caller replaces the default message of the mode.
		var noMonsterText = UIUtil.GetData<string>(data, "NoMonsterText", null);
		if (!string.IsNullOrEmpty(noMonsterText)) {
			m_noMonsterText = noMonsterText;
		}

		UIUtil.SetActive(m_guildWarMark, GuildWarManager.InGuildWar);

		UIManager.ShowOverlay("Spinner");

		AbilityTitle.text = UIManager.LocalizeKey("PARTY_EDIT_ABISORT");

		// ChangeTab closes the spinner at its end, whichever tab it builds.
		ChangeTab((int)m_selectTab);
	}

	public override void Hide()
	{
		// While the monster fill holds the lock, closing is refused, so the window can't be closed
		// until _WaitToFillIcons releases it.
		if (m_apiLock)
		{
			return;
		}

		UIManager.CloseOverlay("Spinner");

		base.Hide();
	}

	/// <summary>
	/// Undoes the shared MonsterManager state that this list set (force flag, New ribbons, grep
	/// data) so that later screens start unfiltered. Weapons are marked read only if the weapon tab
	/// was built.
	/// </summary>
	public override void OnFinal()
	{
		// からっぽにしておく
		AssetManager.RemoveAllQueuedLoads();

		MonsterManager.setForceAbilityGrep(false);

		MonsterManager.Instance.RemoveAllMonstersFromNewList();	// Newリボンは消しておく

		MonsterManager.ClearGrepData();

		if (m_userWeaponList != null)
		{
			WeaponManager.Instance.SetUserWeaponsAlreadyRead();
		}

		base.OnFinal();
	}
	#endregion

	/// <summary>
	/// The first argument shows the centre close button; the second hides filter and sort. The
	/// filter's New badge shows only while the MONSTER_GREP_NEW pref is 0 and the filter is
	/// visible.
	/// </summary>
	private void SetButtons( bool _centerClose, bool _noFilter )
	{
		m_buttonClose.SetActive( _centerClose );
		m_buttonFilter.SetActive( !_noFilter );
		m_buttonSort.SetActive( !_noFilter );
		m_buttonFilterNew.SetActive( (TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.MONSTER_GREP_NEW ) == 0) && !_noFilter );
	}

	#region CALLBACKS
	/// <summary>
	/// Called by the tab buttons with their tab index; ignored while the monster fill holds the
	/// lock.
	/// </summary>
	public void OnTab(int _btnVal)
	{
		if (m_apiLock)
		{
			return;
		}

		int selectTab = _btnVal;

		ChangeTab(selectTab);
	}
	#endregion

	private void ChangeTab( int _tabIdx )
	{
		TAB tab = (TAB)_tabIdx;
		//モンスターのときだけ、そのオブジェクトを有効にする
		DRVMonster.gameObject.SetActive(tab == TAB.MONSTER);
		m_viewRootWeapon.SetActive(tab != TAB.MONSTER);

		// 限定的な処理
		if( tab == TAB.MONSTER )
		{
			InitialSetupMonster();

			// モンスダイアログってプレゼントの個数受け取りで使われて下の行動を禁止したいときがあるんで
			this.SetButtons( m_useCloseOnly, m_useCloseOnly );
			m_hintBtn.SetActive( false );
		}
		else
		{
			// Reports the weapon New badge as seen only when it was visible, i.e. when the strip
			// was shown in Initialize.
			if(m_weaponTabNew.activeSelf)
				WeaponManager.Instance.ShowedEquipNew();
			
			InitialSetupWeapon();

			// The weapon tab has no sort or filter, so only the close button is shown.
			this.SetButtons( true, true );
			m_hintBtn.SetActive( true );
		}

		for( int i = 0; i < m_tabsOn.Length; i++ )
		{
			m_tabsOn[i].SetActive( i == _tabIdx );
		}

		UIManager.CloseOverlay("Spinner");
	}

	private void InitialSetupWeapon()
	{
		// Returns at once on later visits, so the weapon list is built a single time per window.
		if (m_userWeaponList != null || ViewSystem == null || isLoadedWeaponList) {
			return;
		}

		// Set before building, so later visits skip the build even when the list ends up empty.
		isLoadedWeaponList = true;

		ViewSystem.Clear ();
		ViewSystem.Init ();

		if(ViewSystem.ScrollView != null)
		{
			this.SetPanelDepthByParent(ViewSystem.ScrollView.panel, 1);
			this.SetPanelDepthByParent(m_scrollBarPanel, 2);
		}

		m_userWeaponList = WeaponManager.Instance.GetUserWeaponDatas();

		// In equip-for-monster mode the list is filtered for that monster and sorted with
		// equippable weapons first; otherwise equippable data is reset and the newest weapons come
		// first.
		if(m_equipUsrMonsterData != null)
		{
			WeaponManager.GrepUserWeaponListForEquip(m_userWeaponList, m_equipUsrMonsterData);
			WeaponManager.SortUserWeaponList(m_userWeaponList, WeaponManager.WPN_SORT.EQUIPABLE, false);
		}
		else
		{
			WeaponManager.Instance.ResetEquipableData();
			WeaponManager.SortUserWeaponList(m_userWeaponList, WeaponManager.WPN_SORT.NEW, false);
		}

		// ガチレイド武器
		var busys = WeaponManager.Instance.GetBusyWeapons();
		// These are view bit flags for WidgetWeaponIcon; each icon starts from BaseView and ORs in
		// the others.
		const int BaseView = 931;
		const int EquipableFilterView = 64;
		const int BusyMarkerView = 1024;

		var list = new List<Dictionary<string, object>>();
		foreach (var uw in m_userWeaponList)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("userWeaponData", uw);

			var viewFlag = BaseView;

			// Only in equip-for-monster mode: an unequippable weapon gets 931 | 64 = 995;
			// otherwise, a weapon busy in a guild war gets 931 | 1024 = 1955 plus the
			// BusyInGuildWar entry.
			if(m_equipUsrMonsterData != null)
			{
				dic.Add("WishEquipMonster", m_equipUsrMonsterData);

				if(!uw.Equipable && m_equipUsrMonsterData != null)
				{
					viewFlag |= EquipableFilterView;
				}
				else if(busys.Contains(uw.UserWeaponId))
				{
					dic.Add("BusyInGuildWar", true);
					viewFlag |= BusyMarkerView;
				}
			}

			// dic is declared inside the loop, so each icon's closure opens the info modal for its
			// own weapon.
			System.Action<int> TapCallback = (int val) =>
			{
				UIManager.ShowModal ("ModalWeaponInformation", dic, null, false);
			};

			// An unequipped weapon that this monster can equip, now or later, opens the equip
			// confirmation instead of the info modal.
			if(m_equipUsrMonsterData != null && uw.UserMonsterId == 0 && WeaponManager.Instance.IsEquipableSomeday(uw, m_equipUsrMonsterData) != WeaponManager.EQUIPABLE_STAT.IMPOSSIBLE)
			{
				Dictionary<string, object> confirmParam = new Dictionary<string, object>()
				{
					{"userMonsterData", m_equipUsrMonsterData},
					{"EquipWeaponId", uw.WeaponId},
				};

				TapCallback = (int val) =>
				{
					UIManager.ShowModal ("ModalWeaponEquipConfirm", confirmParam, null, false);
				};
			}

			// The same callback serves both tap and long tap.
			Dictionary<string, object> pmDic = new Dictionary<string, object>()
			{
				{"UserWeaponData", uw},
				{"iconType", WidgetWeaponIcon.TYPE.WEAPON_LIST},
				{"viewBf", viewFlag},
				{"tageCallback", TapCallback},
				{"longTageCallback", TapCallback},
			};

			list.Add(pmDic);
		}

		// With no weapons, SetData is skipped, and the ObjectList count below then shows the empty
		// message.
		if (list.Count > 0) {
			ViewSystem.SetData("WidgetWeaponIcon", list, null, true);
		}

		if(coScrollView != null)
		{
			coScrollView.enabled = false;
		}

		if(ViewSystem.ObjectList.Count == 0)
		{
			CheckNoWeapon();
		}
	}

	private void InitialSetupMonster()
	{
		// Once the drum view has begun, returning to the tab only refreshes the empty-list state.
		if(DRVMonster.HasBegan)
		{
			CheckNoMonster();
			return;
		}

		// The lock is held until _WaitToFillIcons finishes.
		m_apiLock = true;

		DRVMonster.Setup();
		StartCoroutine(_WaitToFillIcons());

		this.SetPanelDepthByParent(panel, 1);
	}

	private IEnumerator _WaitToFillIcons()
	{
		// Waits two frames, then until the window animation stops, then one more frame before
		// filling the list.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();

		UIManager.CloseOverlay("Spinner");

		// Equip mode fills through UpdateMonsterDataList, so the list is rebuilt with the weapon
		// grep set in Initialize; other modes start the existing drum view.
		if (m_viewStyle == ViewStyle.SELECT_EQUIP_MONSTER) {
			UpdateMonsterDataList ();
		}
		else {
			DRVMonster.Begin ();
			DRVWrap.SortBasedOnScrollMovement();
			CheckNoMonster ();
		}

		m_apiLock = false;

	}

	private void CheckNoMonster()
	{
		// When monsters exist, the label is hidden. The scroll bar is hidden only when the
		// list is empty.
		bool noMonster = DRVMonster.GetMaxDataCount() <= 0;
		if (!noMonster) {
			m_noMonsterLabel.gameObject.SetActive(false);
		}
		else {
			if (!string.IsNullOrEmpty(m_noMonsterText))
			{
				m_noMonsterLabel.text = UIUtil.ReplaceLine(m_noMonsterText);
				m_noMonsterLabel.gameObject.SetActive(true);
			}
			else {
				m_noMonsterLabel.gameObject.SetActive(false);
			}
		}

		// Finds the scroll bar under the instantiated drum view by its clone name. If it is not
		// found, the bar is left as it was.
		Transform t = gameObject.transform.FindChild("DrumRollViewMonsterList(Clone)/ScrollBarContainer");
		if (t != null) {
			t.gameObject.SetActive(!noMonster);
		}
	}

	private void CheckNoWeapon()
	{
		// Only shows the label for an empty list; it never hides it when weapons exist.
		if (m_userWeaponList.Count <= 0) {
			if (!string.IsNullOrEmpty(m_noMonsterText))
			{
				m_noMonsterLabel.text = UIUtil.ReplaceLine(m_noMonsterText);
				m_noMonsterLabel.gameObject.SetActive(true);
			}
			else {
				m_noMonsterLabel.gameObject.SetActive(false);
			}
		}
	}

	public void OpenSortPopup()
	{
		// The sort label is refreshed on every close, but the list is rebuilt only when the popup
		// returns GO.
		UIManager.ShowModal("PopupSortSettings", null, (data) =>
		{
			var str = UIManager.LocalizeKey(MonsterManager.GetSortStatusMsgKey(MonsterManager.CurrentBehaviour), string.Empty);
			comSortBtnLabel.text = str;

			if (data.ContainsKey("GO"))
			{
				//ソート状態の変化を監視
				UpdateMonsterDataList();
			}
		});
	}

	public void OpenAbilitySortPopup()
	{
		// Ignores clicks while DataAgent reports a temporary block.
		if (DataAgent.Instance.TemporaryBlock)	// fast click time
			return;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);	// 音追加

		var dic = new Dictionary<string, object>();
		// The first open stores 1, so SetButtons keeps the filter's New badge hidden from then on.
		if ( m_buttonFilterNew.activeSelf == true ) {
			TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.MONSTER_GREP_NEW, 1 );	// フィルターボタンの[New]を消すフラグをセットする
			TeldevoPrefs.Save();
			m_buttonFilterNew.SetActive( false );
		}
		UIManager.ShowModal("PopupViewSettings", dic, (data) =>
		{
			if (data.ContainsKey("GO"))
			{
				//ソート状態の変化を監視
				UpdateMonsterDataList();
			}
		});
	}

	private void SetCustomCallBack() {
		//モンスターのアイコンを押したときに使われるコールバックを独自処理に上書き
		MonsterManager.monsterIconOnTouch = (uimd) => {
			if (uimd != null && uimd.data != null) {
				var win = UIManager.GetWindowLike("ModalMonsterList");
				if (win != null) {
					var mmList = (ModalMonsterList)win;
					//モンスダイアログが開いていた場合、モンスダイアログ内のdrumrollViewのindexは変化しないので、
					//そちらのonTouchのみ呼び出す
					mmList.OnTouch (uimd.data);
				}
				else {
					var data = new Dictionary<string, object>();
					data.Add("monster:userMonsterData", uimd.data);
					data.Add("MonsterPartySelect", true);
					UIManager.ShowModal ("ModalMonsterInformation", data, (dict)=> {
						//このラムダ展開は「成功/失敗/cancell」によらず結果コールバック待ちの間に静的に確保されるっぽい
						if (UIUtil.GetData<bool>(dict, "SkinChanged", false)) {
							// Passes a skin change up to this window's caller.
							AddToReturnData ("SkinChanged", true);
						}
					});
				}
			}
		};

		MonsterManager.monsterIconOnPress = (uimd) => {
			if (uimd != null && uimd.data != null) {
				var win = UIManager.GetWindowLike("ModalMonsterList");
				if (win != null) {
					var mmList = (ModalMonsterList)win;
					mmList.OnPress (uimd.data);
				}
				else {
					var data = new Dictionary<string, object>();
					data.Add("monster:userMonsterData", uimd.data);
					data.Add("MonsterPartySelect", true);
					UIManager.ShowModal ("ModalMonsterInformation", data, (dict)=>{
						if (UIUtil.GetData<bool>(dict, "SkinChanged", false)) {
							AddToReturnData ("SkinChanged", true);
						}
					});
				}
			}
		};
	}

	public void OnTouch(userMonsterData mdata)
	{
		if (m_apiLock || mdata == null)
		{
			return;
		}

		if (m_viewStyle == ViewStyle.VIEW_MONSTERS || m_viewStyle == ViewStyle.SELECT_EQUIP_WEAPON) {
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("monster:userMonsterData", mdata);
			data.Add("MonsterPartySelect", true);
			UIManager.ShowModal ("ModalMonsterInformation", data, (dict)=>{
				if (UIUtil.GetData<bool>(dict, "SkinChanged", false)) {
					AddToReturnData ("SkinChanged", true);
				}
			});
		}
		else if(m_viewStyle == ViewStyle.SELECT_LEADER)
		{
			// Returns the picked monster's MonsterId as the new leader and closes.
			AddToReturnData("leaderMonsterChanged", mdata.MonsterId);
			Hide();
		}
		else if(m_viewStyle == ViewStyle.SELECT_EQUIP_MONSTER)
		{
			//装備している武器を選択すると装備解除になるので警告
			UserWeaponData uwd = WeaponManager.Instance.GetUserWeaponDataByMasterId(m_equipWeaponId);
			// Picking the monster that already holds this weapon would unequip it, so a toast
			// naming the monster is shown and nothing else happens.
			if(uwd != null && uwd.UserMonsterId == mdata.UserMonsterId)
			{
				var mmd = masterDataManager.Instance.getMonsterMasterData(mdata.MonsterId);
				if(mmd != null)
				{
					WeaponManager.ShowToast(UIUtil.Format(UIManager.LocalizeKey("WEAPON_ALREADY_ATTACH_THIS_MONSTER"), mmd.MonsterName), null);
				}
				return;
			}

			Dictionary<string, object> dict = new Dictionary<string, object>()
			{
				{"userMonsterData", mdata},
				{"EquipWeaponId", m_equipWeaponId},
			};

			// Closes the list and reports success only when the confirmation returns EqSuccess
			// true.
			UIManager.ShowModal("ModalWeaponEquipConfirm", dict, (ret)=>{
				if (UIUtil.GetData<bool>(ret, "EqSuccess", false)) {
					AddToReturnData("EqSuccess", true);
					Hide ();
				}
			});
		}
	}

	public void OnPress(userMonsterData mdata)
	{
		if (m_apiLock || mdata == null)
		{
			return;
		}

		var data = new Dictionary<string, object>();
		data.Add("monster:userMonsterData", mdata);

		// In equip mode the info modal gets EquipMonsterList and NoEquip; other modes get
		// MonsterPartySelect.
		if (m_viewStyle == ViewStyle.SELECT_EQUIP_MONSTER) {
			data.Add("EquipMonsterList", true);
			data.Add("NoEquip", true);
		}
		else {
			data.Add("MonsterPartySelect", true);
		}

		UIManager.ShowModal ("ModalMonsterInformation", data, (dict)=>
		{
			if (UIUtil.GetData<bool>(dict, "SkinChanged", false)) {
				AddToReturnData ("SkinChanged", true);
			}
		});
	}

	private void OpenWeaponInformation()
	{

	}

	public void OnHintBtn()
	{
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{"ParamList", WidgetTipsSlide.GetSlideHelpParam (WidgetTipsSlide.SLIDE_TYPE.WEAPON_SUB_TUTO)},
		};

		//ヒントスライダーを開く
		UIManager.ShowModal("PopupSlideHelp", data, (x)=>{});
	}


	public void UpdateMonsterDataList()
	{
		UIManager.ShowOverlay("Spinner");

		//１度モンスターデータをクリアしないといけない
		if (MonsterManager.IsAnyGrep) {
			MonsterManager.Instance.ResetGrepdList ();
			StartCoroutine (WaitAndSetup (true));
		}
		else {
			StartCoroutine (WaitAndSetup (false));
		}
	}

	private IEnumerator WaitAndSetup(bool ForceGrep) {
		yield return new WaitForEndOfFrame();
		AbilityGrepList (ForceGrep);
	}

	/// <summary>
	/// 修行所向けの特性grep用のリストを作成する
	/// </summary>
	private void AbilityGrepList( bool ForceGrep )
	{
		Debug.Log ("called AbilityGrepList. the ForceGrep flag ======= " + ForceGrep);

		// update flag
		MonsterManager.setForceAbilityGrep( ForceGrep );

		// データを再生成する前にScrollViewのDrumRollをポイと消しておく
		Vector3 pos = DRVMonster.transform.localPosition;
		// The old drum view is destroyed, which Unity defers to the end of the frame, and a fresh
		// copy of OrgDrumViewObject takes its place at the same local position. Because of this,
		// DRVWrap is read again from the new instance below.
		GameObject.Destroy(DRVMonster.gameObject);
		DRVMonster = null;

		GameObject obj = NGUITools.AddChild(gameObject, OrgDrumViewObject);
		obj.transform.localPosition = pos;
		DRVMonster = obj.GetComponent<DrumRollViewMonsterList>();

		// Monster data is refreshed after the new view exists but before Setup and Begin read it.
		MonsterManager.UpdateMonsterData();

		//contentがつくられるたびに、コールバックに値を差し込んでいく必要がある。
		SetCustomCallBack ();

		// With a forced grep, the grepped list for the current sort behaviour is fed to the view
		// directly.
		if (ForceGrep) {
			List<UIMonsterData> tempMDanObj = MonsterManager.GetMonsterDataList (MonsterManager.CurrentBehaviour);
			DRVMonster.ExternalDataSource = tempMDanObj;
		}

		// 特性 Grep 時専用の処理
		DRVWrap = DRVMonster.WrapViewComponent;
		DRVWrap.itemSize = MonsterIcon.GetHeight (); // 特性 Grep 時もこのアイテム長では合っていないと死
		DRVWrap.SortBasedOnScrollMovement();

		//ドラムロールビューの表示区分とスクロール方向・アイコン表示行数を設定
		DRVMonster.Setup();

		DRVMonster.Begin();

		// Sets the new view's panel depth relative to this window, as InitialSetupMonster does for
		// the first one.
		UIPanel panel = DRVMonster.ScrollViewComponent.gameObject.GetComponent<UIPanel>();
		this.SetPanelDepthByParent(panel, 1);

		CheckNoMonster ();
		UIManager.CloseOverlay ("Spinner");
	}

	/// <summary>
	/// Calls to this method are compiled out unless DEBUG_MONSTER_LIST is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_MONSTER_LIST")]
	private void _DebugLog(System.Object message)
	{
		Debug.Log(string.Format("<color=lightblue>[MonsterList] {0}</color>", message));
	}
}
