/*
 * Shows the results of a multi-roll gacha as a grid of ball widgets, opens them one by one, then
 * runs the follow-up flow for bonus items and the retry button. Initialize reads the open data and
 * picks a retry strategy from the gacha's price. It then builds the title, balloon, result widgets
 * and open button, and finishes at once when no ball is left to open. Widgets call back through
 * NextAnimation or ModalHide, which advance a static animation index shared across openings of
 * this window, so a reopened window continues at the next ball. OnFinish hands over to Update,
 * which steps m_itemAnimState through soul-over items, bonus items and the final popup, while it
 * also rotates balloon texts and drives synchronized blink rounds. Nested strategy classes work
 * out how many rolls the player can afford and open the confirm or shop modal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ModalGachaResultList : UIWindow
{
	#region Constant

	/// <summary>
	/// Length in seconds of each half of the balloon cross-fade; BalloonFade waits exactly this
	/// long between fading out and fading in, so the text swap happens while the balloon is
	/// invisible.
	/// </summary>
	private const float BalloonFadeTime = 0.2f;
	/// <summary>
	/// Seconds of unlocked time between balloon text changes; Update compares the accumulated
	/// m_balloonTIme against it.
	/// </summary>
	private const float BalloonUpdateTime = 3.2f;

	#endregion



	/// <summary>
	/// Static, so it outlives this window instance; result widgets read it through the "IsSkip"
	/// callback, and OnAllOpen, Initialize and OnFinish are the places that change it.
	/// </summary>
	private static bool IsSkip = false;

	//アニメーション位置
	private static int? _AnimationIndex = null;
	//召喚結果表示用
	public ModalGachaResultList.ItemAnimationState m_itemAnimState = ItemAnimationState.None;

	[SerializeField] private UILabel titl = null;
	/// <summary>
	/// Slot anchors for result widgets; SetUpResult picks a slot through m_gachaIndexesList rather
	/// than by result index.
	/// </summary>
	[SerializeField] private List<GameObject> GachaResultPositionList;
	/// <summary>
	/// The texture lists are indexed by the integer value of GachaBallType through the callbacks
	/// passed to each widget, so their order must follow that enum.
	/// </summary>
	[SerializeField] private List<Texture> gachaBallTopTextures = null;
	[SerializeField] private List<Texture> gachaBallBottomTextures = null;
	[SerializeField] private List<Texture> gachaBoxTopTextures = null;
	[SerializeField] private List<Texture> gachaBoxRightTextures = null;
	[SerializeField] private List<Texture> gachaBoxLeftTextures = null;
	[SerializeField] private GameObject closeBtn = null;
	[SerializeField] private GameObject openBtn = null;
	[SerializeField] private GameObject soulOverItemBtn = null;
	[SerializeField] private UISprite soulOverItemBtnIcon = null;
	/// <summary>
	/// Indexed by the integer value of PaymentType through Retry.Type, as are PayWordList,
	/// PayCostList and m_balloonObjectList.
	/// </summary>
	[SerializeField] private List<UISprite> GachaButtonList;
	[SerializeField] private List<GameObject> PayIconList;
	[SerializeField] private List<UILabel> PayWordList;
	[SerializeField] private List<UILabel> PayCostList;
	[SerializeField] private List<GameObject> m_balloonObjectList = null;
	[SerializeField] private List<UILabel> m_balloonLabelList = null;
	[SerializeField] private List<GameObject> m_balloonNormalSetList;
	[SerializeField] private List<GameObject> m_balloonIconSetList;
	[SerializeField] private List<UITexture> m_balloonIconTextureList;
	/// <summary>
	/// Static like IsSkip; while true, the skip callback refuses to skip results at or above the
	/// master-data rarity limit that are new or flagged by the widget.
	/// </summary>
	private static bool IsLimitedSkip = true;
	/// <summary>
	/// Number of results to animate; IsNoMoreAnimation compares the animation index with it, and
	/// OnFinish sets it to 0.
	/// </summary>
	private int PlayNum = 0;
	/// <summary>
	/// Guards the button handlers and Hide against reentry while a modal flow runs; it also pauses
	/// the balloon timer in Update.
	/// </summary>
	private bool IsBtnLock = false;
	/// <summary>
	/// Set by OnFinish; widgets created after that show as revealed, and SetUpBallOpen stops
	/// opening balls.
	/// </summary>
	private bool IsFinish = false;
	//見放題アイテム
	private List<AssetData> m_soulOverBerryList = null;
	/// <summary>
	/// Key into gachaData.gachaLists; Initialize may replace it for free categories, so retry
	/// prices refer to the related regular gacha.
	/// </summary>
	private int GachaIndex = 0;

	/// <summary>
	/// Row n-1 lists the slot positions used when there are n results, and entry i gives the
	/// GachaResultPositionList index for result i. With four results the row is { 0, 1, 2, 4 }, so
	/// result 3 is placed at slot 4. Only counts from 1 to 10 have a row.
	/// </summary>
	private List<List<int>> m_gachaIndexesList	= new List<List<int>>()
	{
		new List<int>() { 1,},
		new List<int>() { 12, 13,},
		new List<int>() { 0, 1, 2,},
		new List<int>() { 0, 1, 2, 4,},
		new List<int>() { 0, 1, 2, 14, 15,},
		new List<int>() { 0, 1, 2, 3, 4, 5,},
		new List<int>() { 0, 1, 2, 3, 4, 5, 7,},
		new List<int>() { 0, 1, 2, 3, 4, 5, 16, 17,},
		new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8,},
		new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10,},
	};

	/// <summary>
	/// Widgets in creation order; AnimationIndex indexes it when opening the next ball, and
	/// SetUpBlinkList builds BlinkList from it.
	/// </summary>
	private List<ListPartGachaResult> ResultList = new List<ListPartGachaResult>();

	/// <summary>
	/// Chosen once in Initialize by CreateRetryStrategy; its Type selects which button, label and
	/// balloon objects the UIParam properties return.
	/// </summary>
	private IRetryStrategy Retry = null;
	/// <summary>
	/// Maps a price type to a strategy constructor; ticket-category gachas bypass it in
	/// CreateRetryStrategy, and price types absent here fall back to RetryNone.
	/// </summary>
	private static readonly IDictionary<GachaData.GachaPrice, Func<int, IRetryStrategy>>
		RetryFactoryDic = new Dictionary<GachaData.GachaPrice, Func<int, IRetryStrategy>>() {
			{ GachaData.GachaPrice.Mana, (gachaIndex) => { return new RetryMana(gachaIndex); } },
			{ GachaData.GachaPrice.Crystal, (gachaIndex) => { return new RetryCrystal(gachaIndex); } },
			{ GachaData.GachaPrice.Free, (gachaIndex) => { return new RetryFree(gachaIndex); } },
			{ GachaData.GachaPrice.Ticket, (gachaIndex) => { return new RetryTicket(gachaIndex); } },
		};

	/// <summary>
	/// Result widgets taking part in the synchronized blink rounds driven by Update; it stays null
	/// until OnFinish has run and at least one widget exists.
	/// </summary>
	List<ListPartGachaResult> BlinkList;
	/// <summary>
	/// Index of the balloon text now shown; it wraps to 0 after the last entry.
	/// </summary>
	private int m_balloonWordCnt = 0;
	private List<string> m_balloonWordList;
	private float m_balloonTIme = 0f;

	/// <summary>
	/// Items listed in the prize overview; filled from soul-over items in CheckSoulOverItems and
	/// extended with non-monster bonus items in WaitGetItemOpen.
	/// </summary>
	private List<AssetData> m_totalSoulOverItems = null;
	/// <summary>
	/// True once a blink round has started; together with BlinkFinishCount it keeps Update from
	/// starting a new round before every widget has reported completion.
	/// </summary>
	private bool IsBlink = false;
	/// <summary>
	/// Incremented by each widget's blink callback and reset when a new round begins.
	/// </summary>
	private int BlinkFinishCount = 0;
	//見放題アイテム
	private void ChangeItemAnimState(ItemAnimationState state)
	{
		// Every state transition is logged here; Update acts on the new value on its next frame.
		Debug.Log("#=#=# ChangeItemAnimState = " + state);
		m_itemAnimState = state;
	}

	#region UIParam

	/// <summary>
	/// Valid only after Retry is set in Initialize; the cast depends on the PaymentType order Mana,
	/// Crystal, Item matching the order of the serialized lists.
	/// </summary>
	private UISprite GachaButton
	{
		get { return GachaButtonList[(int)Retry.Type]; }
	}
	private UILabel PayWord
	{
		get { return PayWordList[(int)Retry.Type]; }
	}
	private UILabel PayCost
	{
		get { return PayCostList[(int)Retry.Type]; }
	}
	private GameObject BalloonObject
	{
		get { return m_balloonObjectList[(int)Retry.Type]; }
	}

	#endregion

	#region GachaData.m_gachaResultList

	private static int AnimationIndex
	{
		// A null backing value reads as 0; OnFinish sets it to null, so the next opening starts at
		// the first ball.
		get { return _AnimationIndex != null ? _AnimationIndex.Value : 0; }
		set { ModalGachaResultList._AnimationIndex = value; }
	}

	private bool IsNoMoreAnimation
	{
		// True once every played result has been opened, for example with PlayNum 10 and
		// AnimationIndex 10.
		get { return AnimationIndex >= PlayNum; }
	}

	private List<GachaResult> GachaResultList
	{
		// Results come from shared master data, not from this window's open data, so their count
		// and order are whatever the last gacha request stored.
		get { return masterDataManager.Instance.gachaData.m_gachaResultList; }
	}

	#endregion

	/// <summary>
	/// 戻り処理
	/// </summary>
	private bool IsFromResume
	{
		// Read from the open data on each access; a resumed opening skips all animation in
		// Initialize and changes how bonus monsters and the bonus list are handled in
		// WaitGetItemOpen.
		get { return UIUtil.GetData<bool>(m_data, "fromResume", false); }
	}

	private int GachaOverviewType
	{
		// Weapon gachas switch the prize overview to the weapon layout; when the gacha is not
		// found, the short total layout is used. The value is returned as int and cast back in
		// OnSoulOverItemBtn.
		get
		{
			var type = ModalPrizeOverview.DISP_TYPE.SHORT_TOTAL;

			var data = masterDataManager.Instance.gachaData;
			if (data != null && data.gachaLists != null && data.gachaLists.ContainsKey(GachaIndex))
			{
				var gachaList = data.gachaLists[GachaIndex];
				if (gachaList.IsSetting(GachaList.GachaSettings.IS_WEAPON_GACHA))
					type = ModalPrizeOverview.DISP_TYPE.SHORT_TOTAL_WPN;
			}
			
			return (int)type;
		}
	}

	#region Override	
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{

		base.Initialize (data, cb);
		// Back navigation stays disabled until OnFinish turns it on.
		IsUseOnBack = false;
		GachaIndex = UIUtil.GetData<int>(m_data, "GachaIndex", 0);
		PlayNum = UIUtil.GetData<int>(m_data, "playNum", 0);
		GachaList currentGacha = UIUtil.GetData<GachaList>(m_data, "gachaList", null);
		bool isFirstOpen = UIUtil.GetData<bool>(m_data, "IsFirstOpen", false);
		// For the two free categories, GachaIndex is redirected to a regular gacha and that
		// gacha's ten-roll original price is stored as "Price", which SetUpGachaButton reads to
		// decide whether a retry button appears.
		if (currentGacha != null)
		{
			GachaData.GachaCategory gachaCategory = currentGacha.GachaType;
			bool flg = true;
			switch (gachaCategory)
			{
				case GachaData.GachaCategory.NormalFree:
					GachaIndex = masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Nomal, true);
				break;
				case GachaData.GachaCategory.AnniversaryFree:
					// A theme lookup result of 0 or less leaves GachaIndex and "Price" unchanged.
					int gachaId = masterDataManager.Instance.gachaData.GetDefaultIndexByThemeId(currentGacha.Overwrite);
					if (gachaId > 0)
					{
						GachaIndex = gachaId;
						TutorialManager.Instance.SetGachaSubStatus();
					}
					else flg = false;
				break;
				default:
				flg = false;
				break;
			}
			// flg is still true only when a redirect happened.
			if (flg && GachaIndex >= 0 && masterDataManager.Instance.gachaData.gachaLists.ContainsKey(GachaIndex))
			{
				m_data["Price"] = masterDataManager.Instance.gachaData.gachaLists[GachaIndex].OriginalPrice10;
			}
		}
		Retry = CreateRetryStrategy(GachaIndex);

		// A first open restarts the sequence and reloads the skip limit; later openings keep the
		// static index and skip flags left by the previous instance.
		if (isFirstOpen)
		{
			AnimationIndex = 0;
			IsSkip = false;
			IsLimitedSkip = masterDataManager.Instance.gachaData.GachaSkipLimitEnable;
		}
		else
		{
			// Only openings that are neither first nor resumed gray out the open button, for the
			// configured time.
			if(IsFromResume == false)
                StartCoroutine(OpenButtonLimit(masterDataManager.Instance.gachaData.GachaTapTimeList));
		}
		//戻る処理だったら
		if (IsFromResume)
		{
			// A resume jumps the index to the end and forces skipping, so every result shows
			// revealed and OnFinish runs right after setup.
			AnimationIndex = PlayNum;
			IsSkip = true;
			IsLimitedSkip = false;
		}
		SetUpAll();
		// A resume always lands here, because AnimationIndex was set to PlayNum.
		if (IsNoMoreAnimation)
		{
			OnFinish();
		}
		Singleton<ChatManager>.Instance.ShowOverlayChat(null,null);
	}

	private IEnumerator OpenButtonLimit(float LimitTime)
	{
		UIUtil.SetGray(openBtn, true, false);
		yield return new WaitForSeconds(LimitTime);
		UIUtil.SetGray(openBtn, false, false);
	}

	public override void Hide()
	{
		// Closing is ignored while a modal flow holds the lock; otherwise the caller is told to
		// return to the monster top.
		if (IsBtnLock)
		{
			return;
		}
		AddToReturnData("ReturnToMonsterTop", true);
		Singleton<ChatManager>.Instance.HideOverlayChat();
		base.Hide();
	}

	#endregion

	#region View

	/// <summary>
	/// Builds every part of the window from the current static animation state; Initialize calls it
	/// before its finish check.
	/// </summary>
	private void SetUpAll()
	{
		SetUpTitle();
		SetUpRetryButton();
		SetUpResultList();
		SetUpOpenButton();
	}

	private void SetUpTitle()
	{
		// The format argument is PlayNum, so the title shows the number of rolls.
		titl.text = string.Format(UIManager.LocalizeKey("10REN_GACHA_RESULT"), PlayNum);
	}

	private void SetUpRetryButton()
	{
		// Every retry button starts hidden; SetUpGachaButton shows the one for Retry.Type only at
		// the end of the finish flow.
		foreach (UISprite sprite in GachaButtonList)
		{
			if (sprite == null)
			{
				continue;
			}
			if(sprite.gameObject.activeSelf)
				sprite.gameObject.SetActive(false);
		}

		m_balloonWordList = new List<string>();
		m_balloonWordCnt = 0;

		GachaList gacha = null;
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(GachaIndex))
		{
			gacha = masterDataManager.Instance.gachaData.gachaLists[GachaIndex];
		}

		if (gacha != null)
		{
			// Campaign time counts from when the gacha data was fetched: with
			// campaignRemainingSecond 60, data fetched at Time.time 100 and now 170, 70 seconds
			// have passed, so the timed campaign text is dropped.
			bool isTimeOver = gacha.campaignRemainingSecond < ( int )( Time.time - masterDataManager.Instance.gachaData.gachaDataGetTime );
			string campaignText10 = isTimeOver ? string.Empty : gacha.campaignText10;
			List<string> campaignTextList10 = gacha.fixCampaignTextList10;
			
			// Empty texts are not added, so the list holds only displayable entries.
			if (campaignText10.Length > 0)
			{
				m_balloonWordList.Add(campaignText10);
			}
			
			if (campaignTextList10 != null && campaignTextList10.Count > 0)
			{
				foreach (string text in campaignTextList10)
				{
					if (text.Length > 0)
					{
						m_balloonWordList.Add(text);
					}
				}
			}

			if (gacha.IsSetting(GachaList.GachaSettings.IS_STEPUP_GACHA) && gacha.GachaDescription.Length > 0)
			{
				m_balloonWordList.Add(gacha.GachaDescription);
			}

			// The movie gacha text is a fallback, used only when no campaign or step-up text was
			// found.
			if (m_balloonWordList.Count <= 0
				&& gacha.IsSetting(GachaList.GachaSettings.IS_MOVIE_GACHA))
			{
				m_balloonWordList.Add(UIUtil.Format(UIManager.LocalizeKey("MOVIE_GACHA_BALLON"), gacha.ReplayGachaCount));
			}
		}

		// All labels start on the first word, since m_balloonWordCnt was just reset to 0; Update
		// rotates from there.
		if (m_balloonWordList != null && m_balloonWordList.Count > 0)
		{
			UIUtil.SetActive(BalloonObject, true);
			foreach (UILabel label in m_balloonLabelList)
			{
				if (label == null)
				{
					continue;
				}
				label.text = m_balloonWordList[m_balloonWordCnt];
			}
		}
		else
		{
			UIUtil.SetActive(BalloonObject, false);
		}

		// The balloon shows either its normal parts or its icon parts, never both, depending on
		// the widget icon setting for this gacha.
		if (masterDataManager.Instance.gachaData.GetGachaWidgetBalloonIcon(GachaIndex) == GachaData.GachaWidgetBalloonIcon.None)
		{
			foreach (GameObject item in m_balloonNormalSetList)
			{
				UIUtil.SetActive(item, true);
			}
			foreach (GameObject item in m_balloonIconSetList)
			{
				UIUtil.SetActive(item, false);
			}
		}
		else
		{
			foreach (GameObject item in m_balloonNormalSetList)
			{
				UIUtil.SetActive(item, false);
			}
			foreach (GameObject item in m_balloonIconSetList)
			{
				UIUtil.SetActive(item, true);
			}

			//テクスチャ表示
			foreach (UITexture item in m_balloonIconTextureList)
			{
				AssetManager.SetGeneralIcon("CMIcon_001", item);
			}
		}
	}

	private void SetUpResultList()
	{
		// A fresh sequence drops the balls in; otherwise widgets are rebuilt in place, with
		// results before AnimationIndex already revealed. For example, AnimationIndex 3 shows
		// results 0 to 2 revealed and the rest unopened.
		if (AnimationIndex == 0 && !IsFinish)
		{
			StartCoroutine(SetUpFallBall());
		}
		else
		{
			for (int count = 0; count < GachaResultList.Count && count < GachaResultPositionList.Count; count++)
			{
				ListPartGachaResult.Status stat = AnimationIndex <= count ? ListPartGachaResult.Status.None : ListPartGachaResult.Status.Revealed;
				if (IsFinish)
				{
					stat = ListPartGachaResult.Status.Revealed;
				}
				SetUpResult(count, stat);
			}
			StartCoroutine(SetUpBallOpen());
		}
	}

	/// <summary>
	/// Creates one widget per frame so the balls fall in one after another, then starts opening the
	/// ball at AnimationIndex.
	/// </summary>
	private IEnumerator SetUpFallBall()
	{
		for (int count = 0; count < GachaResultList.Count && count < GachaResultPositionList.Count; count++)
		{
			SetUpResult(count, ListPartGachaResult.Status.FallBall);
			yield return 0;
		}
		StartCoroutine(SetUpBallOpen());
	}

	private IEnumerator SetUpBallOpen()
	{
		// The finished check happens once, at the start; the wait is GachaTapTimeAnim seconds from
		// master data.
		if (IsFinish)
		{
			yield break;
		}
		yield return new WaitForSeconds(masterDataManager.Instance.gachaData.GachaTapTimeAnim);
		// Guards against the index having moved past the widgets that exist, for example when a
		// result had no slot.
		if (ResultList.Count > AnimationIndex)
		{
			ResultList[AnimationIndex].BallOpen();
		}
	}

	private void SetUpResult(int index, ListPartGachaResult.Status status)
	{
		// Skips a result when its count has no row in the table, the row has no entry for this
		// index, or the slot lies beyond the anchors; no widget is added then.
		if( m_gachaIndexesList == null		||
			(GachaResultList.Count) - 1 >= m_gachaIndexesList.Count		||
			index >= m_gachaIndexesList[GachaResultList.Count - 1].Count	||
			m_gachaIndexesList[GachaResultList.Count - 1][index] >= GachaResultPositionList.Count )
		{
			return;
		}

		GameObject target = GachaResultPositionList[m_gachaIndexesList[GachaResultList.Count - 1][index]];
		// Result data is paired with the widget by index, while the slot comes from the table.
		GachaResult authoritResult = GachaResultList[index];

		// The callbacks capture this window, so widgets read the live IsSkip and IsFinish values
		// and can advance or close the sequence.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "index", index },
			{ "result", authoritResult },
			{ "status", status },
			{ "IsSkip", new Func<int,bool, bool, bool>((rare,isNew, isSetResult) =>
				{
					// With limited skip on, a result with rarity at or above GachaTapLimitRare is
					// skipped only when it is neither new nor marked by isSetResult. For example,
					// with a limit of 5, a new rarity 5 result always plays, while a rarity 4
					// result follows IsSkip.
					if(IsLimitedSkip)
					{
						if(rare < masterDataManager.Instance.gachaData.GachaTapLimitRare)
						{
							return IsSkip;
						}
						else
						{
							if(!isNew && !isSetResult)
							{
								return IsSkip;
							}
							else
							{
								return false;
							}
						}
					}
					else return IsSkip;
				})
			},
			{ "IsFinish", new Func<bool>(() => { return IsFinish; }) },
			{ "GetGachaTextureTop", new Func<GachaBallType, Texture>(type => gachaBallTopTextures[(int)type]) },
			{ "GetGachaTextureBottom", new Func<GachaBallType, Texture>(type => gachaBallBottomTextures[(int)type]) },
			{ "GetGachaBoxTextureTop", new Func<GachaBallType, Texture>(type => gachaBoxTopTextures[(int)type]) },
			{ "GetGachaBoxTextureRight", new Func<GachaBallType, Texture>(type => gachaBoxRightTextures[(int)type]) },
			{ "GetGachaBoxTextureLeft", new Func<GachaBallType, Texture>(type => gachaBoxLeftTextures[(int)type]) },
			{ "GoToNext", new Action(NextAnimation) },
			{ "ModalHide", new Action<Dictionary<string,object>>(ModalHide) },
		};

		// The widget is parented to the chosen slot and appended to ResultList in the same order
		// the results are created.
		UIBase widget = UIManager.LoadCommonWidget("ListPartGachaResult" , data, target.transform);
		ResultList.Add((ListPartGachaResult)widget);
	}

	private void SetUpOpenButton()
	{
		// Once skipping is on, the open button is hidden; the soul-over button stays hidden until
		// the finish flow shows it.
		openBtn.SetActive(!IsSkip);
		m_totalSoulOverItems = null;
		soulOverItemBtn.SetActive(false);
	}

	private void SetUpGachaButton()
	{
		// "Price" is present only when the caller supplied it or Initialize redirected a free
		// gacha; a missing value hides the button.
		int price = m_data.ContainsKey("Price") ? (int)m_data["Price"] : 0;

		if (price == 0)
		{
			GachaButton.gameObject.SetActive(false);
			return;
		}
		// The strategy decides visibility; RetryNone, and with it RetryFree, always returns false.
		if (!Retry.IsDisplayGachaButton)
		{
			GachaButton.gameObject.SetActive(false);
			return;
		}

		GachaButton.gameObject.SetActive(true);
		GachaButton.spriteName = Retry.GachaButtonSpriteName;

		// Only the icon at the index matching Retry.Type stays visible; index 2 is
		// PaymentType.Item, whose icon shows the texture of the gacha's price item.
		for (int i = 0; i < PayIconList.Count; i++)
		{
			GameObject obj = PayIconList[i];
			int index = (int)Retry.Type;
			if (i == index)
			{
				obj.SetActive(true);

				if (i == 2)
				{
					//アイテムで召喚は画像も指定
					var icon = obj.GetComponent<UITexture>();
					if (icon != null)
					{
						AssetManager.SetItemTexture(masterDataManager.Instance.gachaData.gachaLists[GachaIndex].PriceType, icon);
					}
				}
			}
			else
				obj.SetActive(false);
		}

		// Retry.GachaCount is the clamped affordable roll count, formatted with group separators.
		PayWord.text = UIUtil.Format(UIManager.LocalizeKey("GACHA_RESULT_X_REN_AGAINTEXT", "もう一度\n{0}連召喚\nする"), Retry.GachaCount);
		PayCost.text = Retry.GachaCostLabel;

		// The cost label turns green when the current ten-roll price is below the original
		// ten-roll price.
		if (masterDataManager.Instance.gachaData.gachaLists[GachaIndex].Price10 < masterDataManager.Instance.gachaData.gachaLists[GachaIndex].OriginalPrice10)
		{
			PayCost.color = new Color(0.58f, 0.9f, 0f, 1f);
		}
		
		GachaList gacha = null;
		if (masterDataManager.Instance.gachaData.gachaLists.ContainsKey(GachaIndex))
		{
			gacha = masterDataManager.Instance.gachaData.gachaLists[GachaIndex];

			// A nonzero darts monster id hides the retry button and sets the darts detail's static
			// animation flag.
			if (gacha.TW_Darts_MonsterID != 0)
			{
				ListPartGachaDetailDarts.IsShowAnimation = true;
				GachaButton.gameObject.SetActive(false);
			}
		}
	}

	public void OnAllOpen()
	{
		// Widgets read IsSkip through their callback, so setting it affects the remaining balls
		// without touching the widgets directly.
		IsSkip = true;
		openBtn.SetActive(false);
	}

	public void OnSoulOverItemBtn()
	{
		if (IsBtnLock)
		{
			return;
		}
		// The lock stays on while the overview modal is open and is released by its close
		// callback, or at once when there is nothing to show.
		IsBtnLock = true;

		if (m_totalSoulOverItems != null)
		{
			Dictionary<string, object> modalParam = new Dictionary<string, object>
			{
				{ "DataList", m_totalSoulOverItems },
				{ "DispType", (ModalPrizeOverview.DISP_TYPE)GachaOverviewType },
			};
			UIManager.ShowModalNoBgmFade("ModalPrizeOverview", modalParam, (x) =>
			{
				IsBtnLock = false;
			});
		}
		else
			IsBtnLock = false;
	}
	#endregion

	private void OnFinish()
	{
		// Resets the statics so the next opening starts clean; a null _AnimationIndex reads as 0.
		IsSkip = false;
		IsFinish = true;
		_AnimationIndex = null;
		PlayNum = 0;
		LocalQuestMgr.DeleteOtherDataFile();
		LocalQuestMgr.DeleteFileByName( "GachaResult" );		
		
		if(openBtn.activeSelf)
			openBtn.SetActive(false);
		
		// Back navigation is enabled only once all results have been opened.
		IsUseOnBack = true;

		// The blink setup waits until ResultList has widgets; the item flow starts on the next
		// Update through the state set below.
		StartCoroutine(BlinkSoulAbility());

		#region 見放題召喚アイテム付与演出判定
		
		ChangeItemAnimState(ItemAnimationState.CheckSoulOverItemAndBonusItem);

		#endregion
	}

	private IEnumerator EnableCloseButtonDelay( float seconds )
	{
		// The close button appears only after the delay, and only if it is not already active.
		yield return new WaitForSeconds( seconds );
		if (!closeBtn.activeSelf)
			closeBtn.SetActive(true);
	}

	#region 見放題アイテム
	/// <summary>
	/// 見放題アイテムが入ってるか
	/// </summary>
	private void CheckSoulOverItems()
	{
		// Rebuilt on each check; berries go to the animation list, while every soul-over item is
		// kept for the overview.
		m_soulOverBerryList = new List<AssetData>();
		m_totalSoulOverItems = null;

		List<AssetData> soulOverItemList = masterDataManager.Instance.gachaData.GetTotalSoulOverItems();
		if (soulOverItemList != null && soulOverItemList.Count > 0)
		{
			m_totalSoulOverItems = soulOverItemList;
			foreach (AssetData item in soulOverItemList)
			{
				if (item.AssetCategoryId == AssetData.CATEGORY.SOUL_BERRY)
				{
					m_soulOverBerryList.Add(item);
					// Any soul berry selects the berry animation; otherwise bonus items decide
					// between ShowBonusItem and NotAnim.
					ChangeItemAnimState(ItemAnimationState.ShowSoulOverItem);
				}
			}
		}

		if (m_itemAnimState == ItemAnimationState.ShowSoulOverItem)
			return;

		//ボーナスアイテム演出がある場合
		if (masterDataManager.Instance.gachaData.m_gachaBonusList.Count > 0)
		{
			ChangeItemAnimState(ItemAnimationState.ShowBonusItem);
		}
		else
		{
			ChangeItemAnimState(ItemAnimationState.NotAnim);
		}
	}

	/// <summary>
	/// 見放題アイテムを獲得したときのモーダル
	/// </summary>
	/// <returns>The get soul berry anim.</returns>
	private IEnumerator ShowGetSoulBerryAnim()
	{
		// With no berries the flow goes straight to NotAnim, which shows the buttons.
		if (m_soulOverBerryList == null || m_soulOverBerryList.Count <= 0)
		{
			ChangeItemAnimState(ItemAnimationState.NotAnim);
			yield break;
		}

		int finishCount = 0;

		// Berries are merged by AssetValue so each kind gets one modal: two entries of the same
		// value with counts 3 and 2 become one entry of 5. A new AssetData is built from the first
		// entry, and later counts are added to that new object.
		Dictionary<int, AssetData> animBerryList = new Dictionary<int, AssetData>();
		for (int i = 0; i < m_soulOverBerryList.Count; i++)
		{
			if (animBerryList.ContainsKey(m_soulOverBerryList[i].AssetValue))
			{
				animBerryList[m_soulOverBerryList[i].AssetValue].AssetNum += m_soulOverBerryList[i].AssetNum;
			}
			else
			{
				AssetData data = new AssetData(m_soulOverBerryList[i]);
				animBerryList.Add(data.AssetValue, data);
			}
		}

		// One modal at a time: wait is set before the modal is shown and cleared by its close
		// callback, and the loop below yields until then.
		bool wait = false;
		int berryCount = animBerryList.Count;
		foreach (KeyValuePair<int, AssetData> KVP in animBerryList)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("fromGachaResult", true);
			wait = true;
			UIBase modal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", param, (x) =>
			{
				// After the last berry modal closes, the flow continues with bonus items if there
				// are any, otherwise with the final popup.
				finishCount++;
				if (finishCount >= berryCount)
				{
					if (masterDataManager.Instance.gachaData.m_gachaBonusList.Count > 0)
					{
						ChangeItemAnimState(ItemAnimationState.ShowBonusItem);
					}
					else
					{
						ChangeItemAnimState(ItemAnimationState.ShowBonusListPopUp);
					}
				}
				wait = false;
			});

			DropItem dItem = new DropItem(KVP.Value.AssetCategoryId, KVP.Value.AssetValue, string.Empty, DropItem.ITEM_STATE.NONE);
			dItem.Num = KVP.Value.AssetNum;
			modal.GetComponent<ModalStageClearItemGet>().InitDropItem(dItem);
			while (wait)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// 見放題アイテムを獲得したときのモーダル後に
	/// 表示されるポップアップ
	/// </summary>
	/// <returns>The get soul berry popup.</returns>
	private IEnumerator ShowGetSoulBerryPopup(float delaySeconds)
	{
		// After the delay the lock is released first, because OnSoulOverItemBtn returns early
		// while locked; that method then locks again while the overview modal is open.
		yield return new WaitForSeconds(delaySeconds);
		IsBtnLock = false;
		OnSoulOverItemBtn();
		StartCoroutine( EnableCloseButtonDelay( masterDataManager.Instance.gachaCloseDelaySec ) );
		if (m_totalSoulOverItems != null && m_totalSoulOverItems.Count > 0)
		{
			soulOverItemBtn.SetActive(true);
		}
		// The retry button is set up last, after the overview and the close-button delay have been
		// started.
		SetUpGachaButton();
	}
	#endregion

	#region fever/どぎゃーんエフェクト
	private IEnumerator BlinkSoulAbility()
	{
		// Yields each frame until at least one widget exists, then takes a snapshot; widgets added
		// later are not in BlinkList.
		while(ResultList.Count == 0)
		{
			yield return 0;
		}

		SetUpBlinkList();
	}

	private void SetUpBlinkList()
	{
		BlinkList = new List<ListPartGachaResult>();
		foreach(ListPartGachaResult lpgr in ResultList)
		{
			// Hidden widgets are left out. Every other status is reset to the first step of its
			// cycle, soul item statuses to SoulItemFirst and all others to SoulFirst, so the
			// rounds start in step.
			if(lpgr.CurrentBlinkStatus == ListPartGachaResult.BlinkStatus.Hide)
				continue;
			switch(lpgr.CurrentBlinkStatus)
			{
				case ListPartGachaResult.BlinkStatus.SoulHide		:
				case ListPartGachaResult.BlinkStatus.AbilityAppear	:
				case ListPartGachaResult.BlinkStatus.Wait			:
				case ListPartGachaResult.BlinkStatus.SoulFirst		:
				case ListPartGachaResult.BlinkStatus.SoulBlink		:
				case ListPartGachaResult.BlinkStatus.AbilityBlink	:
					lpgr.CurrentBlinkStatus = ListPartGachaResult.BlinkStatus.SoulFirst;
					break;
				case ListPartGachaResult.BlinkStatus.SoulItemAppear:
				case ListPartGachaResult.BlinkStatus.SoulItemFirst:
				case ListPartGachaResult.BlinkStatus.SoulItemUpBlink:
				case ListPartGachaResult.BlinkStatus.SoulItemGetBlink:
					lpgr.CurrentBlinkStatus = ListPartGachaResult.BlinkStatus.SoulItemFirst;
					break;
				default:
					lpgr.CurrentBlinkStatus = ListPartGachaResult.BlinkStatus.SoulFirst;
					break;
			}
			BlinkList.Add(lpgr);
		}
	}

	private void Update()
	{
		//自動送り
		if(!IsBtnLock)
		{
			// The timer pauses while a modal flow holds the lock, so the balloon text does not
			// change during it.
			m_balloonTIme += Time.deltaTime;
		}
		if(m_balloonTIme > BalloonUpdateTime)
		{
			m_balloonTIme = 0f;
			// With a single text nothing rotates. With three texts and m_balloonWordCnt at 2, the
			// count wraps to 0.
			if(m_balloonWordList.Count > 1)
			{
				m_balloonWordCnt++;
				if(m_balloonWordCnt >= m_balloonWordList.Count)
				{
					m_balloonWordCnt = 0;
				}
				StartCoroutine(BalloonFade(m_balloonWordList[m_balloonWordCnt]));
			}
		}

		#region 見放題/ボーナス召喚アイテム判定
		// Each case sets None before acting, so each state runs once; the next state is set by the
		// check or the coroutine it starts.
		switch (m_itemAnimState)
		{
			case ItemAnimationState.CheckSoulOverItemAndBonusItem:
				ChangeItemAnimState(ItemAnimationState.None);
				CheckSoulOverItems();
				break;
			case ItemAnimationState.ShowSoulOverItem:
				ChangeItemAnimState(ItemAnimationState.None);
				// The lock stays on through the berry and bonus modals and is released in
				// ShowGetSoulBerryPopup.
				IsBtnLock = true;
				UIUtil.SetSprite(soulOverItemBtnIcon, "item_summon_02");
				StartCoroutine(ShowGetSoulBerryAnim());
				break;
			case ItemAnimationState.ShowBonusItem:
				ChangeItemAnimState(ItemAnimationState.None);
				StartCoroutine(WaitGetItemOpen(0.1f));
				break;
			case ItemAnimationState.ShowBonusListPopUp:
				ChangeItemAnimState(ItemAnimationState.None);
				StartCoroutine(ShowGetSoulBerryPopup(1.2f));
				break;
			case ItemAnimationState.NotAnim:
				ChangeItemAnimState(ItemAnimationState.None);
				// With nothing to animate, the buttons appear without the popup, and IsBtnLock is
				// not changed here.
				SetUpGachaButton();
				if (m_totalSoulOverItems != null && m_totalSoulOverItems.Count > 0)
				{
					soulOverItemBtn.SetActive(true);
				}
				StartCoroutine(EnableCloseButtonDelay(masterDataManager.Instance.gachaCloseDelaySec));
				break;
		}
		#endregion

		// Blink rounds run only after SetUpBlinkList; a new round starts when none has started yet
		// or when all widgets have reported back.
		if(BlinkList == null || BlinkList.Count == 0)
		{
			return;
		}
		if(IsBlink && BlinkFinishCount < BlinkList.Count)
		{
			return;
		}
		IsBlink = true;
		BlinkFinishCount = 0;
		// Every widget blinks with the first widget's status, which keeps all of them in step;
		// each reports completion through the callback.
		ListPartGachaResult.BlinkStatus stat = BlinkList[0].CurrentBlinkStatus;
		foreach(ListPartGachaResult lpgr in BlinkList)
		{
			lpgr.Blink(stat, () => 
			{
				BlinkFinishCount++;
			});
		}
	}

	private IEnumerator BalloonFade(string newText)
	{
		// iTween calls UpdateBalloonFade by name on this GameObject with values from 1 down to 0,
		// and after the text swap from 0 up to 1.
		Hashtable table = new Hashtable();
		table.Add("from", 1);
		table.Add("to", 0);
		table.Add("time", BalloonFadeTime);
		table.Add("onupdate", "UpdateBalloonFade");
		iTween.ValueTo(gameObject, table);
		yield return new WaitForSeconds(BalloonFadeTime);
		foreach (UILabel label in m_balloonLabelList)
		{
			UIUtil.SetText(label, newText);
		}
		table = new Hashtable();
		table.Add("from", 0);
		table.Add("to", 1);
		table.Add("time", BalloonFadeTime);
		table.Add("onupdate", "UpdateBalloonFade");
		iTween.ValueTo(gameObject, table);
	}

	private void UpdateBalloonFade(float value)
	{
		// Only the balloon of the current Retry.Type is faded.
		BalloonObject.GetComponent<UISprite>().alpha = value;
	}
	#endregion

	#region onButton
	public void OnPressGacha()
	{
		// Stays locked until a strategy callback releases it.
		if(IsBtnLock)
		{
			return;
		}
		IsBtnLock = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

		// Passed as Execute's first argument, which runs when a confirm modal closes or a shop
		// flow ends, and unlocks the buttons.
		System.Action errorCallback = () =>
		{
			IsBtnLock = false;
		};
		// Passed second; in AbstractRetryStrategy it is used only inside the combined ErrorCB
		// given to PopupGachaConfirm, and RetryNone never calls it.
		System.Action cancelCallback = () =>
		{
			UIManager.ChangeScreen("ScreenGachaTop");
		};

		Retry.Execute(errorCallback, cancelCallback);
	}

	public IEnumerator WaitGetItemOpen(float _wait)
	{
		//一瞬白くなってしまっているので、少し待ってから開始する
		yield return new WaitForSeconds(_wait);

		// isAnim is reset for each bonus, and the wait loop below holds until its modal chain
		// clears it, so bonuses play one after another.
		bool isAnim = true;
		foreach(GachaBonus bonus in masterDataManager.Instance.gachaData.m_gachaBonusList)
		{
			AssetData ad = bonus.m_assetData;
			isAnim = true;
			if(ad.AssetCategoryId == AssetData.CATEGORY.MONSTER)
			{
				// On resume, the monster's information modal is shown instead of the get
				// animation; if the player owns no monster of that category, no modal is opened.
				if (IsFromResume)
				{
					Dictionary<string, object> dic = new Dictionary<string, object>();
					monsterMasterData baseMon = masterDataManager.Instance.getMonsterMasterData(ad.AssetValue);
					userMonsterData userMon = masterDataManager.Instance.userMonster.getMonsterByCategory(baseMon.MonsterCategoryId);
					if (userMon != null)
					{
						dic.Add("monster:userMonsterData", userMon);
						UIManager.ShowModal("ModalMonsterInformation", dic, x =>
						{
							MonsterManager.UpdateMonsterData();
							isAnim = false;
						});
					}
				}
				else
				{
					//モンスターを手に入れた時は、入手アニメーションを出す
					//ガチャで魂上限を超えると召喚数分のマナミックが付与されます
					//付与後は入手アニメーションでLEGEND-Xの表示や、音が鳴ってしまっているので
					//マナミック変換は消して、不足分を加算させるところを演出する様に戻します
					monsterMasterData baseMon = masterDataManager.Instance.getMonsterMasterData(ad.AssetValue);
					userMonsterData userMon = masterDataManager.Instance.userMonster.getMonsterByCategory(baseMon.MonsterCategoryId);

					//ガチャしたモンスターの古い魂数
					int oldSouls = 0;

					//魂の古い情報と新しい情報を比較して一個前と異なれば古い魂数を取り出す
					Dictionary<int, userMonsterData> cacheData = masterDataManager.Instance.userMonster.GetUserMonsterCacheDataList();
					// Finds the cached entry whose category's first evolution stage matches the
					// bonus monster, to recover its earlier soul count.
					foreach (int key in cacheData.Keys)
					{
						monsterMasterData tempMon = masterDataManager.Instance.getMonsterMasterData(cacheData[key].MonsterId);
						tempMon = masterDataManager.Instance.getEvolutionMonsterMasterData(tempMon.MonsterCategoryId, 1);
						if (tempMon.MonsterId == ad.AssetValue)
						{
							//古い魂を代入
							oldSouls = cacheData[key].Souls;
							break;
						}
					}

					//ガチャで入手したモンスターの魂の上限値
					int _soulLimit = masterDataManager.Instance.getSoulLimit(ad.AssetValue);

					//ガチャで入手する前の魂がどういうわけか上限値を超えている場合は
					//超えた値を上限値にくっつけて、マナミックさんがクエストに行かない様に防ぎます
					if (oldSouls > _soulLimit)
					{
						oldSouls = _soulLimit;
					}

					//魂が入手後に上書きされるので先に出しておいて
					var maxSoul = userMon.Souls;
					
					var addSoul = ad.AssetNum;
					var manaSoul = 0;
					// Souls beyond the limit are split off as ManaSoul. With limit 100, old souls
					// 95 and 10 added: manaSoul 5, addSoul 5, maxSoul 100. With old souls 90, the
					// sum is exactly 100, so manaSoul is 0 and maxSoul is 100.
					if (oldSouls + addSoul >= _soulLimit)
					{
						manaSoul = oldSouls + addSoul - _soulLimit;
						addSoul -= manaSoul;
						maxSoul = _soulLimit;
					}

					Dictionary<string, object> soulAnimParam = new Dictionary<string, object>
					{
						{ "MonsterBaseId", ad.AssetValue },
						{ "SoulNum", addSoul },
						{ "MaxSoul", maxSoul },
					};
					if (manaSoul > 0)
					{
						//オーバーした分がある場合に渡す
						soulAnimParam.Add("ManaSoul", manaSoul);
					}

					UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", soulAnimParam, x =>
					{
						MonsterManager.UpdateMonsterData();
						isAnim = false;
					});
				}
			//モンスター以外のボーナスアイテム。宝箱演出を使用
			}
			else
			{
				//見放題ボーナスアイテムリストに格納
				if (m_totalSoulOverItems == null)
					m_totalSoulOverItems = new List<AssetData>();

				// Every non-monster bonus is added to the overview list, including the one skipped
				// below.
				m_totalSoulOverItems.Add(ad);

				//もしレインボークリスタルの場合は次の
				//宝箱演出に行く
				const int RAINBOW_CRYSTAL_ITEM_ID = 50;
				// This item gets no modal and no wait, because continue skips the wait loop.
				if (ad.AssetValue == RAINBOW_CRYSTAL_ITEM_ID)
				{
					continue;
				}

				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("fromGachaResult", true);
				param.Add("IsGachaResult", true);

				// Only the ITEM category looks up a name; other categories get an empty message.
				ItemTable.ItemData item = null;
				if (bonus.m_assetData.AssetCategoryId == AssetData.CATEGORY.ITEM)
				{
					item = MasterDataAssets.GetItemData(bonus.m_assetData.AssetValue);
				}

				string message = string.Empty;
				if (item != null)
				{
					message = string.Format("{0}×{1}", item.Name, bonus.m_assetData.AssetNum);
				}

				DropItem dItem = new DropItem(bonus.m_assetData.AssetCategoryId, bonus.m_assetData.AssetValue, message, DropItem.ITEM_STATE.NONE);
				dItem.Num = bonus.m_assetData.AssetNum;

				UIBase modal = UIManager.ShowModalNoBgmFade(
					"ModalStageClearItemGet",
					param,
					x =>
					{
						// exchangeType comes back from the item modal and is -1 when absent; both
						// it and the item's exchange id must be positive to open the trade popup.
						int exchangeType = UIUtil.GetData<int>(x, "exchangeType", -1);
						int exchangeId = masterDataManager.Instance.gachaData.ExchangeData.GetExchangeIdByItemID(ad.AssetValue);
						if (exchangeType > 0 && exchangeId > 0)
						{
							Dictionary<string, object> tradeParam = new Dictionary<string, object>
							{
								{ "Type", exchangeType },
								{ "ExchangeId", exchangeId },
							};
							UIManager.ShowModal("PopupTrade", tradeParam, cb =>
							{
								isAnim = false;
							});
						}
						else if (dItem.AssetCategory == AssetData.CATEGORY.MONSTER_CHUNK)
						{
							// Only dItem.IconID varies here; the remaining constructor values are
							// fixed.
							DungeonRewardData monsterFragDungeonRewardData = new DungeonRewardData
							(
								1,
								101,
								7,
								dItem.IconID,
								1,
								0,
								0,
								0
							);

							List<ResultItem> dropMonsterPieces = new List<ResultItem>();
							ResultItem monsterPieceResultItem = new ResultItem(monsterFragDungeonRewardData);
							dropMonsterPieces.Add(monsterPieceResultItem);

							Dictionary<string, object> monsterPieceParam = new Dictionary<string, object>();
							monsterPieceParam.Add("DefaultSounds", false);
							Debug.LogWarning("gogogogo!! start get monster by chunk animation!!!!");
							UIBase monsterPieceModal = UIManager.ShowModal(
								"ModalMonsterPiece",
								monsterPieceParam,
								y =>
								{
									isAnim = false;
								});
							monsterPieceModal.GetComponent<ModalMonsterFragment>().Init(dropMonsterPieces, null);
							// isAnim is cleared by either the modal close or the animation
							// callback, whichever comes first.
							monsterPieceModal.GetComponent<ModalMonsterFragment>().SetAnimCallBack(() => { isAnim = false; });
						}
						else
						{
							isAnim = false;
						}
					});
				modal.GetComponent<ModalStageClearItemGet>().InitDropItem(dItem);
			}
			while (isAnim)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		#region 見放題/ボーナス召喚アイテム判定
		// Reached after every bonus has been shown; Update then starts the final popup.
		ChangeItemAnimState(ItemAnimationState.ShowBonusListPopUp);
		#endregion


		//アニメーション終了時にクリア
		if (IsFromResume == false)
		{
			// On resume the bonus list is kept in the shared data.
			masterDataManager.Instance.gachaData.m_gachaBonusList.Clear();
		}
	}
	#endregion

	private void NextAnimation()
	{
		// Called by a widget when its ball is done; it either opens the next widget's ball or
		// finishes, so ResultList must have an entry at the new index.
		AnimationIndex++;
		if (IsNoMoreAnimation)
		{
			OnFinish();
		}
		else
		{
			ResultList[AnimationIndex].BallOpen();
		}
	}

	private void ModalHide(Dictionary<string, object> data)
	{
		// The index advances before closing, and since it is static, the next opening of this
		// window continues at the following ball.
		AnimationIndex++;

		// Null data means nothing is handed back, so the sequence finishes here instead of
		// closing.
		if (data == null)
		{
			OnFinish();
			return;
		}

		// The data must carry all five keys with these types; the values are passed on in the
		// return data.
		AddToReturnData("GachaResult", (GachaResult)data["GachaResult"]);
		AddToReturnData("AddSoul", (int)data["AddSoul"]);
		AddToReturnData("MaxSoul", (int)data["MaxSoul"]);
		AddToReturnData("FixedFlag", (bool)data["FixedFlag"]);
		AddToReturnData("AnimType", (ScreenGachaMachineMain.AnimType)(int)data["AnimType"]);

		Hide();
	}

	#region IRetryStrategy

	private IRetryStrategy CreateRetryStrategy(int gachaIndex)
	{
		var gachaData = masterDataManager.Instance.gachaData;
		// Missing data or an unknown index gives RetryNone, which hides the button and calls back
		// at once.
		if (gachaData == null || gachaData.gachaLists == null || !gachaData.gachaLists.ContainsKey(gachaIndex))
		{
			return new RetryNone();
		}

		var gachaList = gachaData.gachaLists[gachaIndex];
		// Ticket-category gachas always use the ticket strategy, whatever their PriceType.
		if (gachaList.GachaType == GachaData.GachaCategory.Ticket)
		{
			return new RetryTicket(gachaIndex);
		}

		var gachaPrice = (GachaData.GachaPrice)gachaList.PriceType;
		if (!RetryFactoryDic.ContainsKey(gachaPrice))
		{
			return new RetryNone();
		}

		return RetryFactoryDic[gachaPrice](gachaIndex);
	}

	/// <summary>
	/// Type indexes the per-payment UI lists; Execute runs the retry or shop flow and signals
	/// completion through its callbacks.
	/// </summary>
	private interface IRetryStrategy
	{
		PaymentType Type { get; }
		bool IsDisplayGachaButton { get; }
		string GachaButtonSpriteName { get; }
		string GachaCount { get; }
		string GachaCostLabel { get; }

		void Execute(Action callback, Action errorCallback);
	}

	private abstract class AbstractRetryStrategy : IRetryStrategy
	{
		/// <summary>
		/// Cached roll limits; they stay null, and are looked up again on each access, when the
		/// constant is missing.
		/// </summary>
		private int? _GachaRollMax = null;
		private int? _GachaRollMin = null;

		public AbstractRetryStrategy(int gachaIndex)
		{
			this.GachaIndex = gachaIndex;
			// Requires GachaIndex to exist in gachaLists; CreateRetryStrategy checks this before
			// constructing.
			this.TargetGachaList = masterDataManager.Instance.gachaData.gachaLists[GachaIndex];
		}

		protected int GachaIndex { get; private set; }
		protected GachaList TargetGachaList { get; private set; }

		public string GachaCount
		{
			// "n0" formats with group separators and no decimals, for example 1500 becomes "1,500"
			// in an English culture.
			get { return GachaPlayCount.ToString("n0"); }
		}
		public string GachaCostLabel
		{
			get
			{
				return GachaCost.ToString("n0");
			}
		}

		protected bool CanGachaRetry
		{
			// Since GachaPlayCount is at least GachaRollMin, this is false only when fewer than
			// GachaRollMin rolls are affordable.
			get { return GachaPlayableCount >= GachaPlayCount; }
		}
		protected virtual int GachaPlayableCount
		{
			// Rolls affordable from the player's balance, with a zero per-roll price counting as
			// the roll maximum. With HavingCost 2000 and a per-roll price of 300, 6 rolls are
			// affordable.
			get { return GachaPrice == 0 ? GachaRollMax : HavingCost / GachaPrice; }
		}
		protected int GachaPlayCount
		{
			get
			{
				// Clamps the affordable rolls into GachaRollMin to GachaRollMax: with limits 1 and
				// 10, 6 stays 6 and 25 becomes 10; with both limits at their default of 10, every
				// count becomes 10.
				if (GachaPlayableCount < GachaRollMin)
				{
					return GachaRollMin;
				}
				if (GachaPlayableCount > GachaRollMax)
				{
					return GachaRollMax;
				}
				return GachaPlayableCount;
			}
		}
		protected int GachaPrice
		{
			// Per-roll price from the ten-roll price by integer division, for example 3000 gives
			// 300 and 95 gives 9.
			get { return TargetGachaList.Price10 / 10; }
		}
		protected int GachaOriginalPrice
		{
			get { return TargetGachaList.OriginalPrice10 / 10; }
		}
		protected int GachaCost
		{
			get
			{
				// Exactly ten rolls use the ten-roll price; any other count is the per-roll price
				// times the count, for example 6 rolls at 300 cost 1800.
				if (GachaPlayCount == 10)
				{
					return TargetGachaList.Price10;
				}
				return GachaPrice * GachaPlayCount;
			}
		}

		private int GachaRollMax
		{
			get
			{
				if (_GachaRollMax == null)
				{
					ConstantNumberTable.ConstantNumberData data;

					// MiniFree gachas read their own roll limits and other gachas the general
					// ones; without the constant the limit is 10.
					if (TargetGachaList.GachaType == GachaData.GachaCategory.MiniFree)
						data = MasterDataAssets.GetConstantNumber("MINI_GACHA_ROLL_MAX");
					else
						data = MasterDataAssets.GetConstantNumber("GACHA_ROLL_MAX");

					if (data != null)
					{
						_GachaRollMax = data.Value;
					}
				}
				return (_GachaRollMax != null ? _GachaRollMax.Value : 10);
			}
		}
		private int GachaRollMin
		{
			get
			{
				if (_GachaRollMin == null)
				{
					ConstantNumberTable.ConstantNumberData data;

					if (TargetGachaList.GachaType == GachaData.GachaCategory.MiniFree)
						data = MasterDataAssets.GetConstantNumber("MINI_GACHA_ROLL_MIN");
					else
						data = MasterDataAssets.GetConstantNumber("GACHA_ROLL_MIN");

					if (data != null)
					{
						_GachaRollMin = data.Value;
					}
				}
				return (_GachaRollMin != null ? _GachaRollMin.Value : 10);
			}
		}

		public void Execute(Action callback, Action errorCallback)
		{
			// When the rolls are not affordable, the strategy's OpenShop runs; the base version
			// just calls back.
			if (CanGachaRetry)
			{
				UIManager.ShowCommonWindow("WindowIndicator");
				if (TutorialManager.Instance.IsTutorial)
				{
					TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_GACHA_4;
					TutorialManager.Instance.StopIdle();
				}
				if (TargetGachaList.GachaType == GachaData.GachaCategory.Ticket)
				{
					Dictionary<string, object> param = new Dictionary<string, object>();
					var useItemList = new List<WorldStageRequirementItem>();

					// The ticket requirement uses Price10 for ten rolls and Price times the count
					// otherwise.
					if (GachaPlayCount == 10)
					{
						useItemList.Add(new WorldStageRequirementItem(1, 11, TargetGachaList.PriceType, TargetGachaList.Price10, 0));
					}
					else
					{
						useItemList.Add(new WorldStageRequirementItem(1, 11, TargetGachaList.PriceType, (TargetGachaList.Price * GachaPlayCount), 0));
					}

					param.Add ("UseItemList", useItemList);
					param.Add("Title", TargetGachaList.GachaName);
					param.Add("UseItemName", true);

					string expStr = string.Empty;
					if (TargetGachaList.IsSetting(GachaList.GachaSettings.IS_ANYTHING_GACHA))
					{
						expStr = UIManager.LocalizeKey("GACHA_POPUPMESSAGE_ANITHING");
						expStr = string.Format(expStr, GachaPlayCount);
					}
					else if (TargetGachaList.IsSetting(GachaList.GachaSettings.IS_WEAPON_ONLY_GACHA))
					{
						expStr = UIManager.LocalizeKey("GACHA_POPUPMESSAGE_WEAPON_ONLY");
						expStr = string.Format(expStr, TargetGachaList.MinRare, TargetGachaList.MaxRare, GachaPlayCount);
					}
					else
					{
						expStr = UIManager.LocalizeKey("GACHA_POPUPMESSAGE");
						expStr = string.Format(expStr, TargetGachaList.MinRare, TargetGachaList.MaxRare, GachaPlayCount);
					}
					// Line breaks in the localized text are removed before it is used as the
					// subtitle.
					expStr = expStr.Replace ("\n", string.Empty);
					param.Add("TitleSub", expStr );

					param.Add("s_GachaId",GachaIndex);
					param.Add("playNum", GachaPlayCount);

					UIManager.ShowModal("PopupUseTicketConfirm", param, (x) =>
					{
						callback();
					});
				}
				else
				{
					Dictionary<string, object> data = new Dictionary<string, object>();
					data.Add("s_GachaId", GachaIndex);
					// A combined delegate: invoking ErrorCB runs callback first, then
					// errorCallback.
					data.Add("ErrorCB", callback + errorCallback);
					data.Add("playNum", GachaPlayCount);
					data.Add("isFree",false);
					data.Add("screenForceChange",true);

					// The gold card flag is added only for ten rolls, when the player's gold card
					// bonus item is active for this gacha's theme.
					if (GachaPlayCount == 10)
					{
						int gachaThemeId = TargetGachaList.GachaThemeId;
						UserBonusItem dataItem = masterDataManager.Instance.userEtcData.GetBonusItem(UserBonusItem.BONUS_ITEM.GOLD_CARD);
						if (dataItem != null && dataItem.isActiveGacha( gachaThemeId ))
						{
							//全能召喚券を使うべきかのフラグ、
							//当日有効の判定などModalで行います
							data.Add("goldCard", true);
						}
					}

					UIManager.ShowModal("PopupGachaConfirm", data, (x) =>
					{
						callback();
					});
				}
			}
			else
			{
				OpenShop(callback);
			}
		}

		/// <summary>
		/// Default when the rolls are not affordable: finish without opening a shop.
		/// </summary>
		protected virtual void OpenShop(Action callback)
		{
			callback();
		}

		public abstract PaymentType Type { get; }
		public abstract bool IsDisplayGachaButton { get; }
		public abstract string GachaButtonSpriteName { get; }
		protected abstract int HavingCost { get; }
	}

	private class RetryMana : AbstractRetryStrategy
	{
		public RetryMana(int gachaIndex) : base(gachaIndex) { }

		public override PaymentType Type
		{
			get  { return PaymentType.Mana; }
		}
		public override bool IsDisplayGachaButton
		{
			get
			{
				//無料ガチャの場合は表示しない
				if (GachaOriginalPrice == 0)
				{
					return false;
				}

				// The button also requires the ten-roll setting; it shows even when mana is short,
				// in which case Execute leads to the shop prompt.
				if (!masterDataManager.Instance.gachaData.gachaLists[this.GachaIndex].IsSetting(GachaList.GachaSettings.IS_TEN_GACHA))
				{
					return false;
				}

				return true;
			}
		}
		protected override int HavingCost
		{
			get { return masterDataManager.Instance.userDataInfo.Gamemoney; }
		}

		public override string GachaButtonSpriteName
		{
			get
			{
				// Normal and normal-free gachas use the "_n" button background.
				if (masterDataManager.Instance.gachaData.gachaLists[GachaIndex].GachaType == GachaData.GachaCategory.Nomal ||
					masterDataManager.Instance.gachaData.gachaLists[GachaIndex].GachaType == GachaData.GachaCategory.NormalFree)
				{
					return "Button_bg_summon_n";
				}
				return "Button_bg_summon";
			}
		}

		protected override void OpenShop(Action callback)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeKey("REQUIRE_MANA_TITLE"));
			param.Add("Message", UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP"));
			param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", param, (x) =>
			{
				// Only a "success" response opens the mana shop, with the current roll cost as the
				// required amount; every other close calls back at once.
				if (x.ContainsKey("Response") && (string)x["Response"] == "success")
				{
					var requireMana = GachaCost;
					ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false, callback, callback, null, false, false, ShopManager.FromWhrere.NONE, requireMana);
				}
				else
				{
					callback();
				}
			});
		}
	}

	private class RetryCrystal : AbstractRetryStrategy
	{
		public RetryCrystal(int gachaIndex) : base(gachaIndex) { }

		public override PaymentType Type
		{
			get { return PaymentType.Crystal; }
		}
		public override bool IsDisplayGachaButton
		{
			get {
				//無料ガチャの場合は表示しない
				if (GachaOriginalPrice == 0)
				{
					return false;
				}

				if (!masterDataManager.Instance.gachaData.gachaLists[this.GachaIndex].IsSetting(GachaList.GachaSettings.IS_TEN_GACHA))
				{
					return false;
				}

				return true; 
			}
		}
		protected override int HavingCost
		{
			get { return masterDataManager.Instance.userDataInfo.StarPiece; }
		}

		public override string GachaButtonSpriteName
		{
			get { return "btn_round_blue"; }
		}

		protected override void OpenShop(Action callback)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL"));
			param.Add("Message", UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP"));
			param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", param, (x) =>
			{
				if (x.ContainsKey("Response") && (string)x["Response"] == "success")
				{
					//不足クリスタルの場合は必要なクリスタルを出す
					var requireCrystal = GachaCost;
					// The shop receives GachaCost as the required crystal amount and is given
					// callback for both of its callbacks.
					ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, callback, callback, null, false, false, ShopManager.FromWhrere.NONE, requireCrystal);
				}
				else
				{
					callback();
				}
			});
		}
	}

	/// <summary>
	/// Free gachas have no retry; the index is not used, and everything comes from RetryNone.
	/// </summary>
	private class RetryFree : RetryNone
	{
		public RetryFree(int gachaIndex) { }
	}

	private class RetryTicket : AbstractRetryStrategy
	{
		public RetryTicket(int gachaIndex) : base(gachaIndex) { }

		public override PaymentType Type
		{
			get { return PaymentType.Item; }
		}
		public override bool IsDisplayGachaButton
		{
			get {
				//参加券の場合は表示しない
				if (TargetGachaList.PriceType == 62)
				{
					return false;
				}
				// Unlike mana and crystal, the ticket button also needs enough tickets for at
				// least GachaRollMin rolls.
				if (!masterDataManager.Instance.gachaData.gachaLists[this.GachaIndex].IsSetting(GachaList.GachaSettings.IS_TEN_GACHA))
				{
					return false;
				}

				return CanGachaRetry;
			}
		}
		protected override int HavingCost
		{
			// The balance is the number of the gacha's price item the player holds.
			get { return masterDataManager.Instance.userDataInfo.GetItemCount(TargetGachaList.PriceType); }
		}

		public override string GachaButtonSpriteName
		{
			get { return "Button_bg"; }
		}
	}

	/// <summary>
	/// Fallback with no retry: the button is hidden and Execute calls back at once, which unlocks
	/// OnPressGacha; Type Item only selects which lists the UIParam properties read.
	/// </summary>
	private class RetryNone : IRetryStrategy
	{
		public bool IsDisplayGachaButton
		{
			get { return false; }
		}
		public PaymentType Type
		{
			get { return PaymentType.Item; }
		}
		public string GachaButtonSpriteName
		{
			get { return string.Empty; }
		}
		public string GachaCount
		{
			get { return string.Empty; }
		}
		public string GachaCostLabel
		{
			get { return string.Empty; }
		}

		public void Execute(Action callback, Action errorCallback)
		{
			callback();
		}
	}
	#endregion

	public enum BallType
	{
		BallTop,
		BallBottom
	}

	/// <summary>
	/// The order matters: values index the button, word, cost and balloon lists, and
	/// SetUpGachaButton treats index 2 as Item.
	/// </summary>
	private enum PaymentType
	{
		Mana,
		Crystal,
		Item,
	}

	/// <summary>
	/// With the Conditional attribute, calls to this method compile away unless the
	/// DEBUG_GACHA_RESULT_LIST symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_GACHA_RESULT_LIST")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=lime>[GACHARLIST]" + message + "</color>");
	}

	/// <summary>
	/// Update drives this machine: CheckSoulOverItemAndBonusItem leads to ShowSoulOverItem,
	/// ShowBonusItem or NotAnim, the item flows end in ShowBonusListPopUp, and None means idle.
	/// </summary>
	public enum ItemAnimationState
	{
		None = 0,
		CheckSoulOverItemAndBonusItem,
		ShowSoulOverItem,
		ShowBonusItem,
		ShowBonusListPopUp,
		NotAnim,
	}
}
