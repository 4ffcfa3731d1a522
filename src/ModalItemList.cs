/*
 * Drives a tabbed item window with six lists, each backed by a drum-roll view that is built lazily
 * the first time its tab opens. Initialize clears every view's isSetup flag, shows a spinner and
 * starts Ie__WaitToFillIcons. That coroutine waits for the open animation and then calls the
 * On*List handler for the stored tab. Each handler calls Reset to hide all lists and tab buttons,
 * shows its own, and then either runs its setup coroutine or only refreshes the empty-list caution
 * panel. Tapping or pressing an icon opens a detail popup, and isLock blocks further icon input
 * until that popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModalItemList : UIWindow
{
	[SerializeField]
	private List<UIPanel> panel = null;
	[SerializeField]
	private UIPanel cautionPanel = null;

	[SerializeField]
	private GameObject btnChunk = null;
	[SerializeField]
	private GameObject btnSoulSeeds = null;
	[SerializeField]
	private GameObject btnEvolve = null;
	[SerializeField]
	private GameObject btnStuff = null;
	[SerializeField]
	private GameObject btnMaterial = null;
	[SerializeField]
	private GameObject btnMaterialStones = null;
	[SerializeField]
	private GameObject btnRebirthItem = null;
	[SerializeField]
	private GameObject evolveBtnGroup = null;
	/// <summary>
	/// Tab opened when the window fills its icons; each On*List handler overwrites it, so a later
	/// Initialize on the same instance reopens the last tab chosen.
	/// </summary>
	[SerializeField]
	private Tab tab = Tab.Material;

	[SerializeField]
	private GameObject materialList = null;
	[SerializeField]
	private GameObject chunkList = null;
	[SerializeField]
	private GameObject seedList = null;
	[SerializeField]
	private GameObject stoneList = null;
	[SerializeField]
	private GameObject rebirthItemList = null;
	[SerializeField]
	private GameObject stuffList = null;

	[SerializeField]
	private DrumRollViewMaterialList DRVMaterial = null;
	[SerializeField]
	private DrumRollViewChunkList DRVChunk = null;
	[SerializeField]
	private DrumRollViewSeedList DRVSeed = null;
	[SerializeField]
	private DrumRollViewStoneList DRVStone = null;
	[SerializeField]
	private DrumRollViewRebirthItemList DRVRebirthItem = null;
	[SerializeField]
	private DrumRollViewStuffList DRVStuff = null;

	/// <summary>
	/// Shown only by the three evolve-group handlers (stone, material, rebirth item); Reset hides
	/// it again.
	/// </summary>
	[SerializeField]
	private GameObject m_Inlay = null;

	public enum Tab
	{
		Material,
		Chunk,
		Seed,
		Stone,
		RebirthItem,
		Stuff
	}

	/// <summary>
	/// Last evolve-group tab opened (Stone, Material or RebirthItem), which OnEvolveTabGroup
	/// returns to; the chunk, seed and stuff handlers leave it unchanged, and it starts at Stone.
	/// </summary>
	private Tab subTab = Tab.Stone;
	/// <summary>
	/// True while a detail popup opened from an icon is up; both icon handlers ignore input while
	/// it is set, and the popup's close callback clears it through UnLock.
	/// </summary>
	public bool isLock { get; private set; }

	/// <summary>
	/// Assigns the same logic to both static icon handlers on MonsterManager, replacing whatever
	/// was there, so a touch and a press open the same popup. Icons with monsterMaterialId 0 or
	/// less are ignored, and an unknown material id returns before isLock is set, so no lock is
	/// left behind.
	/// </summary>
	private void Awake()
	{
		MonsterManager.monsterIconOnTouch = (uimd) => {
			if (uimd.monsterMaterialId > 0 && !isLock) {
				var materialData = masterDataManager.Instance.getMaterialMonsterMasterData(uimd.monsterMaterialId);

				if (materialData == null) return;
				int monsterId = materialData.MonsterId;
				isLock = true;
				
				var data = new Dictionary<string, object>();

				// An evolvable monster is opened by the user's own monster id; any other material
				// is opened by its raw material id.
				if (MonsterManager.IsMonsterCanEvolve(monsterId))
				{
					var monsterData = MonsterManager.GetMonsterDataByMonsterID(monsterId);
					data.Add("userMonsterId", monsterData.data.UserMonsterId);

					var modal = (ModalEvolveInfo)UIManager.ShowModal("PopupEvolveInfo", data, (data2) => {
						UnLock();
					});
					modal.Parent = this;
				}
				else
				{
					data.Add("materialId", uimd.monsterMaterialId);

					var modal = (ModalEvolveInfo)UIManager.ShowModal("PopupEvolveInfo", data, (data2) => {
						UnLock();
					});
					modal.Parent = this;
				}
			}
		};

		MonsterManager.monsterIconOnPress = (uimd) => {
			if (uimd.monsterMaterialId > 0 && !isLock) {
				var materialData = masterDataManager.Instance.getMaterialMonsterMasterData(uimd.monsterMaterialId);

				if (materialData == null) return;
				int monsterId = materialData.MonsterId;
				isLock = true;

				var data = new Dictionary<string, object>();

				if (MonsterManager.IsMonsterCanEvolve(monsterId))
				{
					var monsterData = MonsterManager.GetMonsterDataByMonsterID(monsterId);
					data.Add("userMonsterId", monsterData.data.UserMonsterId);

					var modal = (ModalEvolveInfo)UIManager.ShowModal("PopupEvolveInfo", data, (data2) => {
						UnLock();
					});
					modal.Parent = this;
				}
				else
				{
					data.Add("materialId", uimd.monsterMaterialId);

					var modal = (ModalEvolveInfo)UIManager.ShowModal("PopupEvolveInfo", data, (data2) => {
						UnLock();
					});
					modal.Parent = this;
				}
			}
		};
	}

	/// <summary>
	/// Closing the spinner here covers a hide that happens before a pending setup coroutine has
	/// closed it.
	/// </summary>
	public override void Hide()
	{
		UIManager.CloseOverlay("Spinner");
		base.Hide();
	}

	/// <summary>
	/// Clearing every isSetup flag forces each list to rebuild the first time its tab is opened
	/// after this call. The first tab opened therefore always goes through its setup coroutine,
	/// which closes the spinner when it finishes.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		foreach( UIPanel p in panel){
			SetPanelDepthByParent(p, 1);
		}
		SetPanelDepthByParent(cautionPanel, 2);
		isLock = false;
		DRVMaterial.isSetup = false;
		DRVChunk.isSetup = false;
		DRVSeed.isSetup = false;
		DRVStone.isSetup = false;
		DRVRebirthItem.isSetup = false;
		DRVStuff.isSetup = false;
		UIManager.ShowOverlay("Spinner");
		StartCoroutine(Ie__WaitToFillIcons());
	}

	public void Lock()
	{
		isLock = true;
	}

	public void UnLock()
	{
		isLock = false;
	}

	/// <summary>
	/// Puts every tab button, list and the inlay back to the unselected state and hides the caution
	/// panel. Each On*List handler calls this first and then turns on only its own pieces, so any
	/// new tab must also be reset here.
	/// </summary>
	private void Reset()
	{
		btnChunk.SetActive(false);
		btnSoulSeeds.SetActive(false);
		btnEvolve.SetActive(false);
		btnStuff.SetActive(false);
		UIUtil.SetActive(evolveBtnGroup, false);

		btnMaterial.SetActive(true);
		btnMaterialStones.SetActive(true);
		btnRebirthItem.SetActive(true);

		materialList.SetActive(false);
		chunkList.SetActive(false);
		seedList.SetActive(false);
		stoneList.SetActive(false);
		rebirthItemList.SetActive(false);
		stuffList.SetActive(false);
		UIUtil.SetActive( m_Inlay, false );

		EnableCautionText(false);
	}
	/// <summary>
	/// Waits two frames and then until the open animation ends, so the first list is built after
	/// the window has settled. It then dispatches on tab, which still holds its serialized default
	/// on first open.
	/// </summary>
	private IEnumerator Ie__WaitToFillIcons()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		if (tab == Tab.Material)
			OnMaterialList();
		else if (tab == Tab.Chunk)
			OnChunkList();
		else if (tab == Tab.Seed)
			OnSeedList();
		else if (tab == Tab.Stone)
			OnStoneList();
		else if (tab == Tab.RebirthItem)
			OnRebirthItemList();
		else if (tab == Tab.Stuff)
			OnStuffList();
		yield break;
	}
	public void OnTapExchangeBtn()
	{
		UIManager.HideAllModals();
		UIManager.ShowModal( "ModalPrizeExchangeList", null);
	}
	/// <summary>
	/// Pattern shared by all six handlers: record the tab, Reset, and show this tab's button and
	/// list. On first use the view is built behind a spinner by a setup coroutine; once built, only
	/// the caution panel is refreshed, and it is shown when the view reports zero or fewer items.
	/// </summary>
	public void OnChunkList()
	{
		tab = Tab.Chunk;
		Reset();
		UIUtil.SetActive(btnChunk, true);
		UIUtil.SetActive(chunkList, true);

		if (!DRVChunk.isSetup)
		{
			UIManager.ShowOverlay("Spinner");
			StartCoroutine(Ie__WaitToChunkSetup());
		}
		else
		{
			EnableCautionText(DRVChunk.GetMaxDataCount() <= 0);
		}

	}
	/// <summary>
	/// Two end-of-frame waits let the just-activated list lay out before Setup fills it; the
	/// caution check comes after Setup so the item count is read from the freshly built view.
	/// </summary>
	private IEnumerator Ie__WaitToChunkSetup()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		DRVChunk.Setup();
		EnableCautionText(DRVChunk.GetMaxDataCount() <= 0);

		UIManager.CloseOverlay("Spinner");
		yield break;
	}
	public void OnSeedList()
	{
		tab = Tab.Seed;
		Reset();
		UIUtil.SetActive(btnSoulSeeds, true);
		UIUtil.SetActive(seedList, true);

		if (!DRVSeed.isSetup)
		{
			UIManager.ShowOverlay("Spinner");
			StartCoroutine(Ie__WaitToSeedSetup());
		}
		else
		{
			EnableCautionText(DRVSeed.GetMaxDataCount() <= 0);
		}
	}
	private IEnumerator Ie__WaitToSeedSetup()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		DRVSeed.Setup();
		EnableCautionText(DRVSeed.GetMaxDataCount() <= 0);

		UIManager.CloseOverlay("Spinner");
		yield break;
	}
	/// <summary>
	/// Reopens whichever evolve-group tab was viewed last; while subTab still holds its Stone
	/// default, this opens the stone list.
	/// </summary>
	public void OnEvolveTabGroup()
	{
		if (subTab == Tab.Stone)
			OnStoneList();
		else if (subTab == Tab.Material)
			OnMaterialList();
		else if (subTab == Tab.RebirthItem)
			OnRebirthItemList();
	}
	/// <summary>
	/// The evolve-group handlers also set subTab, show the group buttons and the inlay, and hide
	/// this sub-tab's own button, which Reset had just turned back on.
	/// </summary>
	public void OnStoneList()
	{
		tab = Tab.Stone;
		subTab = Tab.Stone;
		Reset();
		UIUtil.SetActive(btnEvolve, true);
		UIUtil.SetActive(evolveBtnGroup, true);

		btnMaterialStones.SetActive(false);
		stoneList.SetActive(true);
		UIUtil.SetActive( m_Inlay, true );
		if (!DRVStone.isSetup)
		{
			UIManager.ShowOverlay("Spinner");
			StartCoroutine(Ie__WaitToStoneSetup());
		}
		else
		{
			EnableCautionText(DRVStone.GetMaxDataCount() <= 0);
		}
	}
	private IEnumerator Ie__WaitToStoneSetup()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		DRVStone.Setup();
		EnableCautionText(DRVStone.GetMaxDataCount() <= 0);
		
		UIManager.CloseOverlay("Spinner");
		yield break;
	}
	public void OnMaterialList()
	{
		tab = Tab.Material;
		subTab = Tab.Material;
		Reset();
		UIUtil.SetActive(btnEvolve, true);
		UIUtil.SetActive(evolveBtnGroup, true);

		btnMaterial.SetActive(false);
		materialList.SetActive(true);
		UIUtil.SetActive( m_Inlay, true );

		if (!DRVMaterial.isSetup)
		{
			UIManager.ShowOverlay("Spinner");
			StartCoroutine(Ie__WaitToMaterialSetup());
		}
		else
		{
			EnableCautionText(DRVMaterial.GetMaxDataCount() <= 0);
		}
	}
	private IEnumerator Ie__WaitToMaterialSetup()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		DRVMaterial.Setup();
		EnableCautionText(DRVMaterial.GetMaxDataCount() <= 0);

		UIManager.CloseOverlay("Spinner");
		yield break;
	}
	
	public void OnRebirthItemList()
	{
		tab = Tab.RebirthItem;
		subTab = Tab.RebirthItem;
		Reset();
		UIUtil.SetActive(btnEvolve, true);
		UIUtil.SetActive(evolveBtnGroup, true);

		btnRebirthItem.SetActive(false);
		rebirthItemList.SetActive(true);
		UIUtil.SetActive( m_Inlay, true );

		if (!DRVRebirthItem.isSetup)
		{
			UIManager.ShowOverlay("Spinner");
			StartCoroutine(Ie__WaitToRebirthItemSetup());
		}
		else
		{
			EnableCautionText(DRVRebirthItem.GetMaxDataCount() <= 0);
		}
	}
	private IEnumerator Ie__WaitToRebirthItemSetup()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		DRVRebirthItem.Setup();
		EnableCautionText(DRVRebirthItem.GetMaxDataCount() <= 0);

		UIManager.CloseOverlay("Spinner");
		yield break;
	}
	
	public void OnStuffList()
	{
		tab = Tab.Stuff;
		Reset();
		UIUtil.SetActive(btnStuff, true);
		UIUtil.SetActive(stuffList, true);

		if (!DRVStuff.isSetup)
		{
			UIManager.ShowOverlay("Spinner");
			StartCoroutine(Ie__WaitToStuffSetup());
		}
		else
		{
			EnableCautionText(DRVStuff.GetMaxDataCount() <= 0);
		}
	}
	private IEnumerator Ie__WaitToStuffSetup()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		DRVStuff.Setup();
		EnableCautionText(DRVStuff.GetMaxDataCount() <= 0);

		UIManager.CloseOverlay("Spinner");

		yield break;
	}
	/// <summary>
	/// Toggles the panel holding the empty-list notice; callers pass true when the current view has
	/// no items.
	/// </summary>
	public void EnableCautionText(bool isEnable)
	{
		UIUtil.SetActive(cautionPanel, isEnable);
	}
}
