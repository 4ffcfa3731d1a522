/*
 * Dialog where the player enters a campaign code and sends it to the server. OnNameSubmit reads
 * the label text and rejects an empty code with a modal. Otherwise EnterName starts the request
 * and sets isSend. APIAgent calls back EntrySuccess or EntryError by name, and both clear isSend.
 * While isSend is true, submit and close are ignored, so only one request runs at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PupupCampaignCodeDialog : UIWindow
{
    private GameObject m_inputLabel;
    private bool isSend;

    /// <summary>
    /// These match the campaignStatus number from the server. The values skip from 2 to 9, so cases
    /// must match by number, not by position.
    /// </summary>
    public enum RESPONSE_STATUS
    {
        FAILED_ERROR = 0,   // エラー
        SUCCESS = 1,        // 登録成功
        FAILED_RECEIVED = 2,    // すでに受け取り済み
        FAILED_FREQUENT_ACCESS = 9, // 頻繁クエリ
    }


    private void Start()
    {
        isSend = false;
        // Both objects are found by name, so the scene must contain objects named exactly
        // T_NameChange and Input.
        m_inputLabel = GameObject.Find("T_NameChange");
        m_inputLabel.GetComponent<UILabel>().text = string.Empty;
        GameObject.Find("Input").GetComponent<UIInput>().value = string.Empty;
    }

    private void Update()
    {
        
    }

    // Validation
    private bool IsValid( string nickname )
    {
        // An empty or null code fails with a localized modal; text made only of whitespace still
        // passes.
        bool isValid = true;
        if (string.IsNullOrEmpty(nickname)) {
            isValid = false;
            var parameters = new Dictionary<string, object>();
            parameters.Add("Message", UIManager.LocalizeKey("CAMPAIGN_BLANK"));
            parameters.Add("Title", UIManager.LocalizeTitleKey("CAMPAIGN_BLANK"));
            UIManager.ShowModal("ModalMessage", parameters, null, false);
        }
        return isValid;
    }

    // Close window
    public void CloseButton()
    {
        if( isSend == true ){
            return;
        }

        this.Hide();
    }

    // Handle back key event from device
    public override void OnBack()
    {

    }

    private void EnterName(string code)
    {
        APIAccessParameter accessParams = new APIAccessParameter();
        accessParams.m_oStrCampaignCode = code;
        // The callbacks are passed as method names, so renaming EntrySuccess or EntryError breaks
        // them.
        APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_SEND_CAMPAIGN_CODE, this, "EntrySuccess", "EntryError", accessParams, false );

        isSend = true;
    }

    //念のためSubmitされた時に空ならエラーモーダル処理追加
    public void OnNameSubmit()     //キャンペーンコードをサーバのDBに登録する（２回目以降押しても反応せず
    {
        if (isSend == true){
            return;
        }

        if (m_inputLabel != null){

            string label = m_inputLabel.GetComponent<UILabel>().text;
            if ( IsValid(label) == true ){

                // キャンペーンコードを送信
                EnterName( label );
            }
        }
    }

    private void EntrySuccess()
    {
        // isSend is cleared first so the CloseButton call in the success case is not stopped by
        // its own guard.
        isSend = false;

        int status = masterDataManager.Instance.socialData.SocialCampaignCodeData.campaignStatus;
        string message = masterDataManager.Instance.socialData.SocialCampaignCodeData.campaignMessage;

        Debug.Log( "status: " + status + "  message :" + message );

        // A status outside the four listed shows no modal.
        switch ( status )
        {
        case (int)RESPONSE_STATUS.SUCCESS:  // キャンペーンコードの自己申請成功
            var parameters1 = new Dictionary<string, object>();
            // The server message serves as the localization key for both the body and the title.
            parameters1.Add("Message", UIManager.LocalizeKey(message));
            parameters1.Add("Title", UIManager.LocalizeTitleKey(message));
            UIManager.ShowModal("ModalMessage", parameters1, null, false);

            this.CloseButton();
            break;
        case (int)RESPONSE_STATUS.FAILED_ERROR:
            var parameters2 = new Dictionary<string, object>();
            parameters2.Add("Message", UIManager.LocalizeKey(message));
            parameters2.Add("Title", UIManager.LocalizeTitleKey(message));
            UIManager.ShowModal("ModalMessage", parameters2, null, false);
            break;

        case (int)RESPONSE_STATUS.FAILED_FREQUENT_ACCESS:   // 頻繁クエリでのエラー
            var parameters3 = new Dictionary<string, object>();
            parameters3.Add("Message", UIManager.LocalizeKey(message));
            parameters3.Add("Title", UIManager.LocalizeTitleKey(message));
            UIManager.ShowModal("ModalMessage", parameters3, null, false);
            break;
        case (int)RESPONSE_STATUS.FAILED_RECEIVED:
            var parameters4 = new Dictionary<string, object>();
            parameters4.Add("Message", UIManager.LocalizeKey(message));
            parameters4.Add("Title", UIManager.LocalizeTitleKey(message));
            UIManager.ShowModal("ModalMessage", parameters4, null, false);
            break;
        }
    }

    private void EntryError()
    {
        // A failed request only re-enables submitting; no message is shown here.
        isSend = false;
    }
}
