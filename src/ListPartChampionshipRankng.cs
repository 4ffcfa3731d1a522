/*
 * Draws one championship ranking row from one of three sources: rank data, overall ranking data or
 * seed user data. Initialize picks the first of these that is non-null. Before anything is built,
 * Initialize reads the league type, the cut flag, the transition flag and an optional parent
 * animation widget, then sets which league and out-of-range objects are visible. When a parent is
 * present, the row takes part in slide animations: each Play method can arm
 * m_checkAnimationPlaying, and Update reports the end of the clip back through StateAnimationEnd.
 * Tapping opens the user profile popup only when there is no parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartChampionshipRankng : UICommonWidget {
	[SerializeField] private UISprite TopRankIcon;
	[SerializeField] private UILabel NickNameLabel;
	[SerializeField] private UILabel RankLabel;
	[SerializeField] private UILabel ScoreLabel;
	[SerializeField] private GameObject SelfRibbon;
	[SerializeField] private UISprite TabBackground;
	[SerializeField] private List<UITexture> MonsterIcons;
	[SerializeField] private List<UISprite> MonsterBorders;
	[SerializeField] private List<UISprite> MonsterAwakens;
	[SerializeField] private UISprite ClassIcon;
	[SerializeField] private GameObject wrapObj;		// スライドアニメを行うグループオブジェクト

	[SerializeField] private UISprite PlayerNamePlate;
	[SerializeField] private UISprite PlayerTitleMain;
	[SerializeField] private UITexture PlayerEventTitleTexture;
	[SerializeField] private UITexture PlayerTitleTexture;
	[SerializeField] private UITexture PlayerFreeTitleTexture;
	[SerializeField] private UILabel PlayerTitleLabel;

	[SerializeField] private GameObject LeagueNumTextObj;
	[SerializeField] private GameObject LeagueLoseBgObj;
	[SerializeField] private UILabel LeagueLoseNum;
	[SerializeField] private UILabel LeagueTotalLabel;
	[SerializeField] private UILabel LeaguePtLabel;
	[SerializeField] private GameObject DiamondBgObj;

	/// <summary>
	/// Only one of these three sources is rendered per row, in the priority RD, then AllRD, then
	/// SeedData.
	/// </summary>
	private ChampionshipRankingData RD;
	private RankingData AllRD;
	private ChampionshipSeedUserRankingData SeedData;

	private WidgetChampionshipRankingAnimation m_parentWidget;		// スライドアニメーションを管理する親
	private bool neeSlideAnimation;									// スライドアニメーションが必要かどうか

	private bool m_checkAnimationPlaying;		// スライドアニメーションの終了を検知するフラグ
	/// <summary>
	/// Set only when there is no parent and neither ranking modal key is present. It changes the
	/// tab background choice and the rank label format.
	/// </summary>
	private bool m_isTransition;
	/// <summary>
	/// The default of -1 selects the league-screen layout in LeagueObjectChange; the values 1 and 2
	/// pick the win label in BuildRankingSeed.
	/// </summary>
	private int m_league_type;
	private bool m_CutFlag;

	/// <summary>
	/// Polls every frame while the flag is set. The flag is cleared before the parent is notified,
	/// so StateAnimationEnd fires once for each clip that was armed.
	/// </summary>
	private void Update()
	{
		if (m_checkAnimationPlaying) {
			if (m_animation.isPlaying) {
				return;
			}

			m_checkAnimationPlaying = false;

			if (m_parentWidget != null) {
				m_parentWidget.StateAnimationEnd();
			}
		}
	}

	/// <summary>
	/// Rows built from AllRD or SeedData also return false, because only RD is consulted.
	/// </summary>
	public bool IsSelf()
	{
		if (RD != null) {
			return RD.self;
		}

		return false;
	}

	/// <summary>
	/// Returns 0 when RD is null, the same value that SetupRank treats as out of range.
	/// </summary>
	public int GetRank()
	{
		if (RD != null) {
			return RD.rank;
		}

		return 0;
	}

	public void SetPositionDownstairs()
	{
		float thisHeight = GetComponent<UIWidget>().height;
		float thisPosY = transform.localPosition.y;

		// Moves the row down by its own height; for example y -120 with height 60 becomes -180.
		Util.SetLocalY(transform, thisPosY - thisHeight);
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_league_type = UIUtil.GetData<int>(data, "league_type",-1);
		// 送られ方がおかしい
		RD = data.ContainsKey( "RankData" )		? (ChampionshipRankingData)data["RankData"] : null;
		AllRD = data.ContainsKey( "OverallRankData" )		? (RankingData)data["OverallRankData"] : null;
		SeedData = UIUtil.GetData<ChampionshipSeedUserRankingData>(data, "SeedData", null);
		m_CutFlag = UIUtil.GetData<bool>(data, "CutFlag",false);	// true = 圏外表示

		// Without a parent, either a ranking modal key or "IsTransition" must be present.
		// Otherwise the method warns and returns before m_animation is fetched or anything is
		// drawn.
		if (data.ContainsKey("WidgetChampionshipRankingAnimation")) {
			m_parentWidget = data["WidgetChampionshipRankingAnimation"] as WidgetChampionshipRankingAnimation;
		}
		else {
			if (!(data.ContainsKey("ModalChampionshipRanking") ||
			    data.ContainsKey("ModalChampionshipRankingALL"))) {
				if (data.ContainsKey("IsTransition")) {
					m_isTransition = (bool)data["IsTransition"];
				} else {
					Debug.LogWarning("parent is null");
					return;
				}
			}
		}

		// Fetched here so the Play methods and Update can use it. Without an Animation component,
		// the Play methods do nothing and never arm the end check.
		m_animation = GetComponent<Animation>();

		// Runs before the build step so the lose-count and point labels are filled first;
		// BuildRankingSeed later overwrites LeaguePtLabel.
		LeagueObjectChange();

		if(RD != null){
			BuildRanking();
		}else if(AllRD != null){
			BuildRankingAll();
		}else if(SeedData != null){
			BuildRankingSeed();
		}
	}

	/// <summary>
	/// Refreshes only from "RankData"; a parent is required unless "ModalChampionshipRanking" is
	/// present.
	/// </summary>
	protected override void OnUpdateData( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		// 送られ方がおかしい
		RD = data.ContainsKey( "RankData" )		? (ChampionshipRankingData)data["RankData"] : null;

		if (data.ContainsKey("WidgetChampionshipRankingAnimation")) {
			m_parentWidget = data["WidgetChampionshipRankingAnimation"] as WidgetChampionshipRankingAnimation;
		}
		else {
			if (!data.ContainsKey("ModalChampionshipRanking")) {
				Debug.LogWarning("parent is null");
				return;
			}
		}

		m_animation = GetComponent<Animation>();

		BuildRanking();

		base.OnUpdateData( data, cb );
	}

	private void BuildRankingAll()
	{
		NickNameLabel.text = AllRD.nickName;

		PlayerNamePlate.spriteName = UserFrame.GetNameFrameSprite(AllRD.frameId);

		// 二つ名
		UserTitle.SetupTitle(PlayerTitleLabel,
		                     PlayerTitleMain,
		                     PlayerTitleTexture,
		                     AllRD.titleId,
		                     false,
		                     PlayerEventTitleTexture,
		                     PlayerFreeTitleTexture);

		if (ScoreLabel != null) {
			// The localized dispValue is a format string and falls back to "{0}". For example, a
			// score of 12345 shows as "12,345" under an en-US culture.
			string dispValue = UIManager.LocalizeKey(AllRD.dispValue, "{0}");
			ScoreLabel.text = string.Format(dispValue, string.Format("{0:n0}", AllRD.score));
		}

		SelfRibbon.SetActive(AllRD.self);

		if (DiamondBgObj != null) {
			// The diamond background shows for every rank of 3 or below, including 0.
			if (AllRD.rank > 3) {
				DiamondBgObj.SetActive(false);
			} else {
				DiamondBgObj.SetActive(true);
			}
		}

		// SetupRank below reassigns TabBackground for every rank except 0. So the sprite chosen
		// here stays visible only when the rank is 0; in transition mode a rank of 12 would give
		// "Button_Square_Ranking12".
		if (!m_isTransition) {
			if (AllRD.self) {
				TabBackground.spriteName = "Button_Square_Ranking05";
			} else {
				TabBackground.spriteName = "Button_Square_Ranking04";
			}
		} else {
			// モンスター編成画面からランキングへ遷移してきた時は、上位のみそのまま順位色に。4位以降は自分以外白で。
			if (AllRD.self && AllRD.rank > 3) {
				TabBackground.spriteName = "Button_Square_Ranking04";
			} else {
				TabBackground.spriteName = "Button_Square_Ranking" + AllRD.rank.ToString("D2");	// 順位色
			}
		}

		SetupRank(AllRD.rank, AllRD.self);

		if (AllRD.LeaderMonster != null) {
			for (int index = 0; index < MonsterIcons.Count; index++) {
				int attribute = 0;

				// The border uses the master attribute only when the leader monster is awakened
				// and its master data exists; otherwise attribute 0 is used.
				var baseMonsterData = masterDataManager.Instance.getMonsterMasterData(AllRD.LeaderMonster.MonsterId);
				if (AllRD.LeaderMonster.MonsterAwakend && baseMonsterData != null) {
					attribute = baseMonsterData.Attribute;
				}

				MonsterManager.SetMonsterBorderTexture(attribute, MonsterBorders[0], MonsterAwakens[0], AllRD.LeaderMonster.MonsterExUnlock);

				MonsterManager.SetMonsterIconTexture(AllRD.LeaderMonster, MonsterIcons[0]);
			}
		}

		// Overall rows never show a class icon.
		ClassIcon.gameObject.SetActive(false);
	}

	private void BuildRankingSeed()
	{
		LeaguePtLabel.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WIN_CREDIT"),SeedData.preWinCnt);
		
		NickNameLabel.text = SeedData.nickName;
		// League types other than 1 and 2 leave LeagueTotalLabel untouched.
		if(m_league_type == 1){
			LeagueTotalLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_MONSTERLEAGUE_WIN");
		}else if(m_league_type == 2){
			LeagueTotalLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_ATTRIBUTELEAGUE_WIN");
		}

		PlayerNamePlate.spriteName = UserFrame.GetNameFrameSprite(SeedData.frameId);

		// 二つ名
		UserTitle.SetupTitle(PlayerTitleLabel,
		                     PlayerTitleMain,
		                     PlayerTitleTexture,
		                     SeedData.titleId,
		                     false,
		                     PlayerEventTitleTexture,
		                     PlayerFreeTitleTexture);

		if (ScoreLabel != null) {
			ScoreLabel.text = SeedData.point.ToString("n0");
		}

		// Whether the row belongs to the player comes from comparing the seed user id with the
		// logged-in user id.
		bool isSelf = (SeedData.userId == masterDataManager.Instance.userDataInfo.UserId) ? true : false;
		SelfRibbon.SetActive(isSelf);

		if (DiamondBgObj != null) {
			if (SeedData.rank > 3) {
				DiamondBgObj.SetActive(false);
			} else {
				DiamondBgObj.SetActive(true);
			}
		}

		if (!m_isTransition) {
			if (isSelf) {
				TabBackground.spriteName = "Button_Square_Ranking05";
			} else {
				TabBackground.spriteName = "Button_Square_Ranking04";
			}
		} else {
			// モンスター編成画面からランキングへ遷移してきた時は、上位のみそのまま順位色に。4位以降は自分以外白で。
			if (isSelf && SeedData.rank > 3) {
				TabBackground.spriteName = "Button_Square_Ranking04";
			} else {
				string _rank =  RD != null ? RD.rank.ToString("D2") : "03";
				TabBackground.spriteName = "Button_Square_Ranking" + _rank;	// 順位色
			}
		}

		SetupRank(SeedData.rank, isSelf);

		// Monster ids of 0 or below draw no icon, and the icon keeps its previous texture.
		if (SeedData.monsterIcon != null && SeedData.monsterIcon.MonsterID > 0) {
			for (int index = 0; index < MonsterIcons.Count; index++) {
				int attribute = 0;
				
				var baseMonsterData = masterDataManager.Instance.getMonsterMasterData(SeedData.monsterIcon.MonsterID);
				if (SeedData.monsterIcon.Unlock && baseMonsterData != null) {
					attribute = baseMonsterData.Attribute;
				}
				MonsterManager.SetMonsterBorderTexture(attribute, MonsterBorders[0], MonsterAwakens[0], SeedData.monsterIcon.ExUnlock);

				MonsterManager.SetMonsterIconTexture(SeedData.monsterIcon, MonsterIcons[0]);
			}
		}

		ClassIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// The cut-flag block sets the score, lose count, tab and lose background in both of its
	/// branches. So the league-type check only decides LeagueNumTextObj in the end.
	/// </summary>
	private void LeagueObjectChange(){
		//リーグ戦画面
		if(m_league_type == -1){
			LeagueNumTextObj.SetActive(false);
			ScoreLabel.gameObject.SetActive(true);
			LeagueLoseNum.gameObject.SetActive(false);
			TabBackground.gameObject.SetActive(true);
			LeagueLoseBgObj.SetActive(false);
		}else{
			LeagueNumTextObj.SetActive(true);
		}

		if(m_CutFlag){
			ScoreLabel.gameObject.SetActive(false);
			LeagueLoseNum.gameObject.SetActive(true);
			TabBackground.gameObject.SetActive(false);
			LeagueLoseBgObj.SetActive(true);
		}else{
			ScoreLabel.gameObject.SetActive(true);
			LeagueLoseNum.gameObject.SetActive(false);
			TabBackground.gameObject.SetActive(true);
			LeagueLoseBgObj.SetActive(false);
		}

		// The score goes to the lose-count label as a plain integer without separators, and exval
		// goes to the point label.
		if(RD != null){
			LeagueLoseNum.text = RD.score.ToString();
			LeaguePtLabel.text = RD.exval.ToString();
		} else if(AllRD != null) {
			LeagueLoseNum.text = AllRD.score.ToString();
			LeaguePtLabel.text = AllRD.exval.ToString();
		}
	}

	private void BuildRanking()
	{
		NickNameLabel.text = RD.nickName;

		PlayerNamePlate.spriteName = UserFrame.GetNameFrameSprite(RD.frameId);

		// 二つ名
		UserTitle.SetupTitle(PlayerTitleLabel,
		                     PlayerTitleMain,
		                     PlayerTitleTexture,
		                     RD.titleId,
		                     false,
		                     PlayerEventTitleTexture,
		                     PlayerFreeTitleTexture);

		if (ScoreLabel != null) {
			string dispValue = UIManager.LocalizeKey(RD.dispValue, "{0}");
			ScoreLabel.text = string.Format(dispValue, string.Format("{0:n0}", RD.score));
		}

		SelfRibbon.SetActive(RD.self);

		if (DiamondBgObj != null) {
			if (RD.rank > 3) {
				DiamondBgObj.SetActive(false);
			} else {
				DiamondBgObj.SetActive(true);
			}
		}

		if (!m_isTransition) {
			if (RD.self) {
				TabBackground.spriteName = "Button_Square_Ranking05";
			} else {
				TabBackground.spriteName = "Button_Square_Ranking04";
			}
		} else {
			// モンスター編成画面からランキングへ遷移してきた時は、上位のみそのまま順位色に。4位以降は自分以外白で。
			if (RD.self && RD.rank > 3) {
				TabBackground.spriteName = "Button_Square_Ranking04";
			} else {
				TabBackground.spriteName = "Button_Square_Ranking" + RD.rank.ToString("D2");	// 順位色
			}
		}

		SetupRank(RD.rank, RD.self);

		// The border and icon use the same attribute rule as the overall build, keyed by Unlock
		// instead of awakening.
		if (RD.monster != null) {
			for (int index = 0; index < MonsterIcons.Count; index++) {
				int attribute = 0;

				var baseMonsterData = masterDataManager.Instance.getMonsterMasterData(RD.monster.MonsterID);
				if (RD.monster.Unlock && baseMonsterData != null) {
					attribute = baseMonsterData.Attribute;
				}

				MonsterManager.SetMonsterBorderTexture(attribute, MonsterBorders[0], MonsterAwakens[0], RD.monster.ExUnlock);

				MonsterManager.SetMonsterIconTexture(RD.monster, MonsterIcons[0]);
			}
		}

		// An arenaClassId of 0 hides the class icon; any other id is handed to PvPUserClassInfo.
		if (RD.arenaClassId != 0) {
			ClassIcon.gameObject.SetActive(true);
			PvPUserClassInfo.SetupClassIcon(ClassIcon, RD.arenaClassId);
		} else {
			ClassIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ranks 1 to 3 get "Ranking_Icon_01" to "03" and the matching tab sprite. Rank 0 shows the
	/// out-of-range text. Any other rank, negative ones included, shows a number: a plain number
	/// outside transition mode, or, in transition mode, the number with separators placed into the
	/// RANKING_UNIT text.
	/// </summary>
	public void SetupRank(int _rank, bool _isSelf = false)
	{
		if (_rank > 0 && _rank <= 3) {
			TopRankIcon.gameObject.SetActive(true);
			TopRankIcon.spriteName = "Ranking_Icon_0" + _rank;
			TabBackground.spriteName = "Button_Square_Ranking0" + _rank;
			RankLabel.gameObject.SetActive(false);
		} else if(_rank == 0)
		{
			RankLabel.gameObject.SetActive(true);
			TopRankIcon.gameObject.SetActive(false);
			string rankStrFrm = UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
			RankLabel.text = rankStrFrm;
		}else {
			if (_isSelf) {
				TabBackground.spriteName = "Button_Square_Ranking05";
			} else {
				TabBackground.spriteName = "Button_Square_Ranking04";
			}

			TopRankIcon.gameObject.SetActive(false);
			RankLabel.gameObject.SetActive(true);
			string rankStrFrm = UIManager.LocalizeKey("RANKING_UNIT");
			if (!m_isTransition) {
				RankLabel.text = _rank.ToString();
			} else {
				RankLabel.text = UIUtil.Format(rankStrFrm, UIUtil.Format("{0:n0}", _rank));
			}
		}
	}

	// 左スライドアウト
	public void PlayAnimationSlideOut(bool _needWait)
	{
		if (m_animation != null) {
			m_animation.Play("ChampionshipRankingListSlideOut");
			// Passing false clears any wait that is already armed, so Update will not report the
			// earlier clip.
			m_checkAnimationPlaying = _needWait;
		}
	}

	// 左スライドイン
	public void PlayAnimationSlideIn(bool _needWait)
	{
		if (m_animation != null) {
			m_animation.Play("ChampionshipRankingListSlideIn");
			m_checkAnimationPlaying = _needWait;
		}
	}

	// スライド用オブジェクトの位置セット 上下どちらか
	public void SetSlidePosition(bool _isUpper)
	{
		// Offsets wrapObj one row height above or below its rest position. This must be called
		// before SetSlidePositionAnimation, which plays nothing until neeSlideAnimation is set.
		if (_isUpper) {
			float thisHeight = GetComponent<UIWidget>().height;
			Util.SetLocalY(wrapObj.transform, thisHeight);
		} else {
			float thisHeight = GetComponent<UIWidget>().height;
			Util.SetLocalY(wrapObj.transform, -thisHeight);
		}

		neeSlideAnimation = true;
	}

	// 上下どちらかへスライドアニメ再生
	public void SetSlidePositionAnimation(bool _isUpper)
	{
		// The upper start position pairs with the SlideDown clip and the lower one with SlideUp.
		// These clips do not arm the end check.
		if (neeSlideAnimation) {
			if (_isUpper) {
				if (m_animation != null) {
					m_animation.Play("ChampionshipRankingListSlideDown");
				}
			} else {
				if (m_animation != null) {
					m_animation.Play("ChampionshipRankingListSlideUp");
				}
			}
		}
	}

	public void ResetSlidePosition()
	{
		// Resets only Y; an X offset from SetOutRightSidePosition stays, and neeSlideAnimation
		// remains true.
		Util.SetLocalY(wrapObj.transform, 0);
	}

	public void SetOutRightSidePosition()
	{
		// Places wrapObj 800 local units to the right.
		Util.SetLocalX(wrapObj.transform, 800);
	}

	public void PlaySlideOutSound()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT);
	}

	public void PlaySlideInSound()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_IN);
	}

	public void OnTap()
	{
		// Rows in an animated parent ignore taps. Otherwise the user id comes from the first
		// non-null source, and an id of 0 opens nothing.
		if (m_parentWidget != null) {
			return;
		}else{
			Dictionary<string,object> modalData = new Dictionary<string,object>();
			int userId = 0;
			if (RD != null) {
				userId = RD.userId;
			} else if (AllRD != null) {
				userId = AllRD.userId;
			} else if(SeedData != null) {
				userId = SeedData.userId;
			} else {
				return;
			}
			if (userId == 0) {
				return ;
			}
			modalData.Add("userId",userId);
			UIManager.ShowModal("PopupUserProfile", modalData);
		}
	}
}
