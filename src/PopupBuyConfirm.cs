/*
 * Drives a shop confirmation popup for four kinds of request: a real-money crystal pack, a mana
 * exchange, a generic exchange item, or a party-group (deck) extension paid in crystals.
 * Initialize reads which request data is present, picks the currency, and SetUI lays out up to
 * three reward slots or the party-extend panel. OnBtnDecide starts either the deck-extend API or
 * the purchase chain: MakePurchase, then APICallBack, then server calls whose success and failure
 * handlers are looked up by method-name strings. WaitAPI and the shared DataAgent.HaltPurchase
 * flag block Hide and repeat taps while a request is pending, and every completion path clears
 * them before hiding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward-slot roots and their per-slot item lists; SetUI shows the one matching the reward count.
/// </summary>
public class PopupBuyConfirm : UIWindow
{
	[SerializeField]
	private GameObject m_singleWrap;

	[SerializeField]
	private List<GameObject> m_singleItemList;

	[SerializeField]
	private GameObject m_doubleWrap;

	[SerializeField]
	private List<GameObject> m_doubleItemList;

	[SerializeField]
	private GameObject m_tripleWrap;

	[SerializeField]
	private List<GameObject> m_tripleItemList;

	[SerializeField]
	private GameObject m_partyExtendWrap;

	[SerializeField]
	private GameObject m_currencyObjYen;

	[SerializeField]
	private GameObject m_currencyObjCrystal;

	[SerializeField]
	private GameObject m_currencyObjMana;

	[SerializeField]
	private UILabel m_priceLabel;

	[SerializeField]
	private UILabel m_confirmTextLabel;

	[SerializeField]
	private UILabel m_titleTextLabel;

	[SerializeField]
	private UISprite m_rewardCrystal2;

	/// <summary>
	/// Thresholds on m_itemNum that choose the crystal artwork tier in SetUI.
	/// </summary>
	private const int smallAmount = 2;

	private const int mediumAmount = 4;

	private const int largeAmount = 6;

	/// <summary>
	/// Only one of these request sources is expected; Initialize checks them in this order and the
	/// first non-null one decides the popup's mode.
	/// </summary>
	private ShopBothUserData m_buyCrystalData;

	private ShopBothUserData m_buyManaData;

	private ShopBothUserData m_exchangeData;

	private int m_partyGrpExtendCrystal;

	private int m_partyGrpExtendIdx;

	private PopupShop m_shop;

	/// <summary>
	/// -1 means no "ItemNum" was passed, which makes SetUI size the crystal art by AquireAssetNum
	/// instead.
	/// </summary>
	private int m_itemNum = -1;

	private ShopData.CURRENCY_TYPE m_currencyType;

	private AssetData m_TopazAssetData;

	/// <summary>
	/// Rewards to play a get-animation for after a successful purchase, filled by SetUI and drained
	/// one per modal by ShowItem.
	/// </summary>
	private Queue<AssetData> m_assetQueue;

	/// <summary>
	/// True while a deck-extend request or its shortage dialog is pending; blocks Hide and
	/// OnBtnDecide.
	/// </summary>
	private bool WaitAPI;

	/// <summary>
	/// Callbacks supplied through the APICallBack parameter dictionary, run when the exchange or
	/// purchase finishes.
	/// </summary>
	private Action SuccessCB;

	private Action FailCB;

	private static Action cbx;

	private static Action cby;

	public PopupBuyConfirm()
		: base()
	{
	}

	/// <summary>
	/// Closing is refused while a request is pending, so any handler that must close the popup has
	/// to clear WaitAPI and HaltPurchase first.
	/// </summary>
	public override void Hide()
	{
		if (!this.WaitAPI)
		{
			if (!DataAgent.Instance.HaltPurchase)
			{
				base.Hide();
			}
		}
	}

	/// <summary>
	/// A missing key yields the default shown, so absent entries read as null, 0 or -1.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.m_assetQueue = new Queue<AssetData>();
		this.m_buyCrystalData = UIUtil.GetData<ShopBothUserData>(data, "ShopStarPieceUserData", null);
		this.m_buyManaData = UIUtil.GetData<ShopBothUserData>(data, "ShopGameMoneyUserData", null);
		this.m_exchangeData = UIUtil.GetData<ShopBothUserData>(data, "ShopExchangeUserData", null);
		this.m_partyGrpExtendCrystal = UIUtil.GetData<int>(data, "PartyGrpExtendCrystal", 0);
		this.m_partyGrpExtendIdx = UIUtil.GetData<int>(data, "PartyGrpExtendIdx", -1);
		this.m_shop = UIUtil.GetData<PopupShop>(data, "ShopReference", null);
		this.m_itemNum = UIUtil.GetData<int>(data, "ItemNum", -1);
		if (this.m_buyCrystalData != null)
		{
			this.m_currencyType = ShopData.CURRENCY_TYPE.PURCHASE;
		}
		else if (this.m_buyManaData != null)
		{
			this.m_currencyType = ShopData.CURRENCY_TYPE.CRYSTAL;
		}
		else if (this.m_exchangeData != null)
		{
			// Only acquire categories 2 and 4 set a currency here; any other id leaves
			// m_currencyType unchanged.
			switch (this.m_exchangeData.AquireCategoryId)
			{
			case 2:
				this.m_currencyType = ShopData.CURRENCY_TYPE.CRYSTAL;
				break;
			case 4:
				this.m_currencyType = ShopData.CURRENCY_TYPE.MANA;
				break;
			}
		}
		else if (this.m_partyGrpExtendCrystal > 0)
		{
			this.m_currencyType = ShopData.CURRENCY_TYPE.CRYSTAL;
			// Resetting to STANDBY here is what lets DoPartyExtend proceed later; DoPartyExtend
			// does nothing unless it sees STANDBY.
			MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY;
			// A deck already at the total cap, or a non-positive extend price in master data,
			// closes the popup instead of offering the extension.
			if (masterDataManager.Instance.userDataInfo.DeckNumMax >= MonsterManager.DeckNumTotalMax || masterDataManager.Instance.DECK_EXTEND_CRYSTAL <= 0)
			{
				Debug.LogError("irregular party extend DeckNumMax=" + masterDataManager.Instance.userDataInfo.DeckNumMax + " TotalMax=" + MonsterManager.DeckNumTotalMax);
				this.Hide();
				return;
			}
		}
		else
		{
			this.Hide();
			return;
		}
		this.SetUI();
	}

	/// <summary>
	/// Builds the display list of rewards (list) separately from m_assetQueue, because some rewards
	/// are shown here but get no animation after purchase.
	/// </summary>
	private void SetUI()
	{
		switch (this.m_currencyType)
		{
		case ShopData.CURRENCY_TYPE.PURCHASE:
			UIUtil.SetActive(this.m_currencyObjYen, true);
			UIUtil.SetActive(this.m_currencyObjCrystal, false);
			UIUtil.SetActive(this.m_currencyObjMana, false);
			break;
		case ShopData.CURRENCY_TYPE.CRYSTAL:
			UIUtil.SetActive(this.m_currencyObjYen, false);
			UIUtil.SetActive(this.m_currencyObjCrystal, true);
			UIUtil.SetActive(this.m_currencyObjMana, false);
			break;
		case ShopData.CURRENCY_TYPE.MANA:
			UIUtil.SetActive(this.m_currencyObjYen, false);
			UIUtil.SetActive(this.m_currencyObjCrystal, false);
			UIUtil.SetActive(this.m_currencyObjMana, true);
			break;
		}
		List<AssetData> list = new List<AssetData>();
		string key = UIManager.LocalizeKey("PURCHASE_CARD_BUY_MESSAGE", null);
		if (this.m_buyCrystalData != null)
		{
			UIUtil.SetText(this.m_priceLabel, UIUtil.GetNumberFromString(this.m_buyCrystalData.Price));
			UIUtil.SetText(this.m_confirmTextLabel.gameObject, UIUtil.Format(key, new object[]
			{
				this.m_buyCrystalData.ProductName
			}));
			if (this.m_buyCrystalData.itemList != null)
			{
				foreach (AssetData assetData in this.m_buyCrystalData.itemList)
				{
					if (assetData != null)
					{
						// When topaz is off, ITEM 50 entries are skipped entirely; when on, they
						// are listed but not queued, and STAR_PIECE rewards are never queued
						// either.
						if (!masterDataManager.Instance.IsUseTopaz && assetData.AssetCategoryId == AssetData.CATEGORY.ITEM && assetData.AssetValue == 50)
						{
							continue;
						}
						list.Add(assetData);
						if (assetData.AssetCategoryId != AssetData.CATEGORY.STAR_PIECE)
						{
							if (assetData.AssetCategoryId != AssetData.CATEGORY.ITEM || assetData.AssetValue != 50)
							{
								this.m_assetQueue.Enqueue(assetData);
							}
						}
					}
				}
			}
			// Art tier for campaign packs: itemNum 3 is below 4 and gives Shop_crystal_002, while
			// 4 or more gives 003. An absent itemNum of -1 also gives 002 here.
			if (this.m_buyCrystalData.IsCampaign)
			{
				if (this.m_itemNum < mediumAmount)
				{
					this.m_rewardCrystal2.spriteName = "Shop_crystal_002";
				}
				else
				{
					this.m_rewardCrystal2.spriteName = "Shop_crystal_003";
				}
			}
			else if (this.m_itemNum == -1)
			{
				// Without an itemNum the pack size decides: 30 or fewer crystals gives 001, 31 to
				// 100 gives 002, and above 100 gives 003.
				if (this.m_buyCrystalData.AquireAssetNum <= 30)
				{
					this.m_rewardCrystal2.spriteName = "Shop_crystal_001";
				}
				else if (this.m_buyCrystalData.AquireAssetNum <= 100)
				{
					this.m_rewardCrystal2.spriteName = "Shop_crystal_002";
				}
				else
				{
					this.m_rewardCrystal2.spriteName = "Shop_crystal_003";
				}
			}
			else if (this.m_itemNum < smallAmount)
			{
				this.m_rewardCrystal2.spriteName = "Shop_crystal_001";
			}
			else if (this.m_itemNum < mediumAmount)
			{
				this.m_rewardCrystal2.spriteName = "Shop_crystal_002";
			}
			else
			{
				this.m_rewardCrystal2.spriteName = "Shop_crystal_003";
			}
		}
		else if (this.m_buyManaData != null)
		{
			UIUtil.SetText(this.m_confirmTextLabel.gameObject, UIUtil.Format(key, new object[]
			{
				this.m_buyManaData.ProductName
			}));
			// Mana purchases display one synthetic GAME_MONEY reward built from GameMoneyNum, and
			// nothing is queued for animation.
			list.Add(new AssetData(AssetData.CATEGORY.GAME_MONEY, 0, this.m_buyManaData.GameMoneyNum));
		}
		else if (this.m_exchangeData != null)
		{
			UIUtil.SetText(this.m_confirmTextLabel.gameObject, UIUtil.Format(key, new object[]
			{
				this.m_exchangeData.ProductName
			}));
			// The acquire category id is cast straight to AssetData.CATEGORY, so the exchange's
			// reward shows and animates as that category.
			AssetData assetData2 = new AssetData((AssetData.CATEGORY)this.m_exchangeData.AquireCategoryId, this.m_exchangeData.AquireAssetValue, this.m_exchangeData.AquireAssetNum);
			list.Add(assetData2);
			this.m_assetQueue.Enqueue(assetData2);
		}
		else if (this.m_partyGrpExtendCrystal > 0)
		{
			// Party extension sets its own message, price and title, and adds nothing to the
			// reward list, so its count is 0.
			UIUtil.SetText(this.m_confirmTextLabel.gameObject, UIManager.LocalizeKey("MONSTER_GROUP_BUY_CONFIRM", null));
			UIUtil.SetActive(this.m_confirmTextLabel.gameObject, true);
			UIUtil.SetText(this.m_priceLabel, this.m_partyGrpExtendCrystal.ToString());
			UIUtil.SetActive(this.m_priceLabel.gameObject, true);
			UIUtil.SetText(this.m_titleTextLabel.gameObject, UIManager.LocalizeKey("PARTY_EXTEND_TITLE", null));
		}
		UIUtil.SetActive(this.m_partyExtendWrap, false);
		List<GameObject> list2 = null;
		// The reward count selects the layout: 0 hides all wraps, and 1 to 3 show the matching
		// wrap. Any larger count leaves the wraps as they were and list2 null.
		switch (list.Count)
		{
		case 0:
			UIUtil.SetActive(this.m_singleWrap, false);
			UIUtil.SetActive(this.m_doubleWrap, false);
			UIUtil.SetActive(this.m_tripleWrap, false);
			break;
		case 1:
			UIUtil.SetActive(this.m_singleWrap, true);
			UIUtil.SetActive(this.m_doubleWrap, false);
			UIUtil.SetActive(this.m_tripleWrap, false);
			list2 = this.m_singleItemList;
			break;
		case 2:
			UIUtil.SetActive(this.m_singleWrap, false);
			UIUtil.SetActive(this.m_doubleWrap, true);
			UIUtil.SetActive(this.m_tripleWrap, false);
			list2 = this.m_doubleItemList;
			break;
		case 3:
			UIUtil.SetActive(this.m_singleWrap, false);
			UIUtil.SetActive(this.m_doubleWrap, false);
			UIUtil.SetActive(this.m_tripleWrap, true);
			list2 = this.m_tripleItemList;
			break;
		}
		if (list2 != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null)
				{
					// Slots beyond the length of the serialized item list are silently skipped.
					if (list2.Count > i)
					{
						if (list2[i] != null)
						{
							this.SetItemUI(list2[i], list[i]);
						}
					}
				}
			}
		}
		else if (this.m_partyGrpExtendCrystal > 0)
		{
			this.SetPartyGrpExtendUI(this.m_partyExtendWrap);
		}
	}

	/// <summary>
	/// The name and number labels are set for every category, but visibility is switched only for
	/// STAR_PIECE, GAME_MONEY and ITEM; other categories keep whatever icons the prefab had.
	/// </summary>
	private void SetItemUI(GameObject itemWrap, AssetData assetData)
	{
		UILabel component = itemWrap.transform.FindChild("Reward_name").GetComponent<UILabel>();
		UILabel component2 = itemWrap.transform.FindChild("Reward_Num").GetComponent<UILabel>();
		UILabel component3 = itemWrap.transform.FindChild("Reward_Credit").GetComponent<UILabel>();
		GameObject gameObject = itemWrap.transform.FindChild("Reward_crystal").gameObject;
		GameObject gameObject2 = itemWrap.transform.FindChild("Reward_mana").gameObject;
		UITexture component4 = itemWrap.transform.FindChild("Reward_obj").GetComponent<UITexture>();
		// All child lookups happen first, and nothing is written unless every one resolved.
		if (component == null)
		{
			return;
		}
		if (component2 == null)
		{
			return;
		}
		if (component3 == null)
		{
			return;
		}
		if (gameObject == null)
		{
			return;
		}
		if (gameObject2 == null)
		{
			return;
		}
		if (component4 == null)
		{
			return;
		}
		UIUtil.SetText(component2.gameObject, assetData.AssetNum.ToString("n0"));
		UIUtil.SetText(component.gameObject, AssetData.GetAssetName((int)assetData.AssetCategoryId, assetData.AssetValue, 1));
		if (assetData.AssetCategoryId != AssetData.CATEGORY.STAR_PIECE)
		{
			if (assetData.AssetCategoryId != AssetData.CATEGORY.GAME_MONEY)
			{
				if (assetData.AssetCategoryId == AssetData.CATEGORY.ITEM)
				{
					UIUtil.SetActive(gameObject, false);
					UIUtil.SetActive(gameObject2, false);
					UIUtil.SetActive(component4.gameObject, true);
					UIUtil.SetActive(component3.gameObject, true);
					UserItemData.SetItemTexture(assetData.AssetValue, component4);
					UIUtil.SetText(component3.gameObject, UserItemData.GetUnitNameByItemID((UserItemData.ITEM_ID)assetData.AssetValue));
				}
			}
			else
			{
				UIUtil.SetActive(gameObject, false);
				UIUtil.SetActive(gameObject2, true);
				UIUtil.SetActive(component4.gameObject, false);
				UIUtil.SetActive(component3.gameObject, false);
			}
		}
		else
		{
			UIUtil.SetActive(gameObject, true);
			UIUtil.SetActive(gameObject2, false);
			UIUtil.SetActive(component4.gameObject, false);
			UIUtil.SetActive(component3.gameObject, true);
		}
	}

	/// <summary>
	/// Works out the deck range the extension unlocks. For example, with index 1, 10 decks per
	/// group and 15 owned, num = 2*10-15 = 5, so the text receives 16, 20 and 5.
	/// </summary>
	private void SetPartyGrpExtendUI(GameObject _partyExtendWrap)
	{
		int userDeckNumMax = masterDataManager.Instance.userDataInfo.DeckNumMax;
		int constNumber = masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.DECK_PARTY_MAX_BY_GROUP, string.Empty);
		int num = (this.m_partyGrpExtendIdx + 1) * constNumber - userDeckNumMax;
		UILabel component = _partyExtendWrap.transform.FindChild("Reward_name").GetComponent<UILabel>();
		string key = component.textKey;
		// Exactly one new deck switches to the singular text key; otherwise the label's own
		// textKey is used as the format.
		if (num == 1)
		{
			key = "MONSTER_GROUP_BUY_TEXT_ONE";
		}
		string key2 = UIManager.LocalizeKey(key, null);
		int arg = userDeckNumMax + 1;
		int num2 = userDeckNumMax + num;
		UIUtil.SetText(component.gameObject, UIUtil.Format(key2, new object[]
		{
			arg,
			num2,
			num2 - arg + 1
		}));
		UIUtil.SetActive(_partyExtendWrap, true);
	}

	public void OnBtnDecide()
	{
		if (!this.WaitAPI)
		{
			if (this.m_partyGrpExtendCrystal > 0)
			{
				this.DoPartyExtend();
			}
			else
			{
				this.AccessShop();
			}
		}
	}

	public void AccessShop()
	{
		this.MakePurchase(false);
	}

	/// <summary>
	/// Guarded twice: WaitAPI against repeat taps, and the static DeckExtendResponse against a
	/// request already in flight.
	/// </summary>
	private void DoPartyExtend()
	{
		this.WaitAPI = true;
		if (MonsterManager.DeckExtendResponse != MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY)
		{
			this.WaitAPI = false;
		}
		else
		{
			MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_CONNECTING;
			int num = this.m_partyGrpExtendCrystal - DataAgent.Instance.Crystal;
			// Shortfall check: a price of 50 with 30 crystals gives 20, which is above 0, so a
			// dialog is shown instead of calling the API and the state returns to STANDBY.
			if (num > 0)
			{
				MonsterManager.DeckExtendResponse = MonsterManager.DECK_EXTEND_RESPONSE.STATUS_STANDBY;
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL", null));
				dictionary.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1", null));
				dictionary.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
				UIManager.ShowModal("ModalMessage", dictionary, delegate(Dictionary<string, object> param)
				{
					// Only the "success" answer opens the crystal shop, passing the full extension
					// price as the stock value. Either answer clears WaitAPI so the button works
					// again.
					string text = (string)param["Response"];
					if (text.Equals("success"))
					{
						Action success = delegate()
						{
						};
						Action fail = delegate()
						{
						};
						int stock = this.m_partyGrpExtendCrystal;
						ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, success, fail, null, false, false, ShopManager.FromWhrere.NONE, stock, false);
					}
					this.WaitAPI = false;
				}, false);
			}
			else
			{
				APIAccessParameter apiaccessParameter = new APIAccessParameter();
				apiaccessParameter.m_parameterDictionary = new Dictionary<string, object>();
				apiaccessParameter.m_parameterDictionary.Add("extendDeckIdx", this.m_partyGrpExtendIdx);
				apiaccessParameter.m_parameterDictionary.Add("extendDeckCrystal", this.m_partyGrpExtendCrystal);
				// The result arrives through the methods named by these strings, so renaming
				// CbExtendSuccess or CbExtendFail breaks the callback.
				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SET_DECK_EXTEND, this, "CbExtendSuccess", "CbExtendFail", apiaccessParameter, false);
			}
		}
	}

	/// <summary>
	/// Both outcomes clear WaitAPI before Hide, since Hide refuses while it is set.
	/// </summary>
	private void CbExtendSuccess()
	{
		this.WaitAPI = false;
		this.Hide();
	}

	private void CbExtendFail()
	{
		this.WaitAPI = false;
		this.Hide();
	}

	/// <summary>
	/// Nothing happens while another purchase holds HaltPurchase. The modal name chosen here is
	/// used only for the non-crystal path at the end.
	/// </summary>
	private void MakePurchase(bool IsDummy)
	{
		if (DataAgent.Instance.HaltPurchase)
		{
			return;
		}
		int itemNum = 0;
		string price = string.Empty;
		if (this.m_buyCrystalData != null)
		{
			price = this.m_buyCrystalData.Price;
			itemNum = this.m_buyCrystalData.ItemNum;
		}
		string text = (this.m_buyCrystalData == null) ? "PopupShopExchange" : "PopupShopConfirm";
		if (this.m_buyManaData != null)
		{
			int priceExchange = this.m_buyManaData.PriceExchange;
			// Not enough crystals for the mana exchange: instead of the normal modal, a quick-buy
			// popup offers the difference. For example, a price of 30 with 12 owned passes
			// NeedCrystal 18.
			if (priceExchange > DataAgent.Instance.Crystal)
			{
				// Runs after the quick buy succeeds. It calls APICallBack directly with Success
				// and Fail entries that APICallBack stores in SuccessCB and FailCB.
				Action Success = delegate()
				{
					Dictionary<string, object> exchangeParam = new Dictionary<string, object>();
					exchangeParam.Add("IsCrystal", false);
					Action success = delegate()
					{
						Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
						dictionary2.Add("QuickMode", true);
						dictionary2.Add("Mana", this.m_buyManaData.GameMoneyNum);
						UIManager.ShowModal("PopupShopExchange", dictionary2, null, false);
					};
					Action fail = delegate()
					{
						this.ManaFail();
					};
					exchangeParam.Add("Success", success);
					exchangeParam.Add("Fail", fail);
					this.APICallBack(exchangeParam);
				};
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("NeedCrystal", priceExchange - DataAgent.Instance.Crystal);
				dictionary.Add("AccquireMana", this.m_buyManaData.GameMoneyNum);
				dictionary.Add("QuickType", PopupQuickBuy.QUICKTYPE.MANA);
				dictionary.Add("SuccessCB", Success);
				UIManager.ShowModal("PopupQuickBuy", dictionary, null, false);
				return;
			}
		}
		Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
		string numberFromString = UIUtil.GetNumberFromString(price);
		dictionary3.Add("Price", numberFromString);
		dictionary3.Add("GetNow", itemNum);
		if (this.m_buyManaData != null)
		{
			dictionary3.Add("Crystal", this.m_buyManaData.Price);
			dictionary3.Add("Mana", this.m_buyManaData.GameMoneyNum);
		}
		dictionary3.Add("IsDummy", IsDummy);
		Action<Dictionary<string, object>> action = new Action<Dictionary<string, object>>(this.APICallBack);
		dictionary3.Add("APICB", action);
		// Crystal packs skip the confirm modal and go straight to the reserve request. Other modes
		// show the modal, which is given APICallBack as "APICB".
		if (this.m_buyCrystalData != null)
		{
			dictionary3.Add("IsCrystal", true);
			this.APICallBack(dictionary3);
		}
		else
		{
			UIManager.ShowModal(text, dictionary3, null, false);
		}
	}

	/// <summary>
	/// Sets HaltPurchase before any request. Each success, fail or cancel handler reached from here
	/// is responsible for clearing it.
	/// </summary>
	private void APICallBack(Dictionary<string, object> Param)
	{
		DataAgent.Instance.HaltPurchase = true;
		string str = (this.m_buyCrystalData == null) ? "Mana" : "Crystal";
		APIAccessParameter apiaccessParameter = new APIAccessParameter();
		if (this.m_buyCrystalData != null)
		{
			APIAccessParameter apiaccessParameter2 = new APIAccessParameter();
			// A recommended product reserves its id with status 2; otherwise id 0 with status 3 is
			// sent.
			if (this.m_buyCrystalData.RecommendId > 0)
			{
				apiaccessParameter2.m_reserveItemId = this.m_buyCrystalData.RecommendId;
				apiaccessParameter2.m_reserveStatus = 2;
			}
			else
			{
				apiaccessParameter2.m_reserveItemId = 0;
				apiaccessParameter2.m_reserveStatus = 3;
			}
			// A successful reservation continues in SetAccessPurchase, and a failed one ends in
			// CrystalCancel.
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM, this, "SetAccessPurchase", "CrystalCancel", apiaccessParameter2, false);
		}
		else
		{
			// The exchange always uses the first game-money shop entry's asset id. The result
			// lands in ManaSuccess or ManaFail through the name built from str.
			apiaccessParameter.m_nShopAssetIdForExchange = masterDataManager.Instance.shopData.shopGameMoneyUserDataArray[0].ShopAssetId;
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_EXCHANGE, this, str + "Success", str + "Fail", apiaccessParameter, false);
			// Param must carry Action values under "Success" and "Fail" on this path, as the
			// quick-buy action builds it.
			this.SuccessCB = (Action)Param["Success"];
			this.FailCB = (Action)Param["Fail"];
		}
	}

	private void SetAccessPurchase()
	{
		if (this.m_buyCrystalData == null)
		{
			return;
		}
		string str = (this.m_buyCrystalData == null) ? "Mana" : "Crystal";
		// Hands the product to the purchase manager. Its result is routed by name to
		// CrystalSuccess, CrystalFail or CrystalCancel.
		Singleton<PurchaseManager>.Instance.Purchase(this.m_buyCrystalData.ProductId, this, str + "Success", str + "Fail", "CrystalCancel");
	}

	private void CrystalSuccess()
	{
		if (this.m_buyCrystalData == null)
		{
			return;
		}
		this.AddToReturnData("success", true);
		// The topaz bonus is the ITEM asset with value 50 inside the product. A null or zero
		// amount means the purchase is crystals only.
		this.m_TopazAssetData = this.m_buyCrystalData.GetAssetItemData(AssetData.CATEGORY.ITEM, 50);
		// User item data is refreshed before continuing when a topaz bonus was granted, or for any
		// product category other than 2. Otherwise it goes straight to _ItemSuccess.
		if ((masterDataManager.Instance.IsUseTopaz && this.m_TopazAssetData != null && this.m_TopazAssetData.AssetNum != 0) || this.m_buyCrystalData.ProductCategoryId != 2)
		{
			APIAgent.Instance.Access(APIAccessId.ID.GET_USER_ITEM_DATA, this, "_ItemSuccess", "_ItemFial", null, false);
		}
		else
		{
			this._ItemSuccess();
		}
	}

	/// <summary>
	/// A failed item-data request re-enters CrystalSuccess, which issues the same request again.
	/// </summary>
	private void _ItemFial()
	{
		this.CrystalSuccess();
	}

	private void _ItemSuccess()
	{
		if (this.m_buyCrystalData == null)
		{
			return;
		}
		this.m_buyCrystalData.PurchseCount++;
		ShopManager.SetDisplayInviteDialog(false);
		this.m_buyCrystalData.RemainingSeconds = -1;
		this.m_buyCrystalData.IsShopReload = true;
		// Products that detour to the gacha top leave the shop untouched. A shop opened from
		// battle is closed after refreshing.
		if (this.m_buyCrystalData.DetourFlg != ShopBothUserData.DETOUR_TYPE.MOVE_GACHA_TOP && this.m_shop != null)
		{
			this.m_shop.RefreshItems();
			if (this.m_shop.IsBattle)
			{
				PopupShop.AllDone = true;
				this.m_shop.Hide();
			}
		}
		int itemNum = this.m_buyCrystalData.ItemNum;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// Category 2 shows a result modal first, with crystals alone or crystals and topaz, each
		// paired with the user's new total. Closing that modal starts the reward animations.
		if (this.m_buyCrystalData.ProductCategoryId == 2)
		{
			if (!masterDataManager.Instance.IsUseTopaz || this.m_TopazAssetData == null || this.m_TopazAssetData.AssetNum == 0)
			{
				dictionary.Add("CrystalResult", itemNum);
			}
			else
			{
				Debug.Log(string.Concat(new object[]
				{
					"crystal = ",
					masterDataManager.Instance.userDataInfo.StarPiece,
					"  topaz = ",
					masterDataManager.Instance.userDataInfo.GetItemCount(50)
				}));
				ShopResult.ResultNum crystalData = new ShopResult.ResultNum(ShopResult.RESULTTYPE.CRYSTAL, itemNum, masterDataManager.Instance.userDataInfo.StarPiece);
				ShopResult.ResultNum topazData = new ShopResult.ResultNum(ShopResult.RESULTTYPE.TOPAZ, this.m_TopazAssetData.AssetNum, masterDataManager.Instance.userDataInfo.GetItemCount(50));
				dictionary.Add("CrystalTopazResult", true);
				dictionary.Add("crystalData", crystalData);
				dictionary.Add("topazData", topazData);
			}
			UIManager.ShowModal("PopupShopConfirm", dictionary, delegate(Dictionary<string, object> x)
			{
				this.ShowItem(this.m_assetQueue);
			}, false);
		}
		else
		{
			// Other categories go straight to the animations. ShowItem's empty-queue branch then
			// runs SuccessCB, clears HaltPurchase and hides.
			this.ShowItem(this.m_assetQueue);
			return;
		}
		if (this.SuccessCB != null)
		{
			this.SuccessCB();
		}
		// HaltPurchase is cleared before Hide, because Hide does nothing while it is set.
		DataAgent.Instance.HaltPurchase = false;
		this.Hide();
	}

	private void ManaSuccess()
	{
		this.AddToReturnData("success", true);
		ShopManager.SetDisplayInviteDialog(false);
		if (this.SuccessCB != null)
		{
			this.SuccessCB();
		}
		DataAgent.Instance.HaltPurchase = false;
		this.Hide();
	}

	/// <summary>
	/// Cancel and failure only release the purchase lock and run FailCB; the popup stays open.
	/// </summary>
	private void CrystalCancel()
	{
		DataAgent.Instance.HaltPurchase = false;
		if (this.FailCB != null)
		{
			this.FailCB();
		}
	}

	private void CrystalFail()
	{
		DataAgent.Instance.HaltPurchase = false;
		ShopManager.SetDisplayInviteDialog(false);
		if (this.FailCB != null)
		{
			this.FailCB();
		}
	}

	private void ManaFail()
	{
		DataAgent.Instance.HaltPurchase = false;
		ShopManager.SetDisplayInviteDialog(false);
		if (this.FailCB != null)
		{
			this.FailCB();
		}
	}

	/// <summary>
	/// Shows one queued reward per modal and re-enters itself from that modal's close callback, so
	/// rewards play strictly one after another until the queue is empty.
	/// </summary>
	private void ShowItem(Queue<AssetData> _itemQueue)
	{
		if (_itemQueue != null && _itemQueue.Count > 0)
		{
			AssetData assetData = _itemQueue.Dequeue();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string name = "ModalStageClearItemGet";
			bool flag = false;
			// Monsters use the monster get animation with base id and soul count. Every other
			// category uses the generic item-get modal, which InitDropItem fills after it is
			// shown.
			if (assetData.AssetCategoryId == AssetData.CATEGORY.MONSTER)
			{
				flag = true;
				name = "ModalMonsterGetAnimation";
				dictionary.Add("MonsterBaseId", assetData.AssetValue);
				dictionary.Add("SoulNum", assetData.AssetNum);
			}
			else
			{
				dictionary.Add("IsTreasure", false);
			}
			UIBase uibase = UIManager.ShowModalNoBgmFade(name, dictionary, delegate(Dictionary<string, object> x)
			{
				this.ShowItem(_itemQueue);
			}, false);
			if (!flag)
			{
				uibase.GetComponent<ModalStageClearItemGet>().InitDropItem((int)assetData.AssetCategoryId, assetData.AssetValue, assetData.AssetNum, assetData.AssetName, null, null, true);
			}
		}
		else
		{
			Debug.LogWarning("ShowItem finish");
			if (this.SuccessCB != null)
			{
				this.SuccessCB();
			}
			DataAgent.Instance.HaltPurchase = false;
			this.Hide();
		}
	}
}
