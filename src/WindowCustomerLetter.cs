/*
 * Support screen. After the opening animation finishes, it sets up the scroll list and adjusts
 * that list's panel depth. Its public handlers open a help page in the browser or prefill a mail
 * form. Each of the three mail handlers builds a Chinese subject and body for one topic: feedback,
 * a game problem, or crystal purchases. Each body ends with a block holding the user code, OS
 * version, device model and app version, and all three go to the single address in m_mail. A
 * tips-lock flag is kept for other code to set and query.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザーレター設定画面
/// </summary>
public class WindowCustomerLetter : UIWindow
{
	//-------------------------------------------
	// SerializeField
	//-------------------------------------------
	[SerializeField] GameObject goListViewObject;

	//-------------------------------------------
	// private 変数
	//-------------------------------------------
	//ユーザーレタースクロールView
	ScrollViewSystem m_ViewSystem;
	//TIPSを開いているか
	bool m_tipsOpenLock = false;
	//message
	string m_mail = "support@mail.example";
	//初期化
	public override void Initialize(Dictionary<string, object> data , Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_tipsOpenLock = false;
		Wait();
	}
	//ウィンドウを閉じる
	public override void OnFinal()
	{
		base.OnFinal();
	}
	void Wait()
	{
		//アニメーション完了待ち→ドロップリスト初期化へ
		StartCoroutine(WaitForAnimation());
	}
	private IEnumerator WaitForAnimation()
	{
		// Two end-of-frame waits give the opening animation time to start before
		// IsAnimationPlaying is polled. The loop then waits one frame at a time until it reports
		// false.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		cb_ListOK();
	}
	private void cb_ListOK()
	{
		// スクロールビューの初期化
		if (m_ViewSystem == null)
		{
			m_ViewSystem = goListViewObject.GetComponent<ScrollViewSystem>();
		}

		m_ViewSystem.Init();
		// Sets the scroll panel's depth relative to this window with an offset of 1; this step is
		// skipped when the view has no scroll view.
		if (m_ViewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(m_ViewSystem.ScrollView.panel, 1);
		}
	}
	//ウィンドウを閉じる
	public override void Hide()
	{
		base.Hide();
	}

	//TIPSウィンドウ開きロック制御
	public void SetTipsOpenWindowLock(bool _lock)
	{
		m_tipsOpenLock = _lock;
	}
	
	//TIPSウィンドウ開きロック有効チェック
	public bool IsLockedTipsWindow()
	{
		return m_tipsOpenLock;
	}
	
	//Q&A
	public void GoQA()
	{
		Application.OpenURL ("http://wiki.example/qa/");
	}
	//お問い合わせ
	public void Gomail1()
	{
		string _title = "客服諮詢【意見、想法】";
		// The OS line is fixed text. Only the user code, OS version, device model and app version
		// are read at call time.
		string _message = "非常感謝您一直持續支持《元素物語》。\n"
			+ "如果您對《元素物語》有任何的意見或 "
				+ "是想法，還請務必讓我們知道。 \n"
				+ "我們將聽取客戶的聲音做為以後遊戲內容的參考。 \n"
				+ "還請了解我們將不會對本信件進行回信。\n"
				+ "今後也請繼續支持我們。\n"
				+ "請寫下您的意見以及想法】\n"
				+ "▼以下資訊請不要做任何修改▼  \n"
				+ "遊戲ID:" + masterDataManager.Instance.userDataInfo.UserCode.ToString() + "\n"
				+ "OS:Android  \n"
				+ "OS版本: " + NpDeviceInfoController.GetOSVersion() + "\n"
				+ "裝置機種:" + NpDeviceInfoController.GetDeviceModel() + "\n"
				+ "遊戲版本:" + NpDeviceInfoController.GetAppVersion() + ""
				;
		NpSendMailController.OpenMailForm(m_mail, _title, _message, null);
	}
	//不具合
	public void Gomail2()
	{
		string _title = "客服諮詢【遊戲進行中所遇到的問題】";
		string _message = "非常感謝您一直持續支持《元素物語》。\n"
			+ "非常抱歉本次造成您的不便以及麻煩。為了可以順利快速的解決您的問題,還請詳細告知我們以下的內容。\n"
				+ "【問題内容】\n"
				+ "1.請問發生甚麼樣的問題\n"
				+ "2.發生的時間 \n"
				+ "3.連線方式(例:LTE、Wi-Fi、4G) \n"
				+ "4.是在單人模式或是多人連線所發生的呢? \n"
				+ "5.如果是多人模式,請問您是參加者或是房主? \n"
				+ "6.已嘗試過的操作(資料的修復,裝置的重開 機) \n"
				+ "7.還請告訴我們怎樣的操作步驟可能會引起這次的問題或是以畫面截圖的方式告訴我們 \n"
				+ "8.發生的頻率(一開始、每次、○次會有一次)\n"
				+ "※還請寄送可以確認發生問題的畫面截圖\n"
				+ "▼以下資訊請不要做任何修改▼ \n"
				+ "遊戲ID:" + masterDataManager.Instance.userDataInfo.UserCode.ToString() + "\n"
				+ "OS:Android  \n"
				+ "OS版本: " + NpDeviceInfoController.GetOSVersion() + "\n"
				+ "裝置機種:" + NpDeviceInfoController.GetDeviceModel() + "\n"
				+ "遊戲版本:" + NpDeviceInfoController.GetAppVersion() + ""
				;

		// Same recipient and device block as the feedback mail; only the subject and question list
		// differ.
		NpSendMailController.OpenMailForm(m_mail, _title, _message, null);
	}
	//課金
	public void Gomail3()
	{
		string _title = "客客服諮詢【水晶購買相關問題";
		string _message = "還請提供以下相關資訊。\n"
			+ "【必須事項】\n"
				+ "1.需要客服支援內容 (例:購買了水晶但卻沒有收到等)【 購買水晶的人還請協助回答下問題 】 \n"
				+ "2.購買水晶的詳細資訊\n"
				+ "※水晶的數量,多次購買時,購買了幾次,但是有幾次沒有反映在遊戲內部等資訊(例)450元 100個 \n"
				+ "3.購買時間(例:9月19日17:31左右) \n"
				+ "4.已經嘗試過的操作等(例:重新登入遊戲、資料的修復、裝置的再啟動等) \n"
				+ "5.還請附上從GooglePlay商店、或是iTunes商 店所收到的收據截圖\n"
				+ "※日期,購買商品,購買金額,購買單號 (iTunes商店的下單單號)等可以確認資訊 \n"
				+ "6.如果有出現任何的錯誤訊息,還請提供訊息全文\n"
				+ "【關於購買收據信件的截圖】\n"
				+ "還請提供可以確認購買內容的收據截圖。\n"
				+ "將住所及名字等個人資訊遮住也沒關係,\n"
				+ "還請務必提供日期,購買商品,購買金額,購買單\n"
				+ "號等相關資訊的截圖。\n"
				+ "▼以下資訊請不要做任何修改▼ \n"
				+ "遊戲ID:" + masterDataManager.Instance.userDataInfo.UserCode.ToString() + "\n"
				+ "OS:Android  \n"
				+ "OS版本: " + NpDeviceInfoController.GetOSVersion() + "\n"
				+ "裝置機種:" + NpDeviceInfoController.GetDeviceModel() + "\n"
				+ "遊戲版本:" + NpDeviceInfoController.GetAppVersion() + ""
				;

		// Asks for purchase details and receipt screenshots, followed by the same device block.
		NpSendMailController.OpenMailForm(m_mail, _title, _message, null);
	}
}
