/*
 * Runs the divine palace screen: it loads the completion data when it is missing or flagged stale,
 * downloads any missing images for the main monster's category, then builds the UI and plays an
 * entry sequence. SetupUI starts four coroutines at once. Each one polls m_currentState until it
 * equals its own State value, does its work (first-time help, trophy reward claim, series reward
 * claim, evolution), and then calls NextState to hand control to the next one. EnterAnimation
 * starts the chain from ENTERING. Reaching FREE unlocks touch input and the click handlers, which
 * ignore clicks until then. The trophy and series claim paths share m_rewardItemList, and the
 * trophy setup, entry animation and trophy label methods share m_beforeTrophies and
 * m_currentTrophies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenDivinePalace : UIScreen
{
	/// <summary>
	/// The member order is the order of the entry sequence, because NextState just increments the
	/// enum, so reordering or inserting members changes which coroutine runs when.
	/// </summary>
	public enum State
	{
		ENTERING,
		WEB_HELP,
		GET_REWARD,
		GET_SERIES_REWARD,
		CHECK_EVOLVE,
		FREE
	}

    /// <summary>
    /// Series ids are grouped in blocks of this size that share one banner texture: ids 1 to 3 map
    /// to key 1, ids 4 to 6 to key 4, and so on.
    /// </summary>
    public const int DIVINE_TEXTURE_SPLIT = 3;

    /// <summary>
    /// Keyed by the first series id of each block; filled by LoadSeriesTextures and read by
    /// GetSeriesBannerTexture.
    /// </summary>
    private Dictionary<int, Texture> m_textureMap = new Dictionary<int, Texture>();

	[Header("Rewards")]
	[SerializeField]
	private GameObject m_nextRewardWrap;
	[SerializeField]
	private GameObject m_noRewardWrap;
	[SerializeField]
	private Transform m_nextRewardItemLocator;
	[SerializeField]
	private UILabel m_nextRewardTrophyCount;
	[SerializeField]
	private UILabel m_nextRewardTitle;
	[SerializeField]
	private UILabel m_nextRewardMessage;
	[SerializeField]
	private GameObject m_newRewardMarker;

	[SerializeField]
	[Header("Trophy")]
	private UILabel m_trophyCount;
	[SerializeField]
	private UILabel m_trophyDifference;
	/// <summary>
	/// Every entry receives the same trophy item texture in SetupTrophies.
	/// </summary>
	[SerializeField]
	private UITexture[] m_trophyTextures;
	/// <summary>
	/// Indexed in step with EventCompletion.GetPreviousMonsters, so it needs at least as many
	/// entries as that array can hold.
	/// </summary>
	[SerializeField]
	private UITexture[] m_trophyMonsters;
	/// <summary>
	/// Also indexed by previous-monster position; EnterAnimation skips an index past the end of
	/// this array or a null clip.
	/// </summary>
	[SerializeField]
	private AnimationClip[] m_trophyMonstersAnimations;

	[Header("Recommend")]
	[SerializeField]
	private GameObject m_recommendWrap;
	[SerializeField]
	private Transform m_recommendIconLocator;
	[SerializeField]
	private UILabel m_recommendMessage;

	[SerializeField]
    [Header("Animation")]
    private AnimationClip m_enterAnimation;
	[SerializeField]
	private AnimationClip m_trophyAnimation;
	[SerializeField]
	private AnimationClip m_trophyAnimationEnd;
	[SerializeField]
	private AnimationClip m_firstTimeAnimation;
	[SerializeField]
	private AnimationClip m_evolveAnimation;


	[Header("Other")]	
	[SerializeField]
	private UITexture m_mainMonster;
	[SerializeField]
	private Collider m_mainMonsterCollider;
    [SerializeField]
	private UITexture m_mainMonsterShadow;
	[SerializeField]
	private UITexture m_evolveMaterial;
	[SerializeField]
	private UITexture m_nextEvolve;
	[SerializeField]
	private UITexture m_finalEvolve;
	[SerializeField]
	private UITexture m_titleImage;
	[SerializeField]
	private UITexture[] m_backgrounds;
    [SerializeField]
    private UILabel m_rankingLabel;

	[SerializeField]
    [Header("Banner")]
	private GameObject m_bannerWrap;

	/// <summary>
	/// Seconds EnterAnimation waits after the screen transition ends before playing clips.
	/// </summary>
	[SerializeField]
	private float m_startAnimationDelay = 0.5f;
	/// <summary>
	/// Seconds CheckForHelp waits before showing the first-time popups.
	/// </summary>
	[SerializeField]
	private float m_waitTillHelpStart = 0.5f;
	/// <summary>
	/// Duration of the label count-up from m_beforeTrophies to m_currentTrophies in
	/// IncreaseTrophies.
	/// </summary>
	[SerializeField]
	private float m_trophyIncreaseTime = 1f;
	/// <summary>
	/// Duration of the "(+n)" count-down in DecreaseAddedTrophies.
	/// </summary>
	[SerializeField]
	private float m_trophyDecreaseTime = 1f;

	/// <summary>
	/// Holds whichever claim batch is in progress. The trophy batch is replaced by the series batch
	/// only after the trophy claim has called NextState, so the two never overlap.
	/// </summary>
	private List<EventCompletionRewardItem> m_rewardItemList;
	/// <summary>
	/// Trophy count stored locally at the previous visit; compared with m_currentTrophies to decide
	/// whether the gain animation plays.
	/// </summary>
	private int m_beforeTrophies = 0;
	/// <summary>
	/// Trophy count from the server profile when one is available, else the stored count.
	/// </summary>
	private int m_currentTrophies = 0;
	/// <summary>
	/// Set true while a modal is open and cleared by that modal's close callback; CheckForHelp
	/// polls it to wait for the player.
	/// </summary>
	private bool m_popupLock = false;
	/// <summary>
	/// When true, the first-time clip and help popups replace the trophy gain animation.
	/// </summary>
	private bool m_isFirstTime = false;
	/// <summary>
	/// Touch stays disabled until OnEnterFree, so the reward preview can't be opened during the
	/// sequence.
	/// </summary>
	private DropItemObject m_rewardDropItem;

	[SerializeField]
	private State m_currentState = State.ENTERING;

	private WindowIndicator indicator;

    // Extra reward
    int                                          m_exDataIdx = 0;
    /// <summary>
    /// Weapon asset value mapped to how many rewards of that value in the current claim are not yet
    /// shown; rebuilt in ClaimSuccess.
    /// </summary>
    Dictionary<int, int>                         m_exWpnData = new Dictionary<int, int>();
    /// <summary>
    /// Extra weapon data from the last claim response; it keeps the previous list when the response
    /// has none.
    /// </summary>
    List<ExtraRewardWeapon>                      exRewardWeapons = new List<ExtraRewardWeapon>();

	public State GetState() { return m_currentState; }

	/// <summary>
	/// Entry point of the screen: sets up state, then starts either the data fetch or the asset
	/// check, both of which end in InitComplete.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// Stays LOADING until InitComplete marks the screen READY.
		m_state = UIState.LOADING;

		// The main monster can't be tapped until the sequence reaches FREE.
		m_mainMonsterCollider.enabled = false;
        // First time only when the how-to flag was never saved and the user holds no trophy items.
        m_isFirstTime = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_SEEN_HOWTO,0) == 0 &&
                        !(masterDataManager.Instance.userDataInfo.GetItemCount((int)AssetTable.ITEM.ITEM_TROPHY) > 0); //If they already have a trophy, they probably played before
		
		m_currentState = State.ENTERING;
		// Refetches completion data when none is loaded or the out-of-palace flag is set. The
		// fetch's success callback is CheckForMonsterAssets, so both branches meet there.
		if (!masterDataManager.Instance.userCompletionData.IsDataAvailable() || 
			masterDataManager.Instance.userCompletionData.outOfDivinePalaceFlg)
		{
			DivinePalaceAPI();
		}	
		else
		{
			CheckForMonsterAssets();		
		}

		// フッターヘッダーの設定
		indicator = UIManager.ShowCommonWindow( "WindowIndicator", null, null ) as WindowIndicator;
		ToogleHeaderFooterMember(false);

		//use chat for played user only
		Singleton<ChatManager>.Instance.Init();
		if (indicator != null && indicator.footer != null)
			indicator.footer.SetChatUI();

		// The new-reward marker shows until OnClick_RewardList saves the pref as 1.
		UIUtil.SetActive(m_newRewardMarker, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.DIVINE_PALACE_REWAD_NEW) == 0);
	}

	/// <summary>
	/// Collects every monster in the main monster's category that has no local image, so later
	/// evolution textures are already present.
	/// </summary>
	private void CheckForMonsterAssets()
	{
		List<int> monstersToDownload = new List<int>();
		EventCompletionProfile profile = masterDataManager.Instance.userCompletionData.GetEventProfile();
		if(profile != null && profile.MainMonsterId > 0)
		{
			monsterMasterData mainMonsterData = masterDataManager.Instance.getMonsterMasterData(profile.MainMonsterId);
			int monsterCategoryId = mainMonsterData.MonsterCategoryId;
			List<MonsterTable.MonsterData> categoryMonsters = MasterDataAssets.GetMonsterRecordsByCategory(monsterCategoryId);
			foreach(MonsterTable.MonsterData monster in categoryMonsters)
			{
				if(!MonsterManager.IsMonsterImageExists(monster.MonsterId))
				{
					monstersToDownload.Add(monster.MonsterId);
				}
			}
		}
		if(monstersToDownload.Count > 0)
			{
				APIAccessParameter parameter = new APIAccessParameter();
				parameter.m_naMonsterIdsForConsume = monstersToDownload.ToArray();
				// Callbacks are passed by method name as strings, so renaming InitComplete or this
				// method breaks the link; the second name points back to this method.
				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE,this,"InitComplete","CheckForMonsterAssets",parameter);
			}
		else
			{
				// Nothing to download, so setup continues in the same call.
				InitComplete();
			}
	}

	/// <summary>
	/// Shows or hides the header/footer. Each time it runs while artifact summoning is allowed, it
	/// also relabels the gacha footer icon.
	/// </summary>
	protected void ToogleHeaderFooterMember(bool flag)
	{
		if( indicator != null ){
			UIUtil.SetActive(indicator, flag);
			if( Singleton<ArtifactManager>.Instance.CheckGachable() == ArtifactManager.GACHABLE.ALLOW ){
				indicator.footer.ChangeIcon(Footer.ICON_IDX.GACHA, "footer_gnavi_summon_artifact");
				indicator.footer.ChangeText(Footer.ICON_IDX.GACHA, UIManager.LocalizeKey("TOPPAGE_SUMMON_AND_ARTIFACT", string.Empty));
			}
		}
	}

	private void DivinePalaceAPI()
	{
		// The success callback moves on to the asset check, and the second callback name re-enters
		// this method.
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_DATA,
								this,
								"CheckForMonsterAssets",
								"DivinePalaceAPI" ); //Don't need to pass an APIParameters right now
	}

	/// <summary>
	/// Waits until every UI transition has finished, plus one more frame, before switching to the
	/// world map screen.
	/// </summary>
	private IEnumerator ReturnToWorld()
	{
		m_state = UIState.READY;
		while(UIManager.IsInTransition())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		WorldMapStaticInterface.ChangeScreenToCurrentWorld(null,null);
	}

	/// <summary>
	/// SetupUI must run before EnterAnimation because the animation choice reads the trophy counts
	/// and first-time flag that SetupUI's helpers prepare.
	/// </summary>
	private void InitComplete()
	{
		SetupUI();
		StartCoroutine(EnterAnimation());
		m_state = UIState.READY;
	}

	/// <summary>
	/// Moves to the next State and clamps at FREE. Any call that lands on FREE runs OnEnterFree,
	/// including a call made when the state is already FREE.
	/// </summary>
	private void NextState()
	{
		m_currentState++;
		if(m_currentState > State.FREE)
		{
			m_currentState = State.FREE;
		}
		if(m_currentState == State.FREE)
		{
			OnEnterFree();
		}
	}

	/// <summary>
	/// Unlocks the reward preview and main monster tap, then requests the ranking list so the
	/// player's own rank can be shown.
	/// </summary>
	private void OnEnterFree()
	{
		if(m_rewardDropItem != null)
		{
			m_rewardDropItem.setTouchenabled(true);
		}
		m_mainMonsterCollider.enabled = true;
		
		int [] dungeonResultFilter = new int [] {1};
		// The same request setup is used by OnClick_OpenRanking.
		RankingManager.Instance.SetupRequestData(1, 999, dungeonResultFilter, 1, 
											10, 1, 
											5, 5, null);
		
		APIAccessParameter param = new APIAccessParameter();
		param.m_RankingRequestData = RankingManager.Instance.RequestData;
		APIAgent.Instance.Access(	APIAccessId.ID.API_RANKING_LIST,
									this,
									"GetRankingSuccess",
									"GetRankingFail",
									param );
	}

	/// <summary>
	/// Looks for the entry flagged as the player's own and writes its rank with group separators,
	/// e.g. rank 12345 shows as 12,345 under an English culture; if several entries are flagged,
	/// the last one wins.
	/// </summary>
	private void GetRankingSuccess()
	{
		RankingInfo info = masterDataManager.Instance.rankingInfo;
		if(info != null)
		{
			if(info.RankingDataList != null)
			{
				foreach(RankingData data in info.RankingDataList)
				{
					if(data.self)
					{
						string text = UIManager.LocalizeKey("RANKING_UNIT");
						m_rankingLabel.text = UIUtil.Format(text, data.rank.ToString("n0"));
					}
				}
			}
		}

	}

	/// <summary>
	/// On failure the rank label keeps whatever it showed before.
	/// </summary>
	private void GetRankingFail()
	{
	}

	/// <summary>
	/// Lazily loads the banner textures and maps a series id to its block key, then returns that
	/// texture or null when the block has none.
	/// </summary>
	public Texture GetSeriesBannerTexture(int seriesId)
	{
        // If the series data is empty, the map stays empty and every call triggers a new load
        // attempt.
        if(m_textureMap.Count <= 0)
        {
            LoadSeriesTextures();
        }

		// Integer division snaps the id to its block: seriesId 5 gives (4 / 3) * 3 + 1 = 4, and
		// seriesId 3 gives (2 / 3) * 3 + 1 = 1.
		int indexId = ((seriesId-1) / DIVINE_TEXTURE_SPLIT) * DIVINE_TEXTURE_SPLIT + 1;

        if(m_textureMap.ContainsKey(indexId))
        {
            return m_textureMap[indexId];
        }

        return null;
	}

    /// <summary>
    /// Rebuilds m_textureMap from the current series list, loading one texture per block no matter
    /// how many series fall in it.
    /// </summary>
    void LoadSeriesTextures()
    {
        EventCompletionSeriesData data = masterDataManager.Instance.userCompletionData.GetSeriesData();
        m_textureMap.Clear();
        if (data == null) return;
        foreach(EventCompletionSeriesItem item in data.SeriesList)
        {
            int id = ((item.Id - 1) / DIVINE_TEXTURE_SPLIT) * DIVINE_TEXTURE_SPLIT + 1;
            // Later series in an already-loaded block are skipped, so each texture is loaded once.
            if (!m_textureMap.ContainsKey(id))
            {
                Texture texture = EventCompletion.LoadSeriesTexture(id);
                m_textureMap[id] = texture;
            }
            
        }
    }

	/// <summary>
	/// Fills every panel, then starts the four state coroutines in the same frame; each one waits
	/// for its own state, so the start order doesn't matter.
	/// </summary>
	private void SetupUI()
	{
        //Assets
        AssetManager.DivinePalace.SetTexture(m_titleImage, "DivinePalaceLogo");
        Texture bgTexture = AssetManager.DivinePalace.GetTexture("Single_DivinePalace_Bg");
        if(bgTexture != null)
        {
            foreach(UITexture texture in m_backgrounds)
            {
                texture.mainTexture = bgTexture;
            }
        }
        GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_DIVINE_PALACE, -1, 0, 0, true, true);



        //Monster

        //Note. The main monster id, doesn't work the same way the episode monster does. 
        //In the case of the Episode Monster, once obtained it will never change (even in case of evolution) so that players can
        //retrieve their favorite monsters by getting trophies
        //The main monster changes constantly, so it is refreshed here before use

        if (masterDataManager.Instance.userCompletionData.GetEventProfile() != null)
            masterDataManager.Instance.userCompletionData.GetEventProfile().UpdateMainMonsterId();
		// Read again after UpdateMainMonsterId so the textures use the refreshed id.
		EventCompletionProfile profile = masterDataManager.Instance.userCompletionData.GetEventProfile();
		if(profile != null && profile.MainMonsterId > 0)
		{
			MonsterManager.SetMonsterTexture(profile.MainMonsterId, m_mainMonster);
			MonsterManager.SetMonsterTexture(profile.MainMonsterId, m_mainMonsterShadow);

			monsterMasterData mainMonsterData = masterDataManager.Instance.getMonsterMasterData(profile.MainMonsterId);

			// The final-form preview is set only when the main monster is not already its last
			// evolution.
			if(mainMonsterData != null && mainMonsterData.LastEvolutionMonsterId > 0 && mainMonsterData.MonsterId != mainMonsterData.LastEvolutionMonsterId)
			{
				MonsterManager.SetMonsterTexture(mainMonsterData.LastEvolutionMonsterId, m_finalEvolve);
			}
		}

		// The banner is visible only when the astral area is open.
		UIUtil.SetActive(m_bannerWrap, masterDataManager.Instance.astralOpenFlg);

        // Loads the banner textures before any popup can ask for them through
        // GetSeriesBannerTexture.
        LoadSeriesTextures();
        SetupTrophies();
        SetupRewards();
        SetupRecommend();

        StartCoroutine(CheckForHelp());
		StartCoroutine(CheckForRewards());
		StartCoroutine(CheckForSeriesCompleteRewards());
		StartCoroutine(CheckForEvolve());
	}

	/// <summary>
	/// Shows the next unearned reward and how many trophies are still needed, or swaps to the
	/// no-reward panel when every reward is complete.
	/// </summary>
	private void SetupRewards()
	{
		EventCompletion completionData = masterDataManager.Instance.userCompletionData;
		EventCompletionRewardData data = completionData.GetRewardData();
		if(m_nextRewardWrap != null && data != null)
		{
			EventCompletionRewardItem next = data.GetNextIncompleteRewardItem();
			if(next != null)
			{
				DropItem item = new DropItem((AssetData.CATEGORY)next.AssetCategoryId, next.AssetValue, next.Message, DropItem.ITEM_STATE.NONE, 0);
				item.Num = next.AssetNum;

				EventCompletionProfile profile = completionData.GetEventProfile();
				// Remaining trophies, clamped at zero: a reward needing 50 with 32 held shows 18,
				// and 60 held shows 0.
				int numToGo = Mathf.Max(next.RequiredAssetNum - (profile != null ? profile.CurrentTrophies : 0),0);

                m_nextRewardTrophyCount.text = string.Format(UIManager.LocalizeKey("ITEM_NUM"), numToGo);
				m_nextRewardTitle.text = next.Title;
				m_nextRewardMessage.text = next.Message;

				Dictionary<string, object> option = new Dictionary<string, object>();
				option.Add("DropItem", item);
				option.Add("IsUseText", true);
				option.Add("IsMonsterInfoRebirthTab", true);
				// The drop item widget is created under the locator each time this runs.
				UIBase obj = UIManager.LoadCommonWidget("DropItemObject", option, m_nextRewardItemLocator, true);
				m_rewardDropItem = obj.transform.GetComponent<DropItemObject>();
				m_rewardDropItem.setTouchenabled(false); //disable this until divine palace is free_mode
			}
			else
			{
				m_nextRewardWrap.SetActive(false);
				m_noRewardWrap.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Decides the before and current trophy counts, saves the current count for the next visit,
	/// and sets the label to the value the entry animation starts from.
	/// </summary>
	private void SetupTrophies()
	{
		//Set Texture
		UnityEngine.Texture texture = AssetManager.GetItemTexture((int)AssetTable.ITEM.ITEM_TROPHY);
		foreach(UITexture tex in m_trophyTextures)
		{
			tex.mainTexture = texture;
		}
		if(m_trophyDifference != null)
		{
			m_trophyDifference.gameObject.SetActive(false);
		}
		// Both counts start at the stored value, so without a profile no gain is detected.
		m_beforeTrophies = m_currentTrophies = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_BEFORE_TROPHIES,0);
		 //Get Actual Trophy Count From Server Json
        EventCompletion eventData = masterDataManager.Instance.userCompletionData;
        if (eventData != null && m_trophyCount != null)           
        {
            EventCompletionProfile profile = eventData.GetEventProfile();
            if (profile != null)        
            {
				m_currentTrophies = profile.CurrentTrophies;
				// Keeps the user item data's trophy count equal to the server profile.
				masterDataManager.Instance.userDataInfo.TrophyCount = m_currentTrophies; //sync with profile
			}
		}

		//we weren't here when we got trophies 
		if(m_beforeTrophies <= 0 && m_currentTrophies > 0)
		{
			// With no stored count, such as the first visit after earning trophies, the counts are
			// made equal so no gain animation plays.
			m_beforeTrophies = m_currentTrophies;
		}

		//something weird happened
		if(m_beforeTrophies > m_currentTrophies)
		{
			// When the stored count is above the server count, both the stored value and
			// m_beforeTrophies are reset to 0; the next visit then takes the first-visit branch
			// above.
			ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_BEFORE_TROPHIES,0);
			ClientDataMgr.SaveAll();
			m_beforeTrophies = 0;
		}
		else
		{
			// For example, stored 10 and server 15 save 15 here, so the next visit starts with no
			// gain.
			ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_BEFORE_TROPHIES, m_currentTrophies);
			ClientDataMgr.SaveAll();
		}

		int displayCount = m_currentTrophies;
        
		if(m_isFirstTime)
		{
			//ok
		}
		else if(m_beforeTrophies < m_currentTrophies)
		{
			// Shows the old count so IncreaseTrophies can count up to the new one, e.g. from 10 to
			// 15.
			displayCount = m_beforeTrophies;;
			
			int[] prevMonsters = EventCompletion.GetPreviousMonsters();
			if(prevMonsters != null)
			{
				for(int i = 0; i < prevMonsters.Length; i++)
				{
					// Each previous monster goes to the trophy monster slot at the same index.
					MonsterManager.SetMonsterIconTexture(prevMonsters[i], m_trophyMonsters[i]);
				}
			}
		}
		
		UIUtil.SetText(m_trophyCount, string.Format(UIManager.LocalizeKey("ITEM_NUM"), displayCount));
	}

	private void SetupRecommend()
	{
		if(masterDataManager.Instance.userCompletionData.RecommendSeries > 0)
		{
			m_recommendMessage.text = masterDataManager.Instance.userCompletionData.RecommendMessage;
			MonsterIconLight icon = UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_recommendIconLocator, true) as MonsterIconLight;
			icon.SetMonster(masterDataManager.Instance.userCompletionData.RecommendMonster, true, false, false);
		}
		else
		{
			m_recommendWrap.SetActive(false);
		}
	}

	/// <summary>
	/// Builds a clip queue: the first-time clip, the trophy gain clips (start, one per previous
	/// monster, end), or the plain entry clip. The queue then plays in order, each clip waiting for
	/// the one before to finish.
	/// </summary>
	private IEnumerator EnterAnimation()
	{
		Queue<AnimationClip> clipQueue = new Queue<AnimationClip>();
		if(m_isFirstTime)
		{
			clipQueue.Enqueue(m_firstTimeAnimation);
		}
		else if(m_beforeTrophies < m_currentTrophies)
		{
			clipQueue.Enqueue(m_trophyAnimation);
			int[] monsters = EventCompletion.GetPreviousMonsters();
			if(monsters != null)
			{
				for(int i = 0; i < monsters.Length; i++)
				{
					if(i < m_trophyMonstersAnimations.Length && m_trophyMonstersAnimations[i] != null)
					{
						clipQueue.Enqueue(m_trophyMonstersAnimations[i]);
					}
				}
			}
			clipQueue.Enqueue(m_trophyAnimationEnd);
		}
		else
		{
			clipQueue.Enqueue(m_enterAnimation);
		}

		if(m_animation != null && clipQueue.Count > 0)
		{
			// Samples the first clip at time 0 and disables the animation, so the screen shows
			// that clip's first frame while the transition runs.
			AnimationClip first = clipQueue.Peek();
			m_animation.Play(first.name);
			m_animation[first.name].time = 0f;
			m_animation.Sample();
			m_animation.enabled = false;
			while(UIManager.IsInTransition())
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(m_startAnimationDelay);
			m_animation.enabled = true;
			// Stop clears the sampled pose before the queued clips start playing.
			m_animation.Stop();

			while(clipQueue.Count > 0)
			{
				AnimationClip playClip = clipQueue.Dequeue();
				m_animation.Play(playClip.name);

				while(m_animation.isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}
			}

			// Clears the previous monsters so the same gain clips don't replay next visit, then
			// moves from ENTERING to WEB_HELP.
			EventCompletion.ResetPreviousMonsters();
			NextState();
		} 
        else
		{
			// Without an Animation component, the sequence still waits for the transition and
			// delay before moving on.
			while(UIManager.IsInTransition())
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(m_startAnimationDelay);
			NextState();
		}
	}

	//Called by animation event
	public void PlayNextTrophyAnimation()
	{
	}

	/// <summary>
	/// Evolves the main monster through the server while it is evolvable. The state stays
	/// CHECK_EVOLVE until no evolution is left, so each re-entry passes the wait loop at once.
	/// </summary>
	private IEnumerator CheckForEvolve()
	{
		while(m_currentState != State.CHECK_EVOLVE)
		{
			yield return new WaitForEndOfFrame();
		}

		if(masterDataManager.Instance.userCompletionData.GetEventProfile() == null)
		{
			NextState();
			yield break;
		}
		userMonsterData umd = masterDataManager.Instance.userMonster.GetUserMonsterData(masterDataManager.Instance.userCompletionData.GetEventProfile().MainMonsterId);
		if(umd == null)
		{
			// The error is logged and the sequence still advances to FREE through the else branch.
			Debug.LogError("User does not have monster: " + masterDataManager.Instance.userCompletionData.GetEventProfile().MainMonsterId);
		}
		if(umd != null && umd.IsEvolvable)
		{
			APIAccessParameter param = new APIAccessParameter();
			param.m_nMonsterTargetId = umd.UserMonsterId;
			param.m_nMonsterId = umd.MonsterId;
			
			// Success plays the evolution and re-enters this method; an error also re-enters it,
			// which sends the same request again.
			APIAgent.Instance.Access(	APIAccessId.ID.MONSTER_EVOLUTION,
										this,
										"EvolveSuccess",
							            "EvolveError" , param);

		}
		else
		{
			NextState();
		}
	}

	private void EvolveSuccess()
	{
		StartCoroutine(DoEvolveAnimation());
	}

	private void EvolveError()
	{
		StartCoroutine(CheckForEvolve());
	}

	/// <summary>
	/// Fills the material, next-form and final-form textures from the pre-evolution monster, plays
	/// the evolution clip if there is one, then swaps the main monster images and checks for a
	/// further evolution.
	/// </summary>
	private IEnumerator DoEvolveAnimation()
	{
		// Read before UpdateMainMonsterId, so this is the monster being evolved.
		int monsterId = masterDataManager.Instance.userCompletionData.GetEventProfile().MainMonsterId;
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterId);
		MonsterManager.SetEvolutionMaterialIconTexture(mmd.MaterialId, m_evolveMaterial);
		monsterMasterData nextEvolveData = mmd.NextEvolveMonster;
		if(nextEvolveData != null && mmd.MonsterId != nextEvolveData.MonsterId)
		{
			MonsterManager.SetMonsterTexture(nextEvolveData.MonsterId, m_nextEvolve);
		}
        if(nextEvolveData != null && nextEvolveData.LastEvolutionMonsterId > 0 && nextEvolveData.MonsterId != nextEvolveData.LastEvolutionMonsterId)
        {
			MonsterManager.SetMonsterTexture(nextEvolveData.LastEvolutionMonsterId, m_finalEvolve);
		}
		else
		{
			// Cleared when the next form is already the last evolution, so no stale final-form
			// image stays visible.
			m_finalEvolve.mainTexture = null;
		}
		
		if(m_animation != null && m_evolveAnimation != null)
		{
			m_animation.Play(m_evolveAnimation.name);
			// One frame passes so isPlaying reports the new clip before the wait loop checks it.
			yield return new WaitForEndOfFrame();
			while(m_animation.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}
			m_mainMonster.mainTexture = m_nextEvolve.mainTexture;
			m_mainMonster.subTexture = m_nextEvolve.subTexture;

			m_mainMonsterShadow.mainTexture = m_nextEvolve.mainTexture;
			m_mainMonsterShadow.subTexture = m_nextEvolve.subTexture;

			//Synchronize with new main monster id
			masterDataManager.Instance.userCompletionData.GetEventProfile().UpdateMainMonsterId();
			StartCoroutine(CheckForEvolve());
			yield break;
		}
		else 
		{
			m_mainMonster.mainTexture = m_nextEvolve.mainTexture;
			m_mainMonster.subTexture = m_nextEvolve.subTexture;

			m_mainMonsterShadow.mainTexture = m_nextEvolve.mainTexture;
			m_mainMonsterShadow.subTexture = m_nextEvolve.subTexture;

			yield return new WaitForEndOfFrame();

			masterDataManager.Instance.userCompletionData.GetEventProfile().UpdateMainMonsterId();
			StartCoroutine(CheckForEvolve());
			yield break;
		}
	}

	/// <summary>
	/// Copies the next-evolution images onto the main monster and its shadow, the same swap
	/// DoEvolveAnimation makes after its clip.
	/// </summary>
	public void SetMonsterTextureToNextMonster()
	{
        m_mainMonster.mainTexture = m_nextEvolve.mainTexture;
		m_mainMonster.subTexture = m_nextEvolve.subTexture;
	
		m_mainMonsterShadow.mainTexture = m_nextEvolve.mainTexture;
		m_mainMonsterShadow.subTexture = m_nextEvolve.subTexture;
	}

	/// <summary>
	/// On the first visit, shows a popup granting the main monster, then the how-to web page,
	/// waiting for each to close before saving the seen flag; other visits pass straight to
	/// GET_REWARD.
	/// </summary>
	private IEnumerator CheckForHelp()
	{
		while(m_currentState != State.WEB_HELP)
		{
			yield return new WaitForEndOfFrame();
		}
        
        if (m_isFirstTime)
        {
            yield return new WaitForSeconds(m_waitTillHelpStart);
            m_popupLock = true;

			//Show a popup giving the main monster
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("IsTreasure",false);
			UIBase modal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet",args, (x) => { m_popupLock = false; });
			(modal.GetComponent<ModalStageClearItemGet>()).InitDropItem((int)AssetTable.eCategory.MONSTER, 
																	 masterDataManager.Instance.userCompletionData.GetEventProfile().MainMonsterId,
																	  1,
																	  string.Empty);
			while(m_popupLock)
			{
				yield return new WaitForEndOfFrame();
			}

            // This works because OnClick_Help also accepts the WEB_HELP state; it sets m_popupLock
            // again for the wait below.
            OnClick_Help();
            while (m_popupLock)
            {
                yield return new WaitForEndOfFrame();
            }
            
			// Saved only after both popups close, so leaving early shows them again next visit.
			ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_SEEN_HOWTO,1);
            ClientDataMgr.SaveAll();
        }

		NextState();
	}

	/// <summary>
	/// Claims every unclaimed trophy reward in one request. On the request path the state stays
	/// GET_REWARD until ClaimSuccess's display chain or ClaimFail calls NextState.
	/// </summary>
	private IEnumerator CheckForRewards()
	{
		while(m_currentState != State.GET_REWARD)
		{
			yield return new WaitForEndOfFrame();
		}
		EventCompletionRewardData rewardData = masterDataManager.Instance.userCompletionData.GetRewardData();
		if(rewardData != null)
		{
			m_rewardItemList = rewardData.GetUnclaimedRewardItemList();
			if(m_rewardItemList != null && m_rewardItemList.Count > 0)
			{
				//Get / Show them
				APIAccessParameter apiParam = new APIAccessParameter();

				int[] rewardIds = new int[m_rewardItemList.Count];
				for(int i = 0; i < m_rewardItemList.Count; i++)
				{
					Debug.LogWarning("[Divine] Claiming trophy reward: "+m_rewardItemList[i].RewardId);
					rewardIds[i] = m_rewardItemList[i].RewardId;
				}
				apiParam.m_naPresentRecieveIds = rewardIds;

				APIAgent.Instance.Access(	APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD,
											this,
											"ClaimSuccess",
											"ClaimFail" ,apiParam);

				yield break;
			}
		}

		NextState(); //No rewards to get however
		yield break;
	}

	/// <summary>
	/// Same claim flow for series completion rewards, using SeriesClaimSuccess and SeriesClaimFail.
	/// With nothing to claim, the event-complete rewards are still marked received before
	/// advancing.
	/// </summary>
	private IEnumerator CheckForSeriesCompleteRewards()
	{
		while(m_currentState != State.GET_SERIES_REWARD)
		{
			yield return new WaitForEndOfFrame();
		}

		if(masterDataManager.Instance.userCompletionData.GetSeriesData() != null)
		{
			EventCompletionRewardData rewardData = masterDataManager.Instance.userCompletionData.GetSeriesData().RewardData;
			m_rewardItemList = rewardData.GetUnclaimedRewardItemList();

			if(m_rewardItemList != null && m_rewardItemList.Count > 0)
			{
				//Get / Show them
				APIAccessParameter apiParam = new APIAccessParameter();

				int[] rewardIds = new int[m_rewardItemList.Count];
				for(int i = 0; i < m_rewardItemList.Count; i++)
				{
					Debug.LogWarning("[Divine] Claiming series comp reward: "+m_rewardItemList[i].RewardId);
					rewardIds[i] = m_rewardItemList[i].RewardId;
				}
				apiParam.m_naPresentRecieveIds = rewardIds;

				APIAgent.Instance.Access(	APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_SERIES_REWARD,
											this,
											"SeriesClaimSuccess",
											"SeriesClaimFail" ,apiParam);

				yield break;
			}
		}
			masterDataManager.Instance.userCompletionData.SetEventCompleteRewardsReceived();
			NextState(); //No rewards to get however
			yield break;
		
		
	}

	/// <summary>
	/// Counts the trophy label up from m_beforeTrophies to m_currentTrophies with the localized
	/// number format.
	/// </summary>
	public void IncreaseTrophies()
	{
		string format = UIManager.LocalizeKey("ITEM_NUM");
		m_trophyCount.InterpolateNumbers(m_beforeTrophies, m_currentTrophies, m_trophyIncreaseTime, null, 0, format, GameSoundManager._SOUND_SE._SOUND_SE_NONE);
	}

	public void DecreaseAddedTrophies()
	{
		// Counts the gain down to zero, e.g. 15 - 10 shows "(+5)" falling to "(+0)".
		m_trophyDifference.InterpolateNumbers(m_currentTrophies - m_beforeTrophies , 0, m_trophyDecreaseTime, null, 0, "(+{0:n0})", GameSoundManager._SOUND_SE._SOUND_SE_NONE);
	}

	/// <summary>
	/// Shows the gain only when trophies went up and the label exists.
	/// </summary>
	public void ShowTrophyDifference()
	{
		if(m_currentTrophies > m_beforeTrophies && m_trophyDifference != null)
		{
			m_trophyDifference.gameObject.SetActive(true);
			m_trophyDifference.text = string.Format("(+{0:n0})",m_currentTrophies - m_beforeTrophies);
		}
	}

	/// <summary>
	/// Counts weapon rewards per asset value for the extra weapon animation, then queues every
	/// claimed reward for display one by one.
	/// </summary>
	private void ClaimSuccess()
	{
        m_exDataIdx = 0;
        m_exWpnData.Clear();
        //Get Extra Reward Data
        foreach (EventCompletionRewardItem reward in m_rewardItemList)
        {
            if (reward.AssetCategoryId == (int)ExtraRewardTypeHolder.TYPE.WEAPON && !m_exWpnData.ContainsKey(reward.AssetValue))
            {
                // The first loop only creates keys at 0; the counting loop below adds one per
                // reward, so two rewards with the same weapon value give a count of 2.
                m_exWpnData.Add(reward.AssetValue,0);
            }
        }

		if(masterDataManager.Instance.userCompPresentInfoData.ExtraReward != null 
			&& masterDataManager.Instance.userCompPresentInfoData.ExtraReward.weaponList != null)
        {
            exRewardWeapons = masterDataManager.Instance.userCompPresentInfoData.ExtraReward.weaponList;
        }



		Queue<EventCompletionRewardItem> queue = new Queue<EventCompletionRewardItem>();
		foreach(EventCompletionRewardItem reward in m_rewardItemList)
		{
            if (reward.AssetCategoryId == (int)ExtraRewardTypeHolder.TYPE.WEAPON)
            {
                m_exWpnData[reward.AssetValue]++;
            }
			queue.Enqueue(reward);
		}
		ShowTrophyReward(queue);
	}

	/// <summary>
	/// Shows one reward modal at a time; each close callback shows the next reward, and the empty
	/// queue ends with FinishRewardClaim.
	/// </summary>
	private void ShowTrophyReward(Queue<EventCompletionRewardItem> queue)
	{
		if(queue.Count > 0)
		{
			EventCompletionRewardItem reward = queue.Dequeue();

			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("IsTreasure",false);
			string subtitle = string.Format(UIManager.LocalizeKey("DIVINEPALACE_ITEM_GET"), reward.RequiredAssetNum);
			args.Add("SmallTitle", subtitle);
			UIBase modal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet",args, (x) => 
				{
                if (reward.AssetCategoryId == (int)ExtraRewardTypeHolder.TYPE.WEAPON)
                {
                    if(exRewardWeapons != null && exRewardWeapons.Count > 0)
                    {
                        // Counts down the rewards left for this weapon value; only the last one
                        // shows the weapon animation.
                        if (m_exWpnData.ContainsKey(reward.AssetValue))
                        {
                            m_exWpnData[reward.AssetValue]--;
                        }
                        // With a count of 2, the first close leaves 1 and skips the animation, and
                        // the second leaves 0 and plays it. m_exDataIdx therefore advances once
                        // per distinct weapon value, taking exRewardWeapons in that order.
                        if (m_exWpnData.ContainsKey(reward.AssetValue) && m_exWpnData[reward.AssetValue] > 0)
                        {
                            reward.SetAsReceived();
                            ShowTrophyReward(queue);
                        }
                        else
                        {
                            Dictionary<string, object> extraData = new Dictionary<string, object>();
                            extraData.Add("extraRewardWeapon", exRewardWeapons[m_exDataIdx]);
                            extraData.Add("getType", ModalWeaponGetAnimation.GET_TYPE.PRESENT);

                            UIManager.ShowModalNoBgmFade("ModalWeaponGetAnimation", extraData, (y) => 
                            {
                                m_exDataIdx++;
                                reward.SetAsReceived();
                                ShowTrophyReward(queue);
                            });
                        }
                    }
                    else
                    {
                        reward.SetAsReceived();
                        ShowTrophyReward(queue);
                    }
                   
                }
                else
                {
                    reward.SetAsReceived();
                    ShowTrophyReward(queue);
                }
                
        		});
			(modal.GetComponent<ModalStageClearItemGet>()).InitDropItem(reward.AssetCategoryId, reward.AssetValue, reward.AssetNum,string.Empty);

		}
		else
		{
			FinishRewardClaim();
		}
	}

	/// <summary>
	/// Shows a summary only for two or more rewards, then advances the state. The rewards are
	/// marked received and the list is sorted at once, even while the summary is still open.
	/// </summary>
	private void FinishRewardClaim()
	{
		if(m_rewardItemList.Count > 1) //no need to show summary if only one item
		{
			List<AssetData> newItems = new List<AssetData>();

			foreach(EventCompletionRewardItem reward in m_rewardItemList)
			{
				AssetData data = new AssetData((AssetData.CATEGORY)reward.AssetCategoryId, reward.AssetValue, reward.AssetNum);
                // The description uses the same subtitle text as the reward modal, with its line
                // breaks removed.
                data.Description = string.Format(UIManager.LocalizeKey("DIVINEPALACE_ITEM_GET"), reward.RequiredAssetNum).Replace("\n", string.Empty);
				newItems.Add(data);
			}

			Dictionary<string, object> prizeArgs = new Dictionary<string, object>();
			prizeArgs.Add("DataList", newItems);	
			                  
			UIManager.ShowModal("ModalPrizeOverview", prizeArgs, (x) =>
				{
				  NextState();
				});
		}
		else
		{
			NextState();
		}

		masterDataManager.Instance.userCompletionData.SetTrophyRewardsReceived();

		//Reorder to fix the 'next reward'
		EventCompletionRewardData rewardData = masterDataManager.Instance.userCompletionData.GetRewardData();
		rewardData.SortList();
	}

	/// <summary>
	/// Advances only while still in GET_REWARD, so a late failure callback can't push the sequence
	/// past a later state.
	/// </summary>
	private void ClaimFail()
	{
		if(m_currentState == State.GET_REWARD)
		{
			NextState(); //Make sure to still proceed
		}
	}

	/// <summary>
	/// Series rewards are queued in claim order with no extra weapon handling.
	/// </summary>
	private void SeriesClaimSuccess()
	{
		Queue<EventCompletionRewardItem> queue = new Queue<EventCompletionRewardItem>();
		foreach(EventCompletionRewardItem reward in m_rewardItemList)
		{
			queue.Enqueue(reward);
		}
		ShowSeriesReward(queue);
	}

	/// <summary>
	/// Same one-at-a-time chain as ShowTrophyReward, with confetti, a mission-clear sound and a
	/// subtitle from the reward's parent description.
	/// </summary>
	private void ShowSeriesReward(Queue<EventCompletionRewardItem> queue)
	{
		if(queue.Count > 0)
		{
			EventCompletionRewardItem reward = queue.Dequeue();

			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("IsTreasure",false);
			string subtitle = string.Format(UIManager.LocalizeKey("DIVINEPALACE_ITEM_GET_TROPHY"), reward.ParentDescription);
			args.Add("SmallTitle", subtitle);
			args.Add("UseConfetti", true);
			args.Add("SoundEffect", GameSoundManager._SOUND_SE._SOUND_SE_MAP_MISSION_CLEAR);
			UIBase modal = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet",args, (x) => 
				{
					reward.SetAsReceived();
					ShowSeriesReward(queue); 
				});
			(modal.GetComponent<ModalStageClearItemGet>()).InitDropItem(reward.AssetCategoryId, reward.AssetValue, reward.AssetNum,string.Empty);
		}
		else
		{
			FinishSeriesClaim();
		}
	}

	/// <summary>
	/// Summary for two or more series rewards, then advances the state and marks the event-complete
	/// rewards received.
	/// </summary>
	private void FinishSeriesClaim()
	{
		if(m_rewardItemList.Count > 1) //no need to show summary if only one item
		{
			List<AssetData> newItems = new List<AssetData>();
			
			foreach(EventCompletionRewardItem reward in m_rewardItemList)
			{
				AssetData data = new AssetData((AssetData.CATEGORY)reward.AssetCategoryId, reward.AssetValue, reward.AssetNum);
                data.Description = string.Format(UIManager.LocalizeKey("DIVINEPALACE_ITEM_GET_TROPHY"), reward.ParentDescription).Replace("\n",string.Empty);
				newItems.Add(data);
			}
			
			Dictionary<string, object> prizeArgs = new Dictionary<string, object>();
			prizeArgs.Add("DataList", newItems);	
			
			UIManager.ShowModal("ModalPrizeOverview", prizeArgs, (x) =>
				{
					NextState();
				});
		}
		else
		{
			NextState();
		}
		
		masterDataManager.Instance.userCompletionData.SetEventCompleteRewardsReceived();
	}
	
	/// <summary>
	/// Same guard as ClaimFail, for the series reward state.
	/// </summary>
	private void SeriesClaimFail()
	{
		if(m_currentState == State.GET_SERIES_REWARD)
		{
			NextState(); //Make sure to still proceed
		}
	}
	
	#region Header/Footer

	/// <summary>
	/// Back is ignored until the sequence reaches FREE.
	/// </summary>
	public override void OnBack()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		if(masterDataManager.Instance.userCompletionData != null && masterDataManager.Instance.userCompletionData.AstralIsOpen)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("DefaultSounds",false);
			ToogleHeaderFooterMember(true);			
			// The header/footer is shown while the astral map select is open and hidden again only
			// when the player backs out of it.
			UIManager.ShowModalNoBgmFade("ModalAstralMapSelect", args, (x) =>
				{
				if(UIUtil.GetData(x, "IsBack", false))
					{
						GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_DIVINE_PALACE, -1, 0, 0, true, true);
						ToogleHeaderFooterMember(false);
					}
				});
				
		}
		else
		{
			ToogleHeaderFooterMember(true);
			WorldMapStaticInterface.ChangeScreenToCurrentWorld(null, null);
		}
	}
	#endregion Header/Footer

	#region Footer Click Events
	/// Footer
	public void OnClick_OpenRanking()
	{
		// Rebuilds the same ranking request as OnEnterFree before opening the full ranking list.
		if(m_currentState != State.FREE)
		{
			return;
		}
		int [] dungeonResultFilter = new int [] {1};
		RankingManager.Instance.SetupRequestData(1, 999, dungeonResultFilter, 1, 
											10, 1, 
											5, 5, null);

		string title = UIManager.LocalizeKey("DIVINE_PALACE_TITLE");
		RankingManager.OpenRankingList(EventData.EVENT_TYPE.TROPHY_RANKING,title,false);
	}

	public void OnClick_RewardList()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		UIManager.ShowModal("PopupDivinePalaceReward");

		// The first open saves the pref and hides the new-reward marker for good.
		if(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.DIVINE_PALACE_REWAD_NEW) == 0)
		{
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.DIVINE_PALACE_REWAD_NEW,1);
			TeldevoPrefs.Save();
			UIUtil.SetActive(m_newRewardMarker, false);
		}
	}

	public void OnClick_Profile()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		UIManager.ShowModal("PopupDivinePalaceTrophy");
	}

	public void OnClick_QuickEvent()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		// Does nothing when no series is recommended.
		if(masterDataManager.Instance.userCompletionData.RecommendSeries > 0)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("GoToMonster",masterDataManager.Instance.userCompletionData.RecommendMonster);
			EventCompletionSeriesItem item = masterDataManager.Instance.userCompletionData.CreateSeriesItemFromOpenEvents();
			args.Add("SeriesData", item);
			UIManager.ShowModal("PopupDivinePalaceOrdealDetail", args);
		}
	}

	public void OnClick_SeriesList()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		PopupDivinePalaceOrdeal list = UIManager.ShowModal("PopupDivinePalaceOrdeal") as PopupDivinePalaceOrdeal;
		// Hands this screen to the popup.
		list.SetParent(this);
	}

	public void OnClick_Help()
	{
		// Also allowed in WEB_HELP so CheckForHelp can open it; m_popupLock stays true until the
		// web window closes.
		if(m_currentState == State.FREE || m_currentState == State.WEB_HELP) //Also show it from when this called from auto'd help screen
		{
			m_popupLock = true;
			Dictionary<string, object> webArgs = new Dictionary<string, object>();
			webArgs.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_DIVINE_HOWTO));
			webArgs.Add("title", UIManager.LocalizeKey("HOW_TO_DIVINE"));
            UIManager.ShowModal("ModalWebWindow", webArgs, (y) => { m_popupLock = false;});
		}
	}

	public void ShowMonsterInfo()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		// Shows the recommended monster, not the main one.
		if(masterDataManager.Instance.userCompletionData.RecommendMonster > 0)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("MonsterId",masterDataManager.Instance.userCompletionData.RecommendMonster);
			args.Add("GachaTop",true);
			UIManager.ShowModal("ModalMonsterInformation",args);
		}
	}

	public void ShowMainMonsterInfo()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}
		// Shows the main monster's last evolution, not its current form.
		int mainMonsterId = masterDataManager.Instance.userCompletionData.GetEventProfile().MainMonsterId;	
		if(mainMonsterId > 0)
		{
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(mainMonsterId);
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("MonsterId",mmd.LastEvolutionMonsterId);
			args.Add("GachaTop",true);
			UIManager.ShowModal("ModalMonsterInformation",args);
		}
	}

	public void OnClick_AstralHelp()
	{
		// Same state gate and popup lock as OnClick_Help, with the astral how-to page.
		if(m_currentState == State.FREE || m_currentState == State.WEB_HELP) //Also show it from when this called from auto'd help screen
		{
			m_popupLock = true;
			Dictionary<string, object> webArgs = new Dictionary<string, object>();
			webArgs.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_ASTRAL_HOWTO));
			webArgs.Add("title", UIManager.LocalizeKey("HOW_TO_ASTRAL"));
            UIManager.ShowModal("ModalWebWindow", webArgs, (y) => { m_popupLock = false;});
		}
	}
		
	#endregion Footer Click Events

	/// <summary>
	/// Ids 0 to 8 each play one sound effect; any other id plays nothing.
	/// </summary>
	public void PlaySoundEffect(int id)
	{
		switch(id)
		{
			case 0:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_IN); break;
			case 1:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_AURA); break;
			case 2:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_FLASH); break;
			case 3:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_GENOCIDE_SMALL); break; //Has no equivalent for the old sound
			case 4:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_OVER); break;
			case 5:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_IN); break;
			case 6:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_STATUS_UP); break;
			case 7:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_REVIVE); break;
			case 8:GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_MANA_HIT); break;
		}
	}
}
