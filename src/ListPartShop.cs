/*
 * Builds one shop list row as a crystal pack, a mana exchange or a legal-notice row, depending on
 * ShopType. Initialize reads the row data, picks a reference entry for bonus maths and hides every
 * button; MakeListPart then shows the matching button and fills sprites, labels and any countdown.
 * AccessShop starts a purchase: crystal rows open a confirm popup, and other rows go through
 * MakePurchase, which may first send the player to a quick-buy popup. Server and store results
 * come back through handler names built as "Crystal"/"Mana" plus "Success"/"Fail".
 * DataAgent.HaltPurchase is raised in APICallBack and lowered by the success, fail and cancel
 * handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ListPartShop : ListPartShopCommon
{
	/// <summary>
	/// ItemNum tiers: below 2 is small, 2 to 3 is medium, 4 and up is large; both DisplayDetail and
	/// GetEffectID read these.
	/// </summary>
	private const int smallAmount = 2;	//crystal個数による分類
	private const int mediumAmount = 4;	//crystal個数による分類
	private const int largeAmount = 6;	//crystal個数による分類
	private ShopData ShopDataForListPart;		//市場表示用
	public int ListItemIndex;					//ShopDataの中におけるリスト内のアイテムの位置
	/// <summary>
	/// Defaults to -1 when absent, which falls into the smallest tier.
	/// </summary>
	public int ItemNum;								//個数(スターピースではないのはドメストvs欧米)
	private PopupShop.SHOP_ITEM_TYPE Type;			//CRYSTAL系か、MANA系か、LEGAL系か
	private List<Vector3> PosList;				//Starpieceアイコンとマナアイコンの場所
	private PopupShop m_shop;						//shopそのもの
	public ShopBothUserData UsingBothData;			//市場用のデータ
	/// <summary>
	/// Reference entry for bonus maths. For CRYSTAL it is the first non-campaign crystal entry; for
	/// MANA it is the first game-money entry in the default array. It stays null for SIMPLE and
	/// LEGAL rows, or when no entry matches.
	/// </summary>
	public ShopBothUserData ShopBothData0;			//マナを買う時に計算に使う同じアイテムのスターピースの150スターピースのデータ
	
	[SerializeField] private GameObject		WrapObj;			// 子ラベル等をまとめているObject
	[SerializeField] private GameObject		NewSprite;			// Newマーク
	[SerializeField] private GameObject		ManaButton;			// マナを買う場合の購入ボタン
	[SerializeField] private GameObject		CrystalButton;		// スターピースを買う場合の購入ボタン
	[SerializeField] private GameObject		LegalButton;		// 法規ボタン
	[SerializeField] private List<GameObject> ManaDisplayObjects;	// マナ表示(ばら売りかどうか)
	[SerializeField] private List<GameObject> CrystalDisplayObjects;// スターピース表示(ばら売りかどうか+キャンペーン用)
	[SerializeField] private List<UILabel> ManaLabels;				// マナのラベル
	[SerializeField] private List<UILabel> CrystalLabels;			// スターピースのラベル
	[SerializeField] private List<GameObject> ManaEffects;			// マナの取得エフェクト
	[SerializeField] private List<GameObject> CrystalEffects;		// スターピースの取得エフェクト
	[SerializeField] private UISprite manaSprite;					// マナの表示
	[SerializeField] private UISprite crystalSprite;				// スターピースの表示
	[SerializeField] private GameObject CrystalBg;					// スターピースの背景
	[SerializeField] private GameObject m_limitedObject;			// 従来規約
	[SerializeField] private UILabel m_limitedTime;			// 従来規約
	
	[SerializeField]
	[Header("Topaz")]
	private GameObject		m_TopazContainObj;		// トパーズコンテインオブジェクト
	
	[SerializeField]
	private UITexture		m_TopazTex;				// トパーズ画像
	
	[SerializeField]
	private UILabel			m_TopazNameLabel;		// トパーズ名前
	
	[SerializeField]
	private UILabel			m_TopazNumLabel;		// トパーズ個数
	
	private AssetData 		m_TopazAssetData;
	
	
	// MTUG-181 セール対応
	[SerializeField]
	[Header("Sale")]
	GameObject				NewSpriteSale;
	[SerializeField]
	GameObject				CrystalSaleBg;
	[SerializeField]
	GameObject				RemainingObj;
	[SerializeField]
	UILabel					RemainingTime;

	
	/// <summary>
	/// Passed as the product id to PurchaseManager in SetAccessPurchase.
	/// </summary>
	private string ProductId = string.Empty;		//売る商品のID
	private int CrystalCost;						//マナを買う時のスターピース量
	private int ManaGet;							//マナを買う時のマナ量
	/// <summary>
	/// Both callbacks are filled only by the exchange branch of APICallBack, from its Success and
	/// Fail entries.
	/// </summary>
	private Action SuccessCB;						//コールバック:成功時(リストを表示し直す)
	private Action FailCB;							//コールバック:失敗時
	/// <summary>
	/// Length of the iTween move in DisplayEffect.
	/// </summary>
	[SerializeField] private float Duration = 1.5f;		// 表示エフェクトの効果時間
	
	/*
	 * 初期化処理
	 */
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// These direct casts throw if ShopType, ShopData or ItemIndex is missing; ItemNum alone
		// has a default.
		Type = (PopupShop.SHOP_ITEM_TYPE)data["ShopType"];
		ShopDataForListPart = data["ShopData"] as ShopData;
		ListItemIndex = (int)data["ItemIndex"];
		ItemNum = UIUtil.GetData<int>(data, "ItemNum", -1);
		
		if (Type != PopupShop.SHOP_ITEM_TYPE.SIMPLE && Type != PopupShop.SHOP_ITEM_TYPE.LEGAL)
		{
			//マナを買う時のスターピースを取っておく
			for (int i = 0; i < ShopDataForListPart.shopDefaultUserDataArray.Length; i++)
			{
				if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL && ShopDataForListPart.shopDefaultUserDataArray[i].DataType == ShopBothUserData.DATA_TYPE.TYPE_CRYSTAL)
				{
					// Campaign crystal entries are skipped so that bonuses are measured against a
					// regular pack.
					if (!ShopDataForListPart.shopDefaultUserDataArray[i].IsCampaign)
					{
						ShopBothData0 = ShopDataForListPart.shopDefaultUserDataArray[i];
						break;
					}
				}
				else if (Type == PopupShop.SHOP_ITEM_TYPE.MANA && ShopDataForListPart.shopDefaultUserDataArray[i].DataType == ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY)
				{
					ShopBothData0 = ShopDataForListPart.shopDefaultUserDataArray[i];
					break;
				}
			}
		}
		
		m_shop = (PopupShop)data["ShopReference"];
		// All buttons start hidden; MakeListPart turns on only the one for this row's type.
		CrystalButton.SetActive(false);
		ManaButton.SetActive(false);
		LegalButton.SetActive(false);
		
		GetIconPos();		//アイコンの位置を獲得
		
		MakeListPart();		//リストの作成
		// Runs after the build so that every particle effect starts off and sits at its local
		// origin.
		StopAllEffects();	//エフェクトの停止
	}
	
	/*
	 * アイコンの位置を獲得
	 */
	private void GetIconPos()
	{
		WindowIndicator obj = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		// Without the indicator window, PosList stays null.
		if (obj == null)
		{
			return;
		}
		
		Vector3 CrystalPos = obj.header.GetIconPos("Crystal");
		Vector3 ManaPos = obj.header.GetIconPos("Mana");
		PosList = new List<Vector3>();
		PosList.Add(CrystalPos);
		PosList.Add(ManaPos);
	}
	
	/*
	 * リストの作成
	 */
	private void MakeListPart()
	{
		//詳細表示
		DisplayDetail();
		UIUtil.SetActive(NewSprite, false);
		
		if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL)
		{
			DisplayCrystalPart();
			// Campaign rows are taller so they can fit the sale background: the wrapper sits at
			// -80 with height 150, against -60 and 120 for regular rows.
			if (ShopBothData.IsCampaign)
			{
				UIUtil.SetActive(CrystalSaleBg, true);
				UIUtil.SetActive(CrystalBg, false);
				UIUtil.SetActive(NewSpriteSale, IsNewItem);
				UIUtil.SetActive(NewSprite, false);
				Util.SetLocalY(WrapObj.transform, -80.0f);
				GetComponent<UIWidget>().height = 150;
			}
			else
			{
				UIUtil.SetActive(CrystalBg, true);
				UIUtil.SetActive(CrystalSaleBg, false);
				UIUtil.SetActive(NewSprite, IsNewItem);
				UIUtil.SetActive(NewSpriteSale, false);
				Util.SetLocalY(WrapObj.transform, -60.0f);
				GetComponent<UIWidget>().height = 120;
			}
		}
		else if (Type == PopupShop.SHOP_ITEM_TYPE.LEGAL)
		{
			ManaButton.SetActive(false);
			CrystalButton.SetActive(false);
			LegalButton.SetActive(true);
		}
		else
		{
			// SIMPLE and MANA rows both take this branch.
			DisplayManaPart();
			
			if (UsingBothData != null)
			{
				UIUtil.SetActive(NewSprite, UsingBothData.NewFlg);
			}
		}
	}
	
	/*
	 * マナを表示する
	 */
	private void DisplayManaPart()
	{
		ManaButton.SetActive(true);
		CrystalButton.SetActive(false);
		
		//スターピース0の情報を読み取る
		if (TabType == ShopData.SHOP_TAB_TYPE.NORMAL)
		{
			// The tab decides which array the index reads; for other tab types UsingBothData keeps
			// its previous value.
			UsingBothData = ShopDataForListPart.shopDefaultUserDataArray[ListItemIndex];
		}
		else if (TabType == ShopData.SHOP_TAB_TYPE.RECOMMEND)
		{
			UsingBothData = ShopDataForListPart.shopRecommendUserDataArray[ListItemIndex];
		}
		
		int CurrentItemCost = ShopBothData.PriceExchange;
		int CurrentManaNum = ShopBothData.GameMoneyNum;
		int CrystalModelCost = ShopBothData0.PriceExchange;
		int CrystalModelNum = ShopBothData0.GameMoneyNum;
		// CrystalPerCost uses integer division, so the rate is truncated first. For example, a
		// reference of 1000 mana for 10 crystals gives 100; a current item of 6000 mana for 50
		// crystals then expects 5000, so the bonus is 1000.
		int CrystalPerCost = CrystalModelNum / CrystalModelCost;
		float CrystalCostInTotal = CrystalPerCost * CurrentItemCost;
		float ManaBonus = CurrentManaNum - CrystalCostInTotal;
		
		ManaLabels[0].text = string.Format("{0:n0}", CurrentManaNum);
		ManaDisplayObjects[1].SetActive(ManaBonus > 1);		//利益表示
		string MESSAGE = UIManager.LocalizeKey("MANA_BONUS", "{0}");
		// The bonus is rounded up with Ceil, made positive with Abs and shown with thousands
		// separators.
		ManaLabels[1].text = string.Format(MESSAGE, string.Format("{0:n0}", (int)Mathf.Abs(Mathf.Ceil(ManaBonus))));
		ManaLabels[2].text = string.Format("{0:n0}", CurrentItemCost);
		
		// Saved for MakePurchase and the quick-buy popup.
		CrystalCost = CurrentItemCost;
		ManaGet = CurrentManaNum;
	}
	
	/*
	 * スターピースを表示する
	 */
	private void DisplayCrystalPart()
	{
		CrystalButton.SetActive(true);
		ManaButton.SetActive(false);
		// A timed campaign shows the remaining-time object. A timed non-campaign shows the limited
		// object and makes the buy button untappable by disabling its collider and hiding PartsBg.
		// Both cases start the countdown.
		if (ShopBothData.IsTimeLimited)
		{
			if (ShopBothData.IsCampaign)
			{
				RemainingObj.SetActive(true);
				m_limitedObject.SetActive(false);
			}
			else
			{
				m_limitedObject.SetActive(true);
				RemainingObj.SetActive(false);
				
				CrystalButton.collider.enabled = false;
				Transform parts = CrystalButton.transform.FindChild("PartsBg");
				if(parts != null)
				{
					parts.gameObject.SetActive(false);
				}
			}
			StartCoroutine(UpdateCountdown(ShopBothData));
		}
		
		int CurrentCrystalNum = ShopBothData.ItemNum;
		int CrystalModelNum = ShopBothData0.ItemNum;
		
		// Label 0 is for regular display and label 3 for campaign display; SetUpTopaz chooses
		// between them when topaz is off.
		CrystalLabels[0].text = string.Format("{0:n0}", CurrentCrystalNum);		//通常購入(キャンペーン以外)
		CrystalLabels[3].text = string.Format("{0:n0}", CurrentCrystalNum);		//キャンペーン用
		
		string intprice = UIUtil.GetNumberFromString(ShopBothData.Price);
		// Price strings are reduced to numbers, and the reference price is divided by its crystal
		// count. For example, 120 for 10 gives 12 per crystal; a current pack at 1200 for 120
		// crystals gives Price 100 and a bonus of 20.
		float currentamount = GetPrice(intprice);
		string intpriceModel = UIUtil.GetNumberFromString(ShopBothData0.Price);
		float modelamount = GetPrice(intpriceModel, CrystalModelNum);
		float Price = currentamount / modelamount;
		float CrystalIncome = CurrentCrystalNum - Price;
		
		// トパーズ情報取得
		AssetData _temp = ShopBothData.GetAssetItemData(
					AssetData.CATEGORY.ITEM, 50);
		
		SetUpTopaz(_temp);
		
		// The bonus shows only above 1 and is rounded to the nearest whole number for the label.
		CrystalDisplayObjects[1].SetActive(CrystalIncome > 1);
		string MESSAGE = UIManager.LocalizeKey("CRYSTAL_BONUS", "{0}個");
		CrystalLabels[1].text = string.Format(MESSAGE, Mathf.Round(CrystalIncome).ToString());				//ボーナス
		CrystalLabels[2].text = ShopBothData.Price;				//金額
	}
	
	/*
	 * トパーズセット up
	 */
	private void SetUpTopaz(AssetData _assetData){
		
		// With topaz off, the topaz block is hidden and the campaign-style count label replaces
		// the regular one.
		if(!masterDataManager.Instance.IsUseTopaz){
			UIUtil.SetActive(m_TopazContainObj, false);
			UIUtil.SetActive(CrystalLabels[0].gameObject, false);
			UIUtil.SetActive(CrystalLabels[3].gameObject, true);
		}else{
			if(_assetData == null){
				UIUtil.SetActive(m_TopazContainObj, false);
			}else{
				// Stored so that CrystalSuccess and _ItemSuccess know whether a topaz result must
				// be handled.
				m_TopazAssetData = _assetData;
				UIUtil.SetActive(m_TopazContainObj, true);
				m_TopazNameLabel.text = AssetData.GetAssetName
									(_assetData.AssetCategoryId, _assetData.AssetValue, 1);
				m_TopazNumLabel.text	= _assetData.AssetNum.ToString();
				AssetManager.SetItemTexture(_assetData.AssetValue, m_TopazTex);
			}
		}
	}
	
	/*
	 * 法規用テキストを表示する
	 */
	private void DisplayLegalPart()
	{
		CrystalButton.SetActive(false);
		ManaButton.SetActive(false);
		LegalButton.SetActive(true);
	}
	
	/*
	 * 終了時間を表示
	 */
	private IEnumerator UpdateCountdown(ShopBothUserData data)
	{
		while (true)
		{
			// RemainingSeconds is read fresh every tick, so setting it to -1 elsewhere, as
			// _ItemSuccess does, ends the loop on the next pass.
			int seconds = data.RemainingSeconds;
			if (seconds >= 0 )
			{
				
				if (data.IsCampaign)
				{
					// For example, 90061 seconds gives 25 hours, 1 minute and 1 second.
					// Twenty-four hours or more shows a day count (25/24 = 1); less shows HH:MM.
					int hours = seconds / 3600;
					int minutes = (seconds % 3600) / 60;
					seconds = seconds % 3600 % 60;
					RemainingTime.text = UIUtil.Format("{0:D2}:{1:D2}", minutes, seconds);
					
					if (hours >= 24)
					{
						RemainingTime.text = UIUtil.Format(UIManager.LocalizeKey("LIMITATION_DAYS"), hours / 24);
					}
					else
					{
						RemainingTime.text = UIUtil.Format("{0:D2}:{1:D2}", hours, minutes);
					}
				}
				else
				{
					// 分秒に変換する.
					int minutes = seconds / 60;
					// Minutes are not capped at 60, so 3725 seconds shows 62:05.
					seconds %= 60;
					m_limitedTime.text = UIUtil.Format("{0:D2}:{1:D2}", minutes, seconds);
				}
			}
			else
			{
				// On expiry the timer reads 00:00, taps are disabled, the buy button is dimmed to
				// half alpha and the coroutine ends.
				if (data.IsCampaign)
				{
					RemainingTime.text = "00:00";
				}
				else
				{
					m_limitedTime.text = "00:00";
				}
				if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL)
				{
					CrystalButton.collider.enabled = false;
					if (!data.IsCampaign)
					{
						m_limitedObject.collider.enabled = false;
					}
					// Crystal rows also relabel the buy button with the localized end-of-sales
					// text.
					Transform btn = CrystalButton.transform.FindChild("BuyBtn");
					if(btn != null)
					{
						UISprite btnSprite		= btn.GetComponent<UISprite>();
						btnSprite.color			= new Color(1f, 1f, 1f, 0.5f);
						Transform _lbl			= btn.transform.FindChild("T_Buy");
						if(_lbl != null){
							UILabel _btnLabel	= _lbl.GetComponent<UILabel>();
							UIUtil.SetText(_btnLabel, UIManager.LocalizeKey("SHOP_END_SALES_PERIOD", "販売期間外"));
						}
					}
				}
				else
				{
					Transform btn = ManaButton.transform.FindChild("BuyBtn");
					ManaButton.collider.enabled = false;
					m_limitedObject.collider.enabled = false;
					if(btn != null)
					{
						UISprite btnSprite			= btn.GetComponent<UISprite>();
						btnSprite.color				= new Color(1f, 1f, 1f, 0.5f);
					}
				}
				yield break;
			}
			// Ticks once per second.
			yield return new WaitForSeconds(1f);
		}
	}
	
	
	/*
	 * 値段を取る(左の数字だけ)
	 */
	public static float GetPrice(string PriceInString, int Amount = 1)
	{
		float Price = 1f;
		// TryParse sets the output to 0 on failure, overwriting the initial 1, so unparsable text
		// yields 0. For example, "1200" with an amount of 10 yields 120.
		float.TryParse(PriceInString, out Price);
		Price /= Amount;
		
		return Price;
	}
	
	/*
	 * 詳細な表示を行う
	 */
	private void DisplayDetail()
	{
		// Both bonus displays start hidden; the Display*Part methods turn them on again when a
		// bonus exceeds 1.
		CrystalDisplayObjects[1].SetActive(false);
		ManaDisplayObjects[1].SetActive(false);
		//コンテンツごとの処理
		if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL)
		{
			if (ShopBothData.IsCampaign)
			{
				// Campaign packs use only two sizes: under 4 use sprite 002, otherwise 003.
				if (ItemNum < mediumAmount)
				{
					crystalSprite.spriteName = "Shop_crystal_002";
				}
				else
				{
					crystalSprite.spriteName = "Shop_crystal_003";
				}
			}
			else if (ItemNum < smallAmount)
			{
				crystalSprite.spriteName = "Shop_crystal_001";
			}
			else if (ItemNum < mediumAmount)
			{
				crystalSprite.spriteName = "Shop_crystal_002";
			}
			else
			{
				crystalSprite.spriteName = "Shop_crystal_003";
			}
		}
		else
		{
			// Mana rows use the same thresholds: under 2 is small, under 4 is middle, otherwise
			// large.
			if (ItemNum < smallAmount)
			{
				manaSprite.spriteName = "mana_small";
			}
			else if (ItemNum < mediumAmount)
			{
				manaSprite.spriteName = "mana_middle";
			}
			else
			{
				manaSprite.spriteName = "mana_large";
			}
		}
		
		CrystalDisplayObjects[0].SetActive(false);
		ManaDisplayObjects[0].SetActive(false);
		
	}
	
	/*
	 * スターピース購入
	 */
	public void AccessShop()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		// Crystal rows hand the entry, the shop and ItemNum to a confirm popup; other rows go
		// straight to MakePurchase.
		if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL)
		{
			Dictionary<string, object> UseData = new Dictionary<string, object>();
			UseData.Add("ShopStarPieceUserData", (object)ShopBothData);
			UseData.Add("ShopReference", (object)m_shop);
			UseData.Add("ItemNum", (object)ItemNum);
			UIManager.ShowModal("PopupBuyConfirm", UseData);
		}
		else
		{
			MakePurchase(false);
		}
	}
	
	/*
	 * 実際に購入する
	 */
	private void MakePurchase(bool IsDummy)
	{
		// While another purchase is in flight, the tap is ignored without feedback.
		if (DataAgent.Instance.HaltPurchase)
		{
			return;
		}
		
		int starpieceget = 0;
		string price1 = string.Empty;
		
		// Only crystal rows fill a price and count; for other rows these stay empty and 0.
		switch (Type)
		{
		case PopupShop.SHOP_ITEM_TYPE.CRYSTAL:
			price1 = ShopBothData.Price;
			starpieceget = ShopBothData.ItemNum;
			break;
		}
		
		Dictionary<string, object> Param = new Dictionary<string, object>();
		
		string API = (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL) ? "PopupShopConfirm" : "PopupShopExchange";
		if (Type == PopupShop.SHOP_ITEM_TYPE.MANA)
		{
			int NeededStarpieceNum = ShopBothData.PriceExchange;
			// With too few crystals the quick-buy popup asks for the shortfall; needing 50 with 30
			// held asks for 20. After that purchase succeeds, BuyCrystalSuccess runs the exchange
			// and then opens the exchange popup in quick mode.
			if (NeededStarpieceNum > DataAgent.Instance.Crystal)
			{
				Action BuyCrystalSuccess = () =>
				{
					//購入処理
					Dictionary<string, object> Data1 = new Dictionary<string, object>();
					Data1.Add("IsCrystal", false);
					
					Action Success = () =>
					{
						//購入処理
						Dictionary<string, object> Data2 = new Dictionary<string, object>();
						Data2.Add("QuickMode", true);
						Data2.Add("Mana", ManaGet);
						UIManager.ShowModal("PopupShopExchange", Data2);
					};
					
					Action Fail = () =>
					{
						ManaFail();
					};
					
					Data1.Add("Success", Success);
					Data1.Add("Fail", Fail);
					APICallBack(Data1);
				};
				
				Dictionary<string, object> UseData = new Dictionary<string, object>();
				UseData.Add("NeedCrystal", NeededStarpieceNum - DataAgent.Instance.Crystal);
				UseData.Add("AccquireMana", ManaGet);
				UseData.Add("QuickType", PopupQuickBuy.QUICKTYPE.MANA);
				UseData.Add("SuccessCB", BuyCrystalSuccess);
				
				UIManager.ShowModal("PopupQuickBuy", UseData);
				return;
			}
			else
			{
				// With enough crystals, the exchange popup receives the amounts and APICallBack as
				// APICB to call back when confirmed.
				price1 = UIUtil.GetNumberFromString(price1);
				Param.Add("Price", price1);
				Param.Add("GetNow", starpieceget);
				Param.Add("Crystal", CrystalCost);
				Param.Add("Mana", ManaGet);
				Param.Add("IsDummy", IsDummy);
				Action<Dictionary<string, object>> CB = APICallBack;
				Param.Add("APICB", CB);
			}
		}
		else
		{
			price1 = UIUtil.GetNumberFromString(price1);
			Param.Add("Price", price1);
			Param.Add("GetNow", starpieceget);
			Param.Add("IsDummy", IsDummy);
			Action<Dictionary<string, object>> CB = APICallBack;
			Param.Add("APICB", CB);
		}
		// Crystal rows skip the popup and call APICallBack directly with IsCrystal set.
		if (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL)
		{
			Param.Add("IsCrystal", true);
			APICallBack(Param);
		}
		else
		{
			UIManager.ShowModal(API, Param);
		}
	}
	
	/*
	 * ペイメント前API接続をしてから値段を設定する
	 */
	void APICallBack(Dictionary<string, object> Param)
	{
		// Raised before any request; the success, fail and cancel handlers lower it again.
		DataAgent.Instance.HaltPurchase = true;
		
		string TYPE = (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL) ? "Crystal" : "Mana";
		
		// The crystal path first sends a reserve-cancel request with item id 0. Its success
		// handler SetAccessPurchase opens the store purchase, and its failure goes to
		// CrystalCancel.
		if ((bool)Param["IsCrystal"])
		{
			APIAccessParameter param = new APIAccessParameter();
			param.m_reserveItemId = 0;
			param.m_reserveStatus = (int)APIAccessParameter.RESERVE_STATUS.CANCEL;
			
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_RESERVE_ITEM, this, "SetAccessPurchase", "CrystalCancel", param, false);
		}
		else
		{
			APIAccessParameter param = new APIAccessParameter();
			param.m_nShopAssetIdForExchange = ShopBothData.ShopAssetId;
			// The handlers are looked up by name, for example ManaSuccess and ManaFail. The
			// Success and Fail actions are stored after the request is sent, and the casts throw
			// if those keys are missing.
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_EXCHANGE, this, TYPE + "Success", TYPE + "Fail", param);
			SuccessCB = (System.Action)Param["Success"];
			FailCB = (System.Action)Param["Fail"];
		}
	}
	
	/*
	 * 購入を開始する
	 */
	private void SetAccessPurchase()
	{
		string TYPE = (Type == PopupShop.SHOP_ITEM_TYPE.CRYSTAL) ? "Crystal" : "Mana";
		// Store results go to CrystalSuccess or ManaSuccess, to CrystalFail or ManaFail, and a
		// cancel goes to CrystalCancel.
		Singleton<PurchaseManager>.Instance.Purchase(ProductId, this, TYPE + "Success", TYPE + "Fail", "CrystalCancel");
	}
	
	private void CrystalSuccess()
	{
		
		// If topaz is off or the pack has no topaz, the purchase finishes at once. Otherwise user
		// item data is fetched first so that the result popup shows current totals.
		if (!masterDataManager.Instance.IsUseTopaz)
		{
			_ItemSuccess();
		}
		else
		{
			if (m_TopazAssetData == null
				|| m_TopazAssetData.AssetNum == 0)
			{
				_ItemSuccess();
			}
			else
			{
				
				
				APIAgent.Instance.Access(
					APIAccessId.ID.GET_USER_ITEM_DATA,
					this,
					"_ItemSuccess",
					"_ItemFial");
			}
		}
	}
	
	private void _ItemFial()
	{
		// A failed item-data fetch re-enters CrystalSuccess, which sends the request again.
		CrystalSuccess();
	}
	
	private void _ItemSuccess()
	{
		
		ShopBothData.PurchseCount++;
		ShopManager.SetDisplayInviteDialog(false);
		if (ShopBothData != null)
		{
			// Setting -1 stops the countdown on its next tick before the shop reloads its items.
			ShopBothData.RemainingSeconds = -1;
			if (m_shop != null)
			{
				m_shop.RefreshItems();
			}
		}
		// In battle, the shop closes and PopupShop.AllDone is set.
		if (m_shop.IsBattle)
		{
			PopupShop.AllDone = true;
			m_shop.Hide();
		}
		int steal = ShopBothData.ItemNum;
		
		Dictionary<string, object>	_usePopupInfo	= new Dictionary<string, object>();
		
		// Without topaz, the popup gets only the crystal count. With topaz, it gets two results,
		// each holding the amount received and the current total.
		if (m_TopazAssetData == null || m_TopazAssetData.AssetNum == 0){
			_usePopupInfo.Add("CrystalResult", steal);
		}else{
			Debug.Log(
				"crystal = " + masterDataManager.Instance.userDataInfo.StarPiece
				+ "  topaz = " + masterDataManager.Instance.userDataInfo.GetItemCount(50));
			
			ShopResult.ResultNum	_resCrystal = new ShopResult.ResultNum(
								ShopResult.RESULTTYPE.CRYSTAL,
								steal,
								masterDataManager.Instance.userDataInfo.StarPiece);
			
			ShopResult.ResultNum	_resTopaz = new ShopResult.ResultNum(
								ShopResult.RESULTTYPE.TOPAZ,
								m_TopazAssetData.AssetNum,
								masterDataManager.Instance.userDataInfo.GetItemCount(50));
			
			_usePopupInfo.Add("CrystalTopazResult"	, true);
			_usePopupInfo.Add("crystalData"			, _resCrystal);
			_usePopupInfo.Add("topazData"			, _resTopaz);
		}
		UIManager.ShowModal("PopupShopConfirm", _usePopupInfo);
		if (SuccessCB != null)
		{
			SuccessCB();
		}
		// Lowered only after the popup and the success callback have run.
		DataAgent.Instance.HaltPurchase = false;
	}
	
	private void ManaSuccess()
	{
		DataAgent.Instance.HaltPurchase = false;
		ShopManager.SetDisplayInviteDialog(false);
		SuccessCB();
	}
	
	private int GetEffectID()
	{
		int rtn = 0;
		
		// Maps ItemNum onto tiers 0, 1 or 2; for example, 3 gives 1.
		if (ItemNum >= mediumAmount)
		{
			rtn = 2;
		}
		else if (ItemNum >= smallAmount)
		{
			rtn = 1;
		}
		return rtn;
	}
	
	private void CrystalCancel()
	{
		// Unlike the fail handlers, cancel leaves the invite-dialog setting untouched.
		DataAgent.Instance.HaltPurchase = false;
		if (FailCB != null)
		{
			FailCB();
		}
	}
	
	private void CrystalFail()
	{
		DataAgent.Instance.HaltPurchase = false;
		ShopManager.SetDisplayInviteDialog(false);
		if (FailCB != null)
		{
			FailCB();
		}
	}
	
	private void ManaFail()
	{
		DataAgent.Instance.HaltPurchase = false;
		ShopManager.SetDisplayInviteDialog(false);
		if (FailCB != null)
		{
			FailCB();
		}
	}
	
	/*
	 * エフェクトを表示する
	 */
	private void DisplayEffect(GameObject effectObject, Vector3 targetPosition)
	{
		//スターピースの位置に移動
		PlayEffect(effectObject);
		// Emission starts, the effect moves to the target over Duration, and on completion
		// StopEffect runs on this object with the effect as its argument.
		iTween.MoveTo(effectObject, iTween.Hash(
			"time", Duration,
			"position", targetPosition,
			"easetype", iTween.EaseType.easeOutCirc,
			"oncomplete", "StopEffect",
			"oncompletetarget", gameObject,
			"oncompleteparams", effectObject));
		
	}
	
	/*
	 * エフェクトを有効にする
	 */
	private void PlayEffect(GameObject targetObject)
	{
		if (targetObject == null)
		{
			return;
		}
		
		SetEmissions(targetObject, true);
	}
	
	/*
	 * すべてのエフェクトを停止する
	 */
	public void StopAllEffects()
	{
		foreach (var Child in ManaEffects)
		{
			StopEffect(Child);
		}
		foreach (var Child in CrystalEffects)
		{
			StopEffect(Child);
		}
	}
	
	/*
	 * エフェクトを停止する
	 */
	private void StopEffect(GameObject targetObject)
	{
		if (targetObject == null)
		{
			return;
		}
		
		SetEmissions(targetObject, false);
		// Resetting the position makes the next DisplayEffect start from the local origin.
		targetObject.transform.localPosition = Vector3.zero;
	}
	
	/*
	 * パーティクルをON/OFFにする
	 */
	private void SetEmissions(GameObject targetObject, bool value)
	{
		// Only particle systems on active objects under the target are found, as
		// GetComponentsInChildren skips inactive ones by default.
		var particleList = targetObject.GetComponentsInChildren<ParticleSystem>();
		foreach (var Child in particleList)
		{
			Child.enableEmission = value;
		}
	}
	
	public void OnTapShikin()
	{
		Debug.Log("aaaa");
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Opens the web policy modal with the support-payment page and a localized title.
		data["url"] = APIAgent.Instance.GetUrlForSupportPayment();
		data["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT2");
		UIManager.ShowModal("PopupOptionsWebPolicy", data);
	}
	
	public void OnTapTokusyou()
	{
		Debug.Log("bbbb");
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Same as OnTapShikin but with the specific-trade page.
		data["url"] = APIAgent.Instance.GetUrlForSupportSpecificTrade();
		data["title"] = UIManager.LocalizeKey("OTHERS_AGREEMENT3");
		UIManager.ShowModal("PopupOptionsWebPolicy", data);
	}
	
	/*
	 * スクロール位置をキープ
	 */
	public override int GetScrollOffset(int margin)
	{
		// Returns 0 unless a bonus display is shown. For example, height 120 and margin 10 give
		// 70; a bonus at y -20 raises that to 90; half of a 40-high sprite brings it to 70.
		int offset = 0;
		if (CrystalDisplayObjects[1].activeSelf)
		{
			offset += GetComponent<UIWidget>().height / 2 + margin;
			offset -= (int)CrystalDisplayObjects[1].transform.localPosition.y;
			offset -= CrystalDisplayObjects[1].GetComponent<UISprite>().height / 2;
		}
		else if (ManaDisplayObjects[1].activeSelf)
		{
			offset += GetComponent<UIWidget>().height / 2 + margin;
			offset -= (int)ManaDisplayObjects[1].transform.localPosition.y;
			offset -= ManaDisplayObjects[1].GetComponent<UISprite>().height / 2;
		}
		return offset;
	}
}
