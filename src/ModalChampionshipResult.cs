/*
 * Shows the result of a championship match as a window that moves through a chain of stages, one
 * step per frame. Initialize reads the win flag, battle rate and match status from the passed
 * data. It also takes the stored dungeon result and the current match status, fills the return
 * data and prepares the enemy party tabs. Update then advances m_seqResult through a win or lose
 * effect, the result panels from SetWinPoint, a point count-up or count-down, a max-rate popup and
 * the experience bar. OnTapSkip can jump the early stages forward, while m_wait, m_getCoinNum and
 * m_totalCoinNum carry timers and counters between frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalChampionshipResult : UIWindow
{
	// アニメ時間
	private const float WIN_LOSE_ANIMATION_TIME = 3.0f;
	// 設定ランク閾値
	private const int MID_BET_THRESHOLD = 5;
	/// <summary>
	/// With these two bounds WinLoseAnimation picks grade 1 below 5, grade 2 from 5 to 9, and grade
	/// 3 from 10 up.
	/// </summary>
	private const int MAX_BET_THRESHOLD = 10;

	// 上部(勝ちor負け)
	[SerializeField]
	private GameObject	m_winPtsObj;
	[SerializeField]
	private UILabel		m_winPts;
	[SerializeField]
	private GameObject	m_losePtsObj;
	[SerializeField]
	private UILabel		m_losePts;
	[SerializeField]
	private UILabel m_totalPts;
	[SerializeField]
	private GameObject	m_maxRateUpObject;
	[SerializeField]
	private UILabel m_maxRateUpLabel;
	[SerializeField]
	private UILabel m_maxRateUpOutLineLabel;
	[SerializeField]
	private UILabel m_battleRateLabel;
	[SerializeField]
	private GameObject m_timeOutWrap;
	[SerializeField]
	private UILabel m_TimeOutLabel;
	[SerializeField]
	private GameObject	m_cointObject;
	[SerializeField]
	private GameObject	m_coinGetEffect;
	[SerializeField]
	private GameObject m_coinEffectParticle;

	[SerializeField]
	private GameObject m_winLoseWrap;
	[SerializeField]
	private GameObject m_upperWrap;
	[SerializeField]
	private GameObject m_upperMainWrap;
	[SerializeField]
	private GameObject m_enemyWrap;
	[SerializeField]
	private GameObject m_WinTitle;

	[SerializeField]
	private GameObject m_LoseTitle;

	/// 血液・ボーナス・経験値
	[SerializeField]
	[Header("Bet/Bonus/Exp")]
	private UITable upperTable;
	[SerializeField]
	private UITable betPtTable;
	[SerializeField]
	private GameObject stgBattlePtWrap;
	[SerializeField]
	private UILabel stgBattlePtLabel;
	[SerializeField]
	private GameObject strWinPtWrap;
	[SerializeField]
	private UILabel strWinPtLabel;
	[SerializeField]
	private UILabel strWinCntLabel;
	[SerializeField]
	private WidgetPlayerExpBar playerExpBar;

	/// 相手
	[SerializeField]
	[Header("Enemy Party Info")]
	private GameObject Obj_enemyProfBtn;
	[SerializeField]
	private WidgetPartyTabs Widget_PartyTabs;
	
	[SerializeField]
	private GameObject m_skipBtn;

	private bool		m_isWin;
	private bool		m_isTimeUp;
	private int			m_battleRate;
	/// <summary>
	/// Set while the profile popup is open, so a second tap cannot open another one.
	/// </summary>
	private bool	m_isLock;

	private ChampionshipMatchStatus m_matchStatus;
	private DungeonResultData resultData = null;
	/// <summary>
	/// Rise in max bet between the stored match status and the one passed in; only a positive value
	/// shows the max-rate popup.
	/// </summary>
	private int m_maxRate;
	/// <summary>
	/// Signed count shown during the point animation; it moves by one per step until it equals
	/// resultData.arenaAddArenaPt.
	/// </summary>
	private int m_getCoinNum;
	/// <summary>
	/// Running total shown in m_totalPts; it starts from resultData.arenaBeforePt and is floored at
	/// zero during a count-down.
	/// </summary>
	private int m_totalCoinNum;
	private string m_winPointFormat;

	/// <summary>
	/// Current stage. The enum order matters because OnTapSkip compares stages with less-than.
	/// </summary>
	private seqResult m_seqResult = seqResult._JUDGE_ANIMATION_INIT;

	/// <summary>
	/// Seconds left in the current timed stage, reduced by the frame time in Update.
	/// </summary>
	private float m_wait;

	private string m_CutBackMsg = string.Empty;

	public enum seqResult {
		_JUDGE_ANIMATION_INIT,
		_JUDGE_ANIMATION,
		_WINDOW_ANIMATION_INIT,
		_WINDOW_ANIMATION,
		_COIN_ANIMATION_INIT,
		_COIN_ANIMATION,
		_COIN_ANIMATION_END_WAIT,
        _MAX_RATE_ANIMATION_INIT,
        _MAX_RATE_ANIMATION,
		_EXP_ANIMATION_INIT,
		_EXP_ANIMATION,
		_TOUCH_RELEASE,
		_END,
	}

	#region 通常関数
	/// <summary>
	/// Expects data to be non-null. When IsWin and battleRate are present they must be a bool and
	/// an int, or the unboxing casts throw.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);

		if (data.ContainsKey("IsWin")) {
			m_isWin = (bool)data["IsWin"];
		}
		if (data.ContainsKey("battleRate")) {
			m_battleRate = (int)data["battleRate"];
		}
		m_matchStatus = UIUtil.GetData<ChampionshipMatchStatus>(data, "matchState");

		// The result panels stay hidden until SetWinPoint, so only the win or lose effect shows
		// first.
		UIUtil.SetActive(m_winLoseWrap, false);
		UIUtil.SetActive(m_upperWrap, false);
		UIUtil.SetActive(m_enemyWrap, false);
		m_winPointFormat = UIManager.LocalizeKey("CHAMPIONSHIP_GET_WIN_PTS", "+{0}");

		resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
		m_isTimeUp = resultData.IsTimeOutGame;

		m_CutBackMsg = resultData.CutBackMsg;
		m_maxRate = 0;
		var myMatchStatus = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus>(APIAccessForChampionship.ManagementKey.MATCH_STATUS);
		int playerPoint = 0;
		if (myMatchStatus != null) {
			playerPoint = myMatchStatus.Point;
			if (m_matchStatus != null) {
				// Example: a stored max bet of 7 against a passed max bet of 5 gives 2, later
				// shown as +2 through the win point format.
				m_maxRate = myMatchStatus.MaxBet - m_matchStatus.MaxBet;
			}

			if (m_isWin)
			{
				// A win records the current segment id in prefs and saves it at once.
				TeldevoPrefs.SetData(TeldevoPrefs.GKEY.CHAMPIONSHIP_WIN_DATE, myMatchStatus.SegmentId);
				TeldevoPrefs.Save();
			}
		}
		// The caller learns the run is over when the player has no points left or when the result
		// carries a cut-back message.
		AddToReturnData("isGameOver", playerPoint == 0 || !string.IsNullOrEmpty(resultData.CutBackMsg));
		AddToReturnData("isTimeOut", m_isTimeUp);

		UIUtil.SetActive(m_WinTitle, m_isWin);
		UIUtil.SetActive(m_LoseTitle, !m_isWin);

		// 対戦相手の情報
		if (Widget_PartyTabs) {
			var enemySkills = GetData<List<UIMonsterData>>("EnemyList");
			var deadList = GetData<List<bool>>("DeadList");
			Widget_PartyTabs.SetContentData(enemySkills, deadList, MakeEnemyArtifacts(), MakeEnemyWeapons());
			Widget_PartyTabs.SetTab(WidgetPartyTabs.DeckDispType.Monster);
		}

		// The profile button appears only for an enemy with a positive user id.
		UIUtil.SetActive(Obj_enemyProfBtn, EnemyData != null && EnemyData.playerUserId > 0);

		// The collabo coin item replaces this id only in a championship collabo whose coin item id
		// is not -1. The chosen item's texture is then put on the coin particle material.
		int itemId = 3;
		if (Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo)
        {
            if (PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP)
            {
                var collaboInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO);
                if (collaboInfo != null)
                {
                    m_cointObject.GetComponent<UISprite>().spriteName = collaboInfo.GetCoinSpriteName(true);
                    int collaboItemId = collaboInfo.CoinItemID;
                    if (collaboItemId != -1)
                    {
                        itemId = collaboItemId;
                    }
                }
            }
		}
		AssetManager.SetItemTexture(itemId, m_coinEffectParticle.particleSystem.renderer.material);

		m_seqResult = seqResult._JUDGE_ANIMATION_INIT;
	}

	/// <summary>
	/// Runs one stage step per frame. Timed stages check m_wait before subtracting the frame time,
	/// so a stage ends on the first frame after its wait has reached zero or below. For example,
	/// the 3 second judge stage lasts slightly more than 3 seconds.
	/// </summary>
	void Update() {
		switch(m_seqResult) {
		case seqResult._JUDGE_ANIMATION_INIT:
			 WinLoseAnimation();
			 m_wait 	= WIN_LOSE_ANIMATION_TIME;
			 m_seqResult = seqResult._JUDGE_ANIMATION;
			break;

		case seqResult._JUDGE_ANIMATION:
			if( m_wait <= 0 ) {
				m_seqResult = seqResult._WINDOW_ANIMATION_INIT;
			}
			m_wait -= Time.deltaTime;
			break;

		// SetWinPoint itself moves the stage to _WINDOW_ANIMATION with a 0.7 second wait.
		case seqResult._WINDOW_ANIMATION_INIT:
			SetWinPoint();
			break;

		case seqResult._WINDOW_ANIMATION:
			if (m_wait <= 0) {
				m_seqResult = seqResult._COIN_ANIMATION_INIT;
			}
			m_wait -= Time.deltaTime;
			break;

		case seqResult._COIN_ANIMATION_INIT:
			ShowScreenShotOverlay();
			// With no point change, counting is skipped and the max-rate stage follows directly.
			// Otherwise the looping gauge sound starts and counting begins from zero.
			if (resultData.arenaAddArenaPt != 0) {
				m_getCoinNum = 0;
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, 3);
				m_seqResult = seqResult._COIN_ANIMATION;
			}
			else {
				m_seqResult = seqResult._MAX_RATE_ANIMATION_INIT;
			}
			UIUtil.SetActive(m_skipBtn, false);
			break;

		case seqResult._COIN_ANIMATION:
			// Every 0.1 seconds the shown count moves one step toward arenaAddArenaPt. A gain of 3
			// takes three steps, each with a coin effect and a sound, before the loop sound stops
			// and a 0.7 second pause follows.
			if (m_wait <= 0) {
				if (resultData.arenaAddArenaPt == m_getCoinNum) {
					GameSoundManager.Instance.stopLoopSe();
					m_wait = 0.7f;
					m_seqResult = seqResult._COIN_ANIMATION_END_WAIT;
				}
				else {
					// 稼いだランキングポイントが1以上の場合は加算、それ以外は減算
					if (resultData.arenaAddArenaPt > 0)
					{
						// 加算
						m_getCoinNum++;
						m_totalCoinNum++;
						m_totalPts.text = m_totalCoinNum.ToString();
						m_winPts.text = string.Format(m_winPointFormat, m_getCoinNum);
						m_winPtsObj.SetActive(true);
						GameObject clone = GameObject.Instantiate(m_coinGetEffect);
						clone.transform.parent = m_cointObject.transform;
						clone.transform.localPosition = new Vector3(0, 0, 0);
						clone.transform.localScale = new Vector3(1, 1, 1);
						clone.SetActive(true);
						clone.particleSystem.Stop();
						clone.particleSystem.Clear();
						clone.particleSystem.Play();
						// Each effect clone is destroyed after one second, so repeated steps do
						// not leave clones behind.
						GameObject.Destroy(clone, 1.0f);
						GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
					}
					else
					{
						// 減算
						m_getCoinNum--;
						m_totalCoinNum--;
						// The displayed total is floored at zero even when the loss is larger than
						// the points held, while m_getCoinNum still counts down to the full
						// negative value.
						if (m_totalCoinNum < 0)
						{
							m_totalCoinNum = 0;
						}
						m_totalPts.text = m_totalCoinNum.ToString();
						m_losePts.text = m_getCoinNum.ToString();
						m_losePtsObj.SetActive(true);
					}

					m_wait = 0.1f;
				}
			}
			m_wait -= Time.deltaTime;
			break;

		case seqResult._COIN_ANIMATION_END_WAIT:
			if (m_wait <= 0) {
				m_seqResult = seqResult._MAX_RATE_ANIMATION_INIT;
			}
			m_wait -= Time.deltaTime;
			break;

		case seqResult._MAX_RATE_ANIMATION_INIT:
			// The popup shows only for a rise; it plays the MaxBet clip and holds for 1 second
			// before the exp stage.
			if (m_maxRate > 0)
			{
                m_maxRateUpLabel.text = string.Format(m_winPointFormat, m_maxRate);
                m_maxRateUpOutLineLabel.text = string.Format(m_winPointFormat, m_maxRate);
				m_maxRateUpObject.SetActive(true);
				m_maxRateUpObject.GetComponent<Animation>().Stop();
				m_maxRateUpObject.GetComponent<Animation>().Play("MaxBet");
				m_wait = 1f;
				m_seqResult = seqResult._MAX_RATE_ANIMATION;
			}
			else
			{
				m_maxRateUpObject.SetActive(false);
				m_seqResult = seqResult._EXP_ANIMATION_INIT;
			}
			break;
		case seqResult._MAX_RATE_ANIMATION:
			if (m_wait <= 0)
			{
				m_seqResult = seqResult._EXP_ANIMATION_INIT;
			}
			m_wait -= Time.deltaTime;
			break;

		case seqResult._EXP_ANIMATION_INIT:
			playerExpBar.StartPlayerRankAnimation();
			m_seqResult = seqResult._EXP_ANIMATION;
			break;

		case seqResult._EXP_ANIMATION:
			// Waits with no time limit until the exp bar reports that its animation has finished.
			if (playerExpBar.playerAnimationFinished) {
				m_seqResult = seqResult._TOUCH_RELEASE;
			}
			break;

		case seqResult._TOUCH_RELEASE:
			m_seqResult = seqResult._END;
			break;

		case seqResult._END:
			break;
		}
	}
	#endregion

	// 勝ち負け演出
	private GameObject pvpResultEffectObject = null;
	private Animation pvpResultAnimation;
	/// <summary>
	/// Builds the full-screen win or lose effect from a Resources prefab, parents it to this window
	/// at the local origin with unit scale, and plays its animation. A win picks its prefab by
	/// grade, so a battle rate of 7 loads grade 2. In a collabo win, the trophy sprite and, if
	/// present, the event image child get collabo art. A win plays the win BGM and queues the
	/// result BGM; a loss plays only the lose BGM.
	/// </summary>
	private void WinLoseAnimation() {
		string prefabPath;

		int gradeLv = 1;
		if (m_battleRate >= MAX_BET_THRESHOLD)
		{
			gradeLv = 3;
		}
		else if (m_battleRate >= MID_BET_THRESHOLD)
		{
			gradeLv = 2;
		}

		if (m_isWin)
		{
			prefabPath = "Quest/Parts/ChampionshipWinObject" + gradeLv;
		}
		else
		{
			prefabPath = "Quest/Parts/PvPLoseObject";
		}
		pvpResultEffectObject = Instantiate(Resources.Load(prefabPath) as GameObject);
		pvpResultAnimation = pvpResultEffectObject.GetComponent<Animation>();
		pvpResultEffectObject.transform.parent = transform;
		Util.SetLocalX(pvpResultEffectObject.transform, 0);
		Util.SetLocalY(pvpResultEffectObject.transform, 0);
		Util.SetLocalZ(pvpResultEffectObject.transform, 0);
		pvpResultEffectObject.transform.localScale = new Vector3(1, 1, 1);
		pvpResultEffectObject.SetActive(true);
		pvpResultAnimation.Play();

		// コラボ時の勝利は専用イベント画像
		if (m_isWin && Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo)
		{
			var collaboInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO);
			if (collaboInfo != null)
			{
				pvpResultEffectObject.transform.FindChild("Sprite_Trophy").GetComponent<UISprite>().spriteName = collaboInfo.WinTrophyName;

				Transform eventMessageTransform = pvpResultEffectObject.transform.FindChild("EventImage01");
				if (eventMessageTransform != null)
				{
					GameObject eventMessageObject = eventMessageTransform.gameObject;
					Texture texture = AssetManager.PvP.GetTexture(collaboInfo.ArenaTurnCharaFileName);
					eventMessageObject.GetComponent<UITexture>().mainTexture = texture;
					eventMessageObject.SetActive(true);
				}
			}
		}

		// BGM
		if (m_isWin) {
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_WIN, -1, 0.0f, 0.0f, true, true);
			GameSoundManager.Instance.queueBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_RESULT, -1, 0.0f, 0.0f, true);
		}
		else {
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_LOSE, -1, 0.0f, 0.0f, true, true);
		}
	}

	/// <summary>
	/// Yields once per frame for delayFrame frames, then runs act. With the default of 1, the
	/// action runs on the next frame.
	/// </summary>
	private IEnumerator DelayAct(Action act, int delayFrame = 1) {
		for (int index = 0; index < delayFrame; index++) {
			yield return null;
		}
		act.Invoke();
	}

	/// <summary>
	/// Hides the judge effect one frame later, reveals the result panels and starts the window
	/// animation, stopping any running screen capture and marking it reserved. A time-out shows
	/// only the time-out panel, with the cut-back message if one exists. Otherwise the point panel
	/// resets to the points held before the match, and the battle-point and streak rows show only
	/// when positive. The stage ends with a 0.7 second wait in _WINDOW_ANIMATION.
	/// </summary>
	private void SetWinPoint() {
		if (pvpResultEffectObject != null) {
			StartCoroutine(DelayAct(() => {
								pvpResultEffectObject.SetActive(false);
			}));
		}

		UIUtil.SetActive(m_winLoseWrap, true);
		UIUtil.SetActive(m_upperWrap, true);
		UIUtil.SetActive(m_enemyWrap, true);

		m_animation.Play();

		if (RecWrapper.Instance.IsCapturing) {
			RecWrapper.Instance.StopRecoding();
			RecWrapper.Instance.IsReservation = true;
		}

		if (m_isTimeUp) {
			m_upperMainWrap.SetActive(false);
			m_timeOutWrap.SetActive(true);
			if (!string.IsNullOrEmpty(m_CutBackMsg)) {
				m_TimeOutLabel.text = m_CutBackMsg;
			}
		}
		else {
			m_upperMainWrap.SetActive(true);
			m_timeOutWrap.SetActive(false);
			m_winPtsObj.SetActive(false);
			m_losePtsObj.SetActive(false);
			m_totalCoinNum = resultData.arenaBeforePt;
			m_totalPts.text = m_totalCoinNum.ToString();
			m_battleRateLabel.text = m_battleRate.ToString();

			// 血液
			UIUtil.SetActive(stgBattlePtWrap, resultData.stgBattlePt > 0);
			if (resultData.stgBattlePt > 0) {
				UIUtil.SetText(stgBattlePtLabel, resultData.stgBattlePt.ToString());
			}
			// ボーナス
			UIUtil.SetActive(strWinPtWrap, resultData.strWinPt > 0);
			if (resultData.strWinPt > 0) {
				UIUtil.SetText(strWinPtLabel, resultData.strWinPt.ToString());
				// The straight-win count goes into a localized text with a fallback format.
				UIUtil.SetText(strWinCntLabel, string.Format(UIManager.LocalizeKey("RESULT_STRAIGHT_WIN", "({0}連勝中！)"), resultData.strWinCnt.ToString()));
			}
			betPtTable.Reposition();
		}

		// 経験値
		UIUtil.SetActive(playerExpBar, resultData.TotalExp > 0);
		if (resultData.TotalExp > 0) {
			playerExpBar.init(resultData);
		}
		upperTable.Reposition();

		m_wait 		= 0.7f;
		m_seqResult 	= seqResult._WINDOW_ANIMATION;
	}

	/// <summary>
	/// Skips forward depending on the stage. During the judge effect, its animation is jumped to
	/// its end. Any stage before _WINDOW_ANIMATION calls SetWinPoint, which sets _WINDOW_ANIMATION,
	/// so the next check also fires: the window animation jumps to its end and counting starts on
	/// the next frame. A tap in a later stage only hides the skip button.
	/// </summary>
	public void OnTapSkip() {
		// 勝敗のアニメーション飛ばし
		if (m_seqResult == seqResult._JUDGE_ANIMATION) {
			SkipAnimation(pvpResultAnimation);
		}
		// 勝ち負け画面が出る前にタップしていたら、飛ばしてでも表示しておく
		if (m_seqResult < seqResult._WINDOW_ANIMATION) {
			SetWinPoint();
		}
		// 結果アニメーション飛ばしてジェム増加
		if (m_seqResult == seqResult._WINDOW_ANIMATION) {
			SkipAnimation(m_animation);
			m_seqResult = seqResult._COIN_ANIMATION_INIT;
		}

		UIUtil.SetActive(m_skipBtn, false);
	}

	/// <summary>
	/// Moves the first playing state of a playing animation to its clip length so that it reaches
	/// its end. A null or stopped animation is left alone.
	/// </summary>
	private void SkipAnimation(Animation _anim) {
		if (_anim == null) {
			return;
		}
		if (!_anim.isPlaying) {
			return;
		}

		string playingAnimName = string.Empty;
		foreach (AnimationState _animState in _anim) {
			if (_anim.IsPlaying(_animState.name)) {
				playingAnimName = _animState.name;
				break;
			}
		}

		_anim[playingAnimName].time	= _anim.GetClip(playingAnimName).length;
	}

	/// <summary>
	/// The screenshot overlay appears only when the master data enables screenshots. OnFinal
	/// destroys it whether or not it was shown.
	/// </summary>
	private void ShowScreenShotOverlay() {
		if (masterDataManager.Instance.UseScreenShot) {
			UIManager.ShowOverlay("ScreenShotOverlay");
		}
	}
	public override void OnFinal() {
		base.OnFinal();
		UIManager.Internal.DestroyOverlay("ScreenShotOverlay");
	}

	#region Accessor
	/// <summary>
	/// Read from the window data on every access, so each use looks the key up again.
	/// </summary>
	private battlePlayerData EnemyData {
		get {
			return UIUtil.GetData<battlePlayerData>(m_data, "EnemyData");
		}
	}
	#endregion

	/// <summary>
	/// Returns null without enemy data; otherwise it always returns four entries, one per slot
	/// index 0 to 3. A slot with an artifact carries that artifact's id and level. A missing list,
	/// a short list or a null entry gives a placeholder with id and level 0 and a different viewBf
	/// value.
	/// </summary>
	public List<Dictionary<string, object>> MakeEnemyArtifacts() {
		if (EnemyData == null) return null;

		var artifacts = new List<Dictionary<string, object>>();
		var artifactList = EnemyData.artifactData.artifactList;

		for (int i = 0; i < 4; i++) {
			bool isEquipping = true;
			if (artifactList == null || artifactList.Count <= i || artifactList[i] == null) {
				isEquipping = false;
			}
			if (isEquipping) {
				var artifactData = new Dictionary<string, object> {
					{ "index", i },
					{ "artifactId", artifactList[i].ArtifactId },
					{ "level", artifactList[i].Level },
					{ "iconType", WidgetArtifactIcon.TYPE.PARTY_DETAIL },
					{ "viewBf", 0x43 }
				};
				artifacts.Add(artifactData);
			}
			else {
				var artifactData = new Dictionary<string, object> {
					{ "index", i },
					{ "artifactId", 0 },
					{ "level", 0 },
					{ "iconType", WidgetArtifactIcon.TYPE.PARTY_DETAIL },
					{ "viewBf", 0x10 }
				};
				artifacts.Add(artifactData);
			}
		}
		return artifacts;
	}

	/// <summary>
	/// Same four-slot shape as the artifacts, read from unitData. A slot with no unit or no
	/// equipped weapon gets weaponId and soul 0 and, unlike a filled slot, no iconType.
	/// </summary>
	public List<Dictionary<string, object>> MakeEnemyWeapons() {
		if (EnemyData == null) return null;

		var weapons = new List<Dictionary<string, object>>();
		for (int i = 0; i < 4; i++) {
			bool isEquipping = true;
			battlePlayerUnitWeaponData weaponData = null;
			if (EnemyData.unitData == null || EnemyData.unitData.Length <= i || EnemyData.unitData[i] == null) {
				isEquipping = false;
			}
			else {
				weaponData = EnemyData.unitData[i].equipWeaponData;
				if (weaponData == null) {
					isEquipping = false;
				}
			}
			if (isEquipping) {
				var weapon = new Dictionary<string, object> {
					{ "weaponId", weaponData.getEquipWeaponId() },
					{ "soul", weaponData.getEquipWeaponSoul() },
					{ "iconType", WidgetWeaponIcon.TYPE.PARTY_DETAIL }
				};
				weapons.Add(weapon);
			}
			else {
				var weapon = new Dictionary<string, object> {
					{ "weaponId", 0 },
					{ "soul", 0 }
				};
				weapons.Add(weapon);
			}
		}
		return weapons;
	}

	/// <summary>
	/// Opens the enemy profile popup one at a time: the lock is set before showing it and is
	/// cleared only in the popup's close callback. Returns early when there is no result data or
	/// when PlayUserList is empty.
	/// </summary>
	public void OnTapProfBtn()
	{
		if (m_isLock) return;
		if (resultData == null) return;
		if (resultData.PlayUserList.Count == 0) return;
		m_isLock = true;

		var parameters = new Dictionary<string, object>() { 
			{ "userId", EnemyData.playerUserId }
		};
		UIManager.ShowModal("PopupUserProfile", parameters, (_) => {
			m_isLock = false;
		});
	}
}
