/*
 * Shows one monster's trophies under easy, normal and hard tabs, and in result mode plays the
 * reveal of newly earned trophies. SetupUI greys out missing tabs, sets the monster art and count,
 * picks a tab and starts _WaitToLoadTab, which fills pooled trophy widgets. In result mode
 * ShowNewTrophies then chains on. It scrolls to and animates each NEW trophy, with each animation
 * calling back into it, and moves on to other tabs holding NEW trophies. Finally it plays the
 * clear animation and asks the server about series completion. m_currentState blocks tab clicks
 * until the chain returns to FREE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WidgetDivinePalaceOrdealDetail : UIWindow
{
	/// <summary>
	/// Tab clicks are honoured only in FREE; the other states cover a trophy animation, the series
	/// check after the clear animation, and a tab being rebuilt.
	/// </summary>
	public enum State
	{
		TROPHY_ANIMATION,
		CHECK_SERIES_COMP,
		LOADING_TAB,
		FREE
	}
	[SerializeField]private UILabel []m_tabButtonsText;
	[SerializeField]private UISprite []m_tabButtons;
	[SerializeField]private GameObject []m_difficultyWraps;
	[SerializeField]private UITexture m_monsterTexture;
	[SerializeField]private UITexture m_trophyTexture;
	[SerializeField]private UITexture m_monsterSouPlatform;
	[SerializeField]private UILabel m_monsterName;
	[SerializeField]private UILabel m_monsterTrophyCount;

	[SerializeField]private UIPanel m_trophyPanel;
	[SerializeField]private UIPanel m_clearPanel;

	[SerializeField]private Transform m_trophyLoc;					// トロフィー絵
	[SerializeField]private UITable m_trophyTable;
	[SerializeField]private UIScrollView m_trophyScrollView;

	[SerializeField]private Collider m_trophyCollider;
	private EventCompletionMonsterItem m_completionData;
	private WorldEventDifficultyInfo.DIFFICULTY m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.NORMAL;
	private string m_currentMaxCountFormat;						// 各タブの登録済みトロフィ数-
	private string m_countUpMaxCountFormat;						// カウントアップ中のタブの登録済みトロフィ数 -
	private bool m_isResult;									// TRUE だったら結果画面のトロフィー演出 -

	private monsterMasterData m_monsterData;					//怪物マスターデータ
	private string m_monsterFile;								//怪物の画像

	private List<ListPartDivinePalaceTrophy> m_trophyList = new List<ListPartDivinePalaceTrophy>(); // 生成されたトロフィーのリスト

	private System.Action m_downloadCallback;

	private PopupDivinePalaceOrdealDetail m_parent;

	/// <summary>
	/// -1 or 0 allows every tab; 1, 2 and 3 allow only easy, normal or hard.
	/// </summary>
	private int m_lockedDifficulty = -1;

	private State m_currentState = State.FREE;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		SetPanelDepthByParent(m_trophyPanel, 1);
		SetPanelDepthByParent(m_clearPanel, 2);

		AlviVoTween tweenCpl = gameObject.GetComponent<AlviVoTween>();
		tweenCpl.Ease = new CpEaseCubicOut();
		AlviVoTweenMoveXTo t = new AlviVoTweenMoveXTo();
		t.IsLocal = true;
		tweenCpl.Tween = t;


		UserItemData.SetItemTexture(16, m_trophyTexture);


		m_currentMaxCountFormat = UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION_NUMS", "{0}/{1}");
		m_countUpMaxCountFormat = UIManager.LocalizeKey("DIVINE_TROPHY_COUNT_UP", "[FFDD00]{0}[FFFFFF]/{1}");

		// Options are read from m_data, not from the data argument; UseTab is stored as an int and
		// cast to the difficulty.
		if(m_data != null && m_data.ContainsKey("CompletionData"))
		{
			m_completionData = (EventCompletionMonsterItem)m_data["CompletionData"];
		}
		if(m_data != null && m_data.ContainsKey("UseTab"))
		{
			m_currentTab = (WorldEventDifficultyInfo.DIFFICULTY)(int)m_data["UseTab"];
		}
		if(data != null && m_data.ContainsKey("LockDifficulty"))
		{
			m_lockedDifficulty = (int)m_data["LockDifficulty"];
		}
		if(m_data != null && m_data.ContainsKey("IsResult"))
		{
			// Result mode is switched on by the key's presence alone; its value is not read.
			m_isResult = true;
		}
		if(m_data != null && m_data.ContainsKey("Parent"))
		{
			m_parent = (PopupDivinePalaceOrdealDetail)m_data["Parent"];
		}

		// Without completion data the widget stays unset until OnUpdateData supplies some.
		if(m_completionData != null)
		{
			SetupUI();
		}
	}

	/// <summary>
	/// Refreshes only completion data and tab; the lock, result flag and parent keep their
	/// Initialize values.
	/// </summary>
	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
		if(m_data != null && m_data.ContainsKey("CompletionData"))
		{
			m_completionData = (EventCompletionMonsterItem)m_data["CompletionData"];
		}
		if(m_data != null && m_data.ContainsKey("UseTab"))
		{
			m_currentTab = (WorldEventDifficultyInfo.DIFFICULTY)(int)m_data["UseTab"];
		}

		if(m_completionData != null)
		{
			SetupUI();
		}
	}

	public WorldEventDifficultyInfo.DIFFICULTY getCurrentTab()
	{
		return m_currentTab;
	}

	private void SetupUI()
	{
		// ●トロフィーデータを取得する -
	
		EventCompletionMonsterTrophyStage easyData = (m_lockedDifficulty <= 0 || m_lockedDifficulty == 1) ? m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.EASY) : null;
		// With m_lockedDifficulty 3, only hardData is fetched, so easy and normal count as missing
		// and their buttons are greyed and made unclickable below.
		EventCompletionMonsterTrophyStage normalData = (m_lockedDifficulty <= 0 || m_lockedDifficulty == 2) ? m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.NORMAL) : null;
		EventCompletionMonsterTrophyStage hardData = (m_lockedDifficulty <= 0 || m_lockedDifficulty == 3) ? m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.HARD) : null;
		// ------------------------------------------------
		// ●各タブの状態をトロフィデータに合わせて表示する -
		SetupTabButton(m_tabButtons[0], m_tabButtonsText[0], easyData != null);
		SetupTabButton(m_tabButtons[1], m_tabButtonsText[1], normalData != null);
		SetupTabButton(m_tabButtons[2], m_tabButtonsText[2], hardData != null);
		// ----------------------------------------------
		// ●モンスター絵の設置 -
		m_monsterData = masterDataManager.Instance.getMonsterMasterData(m_completionData.Id);

		if (m_monsterData != null)
		{
			// D4 pads the id to four digits, so 37 gives monster_0037; NeedMonsterDownload checks
			// this same path.
			m_monsterFile = "Images/QuestMonster/monster_" + m_monsterData.MonsterId.ToString("D4");
			ChangeMonsterTexture(m_monsterData.MonsterId);

			m_monsterName.text = m_completionData.Description;

			MonsterManager.SetMonsterSoulPlatform(m_monsterData.Attribute, masterDataManager.Instance.getSoulLimit(m_monsterData.MonsterId), m_monsterData.Rare, m_monsterSouPlatform);
		};
		
		// -----------------------------------------------
		// ●登録済みトロフィー数の表示 -
		if ( !m_isResult)
		{
			m_monsterTrophyCount.text = string.Format(m_currentMaxCountFormat , m_completionData.CurrentTrophies , m_completionData.MaxTrophies );	
		}
		else 
		{
			// In result mode the label starts at the old count, so StartTrophyAnimation can count
			// it up as each new trophy is revealed.
			m_monsterTrophyCount.text = string.Format(m_currentMaxCountFormat, m_completionData.GetOldTrophyCount(), m_completionData.MaxTrophies);
		}
		// ----------------------------------------
		// ●どのタブを表示するか -

		// 一つ目のData
		if(m_data != null && m_data.ContainsKey("UseTab"))
		{
			// Preference order: the UseTab key, then normal, easy, hard; if no stage exists, the
			// previous m_currentTab is kept.
			m_currentTab = (WorldEventDifficultyInfo.DIFFICULTY)(int)m_data["UseTab"];
		}
		else if(normalData != null)
		{
			m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.NORMAL;
		
		}
		// だめだったらEasy
		else if(easyData != null)
		{
			m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.EASY;
		}
		// だめだったらHard
		else if(hardData != null)
		{
			m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.HARD;
		}

		SetActiveTab();
	}

	public bool NeedMonsterDownload()
	{
		if (m_monsterData != null && AssetManager.IsImageExists(m_monsterFile))
		{
			return false;
		}
		return true;
	}
	public void DownloadMonster(System.Action cb)
	{
		m_downloadCallback = cb;
		// Uses m_monsterData without a check, so call it only after SetupUI has found the monster.
		ChangeMonsterTexture(m_monsterData.MonsterId, true);
	}
	private void ChangeMonsterTexture (int MonsterId, bool canDownload = false)
	{
		// Ids of 0 or less leave the texture untouched.
		if(MonsterId > 0)
		{
			if (AssetManager.IsImageExists(m_monsterFile))
			{
				MonsterManager.SetMonsterTexture(MonsterId, m_monsterTexture, null);
			}
			else if (canDownload)
			{
				// The texture is cleared while the asset bundle is requested, with DownloadSuccess
				// and DownloadFail named as handlers.
				m_monsterTexture.mainTexture = null;
				APIAccessParameter param = new APIAccessParameter();
				param.m_naMonsterIdsForConsume = new int[]{MonsterId};

				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE
					, this
					, "DownloadSuccess", "DownloadFail", param);
			}
			else
			{
				m_monsterTexture.mainTexture = null;
			}
		}
	}
	private void DownloadSuccess()
	{
		if (m_monsterData != null)
		{
			ChangeMonsterTexture(m_monsterData.MonsterId);
		}

		// The callback runs once whichever way the download ends, then is cleared so it cannot
		// fire again.
		if (m_downloadCallback != null)
		{
			m_downloadCallback();
			m_downloadCallback = null;
		}
	}
	private void DownloadFail()
	{
		if (m_downloadCallback != null)
		{
			m_downloadCallback();
			m_downloadCallback = null;
		}
	}

	private void SetupTabButton(UISprite tabButton, UILabel label, bool enable)
	{
		if(!enable)
		{
			tabButton.color = Color.grey;
			label.color = Color.grey;
			// The collider is turned off so a missing tab cannot be clicked.
			tabButton.collider.enabled = false;
		}
		else
		{
			tabButton.color = Color.white;
			label.color = Color.white;
			tabButton.collider.enabled = true;
		}
	}

	private void SetActiveTab(float delayStart = 0f, float delayShowNew = 0f)
	{
		if(m_completionData == null)
		{
			return;
		}

		StartCoroutine(_WaitToLoadTab(delayStart, delayShowNew));
	}

	private bool CheckForNewTrophies(WorldEventDifficultyInfo.DIFFICULTY difficulty)
	{
		// Only result mode looks for NEW trophies.
		if(!m_isResult)
		{
			return false;
		}

		EventCompletionMonsterTrophyStage stage = null;
		switch(difficulty)
		{
			case WorldEventDifficultyInfo.DIFFICULTY.EASY:
				stage = m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.EASY);
				break;
			case WorldEventDifficultyInfo.DIFFICULTY.NORMAL:
				stage = m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.NORMAL);
				break;
			case WorldEventDifficultyInfo.DIFFICULTY.HARD:
				stage = m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.HARD);
				break;
		}
		
		if(stage == null)
		{
			return false;
		}
		

		foreach(var x in stage.TrophyData)
		{
			if(x.Status == EventCompletionMonsterTrophyItem.TrophyStatus.NEW)
			{
				return true;
			}
		}
		return false;
	}

	private IEnumerator _WaitToLoadTab(float delayStart, float delayShowNew)
	{
		// LOADING_TAB blocks tab clicks until the rebuild finishes.
		m_currentState = State.LOADING_TAB;
		yield return new WaitForSeconds(delayStart);

		m_trophyTable.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		m_trophyTable.gameObject.SetActive(true);

		EventCompletionMonsterTrophyStage trophyData = null;
		switch(m_currentTab)
		{
			case WorldEventDifficultyInfo.DIFFICULTY.EASY:
				// The selected tab's button is hidden and the other two are shown.
				m_tabButtons[0].gameObject.SetActive(false);
				m_tabButtons[1].gameObject.SetActive(true);
				m_tabButtons[2].gameObject.SetActive(true);

				trophyData = m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.EASY);
				break;
			case WorldEventDifficultyInfo.DIFFICULTY.NORMAL:
				m_tabButtons[0].gameObject.SetActive(true);
				m_tabButtons[1].gameObject.SetActive(false);
				m_tabButtons[2].gameObject.SetActive(true);

				trophyData = m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.NORMAL);
				break;
			case WorldEventDifficultyInfo.DIFFICULTY.HARD:
				m_tabButtons[0].gameObject.SetActive(true);
				m_tabButtons[1].gameObject.SetActive(true);
				m_tabButtons[2].gameObject.SetActive(false);

				trophyData = m_completionData.GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.HARD);
				break;
		}

		int index = 0;
		if (trophyData != null)
		{
			foreach (EventCompletionMonsterTrophyItem tItem in trophyData.TrophyData)
			{
				// Widgets are pooled: one is loaded only when this tab has more trophies than any
				// earlier one. Each is named by zero-padded index (3 gives 00000003), so name
				// order matches index order.
				if (index >= m_trophyList.Count)
				{
					ListPartDivinePalaceTrophy itemObj = (ListPartDivinePalaceTrophy)UIManager.LoadCommonWidget("ListpartDivinePalaceOrdealDetail", null, m_trophyLoc, true);
					m_trophyList.Add (itemObj);
					itemObj.gameObject.name = index.ToString("D8");
				}

				m_trophyList[index].gameObject.SetActive(true);

				ListPartDivinePalaceTrophy trophyWidget = m_trophyList[index];
				if(!m_isResult)
				{
					// Outside result mode every trophy is marked complete before display.
					tItem.SetAsComplete();
				}

				Dictionary<string, object> args = new Dictionary<string, object>();
				args.Add("TrophyData", tItem);
				args.Add("isResult", m_isResult);
				trophyWidget.UpdateData(args);
				index ++;
			}
		}

		if (index < m_trophyList.Count)
		{
			// Surplus widgets from a longer earlier tab are hidden, so all active widgets stay at
			// the front of the list.
			while (index < m_trophyList.Count)
			{
				m_trophyList[index].gameObject.SetActive(false);
				index ++;
			}
		}

		m_trophyTable.Reposition();
		m_trophyScrollView.ResetPosition();

		m_trophyTable.gameObject.SetActive(false);
		m_trophyTable.gameObject.SetActive(true);

		yield return new WaitForEndOfFrame();

		// State returns to FREE before the delayShowNew wait, so TROPHY_ANIMATION later means a
		// trophy was animated since this load.
		m_currentState = State.FREE;
		yield return new WaitForSeconds(delayShowNew);
		ShowNewTrophies();
	}

	private void ShowNewTrophies()
	{
		if(!m_isResult)
		{
			return;
		}

		//見たモンスターを記録する
		if(m_monsterData != null && m_monsterData.MonsterId > 0)
		{
			EventCompletion.SavePreviousMonsters(m_monsterData.MonsterId);
		}

		for (int i = 0; i < m_trophyList.Count; i++)
		{
			// Active widgets come first, so the first inactive one ends the scan.
			if(!m_trophyList[i].gameObject.activeSelf)
			{
				break;
			}

			if (m_trophyList[i].GetTrophyData().Status == EventCompletionMonsterTrophyItem.TrophyStatus.NEW)
			{
				m_currentState = State.TROPHY_ANIMATION;
				// The trophy collider stays disabled until GoToFree re-enables it.
				m_trophyCollider.enabled = false;

				UIWidget tWidget = m_trophyList[i].gameObject.GetComponent<UIWidget>();
				// The first two trophies need no scroll; from the third on, the list moves by (i -
				// 1) rows, e.g. height 100 at i = 4 gives 300.
				float barAmount = i < 2 ? -1 : tWidget.height * (i - 1);
				if(barAmount > 0)
				{
					iTween.MoveTo(m_trophyLoc.gameObject, iTween.Hash("name", "ModalScore", "y", barAmount, "time", 0.5f,  "islocal", true,
						"oncomplete", new System.Action<float>((float value)=>
						{
							// Capturing i is sound here because the loop returns right after the
							// move starts.
							StartTrophyAnimation(m_trophyList[i]);
						})
						));
				}
				else
				{
					StartTrophyAnimation(m_trophyList[i]);
				}
				return;
			}
		}


		// With no NEW trophy left on this tab, the first of easy, normal and hard that still has
		// one is loaded after half-second delays, and the chain continues there.
		if(CheckForNewTrophies(WorldEventDifficultyInfo.DIFFICULTY.EASY))
		{
			m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.EASY;
			SetActiveTab(0.5f, 0.5f);
		}
		else if(CheckForNewTrophies(WorldEventDifficultyInfo.DIFFICULTY.NORMAL))
		{
			m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.NORMAL;
			SetActiveTab(0.5f, 0.5f);
		}
		else if(CheckForNewTrophies(WorldEventDifficultyInfo.DIFFICULTY.HARD))
		{
			m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.HARD;
			SetActiveTab(0.5f, 0.5f);
		}
		else if(m_currentState == State.TROPHY_ANIMATION && m_completionData.CurrentTrophies >= m_completionData.MaxTrophies)
		{
			animation.Play("DivinePalaceResultClear");
			m_currentState = State.CHECK_SERIES_COMP;
			CheckForSeriesCompletion();
		}
		else
		{
			StartCoroutine(GoToFree());
		}
	}

	private void CheckForSeriesCompletion()
	{
		StartCoroutine(_CheckForSeriesCompletion());
	}

	private IEnumerator _CheckForSeriesCompletion()
	{
		yield return new WaitForEndOfFrame();
		// Waits for the clear animation to end, then requests completion data with
		// CheckForSeriesCompletion as the failure handler, so a failed request leads to another
		// wait and request.
		while(animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		//ネットワークを繋いでシリーズの状態を取ります
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_DATA
		                         , this
		                         , "DivinePalaceSuccess", "CheckForSeriesCompletion"
		                         );
	}
	private void DivinePalaceSuccess()
	{
		EventCompletionSeriesData complSerieses = masterDataManager.Instance.userCompletionData.GetSeriesData();
		if(complSerieses == null)
		{
			return;
		}

		EventCompletionSeriesItem series = complSerieses.FindSeriesWithMonster(m_completionData.Id);
		if(series == null)
		{
			return;
		}

		// A series is complete only when its count reaches the maximum and its reward status is
		// COMPLETE; otherwise the widget just returns to FREE.
		if(series.CurrentTrophies >= series.MaxTrophies && series.CompletionReward.Status == EventCompletionRewardData.RewardStatus.COMPLETE)
		{
			StartCoroutine(ShowSeriesComplete(series.Id));
		}
		else
		{
			StartCoroutine(GoToFree());
		}
	}

	private IEnumerator ShowSeriesComplete(int seriesId)
	{
		while(animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("SeriesId", seriesId);
		// Closing the modal sets FREE and hides the parent popup, when one was passed.
		UIManager.ShowModal("ModalDivinePalaceComplete", args, delegate(Dictionary<string, object> x) {
			if (m_parent != null)
			{
				m_currentState = State.FREE;
				m_parent.Hide();
			}
		}, false);

		// GoToFree starts at once, without waiting for the modal to close.
		StartCoroutine(GoToFree());
	}

	private IEnumerator GoToFree()
	{
		while(animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		m_currentState = State.FREE;
		m_trophyCollider.enabled = true;

	}

	public void StartTrophyAnimation(ListPartDivinePalaceTrophy trophy)
	{
		// The old count is read before and after this trophy is marked complete, and the label
		// counts between the two over half a second.
		int oldTrophyCount = m_completionData.GetOldTrophyCount();
		trophy.GetTrophyData().SetAsComplete();
		// Passing "{0:n0}" as the first argument keeps a placeholder for the counter while filling
		// in the maximum, e.g. "/12" for 12 trophies.
		string countUpFormat = string.Format(m_countUpMaxCountFormat, "{0:n0}", m_completionData.MaxTrophies);
		m_monsterTrophyCount.InterpolateNumbers(oldTrophyCount, m_completionData.GetOldTrophyCount(), 0.5f, null, 0, countUpFormat, GameSoundManager._SOUND_SE._SOUND_SE_NONE);

		// When this trophy's animation ends, ShowNewTrophies looks for the next NEW trophy.
		trophy.PlayAnimation(()=>{
			ShowNewTrophies();
		});
	}

	public State GetState()
	{
		return m_currentState;
	}


	public void OnClick_EasyTab()
	{
		// Clicks are ignored while a tab loads, trophies animate or the series check runs.
		if(m_currentState != State.FREE)
		{
			return;
		}

		m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.EASY;
		SetActiveTab();
	}

	public void OnClick_NormalTab()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}

		m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.NORMAL;
		SetActiveTab();
	}

	public void OnClick_HardTab()
	{
		if(m_currentState != State.FREE)
		{
			return;
		}

		m_currentTab = WorldEventDifficultyInfo.DIFFICULTY.HARD;
		SetActiveTab();
	}


	public void PlayClearSoundEffect()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PVP_ITEM_EXCHANGE);
	}
}
