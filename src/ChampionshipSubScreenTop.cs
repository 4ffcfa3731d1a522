/*
 * Drives the championship top sub-screen by showing one of three panels: a default panel for the
 * current round, a result panel with a two-slot ranking, or an empty "nothing" panel.
 * CurrentStatus picks the panel from the inherited schedule, top and match data. Setup runs on
 * initialize, before enter, and from Update whenever the screen publishes a DisplayInfo with a new
 * CreateTime. The reward widget is built separately by SetupItemGet, after enter and after such a
 * refresh. The tap handlers share m_Screen.IsButtonPressed: they set it before opening a modal and
 * clear it in the modal's close callback, so overlapping modals are blocked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChampionshipSubScreenTop : ChampionshipSubScreenBase {
	/// <summary>
	/// Indexes into the parallel per-slot arrays such as RankUserNameLabel and MonsterIcons, so
	/// each of those arrays needs at least two elements.
	/// </summary>
	private enum ResultRankSlot {
		TOP		= 0,
		SECOND	= 1,
	};

	/// <summary>
	/// The panel to show; CurrentStatus computes it and each Setup*Top method shows or hides its
	/// own parent from it.
	/// </summary>
	private enum Status {
		DEFAULT,
		RESULT,
		NOTHING,
	}

	/// <summary>
	/// The decoration, record-texture, win-display and button lists below are indexed by
	/// (int)TodaySchedule.RoundType.
	/// </summary>
	[SerializeField, Header ("For Default")]
	private GameObject DefaultParent = null;
	[SerializeField]
	private List<GameObject> DefaultDecorationListRookie = null;
	[SerializeField]
	private List<GameObject> DefaultDecorationListVeteran = null;
	[SerializeField]
	private UILabel DefaultTitleLabel = null;
	[SerializeField]
	private UITexture DefaultRecordTexture = null;
	[SerializeField]
	private UILabel DefaultTargetLabel = null;
	[SerializeField]
	private UILabel DefaultTargetLabelShadow = null;
	[SerializeField]
	private UILabel TimeLabel = null;
	[SerializeField]
	private GameObject DefaultItemGetContainer = null;
	[SerializeField]
	private GameObject ImpossibleParent = null;
	[SerializeField]
	private GameObject ImpossibleDescription = null;
	[SerializeField]
	private GameObject ImpossibleSubDescription = null;
	/// <summary>
	/// WinDisplayLabelList may be shorter than WinDisplayParentList; SetupWinDisplay skips labels
	/// past its end.
	/// </summary>
	[SerializeField]
	private List<GameObject> WinDisplayParentList = null;
	[SerializeField]
	private List<GameObject> WinDisplayLabelList = null;
	[SerializeField]
	private List<GameObject> CurrentRankingButtonList = null;

	[SerializeField, Header ("For Result")]
	private GameObject ResultParent = null;
	[SerializeField]
	private List<GameObject> ResultDecorationListRookie = null;
	[SerializeField]
	private List<GameObject> ResultDecorationListVeteran = null;
	/// <summary>
	/// Arrays from here to DiamondBackgroundSprite are read per slot by SetWaitingRankingViewList.
	/// </summary>
	[SerializeField]
	private UISprite[] RankRankingSprite = null;
	[SerializeField]
	private UILabel[] RankRankingLabel = null;
	[SerializeField]
	private UILabel[] RankScoreLabel = null;
	[SerializeField]
	private UILabel[] RankUserNameLabel = null;
	[SerializeField]
	private UISprite[] PlayerNamePlate = null;
	[SerializeField]
	private UISprite[] PlayerTitleMain = null;
	[SerializeField]
	private UITexture[] PlayerTitleTexture = null;
	[SerializeField]
	private UITexture[] PlayerEventTitleTexture = null;
	[SerializeField]
	private UITexture[] PlayerFreeTitleTexture = null;
	[SerializeField]
	private UILabel[] PlayerTitleLabel = null;
	[SerializeField]
	private UITexture[] MonsterIcons = null;
	[SerializeField]
	private UISprite[] MonsterBorders = null;
	[SerializeField]
	private UISprite[] MonsterAwakens = null;
	[SerializeField]
	private UISprite[] DiamondBackgroundSprite = null;
	[SerializeField]
	private UIButton[] RankBackgroundSprite = null;
	[SerializeField]
	private UILabel TopRankTitle = null;
	[SerializeField]
	private UILabel SecondRankTitle = null;
	[SerializeField]
	private UILabel ResultNoOtherTitle = null;
	[SerializeField]
	private GameObject SecondRankObj = null;

	[SerializeField, Header ("For Nothing")]
	private GameObject NothingParent = null;

	[SerializeField, Header ("For League Level Type")]
	private GameObject m_LeagueTitle = null;


	/// <summary>
	/// Every read hides each entry of the other league's list before returning the current league's
	/// list. Any league type other than ROOKIE or VETERAN returns null, which makes
	/// SetupDefaultDecoration do nothing.
	/// </summary>
	private List<GameObject>	DefaultDecorationList { get {
		switch (masterDataManager.Instance.userDataInfo.LeagueLevelType) {
		case PvPInfomation.LeagueLevelType.ROOKIE:
			for (int i = 0; i < DefaultDecorationListVeteran.Count; i++) {
				UIUtil.SetActive (DefaultDecorationListVeteran [i], false);
			}
			return DefaultDecorationListRookie;
		case PvPInfomation.LeagueLevelType.VETERAN:
			for (int i= 0; i < DefaultDecorationListRookie.Count; i++) {
				UIUtil.SetActive (DefaultDecorationListRookie [i], false);
			}
			return DefaultDecorationListVeteran;
		}

		return null;
	}}
	/// <summary>
	/// Same rule as DefaultDecorationList, applied to the result panel's decorations.
	/// </summary>
	private List<GameObject>	ResultDecorationList { get {
		switch (masterDataManager.Instance.userDataInfo.LeagueLevelType) {
			case PvPInfomation.LeagueLevelType.ROOKIE:
				for (int i = 0; i < ResultDecorationListVeteran.Count; i++) {
					UIUtil.SetActive (ResultDecorationListVeteran [i], false);
				}
				return ResultDecorationListRookie;
			case PvPInfomation.LeagueLevelType.VETERAN:
				for (int i= 0; i < ResultDecorationListRookie.Count; i++) {
					UIUtil.SetActive (ResultDecorationListRookie [i], false);
				}
				return ResultDecorationListVeteran;
	}
		return null;
}}
	/// <summary>
	/// Local snapshot of m_Screen.DisplayInfo; Update compares its CreateTime with the screen's
	/// copy to detect new data.
	/// </summary>
	private ScreenChampionship.ChampionshipDisplayInfo		DisplayInfo = null;
	/// <summary>
	/// Round type and victory flag of the banner that was last loaded. Null means no banner has
	/// been loaded yet. SetupDefaultTexture skips reloading while both still match.
	/// </summary>
	private PvPInfomation.RoundType?	BgRoundType = null;
	private bool						BgIsVictory = false;

	//===========================================================================

	public override ScreenChampionship.SubScreen	SubScreen { get { return ScreenChampionship.SubScreen.TOP; } }

	/// <summary>
	/// Checks run in order and the first match wins. A qualifying day, an open schedule, or a ready
	/// block with no pending before-match info all give DEFAULT, even when a result exists.
	/// Example: not qualifying, closed, BeforeMatchInfo set, RecentData.RoundId 5 gives RESULT.
	/// With no result and no next match today, the status is NOTHING.
	/// </summary>
	private Status					CurrentStatus { get {
			if (TodaySchedule != null && TodaySchedule.IsQualifying)
			{
				return Status.DEFAULT;
			}
			else if (IsOpen == true)
			{
				return Status.DEFAULT;
			}
			else if (ScheduleInfo != null
			&& 	ScheduleInfo.BeforeMatchInfo == null
			&&	IsBlockReady == true) {
				return Status.DEFAULT;
			}
			else if (HasResult == true) {
				return Status.RESULT;
			}
			else if (ScheduleInfo != null
			&& 	ScheduleInfo.HasTodayNextMatchInfo == true) {
				return Status.DEFAULT;
			}

			return Status.NOTHING;
	}}
	private bool					IsOpen { get {
		if (ScheduleInfo == null) { return false; }
		return ScheduleInfo.IsOpen;
	}}
	/// <summary>
	/// Any missing data, a NONE round, or pending before-match info gives false; otherwise the
	/// answer comes from TopInfo.
	/// </summary>
	private bool					IsBlockReady { get {
		if (TodaySchedule == null) { return false; }
		if (TodaySchedule.RoundType == PvPInfomation.RoundType.NONE) { return false; }
		if (ScheduleInfo == null) { return false; }
		if (ScheduleInfo.BeforeMatchInfo != null) { return false; }
		if (TopInfo == null) { return false; }

		return TopInfo.IsBlockReady;
	}}
	private bool					HasResult { get {
		if (TopInfo == null) { return false; }

		// A RoundId of zero or less counts as no result, so RESULT needs RecentData with a
		// positive round id.
		return (TopInfo.RecentData != null && TopInfo.RecentData.RoundId > 0);
	}}
	/// <summary>
	/// Victory means a positive TopCount for qualifying or semifinal; the final and any other round
	/// are never a victory. TodaySchedule is read without a null check, so callers check it first.
	/// </summary>
	private bool					IsVictory { get {
		if (TopInfo == null) { return false; }

		switch (TodaySchedule.RoundType) {
		case PvPInfomation.RoundType.QUALIFYING:
			return (TopInfo.UserInfo.Qualifying.TopCount > 0);
		case PvPInfomation.RoundType.SEMIFINALS:
			return (TopInfo.UserInfo.Semifinal.TopCount > 0);
		case PvPInfomation.RoundType.FINAL:
			break;
		}

		return false;
	}}
	/// <summary>
	/// A non-empty MessageTitle means the "impossible" message replaces the target labels on the
	/// default panel.
	/// </summary>
	private bool					HasImpossibleDescription { get {
		if (MatchStatus == null) { return false; }

		return (0 < MatchStatus.MessageTitle.Length);
	}}

	//--------------------------------------------------------------------------

	protected override void InitializeSubScreen (Dictionary<string, object> param) {
		// The snapshot is taken before Setup, so Update only rebuilds when a newer DisplayInfo
		// arrives. The reward widget is left for AfterEnter.
		DisplayInfo = m_Screen.DisplayInfo;
		
		Setup ();

		InitializeFinish ();
	}

	void Update () {
		// Polls each frame; each guard returns early, so nothing rebuilds while inactive or
		// without data.
		if (gameObject.activeSelf == false) { return; }
		if (DisplayInfo == null) { return; }
		if (m_Screen == null) { return; }
		if (m_Screen.DisplayInfo == null) { return; }
		if (m_Screen.DisplayInfo.CreateTime == DisplayInfo.CreateTime) { return; }

		DisplayInfo = m_Screen.DisplayInfo;

		Setup ();
		// Called without isForce, so an existing reward widget in the container is kept rather
		// than rebuilt.
		SetupItemGet ();
	}

	
	//=========================================================================== 

	private void Setup () {
		// Each of the three calls deactivates its parent when the status does not match, so only
		// the panel for the current status stays active.
		SetupDefaultTop ();
		SetupResultTop ();
		SetupNothingTop ();
	}

	private void SetupDefaultTop () {
		if (CurrentStatus != Status.DEFAULT) {
			UIUtil.SetActive (DefaultParent, false);
			return;
		}
		
		UIUtil.SetActive (DefaultParent, true);

		// The order matters only in that SetupDefaultLabel and SetupImpossible both read
		// HasImpossibleDescription, and they must agree on which of the target labels and the
		// message is shown.
		SetupDefaultDecoration ();
		SetupDefaultLabel ();
		SetupDefaultTexture ();
		SetupImpossible ();
		SetupWinDisplay ();
		SetupCurrentRankingButton ();
	}

	private void SetupDefaultDecoration () {
		if (DefaultDecorationList == null) { return; }
		if (TodaySchedule == null) { return; }

		// Only the entry whose index equals the round type's integer value is activated. For
		// example, a round type with value 1 shows entry 1 and hides the rest. Null entries are
		// skipped.
		for (int i = 0; i < DefaultDecorationList.Count; i++) {
			if (DefaultDecorationList[ i ] == null) { continue; }

			DefaultDecorationList[ i ].SetActive (i == (int)TodaySchedule.RoundType);
		}
	}

	private void SetupDefaultLabel () {
		if (ScheduleInfo == null) { return; }
		if (TodaySchedule == null) { return; }

		if (TopInfo == null) { return; }

		UIUtil.SetText (DefaultTitleLabel, TopInfo.LeagueText);

		// The target text is still written while hidden, so it is current if the message later
		// clears.
		UIUtil.SetActive (DefaultTargetLabel,	HasImpossibleDescription == false);
		UIUtil.SetText (DefaultTargetLabel, TopInfo.LeagueTarget);
		UIUtil.SetActive (DefaultTargetLabelShadow,	HasImpossibleDescription == false);
		UIUtil.SetText (DefaultTargetLabelShadow, TopInfo.LeagueTarget);

		UIUtil.SetText (TimeLabel, TopInfo.TimeText);
	}

	private void SetupDefaultTexture () {
		if (DefaultRecordTexture == null) { return; }
		if (TodaySchedule == null) { return; }
		// Avoids reloading the same banner on every refresh while the round and the victory state
		// are unchanged.
		if (BgRoundType != null && BgRoundType == TodaySchedule.RoundType && BgIsVictory == IsVictory) { return; }

		bool	withCollabo = false;
		string	collaboTextureName;

		// A collaboration banner takes priority. A null or empty name from TopBannerName falls
		// back to the standard banner, picked by round, league and victory.
		if (CollaboInfo != null) {
			collaboTextureName = CollaboInfo.TopBannerName (TodaySchedule.RoundType, IsVictory);
			if (!string.IsNullOrEmpty (collaboTextureName)) {
				withCollabo = true;
				AssetManager.PvP.SetTexture(DefaultRecordTexture, collaboTextureName);
			}
		}

		if (!withCollabo) {
			PvPInfomation.RoundType roundType = TodaySchedule.RoundType;
			PvPInfomation.LeagueLevelType leagueLevelType = masterDataManager.Instance.userDataInfo.LeagueLevelType;
			AssetManager.PvP.SetTexture (DefaultRecordTexture, ChampionshipUtil.GetTopBannerName (roundType, leagueLevelType, IsVictory));
		}

		// Recorded only after a texture has been set, so the cache check above matches what is on
		// screen.
		BgRoundType = TodaySchedule.RoundType;
		BgIsVictory = IsVictory;
	}

	private void SetupImpossible () {
		if (MatchStatus == null) { return; }

		// The parent's visibility follows the message, and the texts are written only when the
		// message exists; otherwise the old text stays on the hidden object.
		UIUtil.SetActive (ImpossibleParent, HasImpossibleDescription);
		if (HasImpossibleDescription) {
			UIUtil.SetText (ImpossibleDescription, MatchStatus.MessageTitle);
			UIUtil.SetText (ImpossibleSubDescription, MatchStatus.MessageText);
		}
	}

	private void SetupWinDisplay () {
		if (TopInfo == null) { return; }
		if (TodaySchedule == null) { return; }
		
		for (int i = 0; i < WinDisplayParentList.Count; i++) {
			// UIUtil.SetActive's return value gates the body, which then fills a label only for
			// the entry matching today's round.
			if (UIUtil.SetActive (WinDisplayParentList[ i ], i == (int)TodaySchedule.RoundType)) {
				if (i != (int)TodaySchedule.RoundType) { continue; }
				if (WinDisplayLabelList.Count <= i) { continue; }

				int	count = 0;

				// Qualifying shows the week's top count; the semifinal and final both read the
				// month's semifinal win count. Any other round shows 0.
				switch (TodaySchedule.RoundType) {
				case PvPInfomation.RoundType.QUALIFYING:
					count = TopInfo.WeekData.QualifyingTopCount;
					break;
				case PvPInfomation.RoundType.SEMIFINALS:
					count = TopInfo.MonthData.SemifinalWinCount;
					break;
				case PvPInfomation.RoundType.FINAL:
					count = TopInfo.MonthData.SemifinalWinCount;
					break;
				default:
					break;
				}

				UIUtil.SetText (WinDisplayLabelList [ i ], count.ToString ());
			}
		}
	}

	private void SetupCurrentRankingButton () {
		if (DisplayInfo == null) { return; }

		// The buttons are disabled when MatchStatus is missing, or when DisplayInfo.MatchStatus
		// has an empty group id or "0". These are the same conditions under which
		// OnTapCurrentRanking does nothing.
		bool	disable = (MatchStatus == null);

		if (disable == false) {
			disable =
			(
				string.IsNullOrEmpty (DisplayInfo.MatchStatus.GroupId) ||
				DisplayInfo.MatchStatus.GroupId == "0"
			);
		}

		foreach (GameObject obj in CurrentRankingButtonList) {
			if (obj == null) { continue; }
			UIUtil.SetDisableButtonWithLabel (obj, disable, false, 0.6f);
		}
	}
	
	private void SetupResultTop () {
		if (CurrentStatus != Status.RESULT) {
			UIUtil.SetActive (ResultParent, false);
			return;
		}
		
		UIUtil.SetActive (ResultParent, true);

		SetupResultDecoration ();
		// Safe to read TopInfo.RecentData inside because RESULT status requires HasResult.
		SetWaitingRankingView ();
	}
	
	private void SetupResultDecoration () {
		if (ResultDecorationList == null) { return; }
		if (TodaySchedule == null) { return; }

		for (int i = 0; i < ResultDecorationList.Count; i++) {
			if (ResultDecorationList[ i ] == null) { continue; }

			ResultDecorationList[ i ].SetActive (i == (int)TodaySchedule.RoundType);
		}

		string labelSpriteName;
		string graySpriteName;
		// ROOKIE uses its own sprite names; VETERAN and any other league share the same ones.
		switch (masterDataManager.Instance.userDataInfo.LeagueLevelType) {
		case PvPInfomation.LeagueLevelType.ROOKIE:
			labelSpriteName = "Button_Square_Ranking05";
			graySpriteName = "PVP_Middle_Decoration_002_Gray";
			break;
		case PvPInfomation.LeagueLevelType.VETERAN:
			labelSpriteName = "Button_Square_Ranking03";
			graySpriteName = "PVP_Middle_Decoration_002";
			break;
		default:
			labelSpriteName = "Button_Square_Ranking03";
			graySpriteName = "PVP_Middle_Decoration_002";
			break;
		}
		// m_LeagueTitle needs a UISprite and child objects named "Left" and "Right", each with a
		// UISprite; FindChild returns null otherwise and the call chain fails.
		m_LeagueTitle.GetComponent<UISprite> ().spriteName = labelSpriteName;
		m_LeagueTitle.transform.FindChild ("Left").GetComponent<UISprite> ().spriteName = graySpriteName;
		m_LeagueTitle.transform.FindChild ("Right").GetComponent<UISprite> ().spriteName = graySpriteName;
	}
	
	private void SetupNothingTop () {
		if (CurrentStatus != Status.NOTHING) {
			UIUtil.SetActive (NothingParent, false);
			return;
		}
		
		UIUtil.SetActive (NothingParent, true);
	}
	
	/// <summary>
	/// Builds the reward widget only while the default panel and this object are active and the
	/// container can be activated.
	/// </summary>
	private void SetupItemGet (bool isForce = false) {
		GameObject	baseParent = DefaultParent;
		GameObject	parent = DefaultItemGetContainer;

		if (CurrentStatus != Status.DEFAULT) {return; }
		if (gameObject.activeSelf == false) {return; }
		if (baseParent == null) {return; }
		if (baseParent.activeSelf == false) {return; }
		if (UIUtil.SetActive (parent, true) == false) {return; }

		// Any existing child ends the method when isForce is false, so the earlier widget stays.
		// With isForce true, every child is destroyed and a new widget is loaded below.
		foreach (Transform childTransform in parent.transform)
		{
			if (isForce == false) {return; }
			GameObject.Destroy(childTransform.gameObject);
		}

		// Parameters for the common WidgetItemGet widget; CurrentRound comes from the owning
		// screen, not from TodaySchedule.
		Dictionary<string, object> argPram = new Dictionary<string, object> ();
		argPram.Add ("stageType", WorldStageMasterData.STAGE_TYPE.CHAMPIONSHIP);
		argPram.Add ("roundType", m_Screen.CurrentRound);
		argPram.Add ("DropLabelActive", false);
		argPram.Add ("IsDispNum", true);
		var widget = (WidgetItemGet)UIManager.LoadCommonWidget("WidgetItemGet", argPram, parent.transform);

		widget.LoadDropDataForChampionship();
	}


	/// <summary>
	/// Fills the two result slots. A first-place player goes in TOP, and the other user, if any,
	/// goes in SECOND under a "2" rank title; otherwise the "no other" title is shown. Any other
	/// rank puts the player in SECOND under the player-name title, and the other user, if any, goes
	/// in TOP. Example: ranking 4 puts the player in SECOND with a formatted rank label.
	/// </summary>
	private void SetWaitingRankingView(){
		// 予選ラベルの文言を変更
		TopRankTitle.text = TopInfo.RecentData.RoundTitle;

		int					ranking = TopInfo.RecentData.Ranking;
		int					point = TopInfo.RecentData.WinPoint;
		string				nickname = masterDataManager.Instance.userDataInfo.Name;
		int					frameId = masterDataManager.Instance.userDataInfo.FrameId;
		int					titleId = masterDataManager.Instance.userDataInfo.TitleId;
		int					monsterIconId = masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId;
		int					skinId = masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterSkinId;
		bool				isMonsterAwake = masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterAwakend;
		ChampionshipTopInfo.ChampionshipResultOtherUserInfo	otherUserInfo = TopInfo.ResultOtherUserInfo;

		// プレイヤー(or他プレイヤー)情報表示
		if (ranking == 1) {
			// Formats the RANKING_UNIT localized string with 2 for the second slot's title.
			SecondRankTitle.text = UIUtil.Format (UIManager.LocalizeKey("RANKING_UNIT"), 2 );
			
			// １位用表示
			SetWaitingRankingViewList((int)ResultRankSlot.TOP, point, ranking, nickname, frameId, titleId, monsterIconId, isMonsterAwake, skinId);

			// ２位ラベルのみ表示
			if (otherUserInfo != null) {
				if (ResultNoOtherTitle != null) {
					ResultNoOtherTitle.gameObject.SetActive (false);
				}
				if (SecondRankObj != null) {
					SecondRankObj.SetActive (true);
				}
			// ２位表示
				SetWaitingRankingViewList((int)ResultRankSlot.SECOND, otherUserInfo.Score, otherUserInfo.Rank, otherUserInfo.NickName, otherUserInfo.FrameId, otherUserInfo.TitleId,otherUserInfo.monster.MonsterID,otherUserInfo.monster.Unlock,otherUserInfo.monster.SkinID);
			} else {
				if (SecondRankObj != null) {
					SecondRankObj.SetActive (false);
				}
				if (ResultNoOtherTitle != null) {
					ResultNoOtherTitle.gameObject.SetActive (true);
				}
			}
		} else {
			if (ResultNoOtherTitle != null) {
				ResultNoOtherTitle.gameObject.SetActive (false);
			}
			if (SecondRankObj != null) {
				SecondRankObj.SetActive (true);
			}
			SecondRankTitle.text = UIManager.LocalizeKey("MULTI_PLAYER_NAME");
			
			// ２位用表示
			SetWaitingRankingViewList((int)ResultRankSlot.SECOND, point, ranking, nickname, frameId, titleId, monsterIconId, isMonsterAwake, skinId);
			
			if (otherUserInfo != null) {
				// １位表示
				SetWaitingRankingViewList((int)ResultRankSlot.TOP, otherUserInfo.Score, otherUserInfo.Rank, otherUserInfo.NickName, otherUserInfo.FrameId, otherUserInfo.TitleId,otherUserInfo.monster.MonsterID,otherUserInfo.monster.Unlock,otherUserInfo.monster.SkinID);
			}
		}
	}
	/// <summary>
	/// Every widget is written only when its slot entry is non-null. The title is set only if all
	/// five title components exist, and the rank visuals are touched only for the SECOND slot,
	/// since TOP has a fixed look.
	/// </summary>
	private void SetWaitingRankingViewList(int _slot, int _score, int _rank, string _nickname, int frameId, int titleId, int monsterIconId, bool isMonsterAwake, int skinId) {
		// プレイヤー名
		if (RankUserNameLabel[_slot] != null) {
			RankUserNameLabel[_slot].text = _nickname;
		}

		// 名前プレート
		if (PlayerNamePlate[_slot] != null) {
			PlayerNamePlate[_slot].spriteName = UserFrame.GetNameFrameSprite(frameId);
		}

		// ポイント数
		if (RankScoreLabel[_slot] != null) {
			RankScoreLabel[_slot].text = _score.ToString();
		}

		
		// 称号
		if (PlayerTitleLabel[_slot] != null && PlayerTitleMain[_slot] != null && PlayerTitleTexture[_slot] != null && PlayerEventTitleTexture[_slot] != null && PlayerFreeTitleTexture[_slot] != null) {
			var eventTitle = PlayerEventTitleTexture[_slot];
			UserTitle.SetupTitle(PlayerTitleLabel[_slot], PlayerTitleMain[_slot], PlayerTitleTexture[_slot], titleId, false, eventTitle, PlayerFreeTitleTexture[_slot]);
		}
		
		// モンスターアイコン
		
		
		int elementId = 0;
		// elementId stays 0 unless the monster is awake and its master data is found. The border
		// then takes the monster's attribute.
		monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(monsterIconId);
		if(isMonsterAwake && monsterData != null){
			elementId = monsterData.Attribute;
		}
		
		if(MonsterBorders[_slot] != null && MonsterAwakens[_slot] != null && MonsterIcons[_slot] != null){
			MonsterManager.SetMonsterBorderTexture(elementId, MonsterBorders[_slot], MonsterAwakens[_slot], false);
			MonsterManager.SetMonsterIconTexture(monsterIconId, MonsterIcons[_slot], skinId);
		}
		// 順位
		if (_slot == (int)ResultRankSlot.SECOND) {
			// One, Two, Three: Ex. 1位, 2位, 3位
			if (_rank <= 3) {
				RankRankingSprite[_slot].gameObject.SetActive (true);
				DiamondBackgroundSprite[_slot].gameObject.SetActive (true);
				RankRankingSprite[_slot].spriteName = "Ranking_Icon_0" + _rank;
				RankBackgroundSprite[_slot].normalSprite = "Button_Square_Ranking0" + _rank;
				RankRankingLabel[_slot].text = string.Empty;
			} else {
				RankRankingSprite[_slot].gameObject.SetActive (false);
				DiamondBackgroundSprite[_slot].gameObject.SetActive (false);
				RankRankingLabel[_slot].gameObject.SetActive (true);
				RankBackgroundSprite[_slot].normalSprite = "Button_Square_Ranking04";
				RankRankingLabel[_slot].text = UIUtil.Format (UIManager.LocalizeKey("RANKING_UNIT"), _rank);
			}
		} 
	}


	/// <summary> 「リーグ戦ランキングボタンタップ」 </summary>
	public void OnTapCurrentRanking () {

		// Same group id checks as SetupCurrentRankingButton, so a disabled button's tap also does
		// nothing.
		if (MatchStatus == null) { return; }
		if (DisplayInfo == null) { return; }
		if (DisplayInfo.MatchStatus == null) { return; }
		if (string.IsNullOrEmpty (DisplayInfo.MatchStatus.GroupId)) { return; }
		if (DisplayInfo.MatchStatus.GroupId == "0") { return; }
		if (m_Screen.IsButtonPressed) { return; }

		// Set before the modal opens and cleared only in its close callback, which blocks the
		// other tap handlers meanwhile.
		m_Screen.IsButtonPressed	= true;

		// 対戦ランキング表示
		Dictionary< string, object > argPram = new Dictionary< string, object >();
		{
			argPram.Add( "GroupId", DisplayInfo.MatchStatus.GroupId );
			argPram.Add( "SetReloadButton", true );
		}
		UIManager.ShowModal( "ModalChampionshipRanking", argPram, ( Dictionary< string, object > cb ) => {

			m_Screen.IsButtonPressed = false;
		}, false );
	}

	/// <summary> 「ランキングボタンタップ」 </summary>
	public void OnTapRanking () {
		// Opens the ranking for the group of the most recent result, not the current match.
		if (TopInfo == null) { return; }
		if (TopInfo.RecentData == null) { return; }
		if (m_Screen.IsButtonPressed) { return; }

		m_Screen.IsButtonPressed	= true;

		string groupId = TopInfo.RecentData.GroupId;
		if (string.IsNullOrEmpty (groupId) || groupId == "0") {
			// The flag was already set above, so it must be cleared here or every later tap would
			// be ignored.
			m_Screen.IsButtonPressed = false;
			return;
		}
		
		// 対戦ランキング表示
		Dictionary< string, object > argPram = new Dictionary< string, object >();
		{
			argPram.Add( "GroupId", groupId );
			argPram.Add( "SetReloadButton", true );
		}
		UIManager.ShowModal( "ModalChampionshipRanking", argPram, ( Dictionary< string, object > cb ) => {
			
			m_Screen.IsButtonPressed = false;
		}, false );
	}

	/// <summary>
	/// Mirrors SetWaitingRankingView's layout: the TOP slot holds the player at rank 1 and the
	/// other user otherwise. A user id of 0, including a missing other user, opens nothing.
	/// </summary>
	public void OnTapWaitingRankingRecordTop () {
		int ranking = TopInfo.RecentData.Ranking;
		int userId = 0;
		if (ranking == 1) {
			userId = masterDataManager.Instance.userDataInfo.UserId;
		} else {
			ChampionshipTopInfo.ChampionshipResultOtherUserInfo otherUserInfo = TopInfo.ResultOtherUserInfo;
			if (otherUserInfo != null) {
				userId = otherUserInfo.UserId;
			}
		}

		if (userId > 0) {
			_popUesrProfile (userId);
		}
	}

	/// <summary>
	/// The inverse mapping for the SECOND slot: it holds the other user when the player ranks 1,
	/// and the player otherwise.
	/// </summary>
	public void OnTapWaitingRankingRecord2nd () {
		int ranking = TopInfo.RecentData.Ranking;
		int userId = 0;
		if (ranking == 1) {
			ChampionshipTopInfo.ChampionshipResultOtherUserInfo otherUserInfo = TopInfo.ResultOtherUserInfo;
			if (otherUserInfo != null) {
				userId = otherUserInfo.UserId;
			}
		} else {
			userId = masterDataManager.Instance.userDataInfo.UserId;
		}
		
		if (userId > 0) {
			_popUesrProfile (userId);
		}
	}

	/// <summary>
	/// Ignored while another modal holds IsButtonPressed; the profile modal's callback releases it.
	/// </summary>
	public void _popUesrProfile (int _userId) {
		if (m_Screen.IsButtonPressed) { return; }

		m_Screen.IsButtonPressed = true;
		
		// ユーザプロフィール表示
		Dictionary<string, object> argPram = new Dictionary<string, object> ();
		argPram.Add ("userId", _userId);
		
		UIManager.ShowModal( "PopupUserProfile", argPram, ( Dictionary< string, object > x ) =>
		{
			m_Screen.IsButtonPressed = false;
		}, false );
	}

	//=========================================================================== 

	protected override void BeforeEnter () {
		//!< バナー更新を走らせる
		DisplayInfo = m_Screen.DisplayInfo;
		// Takes a fresh snapshot first, so the next Update does not see this data as new and
		// rebuild again.
		Setup ();
	}

	/// <summary>
	/// Runs after the panels exist, since SetupItemGet requires DefaultParent to already be active.
	/// </summary>
	protected override void AfterEnter () {
		//!< 報酬表示生成を走らせる
		SetupItemGet ();
	}

	public override void EnterAnimationEnd () {
		base.EnterAnimationEnd ();
	}
	
	public override void LeaveAnimationEnd () {
		base.LeaveAnimationEnd ();
	}

}
