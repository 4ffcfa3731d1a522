/*
 * Drives one gacha detail panel. When the base class calls InitData, it works out the multi-roll
 * count and cost, fills the single and multi buttons, ticket, summon point, ribbon and banner
 * widgets from m_gachaList, then overlays the VIP card badges. Update polls the end and close
 * times about once per second, blinks the countdowns near the end, and disables the run and list
 * buttons once the gacha has ended. Button handlers record the roll count and cost, then hand off
 * to GachaManager or a modal. Meanwhile the shared m_screenGachaTop.IsBtnLock flag blocks further
 * taps until the callback unlocks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailSimple : ListPartGachaDetailBase
{
	#region Property

	[SerializeField] private UILabel GachaTitle;

	[SerializeField] private UILabel GachaDescription;

	[SerializeField] private UITexture	BannerTexture;

	[SerializeField] private GameObject GachaListBtn;

	[SerializeField] private GameObject RemainingObj;

	[SerializeField] private UILabel RemainingTime;

	[SerializeField] private GameObject gachaSilverCardBadge;

	[SerializeField] private GameObject gachaGoldCardBadge;

	[SerializeField] private GameObject limitMessage;

	[SerializeField] private UILabel limitMessageText;

	[SerializeField] private GameObject ribbonCrystal;

	[SerializeField] private GameObject ribbonMana;

	[Header("Gacha Single Button"), SerializeField]
	private GameObject gachaSingleObject;

	[SerializeField] private UISprite gachaSingleSprite;

	[SerializeField] private Collider gachaSingleCollider;

	[SerializeField] private UILabel gachaSinglePrice;

	[SerializeField] private UISprite gachaSinglePriceTypeSpr;

	[SerializeField] private UITexture gachaSinglePriceTypeTex;

	[SerializeField] private UILabel gachaSinglePlayableNum;

	[Header("Gacha Multiple Button"), SerializeField]
	private GameObject gachaContinuityObject;

	[SerializeField] private UISprite gachaContinuitySprite;

	[SerializeField] private Collider gachaContinuityCollider;

	[SerializeField] private List<UILabel> gachaContinuityWord;

	[SerializeField] private UILabel gachaContinuityPrice;

	[SerializeField] private UISprite gachaContinuityPriceTypeSpr;

	[SerializeField] private UITexture gachaContinuityPriceTypeTex;

	[SerializeField, Header("For Ticket")] private GameObject TicketWrap;

	[SerializeField] private UILabel TicketNum;

	[SerializeField] private UITexture TicketIcon;

	[SerializeField, Header("For Summon Point")] private GameObject SummonPointWrap;

	[SerializeField] private GameObject SummonPointTimeWrap;

	[SerializeField] private UILabel SummonPointTime;

	[SerializeField] private UILabel SummonPointNum;

	[SerializeField] private GameObject SummonPointTradeBtn;

	/// <summary>
	/// Roll count for the multi button: the GACHA_ROLL_MAX constant, or the MINI_GACHA_ROLL_MAX
	/// constant for MiniFree gachas.
	/// </summary>
	private int m_multiplePlayCount;

	/// <summary>
	/// Total price shown on the multi button and charged by OnPushRunMultiple.
	/// </summary>
	private int m_multiplePlayCost;

	/// <summary>
	/// How many single rolls the user's balance covers, or the Free count when Price is zero or
	/// less.
	/// </summary>
	private int m_playableCount;

	/// <summary>
	/// This and m_runTotalCost hold the pending roll; the run handlers write them right before
	/// ConfirmGacha reads them.
	/// </summary>
	private int m_runPlayCount;

	private int m_runTotalCost;

	/// <summary>
	/// True when SummonPoint is zero or more; every summon point update checks it first.
	/// </summary>
	private bool m_enableSummonPoint;
    
    /// <summary>
    /// Seconds between timer refreshes in Update.
    /// </summary>
    private float m_interval = 1.0f;
    /// <summary>
    /// Starts equal to m_interval, so the first Update frame refreshes the timers at once.
    /// </summary>
    private float m_delta = 1.0f;
    /// <summary>
    /// Cleared once the gacha end time has passed, which stops both end-time checks.
    /// </summary>
    private bool m_needCheckGachaTime = true;
    /// <summary>
    /// Cleared once the trade close time has passed or cannot be parsed, which stops the summon
    /// point countdown.
    /// </summary>
    private bool m_needCheckTradeTime = true;
	#endregion

	#region Function

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		this.m_runPlayCount = 0;
		// With the default constants a multi roll is 10 rolls, or 5 for MiniFree.
		this.m_multiplePlayCount = UIUtil.GetConstantNumber("GACHA_ROLL_MAX", 10);
		if (this.m_gachaList.GachaType == GachaData.GachaCategory.MiniFree)
		{
			this.m_multiplePlayCount = UIUtil.GetConstantNumber("MINI_GACHA_ROLL_MAX", 5);
		}

		// Only a count of exactly 10 uses the dedicated Price10. Any other count is priced
		// linearly, e.g. Price 300 with 5 rolls gives 1500.
		if (this.m_multiplePlayCount == 10)
		{
			this.m_multiplePlayCost = this.m_gachaList.Price10;
		}
		else
		{
			this.m_multiplePlayCost = this.m_gachaList.Price * this.m_multiplePlayCount;
		}

		// InitUI must run before UpdateVipCardInfo, because a silver card overwrites the single
		// price text that SetupSingleButton writes.
		this.InitUI();

		this.UpdateVipCardInfo();
	}

	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}

	private void Update()
	{
	    // Accumulates frame time and refreshes at most once per m_interval, so with the 1 second
	    // default both countdowns tick once a second whatever the frame rate.
	    m_delta += Time.deltaTime;
	    if (m_delta >= m_interval)
	    {
	        m_delta = 0.0f;
            UpdateTimers();
            UpdateSummonPointTime();
	    }
	}

	private void UpdateTimers()
	{
		if (!m_needCheckGachaTime)
		{
			return;
		}
		// EndDateTime holds an integer timestamp as a string; CalcRemainingSec turns it into the
		// seconds left.
		var gachaEndDateTime = int.Parse(m_gachaList.EndDateTime);
		var gachaRemainingSeconds = UIUtil.CalcRemainingSec(gachaEndDateTime);
		// There are three bands. At or above the disable threshold the countdown is hidden; below
		// zero the blink stops; in between the time is shown, and it blinks under the blink
		// threshold.
		if (gachaRemainingSeconds >= masterDataManager.Instance.gachaData.GachaRemainingDisableSeconds)
		{
			UIUtil.SetActive(RemainingObj, false);
		}
		else if (gachaRemainingSeconds < 0)
		{
			SetTimeTween(RemainingTime, false);
		}
		else
		{
			UIUtil.SetActive(RemainingObj, true);
			UIUtil.SetText(RemainingTime, UIUtil.ConvertRemainingSecToStringDigital(gachaRemainingSeconds));
			if (gachaRemainingSeconds < masterDataManager.Instance.gachaData.GachaRemainingBlinkSeconds)
			{
				SetTimeTween(RemainingTime, true);
			}
		}

		// Runs after the label update, so its expiry branch can switch off both checks for later
		// frames.
		UpdateRunButtons();
	}

	private void ReloadGacha()
	{
		// Requests the gacha list again; on success GetSuccess rebuilds the screen.
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST, this, "GetSuccess", "ReloadGacha");
	}

	private void GetSuccess()
	{
		var param = new Dictionary<string, object>();
		// Reopens ScreenGachaTop with the current header id.
		param.Add("GachaHeaderId", m_gachaHeader.GachaHeaderId);
		UIManager.ChangeScreen("ScreenGachaTop", param);
	}

	private void InitUI()
	{
		// Hidden first, so the message appears only when SetupLimitText or a later expiry turns it
		// on.
		UIUtil.SetActive(limitMessage, false);
		SetupLimitText();
		SetupSingleButton();
		SetupMultipleButton();
		SetupSummonPointUI();
		UpdatePlayableCount();
		SetupRibbon();
		SetupBanner();
	}

	private void SetupLimitText()
	{
		if (m_gachaList.IsSetting(GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG))
		{
			UIUtil.SetActive(limitMessage, true);
			UIUtil.SetText(limitMessageText, UIManager.LocalizeKey("GACHA_LIMIT_MESSAGE_TEXT_01"));
		}
	}

	private void SetupSingleButton()
	{
		// The single button is greyed out when single rolls are not enabled, when the play-end
		// setting is on, or when GachaManager reports a newbie ticket gacha. The texts below are
		// filled in either way.
		if (!m_gachaList.IsSetting(GachaList.GachaSettings.IS_ONE_GACHA)
			|| m_gachaList.IsSetting(GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG)
			|| GachaManager.CheckNewbieTicketGacha(m_gachaList))
		{
			UIUtil.SetDisableButtonWithLabel(gachaSingleObject, true, true, 0.6f, false);
		}

		UIUtil.SetText(GachaTitle, m_gachaList.GachaTitle);
		// "N0" adds group separators and no decimals, e.g. 1500 shows as 1,500 in an English
		// culture.
		UIUtil.SetText(gachaSinglePrice, this.m_gachaList.Price.ToString("N0"));
		if (m_gachaList.GachaType == GachaData.GachaCategory.Ticket)
		{
			UIUtil.SetActive(GachaDescription, false);
			UIUtil.SetActive(TicketWrap, true);

			// Ticket gachas replace the description with the owned ticket count, with "x{0}"
			// passed as the default format.
			string format = UIManager.LocalizeKey("TICKET_OWN_NUM_WITH_UNIT", "x{0}");
			UIUtil.SetText(TicketNum, string.Format(format, AssetData.GetHaveCount(AssetData.CATEGORY.ITEM, m_gachaList.PriceType)));
			AssetData.SetAssetIcon(TicketIcon, AssetData.CATEGORY.ITEM, m_gachaList.PriceType);
		}
		else
		{
			UIUtil.SetActive(GachaDescription, true);
			UIUtil.SetActive(TicketWrap, false);
			UIUtil.SetText(GachaDescription, m_gachaList.GachaDescription);
		}

		if (m_gachaList.GachaType != GachaData.GachaCategory.Ticket)
		{
			UIUtil.SetActive(gachaSinglePriceTypeSpr, true);
			UIUtil.SetActive(gachaSinglePriceTypeTex, false);
			// PriceType 1 uses the crystal sprite and the blue button. Any other price type uses
			// the mana sprite, with the _n button only for the Nomal and NormalFree categories.
			if (m_gachaList.PriceType == 1)
			{
				this.gachaSinglePriceTypeSpr.spriteName = "Shop_crystal_001";
				this.gachaSingleSprite.spriteName = "btn_round_blue";
			}
			else
			{
				this.gachaSinglePriceTypeSpr.spriteName = "mana_small";
				if (m_gachaList.GachaType == GachaData.GachaCategory.Nomal ||
					m_gachaList.GachaType == GachaData.GachaCategory.NormalFree)
				{
					this.gachaSingleSprite.spriteName = "Button_bg_summon_n";
				}
				else
				{
					this.gachaSingleSprite.spriteName = "Button_bg_summon";
				}
			}
		}
		else
		{
			// Ticket prices show the item's texture instead of a currency sprite.
			UIUtil.SetActive(gachaSinglePriceTypeSpr, false);
			UIUtil.SetActive(gachaSinglePriceTypeTex, true);
			AssetManager.SetItemTexture(m_gachaList.PriceType, gachaSinglePriceTypeTex);
		}
	}

	private void SetupMultipleButton()
	{
		// Same disabling rule as the single button, but keyed on IS_TEN_GACHA and without the
		// newbie ticket check.
		if (!m_gachaList.IsSetting(GachaList.GachaSettings.IS_TEN_GACHA) ||
			m_gachaList.IsSetting(GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG))
		{
			UIUtil.SetDisableButtonWithLabel(gachaContinuityObject, true, true, 0.6f, false);
		}

		// m_multiplePlayCost comes from InitData, so this must run after it.
		UIUtil.SetText(gachaContinuityPrice, this.m_multiplePlayCost.ToString("N0"));
		//----.イベントチケット以外
		if (this.m_gachaList.GachaType != GachaData.GachaCategory.Ticket)
		{
			UIUtil.SetActive(gachaContinuityPriceTypeSpr, true);
			UIUtil.SetActive(gachaContinuityPriceTypeTex, false);
			//----.Money
			if (this.m_gachaList.PriceType == 1)
			{
				this.gachaContinuityPriceTypeSpr.spriteName = "Shop_crystal_001";
				this.gachaContinuitySprite.spriteName = "btn_round_blue";
			}
			else
			{
				//----.マナ
				this.gachaContinuityPriceTypeSpr.spriteName = "mana_small";
				if (this.m_gachaList.GachaType == GachaData.GachaCategory.Nomal ||
					this.m_gachaList.GachaType == GachaData.GachaCategory.NormalFree)
				{
					this.gachaContinuitySprite.spriteName = "Button_bg_summon_n";
				}
				else
				{
					this.gachaContinuitySprite.spriteName = "Button_bg_summon";
				}
			}
		}
		else
		{
			UIUtil.SetActive(gachaContinuityPriceTypeSpr, false);
			UIUtil.SetActive(gachaContinuityPriceTypeTex, true);
			AssetManager.SetItemTexture(this.m_gachaList.PriceType, gachaContinuityPriceTypeTex);
		}

		// The localized label gets the roll count, e.g. 5 for a MiniFree gacha, and every label in
		// gachaContinuityWord gets the same text.
		var words = string.Format(UIManager.LocalizeKey("GACHA_X_REN_BUTTON"), this.m_multiplePlayCount.ToString());
		for (int i = 0; i < gachaContinuityWord.Count; ++i)
		{
			UIUtil.SetText(gachaContinuityWord[i], words);
		}
	}

	private void SetupSummonPointUI()
	{
		// A negative SummonPoint hides the whole summon point block and turns later point and time
		// updates into no-ops.
		m_enableSummonPoint = m_gachaList.SummonPoint >= 0;
		UIUtil.SetActive(SummonPointWrap, m_enableSummonPoint);
		if (m_enableSummonPoint)
		{
			UpdateSummonPointNum();
			UpdateSummonPointTime();
		}
	}

	private void SetupRibbon()
	{
		// Ticket gachas show neither ribbon. Otherwise PriceType 1 picks the crystal ribbon and
		// any other value the mana ribbon.
		if (m_gachaList.GachaType != GachaData.GachaCategory.Ticket)
		{
			if (m_gachaList.PriceType == 1)
			{
				UIUtil.SetActive(ribbonCrystal, true);
				UIUtil.SetActive(ribbonMana, false);
			}
			else
			{
				UIUtil.SetActive(ribbonCrystal, false);
				UIUtil.SetActive(ribbonMana, true);
			}
		}
		else
		{
			UIUtil.SetActive(ribbonCrystal, false);
			UIUtil.SetActive(ribbonMana, false);
		}
	}

	private void SetupBanner()
	{
		// バナー画像
		if (BannerTexture != null && BannerTexture.mainTexture == null &&
			!string.IsNullOrEmpty(masterDataManager.Instance.gachaData.gachaLists[m_gachaThemeId].BannerPath))
		{
			// Loads only when the widget exists, has no texture yet and the theme's banner path is
			// set, so later calls do not reload. A load that returns null leaves the widget
			// unchanged.
			Texture bannerTexture = null;
			bannerTexture = AssetManager.LoadTexture(masterDataManager.Instance.gachaData.gachaLists[m_gachaThemeId].BannerPath, 1, 1, TextureFormat.RGBA4444, false);
			if (bannerTexture != null)
			{
				BannerTexture.mainTexture = bannerTexture;
			}
		}
	}

	public void OnPushRunSingle()
	{
		// The roll is recorded before confirming. If the screen is locked, ConfirmGacha returns
		// and these values wait for the next press.
		this.m_runPlayCount = 1;
		this.m_runTotalCost = m_gachaList.Price;
		this.ConfirmGacha();
	}

	public void OnPushRunMultiple()
	{
		this.m_runPlayCount = this.m_multiplePlayCount;
		this.m_runTotalCost = m_multiplePlayCost;
		this.ConfirmGacha();
	}

	public void OnPushTradeSP()
	{
		// The shared screen lock drops taps while another modal or confirmation is open. The
		// modal's close callback redraws the point count and releases the lock.
		if (this.m_screenGachaTop.IsBtnLock)
		{
			return;
		}

		this.m_screenGachaTop.IsBtnLock = true;
		this.m_screenGachaTop.SetDark(true);

		var param = new Dictionary<string, object>();
		param.Add("SpGachaThemeId", m_gachaList.GachaThemeId);
		UIManager.ShowModal("PopupTrade", param, (Dictionary<string, object> x) =>
		{
			// The point label is redrawn from m_gachaList before the lock is released.
			this.UpdateSummonPointNum();
			this.UnlockButton(x);
		});
	}

	public void ConfirmGacha()
	{
		if (this.m_screenGachaTop.IsBtnLock)
		{
			return;
		}

		// Locked and darkened before the request. Only the callback passed to GachaManager
		// releases it, so the screen stays locked until that callback runs.
		this.m_screenGachaTop.IsBtnLock = true;
		this.m_screenGachaTop.SetDark(true);

		GachaManager.Instance.ConfirmGacha(
			this.m_gachaThemeId,
			this.m_runPlayCount,
			this.m_runTotalCost,
			delegate(Dictionary<string, object> x)
			{
				this.UnlockButton(x);
			});
	}

	private void UnlockButton(Dictionary<string, object> p)
	{
		// Skips the reset when no screen is attached.
		if (this.m_screenGachaTop != null)
		{
			this.m_screenGachaTop.IsBtnLock = false;
			this.m_screenGachaTop.SetDark(false);
		}
	}

	private void UpdatePlayableCount()
	{
		// The balance defaults to Gamemoney. It switches to the ticket item count for Ticket
		// gachas and to StarPiece for PriceType 1.
		int resultCost = masterDataManager.Instance.userDataInfo.Gamemoney;
		int starPiece = masterDataManager.Instance.userDataInfo.StarPiece;
		if (this.m_gachaList.GachaType == GachaData.GachaCategory.Ticket)
		{
			resultCost = masterDataManager.Instance.userDataInfo.GetItemCount(this.m_gachaList.PriceType);
		}
		else
		{
			if (this.m_gachaList.PriceType == 1)
			{
				resultCost = starPiece;
			}
		}

		// A Price of zero or less means free rolls, counted by Free. Otherwise integer division is
		// used, e.g. a balance of 2500 at Price 300 gives 8.
		if (m_gachaList.Price <= 0)
		{
			m_playableCount = m_gachaList.Free;
		}
		else
		{
			m_playableCount = resultCost / m_gachaList.Price;
		}

		if (m_gachaList.IsSetting(GachaList.GachaSettings.IS_ONE_GACHA))
		{
			string format = UIManager.LocalizeKey("GACHA_SHOUKAN_YOUCAN", "あと{0}回");
			if (this.m_gachaList.Price <= 0)
			{
				UIUtil.SetText(gachaSinglePlayableNum, UIUtil.Format(format, this.m_gachaList.Free));
			}
			else
			{
				// Counts above 99 show as "99+", and zero clears the text.
				int maxPlayCount = 99;
				if (this.m_playableCount <= 0)
				{
					UIUtil.SetText(gachaSinglePlayableNum, string.Empty);
				}
				else if (this.m_playableCount > maxPlayCount)
				{
					UIUtil.SetText(gachaSinglePlayableNum, UIUtil.Format(format, maxPlayCount + "+"));
				}
				else
				{
					UIUtil.SetText(gachaSinglePlayableNum, UIUtil.Format(format, m_playableCount));
				}
			}

			// The count label shows only when single rolls are enabled.
			UIUtil.SetActive(gachaSinglePlayableNum, true);
		}
		else
		{
			UIUtil.SetActive(gachaSinglePlayableNum, false);
		}
	}

	public void OnPushList()
	{
		// This handler does not darken the screen, though UnlockButton still calls SetDark(false)
		// when the modal closes.
		if (this.m_screenGachaTop == null || this.m_screenGachaTop.IsBtnLock)
		{
			return;
		}

		this.m_screenGachaTop.IsBtnLock = true;

		var param = new Dictionary<string, object>();
		// Opens the list modal on this gacha's category and theme index, with UnlockButton as the
		// close callback.
		param.Add("selectLevel", m_gachaList.GachaCategory);
		param.Add("gachaIndex", this.m_gachaThemeId);
		UIManager.ShowModal("PopupGachaList", param, UnlockButton);
	}

	private void UpdateSummonPointNum()
	{
		if (!m_enableSummonPoint)
		{
			return;
		}

		// "n0" formats with group separators, e.g. 12000 as 12,000 in an English culture.
		UIUtil.SetText(SummonPointNum, m_gachaList.SummonPoint.ToString("n0"));
	}

	private void UpdateSummonPointTime()
	{
		if (!m_needCheckTradeTime || !m_enableSummonPoint)
		{
			return;
		}

		int remainingSeconds = 0;
		int gachaCloseDateTime = 0;
		// A close time that is not an integer hides the countdown and stops further checks.
		if (int.TryParse(m_gachaList.CloseDateTime, out gachaCloseDateTime))
		{
			remainingSeconds = UIUtil.CalcRemainingSec(gachaCloseDateTime);
		}
		else
		{
			UIUtil.SetActive(SummonPointTimeWrap, false);
			m_needCheckTradeTime = false;
		}

		// Once the close time has passed, the final time is shown, the trade button is disabled,
		// the blink stops and checks end.
		if (remainingSeconds < 0)
		{
			UIUtil.SetActive(SummonPointTimeWrap, true);
			string timeString = UIUtil.ConvertRemainingSecToStringDigital(remainingSeconds);
			UIUtil.SetText(SummonPointTime, timeString);
			UIUtil.SetDisableButtonWithLabel(SummonPointTradeBtn, true, true);
			SetTimeTween(SummonPointTime, false);
			// Set after SetTimeTween, which resets the colour to the tween's from colour, so white
			// wins.
			SummonPointTime.color = Color.white;
			m_needCheckTradeTime = false;
		}
		else if (masterDataManager.Instance.gachaData.GachaSpExchangeDisableSeconds <= remainingSeconds)
		{
			UIUtil.SetActive(SummonPointTimeWrap, false);
		}
		else 
		{
			// Inside the disable window the time is shown, and it blinks once the remaining time
			// is at or below the blink threshold.
			UIUtil.SetActive(SummonPointTimeWrap, true);
			string timeString = UIUtil.ConvertRemainingSecToStringDigital(remainingSeconds);
			UIUtil.SetText(SummonPointTime, timeString);
			bool doBlink = remainingSeconds <= masterDataManager.Instance.gachaData.GachaRemainingBlinkSeconds;
			SetTimeTween(SummonPointTime, doBlink);
		}
	}

	private void SetTimeTween(UILabel target, bool isEnable)
	{
		// Labels without both a TweenColor and a TweenScale are left alone.
		if (target == null)
		{
			return;
		}
		var tweenColor = target.GetComponent<TweenColor>();
		var tweenScale = target.GetComponent<TweenScale>();
		if (tweenColor == null || tweenScale == null)
		{
			return;
		}

		tweenColor.enabled = isEnable;
		tweenScale.enabled = isEnable;
		if (!isEnable)
		{
			// A tween stopped mid-cycle would leave the label at whatever colour it had reached,
			// so the colour is reset to the tween's from colour.
			target.color = tweenColor.from;
		}
	}

	private void UpdateRunButtons()
	{
		if (!m_needCheckGachaTime)
		{
			return;
		}
		// Same end-time check as UpdateTimers. On expiry it shows the second limit message, calls
		// SetUpGachaEnd, disables the list, single and multi buttons, and clears the flag so this
		// runs once.
		var gachaEndDateTime = int.Parse(m_gachaList.EndDateTime);
		var gachaRemainingSeconds = UIUtil.CalcRemainingSec(gachaEndDateTime);
		if (gachaRemainingSeconds < 0)
		{
			m_needCheckGachaTime = false;
			UIUtil.SetActive(limitMessage, true);
			UIUtil.SetText(limitMessageText, UIManager.LocalizeKey("GACHA_LIMIT_MESSAGE_TEXT_02"));
			m_screenGachaTop.SetUpGachaEnd();
			UIUtil.SetDisableButtonWithLabel(GachaListBtn, true, true);
			UIUtil.SetDisableButtonWithLabel(gachaSingleObject, true, true);
			UIUtil.SetDisableButtonWithLabel(gachaContinuityObject, true, true);
		}
	}

	public void UpdateVipCardInfo()
	{

		// シルバーVIP
		var vipCard = masterDataManager.Instance.userEtcData.GetBonusItem(UserBonusItem.BONUS_ITEM.SILVER_CARD);
		// A silver card active for this theme shows its badge when single rolls exist, and sets
		// the single price text to 0.
		var isSilver = false;
		if (vipCard != null)
		{
			isSilver = vipCard.isActiveGacha(m_gachaThemeId);
		}
		UIUtil.SetActive(gachaSilverCardBadge, isSilver && m_gachaList.IsSetting(GachaList.GachaSettings.IS_ONE_GACHA));
		if (isSilver)
		{
			// 額を0にして表示反映
			UIUtil.SetText(gachaSinglePrice, 0.ToString("N0"));
		}

		// ゴールドVIP
		vipCard = masterDataManager.Instance.userEtcData.GetBonusItem(UserBonusItem.BONUS_ITEM.GOLD_CARD);
		// A gold card shows a badge only when multi rolls exist; the multi price text is not
		// changed.
		var isGold = false;
		if (vipCard != null)
		{
			isGold = vipCard.isActiveGacha(m_gachaThemeId);
		}
		UIUtil.SetActive(gachaGoldCardBadge, isGold && m_gachaList.IsSetting(GachaList.GachaSettings.IS_TEN_GACHA));
	}

	#endregion
}
