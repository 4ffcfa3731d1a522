/*
 * Confirmation popup for sharing text through LINE, in one of three modes chosen by keys in the
 * data passed to Initialize. In connect mode the post button copies the text and marks the lobby
 * as a private LINE room. In invite and brother modes it starts the LINE handoff in a coroutine.
 * The return data starts as Response=cancel and becomes success only when the post button is
 * pressed. ClickedFlag blocks repeat taps, and the copy button clears it again when its overlay is
 * tapped. Update can press the post button itself during a forced transition, and
 * OnApplicationPause closes the popup on return from LINE.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ModalLineConfirm : UIWindow {

	[SerializeField]
	private UILabel m_labelPostTitle;
	[SerializeField]
	private UILabel m_labelPostText;
	[SerializeField]
	private UILabel m_labelNoticeText;

	private bool m_lineConnect;
	private bool m_lineInvite;
	private bool m_lineBrother;

	private bool m_isPreloadInit;

	private bool ClickedFlag;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Opened with null data, the popup stays inert: Update returns early and no mode flag is
		// set.
		m_isPreloadInit = (data == null);

		m_lineInvite = false;
		m_lineConnect = false;
		m_lineBrother = false;
		ClickedFlag = false;
		AddToReturnData("Response", "cancel");
		m_labelPostTitle.text = UIManager.LocalizeTitleKey("MODAL_MULTI_SELECT_BTN03", string.Empty);

		if (data != null) { 
			if ( data.ContainsKey("LineConnect") ){
				m_lineConnect = true;
			}
			if (data.ContainsKey("LineInvite"))
			{
				m_lineInvite = true;
				m_labelNoticeText.text = UIManager.LocalizeKey("MULTI_LINE_CONFIRM_NOTICE_INVITE");
			}
			if (data.ContainsKey("LineBrother"))
			{
				m_lineBrother = true;
				m_labelPostTitle.text = UIManager.LocalizeTitleKey("BROTHER_LINE_CONFIRM_NOTICE");
				m_labelNoticeText.text = UIManager.LocalizeKey("BROTHER_LINE_CONFIRM_NOTICE");
			}
			// Checked after the LineBrother key so that an explicit Title overrides the brother
			// title.
			if (data.ContainsKey("Title"))
			{
				m_labelPostTitle.text = (string)data["Title"];
			}
			if ( data.ContainsKey("Message") ){
				m_labelPostText.text = UIUtil.ReplaceLine((string)data["Message"]);
			} else {
				m_labelPostText.text = string.Empty;
			}
		}
	}

	private void Update()
	{
		if (m_state != UIBase.UIState.READY)
		{
			//準備が完了していない場合(覆いかぶさっている場合)は何もしない
			return;
		}

		if (IsAnimationPlaying() || m_isPreloadInit)
		{
			//アニメーション中は何もしない
			return;
		}

		// Runs only while a forced transition is active and finishes that transition in the same
		// frame, so it acts at most once. The post button is pressed only for a multi-join whose
		// host is this user and for which transitedRoute accepts this popup.
		if (m_lineConnect)
		{
			if (Singleton<FirstExecManager>.Instance.isForceTransitActive())
			{
				FirstExecManager manager = Singleton<FirstExecManager>.Instance;
				if (manager.forceTransitSchemeData.isHostEqualSelf() &&
						manager.forceTransitSchemeData.GetTransitType == ForceTransitSchemeData.TransitType.MULTIJOIN)
				{
					if (manager.forceTransitSchemeData.transitedRoute("ModalLineConfirm"))
					{
						TapPostButton();
					}
				}
				Singleton<FirstExecManager>.Instance.NeedSkipBootLine = true; 
				Singleton<FirstExecManager>.Instance.finishForceTransit();
			}
		}
	}

	/// <summary>
	/// Starts the LINE handoff for brother or invite mode, waits one frame and hides. It is started
	/// by name so that OnApplicationPause can stop it by name.
	/// </summary>
	private IEnumerator LineAction()
	{
		Debug.Log("LINE");

		//LINE呼び出し
		if (m_lineBrother)
		{
			SocialManager.LineConnectForBrotherApply();
		}
		else
		{
			SocialManager.LineConnectForInvite();
		}

		//何Fか待つ。遷移まで待つ意味はないため。
		yield return null;

		Hide();
	}

	/// <summary>
	/// Stopping LineAction keeps its Hide from running after the app pauses. On resume the popup
	/// hides only in invite or brother mode, and only if the post button was pressed.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		this.StopCoroutine("LineAction");

		//LINEに飛んだあとの処理
		if (m_lineInvite ||
			m_lineBrother)
		{
			//Pause解除したときで、ボタンをクリックしていた時だけ
			if (!pauseStatus && ClickedFlag)
			{
				Hide();
			}
		}
	}

	public void TapBackButton(string failed)
	{
		// キャンセル音再生
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);

		Hide();
	}

	public void TapPostButton()
	{
		if (ClickedFlag == true)
		{
			return;
		}
		ClickedFlag = true;

		// Overwrites the cancel response set in Initialize.
		AddToReturnData("Response", "success");

		// OK音再生
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

		if (m_lineConnect)
		{
			UIUtil.CopyClipBoard(m_labelPostText.text);

			MultiplayerSystem.Lobby.IsPublicRoom	= false;
			MultiplayerSystem.Lobby.IsPrivateRoom	= true;
			MultiplayerSystem.Lobby.IsLINERoom		= true;

			//Host側で「LINEで開く」を押した場合はメールの時と違いポップアップを閉じる必要がある
			Hide();
		}
		else if (m_lineInvite)
		{
			if (AnalyzeQueue.GetInstance().Count() > 1)
			{
				//計測データを配置
				UIBridgeCode.RecordAnalyzeData("LineInvite", null, null);
				//LINEの起動直前に送信して終わらせる。
				APIAgent.Instance.Access(APIAccessId.ID.ANARIZE_FRIEND_INVITE, null, null, null, null, false);
			}
			
			//LINE呼び出し
			StartCoroutine("LineAction");
		}
		else if (m_lineBrother)
		{
			UIUtil.CopyClipBoard(m_labelPostText.text);

			//LINE呼び出し
			StartCoroutine("LineAction");
		}
	}

	public void TapCopy()
	{
		if (ClickedFlag == true)
		{
			return;
		}
		ClickedFlag = true;

		UIUtil.CopyClipBoard(m_labelPostText.text);

		TutorialOverlayManager to = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		to.ShowMessage(UIManager.LocalizeKey("CLIPBOARD_COPY", "クリップボードにコピーしました"), TutorialOverlayManager.Middle);
		to.OnTap = ()=>{
			UIManager.CloseOverlay("TutorialOverlay");
			ClickedFlag = false;
		};
	}
	
}
