/**
 *	PopupGachaConfirm.cs
 *	@brief クリスタル・マナのガチャ実行確認
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ実行確認。GachaManager.ConfirmGacha と ModalGachaResultList の再召喚から開かれ、
/// OK でガチャを実行してガチャマシン画面へ遷移する。
/// 受け取るキー: s_GachaId, playNum, ErrorCB, goldCard / silverCard (召喚券が使えるか), isFree, screenForceChange
/// </summary>
public class PopupGachaConfirm : UIWindow
{
	[SerializeField]
	private UILabel		m_Title;
	[SerializeField]
	private UILabel		m_Message;
	[SerializeField]
	private UILabel		m_Price;
	[SerializeField]
	private GameObject	m_goldCard;
	[SerializeField]
	private GameObject	m_silverCard;

	private GachaList	m_gachaList = null;
	/// <summary>
	/// The number of plays; a value of 10 switches Cost to the ten-play price.
	/// </summary>
	private int			m_playNum = 1;
	/// <summary>
	/// Held from OK until one of the result paths finishes; OK and Cancel are ignored meanwhile.
	/// </summary>
	private bool		m_isLock = false;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_isLock = false;
		int gachaId = UIUtil.GetData<int>(data, "s_GachaId", -1);
		m_playNum = UIUtil.GetData<int>(data, "playNum", 1);
		// TryGetValue leaves m_gachaList null for an id it does not find, including the default
		// -1, and the popup then closes at once.
		masterDataManager.Instance.gachaData.gachaLists.TryGetValue(gachaId, out m_gachaList);
		if (m_gachaList == null)
		{
			Hide();
			return;
		}

		UIUtil.SetText(m_Title, m_gachaList.GachaName);
		// The format arguments are {0} the minimum rarity, {1} the maximum rarity and {2} the play
		// count.
		UIUtil.SetText(m_Message, string.Format(UIManager.LocalizeKey("GACHA_POPUPMESSAGE"), m_gachaList.MinRare, m_gachaList.MaxRare, m_playNum));
		UIUtil.SetText(m_Price, Cost.ToString("n0"));
		// 召喚券: 10連は金、単発は銀
		UIUtil.SetActive(m_goldCard, UIUtil.GetData<bool>(data, "goldCard", false));
		UIUtil.SetActive(m_silverCard, UIUtil.GetData<bool>(data, "silverCard", false));
	}

	/// <summary>総消費数 (10連は10連価格、それ以外は単価×回数)</summary>
	private int Cost
	{
		// For example, a Price of 300 with 3 plays costs 900, while 10 plays cost Price10 whatever
		// Price is.
		get { return m_playNum == 10 ? m_gachaList.Price10 : m_gachaList.Price * m_playNum; }
	}

	// OKボタン
	public void OnOK()
	{
		if (m_isLock || m_gachaList == null)
		{
			return;
		}
		m_isLock = true;

		APIAccessParameter arg = new APIAccessParameter();
		arg.m_nGachaId = m_gachaList.GachaThemeId;
		arg.m_nGachaPlayNum = m_playNum;
		arg.m_cost = Cost;
		arg.m_naCampaignList = m_gachaList.campaignIds;
		// A free 3000-mana roll swaps in the free theme id and a single play, but m_cost keeps the
		// computed Cost.
		if (arg.m_nGachaId == GachaData.GACHA_THEMA_ID_3000MANA && UIUtil.GetData<bool>(m_data, "isFree", false))
		{
			arg.m_nGachaId = GachaData.GACHA_THEMA_ID_FREE;
			arg.m_nGachaPlayNum = 1;
			arg.m_bFree = true;
		}
		arg.m_parameterDictionary = new Dictionary<string, object>();
		if (m_gachaList.IsSetting(GachaList.GachaSettings.IS_STEPUP_GACHA))
		{
			arg.m_parameterDictionary.Add("isStepupGacha", true);
		}

		// The theme id and a resume marker are saved to file before the request is sent, so they
		// exist even if no response arrives; gachaPlayError deletes them on the reload path.
		LocalQuestMgr.Add_OtherSaveData("GachaThemeId", m_gachaList.GachaThemeId);
		LocalQuestMgr.Add_OtherSaveData("GachaResult", "Resume", true);
		LocalQuestMgr.Save_OhterFileData();

		// The callbacks are found by these method names, so those methods must keep their names.
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_PLAY, this, "gachaPlaySuccess", "gachaPlayError", arg);
	}

	// キャンセルボタン
	public void OnCancel()
	{
		if (m_isLock)
		{
			return;
		}
		Hide();
	}

	private void gachaPlaySuccess()
	{
		// マナのガチャはクライアント側のマナ表示を合わせる (レスポンスにマナは帰ってこない)
		if (m_gachaList.PriceType != (int)GachaData.GachaPrice.Crystal)
		{
			Singleton<StageResultManager>.Instance.AddPreMana(-Cost);
		}

		Dictionary<string, object> screenData = new Dictionary<string, object>();
		screenData.Add("GachaIndex", m_gachaList.GachaThemeId);
		screenData.Add("GachaHeaderId", m_gachaList.GachaHeaderId);
		screenData.Add("playNum", m_playNum);
		if (m_gachaList.MinRare > 0 && m_gachaList.MaxRare > 0)
		{
			screenData.Add("MinRare", m_gachaList.MinRare);
			screenData.Add("MaxRare", m_gachaList.MaxRare);
		}
		screenData.Add("CallBy", "GACHACONFIRM");
		screenData.Add("GachaList", m_gachaList);
		screenData.Add("Price", Cost);
		// The screen change is forced only when the caller set "screenForceChange".
		UIManager.ChangeScreen("ScreenGachaMachine", screenData, null, UIUtil.GetData<bool>(m_data, "screenForceChange", false));

		m_isLock = false;
		Hide();
	}

	private void gachaPlayError()
	{
		// データのリロードフラグが立っていたら再リクエスト
		if (masterDataManager.Instance.gachaData.isDataReload)
		{
			LocalQuestMgr.DeleteOtherDataFile();
			LocalQuestMgr.DeleteFileByName("GachaResult");

			UIManager.ShowOverlay("SpinnerBottomLeft");
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "ReloadSuccess", "ReloadError");
		}
		else
		{
			m_isLock = false;
			Hide();
		}
	}

	private void ReloadSuccess()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		// 呼び出し元のエラーコールバック
		Action errorCB = UIUtil.GetData<Action>(m_data, "ErrorCB", null);
		// The caller's "ErrorCB" runs only after a successful reload; ReloadError closes without
		// calling it.
		if (errorCB != null)
		{
			errorCB();
		}
		m_isLock = false;
		Hide();
	}

	private void ReloadError()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		m_isLock = false;
		Hide();
	}
}
