/*
 * Renders one present or notice entry in the event list and handles taps on it. Initialize pulls a
 * PresentInfoItem from the data, and SetupPresent turns its Flags bits into button state,
 * collider, banner, texts, timer and invite counts. OnClick_OpenPresent dispatches by type, and a
 * claim goes through an API call that locks the parent list until ClaimSuccess or ClaimFail runs.
 * OnClick_OpenInformation opens the matching news entry. SetParent must be called before any tap,
 * since the click handlers read the parent's IsLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartPresentInfo : ListPartEventBase
{
	[SerializeField]
	private GameObject m_AvailableObject;

	[SerializeField]
	private GameObject m_NotAvailableObject;

	[SerializeField]
	private Collider m_collider;

	[SerializeField]
	private UITexture m_bannerTexture;

	[SerializeField]
	private UITexture m_iconTexture;

	[SerializeField]
	private UISprite m_bgSprite;

	[SerializeField]
	private UILabel m_message;

	[SerializeField]
	private UILabel m_title;

	[SerializeField]
	private UILabel m_subMessage;

	[SerializeField]
	private GameObject m_seeMore;

	[SerializeField]
	private UILabel m_timeLeft;

	[SerializeField]
	private GameObject m_inviteObject;

	[SerializeField]
	private UILabel m_inviteRemainCountLabel;

	[SerializeField]
	private UILabel m_inviteRewardNumLabel;

	private PresentInfoItem m_presentInfo;

	/// <summary>
	/// Set only through SetParent. ClaimPresent and its callbacks use its IsLock to block further
	/// taps while a claim request is pending.
	/// </summary>
	private PopupEventList m_parent;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_presentInfo = UIUtil.GetData(data, "PresentInfoItem", (PresentInfoItem)null);
		if (m_presentInfo != null)
		{
			SetupPresent();
		}
	}

	public void SetParent(PopupEventList p)
	{
		m_parent = p;
	}

	private void SetupPresent()
	{
		// True only in the first branch, the claimable state. It hides the see-more marker further
		// down.
		bool flag = false;
		// A valid entry with both the 2 and 1 flags shows its get button and is clickable.
		if (m_presentInfo.IsValid() && (m_presentInfo.Flags & 2) > 0 && (m_presentInfo.Flags & 1) > 0)
		{
			if (m_AvailableObject != null)
			{
				m_AvailableObject.SetActive(value: true);
			}
			if (m_NotAvailableObject != null)
			{
				m_NotAvailableObject.SetActive(value: false);
			}
			flag = true;
			if (m_title != null)
			{
				m_title.text = UIManager.LocalizeKey("PRESENTBOX_BTN_GET");
			}
			if (m_bgSprite != null)
			{
				m_bgSprite.spriteName = "Button_Square_Emphasize";
			}
			m_collider.enabled = true;
			UIUtil.SetActive(m_inviteObject, false);
		}
		else if (m_presentInfo.IsValid() && (m_presentInfo.Flags & 1) > 0)
		{
			// Reached when the 1 flag is set without the 2 flag. The entry is greyed out and
			// clickable only if the information list holds an entry with the same InformationId.
			if (m_AvailableObject != null)
			{
				m_AvailableObject.SetActive(value: false);
			}
			if (m_NotAvailableObject != null)
			{
				m_NotAvailableObject.SetActive(value: true);
			}
			m_collider.enabled = false;
			if (m_title != null)
			{
				m_title.text = UIManager.LocalizeKey("PRESENTBOX_BTN_GET_AFTER");
			}
			if (m_bgSprite != null)
			{
				m_bgSprite.spriteName = "Button_Square_Black";
			}
			for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
			{
				if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == m_presentInfo.InformationId)
				{
					m_collider.enabled = true;
				}
			}
			UIUtil.SetActive(m_inviteObject, false);
		}
		else
		{
			if (m_AvailableObject != null)
			{
				m_AvailableObject.SetActive(value: false);
			}
			if (m_NotAvailableObject != null)
			{
				m_NotAvailableObject.SetActive(value: false);
			}
			// Otherwise the 2 flag alone makes the entry clickable. Without it, only a matching
			// information entry does.
			if ((m_presentInfo.Flags & 2) > 0)
			{
				m_collider.enabled = true;
			}
			else
			{
				m_collider.enabled = false;
				for (int j = 0; j < masterDataManager.Instance.userEtcData.informationListItems.Length; j++)
				{
					if (masterDataManager.Instance.userEtcData.informationListItems[j].InformationId == m_presentInfo.InformationId)
					{
						m_collider.enabled = true;
					}
				}
			}
			UIUtil.SetActive(m_inviteObject, false);
		}
		// A banner that has already downloaded is applied now. Otherwise WaitForDownload applies
		// it once it is ready.
		if (m_presentInfo.HasBanner() && !string.IsNullOrEmpty(m_presentInfo.BannerPath))
		{
			if (m_presentInfo.BannerDownloadFinished)
			{
				SetTexture(AssetManager.LoadTexture(m_presentInfo.BannerPath));
			}
			else
			{
				StartCoroutine(WaitForDownload());
			}
		}
		if (m_presentInfo.BannerText != null)
		{
			m_message.text = UIUtil.ReplaceLine(m_presentInfo.BannerText);
		}
		else
		{
			// Without banner text, the message falls back to the remaining time.
			m_message.text = UIUtil.Format(UIManager.LocalizeKey("PRESENTBOX_TIME_LEFT"), UIUtil.ConvertRemainingSecToStringShort(m_presentInfo.GetRemainingTime()));
		}
		// When present, BannerTitle replaces the title set by the flag branches above.
		if (m_title != null && m_presentInfo.BannerTitle != null)
		{
			m_title.text = UIUtil.ReplaceLine(m_presentInfo.BannerTitle);
		}
		if (m_subMessage != null && m_presentInfo.BannerSubText != null)
		{
			m_subMessage.text = UIUtil.ReplaceLine(m_presentInfo.BannerSubText);
		}
		if (m_seeMore != null)
		{
			m_seeMore.SetActive(value: false);
			// Shown only outside the claimable state and only when a matching information entry
			// exists, which is what OnClick_OpenInformation opens.
			if (!flag)
			{
				for (int k = 0; k < masterDataManager.Instance.userEtcData.informationListItems.Length; k++)
				{
					if (masterDataManager.Instance.userEtcData.informationListItems[k].InformationId == m_presentInfo.InformationId)
					{
						m_seeMore.SetActive(value: true);
						break;
					}
				}
			}
		}
		if (m_timeLeft != null)
		{
			// The 0x10 flag shows the closing countdown. Its parent object is toggled so the whole
			// timer group hides or shows.
			if ((m_presentInfo.Flags & 0x10) > 0)
			{
				m_timeLeft.transform.parent.gameObject.SetActive(value: true);
				m_timeLeft.text = UIUtil.Format(UIManager.LocalizeKey("PVP_TIME_LEFT_TO_CLOSE"), UIUtil.ConvertRemainingSecToStringShort(m_presentInfo.GetRemainingTime()));
			}
			else
			{
				m_timeLeft.transform.parent.gameObject.SetActive(value: false);
			}
		}
		if (!(m_inviteObject != null))
		{
			return;
		}
		// The 0x100 flag shows the invite counters.
		if ((m_presentInfo.Flags & 0x100) > 0)
		{
			UIUtil.SetActive(m_inviteObject, true);
			UIUtil.SetText(m_inviteRemainCountLabel, m_presentInfo.InviteRemainCount.ToString());
			UIUtil.SetText(m_inviteRewardNumLabel, m_presentInfo.InviteRewardNum.ToString());
		}
		else
		{
			UIUtil.SetActive(m_inviteObject, false);
		}
	}

	private void SetTexture(Texture t)
	{
		// The 0x40 flag puts the image in the wide banner slot; otherwise it goes into the icon
		// slot. The other slot is hidden.
		if ((m_presentInfo.Flags & 0x40) > 0)
		{
			m_bannerTexture.mainTexture = t;
			m_iconTexture.gameObject.SetActive(value: false);
			m_bannerTexture.gameObject.SetActive(value: true);
		}
		else
		{
			m_iconTexture.mainTexture = t;
			m_bannerTexture.gameObject.SetActive(value: false);
			m_iconTexture.gameObject.SetActive(value: true);
		}
	}

	private IEnumerator WaitForDownload()
	{
		// Counts down by frame time, so the wait lasts about 10 seconds of play. On timeout it
		// stops with no image set.
		float timeout = 10f;
		while (!m_presentInfo.BannerDownloadFinished)
		{
			timeout -= Time.deltaTime;
			if (timeout < 0f)
			{
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		SetTexture(AssetManager.LoadTexture(m_presentInfo.BannerPath));
	}

	public void OnClick_OpenPresent()
	{
		if (m_presentInfo != null && m_presentInfo.IsValid() && !m_parent.IsLock)
		{
			// The 2 flag makes the tap perform the entry's action by type. Without it, only
			// BROWSER opens a URL, and every other type shows the information popup.
			if ((m_presentInfo.Flags & 2) > 0)
			{
				switch (m_presentInfo.Type)
				{
				case PresentInfoItem.PresentInfoType.ITEM_GET:
					ClaimPresent();
					break;
				case PresentInfoItem.PresentInfoType.GACHA:
					MoveToGacha();
					break;
				case PresentInfoItem.PresentInfoType.WORLD_MAP:
					MoveToWorldMapPosition();
					break;
				case PresentInfoItem.PresentInfoType.MONSTER_MANAGE:
					MoveToMonsterManager();
					break;
				case PresentInfoItem.PresentInfoType.RETWEET:
					OpenRetweetCampaign();
					break;
				case PresentInfoItem.PresentInfoType.BROWSER:
					OpenBrowser();
					break;
				case PresentInfoItem.PresentInfoType.INVITE:
					OpenInviteCampaign();
					break;
				case PresentInfoItem.PresentInfoType.SHOP:
					OpenShop();
					break;
				case PresentInfoItem.PresentInfoType.COMEBACK:
					OpenInviteComebackCampaign();
					break;
				}
			}
			else
			{
				switch (m_presentInfo.Type)
				{
				case PresentInfoItem.PresentInfoType.BROWSER:
					OpenBrowser();
					break;
				default:
					OnClick_OpenInformation();
					break;
				}
			}
		}
	}

	public void OnClick_OpenInformation()
	{
		if (m_presentInfo == null || !m_presentInfo.IsValid() || m_parent.IsLock)
		{
			return;
		}
		// The 0x400 flag redirects an actionable entry to OnClick_OpenPresent. That method calls
		// back here only when the 2 flag is clear and the type isn't BROWSER, which fails this
		// test, so the two cannot loop.
		if ((m_presentInfo.Flags & 0x400) > 0 && ((m_presentInfo.Flags & 2) > 0 || m_presentInfo.Type == PresentInfoItem.PresentInfoType.BROWSER))
		{
			OnClick_OpenPresent();
			return;
		}
		for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
		{
			if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == m_presentInfo.InformationId)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				// The popup receives the position of the matching entry in informationListItems,
				// not its id.
				dictionary.Add("index", i);
				UIManager.ShowModal("PopupNewsInfo", dictionary);
				break;
			}
		}
	}

	private void OpenShop()
	{
		if (m_presentInfo != null && m_presentInfo.IsValid() && !m_parent.IsLock)
		{
			// A non-empty Url opens that shop page; otherwise the recommended list opens.
			if (!string.IsNullOrEmpty(m_presentInfo.Url))
			{
				ShopManager.OpenShop(m_presentInfo.Url);
			}
			else
			{
				ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.RECOMMEND);
			}
		}
	}

	private void MoveToGacha()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>();
		// Value means something different per type: a gacha index here, a map object key in
		// MoveToWorldMapPosition and a campaign id in OpenRetweetCampaign.
		arg["GachaIndex"] = m_presentInfo.Value;
		arg["informationId"] = m_presentInfo.InformationId;
		UIManager.ChangeScreen("ScreenGachaTop", arg);
	}

	private void MoveToWorldMapPosition()
	{
		// The parent is hidden before the camera moves. If there is no current map or no object is
		// found, nothing else happens.
		if (m_parent != null)
		{
			m_parent.Hide();
		}
		WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
		if (!(nowWorldMap != null))
		{
			return;
		}
		MapObject adventMapObject = nowWorldMap.GetAdventMapObject(m_presentInfo.Value);
		if (adventMapObject != null)
		{
			nowWorldMap.MoveCameraToObject(adventMapObject, nowWorldMap.DefaultZoomToPercent(), delegate
			{
			});
		}
	}

	private void MoveToMonsterManager()
	{
		UIManager.ChangeScreen("ScreenMonsterManage");
	}

	private void OpenBrowser()
	{
		if (!string.IsNullOrEmpty(m_presentInfo.Url))
		{
			Application.OpenURL(m_presentInfo.Url);
		}
	}

	private void OpenRetweetCampaign()
	{
		if (m_presentInfo != null && m_presentInfo.IsValid())
		{
			PresentCampaign presentCampaign = masterDataManager.Instance.presentCampaign;
			// The modal opens only when the campaign has at least one present.
			if (presentCampaign != null && presentCampaign.GetPresentCount() > 0)
			{
				if (m_parent != null)
				{
					m_parent.Hide();
				}
				Dictionary<string, object> arg = new Dictionary<string, object>
				{
					{
						"campaignId",
						m_presentInfo.Value
					}
				};
				UIManager.ShowModal("ModalPresentCampaign", arg);
			}
		}
	}

	private void ClaimPresent()
	{
		// The parent lock and the header's LockUpdate hold until ClaimSuccess or ClaimFail runs.
		// Those methods are found by name string, so renaming them breaks the callback.
		m_parent.IsLock = true;
		APIAccessParameter parametersForPresent = PresentInfoList.GetParametersForPresent(m_presentInfo);
		WindowIndicator windowIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		if (windowIndicator != null)
		{
			windowIndicator.header.LockUpdate = true;
		}
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_PRESENT_INFO_ITEM_RECEIVE, this, "ClaimSuccess", "ClaimFail", parametersForPresent);
	}

	private void ClaimSuccess()
	{
		m_parent.IsLock = false;
		WindowIndicator windowIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		if (masterDataManager.Instance.presentInfoList == null)
		{
			if (windowIndicator != null)
			{
				windowIndicator.header.LockUpdate = false;
			}
		}
		else if (masterDataManager.Instance.presentInfoList.GetReceivedPresentCount() <= 0)
		{
			if (windowIndicator != null)
			{
				windowIndicator.header.LockUpdate = false;
			}
		}
		else
		{
			// Received presents are shown first, and the parent list is rebuilt once that display
			// finishes. When there is no list or nothing was received, only the header lock is
			// released.
			masterDataManager.Instance.presentInfoList.ShowReceivedPresents(delegate
			{
				m_parent.RebuildPresentList();
			});
		}
	}

	private void ClaimFail()
	{
		// Releases both locks so the entry and the header respond again after a failed request.
		m_parent.IsLock = false;
		WindowIndicator windowIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		if (windowIndicator != null)
		{
			windowIndicator.header.LockUpdate = false;
		}
	}

	private void OpenInviteCampaign()
	{
		if (masterDataManager.Instance.isFriendInviteAvailable() && masterDataManager.Instance.isFriendInviteAvailable())
		{
			UIManager.ShowModal("PopupInvite");
		}
	}

	private void OpenInviteComebackCampaign()
	{
		if (masterDataManager.Instance.isFriendInviteAvailable() && masterDataManager.Instance.isFriendInviteAvailable())
		{
			// The comeback variant opens the same invite popup with type 2 and the comebackInvite
			// flag.
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{
					"type",
					2
				},
				{
					"comebackInvite",
					true
				}
			};
			UIManager.ShowModal("PopupInvite", data);
		}
	}
}
