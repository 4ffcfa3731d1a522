using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class PurchaseManager : Singleton<PurchaseManager>
{
	
	private NpPurchaseAuMarket m_purchaseAuMarket;

	private APIAccessCallbackChecker m_callbackChecker;

	// Callback主要
	private string m_productId;
	private Component m_Component;
	private string m_successCall;
	private string m_faildCall;
	private string m_cancelCall;

	private static NpPurchaseParentController.requestCallback m_rqItemListCbMethod;
	private static NpPurchaseParentController.requestErrorCallback m_rqItemListCbErrorMethod;

	// au課金用
	private string m_errorCode;
	private const string ERROR_CODE_CANCEL = "101";

	void Awake()
	{
		m_callbackChecker = gameObject.GetComponent<APIAccessCallbackChecker>();
		if (m_callbackChecker == null)
		{
			m_callbackChecker = gameObject.AddComponent<APIAccessCallbackChecker>();
		}
		
		if (this != PurchaseManager.Instance)
		{
			Debug.LogError("PurchaseManager Awake DoubleInstance"); 
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	private void Clear()
	{
		m_purchaseAuMarket = null;

		m_productId = null;
		m_Component = null;
		m_successCall = null;
		m_faildCall = null;
		m_cancelCall = null;

		m_rqItemListCbMethod = null;
		m_rqItemListCbErrorMethod = null;
		
		m_errorCode = null;
	}

	private void ReSetCallBack()
	{
		m_productId = null;
		m_Component = null;
		m_successCall = null;
		m_faildCall = null;
		m_cancelCall = null;

		m_errorCode = null;
	}

	/// <summary>
	/// 課金のプラットフォームを指定したリリースビルドを作成するか
	/// アプリ内課金を使用しないリリースビルドの作成に対応
	/// </summary>
	public static bool IsPurchaseBuild
	{
		get
		{
			return true;
		}
	}

    /// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		Clear();

		if (m_purchaseAuMarket == null)
		{
			m_purchaseAuMarket = new NpPurchaseAuMarket();
		}
		m_purchaseAuMarket.Init( () =>
		{
			Debug.Log("#=#=# Init success");
			RetryTransaction();
		});
	}

	/// <summary>
    /// 購入初期化
    /// </summary>
    /// <param name="successCall">The success call.</param>
    /// <param name="errorCall">The error call.</param>
    public void Init(NpPurchaseParentController.RetryTransactionSuccessCallback successCall, NpPurchaseParentController.RetryTransactionErrorCallback errorCall)
    {
#if UNITY_ANDROID || UNITY_IOS
        if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.AU)
        {
            Debug.LogError("use Init(). Don't call me at au platform!");
        }
#endif

        Clear();

        NpPurchaseParentController.SetPurchaseId(GetPurchaseActivityId());
        NpPurchaseController.PurchaseInit(GetPubKeyString(), successCall, errorCall);
    }
    
	/// <summary>
    /// 購入
    /// </summary>
    /// <param name="productId">Product id.</param>
    /// <param name="client">Client.</param>
    /// <param name="strSuccessCB">Str success CB.</param>
    /// <param name="strErrorCB">Str error CB.</param>
    /// <param name="strCancelCB">Str cancel CB.</param>
    public void Purchase( string productId, Component client, string strSuccessCB, string strErrorCB, string strCancelCB )
	{
	
		if(DeviceBridge.Platfortm == DeviceBridge.PLATFORM.AU)
		{
			ReSetCallBack();
			
			m_productId = productId;
			m_Component = client;
			m_successCall = strSuccessCB;
			m_faildCall = strErrorCB;
			m_cancelCall = strCancelCB;
			
			m_purchaseAuMarket.Purchase(productId, 
				(NpAuMarketReceiptData receiptData) => {
					SetPurchaseRequest(receiptData, "EndTransaction", "CbFaildFromGameServer");
					Debug.Log("### request for Gameserver ###");
				}, 
				(resultCode) =>  {
					if (resultCode != null && resultCode.Equals(ERROR_CODE_CANCEL))
					{
						CbCancell();
					}
					else
					{
						Debug.Log("### au側　課金処理失敗　###");
						m_errorCode = resultCode;
						CbFaildFromGameServer();
					}
				}
			);
		}
		else
		{
			APIAgent.Instance.AccessPurchase(productId, client, strSuccessCB, strErrorCB, strCancelCB);
		}
	}

	/// <summary>
	/// 商品情報取得
	/// </summary>
	/// <param name="method">Method.</param>
	/// <param name="errorMethod">Error method.</param>
	/// <param name="productList">Product list.</param>
	public void RequestProducts(NpPurchaseParentController.requestCallback method, NpPurchaseParentController.requestErrorCallback errorMethod, string[] productList)
	{
#if UNITY_ANDROID || UNITY_IOS
		if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.AU)
		{
			m_rqItemListCbMethod = method;
			m_rqItemListCbErrorMethod = errorMethod;
			
			_getListSuccess();
		}
		else
		{
			NpPurchaseController.RequestProducts( method, errorMethod, productList );
		}
#endif
	}

	/// <summary>
	/// トランザクションのリトライ
	/// </summary>
	public void RetryTransaction()
	{
		if(DeviceBridge.Platfortm == DeviceBridge.PLATFORM.AU)
		{
			Debug.Log("### au platform ###");
			ReSetCallBack();
			
			if (m_purchaseAuMarket == null)
			{
				Debug.Log("### m_purchaseAuMarket is null ###");
				return;
			}
			m_purchaseAuMarket.RetryTransaction(
				(isReceiptExist, receiptData) => {
					if (isReceiptExist)
					{
						Debug.Log("### 未完了 Transaction 有り ###");
						m_productId = receiptData.ItemId;
						SetPurchaseRequest(receiptData, "EndTransaction", "CbRetryFaild");
					}
					else
					{
						Debug.Log("### Transaction 無し ###");
					}
				}, 
				(resultCode) => {
					Debug.Log("### Transaction check 失敗 ###");
					m_errorCode = resultCode;
					purchaseRetryError(-1, string.Empty, resultCode);
				}
			);
		}
		else
		{
#if UNITY_ANDROID || UNITY_IOS
			NpPurchaseController.RetryTransaction(purchaseRetrySuccess, purchaseRetryError);
#endif
		}
	}

	/// <summary>
	/// トランザクションを閉じる
	/// </summary>
	private void EndTransaction()
	{
		Debug.Log("### Transaction 終了処理 ###");
		
		if (DeviceBridge.Platfortm != DeviceBridge.PLATFORM.AU)
		{
			Debug.LogError("use Init(). Don't call me at au platform!");
			return;
		}
		
		if (m_purchaseAuMarket == null)
		{
			return;
		}
		
		m_purchaseAuMarket.SuccessPurchase(
			() => {
				EndTransactionSuccess();
			},
			(resultCode) => {
				if (m_Component != null)
				{
					m_errorCode = resultCode;
					CbFaildFromGameServer();
				}
				else
				{
					CbRetryFaild();
				}
			}
		);
	}

	/// <summary>
    /// 鍵情報を取得する
    /// </summary>
    /// <returns>鍵情報</returns>
    private string GetPubKeyString()
    {
        string s1 = Encipher.Decrypt("");
        string s2 = Encipher.Decrypt("");
        string s3 = Encipher.Decrypt("");
        return s1 + s2 + s3;
    }

	/// <summary>
	/// プラットフォームによってActivityIdを切り替える
	/// </summary>
	/// <returns>Activity id.</returns>
	private string GetPurchaseActivityId()
	{
		string ret = string.Empty;
		switch (DeviceBridge.Platfortm)
		{
		case DeviceBridge.PLATFORM.AU:
			ret = 60107.ToString("D6");
			break;

		case DeviceBridge.PLATFORM.GOOGLE_PLAY:
			ret = "060102";
			break;
		case DeviceBridge.PLATFORM.UNSUPPORTED:
			ret = string.Empty;
			break;
			
		default:
			ret = "060103";
			break;
		}

		return ret;
	}
	
	#region Callback
	/// <summary>
	/// ゲーム側実行失敗
	/// </summary>
	void CbFaildFromGameServer()
	{
		DebugEx.LogLime("auDebug ゲーム側戻り失敗");
		
		if (m_errorCode != null)
		{
#if UNITY_EDITOR || DEVELOPMENT_BUILD
			UnityEngine.Debug.LogError("au_purchase error : " + m_errorCode);
#endif
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeTitleKey("ERROR_BUY_CRYSTAL", string.Empty));
			string format = UIManager.LocalizeKey("ERROR_BUY_CRYSTAL", "{0}");
			param.Add("Message", UIUtil.Format(format, m_errorCode) );

			UIWindow window = UIManager.ShowModal("ModalMessage", param) as UIWindow;
			window.CloseOnOutsideTouch = false;
		}
		else
		{
#if UNITY_EDITOR || DEVELOPMENT_BUILD
			UnityEngine.Debug.LogError("au_purchase error : errorCode is null");
#endif
		}

		if(m_Component != null && !string.IsNullOrEmpty(m_faildCall))
		{
			m_Component.SendMessage(m_faildCall);
			m_faildCall = null;
		}
	}
	
	void CbCancell()
	{
		DebugEx.LogLime("auDebug 購入キャンセル");
		
		if(m_Component != null && !string.IsNullOrEmpty(m_cancelCall))
		{
			m_Component.SendMessage(m_cancelCall);
			m_cancelCall = null;
		}
	}
	
	void CbRetrySuccess()
	{
		// 未完了処理が特に必要ない可能性があるため未記述
	}
	
	void CbRetryFaild()
	{
		DebugEx.LogLime("auDebug リトライ失敗");
	}
	#endregion


	#region au ModuleCallback
	
	public void purchaseRetrySuccess(int retryState, string responseSt)
	{
		m_callbackChecker.AddToCallbackList(_purchaseRetrySuccess, retryState, responseSt);
	}
	
	public void purchaseRetryError(int retryState, string responseSt, string errorCode)
	{
		DebugEx.LogLime("### do purchaseRetryError ");
		
#if UNITY_EDITOR || DEVELOPMENT_BUILD
		if (retryState != 201)
		{
			UnityEngine.Debug.LogError("purchaseRetryError: retryState=" + retryState + " errCode=" + errorCode);
		}
#endif
		m_callbackChecker.AddToCallbackList(_purchaseRetryError, retryState, responseSt, errorCode);
	}
	
	private void _purchaseRetryError(int state, string res, string errorCode)
	{
		DebugEx.LogLime("### _purchaseRetryError ");
	}

	private void _purchaseRetrySuccess(int retryState, string res)
	{
		DebugEx.LogLime("### retry 完了");
		
		if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.AU)
		{
		}
		else
		{
			string key = Singleton<PurchaseManager>.Instance.GetPurchaseActivityId();
			string productId = null;
			string status = null;
			JSONObject resObj = new JSONObject(res);
			JSONObject reqData = resObj.GetJSONObject("reqData");
			JSONObject resData = resObj.GetJSONObject("resData");
			productId = reqData.GetJSONObject(key).GetString("productId", string.Empty);
			status = resData.GetJSONObject(key).GetString("status", string.Empty);
			
			if (status == "1")
			{
				SetFoxtrackData(productId);
			}
			
			if (masterDataManager.Instance.IsUserDataValid)
			{
				CacheProductInfo cacheInfo = CacheProductMgr.SearchInfo(productId);
				ShopBothUserData userData = masterDataManager.Instance.shopData.GetProduct(productId);

				if (cacheInfo != null && userData != null)
				{
					int amount = masterDataManager.Instance.userDataInfo.StarPiece;
					amount = cacheInfo.NumInGame + amount;

					if (userData.ProductCategoryId == (int)ShopItemInfo.CATEGORY.CRYSTAL)
					{				
						masterDataManager.Instance.userDataInfo.StarPiece = amount;
					}
				}
			}
		}
	}
	#endregion

	#region PurchaseClientCallback


	private void _getListSuccess()
	{
		DebugEx.LogLime("auDebug _getListSuccess");
		
		if(m_rqItemListCbMethod != null)
		{
			m_rqItemListCbMethod(string.Empty);
		}
	}

	private void _getListFaild()
	{
		DebugEx.LogLime("auDebug _getListFaild");
		
		// UI表示要求
		if(m_rqItemListCbErrorMethod != null)
		{
			int resCode = 2;
			string opeId = "999";
			m_rqItemListCbErrorMethod(resCode, opeId);
		}
	}
	#endregion

	
	#region Helper
	// au課金関連
	private string ConvertToBase64(string st)
	{
		byte[] bytes = Encoding.UTF8.GetBytes (st);
		return Convert.ToBase64String (bytes);
	}

	private void SetFoxtrackData(string productId)
	{
		if (productId != null)
		{
			APIAgent.Instance.AddOListProductId(productId);
		}
	}
	
	/// <summary>
	/// (Api)TransactionComplete成功
	/// </summary>
	private void EndTransactionSuccess()
	{
		if (DeviceBridge.Platfortm != DeviceBridge.PLATFORM.AU)
		{
			Debug.LogError("use Init(). Don't call me at au platform!");
			return;
		}
		
		DebugEx.LogLime("auDebug リトライ成功");

		if (masterDataManager.Instance.IsUserDataValid && m_productId != null && !m_productId.Equals(string.Empty))
		{
			ShopBothUserData data = masterDataManager.Instance.shopData.GetProduct(m_productId);

			if (data.ProductCategoryId == (int)ShopItemInfo.CATEGORY.CRYSTAL)
			{
				masterDataManager.Instance.userDataInfo.StarPiece += data.ItemNum;
			}
			SetFoxtrackData(m_productId);
		}
		
		// ここは別件で処理がわけられているので、アクセスポイントを分離していません
		if(m_Component != null && !string.IsNullOrEmpty(m_successCall))
		{
			m_Component.SendMessage(m_successCall);
			m_successCall = null;
		}
		else
		{
			// リトライ直後の環境でのみ処理を行います
			int retryState = 1;
			purchaseRetrySuccess(retryState, string.Empty);
		}
	}
	
	/// <summary>
	/// やりとりリクエスト発行
	/// </summary>
	/// <param name="receiptData">Receipt data.</param>
	/// <param name="success">Success.</param>
	/// <param name="faild">Faild.</param>
	private void SetPurchaseRequest(NpAuMarketReceiptData receiptData, string success, string faild)
	{
		APIAccessParameter param = new APIAccessParameter();
		APIRequestCreater reqParam = new APIRequestCreater();

		reqParam.Add("productId", receiptData.ItemId);
		reqParam.Add("receiptData", ConvertToBase64(receiptData.Receipt));
		reqParam.Add("signature", receiptData.Signature);
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(GetPurchaseActivityId(), reqParam.RequestValue() );

		param.m_oDictRequest = dic;
		
		APIAgent.Instance.Access(APIAccessId.ID.SHOP_PURCHASE_AU, this, success, faild, param, false);
	}
	
	/// <summary>
	/// 端末側の価格情報を更新する
	/// </summary>
	private void UpdatePurchaseItem(List<CacheProductInfo> platformInfo)
	{
		if (platformInfo == null)
		{
			return;
		}
		if (masterDataManager.Instance.shopData == null)
		{
			DebugEx.LogLime("shop data is null");
			return;
		}

		ShopBothUserData starPieceUserData = masterDataManager.Instance.shopData.shopStarPieceUserDataForFirst;
		ShopBothUserData[] defaultUserData = masterDataManager.Instance.shopData.shopDefaultUserDataArray;
		ShopBothUserData[] recommendUserData = masterDataManager.Instance.shopData.shopRecommendUserDataArray;

		foreach (CacheProductInfo info in platformInfo)
		{
			if (starPieceUserData != null)
			{
				if (info.ProductId.Equals(starPieceUserData.ProductId))
				{
					starPieceUserData.Price = info.PriceNumber;
				}
			}
			
			if (defaultUserData != null)
			{
				for (int i = 0; i < defaultUserData.Length; i++)
				{
					if (info.ProductId.Equals(defaultUserData[i].ProductId))
					{
						defaultUserData[i].Price = info.PriceNumber;
					}
				}
			}

			if (recommendUserData != null)
			{
				for (int i = 0; i < recommendUserData.Length; i++)
				{
					if (info.ProductId.Equals(recommendUserData[i].ProductId))
					{
						recommendUserData[i].Price = info.PriceNumber;
					}
				}
			}
		}
	}
	#endregion
}
