/*
 * Shows the player's user code, the issued transfer code and its expiry, and lets the player issue
 * a new code and save a screenshot of it. Awake empties the stored transfer code, and Update reads
 * the shared transfer data every frame, so the issued-code panel under goHider replaces the
 * transfer button as soon as a code is present. ButtonTransfer sends the issue request. GetOK then
 * starts CallScreenshot, which captures the screen into the device Download folder and shows a
 * message overlay that closes on tap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransferPrintDialog : UIWindow
{
	public GameObject goHider;
	public GameObject m_btnTransfer;

	[SerializeField]
	private UILabel V_ID;
	[SerializeField]
	private UILabel V_CODE;
	[SerializeField]
	private UILabel V_AVAILABLE;
	[SerializeField]
	private UILabel m_description;

	/// <summary>
	/// True once a transfer code is present; it decides which of goHider and m_btnTransfer Update
	/// shows.
	/// </summary>
	private bool m_isPrinted;

	/// <summary>
	/// APIアクセス中
	/// </summary>
	private bool m_apiLock = false;

	protected void Awake()
	{
		UserEtcData etc = masterDataManager.Instance.userEtcData;
		// Starting with an empty code keeps the window in the not-issued state until a request
		// returns a code.
		etc.transferData.TransferCode = string.Empty;
	}

	// ポップアップ表示に渡すデータ取得
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		V_AVAILABLE.text = string.Empty;
		masterDataManager.Instance.userEtcData.InitTransferInfo();

		if( goHider != null)
		{
			// When goHider is assigned, the expiry label is taken from its child named
			// V_AVAILABLE.
			V_AVAILABLE = goHider.transform.FindChild("V_AVAILABLE").GetComponent<UILabel>();
		}


		if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.PC) {
			UIUtil.SetText(m_description, UIManager.LocalizeKey("PC_TRANSFER_DATAMESSAGE"));
		}
	}
	
	protected void Update()
	{
		UserEtcData etc = masterDataManager.Instance.userEtcData;

		if( V_ID != null){
			V_ID.text = masterDataManager.Instance.userDataInfo.UserCode;
		}

		if( V_CODE != null)
		{
			// ※XMLからパスワード取れないので応急処置
			if( string.IsNullOrEmpty( etc.transferData.TransferCode ) )
			{	
				// 未発行
				m_isPrinted = false;
			}else{
				// トランスファコード表示
				V_CODE.text = etc.transferData.TransferCode;
				// 発行済み
				m_isPrinted = true;
			}
		}

		if( V_AVAILABLE != null)
		{
			if( etc.transferData.ExpireTime == string.Empty )
			{
				// ※XMLからパスワード取れないので応急処置
				V_AVAILABLE.text = string.Empty;
			}else{
				// スクロール有効期間までの残時間
				V_AVAILABLE.text = CalcTimeString.GetLocalTime( etc.transferData.ExpireTime);
			}
		}

		//非表示
		if( goHider != null && m_btnTransfer != null){

			// Both are turned off first so that exactly one ends up active each frame.
			goHider.SetActive(false);
			m_btnTransfer.SetActive(false);
		
			if( m_isPrinted ){
				goHider.SetActive(true);
			}else{
				m_btnTransfer.SetActive(true);
			}
		}
	}

	/// <summary>
	/// [引継ぎ]ボタン
	/// </summary>
	public void ButtonTransfer()
	{
		GetTransferCode(this);
	}

	#region トランスファーコード

	/// <summary>
	/// トランスファーコード発行
	/// </summary>
	public void GetTransferCode(UnityEngine.Component client)
	{
		Debug.Log("GUITransfer print!!");

		//全マスク ショートタッチ対策  ==========================
		if( m_apiLock == true ){
			return;
		}
		m_apiLock = true;
		
		// GetTransCode クライアントと コールバック関数を渡す
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_TRANSFER_CODE, client,"GetOK","GetFail");
	}

	/// <summary>
	/// [コールバック]失敗
	/// APIから取得失敗時コールバック
	/// </summary>
	public void GetFail()
	{
		m_apiLock = false;

		Debug.Log("GET TRANSFER CODE FAIL!!!");
	}

	/// <summary>
	/// [コールバック]成功
	/// APIから取得成功時コールバック
	/// </summary>
	public void GetOK()
	{
		m_apiLock = false;

		Debug.Log("GET TRANSFER CODE SUCCESS!!!");

		StartCoroutine( CallScreenshot() );
		
	}

	private IEnumerator CallScreenshot()
	{
		V_CODE.text =  masterDataManager.Instance.userEtcData.transferData.TransferCode;
		// Updates the label immediately and waits briefly so the new code is drawn before the
		// capture.
		V_CODE.Update();

		//更新タイミングウエイト
		yield return new WaitForSeconds( 0.05f );

		//ダウンロードフォルダがなければ作る
		if( System.IO.Directory.Exists( "/mnt/sdcard/Download" ) == false )
		{
			System.IO.Directory.CreateDirectory( "/mnt/sdcard/Download" ); 
		}

		//ダウンロードフォルダがあったらキャプチャ
		if( System.IO.Directory.Exists("/mnt/sdcard/Download") == true )
		{
			Application.CaptureScreenshot("../../../../Download/ES_TransferCode.png" );
		}
		else
		{
			yield break;
		}

		yield return new WaitForSeconds( 0.05f );

		//=================
		//ポップアップ開始
		//=================

		//Popup文字
		string aSavePath = "ES_TransferCode儲存於\n/mnt/sdcard/Download/ES_TransferCode.png";

		// The overlay message stays until tapped; OnTap closes it.
		TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay", null).GetComponent<TutorialOverlayManager>(); 
		TOM.ShowMessage(aSavePath, TutorialOverlayManager.Middle, true);

		//タッチしたらポップアップを閉じる
		TOM.OnTap = delegate()
		{
			// オーバーレイ・グレースケール破棄
			UIManager.CloseOverlay("TutorialOverlay");

			return;
		};
	}

	#endregion

	// Backボタン押下
	public void BackButton()
	{
		OnBack();
	}
}
