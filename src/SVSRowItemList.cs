/*
 * Fills one row of an item list with icons. The data dictionary's "ItemType" picks a DataCreater,
 * and its "Data" list holds at most one entry per slot in IconPosList. The row dictionaries come
 * from DataCreater.CreateSplitList, which reads the user's holdings for one tab from
 * masterDataManager and cuts them into chunks of ColumnNumber. Setup runs on both Initialize and
 * OnUpdateData, so a row is reused: icons already loaded for a slot are refreshed in place, slots
 * with no entry are hidden, and a new icon is made only for a slot that never had one. Each nested
 * creator pairs a list builder with the widget prefab and parameter keys for its kind of entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SVSRowItemList : UICommonWidget
{
	/// <summary>
	/// Row width used by CreateSplitList when chunking. Setup shows only as many entries as
	/// IconPosList has slots, so slots beyond this count stay empty and entries beyond the slot
	/// count do not show.
	/// </summary>
	public const int ColumnNumber = 4;

	[SerializeField]
	private List<Transform> IconPosList;

	/// <summary>
	/// Icons created so far, indexed by slot. An icon is appended only when slot i has an entry and
	/// no icon yet, so with the contiguous lists CreateSplitList produces, entry i lives under
	/// IconPosList[i].
	/// </summary>
	private List<GameObject> LoadedObjs = new List<GameObject>();

	/// <summary>
	/// Tap handler given to skin icons. It returns silently when the icon is null, when the user
	/// owns no skin with the icon's MonsterSkinId, or when that skin has no SkinData; otherwise it
	/// opens PopupSkinChange with the skin under "userSkin". Since it is a public static field, it
	/// can be replaced, and only icons created after the change receive the new handler.
	/// </summary>
	public static Action<MonsterIconLight> OnClickSkinIcon = delegate(MonsterIconLight icon)
	{
		if (icon == null)
		{
			return;
		}
		UserMonsterSkinData userSkin = masterDataManager.Instance.userMonster.userMonsterSkin.GetUserSkin(icon.MonsterSkinId);
		if (userSkin == null)
		{
			return;
		}
		if (userSkin.SkinData == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("userSkin", userSkin);
		UIManager.ShowModal("PopupSkinChange", dictionary, null, false);
	};

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);
		Setup();
	}

	private void Setup()
	{
		// A missing "ItemType" falls back to the enum's default value, and GetCreaterInstance
		// sends any unlisted value to DataCreater_Item.
		PopupItemList.TabType itemType = GetData("ItemType", default(PopupItemList.TabType));
		// A fresh creator is built on every call; creators hold no state besides the tab type, so
		// nothing carries over between updates.
		DataCreater createrInstance = GetCreaterInstance(itemType);
		// "Data" is one row chunk; a null or short list leaves the trailing slots empty.
		List<object> data = GetData<List<object>>("Data", null);
		for (int i = 0; i < IconPosList.Count; i++)
		{
			object obj = null;
			if (data != null && data.Count > i)
			{
				obj = data[i];
			}
			// Reuse path. For example, a row first built with 4 entries and then updated with 2
			// refreshes slots 0 and 1, and hides slots 2 and 3 while keeping them for a later
			// update.
			if (LoadedObjs.Count > i)
			{
				if (obj == null)
				{
					LoadedObjs[i].SetActive(false);
					continue;
				}
				// UpdateObj returns false when the existing object lacks the component this
				// creator expects, for instance when the row was first built for another tab; the
				// slot is then hidden rather than rebuilt.
				bool active = createrInstance.UpdateObj(obj, LoadedObjs[i]);
				LoadedObjs[i].SetActive(active);
			}
			else if (obj != null)
			{
				// Runs only when the slot has never held an icon. Creators that rescale the parent
				// do it here, so the slot keeps that scale through later updates.
				GameObject obj2 = createrInstance.CreateObj(obj, IconPosList[i]);
				LoadedObjs.Add(obj2);
			}
		}
	}

	/// <summary>
	/// Exchange, Consume, Astral, Smith and any other unlisted tab share DataCreater_Item, which
	/// keeps the tab so it can filter items by ItemData.TabType.
	/// </summary>
	public static DataCreater GetCreaterInstance(PopupItemList.TabType itemType)
	{
		switch (itemType)
		{
		case PopupItemList.TabType.Seed:
			return new DataCreater_Seed();
		case PopupItemList.TabType.Chunk:
			return new DataCreater_Chunk();
		case PopupItemList.TabType.Material:
			return new DataCreater_Material();
		case PopupItemList.TabType.Stone:
			return new DataCreater_Stone();
		case PopupItemList.TabType.Exchange:
		case PopupItemList.TabType.Consume:
		case PopupItemList.TabType.Astral:
		case PopupItemList.TabType.Smith:
			return new DataCreater_Item(itemType);
		case PopupItemList.TabType.Skin:
			return new DataCreater_Skin();
		default:
			return new DataCreater_Item(itemType);
		}
	}

	/// <summary>
	/// CreateList gathers the entries for one tab, CreateSplitList turns them into row
	/// dictionaries, and CreateObj and UpdateObj build or refresh one icon from one entry. An entry
	/// is whatever type CreateList produced, and the overrides cast back to it.
	/// </summary>
	public abstract class DataCreater
	{
		public abstract PopupItemList.TabType tabType { get; }

		public abstract List<object> CreateList();

		/// <summary>
		/// Produces row dictionaries keyed "ItemType" and "Data", the same keys Setup reads. A null
		/// list from CreateList gives null, and an empty list gives an empty result.
		/// </summary>
		public List<Dictionary<string, object>> CreateSplitList()
		{
			List<object> list = CreateList();
			if (list == null)
			{
				return null;
			}
			List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
			List<object> list3 = new List<object>();
			int num = 0;
			foreach (object item in list)
			{
				list3.Add(item);
				num++;
				// A row closes when it is full or when the last entry has been added. With 9
				// entries, rows close at num 4 and 8 on the count test, and the ninth entry closes
				// a one-entry row because num reaches list.Count.
				if (list3.Count >= SVSRowItemList.ColumnNumber || num >= list.Count)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add("ItemType", tabType);
					dictionary.Add("Data", list3);
					list2.Add(dictionary);
					// A new list is needed for each row because the finished dictionary still
					// holds a reference to the previous one.
					list3 = new List<object>();
				}
			}
			return list2;
		}

		public abstract GameObject CreateObj(object data, Transform parent);

		public abstract bool UpdateObj(object data, GameObject obj);
	}

	public class DataCreater_Seed : DataCreater
	{
		/// <summary>
		/// One seed-tab entry carrying a seed, a berry or a bare item id; CreateIconParam checks
		/// them in that order.
		/// </summary>
		public class SeedBerryWrapper
		{
			public int? itemId;

			public userSeedData seed;

			public userBerryData berry;

			public SeedBerryWrapper(userSeedData s, userBerryData b, int? i = null)
			{
				seed = s;
				berry = b;
				itemId = i;
			}
		}

		public override PopupItemList.TabType tabType
		{
			get
			{
				return PopupItemList.TabType.Seed;
			}
		}

		/// <summary>
		/// The order is fixed: the SOUL_BURST_ITEM_ID item first when the user holds at least one,
		/// then berries with a positive count, then seeds with a positive count, each in the order
		/// the lists are returned.
		/// </summary>
		public override List<object> CreateList()
		{
			List<object> list = new List<object>();
			int itemCount = masterDataManager.Instance.userDataInfo.GetItemCount(masterDataManager.Instance.SOUL_BURST_ITEM_ID);
			if (itemCount > 0)
			{
				list.Add(new SeedBerryWrapper(null, null, masterDataManager.Instance.SOUL_BURST_ITEM_ID));
			}
			List<userBerryData> berryDataList = masterDataManager.Instance.userMonster.GetBerryDataList();
			foreach (userBerryData item in berryDataList)
			{
				if (item.BerryCount > 0)
				{
					list.Add(new SeedBerryWrapper(null, item));
				}
			}
			List<userSeedData> seedDataList = masterDataManager.Instance.userMonster.GetSeedDataList();
			foreach (userSeedData item2 in seedDataList)
			{
				if (item2.SeedCount > 0)
				{
					list.Add(new SeedBerryWrapper(item2, null));
				}
			}
			return list;
		}

		public override GameObject CreateObj(object data, Transform parent)
		{
			// Scales the slot transform rather than the icon; UpdateObj does not touch the scale.
			parent.localScale = new Vector3(0.9f, 0.9f);
			SeedBerryWrapper wrapData = (SeedBerryWrapper)data;
			SeedIcon seedIcon = (SeedIcon)UIManager.LoadCommonWidget("WidgetSeedIcon", CreateIconParam(wrapData), parent);
			if (seedIcon == null)
			{
				return null;
			}
			seedIcon.setTouchEnabled(true);
			return seedIcon.gameObject;
		}

		public override bool UpdateObj(object data, GameObject obj)
		{
			SeedBerryWrapper wrapData = (SeedBerryWrapper)data;
			SeedIcon component = obj.GetComponent<SeedIcon>();
			if (component == null)
			{
				return false;
			}
			component.UpdateData(CreateIconParam(wrapData));
			component.setTouchEnabled(true);
			return true;
		}

		/// <summary>
		/// Only one key is added, chosen by the first non-null of seed, berry and itemId; a wrapper
		/// with none of them yields an empty dictionary.
		/// </summary>
		private Dictionary<string, object> CreateIconParam(SeedBerryWrapper wrapData)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (wrapData.seed != null)
			{
				dictionary.Add("SeedData", wrapData.seed);
			}
			else if (wrapData.berry != null)
			{
				dictionary.Add("userBerryData", wrapData.berry);
			}
			else
			{
				int? num = wrapData.itemId;
				if (num.HasValue)
				{
					dictionary.Add("ItemId", wrapData.itemId.Value);
				}
			}
			return dictionary;
		}
	}

	public class DataCreater_Chunk : DataCreater
	{
		public override PopupItemList.TabType tabType
		{
			get
			{
				return PopupItemList.TabType.Chunk;
			}
		}

		public override List<object> CreateList()
		{
			// Entries are the dictionary's keys, which are monster ids, in enumeration order. The
			// lists stored under each key are not passed on; the icon receives only "monsterId".
			Dictionary<int, List<UserMonsterChunkData>> monsterChunkDataList = masterDataManager.Instance.userMonster.monsterChunkDataList;
			List<object> list = new List<object>();
			foreach (int key in monsterChunkDataList.Keys)
			{
				list.Add(key);
			}
			return list;
		}

		public override GameObject CreateObj(object data, Transform parent)
		{
			int value = (int)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("monsterId", value);
			// The result of the "WidgetItemIcon" prefab is cast explicitly, so a widget of another
			// type throws InvalidCastException.
			WidgetItemChunkIcon widgetItemChunkIcon = (WidgetItemChunkIcon)UIManager.LoadCommonWidget("WidgetItemIcon", dictionary, parent);
			if (widgetItemChunkIcon == null)
			{
				return null;
			}
			return widgetItemChunkIcon.gameObject;
		}

		public override bool UpdateObj(object data, GameObject obj)
		{
			int value = (int)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("monsterId", value);
			WidgetItemChunkIcon component = obj.GetComponent<WidgetItemChunkIcon>();
			if (component == null)
			{
				return false;
			}
			component.UpdateData(dictionary);
			return true;
		}
	}

	public class DataCreater_Material : DataCreater
	{
		public override PopupItemList.TabType tabType
		{
			get
			{
				return PopupItemList.TabType.Material;
			}
		}

		public override List<object> CreateList()
		{
			Dictionary<int, userMaterialData> userMaterialDataList = masterDataManager.Instance.userMonster.GetUserMaterialDataList();
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, userMaterialData> item2 in userMaterialDataList)
			{
				userMaterialData value = item2.Value;
				MaterialTable.MaterialData evolutionMaterialRecord = MasterDataAssets.GetEvolutionMaterialRecord(value.MaterialId);
				// Skips materials whose master record has Type 1, as well as those with a
				// MaterialNum of 0 or less.
				if (evolutionMaterialRecord.Type == 1 || value.MaterialNum <= 0)
				{
					continue;
				}
				list.Add(value);
			}
			return list;
		}

		public override GameObject CreateObj(object data, Transform parent)
		{
			// Enlarges the slot to 1.2, unlike the 0.9 used by the seed and item creators.
			parent.localScale = new Vector3(1.2f, 1.2f);
			userMaterialData value = (userMaterialData)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("MaterialData", value);
			MaterialIcon materialIcon = (MaterialIcon)UIManager.LoadCommonWidget("WidgetMaterialObject", dictionary, parent);
			if (materialIcon == null)
			{
				return null;
			}
			return materialIcon.gameObject;
		}

		public override bool UpdateObj(object data, GameObject obj)
		{
			userMaterialData value = (userMaterialData)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("MaterialData", value);
			MaterialIcon component = obj.GetComponent<MaterialIcon>();
			if (component == null)
			{
				return false;
			}
			component.UpdateData(dictionary);
			return true;
		}
	}

	public class DataCreater_Stone : DataCreater
	{
		public override PopupItemList.TabType tabType
		{
			get
			{
				return PopupItemList.TabType.Stone;
			}
		}

		public override List<object> CreateList()
		{
			List<userStoneData> stoneDataList = masterDataManager.Instance.userMonster.stoneDataList;
			List<object> list = new List<object>();
			foreach (userStoneData item in stoneDataList)
			{
				// Keeps only stones with a positive count.
				if (item.StoneCount > 0)
				{
					list.Add(item);
				}
			}
			return list;
		}

		public override GameObject CreateObj(object data, Transform parent)
		{
			userStoneData value = (userStoneData)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("StoneData", value);
			StoneIcon stoneIcon = (StoneIcon)UIManager.LoadCommonWidget("WidgetStoneIcon", dictionary, parent);
			if (stoneIcon == null)
			{
				return null;
			}
			stoneIcon.setTouchEnabled(true);
			return stoneIcon.gameObject;
		}

		public override bool UpdateObj(object data, GameObject obj)
		{
			userStoneData value = (userStoneData)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("StoneData", value);
			StoneIcon component = obj.GetComponent<StoneIcon>();
			if (component == null)
			{
				return false;
			}
			component.UpdateData(dictionary);
			component.setTouchEnabled(true);
			return true;
		}
	}

	public class DataCreater_Skin : DataCreater
	{
		public override PopupItemList.TabType tabType
		{
			get
			{
				return PopupItemList.TabType.Skin;
			}
		}

		public override List<object> CreateList()
		{
			List<UserMonsterSkinData> userSkinList = masterDataManager.Instance.userMonster.userMonsterSkin.UserSkinList;
			List<object> list = new List<object>();
			// A null skin list yields an empty list rather than null, so CreateSplitList returns
			// no rows instead of null.
			if (userSkinList != null)
			{
				foreach (UserMonsterSkinData item in userSkinList)
				{
					// Default skins are left out.
					if (!item.IsDefault)
					{
						list.Add(item);
					}
				}
				return list;
			}
			return list;
		}

		public override GameObject CreateObj(object data, Transform parent)
		{
			UserMonsterSkinData userMonsterSkinData = (UserMonsterSkinData)data;
			if (userMonsterSkinData == null)
			{
				return null;
			}
			// The icon is loaded with no parameters and configured afterwards. It shows the skin's
			// monster at its max evolution step with skin view on. The current value of
			// OnClickSkinIcon is passed as the tap handler, so a later reassignment of the static
			// field does not reach this icon.
			MonsterIconLight monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, parent);
			if (monsterIconLight == null)
			{
				return null;
			}
			int monsterSkinId = userMonsterSkinData.skinId;
			monsterIconLight.SetMonster(userMonsterSkinData.SkinData.GetMonsterIdForMaxEvoStep(), false, false, false, monsterSkinId);
			monsterIconLight.SetSkinView(true);
			monsterIconLight.SetUpClickedEventTriggirForSkin(SVSRowItemList.OnClickSkinIcon);
			return monsterIconLight.gameObject;
		}

		public override bool UpdateObj(object data, GameObject obj)
		{
			UserMonsterSkinData userMonsterSkinData = (UserMonsterSkinData)data;
			MonsterIconLight component = obj.GetComponent<MonsterIconLight>();
			if (component == null)
			{
				return false;
			}
			// Refreshes only the monster and the skin view; the tap handler is not set again.
			int monsterSkinId = userMonsterSkinData.skinId;
			component.SetMonster(userMonsterSkinData.SkinData.GetMonsterIdForMaxEvoStep(), false, false, false, monsterSkinId);
			component.SetSkinView(true);
			return true;
		}
	}

	public class DataCreater_Item : DataCreater
	{
		/// <summary>
		/// The tab this creator filters by, fixed at construction.
		/// </summary>
		private PopupItemList.TabType _itemType;

		public override PopupItemList.TabType tabType
		{
			get
			{
				return _itemType;
			}
		}

		public DataCreater_Item(PopupItemList.TabType itemType)
		{
			_itemType = itemType;
		}

		public override List<object> CreateList()
		{
			// ItemList maps an item id to the count held.
			Dictionary<int, int> itemList = masterDataManager.Instance.userDataInfo.ItemList;
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, int> item in itemList)
			{
				if (item.Value <= 0)
				{
					continue;
				}
				ItemTable.ItemData itemData = MasterDataAssets.GetItemData(item.Key);
				// Keeps items with a positive count whose master ItemData exists and whose TabType
				// equals this creator's tab as an int.
				if (itemData != null && itemData.TabType == (int)tabType)
				{
					list.Add(item);
				}
			}
			// Sorts highest Priority first. Comparing priority 5 (x) with 2 (y) gives 2 - 5 = -3,
			// so x goes first. List.Sort is not stable, so items with equal priority have no fixed
			// order.
			list.Sort(delegate(object x, object y)
			{
				KeyValuePair<int, int> keyValuePair2 = (KeyValuePair<int, int>)x;
				ItemTable.ItemData itemData3 = MasterDataAssets.GetItemData(keyValuePair2.Key);
				KeyValuePair<int, int> keyValuePair3 = (KeyValuePair<int, int>)y;
				ItemTable.ItemData itemData4 = MasterDataAssets.GetItemData(keyValuePair3.Key);
				return itemData4.Priority - itemData3.Priority;
			});
			return list;
		}

		public override GameObject CreateObj(object data, Transform parent)
		{
			parent.localScale = new Vector3(0.9f, 0.9f);
			// The whole id/count pair is passed as "rebirthItemKvp", and tapEventEnable is set the
			// same way on create and on update.
			KeyValuePair<int, int> value = (KeyValuePair<int, int>)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("rebirthItemKvp", value);
			dictionary.Add("tapEventEnable", true);
			WidgetRebirthItemIcon widgetRebirthItemIcon = (WidgetRebirthItemIcon)UIManager.LoadCommonWidget("WidgetRebirthItemIcon", dictionary, parent);
			if (widgetRebirthItemIcon == null)
			{
				return null;
			}
			return widgetRebirthItemIcon.gameObject;
		}

		public override bool UpdateObj(object data, GameObject obj)
		{
			KeyValuePair<int, int> value = (KeyValuePair<int, int>)data;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("rebirthItemKvp", value);
			dictionary.Add("tapEventEnable", true);
			WidgetRebirthItemIcon component = obj.GetComponent<WidgetRebirthItemIcon>();
			if (component == null)
			{
				return false;
			}
			component.UpdateData(dictionary);
			return true;
		}
	}
}
