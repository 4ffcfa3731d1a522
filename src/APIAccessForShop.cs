/*
 * Builds shop-related requests and applies their responses to masterDataManager.shopData and other
 * managers. Set methods copy fields from APIAccessParameter into the request and tag it with one
 * or more request ids. Several of them also chain requests from the system or gacha helpers onto
 * the same request, so that call refreshes user info, items or the gacha list as well. Update
 * methods read the response by the same id; many are empty and others hand off to the system or
 * gacha handlers. Purchase and age-check requests look up the chosen product in the shop arrays
 * stored by updateOnline_GET_LIST.
 */
using UnityEngine;

public class APIAccessForShop
{
	/// <summary>
	/// ショップ情報取得API
	/// API-01 OAK-2535
	/// </summary>
	public static void setRequestOnline_GET_LIST(APIRequest request, APIAccessParameter param)
	{
		// deviceType is the OS type reported by DeviceBridge. The response fills the first-sale
		// item and the default and recommended arrays in shopData.
		int deviceType		= DeviceBridge.OSType;
		request.AddRequestParam("deviceType", deviceType);

		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_GET_LIST, false);
	}

	/// <summary>
	/// 購入成功ダミーAPI
	/// API-02 OAK-2535
	/// </summary>
	public static void setRequestOnline_DUMMY_PURCHASE(APIRequest request, APIAccessParameter param)
	{
		// Looks up the product by m_nShopAssetIdForPurchase in this order: the default array, then
		// the recommended array, then the first-sale item, but only while IsFirstSaleValid. The
		// first match wins, so an id present in both arrays resolves to the default entry.
		ShopData	shopData = masterDataManager.Instance.shopData;
		ShopBothUserData	shopAssetData = null;
		ShopBothUserData[]	ownDataArray = shopData.shopDefaultUserDataArray;
		ShopBothUserData[]	recommendArray = shopData.shopRecommendUserDataArray;
		for (int i = 0; i < ownDataArray.Length; i++)	{
		if (ownDataArray[i].ShopAssetId == param.m_nShopAssetIdForPurchase)	{
					shopAssetData = ownDataArray[i];
					break;
				}
		}
		if (shopAssetData == null)	{
			for (int i = 0; i < recommendArray.Length; i++)	{
				if (recommendArray[i].ShopAssetId == param.m_nShopAssetIdForPurchase)	{
					shopAssetData = recommendArray[i];
					break;
				}
			}
		}
		if (shopAssetData == null)	{
			if (shopData.IsFirstSaleValid && shopData.shopStarPieceUserDataForFirst.ShopAssetId == param.m_nShopAssetIdForPurchase)	{
				shopAssetData = shopData.shopStarPieceUserDataForFirst;
			}
		}

		// Both values come from the matched entry, and its ItemNum is sent as the purchase count.
		request.AddRequestParam("productId",	shopAssetData.ProductId);
		request.AddRequestParam("purchaseNum",	shopAssetData.ItemNum);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_PURCHASE_FOR_DEBUG, false);
	}


	/// <summary>
	/// 交換所アイテムの交換
		/// Screen Transition Version
	/// API-03 OAK-2535
	/// </summary>
	public static void setRequestOnline_EXCHANGE(APIRequest request, APIAccessParameter param)
	{
		// Only the exchange id is sent. The call below adds the common user info and item requests
		// (ALL) to this same request.
		request.AddRequestParam("shopExchangeId",	param.m_nShopAssetIdForExchange);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_EXCHANGE, false);
		// 後続の通信
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(request, param, APIAccessForSystem.COMMON_REQS.ALL);
	}

	/// <summary>
	/// ステージ衣装用リクエストセット
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_SHOP_STAGE_INFO(APIRequest request, APIAccessParameter param)
	{
		// The stage exchange id goes out alone; updateOnline_SHOP_STAGE_INFO hands the response to
		// QuestManager.
		request.AddRequestParam("shopExchangeId", param.m_nShopExchangeIdForStage);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_STAGE_INFO, false);
	}
	/// <summary>
	/// 交換所アイテムの強制交換
	/// Screen Transition Version
	/// API-07 OAK-2535
	/// </summary>
	public static void setRequestOnline_FORCING_EXCHANGE(APIRequest request, APIAccessParameter param)
	{
		// Shares the SHOP_FORCING_EXCHANGE id with the gacha exchange below. Here the chained
		// common requests add GACHA to ALL.
		request.AddRequestParam("purchaseNum",	param.m_nPurchaseNum);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_FORCING_EXCHANGE, false);
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(
			request, param, APIAccessForSystem.COMMON_REQS.ALL | APIAccessForSystem.COMMON_REQS.GACHA);
	}

	/// <summary>
	/// ガチャアイテムの強制交換
	/// </summary>
	public static void setRequestOnline_GACHA_EXCHANGE(APIRequest request, APIAccessParameter param)
	{
		request.AddRequestParam("purchaseNum", param.m_nPurchaseNum);
		// Uses the same request id as the forcing exchange but chains a gacha play with false
		// instead of user info. updateOnline_GACHA_EXCHANGE passes the same false flag to
		// updateOnline_PLAY.
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_FORCING_EXCHANGE, false);
		APIAccessForGacha.setRequestOnline_PLAY(request, param, false);
	}

	/// <summary>
	/// 年齢認証API
	/// </summary>
	public static void setRequestOnline_CHECK_AGE(APIRequest request, APIAccessParameter param)
	{
		// Uses the same three-step product lookup as the dummy purchase. Only productId and the
		// age type are sent.
		ShopData	shopData = masterDataManager.Instance.shopData;
		ShopBothUserData	shopAssetData = null;
		ShopBothUserData[]	ownDataArray = shopData.shopDefaultUserDataArray;
		ShopBothUserData[]	recommendArray = shopData.shopRecommendUserDataArray;
		for (int i = 0; i < ownDataArray.Length; i++)	{
		if (ownDataArray[i].ShopAssetId == param.m_nShopAssetIdForPurchase)	{
					shopAssetData = ownDataArray[i];
					break;
				}
		}
		if (shopAssetData == null)	{
			for (int i = 0; i < recommendArray.Length; i++)	{
				if (recommendArray[i].ShopAssetId == param.m_nShopAssetIdForPurchase)	{
					shopAssetData = recommendArray[i];
					break;
				}
			}
		}
		if (shopAssetData == null)	{
			if (shopData.IsFirstSaleValid && shopData.shopStarPieceUserDataForFirst.ShopAssetId == param.m_nShopAssetIdForPurchase)	{
				shopAssetData = shopData.shopStarPieceUserDataForFirst;
			}
		}

		request.AddRequestParam("productId",	shopAssetData.ProductId);
		request.AddRequestParam("ageType",		param.m_nShopAgeType);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_CHECK_AGE, false);
	}

	/// <summary>
	/// クリスタル無料配布API
	/// </summary>
	public static void setRequestOnline_GET_BONUS_CRYSTAL(APIRequest request, APIAccessParameter param)
	{
		// One request carries two ids, the bonus crystal grant and the information list.
		// updateOnline_GET_BONUS_CRYSTAL processes only the information list.
		request.AddRequestParam("itemId",	param.m_nShopSaleCrystalItemId);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_GET_BONUS_CRYSTAL, false);
		request.SetRequestId(APIRequest.REQUEST_ID.GET_INFORMATION_LIST, false);
	}

	/// <summary>
	/// アイテム予約確認（更新）API
	/// </summary>
	public static void setRequestOnline_RESERVE_ITEM(APIRequest request, APIAccessParameter param)
	{
		// The reservation item and status are sent together with a common user info request.
		request.AddRequestParam("itemId",	param.m_reserveItemId);
		request.AddRequestParam("status",	param.m_reserveStatus);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_RESERVE_ITEM, false);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO, false);
	}

	/// <summary>
	/// VipCardMerchant情報取得
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_VIPCARD_MERCHANT_INFO(APIRequest request, APIAccessParameter param)
	{
		// ステージID
		request.AddRequestParam("stageId",	param.m_nShopVipCardMerchantInfoStageId);
		// 要求先
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_GET_VIPCARD_MERCHANT_INFO, false);
	}

	/// <summary>
	/// 商品広告ポップアップ表示確認
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_SET_MERCHANT_POPUP_VIEW(APIRequest request, APIAccessParameter param)
	{
		// おすすめ情報ID
		request.AddRequestParam("shopRecommendId",	param.m_nMerchantPopupViewId);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_MERCHANT_POPUP_VIEW, false);
	}

	public static void setRequestOnline_SHOP_RECOMMEND_NOTICE(APIRequest request, APIAccessParameter param)
	{
		// A missing shopProductId is sent as 0.
		int shopProductId	= UIUtil.GetData<int>(param.m_parameterDictionary, "shopProductId", 0);

		request.AddRequestParam("shopProductId", shopProductId);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_RECOMMEND_NOTICE, false);
	}

	public static void setRequestOnline_SHOP_PURCHASE_CHECK(APIRequest request, APIAccessParameter param)
	{
		// A missing productId is sent as an empty string.
		string productId	= UIUtil.GetData<string>(param.m_parameterDictionary, "productId", string.Empty);

		request.AddRequestParam("productId", productId);
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_PURCHASE_CHECK, false);
	}

	/// <summary>
	/// 購入商品リストガチャ
	/// </summary>
	public static void setRequestOnline_GET_PURCHASE_CARD_INFO(APIRequest request, APIAccessParameter param)
	{
		// Only the INFO subset of common requests is chained, plus the gacha list.
		// updateOnline_GET_PURCHASE_CARD_INFO reads both of them.
		APIAccessForSystem.setRequestOnline_GET_USER_INFO_AND_ITEMS(
			request,
			param,
			APIAccessForSystem.COMMON_REQS.INFO
			);
		// ガチャ一覧も更新の必要あり
		request.SetRequestId(APIRequest.REQUEST_ID.GACHA_GET_LIST, false);
	}

	/// <summary>
	/// AU決済(アプリ内課金)
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="param">Parameter.</param>
	public static void setRequestOnline_SHOP_PURCHASE_ANDAPP(APIRequest request, APIAccessParameter param)
	{
		// The three purchase values come from the parameter dictionary, each defaulting to an
		// empty string. Common user info is requested alongside them.
		request.AddRequestParam("id",			UIUtil.GetData<string>(param.m_parameterDictionary, "id",			string.Empty));
		request.AddRequestParam("productId",	UIUtil.GetData<string>(param.m_parameterDictionary, "productId",	string.Empty));
		request.AddRequestParam("receiptData",	UIUtil.GetData<string>(param.m_parameterDictionary, "receiptData",	string.Empty));
		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_PURCHASE_ANDAPP, false);
		request.SetRequestId(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO, false);
	}

	/// <summary>
	/// モンスターパックのクジリストの取得確認（更新）API
	/// </summary>
	public static void setRequestOnline_GET_GACHA_LIST(APIRequest request, APIAccessParameter param)
	{
		// Sends the same deviceType as the shop list request. The response is stored as the
		// monster pack array.
		int deviceType		= DeviceBridge.OSType;
		request.AddRequestParam("deviceType", deviceType);

		request.SetRequestId(APIRequest.REQUEST_ID.SHOP_GET_GACHA_LIST, false);
	}

	/// <summary>
	/// ショップ情報取得API
	/// API-01 OAK-2535
	/// </summary>
	public static void updateOnline_GET_LIST(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SHOP_GET_LIST);
		if(json == null)
		{
			return;
		}

		response_SHOP_GET_LIST response = new response_SHOP_GET_LIST(json);

		if(response == null)
		{
			return;
		}

		ShopData	shopData = masterDataManager.Instance.shopData;
		// The first-sale item and both arrays are replaced together from one response. The
		// purchase and age-check requests search these three.
		shopData.shopStarPieceUserDataForFirst = response.CreateShopBothUserDataForFirst();
		shopData.shopDefaultUserDataArray = response.CreateShopDefaultUserDataArray();
		shopData.shopRecommendUserDataArray = response.CreateShopRecommendUserDataArray();
	}

	/// <summary>
	/// 購入成功ダミーAPI
	/// API-02 OAK-2535
	/// </summary>
	public static void updateOnline_DUMMY_PURCHASE(APIRequestResult result)
	{
	}

	/// <summary>
	/// 交換所アイテムの交換
	/// Screen Transition Version
	/// API-03 OAK-2535
	/// </summary>
	public static void updateOnline_EXCHANGE(APIRequestResult result)
	{
		// Only extraRewardOverall is taken from the exchange response; it overwrites the value in
		// shopData.
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SHOP_EXCHANGE);
		response_SHOP_EXCHANGE	response = new response_SHOP_EXCHANGE(json);

		ShopData	shopData = masterDataManager.Instance.shopData;
		// レスポンスで収集アイテム情報を交換情報に上書きする必要がある
		shopData.extraRewardOverall = response.extraRewardOverall;
	}

	/// <summary>
	/// ステージ衣装用除法格納処理
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_SHOP_STAGE_INFO(APIRequestResult result)
	{
		// The raw stage exchange response is handed to QuestManager, which keeps it.
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SHOP_STAGE_INFO);
		// ショップ交換情報を格納しておく
		QuestManager.Instance.response_SHOP_STAGE_INFO (json);
	}
	/// <summary>
	/// 交換所アイテムの強制交換
	/// Screen Transition Version
	/// API-07 OAK-2535
	/// </summary>
	public static void updateOnline_FORCING_EXCHANGE(APIRequestResult result)
	{
	}

	public static void updateOnline_GACHA_EXCHANGE(APIRequestResult result)
	{
		// Passes the same false flag that setRequestOnline_GACHA_EXCHANGE gives
		// setRequestOnline_PLAY.
		APIAccessForGacha.updateOnline_PLAY(result, false);
	}

	/// <summary>
	/// 年齢認証API
	/// </summary>
	public static void updateOnline_CHECK_AGE(APIRequestResult result)
	{
		JSONObject	json		= result.GetActivityResponse(APIRequest.REQUEST_ID.SHOP_CHECK_AGE);
		response_SHOP_CHECK_AGE	response = new response_SHOP_CHECK_AGE(json);
		// The age error is set on the result when the response reports one or when APIAgent's
		// IsDummyAgeError is on. The dummy switch forces the error path even if the response
		// reports none.
		if (response.IsAgeError() || APIAgent.Instance.IsDummyAgeError)	{
			result.SetErrorForAgeCheck();
		}
	}

	/// <summary>
	/// クリスタル無料配布API
	/// </summary>
	public static void updateOnline_GET_BONUS_CRYSTAL(APIRequestResult result)
	{
		// Only the information list part of the combined request is processed here.
		APIAccessForSystem.updateOnline_GET_INFORMATION_LIST (result);
	}

	/// <summary>
	/// アイテム予約確認（更新）API
	/// </summary>
	public static void updateOnline_RESERVE_ITEM(APIRequestResult result)
	{
	}

	/// <summary>
	/// VipCardMerchant情報取得
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_GET_SHOP_VIPCARD_MERCHANT(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SHOP_GET_VIPCARD_MERCHANT_INFO);
		if(json == null)
		{
			return;
		}

		//推奨無効なのでなくてOK
		masterDataManager.Instance.clearVipCardMerchantInfo();
		// The existing VIP card merchant info was cleared just before this. It stays empty unless
		// the new info has a non-zero ResponseStatus.
		VipCardMerchantInfo resultInfo = new VipCardMerchantInfo(json);
		//通常終了の時だけ推奨情報を差し替える
		if (resultInfo.ResponseStatus != 0)
		{
			masterDataManager.Instance.vipCardMerchantInfo = resultInfo;
		}
	}

	/// <summary>
	/// 商品広告ポップアップ表示確認
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_GET_MERCHANT_POPUP_VIEW(APIRequestResult result)
	{
	}

	public static void updateOnline_SHOP_RECOMMEND_NOTICE(APIRequestResult result)
	{
	}

	/// <summary>
	/// AU決済
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_GET_SHOP_PURCHASE_AU(APIRequestResult result)
	{
	}

	public static void updateOnline_SHOP_PURCHASE_CHECK(APIRequestResult result)
	{
	}

	/// <summary>
	/// 購入商品リストガチャ
	/// </summary>
	public static void updateOnline_GET_PURCHASE_CARD_INFO(APIRequestResult result)
	{
		// User info is applied first, then the gacha list, matching the two parts requested by
		// setRequestOnline_GET_PURCHASE_CARD_INFO.
		APIAccessForSystem.updateOnline_COMMON_GET_USER_INFO(result);
		// ガチャ一覧も更新の必要あり
		APIAccessForGacha.updateOnline_GET_LIST(result);
	}

	/// <summary>
	/// ガチャ更新
	/// </summary>
	public static void updateOnline_UPDATE_USER_GACHA_DATA(APIRequestResult result)
	{
		// ガチャ一覧、ユーザーデータの更新
		APIAccessForGacha.updateOnline_GET_LIST(result);
	}

	/// <summary>
	/// AU決済アプリ内課金確認
	/// </summary>
	/// <param name="result">Result.</param>
	public static void updateOnline_SHOP_PURCHASE_ANDAPP(APIRequestResult result)
	{
	}

	/// <summary>
	/// モンスターパックのクジリストの取得確認（更新）API
	/// </summary>
	public static void updateOnline_GET_GACHA_LIST(APIRequestResult result)
	{
		JSONObject json = result.GetActivityResponse(APIRequest.REQUEST_ID.SHOP_GET_GACHA_LIST);
		if(json == null)
		{
			return;
		}

		response_SHOP_GET_LIST response = new response_SHOP_GET_LIST(json);

		if(response == null)
		{
			return;
		}

		ShopData	shopData = masterDataManager.Instance.shopData;
		// Reuses the shop list parser but keeps only its exchange array, stored as the monster
		// pack list.
		shopData.shopMonsterPackUserDataArray = response.CreateShopExchangeUserDataArray();
	}
} // end class APIAccessForShop
