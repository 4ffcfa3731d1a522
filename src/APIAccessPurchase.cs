/*
 * Runs one in-app purchase as a step machine advanced by repeated Update calls. SetAccess stores
 * the product id and the success, error and cancel callback names, and moves to PURCHASE; the next
 * Update starts the store purchase and parks in WAIT_FOR_RESULT. The store's success, error and
 * cancel callbacks only queue handlers on the shared callback checker, and those handlers move the
 * step forward. Success and cancel pick the matching client callback and finish at once, while
 * errors report, show a dialog and wait in WAIT_FOR_ERROR until it closes. ActionForEnd then calls
 * the client and resets the step to INVALID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class APIAccessPurchase : APIAccessBase {
	private enum STEP
	{
		INVALID,
		PURCHASE,
		WAIT_FOR_RESULT,
		SUCCESS,
		PRODUCT_ERROR,
		PURCHASE_ERROR,
		CANCEL_ERROR,

		WAIT_FOR_ERROR,
	}
	private STEP m_eStep;
	private string m_oStrProductId;
	private APIAccessCallbackChecker m_callbackChecker;

	// キャンセル時のコールバック名
	private string m_strCallbackForCancel;

	// エラーコード
	private string m_errorCode;

	// エラーコードが取得できなかったとき
	const string DEFAULT_ERROR_CODE = "500";

	// エラーコードに値がなかったとき
	const string EMPTY_ERROR_CODE = "501";

	public APIAccessPurchase()
	{
		Reset();
		m_callbackChecker = APIAgent.Instance.CallbackChecker;
	}

	public override void Reset()
	{
		base.Reset();
		// Starts at "500" so a product error raised before any error callback still shows a code;
		// an error callback later overwrites it.
		m_errorCode = DEFAULT_ERROR_CODE;
		m_eStep = STEP.INVALID;
		m_oStrProductId = null;
	}

	public void SetAccess( string productId, Component client, string strSuccessCB, string strErrorCB, string strCancelCB )
	{
		// Reset runs before the new values are stored because it nulls the product id and sets the
		// step to INVALID; calling it afterwards would erase this request.
		Reset();
		//親クラスのメソッド呼び出し
		base.SetAccess(client, strSuccessCB, strErrorCB);

		m_strCallbackForCancel = strCancelCB;
		m_oStrProductId = productId;
		m_eStep = STEP.PURCHASE;
	}

	public override bool IsValid()
	{
		return m_eStep != STEP.INVALID;
	}

	public override bool IsBlockUI()
	{
		// Blocks input from PURCHASE until an error dialog is up; WAIT_FOR_ERROR is excluded so
		// the dialog can be used.
		return m_eStep != STEP.INVALID && m_eStep != STEP.WAIT_FOR_ERROR;
	}

	public override IEnumerator Update()
	{
		switch (m_eStep)
		{
			case STEP.PURCHASE:
				NpPurchaseController.Purchase(m_oStrProductId, true, cbSuccessForPurchase, cbErrorForPurchase, cbCancelForPurchase);
				// Moving on at once means a later Update never starts a second purchase while the
				// store is still answering.
				m_eStep = STEP.WAIT_FOR_RESULT;
				break;

			case STEP.WAIT_FOR_RESULT:
				break;

			case STEP.SUCCESS:
				SetCallbackForSuccess();
				ActionForEnd(null);
				break;

			case STEP.PRODUCT_ERROR:
				string errorTitle = UIManager.LocalizeKey("ERROR_PRODUCT_TITLE", "商品エラー");
				string errorMessage = UIManager.LocalizeKey("ERROR_PRODUCT_DETAIL", "商品の確認に失敗しました。｜申し訳ございませんが、エラーコードを｜記載の上お問い合わせください");
				string errorCodeProduct = m_errorCode;

				//アナライズ
				UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.PURCHASE_ERR, "API_DIALOG_PURCHASE", errorCodeProduct, errorTitle, "_PRODUCT", null);

				SetDialog(errorTitle, errorMessage, errorCodeProduct, ActionForEnd, true, false, false);
				// Parking here stops later Updates from reopening the dialog; ActionForEnd, passed
				// as the dialog's close action, ends the access.
				m_eStep = STEP.WAIT_FOR_ERROR;
				break;

			case STEP.PURCHASE_ERROR:
				string errorTitlePurchase = UIManager.LocalizeTitleKey("ERROR_BUY_CRYSTAL", "購入エラー");
				string errorMessagePurchase = UIManager.LocalizeKey("ERROR_BUY_CRYSTAL", "通信エラーが発生しましたが課金処理が正常に行われている場合、クリスタルは付与されていますアプリを再起動してからご確認ください");
				errorMessagePurchase = UIUtil.ReplaceLine(errorMessagePurchase);
				string errorCodePurchase = m_errorCode;

				// An error callback may store a null or empty code; for example "" becomes "501"
				// here, while a code never set stays "500".
				if (string.IsNullOrEmpty(errorCodePurchase))
				{
					errorCodePurchase = EMPTY_ERROR_CODE;
				}

			errorMessagePurchase = UIUtil.Format(errorMessagePurchase, errorCodePurchase);

			//アナライズ
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.PURCHASE_ERR, "API_DIALOG_PURCHASE", errorCodePurchase, errorTitlePurchase, "_PURCHASE", null);

			var param = new Dictionary<string, object>();
				param.Add("Title", errorTitlePurchase);
				param.Add("Message", errorMessagePurchase);
				UIManager.ShowModal("ModalMessage", param, 
					(cb => ActionForEnd(null)), false);

				m_eStep = STEP.WAIT_FOR_ERROR;
				break;

			case STEP.CANCEL_ERROR:
				SetCallbackForCancel();
				ActionForEnd(null);
				break;

			case STEP.WAIT_FOR_ERROR:
				break;
		}
		return null;
	}

	protected void SetCallbackForCancel()
	{
		// Overwrites the end callback name in the base class, so CallbackForClient calls the
		// cancel handler instead of the success or error one.
		m_strCallbackForEnd = m_strCallbackForCancel;
	}

	// 課金成功時の処理
	private void cbSuccessForPurchase( string responseSt)
	{
		// Queues the handler on the shared checker rather than changing the step inside the store
		// callback, so the step changes when the checker runs its list.
		m_callbackChecker.AddToCallbackList( new System.Action<string>(_cbSuccessForPurchase), responseSt);
	}

	private void _cbSuccessForPurchase( string responseSt)
	{
		APIAgent.Instance.purchaseRetrySuccess(0, responseSt);
		m_eStep = STEP.SUCCESS;
	}

	private void cbErrorForPurchase( int purchaseState, string responseSt, string errotCode)
	{
		m_callbackChecker.AddToCallbackList( new System.Action<int, string, string>(_cbErrorForPurchase), purchaseState, responseSt, errotCode);
	}

	private void cbCancelForPurchase()
	{
		// キャンセルされた場合
		int purchaseState = -1;
		m_callbackChecker.AddToCallbackList( new System.Action<int>(_cbCancelForPurchase), purchaseState);
	}

	private void _cbErrorForPurchase( int purchaseState, string responseSt, string errorCode)
	{
		// Stored as given, even when null or empty; the PURCHASE_ERROR case replaces those with
		// "501".
		m_errorCode = errorCode;
		// 購入エラー発生
		m_eStep = STEP.PURCHASE_ERROR;
	}

	private void _cbCancelForPurchase(int purchaseState)
	{
		m_eStep = STEP.CANCEL_ERROR;
	}

	private void ActionForEnd( Dictionary<string, object> select )
	{
		CallbackForClient();
		// Reset follows the client callback, so IsValid turns false and this object can be set up
		// again with SetAccess.
		Reset();
	}
}
