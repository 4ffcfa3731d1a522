/*
 * Drives one merchant popup whose kind of offer comes from the "MerchantType" entry of the data
 * passed to Initialize. Initialize checks the matching offer in masterDataManager, hides the
 * window when the offer is absent or empty, and otherwise shows one content panel with its
 * background and texts. OnPurchase routes by the same type to the crystal shop, an API request or
 * a modal, and the success and failure handlers finish by clearing isLock and hiding. While isLock
 * is set, clicks are ignored and Hide does nothing, so a path that wants to close must clear the
 * lock first. Update refreshes the countdown labels every frame, and OnFinal clears the offer data
 * for the type that was shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMerchant : UIWindow
{
	/// <summary>
	/// Resets the per-show flags first, because Hide does nothing while isLock is set and many
	/// checks below end in Hide. The crystal total is captured here so successBonusCrystal can
	/// report it next to the purchased amount. Every panel is switched off before the branch, so
	/// only the panel for this type ends up visible.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.isLock = false;
		this.playGachaApiFlag = false;
		// The indexer throws if the key is missing, and the unboxing cast throws if the value is
		// not a MERCHANT_TYPE, so callers must pass one.
		this.MerchantType = (PopupMerchant.MERCHANT_TYPE)data["MerchantType"];
		this.baseTotalCrystal = DataAgent.Instance.Crystal;
		this.m_merchantCrystal.SetActive(false);
		this.m_merchantGacha.SetActive(false);
		this.m_merchantRareGacha.SetActive(false);
		this.m_merchantSpecialGacha.SetActive(false);
		this.m_gachaSummonListButton.SetActive(false);
		// A forced-display offer is shown even with an empty item list. In that case
		// m_currentCrystalItem is not set and the labels are not filled, and OnPurchase opens the
		// full crystal shop instead of the quick buy.
		if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL)
		{
			if (masterDataManager.Instance.secretCrystalMerchantInfo == null)
			{
				this.Hide();
				return;
			}
			if (masterDataManager.Instance.secretCrystalMerchantInfo.ItemList.Count <= 0 && !masterDataManager.Instance.secretCrystalMerchantInfo.IsForcedDisplay)
			{
				this.Hide();
				return;
			}
			this.LoadAssetBundleBG(masterDataManager.Instance.secretCrystalMerchantInfo.BackgroundType, string.Empty);
			// Only the first item is offered; with three items in the list, ItemList[0] is shown
			// and sold.
			if (masterDataManager.Instance.secretCrystalMerchantInfo.ItemList.Count > 0)
			{
				this.m_currentCrystalItem = masterDataManager.Instance.secretCrystalMerchantInfo.ItemList[0];
			}
			if (!masterDataManager.Instance.secretCrystalMerchantInfo.IsForcedDisplay)
			{
				this.setCrystalLabel();
			}
			this.m_merchantCrystal.SetActive(true);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_CAMPAIGN)
		{
			if (masterDataManager.Instance.secretCrystalCampaignMerchantInfo == null)
			{
				this.Hide();
				return;
			}
			if (masterDataManager.Instance.secretCrystalCampaignMerchantInfo.ItemList.Count <= 0)
			{
				this.Hide();
				return;
			}
			this.LoadAssetBundleBG(masterDataManager.Instance.secretCrystalCampaignMerchantInfo.BackgroundType, string.Empty);
			this.m_currentCrystalItem = masterDataManager.Instance.secretCrystalCampaignMerchantInfo.ItemList[0];
			this.setCrystalLabel();
			this.m_merchantCrystal.SetActive(true);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_FIRST)
		{
			if (masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo == null)
			{
				this.Hide();
				return;
			}
			if (masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ItemList.Count <= 0)
			{
				this.Hide();
				return;
			}
			this.LoadAssetBundleBG(masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.BackgroundType, string.Empty);
			this.m_currentCrystalItem = masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ItemList[0];
			this.setCrystalMessageList();
			this.SetMessageFujiwara1();
			this.m_fujiwaraMerchant1.SetActive(true);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_SECOND)
		{
			// Falls back to the resume info when the main info is missing or empty. The background
			// is loaded before the null check, so when neither source has an item, type stays 0
			// and LoadAssetBundleBG only hides the asset background before the window hides.
			this.m_currentCrystalItem = null;
			int type = 0;
			if (masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo != null && masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ItemList.Count > 0)
			{
				this.m_currentCrystalItem = masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ItemList[0];
				type = masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.BackgroundType;
			}
			else if (masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo != null && masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ItemList.Count > 0)
			{
				this.m_currentCrystalItem = masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ItemList[0];
				type = masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.BackgroundType;
			}
			this.LoadAssetBundleBG(type, string.Empty);
			if (this.m_currentCrystalItem == null)
			{
				this.Hide();
				return;
			}
			this.setCrystalMessageList();
			this.SetMessageFujiwara2();
			this.m_fujiwaraMerchant2.SetActive(true);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.VIPCARD_CAMPAIGN)
		{
			// Three checks must all pass: the campaign flag, a non-null info and its IsValid
			// result.
			if (!masterDataManager.Instance.vipTicketCampaignFlg)
			{
				this.Hide();
				return;
			}
			VipCardMerchantInfo tempInfo = masterDataManager.Instance.vipCardMerchantInfo;
			if (tempInfo == null)
			{
				this.Hide();
				return;
			}
			if (!tempInfo.IsValid())
			{
				this.Hide();
				return;
			}
			this.InitVipCardUI();
			this.m_merchantVipCard.SetActive(true);
			// After the panel is shown, a view notice is sent with the item's ShopRecommendId. No
			// handler names are passed, so its result is not acted on here.
			APIAccessParameter param = new APIAccessParameter();
			param.m_nMerchantPopupViewId = tempInfo.GetItem().ShopRecommendId;
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_MERCHANT_POPUP_VIEW, this, null, null, param, false);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_MONTHLY)
		{
			if (masterDataManager.Instance.secretCrystalMerchantMonthlyInfo == null || masterDataManager.Instance.secretCrystalMerchantMonthlyInfo.ItemList.Count <= 0)
			{
				this.Hide();
				return;
			}
			this.m_currentCrystalItem = masterDataManager.Instance.secretCrystalMerchantMonthlyInfo.ItemList[0];
			// The item must also exist as a shop product, because InitMonthlyCrystalUI and
			// OnPurchase look it up by ShopProductId without a null check on shopData.
			if (masterDataManager.Instance.shopData == null || masterDataManager.Instance.shopData.GetProduct(this.m_currentCrystalItem.ShopProductId) == null)
			{
				this.Hide();
				return;
			}
			this.InitMonthlyCrystalUI();
			// The notice carries the item's ShopPurchaseId under the "shopProductId" key and has
			// no handlers.
			APIAccessParameter param2 = new APIAccessParameter();
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("shopProductId", this.m_currentCrystalItem.ShopPurchaseId);
			param2.m_parameterDictionary = dic;
			APIAgent.Instance.Access(APIAccessId.ID.SHOP_RECOMMEND_NOTICE, this, null, null, param2, false);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.ARENA_FREE_PASS)
		{
			// The arena offer needs a pending present that has at least one reward and a nonzero
			// BgType, and it is displayed in the VIP card panel.
			if (masterDataManager.Instance.arenaPresentCampaign == null || masterDataManager.Instance.arenaPresentCampaign.GetPresentCount() <= 0)
			{
				this.Hide();
				return;
			}
			PresentCampaignItem presentData = masterDataManager.Instance.arenaPresentCampaign.GetNextItem();
			if (presentData == null || presentData.RewardItems.Count <= 0)
			{
				this.Hide();
				return;
			}
			if (presentData.BgType == 0)
			{
				this.Hide();
				return;
			}
			this.InitArenaFreePassUI();
			this.m_merchantVipCard.SetActive(true);
		}
		else
		{
			// Any type without a branch above that is not one of the three gacha types hides here.
			if (this.MerchantType != PopupMerchant.MERCHANT_TYPE.GACHA && this.MerchantType != PopupMerchant.MERCHANT_TYPE.RARE_GACHA && this.MerchantType != PopupMerchant.MERCHANT_TYPE.SPECIAL_GACHA)
			{
				this.Hide();
				return;
			}
			if (masterDataManager.Instance.secretGachaMerchantInfo == null)
			{
				this.Hide();
				return;
			}
			if (masterDataManager.Instance.secretGachaMerchantInfo.ItemList.Count <= 0)
			{
				this.Hide();
				return;
			}
			this.LoadAssetBundleBG(masterDataManager.Instance.secretGachaMerchantInfo.BackgroundType, string.Empty);
			this.m_currentGachaItem = masterDataManager.Instance.secretGachaMerchantInfo.ItemList[0];
			// The gacha list button is enabled only for gacha types, which matters because
			// OnGachaList reads m_currentGachaItem.
			this.m_gachaSummonListButton.SetActive(true);
			if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.GACHA)
			{
				this.m_merchantGacha.SetActive(true);
				// All monster slots are hidden first, then one slot per pick-up id is filled in
				// order, and ids past the slot count are skipped. With four slots and two ids,
				// slots 0 and 1 show textures and slots 2 and 3 stay hidden.
				if (this.m_merchantGachaMonsterImages != null)
				{
					for (int i = 0; i < this.m_merchantGachaMonsterImages.Length; i++)
					{
						this.m_merchantGachaMonsterImages[i].SetActive(false);
					}
				}
				if (this.m_merchantGachaMonsterImages != null)
				{
					for (int j = 0; j < this.m_currentGachaItem.pickUpMonsterId.Count; j++)
					{
						if (this.m_merchantGachaMonsterImages.Length > j)
						{
							MonsterManager.SetMonsterTexture(this.m_currentGachaItem.pickUpMonsterId[j], this.m_merchantGachaMonsterImages[j].GetComponent<UITexture>(), null, true, false, 0);
							this.m_merchantGachaMonsterImages[j].SetActive(true);
						}
					}
				}
			}
			else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.RARE_GACHA)
			{
				// Fills slots the same way as the plain gacha panel, using the rare panel's image
				// array.
				this.m_merchantRareGacha.SetActive(true);
				if (this.m_merchantRareGachaMonsterImages != null)
				{
					for (int k = 0; k < this.m_merchantRareGachaMonsterImages.Length; k++)
					{
						this.m_merchantRareGachaMonsterImages[k].SetActive(false);
					}
				}
				if (this.m_merchantRareGachaMonsterImages != null)
				{
					for (int l = 0; l < this.m_currentGachaItem.pickUpMonsterId.Count; l++)
					{
						if (this.m_merchantRareGachaMonsterImages.Length > l)
						{
							MonsterManager.SetMonsterTexture(this.m_currentGachaItem.pickUpMonsterId[l], this.m_merchantRareGachaMonsterImages[l].GetComponent<UITexture>(), null, true, false, 0);
							this.m_merchantRareGachaMonsterImages[l].SetActive(true);
						}
					}
				}
			}
			else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.SPECIAL_GACHA)
			{
				// Fills slots the same way again, using the special panel's image array.
				this.m_merchantSpecialGacha.SetActive(true);
				if (this.m_merchantSpecialGachaMonsterImages != null)
				{
					for (int m = 0; m < this.m_merchantSpecialGachaMonsterImages.Length; m++)
					{
						this.m_merchantSpecialGachaMonsterImages[m].SetActive(false);
					}
				}
				if (this.m_merchantSpecialGachaMonsterImages != null)
				{
					for (int n = 0; n < this.m_currentGachaItem.pickUpMonsterId.Count; n++)
					{
						if (this.m_merchantSpecialGachaMonsterImages.Length > n)
						{
							MonsterManager.SetMonsterTexture(this.m_currentGachaItem.pickUpMonsterId[n], this.m_merchantSpecialGachaMonsterImages[n].GetComponent<UITexture>(), null, true, false, 0);
							this.m_merchantSpecialGachaMonsterImages[n].SetActive(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Requires m_currentCrystalItem to be set. Message4 and Message6 each feed two labels, and
	/// Message8 onward are not shown by this panel.
	/// </summary>
	private void setCrystalLabel()
	{
		this.m_merchantCrystalMessage1Label.text = this.m_currentCrystalItem.Message1;
		this.m_merchantCrystalMessage2Label.text = this.m_currentCrystalItem.Message2;
		this.m_merchantCrystalMessage3Label.text = this.m_currentCrystalItem.Message3;
		this.m_merchantCrystalMessage4_1Label.text = this.m_currentCrystalItem.Message4;
		this.m_merchantCrystalMessage4_2Label.text = this.m_currentCrystalItem.Message4;
		this.m_merchantCrystalMessage5_1Label.text = this.m_currentCrystalItem.Message5;
		this.m_merchantCrystalMessage6Label.text = this.m_currentCrystalItem.Message6;
		this.m_merchantCrystalMessage6_2Label.text = this.m_currentCrystalItem.Message6;
		this.m_merchantCrystalMessage7Label.text = this.m_currentCrystalItem.Message7;
	}

	/// <summary>
	/// Clears the list before adding, so a second Initialize on the same window does not append to
	/// old text. The list always ends with 16 entries, Message1 through Message16 in order.
	/// </summary>
	private void setCrystalMessageList()
	{
		this.m_crystalMessagesList.Clear();
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message1);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message2);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message3);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message4);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message5);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message6);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message7);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message8);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message9);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message10);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message11);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message12);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message13);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message14);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message15);
		this.m_crystalMessagesList.Add(this.m_currentCrystalItem.Message16);
	}

	/// <summary>
	/// Label i gets message i, and labels past the list's count get empty text. Main label entries
	/// are written without a null check, while null shadow entries are skipped, so the shadow array
	/// may have gaps.
	/// </summary>
	private void SetMessageFujiwara1()
	{
		for (int i = 0; i < this.m_merchantFujiwara1Labels.Length; i++)
		{
			if (i >= this.m_crystalMessagesList.Count)
			{
				this.m_merchantFujiwara1Labels[i].text = string.Empty;
			}
			else
			{
				this.m_merchantFujiwara1Labels[i].text = this.m_crystalMessagesList[i];
			}
		}
		for (int j = 0; j < this.m_merchantFujiwara1LabelsShadow.Length; j++)
		{
			if (!(this.m_merchantFujiwara1LabelsShadow[j] == null))
			{
				if (j >= this.m_crystalMessagesList.Count)
				{
					this.m_merchantFujiwara1LabelsShadow[j].text = string.Empty;
				}
				else
				{
					this.m_merchantFujiwara1LabelsShadow[j].text = this.m_crystalMessagesList[j];
				}
			}
		}
	}

	/// <summary>
	/// Uses the same index mapping as SetMessageFujiwara1, applied to the second panel's label
	/// arrays.
	/// </summary>
	private void SetMessageFujiwara2()
	{
		for (int i = 0; i < this.m_merchantFujiwara2Labels.Length; i++)
		{
			if (i >= this.m_crystalMessagesList.Count)
			{
				this.m_merchantFujiwara2Labels[i].text = string.Empty;
			}
			else
			{
				this.m_merchantFujiwara2Labels[i].text = this.m_crystalMessagesList[i];
			}
		}
		for (int j = 0; j < this.m_merchantFujiwara2LabelsShadow.Length; j++)
		{
			if (!(this.m_merchantFujiwara2LabelsShadow[j] == null))
			{
				if (j >= this.m_crystalMessagesList.Count)
				{
					this.m_merchantFujiwara2LabelsShadow[j].text = string.Empty;
				}
				else
				{
					this.m_merchantFujiwara2LabelsShadow[j].text = this.m_crystalMessagesList[j];
				}
			}
		}
	}

	/// <summary>
	/// Reads the VIP card info again instead of receiving it from Initialize, so that info must be
	/// non-null when this is called. The background name gets the info's prefix appended, and the
	/// sprite tint comes from the info.
	/// </summary>
	public void InitVipCardUI()
	{
		VipCardMerchantInfo tempInfo = masterDataManager.Instance.vipCardMerchantInfo;
		this.InitAssetTexture();
		this.LoadAssetBundleBG(tempInfo.BackgroundType, tempInfo.GetBackgroundPrefix());
		if (this.m_merchantVipCardBg)
		{
			this.m_merchantVipCardBg.color = tempInfo.GetBgColor();
		}
		// Button label types 1 and 2 select a localized key; any other value leaves the label text
		// unchanged.
		if (tempInfo.ButtonLabelNameType() == 1)
		{
			this.m_purchaseButtonLabel.text = UIManager.LocalizeKey("VIPCARD_BUTTON_RECIEVE", "受け取る");
		}
		if (tempInfo.ButtonLabelNameType() == 2)
		{
			this.m_purchaseButtonLabel.text = UIManager.LocalizeKey("VIPCARD_BUTTON_BUY", "今すぐ購入");
		}
		// Only switches the timer label on; UpdateVipCardCountDown writes its text on every frame
		// while the panel is active.
		if (tempInfo.IsShowTimer())
		{
			this.m_vipCardTimer_L_Label.gameObject.SetActive(true);
		}
		if (!tempInfo.IsShowCloseButton())
		{
			this.m_closeButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Requires shopData and the product to exist, which Initialize checks first. A product whose
	/// detour flag is OPEN_QUICK_BUY_DISCRIPTION swaps the monthly panel for the VIP card panel.
	/// UpdateMnthlyCountDown returns while m_merchantMonthly is inactive, so in that case the
	/// monthly timer stops updating.
	/// </summary>
	public void InitMonthlyCrystalUI()
	{
		SecretCrystalMerchantInfo tempMonthlyInfo = masterDataManager.Instance.secretCrystalMerchantMonthlyInfo;
		this.InitAssetTexture();
		this.LoadAssetBundleBG(tempMonthlyInfo.BackgroundType, string.Empty);
		UIUtil.SetActive(this.m_merchantMonthly, true);
		this.m_monthlyTimer_L_Label.gameObject.SetActive(true);
		ShopBothUserData data = masterDataManager.Instance.shopData.GetProduct(this.m_currentCrystalItem.ShopProductId);
		if (data != null && data.DetourFlg == ShopBothUserData.DETOUR_TYPE.OPEN_QUICK_BUY_DISCRIPTION)
		{
			UIUtil.SetActive(this.m_merchantMonthly, false);
			UIUtil.SetActive(this.m_merchantVipCard, true);
		}
	}

	/// <summary>
	/// Sets a fixed background tint and the receive label, and hides the close button. The asset
	/// background loads only when a next present exists.
	/// </summary>
	public void InitArenaFreePassUI()
	{
		PresentCampaignItem presentData = masterDataManager.Instance.arenaPresentCampaign.GetNextItem();
		this.InitAssetTexture();
		if (presentData != null)
		{
			this.LoadAssetBundleBG(presentData.BgType, string.Empty);
		}
		this.m_merchantVipCardBg.color = Util.convertColor(0f, 85f, 144f, 255f);
		this.m_purchaseButtonLabel.text = UIManager.LocalizeKey("VIPCARD_BUTTON_RECIEVE", "受け取る");
		this.m_closeButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs every frame. Each countdown returns early unless its own info exists and its own panel
	/// is active.
	/// </summary>
	private void Update()
	{
		this.UpdateVipCardCountDown();
		this.UpdateMnthlyCountDown();
	}

	/// <summary>
	/// Turns the remaining VIP seconds into "HH:MM" for the large labels and ":SS" for the small
	/// ones. For 3725 seconds, hour = 1, min = 2 and sec = 5, which gives "01:02" and ":05". Hours
	/// above 99 are clamped so the field stays two digits: 400000 seconds shows "99:06" and ":40".
	/// </summary>
	private void UpdateVipCardCountDown()
	{
		VipCardMerchantInfo tempInfo = masterDataManager.Instance.vipCardMerchantInfo;
		if (tempInfo == null)
		{
			return;
		}
		if (!this.m_merchantVipCard.activeSelf)
		{
			return;
		}
		if (tempInfo.IsShowTimer())
		{
			VipData vipData = masterDataManager.Instance.userDataInfo.Vip;
			int remTime = vipData.RemainingTimeNow;
			if (remTime > 0)
			{
				int localCurrentRemTime = remTime;
				int hour = remTime / 3600;
				int min = remTime % 3600 / 60;
				int sec = remTime % 3600 % 60;
				if (hour > 99)
				{
					hour = 99;
				}
				// Labels are rewritten only when the value changed since the last frame. The
				// stored value is updated afterwards whether or not the text changed.
				if (localCurrentRemTime != this.m_vipCardlastRemTime)
				{
					string format = "{0}:{1}";
					string labelText = UIUtil.Format(format, new object[]
					{
						hour.ToString().PadLeft(2, '0'),
						min.ToString().PadLeft(2, '0')
					});
					if (this.m_vipCardTimer_L_Label)
					{
						this.m_vipCardTimer_L_Label.text = labelText;
					}
					if (this.m_vipCardTimer_L_LabelShadow)
					{
						this.m_vipCardTimer_L_LabelShadow.text = labelText;
					}
					string format2 = ":{0}";
					string labelText2 = UIUtil.Format(format2, new object[]
					{
						sec.ToString().PadLeft(2, '0')
					});
					if (this.m_vipCardTimer_S_Label)
					{
						this.m_vipCardTimer_S_Label.text = labelText2;
					}
					if (this.m_vipCardTimer_S_LabelShadow)
					{
						this.m_vipCardTimer_S_LabelShadow.text = labelText2;
					}
				}
				this.m_vipCardlastRemTime = localCurrentRemTime;
			}
			else
			{
				// Zero or negative remaining time writes fixed "00:00" and ":00" text on every
				// frame and leaves m_vipCardlastRemTime unchanged.
				string labelText3 = "00:00";
				if (this.m_vipCardTimer_L_Label)
				{
					this.m_vipCardTimer_L_Label.text = labelText3;
				}
				if (this.m_vipCardTimer_L_LabelShadow)
				{
					this.m_vipCardTimer_L_LabelShadow.text = labelText3;
				}
				string labelText4 = ":00";
				if (this.m_vipCardTimer_S_Label)
				{
					this.m_vipCardTimer_S_Label.text = labelText4;
				}
				if (this.m_vipCardTimer_S_LabelShadow)
				{
					this.m_vipCardTimer_S_LabelShadow.text = labelText4;
				}
			}
		}
	}

	/// <summary>
	/// Formats the same way as UpdateVipCardCountDown, but reads the monthly info's RemainingSecond
	/// and writes the monthly labels.
	/// </summary>
	private void UpdateMnthlyCountDown()
	{
		SecretCrystalMerchantInfo tempMonthlyInfo = masterDataManager.Instance.secretCrystalMerchantMonthlyInfo;
		if (tempMonthlyInfo == null)
		{
			return;
		}
		if (!this.m_merchantMonthly.activeSelf)
		{
			return;
		}
		int remTime = tempMonthlyInfo.RemainingSecond;
		if (remTime > 0)
		{
			int localCurrentRemTime = remTime;
			int hour = remTime / 3600;
			int min = remTime % 3600 / 60;
			int sec = remTime % 3600 % 60;
			if (hour > 99)
			{
				hour = 99;
			}
			// Compares against and writes m_vipCardlastRemTime, the same field the VIP countdown
			// uses, so the two countdowns share one change-detection value.
			if (localCurrentRemTime != this.m_vipCardlastRemTime)
			{
				string format = "{0}:{1}";
				string labelText = UIUtil.Format(format, new object[]
				{
					hour.ToString().PadLeft(2, '0'),
					min.ToString().PadLeft(2, '0')
				});
				if (this.m_monthlyTimer_L_Label)
				{
					this.m_monthlyTimer_L_Label.text = labelText;
				}
				if (this.m_monthlyTimer_L_LabelShadow)
				{
					this.m_monthlyTimer_L_LabelShadow.text = labelText;
				}
				string format2 = ":{0}";
				string labelText2 = UIUtil.Format(format2, new object[]
				{
					sec.ToString().PadLeft(2, '0')
				});
				if (this.m_monthlyTimer_S_Label)
				{
					this.m_monthlyTimer_S_Label.text = labelText2;
				}
				if (this.m_monthlyTimer_S_LabelShadow)
				{
					this.m_monthlyTimer_S_LabelShadow.text = labelText2;
				}
			}
			this.m_vipCardlastRemTime = localCurrentRemTime;
		}
		else
		{
			string labelText3 = "00:00";
			if (this.m_monthlyTimer_L_Label)
			{
				this.m_monthlyTimer_L_Label.text = labelText3;
			}
			if (this.m_monthlyTimer_L_LabelShadow)
			{
				this.m_monthlyTimer_L_LabelShadow.text = labelText3;
			}
			string labelText4 = ":00";
			if (this.m_monthlyTimer_S_Label)
			{
				this.m_monthlyTimer_S_Label.text = labelText4;
			}
			if (this.m_monthlyTimer_S_LabelShadow)
			{
				this.m_monthlyTimer_S_LabelShadow.text = labelText4;
			}
		}
	}

	/// <summary>
	/// Clears the offer data for the shown type after the base teardown. The Fujiwara types clear
	/// both the main and the resume info, which covers FUJIWARA_SECOND's fallback source.
	/// </summary>
	public override void OnFinal()
	{
		base.OnFinal();
		if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL)
		{
			masterDataManager.Instance.clearSecretCrystalInfo();
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_CAMPAIGN)
		{
			masterDataManager.Instance.clearSecretCrystalCampaignInfo();
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_FIRST || this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_SECOND)
		{
			masterDataManager.Instance.clearSecretCrystalFujiwaraMerchantInfo();
			masterDataManager.Instance.clearSecretCrystalFujiwaraMerchantResumeInfo();
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.GACHA || this.MerchantType == PopupMerchant.MERCHANT_TYPE.RARE_GACHA || this.MerchantType == PopupMerchant.MERCHANT_TYPE.SPECIAL_GACHA)
		{
			// The gacha offer is kept only after successGachaPlay has set playGachaApiFlag.
			if (!this.playGachaApiFlag)
			{
				masterDataManager.Instance.secretGachaMerchantInfo = null;
			}
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.VIPCARD_CAMPAIGN)
		{
			VipCardMerchantInfo tempInfo = masterDataManager.Instance.vipCardMerchantInfo;
			if (tempInfo != null)
			{
				tempInfo.SetNotForcePopup();
			}
			// Clears the VIP card's force flag and resets the view stage to 0. ARENA_FREE_PASS has
			// no branch here; its item is removed in SuccessArenaFreePassReserved.
			masterDataManager.Instance.vipCardMerchantInfoViewStage = 0;
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_MONTHLY)
		{
			masterDataManager.Instance.clearSecretCrystalMerchantMonthlyInfo();
		}
		// The current items are dropped for every type, after the type-specific clearing.
		this.m_currentCrystalItem = null;
		this.m_currentGachaItem = null;
	}

	/// <summary>
	/// Ignored while a purchase or modal holds the lock.
	/// </summary>
	public void OnClick_Close()
	{
		if (this.isLock)
		{
			return;
		}
		this.Hide();
	}

	/// <summary>
	/// Success handler of the purchase check, named by string in OnPurchase, so renaming it
	/// requires changing that call. It stores the item id for apiAccessBonusCrystal and opens the
	/// crystal quick buy with IsShopPurchaseIdSearch set. Its unlock action only clears the lock
	/// and does not hide.
	/// </summary>
	private void SuccessCrystalMonthlyCheck()
	{
		this.isLock = true;
		Action unlock = delegate()
		{
			this.isLock = false;
		};
		this.crystalItemId = this.m_currentCrystalItem.ItemId;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("ShopPurchaseId", this.m_currentCrystalItem.ShopPurchaseId);
		param.Add("GachaDescription", this.m_currentCrystalItem.BuyDescription);
		param.Add("ReserveItemId", this.m_currentCrystalItem.ItemId);
		param.Add("IsShopPurchaseIdSearch", true);
		ShopManager.OpenCrystalShop(this.m_currentCrystalItem.ItemCost, new Action(this.apiAccessBonusCrystal), unlock, null, PopupQuickBuy.QUICKTYPE.CRYSTAL_MERCHANT, param);
	}

	/// <summary>
	/// Failure handler of the purchase check. It releases the lock and leaves the popup open.
	/// </summary>
	private void FaildCrystalMonthlyCheck()
	{
		this.isLock = false;
	}

	/// <summary>
	/// Takes the lock before branching, so repeated taps are ignored until a callback releases it.
	/// Every branch needs a path that clears isLock, or the window can be neither clicked nor
	/// hidden.
	/// </summary>
	public void OnPurchase()
	{
		if (this.isLock)
		{
			return;
		}
		this.isLock = true;
		if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL || this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_CAMPAIGN || this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_FIRST || this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_SECOND)
		{
			Action unlock = delegate()
			{
				this.isLock = false;
				this.Hide();
			};
			// When the plain crystal info is flagged for forced display, the full crystal shop
			// opens instead of a quick buy, and both callbacks unlock and hide.
			if (masterDataManager.Instance.secretCrystalMerchantInfo != null && masterDataManager.Instance.secretCrystalMerchantInfo.IsForcedDisplay)
			{
				Action afterClose = delegate()
				{
					this.isLock = false;
					this.Hide();
				};
				ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, unlock, afterClose, null, false, false, ShopManager.FromWhrere.NONE, -1, true);
			}
			else
			{
				Action unlock2 = delegate()
				{
					this.isLock = false;
				};
				// The item id is kept in a field because apiAccessBonusCrystal runs later as the
				// shop's success callback. The Fujiwara types also ask the shop to open on the
				// recommend tab.
				this.crystalItemId = this.m_currentCrystalItem.ItemId;
				Dictionary<string, object> subParam = new Dictionary<string, object>();
				subParam.Add("ShopPurchaseId", this.m_currentCrystalItem.ShopPurchaseId);
				subParam.Add("GachaDescription", this.m_currentCrystalItem.BuyDescription);
				subParam.Add("ReserveItemId", this.m_currentCrystalItem.ItemId);
				if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_FIRST || this.MerchantType == PopupMerchant.MERCHANT_TYPE.FUJIWARA_SECOND)
				{
					subParam.Add("TabType", ShopData.SHOP_TAB_TYPE.RECOMMEND);
				}
				ShopManager.OpenCrystalShop(this.m_currentCrystalItem.ItemCost, new Action(this.apiAccessBonusCrystal), unlock2, null, PopupQuickBuy.QUICKTYPE.CRYSTAL_MERCHANT, subParam);
			}
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_MONTHLY)
		{
			// A detour product opens the summon card confirmation instead, and closing that
			// confirmation unlocks and hides. Otherwise a purchase check request runs first, and
			// only SuccessCrystalMonthlyCheck opens the shop.
			ShopBothUserData SSPUDMonthl = masterDataManager.Instance.shopData.GetProduct(this.m_currentCrystalItem.ShopProductId);
			if (SSPUDMonthl != null && SSPUDMonthl.DetourFlg == ShopBothUserData.DETOUR_TYPE.OPEN_QUICK_BUY_DISCRIPTION)
			{
				Dictionary<string, object> dicMonthly = new Dictionary<string, object>();
				dicMonthly["shopBothItem"] = SSPUDMonthl;
				UIManager.ShowModal("PopupSummonCardConfirm", dicMonthly, delegate(Dictionary<string, object> x)
				{
					this.isLock = false;
					this.Hide();
				}, true);
			}
			else
			{
				APIAccessParameter param = new APIAccessParameter();
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("productId", this.m_currentCrystalItem.ShopProductId);
				param.m_parameterDictionary = dic;
				APIAgent.Instance.Access(APIAccessId.ID.SHOP_PURCHASE_CHECK, this, "SuccessCrystalMonthlyCheck", "FaildCrystalMonthlyCheck", param, false);
			}
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.GACHA || this.MerchantType == PopupMerchant.MERCHANT_TYPE.RARE_GACHA || this.MerchantType == PopupMerchant.MERCHANT_TYPE.SPECIAL_GACHA)
		{
			// The gacha settings are copied into fields so that apiAccessGachaPlay and
			// successGachaPlay can read them later from the shop callback chain.
			this.gachaThemeId = this.m_currentGachaItem.ThemeId;
			this.gachaCount = this.m_currentGachaItem.ItemCount;
			this.gachaMinRare = this.m_currentGachaItem.MinRare;
			this.gachaMaxRare = this.m_currentGachaItem.MaxRare;
			Action unlock3 = delegate()
			{
				this.isLock = false;
			};
			Dictionary<string, object> param2 = new Dictionary<string, object>();
			param2.Add("ShopPurchaseId", this.m_currentGachaItem.ShopPurchaseId);
			param2.Add("GachaDescription", this.m_currentGachaItem.BuyDescription);
			param2.Add("ReserveItemId", this.m_currentGachaItem.ItemId);
			param2.Add("GachaThemeId", this.gachaThemeId);
			ShopManager.OpenCrystalShop(this.m_currentGachaItem.ItemCost, new Action(this.apiAccessGachaPlay), unlock3, null, PopupQuickBuy.QUICKTYPE.GACHA_MERCHANT, param2);
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.VIPCARD_CAMPAIGN)
		{
			VipCardMerchantInfo vipInfo = masterDataManager.Instance.vipCardMerchantInfo;
			VipCardMerchantItem item = vipInfo.GetItem();
			// Crystal-exchange cards trade directly through SHOP_EXCHANGE with string-named
			// handlers. Other cards go through the quick buy, with the recommend id as the
			// reserved item.
			if (vipInfo.IsTypeCrystalExChange())
			{
				APIAccessParameter param3 = new APIAccessParameter();
				param3.m_nShopAssetIdForExchange = item.ShopPurchaseId;
				APIAgent.Instance.Access(APIAccessId.ID.SHOP_EXCHANGE, this, "VipCardExchangeSuccess", "VipCardExchangeFail", param3, false);
			}
			else
			{
				Action unlock4 = delegate()
				{
					this.isLock = false;
					this.Hide();
				};
				Dictionary<string, object> param4 = new Dictionary<string, object>();
				param4.Add("ShopPurchaseId", item.ShopPurchaseId);
				param4.Add("GachaDescription", item.BuyDescription);
				param4.Add("ReserveItemId", item.ShopRecommendId);
				param4.Add("IsShopPurchaseIdSearch", true);
				param4.Add("TabType", ShopData.SHOP_TAB_TYPE.RECOMMEND);
				ShopManager.OpenCrystalShop(item.ItemCost, new Action(this.SuccessVipCard), unlock4, null, PopupQuickBuy.QUICKTYPE.ELEMENTAL_CARD, param4);
			}
		}
		else if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.ARENA_FREE_PASS)
		{
			// The pending present is read again at tap time, and its campaign code is sent in the
			// receive request.
			PresentCampaignItem item2 = masterDataManager.Instance.arenaPresentCampaign.GetNextItem();
			if (item2 == null)
			{
				this.Hide();
			}
			else
			{
				APIAccessParameter param5 = new APIAccessParameter();
				param5.m_oStrCampaignCode = item2.Id;
				APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_PRESENT_CAMPAIGN_RECEIVE, this, "SuccessArenaFreePassReserved", "FailArenaFreePassReserved", param5, false);
			}
		}
	}

	/// <summary>
	/// Called after a VIP card quick buy succeeds. It starts a user item refresh with no handlers,
	/// then finds the purchased bundle by ShopAssetId, first in the default list and then in the
	/// recommend list. Within a list the last match wins, because the loops do not stop early. The
	/// card modal receives cb, which unlocks, hides and lists the bundle's remaining items.
	/// </summary>
	private void SuccessVipCard()
	{
		VipCardMerchantInfo tempInfo = masterDataManager.Instance.vipCardMerchantInfo;
		VipCardMerchantItem item = tempInfo.GetItem();
		ShopBothUserData SSPUD = null;
		APIAgent.Instance.Access(APIAccessId.ID.GET_USER_ITEM_DATA, this, null, null, null, false);
		for (int i = 0; i < masterDataManager.Instance.shopData.shopDefaultUserDataArray.Length; i++)
		{
			if (masterDataManager.Instance.shopData.shopDefaultUserDataArray[i].ShopAssetId == item.ShopPurchaseId)
			{
				SSPUD = masterDataManager.Instance.shopData.shopDefaultUserDataArray[i];
			}
		}
		if (SSPUD == null)
		{
			for (int j = 0; j < masterDataManager.Instance.shopData.shopRecommendUserDataArray.Length; j++)
			{
				if (masterDataManager.Instance.shopData.shopRecommendUserDataArray[j].ShopAssetId == item.ShopPurchaseId)
				{
					SSPUD = masterDataManager.Instance.shopData.shopRecommendUserDataArray[j];
				}
			}
		}
		Action cb = delegate()
		{
			this.isLock = false;
			this.Hide();
			if (SSPUD != null && SSPUD.itemList.Length > 0)
			{
				Dictionary<string, object> modalParam = new Dictionary<string, object>();
				int cnt = 0;
				// Items of the elemental card purchase category are skipped, and the rest are
				// numbered from 1. For three items where the second is in that category, the first
				// and third become asset_1 and asset_2, and itemCnt is 2.
				for (int k = 0; k < SSPUD.itemList.Length; k++)
				{
					if (SSPUD.itemList[k].AssetCategoryId != AssetData.CATEGORY.ELEMENTAL_CARD_PURCHASE)
					{
						cnt++;
						modalParam.Add("asset_" + cnt, SSPUD.itemList[k]);
					}
				}
				modalParam.Add("itemCnt", cnt);
				UIManager.ShowModal("ModalAssetItemGet", modalParam, null, false);
			}
		};
		Dictionary<string, object> modalParameters = new Dictionary<string, object>();
		modalParameters.Add("CallBack", cb);
		UIManager.ShowModal("ModalCardGet", modalParameters, null, false);
	}

	/// <summary>
	/// Success callback of the crystal quick buy, and errorBonusCrystal calls it again on failure.
	/// It drops the gacha offer and flags the shop list for reload, then requests the bonus for the
	/// stored crystalItemId.
	/// </summary>
	private void apiAccessBonusCrystal()
	{
		masterDataManager.Instance.secretGachaMerchantInfo = null;
		masterDataManager.Instance.shopData.needRequestShopList = true;
		APIAccessParameter param = new APIAccessParameter();
		param.m_nShopSaleCrystalItemId = this.crystalItemId;
		APIAgent.Instance.Access(APIAccessId.ID.SHOP_GET_BONUS_CRYSTAL, this, "successBonusCrystal", "errorBonusCrystal", param, false);
	}

	/// <summary>
	/// For the monthly offer only, this marks the matching shop entry for reload and clears the
	/// new-item marker.
	/// </summary>
	private void successBonusCrystal()
	{
		if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.CRYSTAL_MONTHLY)
		{
			ShopBothUserData ssud = null;
			for (int i = 0; i < masterDataManager.Instance.shopData.shopDefaultUserDataArray.Length; i++)
			{
				if (masterDataManager.Instance.shopData.shopDefaultUserDataArray[i].ShopAssetId == this.m_currentCrystalItem.ShopPurchaseId)
				{
					ssud = masterDataManager.Instance.shopData.shopDefaultUserDataArray[i];
				}
			}
			if (ssud == null)
			{
				for (int j = 0; j < masterDataManager.Instance.shopData.shopRecommendUserDataArray.Length; j++)
				{
					if (masterDataManager.Instance.shopData.shopRecommendUserDataArray[j].ShopAssetId == this.m_currentCrystalItem.ShopPurchaseId)
					{
						ssud = masterDataManager.Instance.shopData.shopRecommendUserDataArray[j];
					}
				}
			}
			if (ssud != null)
			{
				ssud.RemainingSeconds = -1;
				ssud.IsShopReload = true;
			}
			for (int k = 0; k < masterDataManager.Instance.newShopItemList.Length; k++)
			{
				// The marker list, the shop balloon and the event tab are reset only when the list
				// holds exactly one id and that id is this purchase.
				if (masterDataManager.Instance.newShopItemList[k] == this.m_currentCrystalItem.ShopPurchaseId && masterDataManager.Instance.newShopItemList.Length == 1)
				{
					masterDataManager.Instance.newShopItemList = new int[0];
					masterDataManager.Instance.shopBalloonState = masterDataManager.SHOP_BALLOON_STATE.HIDE;
					WindowIndicator wi = UIManager.ShowCommonWindow("WindowIndicator", null, null) as WindowIndicator;
					if (wi != null)
					{
						wi.footer.ToogleShopEventTab();
					}
				}
			}
		}
		// Every type then shows the confirmation with the item cost and the crystal total captured
		// at Initialize; closing it unlocks and hides.
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("CrystalResult", this.m_currentCrystalItem.ItemCost);
		param.Add("BaseTotalCrystal", this.baseTotalCrystal);
		UIManager.ShowModal("PopupShopConfirm", param, delegate(Dictionary<string, object> x)
		{
			this.isLock = false;
			this.Hide();
		}, false);
	}

	/// <summary>
	/// The retry count is shared with errorGachaPlay and is not reset by Initialize. The
	/// post-increment compares the old value: from 0, failures at counts 0, 1 and 2 each retry, so
	/// three retries happen and the fourth failure shows the message. The lock is cleared before
	/// the message so the close callback can hide the window.
	/// </summary>
	private void errorBonusCrystal()
	{
		if (this.m_retryCount++ <= 2)
		{
			this.apiAccessBonusCrystal();
		}
		else
		{
			this.isLock = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeTitleKey("GACHA_MERCH_FAIL_MSG", null));
			param.Add("Message", UIManager.LocalizeKey("GACHA_MERCH_FAIL_MSG", null));
			UIManager.ShowModal("ModalMessage", param, delegate(Dictionary<string, object> x)
			{
				this.Hide();
			}, false);
		}
	}

	/// <summary>
	/// Success callback of the gacha quick buy, and errorGachaPlay calls it again on failure. It
	/// clears both crystal offers, then writes the theme id and a "Resume" result marker to local
	/// save data and saves them before the request is sent.
	/// </summary>
	private void apiAccessGachaPlay()
	{
		masterDataManager.Instance.clearSecretCrystalInfo();
		masterDataManager.Instance.clearSecretCrystalCampaignInfo();
		APIAccessParameter param = new APIAccessParameter();
		param.m_nGachaId = this.gachaThemeId;
		param.m_nGachaPlayNum = this.gachaCount;
		LocalQuestMgr.Add_OtherSaveData("GachaThemeId", this.gachaThemeId, false);
		LocalQuestMgr.Add_OtherSaveData("GachaResult", "Resume", true);
		LocalQuestMgr.Save_OhterFileData();
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_REPLAY, this, "successGachaPlay", "errorGachaPlay", param, false);
	}

	/// <summary>
	/// Sets playGachaApiFlag so OnFinal keeps the gacha offer. The lock is cleared first so the
	/// final Hide is not ignored.
	/// </summary>
	private void successGachaPlay()
	{
		this.isLock = false;
		this.playGachaApiFlag = true;
		// The plain and rare types hand their settings back to the caller through the return data.
		// The special type instead switches to the gacha machine screen using the rare category's
		// default index.
		if (this.MerchantType == PopupMerchant.MERCHANT_TYPE.GACHA || this.MerchantType == PopupMerchant.MERCHANT_TYPE.RARE_GACHA)
		{
			base.AddToReturnData("Response", "success");
			base.AddToReturnData("GachaThemeId", this.gachaThemeId);
			base.AddToReturnData("gachaCount", this.gachaCount);
			base.AddToReturnData("minRare", this.gachaMinRare);
			base.AddToReturnData("maxRare", this.gachaMaxRare);
		}
		else
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("GachaIndex", masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Rare, true));
			dic.Add("playNum", this.gachaCount);
			dic.Add("merchant", true);
			// Rarity limits are passed only when both are positive; a MinRare of 0 sends neither
			// value.
			if (this.gachaMinRare > 0 && this.gachaMaxRare > 0)
			{
				dic.Add("MinRare", this.gachaMinRare);
				dic.Add("MaxRare", this.gachaMaxRare);
			}
			dic.Add("CallBy", "MERCHANT");
			UIManager.ChangeScreen("ScreenGachaMachine", dic, null, false);
		}
		this.Hide();
	}

	/// <summary>
	/// Uses the same retry rule as errorBonusCrystal and shares its counter. If the counter already
	/// stands at 2, one gacha failure still retries once, and the next failure shows the message.
	/// </summary>
	private void errorGachaPlay()
	{
		if (this.m_retryCount++ <= 2)
		{
			this.apiAccessGachaPlay();
		}
		else
		{
			this.isLock = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeTitleKey("GACHA_MERCH_FAIL_MSG", null));
			param.Add("Message", UIManager.LocalizeKey("GACHA_MERCH_FAIL_MSG", null));
			UIManager.ShowModal("ModalMessage", param, delegate(Dictionary<string, object> x)
			{
				this.Hide();
			}, false);
		}
	}

	/// <summary>
	/// Shows the asset background and hides the default one. LoadAssetBundleBG may hide the asset
	/// background again if no texture is found.
	/// </summary>
	private void InitAssetTexture()
	{
		if (this.m_defaultBgTexture)
		{
			this.m_defaultBgTexture.gameObject.SetActive(false);
		}
		if (this.m_assetBgTexture)
		{
			this.m_assetBgTexture.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the texture name from the type and the suffix; type 3 with prefix "" gives
	/// "Merchant_bg_3". The default background is hidden only when a texture loads. When the type
	/// is 0 or below, or no texture comes back, only the asset background is hidden.
	/// </summary>
	private void LoadAssetBundleBG(int _bgType, string prefix = "")
	{
		if (_bgType > 0)
		{
			Texture tex = AssetManager.GachaBg.GetTexture("Merchant_bg_" + _bgType.ToString() + prefix);
			if (tex != null && this.m_assetBgTexture != null)
			{
				this.m_assetBgTexture.gameObject.SetActive(true);
				this.m_assetBgTexture.mainTexture = tex;
				if (this.m_defaultBgTexture)
				{
					this.m_defaultBgTexture.gameObject.SetActive(false);
				}
			}
			else
			{
				this.m_assetBgTexture.gameObject.SetActive(false);
			}
		}
		else
		{
			this.m_assetBgTexture.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Closing is blocked while isLock is set, so handlers clear the lock before calling Hide.
	/// </summary>
	public override void Hide()
	{
		if (this.isLock)
		{
			return;
		}
		base.Hide();
	}

	/// <summary>
	/// Locks while the gacha list modal is open and unlocks when it closes, without hiding the
	/// popup. It requires m_currentGachaItem, which only the gacha types set.
	/// </summary>
	public void OnGachaList()
	{
		if (this.isLock)
		{
			return;
		}
		this.isLock = true;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("selectLevel", this.m_currentGachaItem.CategoryId);
		param.Add("gachaIndex", 0);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		UIManager.ShowModal("PopupGachaList", param, delegate(Dictionary<string, object> x)
		{
			this.isLock = false;
		}, false);
	}

	/// <summary>
	/// Exchange success handler, named by string in OnPurchase. When the card modal closes, it
	/// unlocks and hides.
	/// </summary>
	public void VipCardExchangeSuccess()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Message", UIManager.LocalizeKey("PROFILE_CARD_TWO_WEEK", null));
		param.Add("CardCategory", 3);
		UIManager.ShowModal("ModalCardGet", param, delegate(Dictionary<string, object> x)
		{
			this.isLock = false;
			this.Hide();
		}, false);
	}

	/// <summary>
	/// Exchange failure handler. It releases the lock and closes the popup without a message.
	/// </summary>
	public void VipCardExchangeFail()
	{
		this.isLock = false;
		this.Hide();
	}

	/// <summary>
	/// After the receive request succeeds, reads the next present again and shows its first reward.
	/// The top item is removed from the campaign only when the reward modal closes.
	/// </summary>
	public void SuccessArenaFreePassReserved()
	{
		PresentCampaignItem item = masterDataManager.Instance.arenaPresentCampaign.GetNextItem();
		if (item == null || item.RewardItems.Count <= 0)
		{
			this.isLock = false;
			this.Hide();
		}
		else
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("asset_category_id", item.RewardItems[0].AssetCategoryId);
			param.Add("asset_value", item.RewardItems[0].AssetValue);
			UIManager.ShowModal("ModalAssetItemGet", param, delegate(Dictionary<string, object> x)
			{
				this.isLock = false;
				masterDataManager.Instance.arenaPresentCampaign.RemoveTopItem();
				this.Hide();
			}, false);
		}
	}

	/// <summary>
	/// Receive failure handler. It releases the lock and closes the popup without a message.
	/// </summary>
	public void FailArenaFreePassReserved()
	{
		this.isLock = false;
		this.Hide();
	}

	public PopupMerchant.MERCHANT_TYPE MerchantType
	{
		get
		{
			return this.merchant_type;
		}
		set
		{
			this.merchant_type = value;
		}
	}

	private PopupMerchant.MERCHANT_TYPE merchant_type;

	/// <summary>
	/// Retry counter shared by errorBonusCrystal and errorGachaPlay.
	/// </summary>
	private int m_retryCount;

	[SerializeField]
	private UITexture m_assetBgTexture;

	[SerializeField]
	private UITexture m_defaultBgTexture;

	[SerializeField]
	private GameObject m_merchantCrystal;

	[SerializeField]
	private UILabel m_merchantCrystalMessage1Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage2Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage3Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage4_1Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage4_2Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage5_1Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage6Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage6_2Label;

	[SerializeField]
	private UILabel m_merchantCrystalMessage7Label;

	[SerializeField]
	private GameObject m_fujiwaraMerchant1;

	[SerializeField]
	private GameObject m_fujiwaraMerchant2;

	/// <summary>
	/// Entry i of this array and of its shadow array shows message i of m_crystalMessagesList, and
	/// the shadow arrays may contain null entries.
	/// </summary>
	[SerializeField]
	private UILabel[] m_merchantFujiwara1Labels;

	[SerializeField]
	private UILabel[] m_merchantFujiwara1LabelsShadow;

	[SerializeField]
	private UILabel[] m_merchantFujiwara2Labels;

	[SerializeField]
	private UILabel[] m_merchantFujiwara2LabelsShadow;

	[SerializeField]
	private GameObject m_merchantGacha;

	[SerializeField]
	private GameObject[] m_merchantGachaMonsterImages;

	[SerializeField]
	private GameObject m_merchantRareGacha;

	[SerializeField]
	private GameObject[] m_merchantRareGachaMonsterImages;

	[SerializeField]
	private GameObject m_merchantSpecialGacha;

	[SerializeField]
	private GameObject[] m_merchantSpecialGachaMonsterImages;

	[SerializeField]
	private GameObject m_closeButton;

	[SerializeField]
	private UILabel m_purchaseButtonLabel;

	[SerializeField]
	private GameObject m_gachaSummonListButton;

	[SerializeField]
	private GameObject m_merchantVipCard;

	[SerializeField]
	private UISprite m_merchantVipCardBg;

	[SerializeField]
	private UILabel m_vipCardTimer_L_Label;

	[SerializeField]
	private UILabel m_vipCardTimer_L_LabelShadow;

	[SerializeField]
	private UILabel m_vipCardTimer_S_Label;

	[SerializeField]
	private UILabel m_vipCardTimer_S_LabelShadow;

	[SerializeField]
	private GameObject m_merchantMonthly;

	[SerializeField]
	private UILabel m_monthlyTimer_L_Label;

	[SerializeField]
	private UILabel m_monthlyTimer_L_LabelShadow;

	[SerializeField]
	private UILabel m_monthlyTimer_S_Label;

	[SerializeField]
	private UILabel m_monthlyTimer_S_LabelShadow;

	/// <summary>
	/// The offer chosen by Initialize for the crystal-based types. The labels, purchases and
	/// success handlers read it, and OnFinal clears it.
	/// </summary>
	private SecretCrystalMerchantItem m_currentCrystalItem;

	private SecretGachaMerchantItem m_currentGachaItem;

	/// <summary>
	/// The last remaining-seconds value drawn. Both countdowns read and write it.
	/// </summary>
	private int m_vipCardlastRemTime;

	/// <summary>
	/// Set only by successGachaPlay. When it is true, OnFinal keeps the gacha offer.
	/// </summary>
	private bool playGachaApiFlag;

	/// <summary>
	/// Holds the 16 messages from setCrystalMessageList for the two Fujiwara panels.
	/// </summary>
	private List<string> m_crystalMessagesList = new List<string>();

	/// <summary>
	/// Set at the start of the purchase and list actions. While it is true, OnClick_Close,
	/// OnPurchase, OnGachaList and Hide return at once.
	/// </summary>
	private bool isLock;

	/// <summary>
	/// Gacha settings copied in OnPurchase for the later request and its success handler.
	/// </summary>
	private int gachaThemeId;

	private int gachaCount;

	private int gachaMinRare;

	private int gachaMaxRare;

	/// <summary>
	/// Item id for the bonus crystal request, stored before the quick buy opens.
	/// </summary>
	private int crystalItemId;

	/// <summary>
	/// The crystal total read in Initialize and passed to the confirmation modal.
	/// </summary>
	private int baseTotalCrystal;

	/// <summary>
	/// Values are compared by name throughout. Initialize hides the window for any value that has
	/// no branch.
	/// </summary>
	public enum MERCHANT_TYPE
	{
		CRYSTAL,
		CRYSTAL_CAMPAIGN,
		GACHA,
		RARE_GACHA,
		SPECIAL_GACHA,
		FUJIWARA_FIRST,
		FUJIWARA_SECOND,
		VIPCARD_CAMPAIGN,
		CRYSTAL_MONTHLY,
		ARENA_FREE_PASS
	}
}
