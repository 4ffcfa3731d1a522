/*
 * Fills a news modal's button with a localized Twitter label and, on tap, hands the campaign id
 * and message of one information list entry to OpenTwitterWebView. Initialize must run first,
 * since it copies both values from the entry chosen by data["index"].
 */
using System.Collections.Generic;

//■ソーシャルコネクト連携関数郡.
public class ModalNewsTwitter : ModalNewsInfo
{
	string m_twwit = string.Empty;
	/// <summary>
	/// Both fields stay empty when the index is not below the list length.
	/// </summary>
	string m_campaignId = string.Empty;
    //--------------------------------------------------------------
    //!@brief	コールバック郡:開始.
    //--------------------------------------------------------------
    //初期化
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        string key = UIManager.LocalizeKey("SNS＿TWITTER", "SNS＿TWITTER");
        btnSprite.spriteName = "Button_Square_Emphasize";
        if (btnIDX0_Text != null)
		{
			btnIDX0_Text.text = key;
		}

        //SNS用インデックス取得
        int index = (int)data["index"];

        //メッセージ
        if(masterDataManager.Instance.userEtcData.informationListItems.Length > index)
        {
            informationListItem cInformationListItem;
            cInformationListItem = masterDataManager.Instance.userEtcData.informationListItems[index];
			//CampaignIdをセットする
			m_campaignId = cInformationListItem.ExValue;
			//表示ステータスセット
			m_twwit = cInformationListItem.Message;
        }
    }
	
	//Tweetボタン押下
    public void OnButtonTap()
    {
		if(m_isLock == true)
		{
			return;
		}
		
		m_isLock = true;
		
		//SE(タップSE)
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		
		// With no campaign id, such as after an out-of-range index, the tap only plays the sound.
		if(m_campaignId.Equals(string.Empty) == false)
		{
			m_isLock = false;
			//Twitterボタン押下時
			OpenTwitterWebView(m_campaignId,m_twwit);
		}
		
		m_isLock = false;
    }
}
