/*
 * Shows a compact two-row ranking summary for a stage. The top row holds the first cached entry,
 * and the second row holds the player's own entry or the next entry. Setup runs on both Initialize
 * and OnUpdateData; it stops when "StageMasterData" is missing, and otherwise picks guild or
 * close-rank data from "RankingDataCache" before BuildRanking draws the rows. The chosen ranking
 * type and stage are reused by OnClick_OpenRanking to request the full list, and both popups
 * rebuild the rows when they close. BuildRanking may write a filled-in entry into the second slot
 * of m_rankingData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartQuestRankingUserInfo : UICommonWidget {
	[SerializeField]
	[Header( "Ranking")]
	UILabel m_titleTop;
	
	[SerializeField]
	private GameObject m_noRankingHolder;
	[SerializeField]
	private GameObject m_noRankingHolderMini;
	[SerializeField]
	private GameObject[] m_rankingHolders;
	[SerializeField]
	private GameObject[] m_rankingCounter;

	[SerializeField]
	private UILabel[] m_nickNameLabel;
	[SerializeField]
	private UISprite[] m_namePlate;
	[SerializeField]
	private UILabel[] m_scoreLabel;
	[SerializeField]
	private UISprite[] m_rankIcon;
	[SerializeField]
	private UILabel[] m_rankLabel;
	[SerializeField]
	private UITexture[] m_monsterIcons;
	[SerializeField]
	private UISprite[] m_monsterBorder;
	[SerializeField]
	private UISprite[] m_monsterAwaken;

	[SerializeField]
	private UISprite[] m_backgroundSprite;
	[SerializeField]
	private GameObject m_newObj;
	[SerializeField]
	private GameObject m_bgObj;
	[SerializeField]
	private GameObject m_titleObj;

	/// <summary>
	/// Holds two slots after ProcessCacheData, and either slot may be null.
	/// </summary>
	private List<RankingData> m_rankingData;
	private WorldStageMasterData m_stageMaster;
	[SerializeField]
	RankingManager.RankingType m_rankingType = RankingManager.RankingType.GUILD;
	[SerializeField]
	EventData.EVENT_TYPE m_eventType = EventData.EVENT_TYPE.ORDEAL_EVENT;

	public override void Initialize ( Dictionary<string, object> data, Action<Dictionary<string, object>> cb ){
		base.Initialize ( data, cb );
	
		Setup();
	}

	protected override void OnUpdateData ( Dictionary<string, object> data, Action<Dictionary<string, object>> cb ){
		base.OnUpdateData ( data, cb );

		Setup();
	}

	private void Setup(){
		m_stageMaster = UIUtil.GetData<WorldStageMasterData>(m_data, "StageMasterData", null); 
		if (m_stageMaster == null){
			return;
		}
		
		var rankingCache = GetData<RankingDataCache>("RankingDataCache", null); 
		this.ProcessCacheData(rankingCache);
		// Defaults to ORDEAL_EVENT and is used only when requesting the full ranking list.
		this.m_eventType = UIUtil.GetData<EventData.EVENT_TYPE>(this.m_data, "EventType", EventData.EVENT_TYPE.ORDEAL_EVENT);
		this.BuildRanking();
		
		// The new badge shows while the stored pref value is 0.
		UIUtil.SetActive(this.m_newObj, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GKEY_ARTIFACT_NEW_1) == 0);
		UIUtil.SetActive(m_bgObj, !GetData( "DisableBg", false));
		UIUtil.SetActive(m_titleObj, !GetData( "DisableTitle", false));
	}
	
	private void ProcessCacheData(RankingDataCache rankingCache)
	{
		// The guild ranking is kept only if it has an entry that is not the player and has a
		// positive rank; otherwise the close-rank list is used. For example, a guild list holding
		// only the player's own entry falls back to close rank.
		RankingManager.RankingType rankingType = RankingManager.RankingType.GUILD;
		List<RankingData> cachedList = rankingCache.GetRankingData(rankingType, false);
		bool hasOtherRanker = false;
		if (cachedList != null) {
			foreach (RankingData entry in cachedList) {
				if (entry != null && !entry.self && 0 < entry.rank) {
					hasOtherRanker = true;
					break;
				}
			}
		}
		if (!hasOtherRanker) {
			rankingType = RankingManager.RankingType.CLOSE_RANK;
			cachedList = rankingCache.GetRankingData(rankingType, false);
		}

		// Slot 0 gets the first cached entry, or null when the list is missing or empty.
		List<RankingData> displayList = new List<RankingData>();
		if (cachedList != null && 0 < cachedList.Count) {
			displayList.Add(cachedList[0]);
		} else {
			displayList.Add(null);
		}

		// If slot 0 is empty or holds someone else, slot 1 gets the player's personal entry for
		// the chosen type; if slot 0 is the player, slot 1 gets the next entry or null. So [self,
		// A] stays [self, A], while [A, self] becomes [A, personal entry].
		if (displayList[0] == null || !displayList[0].self) {
			displayList.Add(rankingCache.GetPersonalRankingData(rankingType, false));
		} else if (cachedList != null && 1 < cachedList.Count) {
			displayList.Add(cachedList[1]);
		} else {
			displayList.Add(null);
		}

		this.m_rankingType = rankingType;
		this.m_rankingData = displayList;
		// The title follows the type actually chosen, not the guild default.
		this.m_titleTop.text = RankingManager.GetRankingTitle(rankingType);
	}

	public void OnClick_OpenRanking(){
		if ( m_stageMaster != null ){
			int[] rankingTypes = new int[]{
				(int)m_rankingType
			};
			// The request covers only the ranking type chosen in ProcessCacheData, for this stage
			// and event type.
			RankingManager.Instance.SetupRequestData(m_stageMaster.WorldStageID, (int)m_eventType, rankingTypes, 1, 10);

			System.Action<Dictionary<string, object>> CallBack = null;
			// The badge-refresh callback is attached only while the badge is showing.
			if (m_newObj != null && m_newObj.activeSelf)
			{
				CallBack = delegate (Dictionary<string, object> x) {
					UIUtil.SetActive(m_newObj, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GKEY_ARTIFACT_NEW_1) == 0);
				};
			}

			string missionTitle = QuestManager.Instance.GetNormalQuestTitle(m_stageMaster.WorldStageID);
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Title", missionTitle);
			data.Add("ShowMissionListButton", true);
			data.Add("useArtifactCon", true);
			// On close, the badge refresh runs first and the rows are rebuilt afterwards.
			UIManager.ShowModal("PopupRankingList", data, delegate (Dictionary<string, object> x) {
				if (CallBack != null){
					CallBack(x);
				}
				this.BuildRanking();
            }, false);
		}
	}
	
	public void OnClick_ShowProfile(int index)
	{
		// Out-of-range indexes and null slots are ignored, so tapping an empty row opens nothing;
		// slot 1 may hold the entry that BuildRanking filled in from the user's own data.
		if( 0 <= index && index < m_rankingData.Count && m_rankingData[index] != null ){
			int userId = m_rankingData[index].userId;

			var data = new Dictionary<string, object>();
			data.Add("userId", userId);
			UIManager.ShowModal("PopupUserProfile", data, delegate( Dictionary<string, object> x ){
				this.BuildRanking();
			});
		}
	}
	
	void BuildRanking(){
		// Nothing is drawn with fewer than two slots, which includes any time before Setup has
		// succeeded.
		if ((m_rankingData == null) || (m_rankingData.Count < 2)) {
			return;
		}

		// The player's own entries are refreshed from the current leader monster, so a leader
		// change shows when popups close.
		foreach(var rankingData in m_rankingData){
			if (rankingData != null){
				if( rankingData.self == true ){
					rankingData.SetLeaderMonsterFromUserData( masterDataManager.Instance.userDataInfo );
				}
			}
		}

		if (m_rankingData [0] == null) {
			m_rankingHolders [0].SetActive (false);
			m_noRankingHolder.SetActive (true);
		} else {
			m_noRankingHolder.SetActive (false);
			m_rankingHolders [0].SetActive (true);

			SetRankingData( m_rankingData[0], 0 );
		}

		// Row 1 is shown by default and is hidden only in the branch further down.
		m_rankingHolders [1].SetActive (true);
		m_noRankingHolderMini.SetActive (false);
		if (m_rankingData [1] == null) {
			// The condition is true whenever slot 0 is not the player. A null slot 1 is then
			// filled with an entry built from the user's id, frame, title, class, name and leader
			// monster, and it is stored back so later rebuilds and profile taps use it.
			if( ( m_rankingData[0] != null && m_rankingData[0].self == false ) || ( m_rankingData[0] == null ) ){
				RankingData rankingData = new RankingData(
					0,
					masterDataManager.Instance.userDataInfo.UserId,
					masterDataManager.Instance.userDataInfo.FrameId,
					masterDataManager.Instance.userDataInfo.TitleId,
					0,
					masterDataManager.Instance.userDataInfo.ClassId,
					null,
					masterDataManager.Instance.userDataInfo.Name,
					null,
					null,
					masterDataManager.Instance.userDataInfo.LeaderMonster
				);
				m_rankingData[1] = rankingData;

				SetRankingData( rankingData, 1 );
			}else{
				// Slot 0 is the player and no second entry exists, so the mini empty holder
				// replaces row 1.
				m_rankingHolders [1].SetActive (false);
				m_noRankingHolderMini.SetActive (true);
			}
		} else {
			SetRankingData( m_rankingData[1], 1 );
		}
	}

	private void SetRankingData( RankingData data, int index ){
		// The icon and border are set only when master data is found; otherwise they keep what
		// they showed before.
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData( data.LeaderMonster.MonsterId );
		if( mmd != null ){
			MonsterManager.SetMonsterIconTexture(data.LeaderMonster, m_monsterIcons[index]);
			// The border gets the monster's attribute only when it is awakened, and 0 otherwise.
			MonsterManager.SetMonsterBorderTexture(data.LeaderMonster.MonsterAwakend ? mmd.Attribute : 0, m_monsterBorder[index], m_monsterAwaken[index], data.LeaderMonster.MonsterExUnlock);
		}

		// Cleared first, so text appears only for rank 0 or a positive score.
		m_scoreLabel[index].text = string.Empty;
		
		if (m_rankingCounter[index] != null){
			m_rankingCounter[index].SetActive(true);
		}

		//3位以内だったらアイコン
		if (0 < data.rank && data.rank <= 3) {
			// Ranks 1 to 3 use an icon and a medal background and hide the counter, so rank 2
			// gives "Ranking_Icon_02" and "Button_Square_Ranking02".
			m_rankIcon[index].gameObject.SetActive (true);			
			m_rankIcon [index].spriteName = "Ranking_Icon_" + data.rank.ToString ("D2");			
			m_rankLabel[index].gameObject.SetActive (false);
			
			m_backgroundSprite[index].spriteName = "Button_Square_Ranking" + data.rank.ToString ("D2");

			if (m_rankingCounter[index] != null){
				m_rankingCounter[index].SetActive(false);
			}
		} else if (data.rank == 0) {
			// Rank 0 shows a dash and the out-of-range message; the player's row uses background
			// 05 and other rows use 04.
			m_rankIcon[index].gameObject.SetActive (false);
			m_rankLabel[index].gameObject.SetActive (true);
			m_rankLabel[index].text = "-";
			m_scoreLabel [index].text = UIManager.LocalizeKey ("RANKING_OUT_OF_RANGE");
			if (data.self) {
				m_backgroundSprite [index].spriteName = "Button_Square_Ranking05";
			} else {
				m_backgroundSprite [index].spriteName = "Button_Square_Ranking04";
			}
		} else {
			m_rankIcon[index].gameObject.SetActive (false);
			m_rankLabel[index].gameObject.SetActive (true);
			// Other ranks show as grouped numbers, so 1234 becomes "1,234".
			m_rankLabel [index].text = data.rank.ToString ("n0");
			if (data.self) {
				m_backgroundSprite [index].spriteName = "Button_Square_Ranking05";
			} else {
				m_backgroundSprite [index].spriteName = "Button_Square_Ranking04";
			}
		}
		if (data.self) {
			// The player's row shows a localized label instead of the nickname.
			m_nickNameLabel[index].text = UIManager.LocalizeKey ("USER_SELF");
		} else {
			m_nickNameLabel[index].text = data.nickName; 
		}
		m_namePlate[index].spriteName = UserFrame.GetNameFrameSprite(data.frameId);
		// スコア表示
		if (data.score > 0)
		{
			// dispValue is used as a localization key with "{0}" as fallback, so an unknown key
			// shows just the formatted score; a score of 0 leaves the earlier text in place.
			string template = UIManager.LocalizeKey(data.dispValue, "{0}");
			m_scoreLabel [index].text = string.Format(template, data.score.ToString ("n0"));
		}
	}

	
}
