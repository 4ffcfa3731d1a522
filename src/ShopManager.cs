/*
 * Static helpers that build parameter dictionaries and open PopupShop or PopupQuickBuy. Both
 * OpenShop overloads end in Show. When the shop closes, Show checks the current balance with
 * HasMoney against needNum and calls either the success or the cancel callback. ShowNoMoneyPop
 * asks the player first and then opens the matching shop tab. GetScrollProductId finds the
 * smallest pack that covers a shortfall. The invite flag is only stored here for other code to
 * read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ショップ（PopupShop）とクイック購入（PopupQuickBuy）の開き方をまとめたクラス
public class ShopManager
{
	// ショップをどこから開いたか
	public enum FromWhrere
	{
		NONE,
		FROM_HEADER,
		FROM_FOOTER,
	}

	static bool s_displayInviteDialog = false;		// ショップを閉じたときに招待ダイアログを出すか

	public static void SetDisplayInviteDialog(bool display)
	{
		s_displayInviteDialog = display;
	}

	public static bool IsDisplayInviteDialog()
	{
		return s_displayInviteDialog;
	}

	/// <summary>
	/// ショップを開きます。needNum（足りない分を含めた必要数）が 0 より大きければ、閉じたときに足りていれば successCB、足りなければ cancelCB を呼びます。
	/// </summary>
	/// <param name="shopType">開くタブ</param>
	/// <param name="crystalOnly">クリスタルの商品だけを出す</param>
	/// <param name="quickFail">閉じたときに必ず呼ぶ</param>
	/// <param name="isSaleCrystal">クリスタルのセール表示</param>
	/// <param name="enableInvite">閉じたときに招待ダイアログを出せるなら出す</param>
	/// <param name="from">どこから開いたか</param>
	/// <param name="needNum">必要なクリスタル（マナショップならマナ）の数（-1 で指定なし）</param>
	/// <param name="blurPrevious">後ろのウィンドウをぼかす</param>
	public static void OpenShop(PopupShop.SHOP_LIST_TYPE shopType, bool crystalOnly = false, Action successCB = null, Action cancelCB = null,
		Action quickFail = null, bool isSaleCrystal = false, bool enableInvite = false, FromWhrere from = FromWhrere.NONE, int needNum = -1, bool blurPrevious = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("ShopType", shopType);
		data.Add("IsSaleCrystal", isSaleCrystal);
		data.Add("from", from);
		if (quickFail != null) data.Add("QuickFail", quickFail);
		if (enableInvite) data.Add("EnableInviteDialog", true);

		// The currency follows the tab: MANASHOP means mana, and every other tab means crystals.
		GachaData.GachaPrice price = shopType == PopupShop.SHOP_LIST_TYPE.MANASHOP ? GachaData.GachaPrice.Mana : GachaData.GachaPrice.Crystal;
		if (needNum > 0)
		{
			// The key follows the currency. For example, MANASHOP with needNum 500 adds needMana =
			// 500. Nothing is added for -1 or 0.
			data.Add(price == GachaData.GachaPrice.Mana ? "needMana" : "needCrystal", needNum);
		}
		// This static value is set before the popup opens. The productId overload never sets it,
		// so there the last value set stays in effect.
		PopupShop.CrystalOnly = crystalOnly;
		Show(data, successCB, cancelCB, price, needNum, blurPrevious);
	}

	/// <summary>
	/// 指定した商品の所までスクロールしたショップを開きます（productId が空ならおすすめタブ）
	/// </summary>
	public static void OpenShop(string productId, Action successCB = null, Action cancelCB = null, Action quickFail = null, bool isSaleCrystal = false, bool enableInvite = false, FromWhrere from = FromWhrere.NONE)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("ShopType", PopupShop.SHOP_LIST_TYPE.RECOMMEND);
		data.Add("IsSaleCrystal", isSaleCrystal);
		data.Add("from", from);
		// When productId is null or empty, no productId key is sent.
		if (!string.IsNullOrEmpty(productId)) data.Add("productId", productId);
		if (quickFail != null) data.Add("QuickFail", quickFail);
		if (enableInvite) data.Add("EnableInviteDialog", true);
		// A needNum of -1 makes Show always call successCB on close.
		Show(data, successCB, cancelCB, GachaData.GachaPrice.Crystal, -1, false);
	}

	static void Show(Dictionary<string, object> data, Action successCB, Action cancelCB, GachaData.GachaPrice price, int needNum, bool blurPrevious)
	{
		UIManager.ShowModal("PopupShop", data, result =>
		{
			// The check runs at close time with the balance as it is then. For example, with
			// needNum 300 and 250 crystals held, cancelCB runs. A needNum of 0 or less always
			// counts as success. Null callbacks are skipped.
			if (needNum <= 0 || HasMoney(price, needNum))
			{
				if (successCB != null) successCB();
			}
			else if (cancelCB != null)
			{
				cancelCB();
			}
		}, blurPrevious);
	}

	/// <summary>
	/// クリスタルのクイック購入を開きます
	/// </summary>
	public static void OpenCrystalShop(int needCrystal, Action successCB, Action cancelCB = null, Action closeCB = null,
		PopupQuickBuy.QUICKTYPE quickType = PopupQuickBuy.QUICKTYPE.CRYSTAL, Dictionary<string, object> param = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (param != null)
		{
			// The caller's entries are copied first, so the keys set below override any of the
			// same name.
			foreach (KeyValuePair<string, object> pair in param) data[pair.Key] = pair.Value;
		}
		data["QuickType"] = (int)quickType;
		data["NeedCrystal"] = needCrystal;
		// The success and cancel callbacks go into the popup's data for the popup to call; closeCB
		// is called here whenever the popup closes.
		if (successCB != null) data["SuccessCB"] = successCB;
		if (cancelCB != null) data["CancelCB"] = cancelCB;
		UIManager.ShowModal("PopupQuickBuy", data, result =>
		{
			if (closeCB != null) closeCB();
		});
	}

	/// <summary>
	/// 所持しているクリスタル・マナが need 以上あるか（それ以外の支払いは常に true）
	/// </summary>
	public static bool HasMoney(GachaData.GachaPrice price, int need)
	{
		// Crystals and mana give false when there is no user data. Any other price type returns
		// true without looking at the user.
		userData user = masterDataManager.Instance.userDataInfo;
		switch (price)
		{
		case GachaData.GachaPrice.Crystal:
			return user != null && user.StarPiece >= need;
		case GachaData.GachaPrice.Mana:
			return user != null && user.Gamemoney >= need;
		}
		return true;
	}

	/// <summary>
	/// 足りないことを知らせ、「はい」ならショップを開きます
	/// </summary>
	public static void ShowNoMoneyPop(GachaData.GachaPrice price, int need, string title, string message, Action closeCB)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Title", title);
		param.Add("Message", message);
		param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
		UIManager.ShowModal("ModalMessage", param, result =>
		{
			// Only a "success" response opens the shop; a null result or any other response just
			// calls closeCB.
			if (result != null && result.ContainsKey("Response") && (string)result["Response"] == "success")
			{
				PopupShop.SHOP_LIST_TYPE type = price == GachaData.GachaPrice.Mana ? PopupShop.SHOP_LIST_TYPE.MANASHOP : PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP;
				// closeCB is passed as both the success and the cancel callback, so the caller
				// continues the same way whether or not enough was bought. need is used as the
				// shop's needNum.
				OpenShop(type, false, closeCB, closeCB, null, false, false, FromWhrere.NONE, need);
			}
			else if (closeCB != null)
			{
				closeCB();
			}
		});
	}

	/// <summary>
	/// 足りない分を一度で買える一番小さい商品の ID（足りているか、見つからなければ空）
	/// </summary>
	public static string GetScrollProductId(ShopData.SHOP_TAB_TYPE tabType, int needCrystal, int needMana)
	{
		ShopData shop = masterDataManager.Instance.shopData;
		userData user = masterDataManager.Instance.userDataInfo;
		// Returns an empty string when shop or user data is not loaded.
		if (shop == null || user == null) return string.Empty;

		int lack;
		AssetData.CATEGORY category;
		// Crystals take priority when both needs are positive. For example, needCrystal 100 with
		// 30 held gives a lack of 70.
		if (needCrystal > 0)
		{
			lack = needCrystal - user.StarPiece;
			category = AssetData.CATEGORY.STAR_PIECE;
		}
		else if (needMana > 0)
		{
			lack = needMana - user.Gamemoney;
			category = AssetData.CATEGORY.GAME_MONEY;
		}
		else
		{
			return string.Empty;
		}
		// The player already has enough, so there is nothing to scroll to.
		if (lack <= 0) return string.Empty;

		// Every tab other than RECOMMEND uses the default array.
		ShopBothUserData[] list = tabType == ShopData.SHOP_TAB_TYPE.RECOMMEND ? shop.shopRecommendUserDataArray : shop.shopDefaultUserDataArray;
		ShopBothUserData best = null;
		foreach (ShopBothUserData item in list)
		{
			// Skips items of the other currency and items smaller than the lack. Among the rest
			// the smallest wins: a lack of 70 with packs of 50, 100 and 300 picks 100. Because the
			// comparison is strict, a tie keeps the item found first.
			if (item == null || item.ProductCategoryId != (int)category || item.ItemNum < lack) continue;
			if (best == null || item.ItemNum < best.ItemNum) best = item;
		}
		return best != null ? best.ProductId : string.Empty;
	}
}
