/*
 * Icon cell that shows a seed, a berry or a plain item, chosen from its data dictionary. Seed keys
 * come first, berry keys are read only when there is no seed data or seed master, and the "ItemId"
 * count is the fallback. Each master entry is either passed in directly or looked up by the user
 * data's ID. ShowUI compares new values with the copies cached in fields and rebuilds labels or
 * images only when they differ. A click opens "PopupItemListDetail", but Initialize disables the
 * collider, so taps need setTouchEnabled(true).
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 『封印の石碑』 吸収済みシード表示アイコン.
/// </summary>
public class SeedIcon : DRVColumn {

	/// <summary>
	/// Records which image path ShowUI used last; a change of type forces the images to rebuild.
	/// </summary>
	private enum IconType {
		Non = 0,
		Seed = 1,
		Berry = 2,
	}

	/// <summary> 所持数. </summary>
	private UILabel m_lblCount;

	/// <summary> 必要Seed数. </summary>
	private UILabel m_requiredSeeds;

	/// <summary> 魂追加数. </summary>
	private UILabel m_soulAddNum;

	/// <summary> Sprite画像. </summary>
	private UISprite m_sprite;

	/// <summary> Texture画像. </summary>
	private UITexture m_texture;

	/// <summary> 属性画像. </summary>
	private UISprite m_attribute;

	/// <summary> 所持数. </summary>
	private int count = -1;
	
	/// <summary> 属性ID. </summary>
	private int attribute = -1;

	/// <summary> レア度ID. </summary>
	private int rank = -1;

	/// <summary> タイプID. </summary>
	private UITexture m_tribe;

	/// <summary> 種族ID. </summary>
	private int tribe = -1;

	/// <summary> 魂Num. </summary>
	private int soulAddNum = -1;

	/// <summary> アイテムID. </summary>
	private int itemId = -1;

	/// <summary> アイコン種別. </summary>
	private IconType m_iconType = IconType.Non;

	/// <summary>
	/// Seed user data; when present it supplies the count and the detail popup payload.
	/// </summary>
	private userSeedData m_seedData = null;
	public userSeedData SeedData { get {
		return m_seedData;
	}}

	/// <summary> シードテーブル. </summary>
	private MonsterSoulPieceTable.MonsterSoulPieceData m_seedMaster = null;
	public MonsterSoulPieceTable.MonsterSoulPieceData SeedMasterData { get { return m_seedMaster; } }

	/// <summary> サンプル表示ベリー. </summary>
	private userBerryData m_uBerryData = null;
	public userBerryData uBerryData { get {
		return m_uBerryData;
	}}

	/// <summary> ベリーテーブル. </summary>
	private MonsterSoulBerryTable.MonsterSoulBerryData m_berryMaster = null;
	public MonsterSoulBerryTable.MonsterSoulBerryData BerryMasterData { get { return m_berryMaster; } }

	/// <summary>
	/// Asks the user data store on every access rather than caching, so the count can change
	/// between calls.
	/// </summary>
	private int ItemCount {
		get {
			return masterDataManager.Instance.userDataInfo.GetItemCount(ItemId);
		}
	}

	/// <summary>
	/// Read from the cell data under "ItemId", with 0 passed as the fallback argument.
	/// </summary>
	private int ItemId {
		get {
			return GetData("ItemId", 0);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// 各表示Component取得
		this.m_lblCount = transform.FindChild("wrap/Badge/Num").GetComponent<UILabel>();
		// Each path must exist under this transform, otherwise GetComponent is called on null.
		this.m_requiredSeeds = transform.FindChild("wrap/Required_count").GetComponent<UILabel>();
		this.m_sprite = transform.FindChild("wrap/SeedTexture").GetComponent<UISprite>();
		this.m_texture = transform.FindChild("wrap/ItemTexture").GetComponent<UITexture>();
		this.m_attribute = transform.FindChild("wrap/ElementTexture").GetComponent<UISprite>();
		this.m_tribe = transform.FindChild("wrap/TribeTexture").GetComponent<UITexture>();
		this.m_soulAddNum = transform.FindChild("wrap/SoulAddNum").GetComponent<UILabel>();
	}

	/// <summary>
	/// Aライブラリからのデータ引数
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Unlike OnUpdateData, the seed fields are not cleared first: without a "SeedData" key,
		// values from an earlier call stay in place.
		if(m_data.ContainsKey("SeedData")) {
			m_seedData = m_data["SeedData"] as userSeedData;
			m_seedMaster = null;
		}

		if(m_data.ContainsKey("SeedMaster")) {
			m_seedMaster = m_data["SeedMaster"] as MonsterSoulPieceTable.MonsterSoulPieceData;
		}

		// A master passed under "SeedMaster" takes precedence; otherwise the master is looked up
		// from the seed ID.
		if(m_seedMaster == null) {
			if(m_seedData != null) {
				m_seedMaster = MasterDataAssets.GetMonsterSeed(m_seedData.SeedID);
			}
		}

		// The berry fields are always reset here, then filled only when no seed is present, so a
		// seed and a berry are never shown together.
		m_berryMaster = null;
		m_uBerryData = null;

		if(m_seedMaster == null && m_seedData == null) {
			//シードが存在しない場合はベリーを参照する
			if(m_data.ContainsKey("userBerryData")) {
				m_uBerryData = m_data["userBerryData"] as userBerryData;
			}
			if(m_data.ContainsKey("berryData")) {
				m_berryMaster = m_data["berryData"] as MonsterSoulBerryTable.MonsterSoulBerryData;
			}

			if(m_berryMaster == null) {
				if(m_uBerryData != null) {
					m_berryMaster = MasterDataAssets.GetMonsterBerry(m_uBerryData.BerryID);
				}
			}
		}

		// 必要数情報の表示.
		m_requiredSeeds.enabled = false;

		// 詳細表示処理追加.
		if(m_seedMaster != null || m_berryMaster != null || ItemCount > 0) {
			// The click handler is attached only when there is something to show in detail, and
			// the EventDelegate calls OnIconRelease by name.
			UIEventTrigger evt = this.gameObject.AddComponent<UIEventTrigger>();
			EventDelegate evdel = new EventDelegate();
			evdel.Set(this, "OnIconRelease");
			evt.onClick.Add(evdel);
		}

		ShowUI();

		// Runs after ShowUI, so the cell starts out unclickable even when a handler was attached.
		setTouchEnabled(false);
	}

	public void setTouchEnabled (bool value) {
		transform.GetComponent<Collider>().enabled = value ;
	}

	/// <summary>
	/// Ons the update data.
	/// </summary>
	/// <param name="data">Data.</param>
	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);

		// Clearing all four fields first stops stale seed data from hiding berry data in the new
		// dictionary.
		m_seedData = null;
		m_seedMaster = null;
		m_uBerryData = null;
		m_berryMaster = null;

		if(m_data.ContainsKey("SeedData")) {
			m_seedData = m_data["SeedData"] as userSeedData;
		}

		if(m_data.ContainsKey("SeedMaster")) {
			m_seedMaster = m_data["SeedMaster"] as MonsterSoulPieceTable.MonsterSoulPieceData;
		}

		if(m_seedMaster == null) {
			if(m_seedData != null) {
				m_seedMaster = MasterDataAssets.GetMonsterSeed(m_seedData.SeedID);
			}
		}

		if(m_seedMaster == null && m_seedData == null) {
			//シードが存在しない場合はベリーを参照する
			if(m_data.ContainsKey("userBerryData")) {
				m_uBerryData = m_data["userBerryData"] as userBerryData;
			}
			m_berryMaster = null;
			if(m_data.ContainsKey("berryData")) {
				m_berryMaster = m_data["berryData"] as MonsterSoulBerryTable.MonsterSoulBerryData;
			}

			if(m_berryMaster == null) {
				if(m_uBerryData != null) {
					m_berryMaster = MasterDataAssets.GetMonsterBerry(m_uBerryData.BerryID);
				}
			}
		}

		ShowUI();
	}

	/// <summary>
	/// Ons the icon press.
	/// </summary>
	public void OnIconPress()
	{
	}

	/// <summary>
	/// Ons the icon release.
	/// </summary>
	public void OnIconRelease()
	{
		// The payload is picked in order: seed user data, then berry user data, then a held item.
		// A cell with only a master entry and no held item opens the popup with an empty
		// dictionary.
		Dictionary<string, object> param = new Dictionary<string, object>();
		if( m_seedData != null ) {
			param.Add("userSeedData", m_seedData);
		} else if( m_uBerryData != null ) {
			// BerryDetail.BERRY_DATA_KEYだとMagicNumなのでUserBerryData固定とする
			param.Add("userBerryData", m_uBerryData);
		}else if( ItemCount >0 ){
			// Builds an item drop from the current held count, using the item ID as the icon ID.
			DropItem drop = new DropItem();
			drop.AssetCategory = AssetData.CATEGORY.ITEM;
			drop.Num = ItemCount;
			drop.IconID = ItemId;
			param.Add("DropItem", drop);
		}

		UIManager.ShowModal("PopupItemListDetail", param, null, false);
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Only the sprite's texture is cleared; the item texture and the tribe texture are left as
	/// they are.
	/// </summary>
	public void ReleaseTexture() {
		if(m_sprite != null) {
			m_sprite.mainTexture = null;
		}
	}

	/// <summary>
	/// Initialize hides this label, but OnUpdateData does not hide it again. After it has been
	/// shown it stays visible with its last text.
	/// </summary>
	public void ShowRequiredSeeds(int seeds) {
		if(m_seedMaster != null || m_berryMaster != null) {
			// 必要数の表示.
			m_requiredSeeds.enabled = true;
			m_requiredSeeds.text = "x" + seeds;
		}
	}

	/// <summary>
	/// UI情報設定.
	/// </summary>
	private void ShowUI()
	{
		// These locals shadow the cached fields of the same names and are compared with them
		// below. A rank of 1 and an attribute of 1 are the defaults when neither master is set.
		int count = 0;

		// マスターデータのAttribute合わせとく.
		int rank = 1;
		int attribute = 1;
		int tribe = 1;
		int soulAddNum = 0;
		IconType iconType = IconType.Non;

		if(m_seedMaster != null) {
			rank = m_seedMaster.Rank;
			attribute = m_seedMaster.Attribute;
			tribe = m_seedMaster.Tribe;
			soulAddNum = -1;
			iconType = IconType.Seed;
		}
		if(m_berryMaster != null) {
			rank = m_berryMaster.Rank;
			attribute = m_berryMaster.Attribute;
			tribe = m_berryMaster.Tribe;
			soulAddNum = m_berryMaster.Soul;
			iconType = IconType.Berry;
		}

		// Example: with neither user record, the held item count is used; with seed data holding
		// 12, the count is 12.
		if(m_seedData == null && m_uBerryData == null) {
			//シードが存在しない場合はベリー数を参照する
			count = ItemCount;
		} else if(m_seedData != null) {
			count = m_seedData.SeedCount;
		} else if(m_uBerryData != null) {
			count = m_uBerryData.BerryCount;
		}

		bool isRankChanged = false;

		// 表示魂加算値.
		if (this.soulAddNum != soulAddNum)
		{
			this.soulAddNum = soulAddNum;

			if (0 < this.soulAddNum) {
				m_soulAddNum.gameObject.SetActive(true);
				string format = string.Empty;
				if(soulAddNum >= masterDataManager.Instance.getSoulLimit(0) - 1) {
					format = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
					m_soulAddNum.text = format;
				}else{
					format = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
					m_soulAddNum.text = string.Format(format,Mathf.Min(soulAddNum,masterDataManager.Instance.getSoulLimit(0) - 2));
				}
			} else {
				m_soulAddNum.gameObject.SetActive(false);
			}
		}

		// 表示数.
		if (this.count != count)
		{
			this.count = count;

			if (0 < this.count) {
				transform.FindChild("wrap/Badge").gameObject.SetActive(true);
				// Example: 12000 shows "9999+", while 9999 shows "9999" with no suffix.
				m_lblCount.text = Mathf.Min(count, 9999).ToString() + ((9999 < count) ? "+" : string.Empty);
			} else {
				transform.FindChild("wrap/Badge").gameObject.SetActive(false);
			}
		}

		// レア度フレーム.
		if (this.rank != rank)
		{
			this.rank = rank;
			isRankChanged = true;
		}

		if (m_iconType != iconType) {
			m_iconType = iconType;
			isRankChanged = true;
		}

		// For a plain item there is no rank or attribute to change, so a different item ID is what
		// triggers the reload.
		if (iconType == IconType.Non && this.itemId != ItemId) {
			this.itemId = ItemId;
			isRankChanged = true;
		}

		// 属性.
		if(attribute <= 0) {
			// With no attribute the tribe image is tracked instead. Otherwise the tribe cache is
			// reset to -1, so the next switch back to no attribute always reloads.
			this.attribute = -1;

			// 属性なしで、種族が変わっていたらリロード.
			if (this.tribe != tribe) {
				this.tribe = tribe;
				isRankChanged = true;
			}
		}else{
			if (this.attribute != attribute) {
				this.attribute = attribute;
				isRankChanged = true;
			}
			this.tribe = -1;
		}

		// Images are rebuilt only when rank, icon type, attribute, tribe or item id changed. A count-only
		// update leaves the textures alone.
		if (isRankChanged) {
			if(m_seedMaster != null) {
				UIUtil.SetActive(m_sprite, true);
				UIUtil.SetActive(m_texture, false);
				UIUtil.SetActive(m_attribute, true);
				MonsterManager.SetSeedImage(rank, attribute, tribe, m_sprite, m_attribute, m_tribe);
			}else if(m_berryMaster != null) {
				UIUtil.SetActive(m_sprite, true);
				UIUtil.SetActive(m_texture, false);
				UIUtil.SetActive(m_attribute, true);
				MonsterManager.SetBerryImage(rank, attribute, tribe, m_sprite, m_attribute, m_tribe);
			}else if(ItemCount >0 ){
				UIUtil.SetActive(m_sprite, false);
				UIUtil.SetActive(m_texture, true);
				UIUtil.SetActive(m_attribute, false);
				UIUtil.SetActive(m_tribe, false);
				AssetManager.SetItemTexture(ItemId, m_texture);
			}
		}
	}
}
