/*
 * Drives a two-tab filter popup opened by an event list. The normal tab builds one toggle button
 * per attribute, rarity, soul and misc option. Each toggle is an ObjectState kept in a dictionary
 * under a running number that is also the button's ButtonValue. On submit or close, the selected
 * values are sorted by category and sent to MonsterManager, and the full on/off map is cached so
 * Initialize can restore it next time. The rebirth tab fills a scroll view once with the player's
 * owned rebirth monsters and allows one to be selected, and its category id goes into the return
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupForceOpenViewSettings : UIWindow
{
	/// <summary>
	/// Numerically, ETC_TROPHY is 1 and ETC_MATERIAL is 2.
	/// </summary>
	public enum RefineEtc
	{
		ETC_TROPHY = 1,
		ETC_MATERIAL
	}

	/// <summary>
	/// Only ATTRIBUTE, RARITY, SOUL and ETC are given to toggles, and DoRefine uses this to sort a
	/// selected toggle's Value into one of four lists.
	/// </summary>
	public enum TypeOfRefine
	{
		NONE,
		ATTRIBUTE,
		RARITY,
		SOUL,
		ETC
	}

	/// <summary>
	/// Numerically these are 1 to 3, the same numbers Initialize gives the three soul toggles as
	/// their Value.
	/// </summary>
	public enum RefineSoul
	{
		SOUL_NONE = 1,
		SOUL_1_X,
		SOUL_X_99
	}

	public enum TAB_INFO
	{
		NORMAL,
		REBIRTH
	}

	/// <summary>
	/// Couples one toggle's selection flag to its button, background sprite and check-mark object,
	/// so that state and visuals change together.
	/// </summary>
	public class ObjectState
	{
		public bool IsSelected;

		public TypeOfRefine ObjectType;

		/// <summary>
		/// The number reported to MonsterManager when selected: a 1-based position for attribute,
		/// soul and misc toggles, but the actual rarity number for rarity toggles.
		/// </summary>
		public int Value;

		public int Index;

		public UIButton Button;

		public UISprite Sprite;

		public GameObject GObject;

		public ObjectState(bool _isSelect, TypeOfRefine _type, int _value, int _index)
		{
			IsSelected = _isSelect;
			ObjectType = _type;
			Value = _value;
			Index = _index;
		}

		/// <summary>
		/// Must run before SetONOFF, which dereferences these three references, and it leaves the
		/// toggle looking off without changing IsSelected.
		/// </summary>
		public void SetButtonSprite(UIButton _button, UISprite _sprite, GameObject _go)
		{
			Button = _button;
			Sprite = _sprite;
			GObject = _go;
			Sprite.spriteName = "Button_Square_Normal";
			Button.normalSprite = "Button_Square_Normal";
			GObject.SetActive(false);
		}

		/// <summary>
		/// On shows the alternate square sprite and the check mark. Off restores the normal sprite
		/// and hides the mark.
		/// </summary>
		public void SetONOFF(bool _isSelect)
		{
			if (!_isSelect)
			{
				IsSelected = _isSelect;
				Sprite.spriteName = "Button_Square_Normal";
				Button.normalSprite = "Button_Square_Normal";
				GObject.SetActive(false);
			}
			else
			{
				IsSelected = _isSelect;
				Sprite.spriteName = "Button_Square_Alt";
				Button.normalSprite = "Button_Square_Alt";
				GObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// These two constants hold the same sprite names that ObjectState writes as literals.
	/// </summary>
	private const string ON_SpriteName = "Button_Square_Alt";

	private const string OFF_SpriteName = "Button_Square_Normal";

	[SerializeField]
	private GameObject[] m_AttributeObjects;

	[SerializeField]
	private GameObject[] m_SoulObjects;

	[SerializeField]
	private GameObject[] m_EtcObjects;

	[SerializeField]
	private GameObject m_RaritySetRare5;

	[SerializeField]
	private GameObject m_RaritySetRare6;

	[SerializeField]
	private GameObject m_RaritySetRare7;

	[SerializeField]
	private GameObject[] m_RarityObjectsRare5;

	[SerializeField]
	private GameObject[] m_RarityObjectsRare6;

	[SerializeField]
	private GameObject[] m_RarityObjectsRare7;

	[SerializeField]
	private UILabel m_allEnableButtonLabel;

	[SerializeField]
	private UILabel m_allDisableButtonLabel;

	[SerializeField]
	private UILabel m_submitButtonLabel;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_normalTabLabel;

	[SerializeField]
	private UILabel m_rebirthTabLabel;

	[SerializeField]
	private UILabel m_rebirthDescriptionLabel;

	[SerializeField]
	private GameObject m_wrapNormal;

	[SerializeField]
	private GameObject m_wrapRebirth;

	[SerializeField]
	private GameObject m_tabNormal;

	[SerializeField]
	private GameObject m_tabRebirth;

	[SerializeField]
	private GameObject m_rebirthCloseButton;

	[SerializeField]
	private ScrollViewSystem m_scrollViewSystem;

	[SerializeField]
	private UILabel m_forceOpenRebirthDescText;

	/// <summary>
	/// Points at one of the three rare-set arrays, chosen in Initialize from the maximum descent
	/// rarity.
	/// </summary>
	private GameObject[] m_RarityObjects;

	/// <summary>
	/// Filled in Initialize with every rarity from 4 up to the maximum descent rarity.
	/// </summary>
	private List<int> RARITY_SELECTION = new List<int>();

	private string[] SOUL_SELECTION = new string[3] { "EVENT_FILTER_SOUL_01", "EVENT_FILTER_SOUL_02", "EVENT_FILTER_SOUL_03" };

	private string[] ETC_SELECTION = new string[3] { "EVENT_FILTER_ETC_01", "EVENT_FILTER_ETC_02", "EVENT_FILTER_ETC_03" };

	/// <summary>
	/// Held only for the IsLock property.
	/// </summary>
	private bool m_isLock;

	/// <summary>
	/// Guards the click handlers against re-entry while one is running. Initialize clears it before
	/// its own AllRelease call, which would otherwise be skipped.
	/// </summary>
	private bool m_IsClicking;

	private PopupEventList Parent;

	/// <summary>
	/// Set the first time the rebirth tab opens, so the scroll view is filled only once per popup.
	/// </summary>
	private bool m_rebirthListInitialized;

	/// <summary>
	/// MonsterIds of owned monsters whose category is a rebirth base in a currently open world
	/// event. Used to set each rebirth icon's isDropable flag.
	/// </summary>
	private List<int> m_RebirthGetMonsterIdList = new List<int>();

	/// <summary>
	/// The single rebirth icon currently selected, or null, as managed by SetWidgetCheck.
	/// </summary>
	private WidgetMonsterIconForceOpen m_selectWidget;

	private TAB_INFO m_currentTab;

	/// <summary>
	/// Maps each toggle's running button number to its state. Those same numbers key the
	/// MonsterManager cache.
	/// </summary>
	private Dictionary<int, ObjectState> m_DictOfRefine;

	private bool m_isIconPressed;

	public bool IsLock
	{
		get
		{
			return m_isLock;
		}
		set
		{
			m_isLock = value;
		}
	}

	/// <summary>
	/// Without a "parent" PopupEventList in data it returns right after the base call, leaving
	/// every toggle and list unset.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.Parent = UIUtil.GetData<PopupEventList>(data, "parent", null);
		if (this.Parent == null)
		{
			return;
		}
		this.m_IsClicking = false;
		this.m_currentTab = TAB_INFO.NORMAL;
		this.m_rebirthListInitialized = false;
		this.m_selectWidget = null;
		this.m_DictOfRefine = new Dictionary<int, ObjectState>();
		// Keys run on across categories: with 6 attribute buttons and maxDescentRare 6, attributes
		// get 1 to 6 and the three rarities 7 to 9. Soul keys start at 10.
		int num = 1;
		for (int i = 0; i < this.m_AttributeObjects.Length; i++)
		{
			ObjectState objectState = new ObjectState(false, TypeOfRefine.ATTRIBUTE, i + 1, i);
			UIButton component = this.m_AttributeObjects[i].GetComponent<UIButton>();
			component.ButtonValue = num;
			UISprite component2 = this.m_AttributeObjects[i].GetComponent<UISprite>();
			GameObject gameObject = this.m_AttributeObjects[i].transform.FindChild("check").gameObject;
			objectState.SetButtonSprite(component, component2, gameObject);
			this.m_DictOfRefine.Add(num, objectState);
			num++;
		}
		int maxDescentRare = masterDataManager.Instance.maxDescentRare;
		// For example, maxDescentRare 6 yields rarities 4, 5 and 6.
		for (int j = 4; j <= maxDescentRare; j++)
		{
			this.RARITY_SELECTION.Add(j);
		}
		// Only the values 5, 6 and 7 select a prefab set. The matching set is shown and the other
		// two hidden.
		switch (maxDescentRare)
		{
		case 5:
			this.m_RarityObjects = this.m_RarityObjectsRare5;
			UIUtil.SetActive(this.m_RaritySetRare5, true);
			UIUtil.SetActive(this.m_RaritySetRare6, false);
			UIUtil.SetActive(this.m_RaritySetRare7, false);
			break;
		case 6:
			this.m_RarityObjects = this.m_RarityObjectsRare6;
			UIUtil.SetActive(this.m_RaritySetRare5, false);
			UIUtil.SetActive(this.m_RaritySetRare6, true);
			UIUtil.SetActive(this.m_RaritySetRare7, false);
			break;
		case 7:
			this.m_RarityObjects = this.m_RarityObjectsRare7;
			UIUtil.SetActive(this.m_RaritySetRare5, false);
			UIUtil.SetActive(this.m_RaritySetRare6, false);
			UIUtil.SetActive(this.m_RaritySetRare7, true);
			break;
		}
		// The count is limited by both the rarity list and the chosen array, so any extra buttons
		// get no entry.
		for (int k = 0; k < this.RARITY_SELECTION.Count && k < this.m_RarityObjects.Length; k++)
		{
			ObjectState objectState2 = new ObjectState(false, TypeOfRefine.RARITY, this.RARITY_SELECTION[k], k);
			UIButton component3 = this.m_RarityObjects[k].GetComponent<UIButton>();
			component3.ButtonValue = num;
			UISprite component4 = this.m_RarityObjects[k].GetComponent<UISprite>();
			GameObject gameObject2 = this.m_RarityObjects[k].transform.FindChild("check").gameObject;
			objectState2.SetButtonSprite(component3, component4, gameObject2);
			this.m_DictOfRefine.Add(num, objectState2);
			num++;
		}
		for (int l = 0; l < this.m_SoulObjects.Length; l++)
		{
			ObjectState objectState3 = new ObjectState(false, TypeOfRefine.SOUL, l + 1, l);
			UIButton component5 = this.m_SoulObjects[l].GetComponent<UIButton>();
			component5.ButtonValue = num;
			UISprite component6 = this.m_SoulObjects[l].GetComponent<UISprite>();
			GameObject gameObject3 = this.m_SoulObjects[l].transform.FindChild("check").gameObject;
			objectState3.SetButtonSprite(component5, component6, gameObject3);
			// Turning soul toggles on here has no lasting effect, because AllRelease below
			// switches every toggle off before any cache is applied.
			objectState3.SetONOFF(true);
			this.m_DictOfRefine.Add(num, objectState3);
			num++;
		}
		// Fixed indices 0 to 2 mean the soul array needs at least three entries. With a threshold
		// of 10, the second label is formatted with 10 and the third with 11.
		this.m_SoulObjects[0].transform.FindChild("Label").GetComponent<UILabel>().text = UIManager.LocalizeKey(this.SOUL_SELECTION[0]);
		this.m_SoulObjects[1].transform.FindChild("Label").GetComponent<UILabel>().text = UIUtil.Format(UIManager.LocalizeKey(this.SOUL_SELECTION[1]), masterDataManager.Instance.eventFilterSoulThreshold);
		this.m_SoulObjects[2].transform.FindChild("Label").GetComponent<UILabel>().text = UIUtil.Format(UIManager.LocalizeKey(this.SOUL_SELECTION[2]), masterDataManager.Instance.eventFilterSoulThreshold + 1);
		for (int m = 0; m < this.m_EtcObjects.Length; m++)
		{
			ObjectState objectState4 = new ObjectState(false, TypeOfRefine.ETC, m + 1, m);
			// The misc label key is indexed by position, so at most three misc objects have a key.
			this.m_EtcObjects[m].transform.FindChild("Label").GetComponent<UILabel>().text = UIManager.LocalizeKey(this.ETC_SELECTION[m]);
			UIButton component7 = this.m_EtcObjects[m].GetComponent<UIButton>();
			component7.ButtonValue = num;
			UISprite component8 = this.m_EtcObjects[m].GetComponent<UISprite>();
			GameObject gameObject4 = this.m_EtcObjects[m].transform.FindChild("check").gameObject;
			objectState4.SetButtonSprite(component7, component8, gameObject4);
			objectState4.SetONOFF(true);
			this.m_DictOfRefine.Add(num, objectState4);
			num++;
		}
		// Sets every toggle to off, so the popup opens with nothing selected unless the cache
		// below restores a saved state.
		this.AllRelease();
		this.m_wrapNormal.SetActive(true);
		this.m_wrapRebirth.SetActive(false);
		this.m_rebirthCloseButton.SetActive(true);
		this.m_allEnableButtonLabel.text = UIManager.LocalizeKey("VIEW_SETTING_ALL_SELECT");
		this.m_allDisableButtonLabel.text = UIManager.LocalizeKey("VIEW_SETTING_ALL_DELETE");
		this.m_submitButtonLabel.text = UIManager.LocalizeKey("BUTTON_DECIDE");
		this.m_forceOpenRebirthDescText.text = UIManager.LocalizeKey("NO_REBIRTHABLE_MONSTER");
		if (this.m_titleLabel != null)
		{
			this.m_titleLabel.text = UIManager.LocalizeKey("POPUP_FORCE_OPEN_VIEW_SETTINGS_TITLE");
		}
		if (this.m_normalTabLabel != null)
		{
			this.m_normalTabLabel.text = UIManager.LocalizeKey("POPUP_FORCE_OPEN_VIEW_SETTINGS_TAB01");
		}
		if (this.m_rebirthTabLabel != null)
		{
			this.m_rebirthTabLabel.text = UIManager.LocalizeKey("POPUP_FORCE_OPEN_VIEW_SETTINGS_TAB02");
		}
		if (this.m_rebirthDescriptionLabel != null)
		{
			this.m_rebirthDescriptionLabel.text = UIManager.LocalizeKey("POPUP_FORCE_OPEN_VIEW_SETTINGS_MESSAGE01");
		}
		this.m_RebirthGetMonsterIdList.Clear();
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		// Only world-map events within their open time count, and only rebirth bases the user owns
		// are recorded.
		foreach (KeyValuePair<int, WorldEventInfo> item in worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD))
		{
			if (item.Value.IsOpenTime())
			{
				List<MonsterRebirthRelationTable.MonsterRebirthRelationData> rebirthData = item.Value.RebirthData;
				foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData item2 in rebirthData)
				{
					userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(item2.BaseMonsterCategoryId);
					if (monsterByCategory != null)
					{
						this.m_RebirthGetMonsterIdList.Add(monsterByCategory.MonsterId);
					}
				}
			}
		}
		// Cached keys are button numbers, so they restore the right toggles only while the button
		// layout yields the same numbering.
		if (data != null && Singleton<MonsterManager>.Instance.ForceOpenViewSettingCache != null)
		{
			this.LoadSettingFromCache(Singleton<MonsterManager>.Instance.ForceOpenViewSettingCache);
		}
		// When the evolve switch is disabled, the rebirth tab's label and pickup balloon are
		// hidden and its collider is turned off so it cannot be tapped.
		if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableEVOLVE])
		{
			this.m_rebirthTabLabel.gameObject.SetActive(false);
			GameObject gameObject5 = this.m_tabRebirth.transform.parent.transform.parent.transform.FindChild("Balloon_Pickup_01").gameObject;
			if (gameObject5 != null)
			{
				gameObject5.SetActive(false);
			}
			this.m_tabRebirth.collider.enabled = false;
		}
	}

	/// <summary>
	/// Cache keys with no matching toggle are skipped. Matching toggles take the cached on/off
	/// value through SetONOFF, which also updates visuals.
	/// </summary>
	private void LoadSettingFromCache(Dictionary<int, bool> _cacheData)
	{
		Debug.Log("LoadSettingFromCache called!");
		if (_cacheData == null)
		{
			return;
		}
		foreach (int key in _cacheData.Keys)
		{
			if (this.m_DictOfRefine != null && this.m_DictOfRefine.ContainsKey(key))
			{
				this.m_DictOfRefine[key].SetONOFF(_cacheData[key]);
			}
		}
	}

	/// <summary>
	/// Flips the toggle whose key equals the button number. Unknown keys change nothing.
	/// </summary>
	public void OnClickObject(int _keyValue)
	{
		if (!this.m_IsClicking)
		{
			this.m_IsClicking = true;
			if (this.m_DictOfRefine.ContainsKey(_keyValue))
			{
				bool isSelected = this.m_DictOfRefine[_keyValue].IsSelected;
				this.m_DictOfRefine[_keyValue].SetONOFF(!isSelected);
			}
			this.m_IsClicking = false;
		}
	}

	public void AllSelect()
	{
		if (!this.m_IsClicking)
		{
			this.m_IsClicking = true;
			this._allSelection(true);
			this.m_IsClicking = false;
		}
	}

	public void AllRelease()
	{
		if (!this.m_IsClicking)
		{
			this.m_IsClicking = true;
			this._allSelection(false);
			this.m_IsClicking = false;
		}
	}

	/// <summary>
	/// Sets every toggle in the dictionary, across all four categories, to the same state.
	/// </summary>
	private void _allSelection(bool _isAllSelect)
	{
		foreach (int key in this.m_DictOfRefine.Keys)
		{
			this.m_DictOfRefine[key].SetONOFF(_isAllSelect);
		}
	}

	/// <summary>
	/// Calls the base Hide directly, so the overriding Hide here, with its second DoRefine and
	/// HideForceWin flag, is not run on this path.
	/// </summary>
	public void OnTapRefine()
	{
		this.DoRefine();
		base.Hide();
	}

	/// <summary>
	/// With isClose set, the tab is forced to NORMAL, so closing always applies the normal-tab
	/// filter even while the rebirth tab is showing.
	/// </summary>
	private void DoRefine(bool isClose = false)
	{
		if (this.m_IsClicking)
		{
			return;
		}
		this.m_IsClicking = true;
		if (isClose)
		{
			this.m_currentTab = TAB_INFO.NORMAL;
		}
		switch (this.m_currentTab)
		{
		case TAB_INFO.NORMAL:
		{
			List<int> list = new List<int>();
			List<int> list2 = new List<int>();
			List<int> list3 = new List<int>();
			List<int> list4 = new List<int>();
			Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
			{
				// Records every toggle for the cache but collects only selected ones. For example,
				// selecting attributes 1 and 3 plus rarity 5 gives lists [1,3] and [5], with the
				// soul and misc lists empty.
				foreach (int key in this.m_DictOfRefine.Keys)
				{
					dictionary.Add(key, this.m_DictOfRefine[key].IsSelected);
					if (!this.m_DictOfRefine[key].IsSelected)
					{
						continue;
					}
					switch (this.m_DictOfRefine[key].ObjectType)
					{
					case TypeOfRefine.ATTRIBUTE:
						list.Add(this.m_DictOfRefine[key].Value);
						break;
					case TypeOfRefine.RARITY:
						list2.Add(this.m_DictOfRefine[key].Value);
						break;
					case TypeOfRefine.SOUL:
						list3.Add(this.m_DictOfRefine[key].Value);
						break;
					case TypeOfRefine.ETC:
						list4.Add(this.m_DictOfRefine[key].Value);
						break;
					}
				}
				MonsterManager.SetForceOpenRefine(list, list2, list3, list4);
				Singleton<MonsterManager>.Instance.ForceOpenViewSettingCache = dictionary;
				base.AddToReturnData("tabInfo", PopupEventList.FORCE_TAB_INFO.NORMAL);
				break;
			}
		}
		case TAB_INFO.REBIRTH:
			// With no rebirth icon selected, it returns without adding any return data and clears
			// the click guard.
			if (this.m_selectWidget == null)
			{
				this.m_IsClicking = false;
				return;
			}
			base.AddToReturnData("tabInfo", PopupEventList.FORCE_TAB_INFO.REBIRTH);
			base.AddToReturnData("categoryId", this.m_selectWidget.CategoryID);
			break;
		}
	}

	/// <summary>
	/// The tab object for the current tab is hidden and the other is shown, so only the inactive
	/// tab can be tapped.
	/// </summary>
	public void OnClickTabNormal()
	{
		this.m_currentTab = TAB_INFO.NORMAL;
		this.m_wrapNormal.SetActive(true);
		this.m_wrapRebirth.SetActive(false);
		this.m_tabNormal.gameObject.SetActive(false);
		this.m_tabRebirth.gameObject.SetActive(true);
	}

	public void OnClickTabRebirth()
	{
		this.m_currentTab = TAB_INFO.REBIRTH;
		this.m_wrapNormal.SetActive(false);
		this.m_wrapRebirth.SetActive(true);
		this.m_tabNormal.gameObject.SetActive(true);
		this.m_tabRebirth.gameObject.SetActive(false);
		// Later visits just swap the visible panels. The list built on the first visit is kept,
		// along with any selection.
		if (this.m_rebirthListInitialized)
		{
			return;
		}
		// The spinner stays up until _WaitToFillIcons closes it after the icons settle.
		UIManager.ShowOverlay("Spinner");
		this.m_rebirthListInitialized = true;
		this.m_scrollViewSystem.Clear();
		this.m_scrollViewSystem.Init();
		if (this.m_scrollViewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(this.m_scrollViewSystem.ScrollView.panel, 1);
			// Dragging or a change of visible objects clears the icon-pressed flag that the icons
			// read through IsIconPressed.
			this.m_scrollViewSystem.ScrollView.onDragStarted = delegate
			{
				this.ScrollviewDragCallback();
			};
			this.m_scrollViewSystem.ScrollView.OnObjectChanged = delegate
			{
				this.ScrollviewDragCallback();
			};
		}
		List<int> allRebirthCategoryIds = MasterDataAssets.GetAllRebirthCategoryIds();
		string text = UIManager.LocalizeKey("SYNERGY_HAVE_TEXT_1");
		string text2 = UIManager.LocalizeKey("SYNERGY_HAVE_TEXT_2");
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
		// Categories the user does not own are skipped. Each entry passes this popup to its icon,
		// along with the have/not-have texts and whether the monster is dropable now.
		for (int i = 0; i < allRebirthCategoryIds.Count; i++)
		{
			userMonsterData monsterByCategory = masterDataManager.Instance.userMonster.getMonsterByCategory(allRebirthCategoryIds[i]);
			if (monsterByCategory != null)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("iconType", WidgetMonsterIconForceOpen.IconType.MONSTER);
				dictionary.Add("categoryId", allRebirthCategoryIds[i]);
				dictionary.Add("PopupForceOpenViewSettings", this);
				dictionary.Add("haveText", text);
				dictionary.Add("notHaveText", text2);
				dictionary.Add("isDropable", this.m_RebirthGetMonsterIdList.Contains(monsterByCategory.MonsterId));
				if (monsterByCategory.RebirthState == UserMonster.REBIRTH_STATE.COMPLETE)
				{
					list2.Add(dictionary);
				}
				else
				{
					list.Add(dictionary);
				}
			}
		}
		// Monsters with a completed rebirth are appended after all others, so incomplete ones list
		// first.
		foreach (Dictionary<string, object> item in list2)
		{
			list.Add(item);
		}
		this.m_scrollViewSystem.SetData("WidgetMonsterIconForceOpen", list);
		// An empty list shows the "no rebirthable monster" text in place of icons.
		if (list.Count > 0)
		{
			this.m_forceOpenRebirthDescText.gameObject.SetActive(false);
		}
		else
		{
			this.m_forceOpenRebirthDescText.gameObject.SetActive(true);
			this.m_rebirthCloseButton.SetActive(true);
		}
		StartCoroutine(this._WaitToFillIcons());
	}

	/// <summary>
	/// Waits two frames, then until IsAnimationPlaying is false, then one more frame before
	/// removing the spinner.
	/// </summary>
	private IEnumerator _WaitToFillIcons()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		UIManager.CloseOverlay("Spinner");
	}

	/// <summary>
	/// Keeps at most one icon selected. Null returns false with no change. Tapping the current icon
	/// clears the selection and returns false. Another icon unchecks the previous one and returns
	/// true.
	/// </summary>
	public bool SetWidgetCheck(WidgetMonsterIconForceOpen widget)
	{
		if (widget == null)
		{
			return false;
		}
		if (this.m_selectWidget == widget)
		{
			this.m_selectWidget = null;
			return false;
		}
		if (this.m_selectWidget != null)
		{
			this.m_selectWidget.SetCheckIcon(false);
		}
		this.m_selectWidget = widget;
		return true;
	}

	public Vector3 GetScrollViewPanelPos()
	{
		return this.m_scrollViewSystem.ScrollView.transform.localPosition;
	}

	private void ScrollviewDragCallback()
	{
		this.m_isIconPressed = false;
	}

	public bool IsIconPressed()
	{
		return this.m_isIconPressed;
	}

	public void SetIconPressed(bool p)
	{
		this.m_isIconPressed = p;
	}

	/// <summary>
	/// Goes through the override below, so closing applies the normal filter and flags
	/// HideForceWin.
	/// </summary>
	public void Close()
	{
		this.Hide();
	}

	public override void Hide()
	{
		// Runs before the base Hide so that the filter and return data are set before the window
		// closes.
		this.DoRefine(true);
		base.AddToReturnData("HideForceWin", true);
		base.Hide();
	}
}
