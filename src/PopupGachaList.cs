/*
 * Shows a popup listing the entries that a chosen gacha can give at a chosen rarity, split into
 * monster, weapon and other tabs. Initialize reads the gacha index and rarity from the window
 * data, sets the title and shows a spinner. It then either uses the entry list already held in
 * gachaMonsterList or requests it through APIAgent, which calls back CbSuccess or CbFaild by name.
 * CbSuccess picks which information buttons to show, records which categories exist and calls
 * TabChange, which toggles the tab objects and starts the LoadList coroutine. LoadList rebuilds
 * the filtered parameter list and hands it to a UIWrapContent that creates at most seven row
 * objects and refills them through UpdateSeriesListPart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupGachaList : UIWindow
{
	// ガチャTOP画面
	#region VARIABLES
	
	[SerializeField]
	private UILabel		m_titleLabel;				// タイトル
	
	[SerializeField]
	private UIPanel		m_scrollPanel;				// パネル
	
	[SerializeField]
	private UIWrapContent				m_wrapContent;	// リスト
	
	[SerializeField]
	private GameObject m_buttonSingle;		// 情報ボタン
	
	[SerializeField]
	private GameObject[] m_buttonDouble = new GameObject[2];		// お知らせ情報ボタン
	
	[SerializeField]
	private UILabel		m_noItemLabel;			// ドロップが無い場合の表示
	
	// タブ
	[SerializeField]
	private GameObject m_wrapTab;
	[SerializeField]	
	private GameObject m_monsterTabOn;
	[SerializeField]	
	private GameObject m_monsterTabOff;
	[SerializeField]	
	private GameObject m_weaponTabOn;
	[SerializeField]	
	private GameObject m_weaponTabOff;
	[SerializeField]	
	private GameObject m_etcTabOn;
	[SerializeField]	
	private GameObject m_etcTabOff;
	
	// 表示中のタブ
	[SerializeField]
	private TABSTATE m_tabState;
	/// <summary>
	/// Tab filter: MONSTER and WEAPON match that asset category, and ETC matches every other
	/// category.
	/// </summary>
	private enum TABSTATE {
		MONSTER,
		WEAPON,
		ETC
	}
	
	/// <summary>
	/// One dictionary per row under the current tab, holding the GachaMonster and the gacha index;
	/// LoadList rebuilds it and UpdateSeriesListPart reads it by row number.
	/// </summary>
	private List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();
	
	// 表示中のガチャ
	private int m_gachaIndex;
	// 表示中のレアリティ
	private int m_selectLevel = 1;
	// インフォメーションID
	private int m_infoId = -1;
	
	/// <summary>
	/// Set by CbSuccess; tab taps reload the list only after this is true, and LoadList exits while
	/// it is false.
	/// </summary>
	private bool m_hasData;
	/// <summary>
	/// Category flags set by CbSuccess from the entry list; the tab bar is shown only when at least
	/// two of them are true.
	/// </summary>
	private bool m_hasMonsters;
	private bool m_hasWeapons;
	private bool m_hasEtc;
	
	#endregion
	
	#region OVERRIDE_METHODS
	/// <summary>
	/// Lets CbSuccess pick a non-monster starting tab only on the first load after Initialize.
	/// </summary>
	private bool m_isInitialLoad = true;
	
	public override void Initialize(Dictionary<string, System.Object> data, System.Action<Dictionary<string, System.Object>> cb)
	{
		base.Initialize(data, cb);
		
		SetPanelDepthByParent(m_scrollPanel, 1);
		
		// Rarity defaults to 1; the gacha index falls back to the master data's default rare
		// gacha.
		m_selectLevel = UIUtil.GetData<int>(m_data, "selectLevel" , 1);
		m_gachaIndex = UIUtil.GetData<int>(m_data, "gachaIndex", masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Rare, true));
		m_isInitialLoad = true;
		
		UIUtil.SetActive(m_noItemLabel, false);
		// Both button sets start hidden until CbSuccess decides which one applies.
		if(m_buttonSingle != null)
		{
			m_buttonSingle.SetActive(false);
		}
		
		if(m_buttonDouble != null)
		{
			for(int i = 0; i < m_buttonDouble.Length; ++i) {
				m_buttonDouble[i].SetActive(false);
			}
		}
		
		// Uses the weapon-only title when the gacha has that setting; an unknown index leaves the
		// label as it was.
		if(masterDataManager.Instance.gachaData.gachaLists.ContainsKey(m_gachaIndex))
		{
			bool IsWeaponOnly = masterDataManager.Instance.gachaData.gachaLists[m_gachaIndex].IsSetting(
				GachaList.GachaSettings.IS_WEAPON_ONLY_GACHA);
			
			string titleKey = IsWeaponOnly ? "GACHALIST_TITLE_WEAPON_ONLY" : "GACHALIST_TITLE";

			UIUtil.SetText(m_titleLabel, UIManager.LocalizeKey(titleKey));
		}
		
		// Closed again at the end of LoadList, in CbSuccess when there is no list, in CbFaild or
		// in OnFinal.
		UIManager.ShowOverlay("Spinner", null, null);
		
		// 出現モンスターリストの取得(ガチャ詳細)
		if(masterDataManager.Instance.gachaData.gachaMonsterList.ContainsKey(m_selectLevel))
		{
			// A list is already held for this rarity, so no request is made.
			CbSuccess();
		}
		else
		{
			// Otherwise the rarity is sent as GachaCategory, the same key the list is looked up
			// by, and the callbacks are named as strings.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false);
			
			// 情報保管
			APIAccessParameter parameter = new APIAccessParameter();
			parameter.m_nGachaThemeId = m_gachaIndex;
			parameter.m_parameterDictionary = new Dictionary<string, object>();
			parameter.m_parameterDictionary.Add("GachaCategory", m_selectLevel);
			
			// API通信
			APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_MONSTER_LIST, this, "CbSuccess", "CbFaild", parameter, false);
		}
	}
	
	#endregion
	
	#region CALLBACK_METHODS
	
	public void OnTap_MonsterTab()
	{
		// Passing m_hasData means a tap before the data arrives only switches the tab objects.
		TabChange(TABSTATE.MONSTER, m_hasData);
	}
	public void OnTap_WeaponTab()
	{
		TabChange(TABSTATE.WEAPON, m_hasData);
	}
	public void OnTap_EtcTab()
	{
		TabChange(TABSTATE.ETC, m_hasData);
	}
	
	/// <summary>
	/// Counts the categories with entries: with monsters and weapons only the count is 2, so the
	/// bar shows with the chosen tab's On object; with one category the bar is hidden.
	/// </summary>
	private void TabChange(TABSTATE state, bool loadList = true)
	{
		int tabCount = 0;
		if (m_hasMonsters) tabCount ++;
		if (m_hasWeapons) tabCount++;
		if (m_hasEtc) tabCount++;
		
		if (tabCount >= 2) {
			UIUtil.SetActive(m_wrapTab,true);
			UIUtil.SetActive (m_monsterTabOn, state == TABSTATE.MONSTER);
			UIUtil.SetActive(m_monsterTabOff, !(state == TABSTATE.MONSTER));
			UIUtil.SetActive(m_weaponTabOn, state == TABSTATE.WEAPON);
			UIUtil.SetActive(m_weaponTabOff, !(state == TABSTATE.WEAPON));
			UIUtil.SetActive(m_etcTabOn, state == TABSTATE.ETC);
			UIUtil.SetActive(m_etcTabOff, !(state == TABSTATE.ETC));
		} else {
			UIUtil.SetActive(m_wrapTab,false);
		}
		
		m_tabState = state;
		
		if (loadList) {
			StartCoroutine(LoadList(state));
		}
	}
	
	/// <summary>
	/// Waits three frames after showing the spinner, then destroys the old rows; the extra frame
	/// after clearing lets Unity finish the deferred Destroy calls before new rows are made.
	/// </summary>
	private IEnumerator LoadList(TABSTATE state)
	{
		if (!m_hasData) yield break;
		
		UIManager.ShowOverlay("Spinner", null, null);
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		m_paramList.Clear();

		// リストの破棄
		foreach(Transform t in m_wrapContent.transform) {
			Destroy(t.gameObject);
		}
		m_wrapContent.ClearChildren();
		yield return new WaitForEndOfFrame();
		
		GachaData pGachaData = masterDataManager.Instance.gachaData;
		
		// 新規リストの作成
		List<GachaMonster> _gachaViewList;
		
		_gachaViewList = pGachaData.gachaMonsterList[m_selectLevel];
		
		//表示物の作成
		foreach(GachaMonster _gacha in _gachaViewList)
		{
			// 表示するタブ以外はスキップ
			if (m_tabState == TABSTATE.MONSTER && (_gacha.assetCategory != AssetData.CATEGORY.MONSTER)) {
				continue;
			} else if (m_tabState == TABSTATE.WEAPON && _gacha.assetCategory != AssetData.CATEGORY.WEAPON) {
				continue;
			} else if (m_tabState == TABSTATE.ETC && (_gacha.assetCategory==AssetData.CATEGORY.MONSTER || _gacha.assetCategory==AssetData.CATEGORY.WEAPON)) {
				continue;
			}
			
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add("GachaMonster", _gacha);
			param.Add("gachaIndex", m_gachaIndex);
			
			m_paramList.Add(param);
		}
		
		// オブジェクトの生成数
		int maxObjectCache = 7;

		// リストのセッティング
		for(int index = 0; (index < m_paramList.Count && index < maxObjectCache); index++)
		{
			// Creates one row per entry, up to seven; with 12 entries, rows sit at y 0, -itemSize
			// … -6·itemSize and the wrap content reuses them for the rest.
			GameObject newPart = UIManager.LoadCommonWidget("ListPartGachamonster", m_paramList[index], m_wrapContent.transform).gameObject;
			// 高さを正しい位置に配置
			float posY = m_wrapContent.itemSize * -index;
			
			//座標は強制移動にしておく
			newPart.transform.localPosition = new Vector3(newPart.transform.localPosition.x, posY, 0);
			UpdateSeriesListPart(newPart, index, index);
		}
		
		// The empty label shows when the current tab has no entries.
		UIUtil.SetActive(m_noItemLabel, m_paramList.Count <= 0);

		m_wrapContent.ResetFirstTime();
		m_wrapContent.onInitializeItem = UpdateSeriesListPart;
		
		//表示内容をパネルサイズに合わせて伸び縮み
		if (m_paramList.Count > 4)
		{
			// The scroll bar is forced on when there are more than four rows.
			m_wrapContent.forceShowScrollBar = true;
		}
		else
		{
			m_wrapContent.forceShowScrollBar = false;
		}
		
		// The wrap content counts indices downward, so 12 entries give a minIndex of -11, and
		// UpdateSeriesListPart flips the sign back.
		m_wrapContent.minIndex = -(m_paramList.Count - 1);
		m_wrapContent.InitialSetup();
		
		// Clears spring and momentum and moves to the origin so the new list starts at the top.
		UIScrollView scrollView = m_scrollPanel.GetComponent<UIScrollView>();
		if(scrollView != null)
		{
			scrollView.DisableSpring();				// バウンドを切る
			scrollView.currentMomentum = Vector3.zero;		// 操作の慣性を切る
			scrollView.MoveToPosition(new Vector3(0,0,0));		// 座標原点に移動
			scrollView.DisableSpring();				// バウンドを切る	
		}	
		
		UIManager.CloseOverlay("Spinner");
	}
	
	public void UpdateSeriesListPart(GameObject gobj, int index, int realIndex)
	{
		// A realIndex of -3 maps to row 3; an index outside the list leaves the row object
		// unchanged, and index is not read.
		realIndex = realIndex < 0 ? -realIndex : realIndex;
		
		if(realIndex >= 0 && realIndex < m_paramList.Count)
		{
			Dictionary<string,object> param1 = m_paramList[realIndex];
			WidgetGachaList widget = gobj.GetComponent<WidgetGachaList>();
			if(widget != null) {
				widget.UpdateData(param1, null);
			}
		}
	}
	public override void OnFinal()
	{
		// Closes the spinner in case the window ends while loading.
		UIManager.CloseOverlay("Spinner");
		
		base.OnFinal();
	}
	
	#endregion
	
	#region PRIVATE_METHODS
	
	/// <summary>
	/// API成功
	/// </summary>
	private void CbSuccess()
	{
		// Reached directly from Initialize or by name from APIAgent.
		m_hasData = true;
		
		// インフォメーション情報保管
		m_infoId = -1;
		// Prefers the event data's informationId when its Information is set and the id is
		// positive, then the list's HelpInfoId; it stays -1 if neither applies.
		int gachaId = m_gachaIndex;
		GachaData pGachaData = masterDataManager.Instance.gachaData;
		if(pGachaData != null)
		{
			GachaEventData pData = null;
			GachaList pList = null;
			if(pGachaData.gachaEventData.ContainsKey(gachaId))
			{
				pData = pGachaData.gachaEventData[gachaId];
			}
			if(pGachaData.gachaLists.ContainsKey(gachaId))
			{
				pList = pGachaData.gachaLists[gachaId];
			}
			if(pData != null && pData.Information != null && pData.informationId > 0)
			{
				m_infoId = pData.informationId;
			}
			else if(pList != null && pList.HelpInfoId > 0)
			{
				m_infoId = pList.HelpInfoId;
			}
		}
		
		// The double buttons appear only when the user's data has an index for that id; otherwise
		// the single button appears.
		if ((m_infoId > 0) && (masterDataManager.Instance.userEtcData.GetInformationIndex(m_infoId) > -1))
		{
			// お知らせ情報ボタンあり
			if(m_buttonDouble != null)
			{
				for(int i = 0; i < m_buttonDouble.Length; ++i) {
					m_buttonDouble[i].SetActive(true);
				}
			}
		}
		else if(m_buttonSingle != null)
		{
			// 通常ボタンあり
			m_buttonSingle.SetActive(true);
		}
		
		// 表示物の作成
		if (masterDataManager.Instance.gachaData.gachaMonsterList.ContainsKey(m_selectLevel))
		{
			// Sets one flag per category found in the rarity's list.
			List<GachaMonster> _gachaViewList = masterDataManager.Instance.gachaData.gachaMonsterList[m_selectLevel];
			foreach(GachaMonster _gacha in _gachaViewList) {
				switch (_gacha.assetCategory) {
				case AssetData.CATEGORY.MONSTER:
					m_hasMonsters = true;
					break;
				case AssetData.CATEGORY.WEAPON:
					m_hasWeapons = true;
					break;
				default:
					m_hasEtc = true;
					break;
				}
			}
			
			// 初回読み込みはモンスターがなければ他のタブに切り替える
			if (m_isInitialLoad && !m_hasMonsters) {
				// On the first load with no monsters, weapons are tried and then other entries;
				// with no entries at all the tab is left unchanged.
				if (m_hasWeapons) {
					m_tabState = TABSTATE.WEAPON;
				} else if (m_hasEtc) {
					m_tabState = TABSTATE.ETC;
				}
			}

			// Later successes keep the tab the user chose.
			m_isInitialLoad = false;

			TabChange(m_tabState);
		}
		else
		{
			// No list exists for this rarity, so only the spinner is closed and no rows are built.
			UIManager.CloseOverlay("Spinner");
		}
	}
	
	/// <summary>
	/// API失敗
	/// </summary>
	private void CbFaild()
	{
		// On request failure the spinner closes and the window hides.
		UIManager.CloseOverlay("Spinner");
		Hide();
	}

	#endregion
	
	#region PRIVATE_METHODS

	/// <summary>
	/// Opens the news popup for the stored information id when the user's data has an index for it,
	/// and sets loginBonus to 0.
	/// </summary>
	public void OpenWindow()
	{
		// お知らせ
		if(m_infoId > 0)
		{
			int idx = masterDataManager.Instance.userEtcData.GetInformationIndex(m_infoId);
			if(idx > -1)
			{
				var parameter = new Dictionary<string,object>() {
					{"index", idx},
					{"noDelay", true},
					{"fromGacha", true}
				};
				UIManager.ShowModal("PopupNewsInfo", parameter);
				masterDataManager.Instance.loginBonus = 0;
			}
		}
	}
	#endregion
	
}
