/*
 * Sends the text typed into m_entryCode to the server through the SAVE_USER_MAIL_ADDRESS API,
 * along with a flag, then reacts to the result code the server leaves in
 * masterDataManager.Instance.userTemporary.m_saveMailAddressResult. A lock stops repeat
 * submissions until the request finishes: OnPush sets it, and the Success or Error callback clears
 * it. When the result is Ok, a closing modal opens and this popup hides. Any other known result
 * shows a localized message, keeps the popup open and sets m_forceFlg to 1, so the next push sends
 * that flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupAccountEntry : UIWindow
{
    //--------------------------------------------------------------------------------

    [SerializeField]
    private UILabel m_entryCode;

    /// <summary>
    /// True from the moment a request is sent until Success or Error runs. While it is true, OnPush
    /// returns without doing anything.
    /// </summary>
    private bool m_isLock = false;
    /// <summary>
    /// Sent as m_nBoostFlg with each request. It starts at 0 (Ok), becomes 1 after any non-Ok
    /// result, and goes back to 0 after an Ok result.
    /// </summary>
    private int m_forceFlg = (int)SaveResultStatus.Ok;

    //--------------------------------------------------------------------------------

    public void OnPush()
    {
        // An empty entry sends nothing and leaves the lock untouched.
        if (m_entryCode.text.Length == 0)
            return;
        if (m_isLock == true)
            return;
        m_isLock = true;

        APIAccessParameter param = new APIAccessParameter();
        param.m_oStrNewPlayerName = m_entryCode.text;
        param.m_nBoostFlg = m_forceFlg;
        // The "Success" and "Error" strings match the names of the private callbacks below on this
        // window, so renaming either method breaks the link.
        APIAgent.Instance.Access(APIAccessId.ID.SAVE_USER_MAIL_ADDRESS, this, "Success", "Error", param, false);
    }

    //--------------------------------------------------------------------------------

    public override void OnBack()
    {}

    //--------------------------------------------------------------------------------

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }

    //--------------------------------------------------------------------------------

    private enum SaveResultStatus
    {
        /// <summary>
        /// These values are compared as ints against m_saveMailAddressResult. Ok must stay 0
        /// because m_forceFlg starts from it.
        /// </summary>
        Ok = 0,     // OK
        MyUser,     // 参照ユーザが自分
        OtherUser,  // 他のユーザコードと一致
        OtherAddress // 他のメールアドレスと一致
    }

    //--------------------------------------------------------------------------------

    private void Success()
    {
        Dictionary<string, object> modalParam = new Dictionary<string, object>();
        UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
        // A result outside 0–3 matches no case: no modal opens, m_forceFlg keeps its value, and
        // the lock is still released below.
        switch (userTemporary.m_saveMailAddressResult)
        {
            case (int)SaveResultStatus.Ok:
                m_forceFlg = (int)SaveResultStatus.Ok;
                UIManager.ShowModal("PopupAccountEntryClose", null, null);
                Hide();
                break;
            case (int)SaveResultStatus.MyUser:
                m_forceFlg = (int)SaveResultStatus.MyUser;
                modalParam.Add("Title", UIManager.LocalizeTitleKey("SAVE_RESULT_STATUS_MY_USER"));
                modalParam.Add("Message", UIManager.LocalizeKey("SAVE_RESULT_STATUS_MY_USER"));
                UIManager.ShowModal("ModalMessage", modalParam, null);
                break;
            case (int)SaveResultStatus.OtherUser:
                // The literal 1 equals MyUser's value, so all three non-Ok results send flag 1 on
                // the next push.
                m_forceFlg = 1;
                modalParam.Add("Title", UIManager.LocalizeTitleKey("SAVE_RESULT_STATUS_OTHER_USER"));
                modalParam.Add("Message", UIManager.LocalizeKey("SAVE_RESULT_STATUS_OTHER_USER"));
                UIManager.ShowModal("ModalMessage", modalParam, null);
                break;
            case (int)SaveResultStatus.OtherAddress:
                m_forceFlg = 1;
                modalParam.Add("Title", UIManager.LocalizeTitleKey("SAVE_RESULT_STATUS_OTHER_ADDRESS"));
                modalParam.Add("Message", UIManager.LocalizeKey("SAVE_RESULT_STATUS_OTHER_ADDRESS"));
                UIManager.ShowModal("ModalMessage", modalParam, null);
                break;
        }
        // Released after every result so the user can retry. For example, pushing again after an
        // OtherUser result resends the same text with flag 1.
        m_isLock = false;
    }

    //--------------------------------------------------------------------------------

    private void Error()
    {
        // A failed request only unlocks the popup. m_forceFlg keeps whatever the last Success set.
        m_isLock = false;
    }
}
