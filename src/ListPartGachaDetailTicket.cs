/*
 * Shows one ticket or currency gacha entry inside the gacha top screen and runs its roll buttons.
 * InitData works out how many rolls the multiple button gives and what they cost, then InitUI
 * fills the title, the owned-item count, both roll buttons and the remaining-plays label. Update
 * runs a one-second timer that shows a countdown to the entry's end once the remaining time falls
 * under a master-data threshold. Each roll button stores a play count and total cost, then
 * ConfirmGacha passes them to GachaManager. Until the callback runs, the parent screen's IsBtnLock
 * flag blocks further presses, and the list popup uses the same flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailTicket : ListPartGachaDetailBase {
	[SerializeField]
	private UILabel GachaTitle;

	[SerializeField]
	private UITexture ItemTexture;

	[SerializeField]
	private UILabel ItemHaveNum;

	[SerializeField]
	private GameObject RemainingObj;

	[SerializeField]
	private UILabel RemainingTime;

	[Header("Gacha Single Button")]
	[SerializeField]
	private GameObject gachaSingleObject;

	[SerializeField]
	private UISprite gachaSingleSprite;

	[SerializeField]
	private Collider gachaSingleCollider;

	[SerializeField]
	private UILabel gachaSinglePrice;

	[SerializeField]
	private UITexture gachaSinglePriceTypeTex;

	[SerializeField]
	private UILabel gachaSinglePlayableNum;

	[Header("Gacha Multiple Button")]
	[SerializeField]
	private GameObject gachaContinuityObject;

	[SerializeField]
	private UISprite gachaContinuitySprite;

	[SerializeField]
	private Collider gachaContinuityCollider;

	[SerializeField]
	private List<UILabel> gachaContinuityWord;

	[SerializeField]
	private UILabel gachaContinuityPrice;

	[SerializeField]
	private UITexture gachaContinuityPriceTypeTex;

	private int m_multiplePlayCount;

	private int m_multiplePlayCost;

	private int m_playableCount;

	private int m_runPlayCount;

	private int m_runTotalCost;

	private float m_interval = 1f;

	/// <summary>
	/// Starts equal to m_interval, so the first Update calls UpdateTimers at once instead of after
	/// one second.
	/// </summary>
	private float m_delta = 1f;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		m_runPlayCount = 0;
		m_multiplePlayCount = UIUtil.GetConstantNumber("GACHA_ROLL_MAX", 10);
		if (m_gachaList.GachaType == GachaData.GachaCategory.MiniFree)
		{
			// MiniFree entries read MINI_GACHA_ROLL_MAX instead of GACHA_ROLL_MAX.
			m_multiplePlayCount = UIUtil.GetConstantNumber("MINI_GACHA_ROLL_MAX", 5);
		}
		// A newbie ticket gacha always costs 1 for the multiple roll. Otherwise a count of exactly
		// 10 uses the bundle price Price10, and any other count is Price times count, e.g. 5 rolls
		// at Price 300 cost 1500.
		if (GachaManager.CheckNewbieTicketGacha(m_gachaList))
		{
			m_multiplePlayCost = 1;
		}
		else if (m_multiplePlayCount == 10)
		{
			m_multiplePlayCost = m_gachaList.Price10;
		}
		else
		{
			m_multiplePlayCost = m_gachaList.Price * m_multiplePlayCount;
		}
		// Must come after the cost is set, because SetupMultipleButton prints m_multiplePlayCost.
		InitUI();
	}

	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}

	private void Update()
	{
		m_delta += Time.deltaTime;
		if (m_delta >= m_interval)
		{
			m_delta = 0f;
			UpdateTimers();
		}
	}

	private void UpdateTimers()
	{
		// EndDateTime is a string holding an integer, and int.Parse throws if it is not numeric.
		int value = int.Parse(m_gachaList.EndDateTime);
		int num = UIUtil.CalcRemainingSec(value);
		// The countdown stays hidden while the remaining seconds are at or above
		// GachaRemainingDisableSeconds; below that, the text refreshes once per tick.
		if (num >= masterDataManager.Instance.gachaData.GachaRemainingDisableSeconds)
		{
			UIUtil.SetActive(RemainingObj, false);
		}
		else
		{
			UIUtil.SetActive(RemainingObj, true);
			UIUtil.SetText(RemainingTime, UIUtil.ConvertRemainingSecToStringDigital(num));
			// Under the blink threshold the colour and scale tweens are switched on once; nothing
			// here switches them off again.
			if (num < masterDataManager.Instance.gachaData.GachaRemainingBlinkSeconds)
			{
				TweenColor component = RemainingTime.GetComponent<TweenColor>();
				if (component != null && !component.enabled)
				{
					component.enabled = true;
				}
				TweenScale component2 = RemainingTime.GetComponent<TweenScale>();
				if (component2 != null && !component2.enabled)
				{
					component2.enabled = true;
				}
			}
		}
	}

	private void ReloadGacha()
	{
		// The callback methods are named by strings, so renaming GetSuccess or ReloadGacha breaks
		// this link.
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST, this, "GetSuccess", "ReloadGacha");
	}

	private void GetSuccess()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// Reopens ScreenGachaTop with the current header id after the list reloads.
		dictionary.Add("GachaHeaderId", m_gachaHeader.GachaHeaderId);
		UIManager.ChangeScreen("ScreenGachaTop", dictionary);
	}

	private void InitUI()
	{
		UIUtil.SetText(GachaTitle, m_gachaList.GachaTitle);
		AssetManager.SetItemTexture(m_gachaList.PriceType, ItemTexture);
		string format = UIManager.LocalizeKey("TICKET_OWN_NUM_WITH_UNIT", "x{0}");
		// Looks up the owned count for the item whose id is PriceType and formats it with the
		// localized TICKET_OWN_NUM_WITH_UNIT pattern, e.g. "x3".
		UIUtil.SetText(ItemHaveNum, string.Format(format, masterDataManager.Instance.userDataInfo.GetItemCount(m_gachaList.PriceType)));
		SetupSingleButton();
		SetupMultipleButton();
		UpdatePlayableCount();
	}

	private void SetupSingleButton()
	{
		// The button is disabled, not hidden, when single rolls are off, the play-end flag is set,
		// or the entry is a newbie ticket gacha.
		if (!m_gachaList.IsSetting(GachaList.GachaSettings.IS_ONE_GACHA) || m_gachaList.IsSetting(GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG) || GachaManager.CheckNewbieTicketGacha(m_gachaList))
		{
			UIUtil.SetDisableButtonWithLabel(gachaSingleObject);
		}
		if (GachaManager.CheckNewbieTicketGacha(m_gachaList))
		{
			UIUtil.SetActive(gachaSinglePrice, false);
		}
		else
		{
			UIUtil.SetActive(gachaSinglePrice, true);
			UIUtil.SetText(gachaSinglePrice, m_gachaList.Price.ToString("N0"));
		}
		// Non-ticket entries hide the price icon and pick a background: PriceType 1 gets the blue
		// button, normal and free-normal types get the _n summon art, and the rest get the plain
		// summon art. Ticket entries show the ticket's own icon.
		if (m_gachaList.GachaType != GachaData.GachaCategory.Ticket)
		{
			UIUtil.SetActive(gachaSinglePriceTypeTex, false);
			if (m_gachaList.PriceType == 1)
			{
				gachaSingleSprite.spriteName = "btn_round_blue";
			}
			else if (m_gachaList.GachaType == GachaData.GachaCategory.Nomal || m_gachaList.GachaType == GachaData.GachaCategory.NormalFree)
			{
				gachaSingleSprite.spriteName = "Button_bg_summon_n";
			}
			else
			{
				gachaSingleSprite.spriteName = "Button_bg_summon";
			}
		}
		else
		{
			UIUtil.SetActive(gachaSinglePriceTypeTex, true);
			AssetManager.SetItemTexture(m_gachaList.PriceType, gachaSinglePriceTypeTex);
		}
	}

	private void SetupMultipleButton()
	{
		if (!m_gachaList.IsSetting(GachaList.GachaSettings.IS_TEN_GACHA) || m_gachaList.IsSetting(GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG))
		{
			UIUtil.SetDisableButtonWithLabel(gachaContinuityObject);
		}
		// The cost text is filled in even when the button was disabled above.
		UIUtil.SetText(gachaContinuityPrice, m_multiplePlayCost.ToString("N0"));
		if (m_gachaList.GachaType != GachaData.GachaCategory.Ticket)
		{
			UIUtil.SetActive(gachaContinuityPriceTypeTex, false);
			if (m_gachaList.PriceType == 1)
			{
				gachaContinuitySprite.spriteName = "btn_round_blue";
			}
			else if (m_gachaList.GachaType == GachaData.GachaCategory.Nomal || m_gachaList.GachaType == GachaData.GachaCategory.NormalFree)
			{
				gachaContinuitySprite.spriteName = "Button_bg_summon_n";
			}
			else
			{
				gachaContinuitySprite.spriteName = "Button_bg_summon";
			}
		}
		else
		{
			UIUtil.SetActive(gachaContinuityPriceTypeTex, true);
			AssetManager.SetItemTexture(m_gachaList.PriceType, gachaContinuityPriceTypeTex);
		}
		// Every label in gachaContinuityWord gets the same text, built from the roll count, e.g.
		// 10.
		string text = string.Format(UIManager.LocalizeKey("GACHA_X_REN_BUTTON", null), m_multiplePlayCount.ToString());
		for (int i = 0; i < gachaContinuityWord.Count; i++)
		{
			UIUtil.SetText(gachaContinuityWord[i], text);
		}
	}

	public void OnPushRunSingle()
	{
		m_runPlayCount = 1;
		// A single roll is charged at the plain per-roll Price.
		m_runTotalCost = m_gachaList.Price;
		ConfirmGacha();
	}

	public void OnPushRunMultiple()
	{
		m_runPlayCount = m_multiplePlayCount;
		m_runTotalCost = m_multiplePlayCost;
		ConfirmGacha();
	}

	public void ConfirmGacha()
	{
		// IsBtnLock belongs to the parent screen and is set before the call, so repeated taps are
		// ignored. Only UnlockButton clears it, when GachaManager runs the callback.
		if (!m_screenGachaTop.IsBtnLock)
		{
			m_screenGachaTop.IsBtnLock = true;
			Singleton<GachaManager>.Instance.ConfirmGacha(m_gachaThemeId, m_runPlayCount, m_runTotalCost, delegate(Dictionary<string, object> x)
			{
				UnlockButton(x);
			});
		}
	}

	private void UnlockButton(Dictionary<string, object> p)
	{
		// Skips clearing the lock if the parent screen reference is null by the time the callback
		// arrives.
		if (m_screenGachaTop != null)
		{
			m_screenGachaTop.IsBtnLock = false;
		}
	}

	private void UpdatePlayableCount()
	{
		// Game money is the default balance; ticket entries count the ticket item instead, and
		// PriceType 1 uses StarPiece.
		int num = masterDataManager.Instance.userDataInfo.Gamemoney;
		int starPiece = masterDataManager.Instance.userDataInfo.StarPiece;
		if (m_gachaList.GachaType == GachaData.GachaCategory.Ticket)
		{
			num = masterDataManager.Instance.userDataInfo.GetItemCount(m_gachaList.PriceType);
		}
		else if (m_gachaList.PriceType == 1)
		{
			num = starPiece;
		}
		// A price of 0 or less means the entry's Free count is shown. Otherwise integer division
		// gives whole plays, e.g. balance 250 at Price 100 gives 2.
		if (m_gachaList.Price <= 0)
		{
			m_playableCount = m_gachaList.Free;
		}
		else
		{
			m_playableCount = num / m_gachaList.Price;
		}
		// The label only appears under the same conditions that leave the single button enabled.
		if (m_gachaList.IsSetting(GachaList.GachaSettings.IS_ONE_GACHA) && !m_gachaList.IsSetting(GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG) && !GachaManager.CheckNewbieTicketGacha(m_gachaList))
		{
			string format = UIManager.LocalizeKey("GACHA_SHOUKAN_YOUCAN", "あと{0}回");
			if (m_gachaList.Price <= 0)
			{
				UIUtil.SetText(gachaSinglePlayableNum, UIUtil.Format(format, m_gachaList.Free));
			}
			else
			{
				// Counts above 99 are capped, e.g. 150 shows "99+". A count of 0 sets empty text
				// but still leaves the label active.
				int num2 = 99;
				if (m_playableCount <= 0)
				{
					UIUtil.SetText(gachaSinglePlayableNum, string.Empty);
				}
				else if (m_playableCount > num2)
				{
					UIUtil.SetText(gachaSinglePlayableNum, UIUtil.Format(format, num2 + "+"));
				}
				else
				{
					UIUtil.SetText(gachaSinglePlayableNum, UIUtil.Format(format, m_playableCount));
				}
			}
			UIUtil.SetActive(gachaSinglePlayableNum, true);
		}
		else
		{
			UIUtil.SetActive(gachaSinglePlayableNum, false);
		}
	}

	public void OnPushList()
	{
		// Uses the same lock as the roll buttons, and the modal releases it through UnlockButton.
		if (!(m_screenGachaTop == null) && !m_screenGachaTop.IsBtnLock)
		{
			m_screenGachaTop.IsBtnLock = true;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("selectLevel", m_gachaList.GachaCategory);
			dictionary.Add("gachaIndex", m_gachaThemeId);
			UIManager.ShowModal("PopupGachaList", dictionary, UnlockButton);
		}
	}
}
