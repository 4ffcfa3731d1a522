/*
 * Shows a dialog whose invite, feed and close buttons act through Facebook only after the SDK's
 * init callback has run. Awake starts FB.Init, and its callback sets m_buttonOK; until then both
 * button coroutines just yield once. Invite sends a game request when the user is logged in and
 * otherwise shows a localized modal. Feed hands off to FeedByApiButton, which checks the flag
 * again.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBOptionsDialog : UIWindow
{
	/// <summary>
	/// Set only by the FB.Init callback and never cleared once true.
	/// </summary>
	private bool m_buttonOK = false;

#region mono behaviour functions

	protected void Awake( ) 
    {
        FB.Init(() =>
        {
            m_buttonOK = true;
        });
		
	}
	
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		
	}
#endregion
	public void InviteButton()
	{
		StartCoroutine(Invite());
	}

	public void FeedButton()
	{
		StartCoroutine(Feed());
	}

	private IEnumerator Invite()
	{
		if(m_buttonOK == true)
		{
			if(FB.IsLoggedIn)
			{
				string msg				= masterDataManager.Instance.socialData.friendInviteData.inviteMessage;
				string msgUrl			= masterDataManager.Instance.socialData.friendInviteData.inviteUrl + 1;
				// The URL, with a 1 appended, is URL-escaped as UTF-8 and joined to the message
				// after a space.
				string MessageText		= msg + " " + WWW.EscapeURL(msgUrl, Encoding.UTF8);
				string MessageTitle		= masterDataManager.Instance.socialData.friendInviteData.inviteTitle;
				FacebookAPIController.RequestJoinGame(MessageText, MessageTitle);
			}
			else
			{
				// The modal gets its title and message under the keys Title and Message.
				Dictionary<string, object> paramater = new Dictionary<string, object>();
                string modalMsg = UIManager.LocalizeKey("ERROR_FACEBOOK_NOT_LOGIN", null);
	            string modalTitle = UIManager.LocalizeKey("ERROR_FACEBOOK_NOT_LOGIN_TITLE", null);
				paramater.Add("Title", modalTitle);
				paramater.Add("Message", modalMsg);
				UIManager.ShowModal( "ModalMessage", paramater);
			}
		}
		yield return null;
	}

	private IEnumerator Feed()
	{
		if(m_buttonOK == true)
		{
			FeedByApiButton();
		}
		yield return null;
	}
	

	public void FeedByApiButton () 
	{
		if(m_buttonOK == true)
		{
			FacebookAPIController.FeedByAPi(masterDataManager.Instance.socialData.friendInviteData.inviteMessage,masterDataManager.Instance.socialData.friendInviteData.inviteUrl + 1, "http://icdn.publisher.example/img/ci_icon.png" ,masterDataManager.Instance.socialData.friendInviteData.inviteTitle);
		}
	}



	public void CloseBtn()
	{
		OnBack();
	}

}
