/*
 * Hosts a native web view inside a modal window. Initialize reads url and title from the window
 * data and, when webStart is set, waits out any recent close, sizes the view from windowRect
 * against the UI root and opens it with an OAuth header. Pages talk back through WebEventCallback,
 * either with the string "success" or with JSON carrying a Tag; the Tag drives error retries,
 * message dialogs, the external browser, mail and in-game links. A separate path opens Twitter
 * intents in a native activity and reports campaign completion to the server. OnFinal closes the
 * view and restores the overlay chat that was hidden on open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class ModalWebWindow : UIWindow
{
	//window basic
	[SerializeField]
	protected Rect	windowRect = new Rect(0f,0f,280f,340f);
	/// <summary>
	/// When false, Initialize does not open the view, so a later OpenWeb call must do it.
	/// </summary>
	[SerializeField]
	protected bool	webStart = true;
	/// <summary>
	/// Page to load. Initialize overwrites it from the "url" entry, OpenWeb from a non-empty
	/// argument, and a Link event from the API base path plus its Url.
	/// </summary>
	protected string	m_url = "https://www.google.co.jp/";

	//display data
	private	string	title 	=  "ガチャ履歴";
	//button
	private	bool useCloseButton_ = true;
	[SerializeField]
	protected UILabel btnIDX0_Text;

	//web
	private	bool	BlockEventCallback = false;
	/// <summary>
	/// Time.time until which WebEventCallback drops every event; browser, mail and link events set
	/// it.
	/// </summary>
	private	float	blockTime = 0f;

	/// <summary>
	/// Keeps the WebRetry loop reloading; a "success" event clears it and a Link event sets it
	/// again.
	/// </summary>
	private	bool	webRetry = true;
	[SerializeField]
	protected UILabel dialogTitle;
	//redy start
	protected bool	startShow{ get; set; }	//開始演出
	protected bool	endShow{ get; set; }		//終了演出
	/// <summary>
	/// Optional replacement for WebEventCallback, used for the next open only and then cleared.
	/// </summary>
	protected NpWebViewController.WebViewDelegate ActWebEventCallback = null;
	[SerializeField]
	protected	bool	m_adjustView = false;	//WebView - 指定解像度

	//問い合わせプート表示
	private bool	m_needChat = false;

	public override bool IsWebView
	{
		get { return true; }
	}

	public Rect getWindowRect(){ return windowRect; }
	/// <summary>
	/// The new rect is pushed to the native view at once through WebViewRectSize.
	/// </summary>
	public void setWindowRect(Rect _v){
		windowRect = _v;
		WebViewRectSize();
	}

	/// <summary>
	/// 開く演出始め
	/// </summary>
	protected void WindowOpened()
	{
		StartCoroutine(_WindowOpened());
	}
	/// <summary>
	/// Static, so it is shared by every instance: a window opening within half a second of any
	/// CloseWeb waits until that interval has passed.
	/// </summary>
	private static float m_closeTimeStamp = -1f;
	private IEnumerator _WindowOpened() {

		//連続でWebViewを呼び出そうとすると落ちる現象回避
		while (Time.time < (m_closeTimeStamp + 0.5f))
		{yield return new WaitForEndOfFrame();}

		//サイズ更新
		yield return new WaitForEndOfFrame();
		// Sizing happens before the open call; WebViewRectSize also calls WebViewInit on the
		// controller.
		WebViewRectSize();
		// Registers this URL list with the controller for external browser handling before the
		// page opens.
		NpWebViewController.SetExternalBrowserUrl(new List<string>{
			"https://twitter.com"
			, "http://twitter.com"
			, "https://line.me/ti/p/%40placeholder"
			, "https://web.lobi.co"
			, "http://game.example"
			, "http://wiki.game.example"
			});
		//open
		var	header = NpOAuthController.generateOAuthRequestHeaderWebview( "GET", m_url );

		// A caller-supplied callback is used once and then cleared, so later opens fall back to
		// WebEventCallback.
		if(ActWebEventCallback != null) {
			NpWebViewController.OpenWebView( m_url, header, null, ActWebEventCallback );
			ActWebEventCallback = null;
		} else {
			NpWebViewController.OpenWebView( m_url, header, null, WebEventCallback );
		}

		// This path passes false to IsBoundWebView, whereas OpenWeb passes true; both paths enable
		// scrolling.
		NpWebViewController.IsBoundWebView(false);
		NpWebViewController.IsScrollWebView(true);

		isOpenWebView = true;
	}

	/// <summary>
	/// WebViewのレジューム設定
	/// </summary>
	private void onResume() {

		// Reloads only when the native controller has been initialised.
		if( NpWebViewController.IsInitialized() ){ NpWebViewController.ReLoadWebView();}
	}

	/// <summary>
	/// 閉じる演出終わり
	/// </summary>
	public override void Hide()
	{
		base.Hide ();
	}

	//closeWeb
	public void	CloseWeb() {

		//キャッシュ開放
		NpWebViewController.RemoveAllChache();
		//終わり
		NpWebViewController.CloseWebView();
		//Destory WebView
		NpWebViewController.WebViewDestory();

		//消したときの時間記録
		m_closeTimeStamp = Time.time;

		// Clearing isOpenWebView stops OnFinal from closing again and keeps Error events from
		// starting retries.
		m_IsOpenedWeb = false;
		isOpenWebView = false;

	}

	//btn api
	//Open OpenWeb()
	public void InitWeb() {

		if( m_IsOpenedWeb == false ) { CloseWeb(); }

		//clear
		WebViewRectSize();
	}
	/// <summary>
	/// An empty argument keeps the current m_url, and the header is built for whichever URL ends up
	/// being used.
	/// </summary>
	public void OpenWeb(string newURL = "") {

		InitWeb();

		//set new url
		if(0 < newURL.Length) {
			m_url = newURL;
		}
		//open
		var	header = NpOAuthController.generateOAuthRequestHeaderWebview( "GET", m_url );
		if(ActWebEventCallback != null) {
			NpWebViewController.OpenWebView( m_url, header, null, ActWebEventCallback );
			ActWebEventCallback = null;
		} else {
			NpWebViewController.OpenWebView( m_url, header, null, WebEventCallback );
		}
		NpWebViewController.IsBoundWebView(true);
		NpWebViewController.IsScrollWebView(true);

		//OpenedWeb
		m_IsOpenedWeb = true;
		isOpenWebView = true;
	}

	/// <summary>
	/// Twitterの投稿画面
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="message">Message.</param>
	public void OpenTwitterWebView(string id,string message)
	{

		string url = "http://twitter.com/intent/tweet?text=" + message;
		// m_isRetweet selects which completion path _OpenTwitterWebView watches for, so it must be
		// set before that call.
		m_isRetweet = false;

		_OpenTwitterWebView(id, url);
	}
	public void OpenTwitterRetweetWebView(string campaignId, string tweetId)
	{
		string url = "https://twitter.com/intent/retweet?tweet_id=" + tweetId;

		m_isRetweet = true;

		_OpenTwitterWebView(campaignId, url);
	}

	public void _OpenTwitterWebView(string id,string url)
	{
		m_informationId = id;
		string suc = m_isRetweet ? m_twitterRetweetSuccessUrl : m_twitterSuccessUrl;

		//ツイートに使用するWebViewの余白を画面下から計算で求める
		int marginY = (int)(UIUtil.ScreenHeight * 0.05f);

		//Webアクティビティ起動
		NpWebViewController.OpenWebViewActivity(url
				, suc
				, marginY
				, (compUrl) => { 
			// Each URL the activity reports is checked against the two completion paths; any other
			// URL does nothing.
			WebTwitterEventCallBack(compUrl);
			Debug.Log("#=#=# compUrl = " + compUrl);
				});
	}

	protected	string	m_informationId = string.Empty;
	private	bool	m_isRetweet = false;
	private	string	m_twitterSuccessUrl = "twitter.com/intent/tweet/complete";
	private	string	m_twitterRetweetSuccessUrl = "twitter.com/intent/retweet/complete";

	private	bool	m_IsOpenedWeb = false;

	private void WebTwitterEventCallBack(string	url)
	{
		// Only the https form of each path matches. A tweet completion sends the campaign code
		// with TweetSuccess and TweetFail as the result handlers, then hides the window.
		if (url.StartsWith("https://" + m_twitterSuccessUrl))
		{
			APIAccessParameter param = new APIAccessParameter();
			param.m_oStrCampaignCode = m_informationId;
			APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_SEND_CAMPAIGN_CODE, this, "TweetSuccess", "TweetFail", param, false);
			Hide();
		}
		else if (url.StartsWith("https://" + m_twitterRetweetSuccessUrl))
		{
			// Retweet completion goes to PresentCampaignReceive, which is empty here and left to
			// subclasses.
			PresentCampaignReceive();
		}
	}

	protected virtual void PresentCampaignReceive()
	{
	}

	//WebViewからのイベント
	public void WebEventCallback(string webEvent)
	{
		Debug.Log("WebEvent:"+webEvent);

		// Null or empty events are dropped before the blocking checks run.
		if(webEvent == null || webEvent.Length < 1)
		{
			Debug.Log("WebView Low String:"+webEvent);
			return;
		}
		if(BlockEventCallback == true)
		{
			Debug.Log("WebView Blocked");
			return ;
		}

		// Example: a WebBrowser event at Time.time 10 with no Time entry sets blockTime to 13, so
		// any event before 13 is dropped.
		if(blockTime > Time.time)
		{
			Debug.Log("WebView BlockTime:"+blockTime+"/"+Time.time);
			return ;
		}

		if(webEvent.Equals("success")) {
			Debug.Log("WebView Success");
			webRetry = false;
			return;
		}

		// Every payload value must be a string; Time arrives as text and is parsed with
		// float.Parse.
		Dictionary<string,string> dJson = (Dictionary<string,string>)JsonReader.Deserialize(webEvent,typeof(Dictionary<string,string>));
		float blockTime_ = 0f;

		if(dJson == null) 	{
			Debug.Log("WebView JsonData Error");
			return;
		}

		if( dJson.ContainsKey("Tag") == false ) {
			Debug.Log("WebView Not Tag");
			return;
		}

		switch( dJson["Tag"] ) {
		case "Error":
		{
			if( dJson.ContainsKey("Code") == false ) {
				Debug.Log("Error Param None");
				break;
			}

			// The code is only logged. Any Error that has a Code starts the retry loop while the
			// view is open, and WebRetry ignores a second start while one is already running.
			string eCode = dJson["Code"];
			Debug.Log("Code:"+eCode);

			//エラー時の待機処理調査
			//各エラーコードでの対応が必要 0.05f秒で下地から戻ってくるので
			//ForeGround / BackGround の繰り返しに見えてしまう
			if(isOpenWebView) {StartCoroutine("WebRetry");}
		}
		break;

		case "ErrorDialog":
		{
			if( dJson.ContainsKey("Msg") == false ) {
				Debug.Log("Error Param None");
				break;
			}


			// Events are blocked and the web view hidden while the message modal is up; the
			// modal's close callback undoes both.
			BlockEventCallback = true;
			//2013.10.25追加 調査
			NpWebViewController.IsHiddenWebView(true);
			Dictionary<string, object>	data = new Dictionary<string, object>();
			data.Add("Title", "");
			data.Add("Message", dJson["Msg"]);
			UIManager.ShowModal( "ModalMessage", data, delegate(Dictionary<string, object> x )
			{
				BlockEventCallback = false;
				NpWebViewController.IsHiddenWebView(false);
			});
		}
		break;

		//ブラウザ
		case "WebBrowser":
		{
			Debug.Log("WebBrowser");

			if( dJson.ContainsKey("Url") == false ) {
				Debug.Log("Error Param None");
				break;
			}

			// The block lasts three seconds unless the payload gives Time in seconds.
			blockTime_ = 3f;
			if(dJson.ContainsKey("Time")) {
				blockTime_ = float.Parse(dJson["Time"]);
			}
			blockTime = Time.time+blockTime_;

			NpURLController.OpenUrl(dJson["Url"]);
		}
		break;

		//メーラー
		case "Mail":
		{
			Debug.Log("Mail");

			blockTime_ = 3f;
			if(dJson.ContainsKey("Time")) {
				blockTime_ = float.Parse(dJson["Time"]);
			}
			blockTime = Time.time+blockTime_;

			string to, title, text;
			to 		= string.Empty;
			title 	= string.Empty;
			text 	= string.Empty;
			// A missing To, Title or MainText stays an empty string.
			if(dJson.ContainsKey("To")) 		{to = dJson["To"];}
			if(dJson.ContainsKey("Title")) 	{title = dJson["Title"];}
			if(dJson.ContainsKey("MainText")) 	{text = dJson["MainText"];}

			NpSendMailController.OpenMailForm(to,title,text);
		}
		break;

		//ゲーム内のページ移動
		case "Link":
		{
			if( dJson.ContainsKey("Url") == false ) {
				Debug.Log("Error Param None");
				break;
			}

			// Re-arms retrying for the new page, since an earlier "success" may have cleared it.
			webRetry = true;

			Debug.Log("Link");

			blockTime_ = 3f;
			if(dJson.ContainsKey("Time")) {
				blockTime_ = float.Parse(dJson["Time"]);
			}
			blockTime = Time.time+blockTime_;

			//Webのベースで補う
			m_url = APIAgent.Instance.GetUrlBasePath() + dJson["Url"];
			// The Url is a path appended to the API base path. The view is reopened without a
			// callback argument.
			var	header = NpOAuthController.generateOAuthRequestHeaderWebview( "GET", m_url );

			NpWebViewController.OpenWebView( m_url, header );
		}
		break;
		}
	}

	private	bool	retrying = false;

	//WebViewエラーをハンドリングするためのパチモン
	private IEnumerator WebRetry() {

		// Only one retry loop runs per window.
		if( retrying == true ) { yield break; }
		Debug.Log("WebRetry()");

		retrying = true;

		// Reloads m_url every five seconds with a fresh header until a "success" event clears
		// webRetry.
		while(webRetry == true)
		{
			yield return new WaitForSeconds(5f);

			Debug.Log("WebRetry_ReLoad!()");
			var	header = NpOAuthController.generateOAuthRequestHeaderWebview( "GET", m_url );
			NpWebViewController.OpenWebView( m_url, header );
		}

		retrying = false;
	}

	public override void OnFinal()
	{
		// The view is closed only if it is still open; afterwards the one-shot callback is
		// cleared.
		if(isOpenWebView){
			CloseWeb();
		}

		base.OnFinal();

		ActWebEventCallback = null;

		// 問い合わせチャット再開
		if(m_needChat)
			Singleton<ChatManager>.Instance.ShowOverlayChat();
	}
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{

		base.Initialize(data,cb);

		//WebView用データ展開
		if(data != null) {
			if(data.ContainsKey("url")) { m_url = (string)data["url"]; }
			if(data.ContainsKey("title")) { title = (string)data["title"]; }
		}

		//ボタン制御
		ChangeButton(useCloseButton_);

		if (dialogTitle != null)
		{
			dialogTitle.text = title;
		}

		if(webStart)
		{
			WindowOpened();
		}

		// 問い合わせチャットを非表示
		m_needChat = UIManager.IsActiveOverlay("OverlayChat");
		// Records whether the overlay chat was showing, so OnFinal shows it again only in that
		// case.
		Singleton<ChatManager>.Instance.HideOverlayChat();
	}

	//ボタン制御
	protected void ChangeButton(bool _useCloseButton)
	{
		useCloseButton_ = _useCloseButton;
	}

	/// <summary>
	/// Polls the native controller every frame. showObjs are activated once, when needShow is set
	/// and both startShow and endShow are false.
	/// </summary>
	protected virtual void Update() {

		NpWebViewController.UpdateCheck();

		//開始演出終わったら消す
		if(!startShow && !endShow && needShow) {
			for( int i = 0; i < showObjs.Count; i++ ) {
				showObjs[i].SetActive(true);
			}
			needShow = false;
		}
	}

	public void	ClosePanel() {

		// Hides first, then destroys every object in showObjs and drops the list.
		Hide();

		if( showObjs != null ) {
			for( int i = 0; i < showObjs.Count; i++ ) {
				Destroy(showObjs[i]);
			}
		}
		showObjs = null;
	}

	private	List<GameObject>	showObjs = new List<GameObject>();
	private	bool	needShow = false;
	protected	bool	isOpenWebView = false;


	/// <summary>
	/// Converts windowRect into screen pixels for the native view. With m_adjustView, width and
	/// height take the same share of the screen as of the UI root: a width of 280 on a 640-wide
	/// root and a 1080-pixel screen gives 472.5. Otherwise separate width and height scales are
	/// chosen by comparing aspect ratios.
	/// </summary>
	protected virtual void WebViewRectSize() {
		Rect r = windowRect;
		float w = 1f, h = 1f;
		UIRoot	uir = UIManager.Internal.GetComponent<UIRoot>();

		if(uir != null) {

			//見た目の绁EをWebViewのサイズと合せる
			if(m_adjustView) {
				//FixRatio
				w = windowRect.width/uir.manualWidth;
				h = windowRect.height/uir.manualHeight;

				//screenrect
				r.width = UIUtil.ScreenWidth*w;
				r.height = UIUtil.ScreenHeight*h;
			} else {
				float	ratioUIROOT = (float)uir.manualWidth/(float)uir.manualHeight;
				float	ratioSCREEN = (float)UIUtil.ScreenWidth / (float)UIUtil.ScreenHeight;

				// The screen is wider than the root, so h is ScreenHeight/manualHeight and c sets
				// w. Example: a 640x1136 root on a 1536x2048 screen has ScreenHeight above
				// manualHeight, so c = 2048/1136 ≈ 1.80 and w equals h.
				if(ratioUIROOT < ratioSCREEN) {
					float	c = 1f;
					if( UIUtil.ScreenHeight < uir.manualHeight ) {
						if(UIUtil.ScreenWidth < uir.manualWidth) {
							c = (float)uir.manualWidth / (float)UIUtil.ScreenWidth;
						} else {
							c = (float)UIUtil.ScreenHeight / (float)uir.manualHeight;
						}
					} else if( uir.manualHeight < UIUtil.ScreenHeight) {
						c = (float)UIUtil.ScreenHeight / (float)uir.manualHeight;
					}
					w = c;
					h = (float)UIUtil.ScreenHeight / (float)uir.manualHeight;
				} else if(ratioUIROOT > ratioSCREEN) {
					float	c = 1f;
					if( UIUtil.ScreenWidth < uir.manualWidth ) {
						if(UIUtil.ScreenHeight <= uir.manualHeight) {
							c = (float)UIUtil.ScreenWidth / (float)uir.manualWidth;
						} else {
							c = (float)uir.manualWidth / (float)UIUtil.ScreenWidth;
						}
					} else if( UIUtil.ScreenWidth > uir.manualWidth) {
						c = (float)UIUtil.ScreenWidth / (float)uir.manualWidth;
					}
					w = (float)UIUtil.ScreenWidth / (float)uir.manualWidth;
					h = c;
				} else {
					w = (float)UIUtil.ScreenWidth / (float)uir.manualWidth;
					h = (float)UIUtil.ScreenHeight / (float)uir.manualHeight;
				}

			}

		} else {
			w = UIUtil.ScreenWidth/UIManager.Camera.pixelWidth;
			h = UIUtil.ScreenHeight/UIManager.Camera.pixelHeight;
		}

		//SimpleSize
		if(m_adjustView == false) {
			// Only the ratio path scales the size here, because the adjusted path already set it
			// in pixels.
			r.width = r.width*w;
			r.height = r.height*h;
		}

		//ポジションはUIManagerから取る
		r.x = UIManager.Camera.pixelWidth/2f - r.width/2f + ((windowRect.x)*w);
		r.y = UIManager.Camera.pixelHeight/2f - r.height/2f - ((windowRect.y)*h);

		//w,h 必要な様だったら使う
		NpWebViewController.WebViewInit();
		NpWebViewController.WebViewRectSize(r.x,r.y,r.width,r.height);
		// All-zero colour including alpha, so the background is fully transparent.
		NpWebViewController.SetBackgroundColor(0f,0f,0f,0f);
	}

	//ツイートの結果
	//ツイート成功の場合
	public void TweetSuccess()
	{
		// The same campaign message key supplies both the localised title and the message body.
		string key = masterDataManager.Instance.socialData.SocialCampaignCodeData.campaignMessage;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Title", UIManager.LocalizeTitleKey(key));
		data.Add("Message", UIManager.LocalizeKey(key));
		UIManager.ShowModal("ModalMessage", data);
	}
	//ツイート失敗の場合
	public void TweetFail() {}
}
