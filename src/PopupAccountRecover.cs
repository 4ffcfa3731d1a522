/*
 * Sends the typed code through the SEND_ADDRESS_TRANSFER_CODE API and closes with a follow-up
 * modal on success, using a lock to ignore pushes while a request is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupAccountRecover : UIWindow
{
    //--------------------------------------------------------------------------------

    [SerializeField]
    private UILabel m_entryCode;

    /// <summary>
    /// Set in OnPush and cleared by Success or Error, so only one request is in flight at a time.
    /// </summary>
    private bool m_isLock = false;

    //--------------------------------------------------------------------------------

    public void OnPush()
    {
        // An empty entry sends nothing.
        if (m_entryCode.text.Length == 0)
            return;
        if (m_isLock == true)
            return;
        m_isLock = true;

        APIAccessParameter param = new APIAccessParameter();
        param.m_oStrNewPlayerName = m_entryCode.text;
        // "Success" and "Error" name the callbacks below on this window.
        APIAgent.Instance.Access(APIAccessId.ID.SEND_ADDRESS_TRANSFER_CODE, this, "Success", "Error", param, false);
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

    private void Success()
    {
        // The follow-up modal opens before this window hides.
        UIManager.ShowModal("PopupAccountRecoverClose", null, null);
        Hide();
        m_isLock = false;
    }

    //--------------------------------------------------------------------------------

    private void Error()
    {
        // On failure the popup stays open and can be pushed again.
        m_isLock = false;
    }
}
