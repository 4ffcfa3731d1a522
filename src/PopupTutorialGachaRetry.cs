/*
 * Retry prompt shown after the tutorial gacha, holding the id of the last monster drawn. Its
 * buttons stay disabled for 0.7 seconds after Initialize, counted down in Update. The first "yes"
 * press offers a Twitter share and swaps in the retry texts. The second removes the last monster
 * and returns to the gacha screen. "End" reports the tutorial finished and, on success, moves to
 * the download title screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PopupTutorialGachaRetry : UIWindow
{
	/// <summary>
	/// 無言ツイートの回数
	/// </summary>
	private const int NO_TWEET_COUNT_LINE = 1; 
	
    [SerializeField] GameObject CloseButton;
    [SerializeField] GameObject RetryEndButton;
    [SerializeField] GameObject RetryYesButton;

	[SerializeField] UILabel RetryText03;
	[SerializeField] UILabel RetryYesText;

	private int m_lastMonsterId;

	private float m_ignoreButtonTimer;
	/// <summary>
	/// Static, so the retry count carries over to later instances of this popup in the same run.
	/// </summary>
	private static int m_retriedCount = 0;
    public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		GestureManager.Instance.IsOtherUI = true;

        CloseButton.SetActive(false);

		if( data == null || !data.ContainsKey("LastMonsterId")){ Debug.LogError("PopupTutorialGachaRetry LastMonsterId is empty"); }
		
		// Data must hold "LastMonsterId" as a boxed int; the error log above does not stop this
		// cast.
		m_lastMonsterId = (int)data["LastMonsterId"];
		Debug.Log("m_lastMonsterId:" + m_lastMonsterId);
		
		updateText();
		ToggleButton(false);
		m_ignoreButtonTimer = 0.7f;	
    }


    public override void OnFinal()
    {
		base.OnFinal();
    }

    // タイトルへ
    public void BtnRetryEnd()
    {
        //タイトルへ
        APIAgent.Instance.Access(APIAccessId.ID.TUTORIAL_END, this, "EndSuccess", "EndFail", null, true);
        TutorialManager.Instance.SetTutorialEnd();
		DataAgent.Instance.ShowPartyHint = true;
		TutorialManager.Instance.IsTutorialMana = false;
        ToggleButton(false);
    }

    // もう一度ガチャを引く
    public void BtnRetryYes()
    {
		// Traced from zero, the first press shares, skips the block below and raises the count to
		// 1. The second press skips the share, enters the block, raises the count to 2 and changes
		// screen.
		if( m_retriedCount < 1 )
		{
			TwitterConnectForRetryGacha();
		}
		
		
		if( m_retriedCount > 0 )
		{
			// Drops the previously drawn monster and rewinds the tutorial to the first gacha step
			// before drawing again.
			MonsterManager.removeMonsterListLookup(m_lastMonsterId);
			if (TutorialManager.Instance.IsTutorial) {
				TutorialManager.Instance.UpdateTutorialStep((int)TutorialManager._SEQ_TUTORIAL._SEQ_GACHA_1, true);
			}
			TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_GACHA_1;
			TutorialManager.Instance.IsTutorialMana = true;
			
			
			m_retriedCount++;
			//もう二回目なのでfixの送信はしない
			
			UIManager.ChangeScreen("ScreenGachaTop");	
			return;
		}

		m_retriedCount++;
		updateText();
    }
	
	void Update()
	{
		if( m_ignoreButtonTimer > 0 )
		{
			m_ignoreButtonTimer -= Time.deltaTime;
			// The buttons are enabled once the remaining time is at most 0.005 seconds, not
			// strictly zero.
			if( m_ignoreButtonTimer <= 0.005f ){
				ToggleButton(true);
			}
		}
	}
	
	private void updateText()
	{
		if( m_retriedCount >= 1 )
		{
			RetryText03.text = UIManager.LocalizeKey("RETRY_GACHA_TEXT_03_R");
			RetryYesText.text = UIManager.LocalizeKey("RETRY_GACHA_BTN_YES_R");
		}
	}

    public void EndSuccess()
    {
        // Stores the fixed flag and saves client data before leaving for the download title
        // screen.
        ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.RETRY_GACHA_FIXED, true);
        ClientDataMgr.SaveAll();
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		parameter.Add("DownloadOnly",true);
        UIManager.ChangeScreen("ScreenDownloadTitle", parameter);
    }

    public void EndFail()
    {

    }
	
	/// <summary>
	/// Disabling turns off each button's BoxCollider and sets its disabled color to white, so the
	/// buttons look unchanged but ignore taps. Enabling also resets the sprite tint to white.
	/// </summary>
	private void ToggleButton(bool enable)
	{
		if( RetryEndButton != null && RetryEndButton.GetComponent<BoxCollider>() != null )
		{
            RetryEndButton.GetComponent<BoxCollider>().enabled = enable;
			if (enable) {
				RetryEndButton.GetComponent<UISprite>().color = Color.white;
			}
			else{
				RetryEndButton.GetComponent<UIButton>().disabledColor = Color.white;
			}
		}
		if( RetryYesButton != null && RetryYesButton.GetComponent<BoxCollider>() != null )
		{
			RetryYesButton.GetComponent<BoxCollider>().enabled = enable;
			if (enable) {
				RetryYesButton.GetComponent<UISprite>().color = Color.white;
			}
			else {
				RetryYesButton.GetComponent<UIButton>().disabledColor = Color.white;
			}
		}
		
	}
	
	void TwitterConnectForRetryGacha()
	{
		if (masterDataManager.Instance.socialData.friendInviteData != null)
        {
            string msg = masterDataManager.Instance.socialData.friendInviteData.inviteMessage;
            string url = masterDataManager.Instance.socialData.friendInviteData.inviteUrl + 5;
            string point = masterDataManager.Instance.socialData.friendInviteData.twitterAdditionalMsg;
            SocialManager.TwitterConnect(msg, url, null);
        }
	}
}
