/*
 * Shows the outcome of a PvP or guild war battle: a win or lose effect with music, then, after a
 * fixed delay, the rewards earned, plus buttons for viewing the opponent's party and for a guild
 * join or invite request. Initialize reads the IsWin, IsRetire and IsGuildWar flags from the
 * window data and takes one of two paths. The guild war path shows only stage points; the other
 * path groups the rewards, sets up the guild button and shows coins and battle points. Outside
 * touches cannot close the window for the first four seconds, and m_isLock lets only one popup
 * open from the two buttons until its callback runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PvPリザルトモーダル.
/// </summary>
public class ModalPvPResult : UIWindow {
    /// <summary>
    /// Which guild action the guild button offers; NONE keeps the button hidden.
    /// </summary>
    public enum GUILD_BTN_TYPE
    {
        NONE = 0,
        INVITE = 1,
        JOIN = 2,
    }
    /// <summary>
    /// Delays in seconds: outside touches are ignored for 4, reward panels appear after 2 (while
    /// the win/lose effect plays), and the coin count-up starts 0.5 later.
    /// </summary>
    private const float TOUCH_PROTECTION_TIME = 4.0f;
	private const float WIN_LOSE_ANIMATION_TIME = 2.0f;
	private const float COIN_COUNTUP_WAIT_TIME = 0.5f;
	private const float ONE_COUNT_ANIMATION_RATE = 0.15f;
    //----------------------------------------------------------------------
    // Script inspector members.
    //----------------------------------------------------------------------
    // 付与コイン関連
    [SerializeField] GameObject GO_CoinWrap = null;
	[SerializeField] UILabel T_ArenaCoin = null;
	[SerializeField] UILabel T_TotalArenaCoin = null;
    [SerializeField] GameObject GO_BattlePointWrap = null;
    [SerializeField] UILabel T_TotalBattlePoint = null;

    // ボタン関連
    [SerializeField] GameObject GO_GuildBtn = null;
    [SerializeField] UILabel T_GuildBtnTitle = null;
    [SerializeField] GameObject GO_EnemyPartyBtn = null;
		
	// 加算pt関連
	[SerializeField] GameObject GO_StagePointWrap = null;
	[SerializeField] UILabel T_StagePoint = null;

    //----------------------------------------------------------------------
    // Members.
    //----------------------------------------------------------------------

    private bool m_isWin = false;
    /// <summary>
    /// Only read on the lose path outside guild war, to decide whether the Retire marker is shown.
    /// </summary>
    private bool m_isRetire = false;
    private bool m_guildWar = false;
	private bool m_isTimeOver = false;

    /// <summary>
    /// Shared by OnTapEnemyPartyDetail and OnTapGuildBtn; set when either opens a popup and cleared
    /// by that popup's close callback, so a second tap does nothing until then.
    /// </summary>
    private bool m_isLock = false;

    /// <summary>
    /// Reward items grouped by asset category; filled by LoadResultData and read by SetCoinNum.
    /// </summary>
    Dictionary<AssetData.CATEGORY, List<ResultItem>> m_resultItemList = new Dictionary<AssetData.CATEGORY, List<ResultItem>>();

    private GUILD_BTN_TYPE m_guildBtnType = GUILD_BTN_TYPE.NONE;

	[SerializeField]
	private GameObject ClassOverBonusObject;
	[SerializeField]
	private UILabel ClassOverBonusPoint;
	[SerializeField]
	private UIPanel BasePanel;

    /// <summary>
    /// Looked up from the window data under "EnemyData" on every access; OnTapEnemyPartyDetail
    /// checks it for null before use.
    /// </summary>
    private battlePlayerData EnemyData
    {
        get{
            return UIUtil.GetData<battlePlayerData>(m_data, "EnemyData");
        }
    }

    //----------------------------------------------------------------------
    // Override base class methods.
    //----------------------------------------------------------------------
    public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
        base.Initialize(data, cb);

        // These three are reset on each Initialize, while m_isWin and m_isRetire are overwritten
        // only when their keys are present, so a missing key keeps the value from an earlier call.
        m_isLock = false;
        m_guildWar = false;
		m_isTimeOver = false;

        // The stored value must be a bool; any other type makes the cast throw.
        if (data.ContainsKey("IsWin"))
        {
            m_isWin = (bool)data["IsWin"];
        }

        if (data.ContainsKey("IsRetire"))
        {
            m_isRetire = (bool)data["IsRetire"];
        }

        if (data.ContainsKey("IsGuildWar"))
        {
            m_guildWar = (bool)data["IsGuildWar"];
        }
		
		// Hidden by default; only SetCoinNum shows it again, and only when arenaWinBonusPt is
		// positive.
		ClassOverBonusObject.SetActive(false);
		
		if (m_guildWar)
        {
            DungeonResultData result = masterDataManager.Instance.worldQuestData.dungeonResultData;
            // A timed-out guild war game is shown as a loss, and m_isTimeOver makes
            // WinLoseAnimation show the Retire marker.
            if( result.isTimeOutGame ){
				m_isWin = false;
				m_isTimeOver = true;
			}
			
			// In guild war, both buttons and all three reward panels start hidden; SetStagePoint
			// reveals the stage point panel later.
			GO_EnemyPartyBtn.SetActive(false);

            GO_GuildBtn.SetActive(false);
			
			GO_CoinWrap.SetActive(false);
			GO_BattlePointWrap.SetActive(false);
			GO_StagePointWrap.SetActive(false);
			StartCoroutine(SetStagePoint());
			
			WinLoseAnimation();

			// OnDecideかBaseTouchでのみ閉じるように変更
			this.CloseOnOutsideTouch = false;
			StartCoroutine(TouchProtect());
			
			
			SetPanelDepthByParent(BasePanel, 1);
        }
        else
        {

            // The guild button is decided before the rewards are loaded.
            SetupGuild();

            // Cleared first so rewards from an earlier Initialize are not counted again.
            m_resultItemList.Clear();
            LoadResultData();
			
            GO_CoinWrap.SetActive(false);
			GO_BattlePointWrap.SetActive(false);
			GO_StagePointWrap.SetActive(false);
			// Both coroutines wait the same 2 seconds in parallel, so coins and battle points
			// appear together.
			StartCoroutine(SetCoinNum());
            StartCoroutine(SetBattleCoin());

            WinLoseAnimation();

			// OnDecideかBaseTouchでのみ閉じるように変更
			this.CloseOnOutsideTouch = false;
			StartCoroutine(TouchProtect());
			
			
			SetPanelDepthByParent(BasePanel, 1);
        }
    }

	/// <summary>
	/// タッチ防止
	/// </summary>
	private IEnumerator TouchProtect()
	{
		yield return new WaitForSeconds(TOUCH_PROTECTION_TIME);
		// After the delay, a touch outside the window may close it again.
		this.CloseOnOutsideTouch = true;
	}

	//------------------------------
	// 勝敗アニメーション設定
	//------------------------------
	private void WinLoseAnimation()
	{
        // Picks the guild war or PvP variant of the win or lose effect. The effect is then
        // parented to this window at local position zero and unit scale, and its animation is
        // played with the matching music.
        string animationEffectPath;
		if (m_isWin)
		{
            if (m_guildWar)
            {
                animationEffectPath = "Quest/Parts/GuildWarWinObject";
            }
            else
            {
                animationEffectPath = "Quest/Parts/PvPWinObject";
            }

            GameObject effect = Instantiate(Resources.Load(animationEffectPath) as GameObject);
			// Parenting comes first, so that the zero position and unit scale that follow are
			// relative to this window.
			effect.transform.parent = this.transform;
			
			Util.SetLocalX(effect.transform, 0);
			Util.SetLocalY(effect.transform, 0);
			Util.SetLocalZ(effect.transform, 0);
			effect.transform.localScale = new Vector3(1, 1, 1);

			effect.SetActive(true);
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_WIN, -1);
			// Only a win queues the result BGM after the win track; the lose path just plays the
			// lose track.
			GameSoundManager.Instance.queueBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_RESULT);
			effect.GetComponent<Animation>().Play();
		}
		else 
		{
            if (m_guildWar)
            {
                animationEffectPath = "Quest/Parts/GuildWarLoseObject";
            }
            else
            {
                animationEffectPath = "Quest/Parts/PvPLoseObject";
            }

				
			GameObject effect = Instantiate(Resources.Load(animationEffectPath) as GameObject);
			
			// On a loss, the effect's "Retire" child is configured before the effect is parented
			// and shown.
			if (m_guildWar)
			{
				if (m_isTimeOver)
				{
					// In guild war, the Retire marker appears only on a time-out, after the effect
					// has been localized.
					if (effect.transform.FindChild("Retire") != null )
					{
						UIUtil.LocalizeObject(effect, false);
						GameObject retireObject = effect.transform.FindChild("Retire").gameObject;
						if ( retireObject != null )
						{
							retireObject.SetActive(true);
						}
					}
				}
				
			}
			else
			{
				// Outside guild war, the marker appears only for a retire, and only when the lobby
				// type is ARENA; in other lobbies it is switched off explicitly.
				if (m_isRetire)
				{
					if (effect.transform.FindChild("Retire") != null )
					{
						GameObject retireObject = effect.transform.FindChild("Retire").gameObject;
						if ( retireObject != null )
						{
							// クラスオーバー中は記載しないよう変更
							if (PvPSystem.LobbyInfo.LobbyType == PvPLobbyData.BATTLE_TYPE.ARENA)
							{
								retireObject.SetActive(true);
							}
							else
							{
								retireObject.SetActive(false);
							}
						}
					}
				}
			}

			effect.transform.parent = this.transform;

			Util.SetLocalX(effect.transform, 0);
			Util.SetLocalY(effect.transform, 0);
			Util.SetLocalZ(effect.transform, 0);
			effect.transform.localScale = new Vector3(1, 1, 1);

			effect.SetActive(true);
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_LOSE, -1);
			effect.GetComponent<Animation>().Play();
		}
	}
	
	/// <summary>
	/// コインパネルを表示
	/// </summary>
	private IEnumerator SetCoinNum()
	{
		// Waits until the win/lose effect has played for its set time before showing coins.
		yield return new WaitForSeconds(WIN_LOSE_ANIMATION_TIME);
		var resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
		
		// An active capture is stopped here, and IsReservation is set on the recorder.
		if ( RecWrapper.Instance.IsCapturing )
		{
			RecWrapper.Instance.StopRecoding();
			RecWrapper.Instance.IsReservation = true;
		}
		
		// Sums Num over ITEM-category rewards whose AssetId is 3; for example, two such rewards of
		// 5 and 3 give coinNum 8.
		int coinNum = 0;
		if (m_resultItemList.ContainsKey(AssetData.CATEGORY.ITEM))
		{
			var result_item = m_resultItemList[AssetData.CATEGORY.ITEM];
			for (int i=0; i < result_item.Count; ++i)
			{
				if (result_item[i].AssetId == 3)
				{
					coinNum = coinNum + result_item[i].Num;
				}
			}
		}
		
		// The bonus label is shown whenever a bonus exists, even if coinNum is 0 and the coin
		// panel stays hidden.
		if( resultData.arenaWinBonusPt > 0 )
		{
			ClassOverBonusPoint.text = "+"+resultData.arenaWinBonusPt.ToString();
			ClassOverBonusObject.SetActive(true);
		}
		
		if (coinNum > 0)
		{
			GO_CoinWrap.SetActive(true);

			string format = UIManager.LocalizeKey("RESULT_ARENA_COIN_GET", "アリーナコインx{0}");
			// The bonus is subtracted and the result floored at zero: coinNum 8 with bonus 3 shows
			// x5, with bonus 10 shows x0.
			int normalCoin = coinNum - resultData.arenaWinBonusPt;
			if( normalCoin < 0 ){
				normalCoin = 0;
			}
			T_ArenaCoin.text = string.Format(format, normalCoin);
					
			var Data = PvPSystem.Instance.PvPPlayerData;
			format = UIManager.LocalizeKey("RESULT_ARENA_TOTAL_COIN", "持有金幣x{0}");
			// The total label first shows the held ArenaCoin and then counts up to ArenaCoin +
			// coinNum, for example 100 to 108.
			int totalCoinNum = Data.ArenaCoin + coinNum;
			T_TotalArenaCoin.text = string.Format(format, Data.ArenaCoin);

			yield return new WaitForSeconds(COIN_COUNTUP_WAIT_TIME);

			// The looping sound effect is stopped by the count-up's completion callback.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true);
			System.Action cbStopSE = () =>
			{
				GameSoundManager.Instance.stopLoopSe();
			};
			CountUpAnimation(T_TotalArenaCoin, format, Data.ArenaCoin, totalCoinNum, cbStopSE);
		}
	}
	
	/// <summary>
	/// ステージポイントパネルを表示
	/// </summary>
	private IEnumerator SetStagePoint()
	{
		yield return new WaitForSeconds(WIN_LOSE_ANIMATION_TIME);
		var resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;

        if (RecWrapper.Instance.IsCapturing)
        {
            RecWrapper.Instance.StopRecoding();
            RecWrapper.Instance.IsReservation = true;
        }

		// The stage point panel is shown only when points were actually added.
		if( resultData.arenaAddArenaPt > 0 ) {
			GO_StagePointWrap.SetActive(true);

			string format = UIManager.LocalizeKey("GUILD_WAR_BATTLE_GET_STAGE_POINT", "領地pt\u3000＋{0}獲得");
			T_StagePoint.text = string.Format(format, resultData.arenaAddArenaPt);
		}
	}

    private IEnumerator SetBattleCoin()
    {
		// The result data is captured before the delay, unlike SetCoinNum and SetStagePoint, which
		// read it afterwards.
		DungeonResultData result = masterDataManager.Instance.worldQuestData.dungeonResultData;
		yield return new WaitForSeconds(WIN_LOSE_ANIMATION_TIME);
		
		string format = UIManager.LocalizeKey("RESULT_BATTLE_TOTAL_POINT", "バトルポイントx{0}");
		// The total is before + added, e.g. 120 + 15 = 135. The label is set even when nothing was
		// added; only the panel depends on getPt.
		int totalPt = result.arenaBeforePt + result.arenaAddArenaPt;
		if (T_TotalBattlePoint != null) {
			T_TotalBattlePoint.text = string.Format(format, totalPt);
		}
		int getPt = result.arenaAddArenaPt;

		if ( getPt > 0 ) {
			GO_BattlePointWrap.SetActive(true);
		}
    }

    /// <summary>
    /// Guild関連セットアップ
    /// </summary>
    private void SetupGuild()
    {
        // ギルドボタンのタイプを決める
        DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
        // The guild button needs PlayUserList[0] later, so it is hidden when there is no result
        // data or no play user.
        if (resultData == null || resultData.PlayUserList.Count == 0)
        {
            GO_GuildBtn.SetActive(false);
            return;
        }

        //Cpuの場合は何も出さない
        if ( EnemyData.m_isNpc ){
			GO_GuildBtn.SetActive(false);
            return;
		}

        GuildManager guildManager = GuildManager.Instance;
		// The button is offered only when both the guild manager and the PVP_RESULT_RECRUIT
		// control allow guilds.
		bool guildCtrl = masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PVP_RESULT_RECRUIT);
        // ギルド機能が有効かつ申請していない場合は作っていないと参加できない
        if (guildManager.IsEnableGuild(false) && guildCtrl)
        {
            // INVITE takes priority: it applies when the player is in a guild and their role has
            // RECRUIT_ACT permission. Otherwise JOIN applies when PlayUserList[0] has a positive
            // GuildId. For example, a member without the permission, against a first user with
            // GuildId 12, gets JOIN.
            bool isInvite = false;
            if (guildManager.IsInGuild())
            {
                isInvite = GuildMemberData.IsPermission(guildManager.GetSelfRole(), GuildMemberData.PERMISSION.RECRUIT_ACT);
            }

            if (isInvite)
            {
                m_guildBtnType = GUILD_BTN_TYPE.INVITE;
            }
            else if (resultData.PlayUserList[0].GuildId > 0)
            {
                m_guildBtnType = GUILD_BTN_TYPE.JOIN;
            }
            else
            {
                m_guildBtnType = GUILD_BTN_TYPE.NONE;
            }
        }
        else
        {
            m_guildBtnType = GUILD_BTN_TYPE.NONE;
        }

        if (m_guildBtnType == GUILD_BTN_TYPE.JOIN)
        {
            T_GuildBtnTitle.text = UIManager.LocalizeKey("GUILD_BATTLE_RESULT_JOIN");
        }
        else if (m_guildBtnType == GUILD_BTN_TYPE.INVITE)
        {
            T_GuildBtnTitle.text = UIManager.LocalizeKey("GUILD_BATTLE_RESULT_INVITE");
        }

        // The title label is changed only for JOIN or INVITE; for NONE the button is simply
        // hidden.
        GO_GuildBtn.SetActive(m_guildBtnType != GUILD_BTN_TYPE.NONE);
    }

    /// <summary>
    /// 報酬アイテムをセット
    /// 採掘の真似
    /// </summary>
    private void LoadResultData()
    {
        DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
        // Each reward is wrapped in a ResultItem and filed under its asset category.
        foreach (DungeonRewardData reward in resultData.RewardList)
        {
            //報酬アイテム紐付け情報作成
            var rItem = new ResultItem(reward);
            AddResultItem(rItem);
        }
    }

    /// <summary>
    /// 報酬ボックス作成
    /// </summary>
    /// <param name="_item"></param>
    private void AddResultItem(ResultItem _item)
    {
        // Appends to the category's existing list, or creates a one-item list for a category seen
        // for the first time.
        if (m_resultItemList.ContainsKey(_item.AssetCategory))
        {
            //所有リストに追加
            m_resultItemList[_item.AssetCategory].Add(_item);
        }
        else
        {
            var itemList = new List<ResultItem>();
            itemList.Add(_item);
            //所有リストに追加
            m_resultItemList.Add(_item.AssetCategory, itemList);
        }
    }
	/// <summary>
	/// カウントアップアニメーション
	/// </summary>
	private void CountUpAnimation(UILabel label, string format, int from, int to, System.Action cb = null)
	{
		// A null format falls back to showing the bare number.
		if (format == null)
		{
			format = "{0}";
		}

        // iTween drives a float from `from` to `to` over 1.5 seconds on this object. Each update
        // writes the rounded-up value, so 100.2 shows as 101. Completion writes the exact `to`, so
        // the final label does not depend on the last update frame, and then runs cb.
        var arg1 = iTween.Hash(
            "name",            "StageClear",
            "from",             from,
            "to",               to,
            "time",             1.5f,
            "onupdate",      new System.Action<float>((value) =>
            {
                label.text = string.Format(format, System.Math.Ceiling(value));
            }),
            "onupdatetarget", this.gameObject,
            "oncomplete",     new System.Action<float>((value) =>
            {
                label.text = string.Format(format, to);

				if (cb != null)
					cb();
            }),
            "oncompletetarget", this.gameObject
            );

        iTween.ValueTo(this.gameObject, arg1);
	}


    /// <summary>
    /// 対戦相手の編成詳細ボタンタップ
    /// </summary>
    public void OnTapEnemyPartyDetail()
    {
        // Ignored while another popup opened from this window is still up.
        if (m_isLock)
        {
            return;
        }

        if (EnemyData == null)
        {
            return;
        }

        // The lock is held until PopupPartyDetail's close callback clears it.
        m_isLock = true;

        List<Dictionary<string, object>> monsterDataList = new List<Dictionary<string, object>>();
        Dictionary<string, object> monsterParam;
        // One parameter set per enemy unit, in unitData order.
        foreach (gb2PlayerUnit playerUnit in EnemyData.unitData)
        {
            monsterParam = new Dictionary<string, object>()
            { 
                { "MonsterId", playerUnit.monsterID },
                { "MonsterLv", playerUnit.monsterLv },
                { "Soul", playerUnit.soul },
                { "IsArousal", playerUnit.checkArousal() },
                { "exUnlock", playerUnit.checkLearnExAbility() },
                { "MonsterSkinId", playerUnit.monsterSkinID },
            };
            monsterDataList.Add(monsterParam);
        }


        // 転花石
        List<Dictionary<string, object>> artifactDataList = new List<Dictionary<string, object>>();
        Dictionary<string, object> artifactParam, nullArtifactParam;
        List<BattleArtifactData> artifactList = EnemyData.artifactData.artifactList;
        // Always produces exactly four artifact entries, indexed 0 to 3. Missing slots get
        // artifactId 0 and level 0, so with 2 artifacts, indices 2 and 3 are placeholders.
        for (int i = 0; i < 4; ++i)
        {
            bool existArtifact = true;
            if (artifactList == null || artifactList.Count <= i || artifactList[i] == null)
            {
                existArtifact = false;
            }

            if (existArtifact)
            {
                artifactParam = new Dictionary<string, object>()
                {
                    { "index", i },
                    { "artifactId", artifactList[i].ArtifactId },
                    { "level", artifactList[i].Level },
                    { "iconType", WidgetArtifactIcon.TYPE.PARTY_DETAIL },
                    { "viewBf", 67 },
                    
                };
                artifactDataList.Add(artifactParam);
            }
            else
            {
                nullArtifactParam = new Dictionary<string, object>()
                {
                    { "index", i },
                    { "artifactId", 0 },
                    { "level", 0 },
                    { "iconType", WidgetArtifactIcon.TYPE.PARTY_DETAIL },
                    { "viewBf", 16 },
                };
                artifactDataList.Add(nullArtifactParam);
            }
        }


        List<Dictionary<string, object>> weaponDataList = new List<Dictionary<string, object>>();
        Dictionary<string, object> weaponParam, nullWeaponParam;
        // Weapons are taken from the first four units by index. A missing unit or weapon gives a
        // placeholder with weaponId 0 and soul 0 and no iconType.
        for (int i = 0; i < 4; ++i)
        {
            bool existWeapon = true;
            battlePlayerUnitWeaponData weaponData = null;
            if (EnemyData.unitData == null || EnemyData.unitData.Length <= i || EnemyData.unitData[i] == null)
            {
                existWeapon = false;
            }
            else
            {
                weaponData = EnemyData.unitData[i].equipWeaponData;
                if (weaponData == null)
                {
                    existWeapon = false;
                }
            }

            if (existWeapon)
            {
                weaponParam = new Dictionary<string, object>()
                {
                    { "weaponId", weaponData.getEquipWeaponId() },
                    { "soul", weaponData.getEquipWeaponSoul() },
                    { "iconType", WidgetWeaponIcon.TYPE.PARTY_DETAIL }
                };
                weaponDataList.Add(weaponParam);
            }
            else
            {
                nullWeaponParam = new Dictionary<string, object>() 
                { 
                    { "weaponId", 0 },
                    { "soul", 0 }
                };
                weaponDataList.Add(nullWeaponParam);
            }
        }

        // The popup receives the enemy's user id, the three lists and whether the opponent is a
        // CPU.
        Dictionary<string, object> param = new Dictionary<string, object>()
        {
            { "userId", EnemyData.playerUserId },
            { "MonsterDataList", monsterDataList },
            { "ArtifactDataList", artifactDataList },
            { "WeaponDataList", weaponDataList },
            { "IsCpu", EnemyData.m_isNpc }
        };

        UIManager.ShowModal("PopupPartyDetail", param, (Dictionary<string, object> result) =>
        {
            m_isLock = false;
        }, false);
    }

    /// <summary>
    /// ギルドボタンをタップ
    /// </summary>
    public void OnTapGuildBtn()
    {
        if (m_isLock)
        {
            return;
        }

        if (m_guildBtnType == GUILD_BTN_TYPE.NONE)
        {
            return;
        }

        // Repeats the checks made in SetupGuild, because the branches below index PlayUserList[0].
        DungeonResultData resultData = masterDataManager.Instance.worldQuestData.dungeonResultData;
        if (resultData == null)
        {
            return;
        }

        if (resultData.PlayUserList.Count == 0)
        {
            return;
        }

        // The lock is held until the opened popup's close callback clears it.
        m_isLock = true;
        if (m_guildBtnType == GUILD_BTN_TYPE.JOIN)
        {
            // Builds a join request for PlayUserList[0]'s guild. Id, name, frame and title come
            // from EnemyData; level and leader monster come from PlayUserList[0].
            userData user = new userData(
                EnemyData.playerUserId, 
                resultData.PlayUserList[0].Level,
                EnemyData.playerName,
                EnemyData.playerFrameId,
                EnemyData.playerTitleId,
                resultData.PlayUserList[0].LeaderMonster
            );
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                { "GuildId", resultData.PlayUserList[0].GuildId },
                { "ReqType", PopupGuildRequest.REQUEST_TYPE.JOIN_REQ },
                { "UserData", user }
            };
            UIManager.ShowModal("PopupGuildRequest", param, (Dictionary<string, object> result) =>
            {
                m_isLock = false;
            }, false);
        }
        else if (m_guildBtnType == GUILD_BTN_TYPE.INVITE)
        {
            // Builds an invite target from EnemyData plus the level, leader monster and trophy
            // count of PlayUserList[0].
            GuildMemberData member = new GuildMemberData(
                EnemyData.playerUserId,
                EnemyData.playerName,
                resultData.PlayUserList[0].Level, 
                resultData.PlayUserList[0].LeaderMonster,
				EnemyData.playerArenaClassId,
                EnemyData.playerFrameId,
                EnemyData.playerTitleId,
                resultData.PlayUserList[0].TrophyNum
            );
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                { "GuildMember", member }
            };
            UIManager.ShowModal("PopupGuildMemberInvite", param, (Dictionary<string, object> result) =>
            {
                m_isLock = false;
            }, false);
        }
    }
}
