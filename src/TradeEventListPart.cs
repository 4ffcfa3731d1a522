/*
 * List entry for a trade event. Initialize marks it as TRADE_EVENT and, when "TradeEventInfo" is
 * supplied, sets the localized description and starts a banner download. The download callback
 * loads the file as a texture and assigns it only if loading succeeded. OpenWebView opens the news
 * popup for the matching information entry, and OpenTradeList replaces all modals with the prize
 * exchange list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradeEventListPart : ListPartEventBase
{
	[SerializeField]
	private UILabel Description;

	[SerializeField]
	private UITexture BannerTexture;

	[SerializeField]
	private UILabel ItemNumLabel;

	[SerializeField]
	private UILabel ItemTitleLabel;

	private WorldTowerEventInfo TInfo;

	private TradeEventInfo m_tradeInfo;

	public PopupEventList Parent;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		EventType = EVENT_TYPE_FOR_EVENTLIST.TRADE_EVENT;
		// Without this key, m_tradeInfo stays null, no text or banner is set, and OpenWebView only
		// logs a warning.
		if (data.ContainsKey("TradeEventInfo"))
		{
			m_tradeInfo = (TradeEventInfo)data["TradeEventInfo"];
			InitSoloTowerListPart();
		}
	}

	private void InitSoloTowerListPart()
	{
		// The localization key is built from the event type, so event type 3 gives
		// "EVENTLIST_EXCHANGE_3".
		string text = "EVENTLIST_EXCHANGE_" + m_tradeInfo.eventType;
		UIUtil.SetText(Description, UIManager.LocalizeKey(text));
		Texture tex = null;
		Action action = delegate
		{
			tex = AssetManager.LoadTexture(m_tradeInfo.eventlistImageData.filePath, 1, 1, TextureFormat.RGBA4444, false, false);
			if (tex != null)
			{
				BannerTexture.mainTexture = tex;
			}
		};
		// Downloads only when image data exists with a url and a non-empty file path; the callback
		// later loads the texture from that same filePath.
		if (m_tradeInfo.eventlistImageData != null && m_tradeInfo.eventlistImageData.url != null && m_tradeInfo.eventlistImageData.filePath != string.Empty && m_tradeInfo.eventlistImageData.url != null && m_tradeInfo.eventlistImageData.filePath != string.Empty)
		{
			DownloadManager.Instance.StartDownloadRawImage(m_tradeInfo.eventlistImageData.filePath, m_tradeInfo.eventlistImageData.url, m_tradeInfo.eventlistImageData.filePath, action);
		}
	}

	public void OpenWebView()
	{
		int informationId = 0;
		if (m_tradeInfo != null)
		{
			informationId = m_tradeInfo.InformationId;
		}
		else
		{
			Debug.LogWarning("NO INFO DATA!!");
			return;
		}
		// A linear search by InformationId. The popup receives the array index rather than the id,
		// and nothing opens when no entry matches.
		for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
		{
			if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == informationId)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("index", i);
				UIManager.ShowModal("PopupNewsInfo", dictionary);
				break;
			}
		}
	}

	public void OpenTradeList()
	{
		// All modals are hidden first, so the exchange list opens on its own.
		UIManager.HideAllModals();
		UIManager.ShowModal("ModalPrizeExchangeList");
	}

	private string ConvertTimeStampToYearMonth(string TimeStamp)
	{
		// Parses a Unix timestamp given as a string and formats the local date as year/month/day;
		// long.Parse throws on non-numeric text.
		DateTime localDateFromUnixTimestamp = GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(TimeStamp));
		return localDateFromUnixTimestamp.ToString("yyyy/MM/dd");
	}
}
