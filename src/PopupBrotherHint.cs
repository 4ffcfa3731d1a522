/*
 * Shows a hint page in a web view, with buttons chosen by the screen the player came from.
 * Initialize writes the hint URL and the web view rectangle before the base window starts. It then
 * reads the route and an optional multiplayer action, and it keeps cb as WorldMapCallback. SetUp
 * sets the buttons from the route, from whether friend invites are available, from whether a
 * brother-make-mission campaign is live and from whether a movie URL exists. Every Hide first runs
 * OnTapCloseButton, which returns along the route to the guild top, the multiplayer action or
 * WorldMapCallback. The campaign and video buttons close the web view while another screen is
 * shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherHint : ModalWebWindow
{
	public enum BeforeRoute
	{
		FriendButton,
		Brother,
		Multi,
		GameOver,
		MissionChallenge,
		Other,
		Guild
	}

	[SerializeField]
	[Header("ControlActive")]
	private GameObject m_BtnTitleHint;

	[SerializeField]
	private GameObject m_BtnFriendTopSingle;

	[SerializeField]
	private GameObject m_BtnInvite;

	[SerializeField]
	private GameObject m_inviteBaner;

	[SerializeField]
	private GameObject m_BtnCampaign;

	[Header("SetTexture")]
	[SerializeField]
	private UITexture m_FriendBanner;

	[SerializeField]
	private UITexture m_CampaignBanner;

	[Header("WebView")]
	[SerializeField]
	private GameObject m_WebViewObject;

	[SerializeField]
	private UISprite m_WebViewField;

	[Header("DisplayParameter")]
	[SerializeField]
	private BeforeRoute Route;

	[SerializeField]
	[Header("Video Button")]
	private GameObject m_VideoButtonObject;

	private CampaignListItem m_campaignData;

	private Action StartMultiPlay;

	private Action<Dictionary<string, object>> WorldMapCallback;

	private string FRIEND_BANNER_PATH
	{
		get
		{
			return "Images/Event/FriendBanner/1/FriendBanner";
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// The URL and window rectangle are set before base.Initialize runs, so the base receives
		// them.
		data["url"] = Singleton<GuildManager>.Instance.GetWebViewURL(GuildManager.WebViewId.HINT);
		m_WebViewField.pivot = UIWidget.Pivot.Center;
		// The rectangle starts at the object's summed local position, moved down 1000 units; an
		// object at local y 50 under a parent at y 20 gives y = 70 - 1000 = -930.
		Vector3 position = GetPosition(m_WebViewObject.transform) + new Vector3(0f, -1000f, 0f);
		Rect windowRect = new Rect(position.x, position.y, m_WebViewField.width, m_WebViewField.height);
		setWindowRect(windowRect);
		base.Initialize(data, cb);
		if (data != null && data.ContainsKey("route"))
		{
			Route = (BeforeRoute)data["route"];
		}
		if (data != null && data.ContainsKey("multi"))
		{
			StartMultiPlay = (Action)data["multi"];
		}
		// cb is kept because the close, guild-top and invite paths all hand it on.
		WorldMapCallback = cb;
		SetUp();
	}

	/// <summary>
	/// Adds localPosition up the parent chain until it passes the root, where it adds zero; parent
	/// rotation and scale are not applied.
	/// </summary>
	private Vector3 GetPosition(Transform transform)
	{
		if (transform == null)
		{
			return Vector3.zero;
		}
		Vector3 localPosition = transform.localPosition;
		return localPosition + GetPosition(transform.parent);
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		// The route-specific return runs on every hide, including the hide from the campaign news
		// callback.
		OnTapCloseButton();
		base.Hide();
	}

	private void SetUp()
	{
		switch (Route)
		{
		case BeforeRoute.GameOver:
			m_BtnTitleHint.SetActive(true);
			m_BtnFriendTopSingle.SetActive(true);
			SetInviteBtn(true);
			// The GameOver route clears the inherited m_callback.
			m_callback = null;
			break;
		case BeforeRoute.FriendButton:
		case BeforeRoute.Brother:
		case BeforeRoute.Multi:
		case BeforeRoute.MissionChallenge:
		case BeforeRoute.Other:
		case BeforeRoute.Guild:
			m_BtnTitleHint.SetActive(true);
			// Guild shows the friend-top button in a disabled state instead of hiding it.
			if (Route == BeforeRoute.Guild)
			{
				UIUtil.SetDisableButtonWithLabel(m_BtnFriendTopSingle, true, false);
			}
			else
			{
				m_BtnFriendTopSingle.SetActive(true);
			}
			SetInviteBtn(true);
			break;
		default:
			m_BtnTitleHint.SetActive(true);
			m_BtnFriendTopSingle.SetActive(false);
			SetInviteBtn(false);
			break;
		}
		CampaignListItem campaignOfType = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.BROTHER_MAKE_MISSION);
		// A valid campaign overrides the route's choice: the friend-top and invite buttons hide
		// and the campaign button shows. The invite banner is hidden in both branches.
		if (campaignOfType != null && campaignOfType.IsValid)
		{
			m_inviteBaner.SetActive(false);
			m_BtnCampaign.SetActive(true);
			m_campaignData = campaignOfType;
			StartCoroutine(SetCampaignBanner());
			m_BtnFriendTopSingle.SetActive(false);
			SetInviteBtn(false);
		}
		else
		{
			m_inviteBaner.SetActive(false);
			m_BtnCampaign.SetActive(false);
		}
		// The null checks let prefabs without a video button work; the button shows only when a
		// movie URL is set.
		if (string.IsNullOrEmpty(masterDataManager.Instance.brotherMovieUrl))
		{
			if (m_VideoButtonObject != null)
			{
				m_VideoButtonObject.SetActive(false);
			}
		}
		else if (m_VideoButtonObject != null)
		{
			m_VideoButtonObject.SetActive(true);
		}
	}

	/// <summary>
	/// The invite button can show only if invites are available, whatever the caller asks for.
	/// </summary>
	private void SetInviteBtn(bool _active)
	{
		if (masterDataManager.Instance.isFriendInviteAvailable())
		{
			m_BtnInvite.SetActive(_active);
		}
		else
		{
			m_BtnInvite.SetActive(false);
		}
	}

	private IEnumerator SetCampaignBanner()
	{
		if (m_campaignData == null)
		{
			yield break;
		}
		if (m_campaignData.HasBannerImage())
		{
			// Polls once a second until the campaign texture is available; the loop stops only
			// when a texture arrives or the coroutine is stopped.
			while (true)
			{
				Texture tex = m_campaignData.GetCampaignTexture();
				if (tex == null)
				{
					yield return new WaitForSeconds(1f);
					continue;
				}
				m_CampaignBanner.mainTexture = tex;
				m_CampaignBanner.gameObject.SetActive(true);
				break;
			}
		}
		yield break;
	}

	public void OnTapCloseButton()
	{
		// GameOver and Brother fall to the default branch, which calls WorldMapCallback with null.
		switch (Route)
		{
		case BeforeRoute.FriendButton:
		case BeforeRoute.MissionChallenge:
			OpenPopupBrotherTop();
			break;
		case BeforeRoute.Multi:
			if (StartMultiPlay != null)
			{
				StartMultiPlay();
			}
			break;
		case BeforeRoute.Other:
		case BeforeRoute.Guild:
		default:
			if (WorldMapCallback != null)
			{
				WorldMapCallback(null);
			}
			break;
		}
	}

	public void OpenPopupBrotherTop()
	{
		// Brother and Guild do nothing here; the other listed routes close all modals and open the
		// guild top, handing on WorldMapCallback.
		switch (Route)
		{
		case BeforeRoute.FriendButton:
		case BeforeRoute.Multi:
		case BeforeRoute.GameOver:
		case BeforeRoute.MissionChallenge:
		case BeforeRoute.Other:
			UIManager.HideAllModals();
			Singleton<GuildManager>.Instance.ShowCurrentGuildTop(WorldMapCallback, false, false);
			break;
		case BeforeRoute.Brother:
		case BeforeRoute.Guild:
			break;
		}
	}

	public void OnTapMultiButton()
	{
		if (StartMultiPlay != null)
		{
			StartMultiPlay();
		}
	}

	public void OnTapInviteBtn()
	{
		if (masterDataManager.Instance.isFriendInviteAvailable())
		{
			UIManager.ShowModal("PopupInvite", null, WorldMapCallback);
		}
	}

	public void OnTapCampaignBtn()
	{
		if (m_campaignData == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		int num = 0;
		// The information id is read only when the setting has that key; a zero, negative or
		// unmatched id makes the tap do nothing.
		if (m_campaignData.setting != null && m_campaignData.setting.ContainsKey("informationId"))
		{
			num = m_campaignData.GetInformationId();
			Debug.LogWarning("informationid : " + m_campaignData.GetInformationId());
		}
		if (num <= 0)
		{
			return;
		}
		for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
		{
			if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == num)
			{
				// "index" is the item's position in informationListItems, not its id; id 42 found
				// at position 3 sends 3.
				dictionary.Add("index", i);
				dictionary.Add("CloseToBrother", true);
				CloseWeb();
				// Closing the news popup hides this window, which already runs the route return;
				// FriendButton, MissionChallenge and Multi skip the extra OpenPopupBrotherTop for
				// that reason.
				UIManager.ShowModal("PopupNewsInfo", dictionary, delegate
				{
					Hide();
					if (Route != BeforeRoute.FriendButton && Route != BeforeRoute.MissionChallenge && Route != BeforeRoute.Multi)
					{
						OpenPopupBrotherTop();
					}
				});
				break;
			}
		}
	}

	public void OnTapVideoButton()
	{
		string brotherMovieUrl = masterDataManager.Instance.brotherMovieUrl;
		if (string.IsNullOrEmpty(brotherMovieUrl))
		{
			return;
		}
		CloseWeb();
		// The same delegate fills both callback slots of PlayMovie, so the web view reopens
		// whichever one is invoked.
		Action finish = delegate
		{
			OpenWeb(string.Empty);
		};
		MoviePlayer.PlayMovie("http", brotherMovieUrl, null, finish, finish);
	}
}
