/*
 * Shows the agreement in a web panel and returns whether the player agreed under the "Agree" key.
 * A gameStart flag in the data adds a query to the URL. Without it, a non-null data dictionary
 * hides the yes/no buttons and lets an outside touch close the window. OnOpen enlarges the dialog
 * and marks the web view open, and a shared lock makes OnAgree and OnCancel act only once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupAgreement : ModalWebWindow
{

	[SerializeField]
	private UISprite agreementDiag;
	[SerializeField]
	private GameObject  openButton;
	[SerializeField]
	private GameObject  fontMain;
	[SerializeField]
	private GameObject  titleObject;
	/// <summary>
	/// The height the dialog sprite takes when OnOpen expands it.
	/// </summary>
	[SerializeField]
	private int diagHeight = 1025;

	/// <summary>
	/// Set by OnAgree or OnCancel so a second tap does nothing. Open clears it.
	/// </summary>
	private bool isLock;
	private bool isOpen;

	private bool m_showButton = true;

    public override void OnBack()
    {
		OnCancel();
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		m_url = APIAgent.Instance.GetUrlForSupportAgreement();

		// メニュー入ってきた場合は表示を隠し、戻るボタンで閉じれるようにする
		bool gameStart = UIUtil.GetData<bool>(data, "gameStart", false);
		if (gameStart)
		{
			// For example, a base URL becomes the same URL followed by "?Start=1".
			m_url = m_url + "?Start=1";
		}

		// Null data keeps the buttons visible even when gameStart is false.
		if (!gameStart  &&  data != null)
		{
			m_showButton = false;
			ShowButton(m_showButton);
			CloseOnOutsideTouch = true;
		}

		// m_url is set before the base call.
		base.Initialize(data, cb);
    }

	public void OnAgree()
    {
		if (isLock)
			return;
		isLock = true;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		AddToReturnData("Agree", true);
		ClosePanel();
    }

    public void OnCancel()
    {
		if (isLock)
			return;
		isLock = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL, false, false, 3);
		AddToReturnData("Agree", false);
		// A web view is closed only if OnOpen ran.
		if (isOpen)
			CloseWeb();
		Hide();
    }

	public void OnOpen()
	{
		fontMain.SetActive (false);
		titleObject.SetActive (false);
		WindowOpened ();
		openButton.SetActive(false);
		agreementDiag.height = diagHeight;
		isOpen = true;
		StartCoroutine (setActive ());
	}

	/// <summary>
	/// Loads the agreement page only after OnOpen has expanded the panel, and always releases the
	/// lock.
	/// </summary>
	private void Open(Dictionary<string, object> x)
	{
		if (isOpen)
			OpenWeb(APIAgent.Instance.GetUrlForSupportAgreement());
		isLock = false;
	}

	private void ShowButton(bool show)
	{
		// Both buttons are looked up by name in the scene, and a missing one is skipped.
		GameObject btnObj = GameObject.Find("no_btn");
		if (btnObj != null)
		{
			btnObj.SetActive(show);
		}

		btnObj = GameObject.Find("yes_btn");
		if (btnObj != null)
		{
			btnObj.SetActive(show);
		}
	}

	private IEnumerator setActive()
	{
		// Waits two frames before showing the text objects that OnOpen turned off.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		fontMain.SetActive (true);
		titleObject.SetActive (true);
	}
}
