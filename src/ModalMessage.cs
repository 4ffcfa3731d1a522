/*
 * Shows a confirmation dialog whose title, message, button layout and lock options come from the
 * data dictionary passed to Initialize. Initialize presets the return data to a cancel response,
 * reads the optional keys, then activates the buttons that match the chosen Layout. NextButton
 * overwrites the response with success before hiding, while BackButton keeps cancel. Two timed
 * locks exist: LockCancelTimer greys out the No button until Update counts it down, and
 * DisableTimer greys the buttons until the WaitDisableEnd coroutine restores them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 画面
/// </summary>
public class ModalMessage : UIWindow
{
	/// <summary>
	/// ボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_yesLabel;

	/// <summary>
	/// ボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_noLabel;


	/// <summary>
	/// When true, Hide only invokes the callback and leaves the window open; reset to false on
	/// every Initialize and then set from the LockClose data key.
	/// </summary>
	private bool LockClose;


	/// <summary>
	/// レイアウトタイプ
	/// </summary>
	public enum Layout
	{
		ONE_BUTTON = 0,
		TWO_BUTTON,
		TWO_BUTTON_TEXT,
	}

	/// <summary>
	/// レイアウトタイプ
	/// </summary>
	private Layout m_layoutType;

	[SerializeField]
	private GameObject m_updateHowTo;

	[SerializeField]
	private GameObject m_updateHowToDefault;

	[SerializeField]
	private GameObject m_howToBg;

	[SerializeField]
	private UILabel m_updateHowToBtnLbl;

	/// <summary>
	/// フォルダ構成説明ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_updateHowToDescription;

	/// <summary>
	/// Seconds left before the No button is re-enabled; -1 means no countdown, so Update does
	/// nothing until Initialize sets a positive value.
	/// </summary>
	private float m_lockCancelTimer = -1f;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		LockClose = false;
		// Defaults to true when the closeOutsideTouch key is absent.
		CloseOnOutsideTouch = UIUtil.GetData(data, "closeOutsideTouch", true);
		m_layoutType = Layout.ONE_BUTTON;
		// The response stays cancel unless NextButton replaces it.
		AddToReturnData("Response", "cancel");
		UIUtil.SetActive(m_howToBg, false);
		UIUtil.SetActive(m_updateHowTo, false);
		UIUtil.SetActive(m_updateHowToDefault, false);

		string confirmMessage = null;
		bool disabled = false;
		if (m_data != null)
		{
			if (m_data.ContainsKey("Title"))
			{
				UILabel lbl = transform.Find("wrap/Title").GetComponent<UILabel>();
				lbl.text = (string)m_data["Title"];
			}

			if (m_data.ContainsKey("Message"))
			{
				UILabel lbl = transform.Find("wrap/Message").GetComponent<UILabel>();
				lbl.text = UIUtil.ReplaceLine((string)m_data["Message"]);
			}
		
			if (m_data.ContainsKey("Layout"))
			{
				// The value is unboxed as int, so it must be stored as an int; 0, 1 and 2 select
				// ONE_BUTTON, TWO_BUTTON and TWO_BUTTON_TEXT.
				m_layoutType = (Layout)(int)m_data["Layout"];
			}
			if (m_data.ContainsKey("ConfirmText"))
			{
				confirmMessage = (string)m_data["ConfirmText"];
			}
			if (m_data.ContainsKey("LockClose"))
			{
				LockClose = (bool)m_data["LockClose"];
			}
			if (m_data.ContainsKey("NeedUpdateHowTo"))
			{
				// Only the presence of the key matters. ShowHowTo is called with its defaults, so
				// the plain description panel is shown, not the jump button.
				ShowHowTo(UIManager.LocalizeKey("UPDATE_DESCRIPTION"));
			}
			if (m_data.ContainsKey("LockCancelTimer"))
			{
				// Unboxing as float means the value must be a boxed float; a boxed double or int
				// throws. The No button is disabled here and re-enabled by Update once the
				// countdown passes zero.
				m_lockCancelTimer = (float)m_data["LockCancelTimer"];

				// 無効化
				GameObject obj = transform.Find("wrap/Btn_No").gameObject;
				UIButton not = obj.GetComponent<UIButton>();

				if (not != null)
				{
					not.enabled = false;
					not.gameObject.GetComponent<UISprite>().color = Color.grey;
					not.gameObject.GetComponent<UIPlayTween>().enabled = false;
				}
			}
			if (m_data.ContainsKey("DisableTimer"))
			{
				// Like LockCancelTimer this must be a boxed float. The disabled flag tells the
				// layout switch below to grey the buttons, and WaitDisableEnd restores them after
				// waitTime seconds.
				float waitTime = (float)m_data["DisableTimer"];
				disabled = true;
				StartCoroutine(WaitDisableEnd(waitTime));
			}
		}

		// Layout decides which button objects are active; ONE_BUTTON and any unlisted value fall
		// to the default branch.
		switch (m_layoutType)
		{
			case Layout.TWO_BUTTON:
				GameObject noBtn = transform.Find("wrap/Btn_No").gameObject;
				GameObject yesBtn = transform.Find("wrap/Btn_Yes").gameObject;

				noBtn.SetActive(true);
				yesBtn.SetActive(true);
				transform.Find("wrap/Btn_Yes_Single").gameObject.SetActive(false);

				if(disabled)
				{
					UIUtil.SetGray(noBtn, true);
					UIUtil.SetGray(yesBtn, true);
				}
				break;
			case Layout.TWO_BUTTON_TEXT:
				transform.Find("wrap/Btn_No").gameObject.SetActive(true);
				transform.Find("wrap/Btn_Yes").gameObject.SetActive(true);
				// This layout hides the buttons' built-in text objects and shows the serialized
				// labels instead, filled from NoBtnText and YesBtnText when those keys are
				// present.
				transform.Find("wrap/Btn_No/CancelBtnTex").gameObject.SetActive(false);
				transform.Find("wrap/Btn_Yes/DoneBtnTex").gameObject.SetActive(false);
				transform.Find("wrap/Btn_Yes_Single").gameObject.SetActive(false);

				m_noLabel.gameObject.SetActive(true);
				m_yesLabel.gameObject.SetActive(true);
				
				if(m_data.ContainsKey("NoBtnText"))
				{
					m_noLabel.text = (string)m_data["NoBtnText"];
				}
				if(m_data.ContainsKey("YesBtnText"))
				{
					m_yesLabel.text = (string)m_data["YesBtnText"];
				}

				if(disabled)
				{
					UIUtil.SetDisableButtonWithLabel(transform.Find("wrap/Btn_No").gameObject, true);
					UIUtil.SetDisableButtonWithLabel(transform.Find("wrap/Btn_Yes").gameObject, true);
				}
				break;
			// Single-button layout: the button pair and BackBtn are hidden where they exist, and
			// ConfirmText, when given, replaces the single button's label.
			default:
				Transform noBtn2 = transform.Find("wrap/Btn_No");
				if ( noBtn2 != null ) noBtn2.gameObject.SetActive(false);
				
				Transform yesBtn2 = transform.Find("wrap/Btn_Yes");
				if ( yesBtn2 != null ) yesBtn2.gameObject.SetActive(false);

				Transform backBtn = transform.Find("wrap/BackBtn");
				if ( backBtn != null ) backBtn.gameObject.SetActive(false);

				transform.Find("wrap/Btn_Yes_Single").gameObject.SetActive(true);
				if ( confirmMessage != null )
				{
					transform.Find("wrap/Btn_Yes_Single/Text").GetComponent<UILabel>().text = confirmMessage;
				}
				break;
		}
	}

	/// <summary>
	/// Counts m_lockCancelTimer down each frame; on the frame it reaches zero it reverses what
	/// Initialize did to the No button by enabling it and restoring its white tint and its tween.
	/// After that the timer is no longer positive, so the re-enable runs once.
	/// </summary>
	private void Update()
	{
		if(m_lockCancelTimer > 0)
		{
			m_lockCancelTimer -= Time.deltaTime;

			if(m_lockCancelTimer <= 0)
			{
				// 有効化
				GameObject obj = transform.Find("wrap/Btn_No").gameObject;
				UIButton not = obj.GetComponent<UIButton>();

				if (not != null)
				{
					not.enabled = true;
					not.gameObject.GetComponent<UISprite>().color = Color.white;
					not.gameObject.GetComponent<UIPlayTween>().enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Runs after the DisableTimer delay and undoes the greying for the layout that Initialize
	/// applied.
	/// </summary>
	private System.Collections.IEnumerator WaitDisableEnd(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		switch (m_layoutType)
		{
			case Layout.TWO_BUTTON:
				UIUtil.SetGray(transform.Find("wrap/Btn_No").gameObject, false);
				UIUtil.SetGray(transform.Find("wrap/Btn_Yes").gameObject, false);
				break;
			case Layout.TWO_BUTTON_TEXT:
				UIUtil.SetDisableButtonWithLabel(transform.Find("wrap/Btn_No").gameObject, false);
                UIUtil.SetDisableButtonWithLabel(transform.Find("wrap/Btn_Yes").gameObject, false);
                break;
            default:
				// The single-button layout never has its button greyed, so only an error is
				// logged.
				Debug.LogError("unsupport yet");
				break;
		}
	}
	/// <summary>
	/// 終了
	/// </summary>
	public override void Hide()
	{
		// With LockClose the window stays open and the callback receives the current return data
		// on every Hide call, so it can fire more than once.
		if(LockClose)
		{
			// 終了時コールバック
			if (m_callback != null)
			{
				m_callback(m_returnData);
			}
		}
		else
		{
			base.Hide();
		}
	}


	public void UpdateHowTo()
	{
		Application.OpenURL(UIManager.LocalizeKey("UpdateHelpURL", "http://help.example/?p=32138"));
	}
	
	public void NextButton(string success)
	{
		// Overwrites the cancel response set in Initialize; the string parameter is not used.
		AddToReturnData("Response", "success");
		Debug.Log("success is pushed");
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		Hide ();
	}
	
	/// <summary>
	/// Leaves the response as cancel; the parameter is not used.
	/// </summary>
	public void BackButton(string failed)
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
		Hide ();
	}
	
	/// <summary>
	/// jumpBtn chooses between the panel with a jump button and the default panel; both paths set
	/// the description, and only the jump path sets the button label.
	/// </summary>
	private void ShowHowTo(string message, bool jumpBtn = false, string btnLabel = "")
	{
		UIUtil.SetActive(m_howToBg, true);
		UIUtil.SetActive(m_updateHowTo, jumpBtn);
		UIUtil.SetActive(m_updateHowToBtnLbl, jumpBtn);
		UIUtil.SetActive(m_updateHowToDefault, !jumpBtn);
		
		if (jumpBtn)
		{
			UIUtil.SetText(m_updateHowToDescription, message);
			UIUtil.SetText(m_updateHowToBtnLbl, btnLabel);
		}else
		{
			UIUtil.SetText(m_updateHowToDescription, message);
		}
	}
}
