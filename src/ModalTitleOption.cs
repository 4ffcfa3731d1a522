/*
 * Options modal on the title screen with data transfer, data deletion, account and help entries.
 * Initialize sets the account object and transfer button by platform and the mail backup flag, and
 * may shift m_offsetTransform. The transfer, deletion and account entries take isLock first and
 * release it in their popup's callback, so a second tap while a popup is open is ignored. Hide
 * also takes the lock and does nothing while it is held.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalTitleOption : UIWindow {

	private enum ACTION_VALUE{
		NONE,
		ACTION_DATA_REF_ANDROID,
		ACTION_DATA_REF
	}
	[SerializeField]
	private GameObject m_accountObject;
	[SerializeField]
	private GameObject DataTransBtn;
	[SerializeField]
	private float m_offset = 0f;
	[SerializeField]
	private Transform m_offsetTransform;

	private bool isLock = false;

	// メールバックアップを有効にするかのフラグ
	private bool IsMailBkActive
	{
		get
		{
			// Androidにはメールバックアップが無いのでfalseを返す
			if(DeviceBridge.Platfortm == DeviceBridge.PLATFORM.ANDROID) {
				return false;
			}
			return masterDataManager.Instance.mailBkupFlg;
		}
	}

    public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

        UIUtil.SetActive(m_accountObject, IsMailBkActive);

		UIButton targetButton = DataTransBtn.GetComponent<UIButton>();
		SetButtonValue(targetButton);
		// On other platforms the shift applies when the mail backup flag is off. On Android the
		// transfer button is hidden and the shift applies only when that flag is on, because the
		// offset is zeroed otherwise.
		bool offsetActive = !masterDataManager.Instance.mailBkupFlg;
		if(DeviceBridge.Platfortm == DeviceBridge.PLATFORM.ANDROID) {
			if(offsetActive) {
				m_offset = 0f;
			}
			offsetActive = true;
			UIUtil.SetActive(DataTransBtn, false);
		}
		if(offsetActive && m_offsetTransform != null) {
			Util.SetLocalY(m_offsetTransform, m_offsetTransform.localPosition.y + m_offset);
		}
	}

	private void SetButtonValue(UIButton btn)
	{
		if(btn == null) return;
		// On iPhone the button carries ACTION_DATA_REF_ANDROID, which OnTap answers with
		// PopupTransferTitle; elsewhere it carries ACTION_DATA_REF, answered with
		// PopupTransferInput.
		if(DeviceBridge.Platfortm == DeviceBridge.PLATFORM.IPHONE) {
			btn.ButtonValue = (int)ACTION_VALUE.ACTION_DATA_REF_ANDROID;
		} else {
			btn.ButtonValue = (int)ACTION_VALUE.ACTION_DATA_REF;
		}
	}

	public void OnTap(int value)
	{
		if(this.isLock) return;
		this.isLock = true;

		if(value == (int)ACTION_VALUE.ACTION_DATA_REF_ANDROID) {
			UIManager.ShowModal("PopupTransferTitle", null, delegate(Dictionary<string, object> d){
				this.UnLock();
			});
		} else if(value == (int)ACTION_VALUE.ACTION_DATA_REF) {
			UIManager.ShowModal("PopupTransferInput", null, delegate(Dictionary<string, object> d){
				this.UnLock();
			});
        }
	}

	/*
	データ削除
	*/
	public void OnRedl()
	{
		if(this.isLock) return;
		this.isLock = true;
		UIManager.ShowModal("PopupRedlConfirm", null, delegate(Dictionary<string, object> d){
			this.UnLock();
			// DataCleared goes into this window's return data only when the confirm popup reports
			// it.
			if(d != null && d.ContainsKey("DataCleared")){
				AddToReturnData("DataCleared", true);
			}
		});
	}

    /*
    アカウント
    */
    public void OnAccount()
    {
        if (this.isLock) return;
        this.isLock = true;
        UIManager.ShowModal("PopupAccountRecover",null, delegate(Dictionary<string, object> d){
            this.UnLock();
        });
    }




	/// <summary>
	/// お問い合わせ選択モーダルを開くメソッド
	/// </summary>
    public void GoHelp()
    {
		// Checks the lock but does not take it, so no callback is needed to release it.
		if(this.isLock) return;

		UIManager.ShowModal("PopupCustomerLetter");	// お問い合わせ選択モーダル
    }

	private void SupportSuccess()
	{
		Application.OpenURL(masterDataManager.Instance.userTemporary.m_oStrCompassSupoortUrl);
		isLock = false;
	}

	/*
	モーダルが閉じないように
	ロックが解除される。
	*/
	private void UnLock()
	{
		this.isLock = false;
	}

	// アカウント引き継ぎ結果コールバック
	private void cbSuccessForOAuth()
	{
		// Passes this window and the method names SupportSuccess and UnLock to the request;
		// SupportSuccess opens the support URL from userTemporary and clears the lock.
		APIAgent.Instance.Access (APIAccessId.ID.SYSTEM_GET_COMPASS_SUPPORT_URL, this, "SupportSuccess", "UnLock");
	}
	private void cbErrorForOAuth()
	{
		this.UnLock();
	}

	// モーダルが閉じないように
	public override void Hide()
	{
		if(this.isLock) return;
		// The lock stays set after closing, so taps that arrive during the close are ignored.
		this.isLock = true;
		base.Hide ();
	}
}
