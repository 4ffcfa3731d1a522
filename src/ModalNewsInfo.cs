/*
 * Shows one news item in the base web window and runs its single button. Initialize picks the item
 * by "index" from the user's information list, gives the web window a copy of the data with the
 * url and title added, and labels the button either receive or close. A tap either closes the
 * modal or sends a present request; the named callbacks for that request unlock the button and
 * close on success. OnFinal then runs "CheckOpen" unless ignoreShowModalAtReturnCallback was
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// お知らせ 1 件 (プレハブ "PopupNewsInfo") を WebView で見せるモーダル。
/// データ: "index" (お知らせ一覧の位置)、"callback" (プレゼントを受け取ったあと)、"CheckOpen" (閉じたあと)。
/// プレゼント付きのお知らせはボタンで受け取り、無いものはボタンで閉じる。
/// </summary>
public class ModalNewsInfo : ModalWebWindow
{
	/// <summary>下のボタンの見た目</summary>
	[SerializeField]
	protected UISprite btnSprite;

	/// <summary>
	/// Held from the moment the present request is sent until ReceiveSuccess or ReceiveFail runs,
	/// so repeated taps send only one request.
	/// </summary>
	protected bool m_isLock = false;

	protected informationListItem m_infoItem;

	private Action m_receiveCallback;
	private Action m_checkOpen;
	private bool m_ignoreShowModal = false;

	private bool HasPresent
	{
		get { return m_infoItem != null && m_infoItem.PrizeReceiveIds != null && m_infoItem.PrizeReceiveIds.Length > 0; }
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		Dictionary<string, object> winData = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
		int index = UIUtil.GetData<int>(data, "index", -1);
		informationListItem[] items = masterDataManager.Instance.userEtcData.informationListItems;
		// An index of -1 (the default) or one past the end leaves no item, so no url is set and
		// the button closes the modal.
		m_infoItem = (items != null && 0 <= index && index < items.Length) ? items[index] : null;
		if (m_infoItem != null)
		{
			m_url = APIAgent.Instance.FixPath(m_infoItem.InfoViewPath);
			winData["url"] = m_url;
			winData["title"] = m_infoItem.Title;
			m_informationId = m_infoItem.InformationId.ToString();
		}
		m_receiveCallback = UIUtil.GetData<Action>(data, "callback", null);
		m_checkOpen = UIUtil.GetData<Action>(data, "CheckOpen", null);
		m_ignoreShowModal = false;
		m_isLock = false;

		base.Initialize(winData, cb);
		// Assigned after the base call so that m_data holds the caller's dictionary, not the copy
		// given to the base.
		m_data = data;

		UIUtil.SetText(btnIDX0_Text, UIManager.LocalizeKey(HasPresent ? "VIPCARD_BUTTON_RECIEVE" : "NEWS_CLOSE"));
	}

	/// <summary>プレゼント付きなら受け取り、無ければ閉じる</summary>
	public void OnButtonTap()
	{
		if (m_isLock)
		{
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		if (!HasPresent)
		{
			Hide();
			return;
		}
		m_isLock = true;
		// Marked as opened before the request is sent, so it stays marked even if the request
		// fails.
		m_infoItem.WasOpened = true;
		APIAccessParameter parameter = new APIAccessParameter();
		parameter.m_nPresentRecieveType = (int)informationListItem.RecieveType.RECEIVE_PRESENTS;
		parameter.m_nInformationId = m_infoItem.InformationId;
		// The callbacks are looked up by these method names, so ReceiveSuccess and ReceiveFail
		// must keep their names.
		APIAgent.Instance.Access(APIAccessId.ID.INFORMATION_GET_PRESENT, this, "ReceiveSuccess", "ReceiveFail", parameter);
	}

	public void ReceiveSuccess()
	{
		m_isLock = false;
		if (m_receiveCallback != null)
		{
			m_receiveCallback();
		}
		Hide();
	}

	public void ReceiveFail()
	{
		// Only unlocks: the modal stays open so the player can tap again.
		m_isLock = false;
	}

	/// <summary>閉じたあとに次のモーダルを開かない (別の画面へ移るときに呼ぶ)</summary>
	public void ignoreShowModalAtReturnCallback()
	{
		m_ignoreShowModal = true;
	}

	public override void OnFinal()
	{
		base.OnFinal();
		if (!m_ignoreShowModal && m_checkOpen != null)
		{
			m_checkOpen();
		}
	}
}
