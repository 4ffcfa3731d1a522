/*
 * Button handlers that open external pages in the browser, each reading its address from a
 * localization key with a fallback address.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupOptionsSites : UIWindow
{
	public void OnOfficialSite()
	{
		string url = UIManager.LocalizeKey("URL_OFFICIAL_SITE", "http://officialsite.example");
		Application.OpenURL(url);
	}

	public void OnFacebook()
	{
		string url = UIManager.LocalizeKey("URL_FACEBOOK_PAGE", "http://officialsite.example");
		Application.OpenURL(url);
	}
	public void OnLine(){
		// Unlike the other handlers, this address is fixed and not read from a localization key.
		Application.OpenURL("https://line.me/ti/p/%40officialaccount");
	}

	public void OnTwitter()
	{
		string url = UIManager.LocalizeKey("URL_MISSION_TWITTER", "http://officialsite.example");
		Application.OpenURL(url);
	}

	public void OnYoutube()
	{
		string url = UIManager.LocalizeKey("URL_OFFICIAL_YOUTUBE", "http://officialsite.example");
		Application.OpenURL(url);
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}
}
