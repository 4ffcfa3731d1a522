/*
 * Shows a modal that works in one of two modes, chosen by the "export" entry of its data. Export
 * mode, the default, requests a PC transfer code from the server and shows it with its expiry.
 * Import mode collects a user code and a password and passes them to AndAppManager. Initialize
 * sets up the view once through SetUI, OnTapTransferBtn starts a request, and APISuccess or
 * APIFaild ends it; those two are looked up by name. m_apiLock is set before each request and
 * cleared in both callbacks, so taps made while a request is running are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalPcTransferPrint : UIWindow
{
	[SerializeField] UILabel m_userCode;

	[SerializeField] UILabel m_transCode;

	[SerializeField] UIInput m_inputUserCode;

	[SerializeField] UIInput m_inputTransCode;

	[SerializeField] UILabel m_transAvailableDate;

	[SerializeField] GameObject m_AvailableWrap;

	[SerializeField] UILabel m_title;

	[SerializeField] UILabel m_tranceCodeTxt;

	[SerializeField] UILabel m_btnTxt;

	[SerializeField] UILabel m_descTitle;

	[SerializeField] UILabel m_descTxt;

	public GameObject m_btnTransfer;

	private bool m_apiLock;

	private bool ExportView
	{
		get
		{
			// A missing "export" key counts as true, so the modal opens in export mode unless the
			// caller passes false.
			return UIUtil.GetData(m_data, "export", defaultValue: true);
		}
	}

	private string ExpireTime
	{
		get
		{
			// Both links are checked, so a missing user record or transfer record gives an empty
			// string instead of throwing.
			if (masterDataManager.Instance.userEtcData != null && masterDataManager.Instance.userEtcData.transferData != null)
			{
				return masterDataManager.Instance.userEtcData.transferData.ExpireTime;
			}
			return string.Empty;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		CloseOnOutsideTouch = false;
		SetUI();
	}

	private void SetUI()
	{
		// Export mode hides both inputs and shows the expiry block; import mode does the reverse.
		UIUtil.SetActive(m_inputUserCode, !ExportView);
		UIUtil.SetActive(m_inputTransCode, !ExportView);
		UIUtil.SetActive(m_AvailableWrap, ExportView);
		if (ExportView)
		{
			UserEtcData userEtcData = masterDataManager.Instance.userEtcData;
			// Clears the stored transfer code and the expiry label, so nothing from an earlier
			// session is shown before a new code is fetched.
			userEtcData.transferData.TransferCode = string.Empty;
			UIUtil.SetText(m_transAvailableDate, string.Empty);
			UIUtil.SetText(m_userCode, masterDataManager.Instance.userDataInfo.UserCode);
		}
		else
		{
			UIUtil.SetText(m_title, UIManager.LocalizeKey("PC_TRANS_IN_TITLE", "データ連携パスワード入力"));
			UIUtil.SetText(m_tranceCodeTxt, UIManager.LocalizeKey("PC_TRANS_CODE_TXT", "データ連携パスワード"));
			UIUtil.SetText(m_btnTxt, UIManager.LocalizeKey("PC_TRANS_IN_BTN_TXT", "データ連携パスワード入力"));
			UIUtil.SetText(m_descTitle, UIManager.LocalizeKey("PC_TRANS_DESC_TITLE", "【必読】データ連携について"));
			UIUtil.SetText(m_descTxt, UIUtil.ReplaceLine(UIManager.LocalizeKey("PC_TRANS_IN_DESCRIPTION", "※異なるOSでデータ連携を行う場合、有償のクリスタルは共有することができません\n※獲得済みの無償クリスタルと、お知らせ、プレゼントボックス内の未受取の無償クリスタルは共有することができます\n※データ連携した端末同士では同時にプレイはできません\n※ゲーム起動時にプレイができるようになります\n※データ連携を行うと、AndAppクライアントをアンインストールし、再度インストールしないと他のスマートフォン版のデータ連携することができません。")));
			// Both inputs are emptied each time the modal is set up, so earlier entries don't
			// carry over.
			if (m_inputUserCode != null)
			{
				m_inputUserCode.value = string.Empty;
			}
			if (m_inputTransCode != null)
			{
				m_inputTransCode.value = string.Empty;
			}
		}
	}

	public void OnTapTransferBtn()
	{
		if (!m_apiLock)
		{
			if (ExportView)
			{
				m_apiLock = true;
				APIAccessParameter aPIAccessParameter = new APIAccessParameter();
				aPIAccessParameter.m_parameterDictionary = new Dictionary<string, object>();
				// The request carries type 4 and a key from NpLocalDbController.createKey,
				// encrypted with EncryptRJ256. The callbacks are passed as strings, so renaming
				// APISuccess or APIFaild breaks them.
				aPIAccessParameter.m_parameterDictionary["type"] = 4;
				aPIAccessParameter.m_parameterDictionary["dataKey"] = NpAesController.EncryptRJ256(NpLocalDbController.createKey());
				APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_PC_TRANSFER_CODE, this, "APISuccess", "APIFaild", aPIAccessParameter);
			}
			else
			{
				bool flag = false;
				// If either input is missing or holds only whitespace, an error modal is shown
				// instead of a request; the lock is not taken, so the user can retry.
				if (m_inputUserCode == null || string.IsNullOrEmpty(m_inputUserCode.value.Trim()))
				{
					flag = true;
				}
				if (m_inputTransCode == null || string.IsNullOrEmpty(m_inputTransCode.value.Trim()))
				{
					flag = true;
				}
				if (flag)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add("Title", UIManager.LocalizeTitleKey("PC_TRANS_CHECK_ERROR", "入力内容を確認してください"));
					dictionary.Add("Message", UIManager.LocalizeKey("PC_TRANS_CHECK_ERROR", "IDまたパスワードが入力されていません"));
					UIManager.ShowModal("ModalMessage", dictionary);
				}
				else
				{
					m_apiLock = true;
					// The untrimmed values are sent; trimming is used only for the emptiness check
					// above.
					AndAppManager.Instance.TransFerExec(m_inputUserCode.value, m_inputTransCode.value, this, "APISuccess", "APIFaild");
				}
			}
		}
	}

	public void APIFaild()
	{
		// After a failure, export mode stays open so the user can tap again, while import mode
		// reports "faild" to the caller in the return data and closes.
		m_apiLock = false;
		if (!ExportView)
		{
			AddToReturnData("Response", "faild");
			Hide();
		}
	}

	public void APISuccess()
	{
		m_apiLock = false;
		// In both modes the received PC code is shown and the button is grayed before the
		// mode-specific step.
		UIUtil.SetText(m_transCode, masterDataManager.Instance.userEtcData.transferData.PCTransCode);
		UIUtil.SetGray(m_btnTransfer, gray: true);
		if (ExportView)
		{
			if (masterDataManager.Instance.userEtcData != null)
			{
				// The server's expiry string goes through CalcTimeString.GetLocalTime before it is
				// shown.
				UIUtil.SetText(m_transAvailableDate, CalcTimeString.GetLocalTime(ExpireTime));
			}
		}
		else
		{
			AddToReturnData("Response", "success");
			Hide();
		}
	}

	public void BackButton()
	{
		OnBack();
	}
}
