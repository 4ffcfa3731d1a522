/*
 * Shows a popup that pages through the monsters of a completion series on a three-slot carousel
 * and picks the action buttons that apply to the centred monster. Initialize reads the caller's
 * dictionary into a series, a monster list and layout settings. The BuildUI coroutine then lays
 * out the panel, rotates the list so the chosen monster comes first, and creates widgets at x = 0,
 * +500 and -500. RotateLeft, RotateRight and the swipe callbacks go through MoveParty and Move,
 * which tween two widgets. When both tweens complete, finish recycles the off-screen widget with
 * the next monster and refreshes the buttons. The holder's collider doubles as the input gate: it
 * is turned off during moves and downloads, and turned back on only in the LIST layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Move registers this window as listener on both moving widgets' tweens, so OnTweenStart and
/// OnTweenComplete are called once per widget.
/// </summary>
public class PopupDivinePalaceOrdealDetail : UIWindow, IAlviVoTweenListener
{
		/// <summary>
		/// Horizontal spacing between carousel slots: the centre widget sits at x = 0 and its
		/// neighbours at +500 and -500.
		/// </summary>
		private const float PARTYSIZE = 500;
		[SerializeField] private UIPanel m_scrollPanel;
		[SerializeField] private UIPanel m_topPanel;
		[SerializeField] private GameObject m_seriesWrap;
		[SerializeField] private GameObject m_smallTitleWrap;
		[SerializeField] private GameObject m_arrowsWrap;
		[SerializeField] private GameObject m_buttonWrap;
		/// <summary>
		/// Indexed by the ButtonType ordinal, so the inspector order must match the enum order.
		/// </summary>
		[SerializeField] private GameObject[] m_buttons;
        [SerializeField] private UILabel m_seriesName;
		[SerializeField] private UILabel m_seriesTrophyCount;
		[SerializeField] private GameObject m_widgetHolderObject;
		[SerializeField] private Transform m_previewLocatorScroll;
		[SerializeField] private Transform m_previewLocatorWrap;
		[SerializeField] private Transform m_mainWrap;
		[SerializeField] private GameObject m_bgLarge;
		[SerializeField] private GameObject m_bgSmall;
		[SerializeField] private UITexture m_trophyTexture;
		
		/// <summary>
		/// Counts tween phases of one move modulo 3. MoveParty sets it to 1 and each of the two
		/// tween completions adds one, so it returns to 0 only after both widgets have arrived,
		/// which is when MoveParty accepts a new move.
		/// </summary>
		private int TweenCount;
		[SerializeField] private float TweenTime = 0.4f;
		/// <summary>
		/// Number of recycled widget slots; the modulo arithmetic in MoveParty and finish assumes
		/// slots 0 to 2.
		/// </summary>
		private int VisibleItem = 3;
		private int MonsterTotal;
		/// <summary>
		/// Slot in m_drumObjectList currently at the centre, 0 to 2.
		/// </summary>
		private int CurrentIndex;
		/// <summary>
		/// Index into m_monsterData of the centred monster; it wraps modulo MonsterTotal.
		/// </summary>
		private int MonsterIndex;
		
		/// <summary>
		/// Direction of the last move, read by finish to decide which side to refill.
		/// </summary>
		private DIRECTION TempDirection;
		
		private int m_seriesId = -1;
		private int m_monsterId = -1;
		/// <summary>
		/// The carousel widgets in creation order: slot 0 starts at the centre, 1 on the right and
		/// 2 on the left. They are repositioned and refilled rather than recreated.
		/// </summary>
		private List<GameObject> m_drumObjectList	 = new List<GameObject>();
		private List<EventCompletionMonsterItem> m_monsterData = new List<EventCompletionMonsterItem>();
		
		private enum ButtonType
		{
				CLOSE,
				DIVINE_PALACE,
				CHALLENGE,
				RESERVE,
				RESERVE_CANCEL,
				ADVICE,
				CLOSE_MIDDLE
		}
		
		[SerializeField] private Layout m_currentLayout;
		
		
		private EventCompletionSeriesItem m_seriesData;
		private WorldEventInfo m_reserveEventInfo;
		private WorldStageMasterData m_stageMasterData;
		/// <summary>
		/// Stays -1 when the caller gave no LockDifficulty, and is passed to each widget as it is.
		/// </summary>
		private int m_lockedDifficulty = -1;
		private WorldEventDifficultyInfo.DIFFICULTY m_useTab = WorldEventDifficultyInfo.DIFFICULTY.NORMAL;
		
		/// <summary>
		/// Set while a monster download runs; it blocks Hide and the click handlers.
		/// </summary>
		private bool m_apiLock;
		private bool m_buildUIFinished;
		/// <summary>
		/// Set when any listened tween starts and cleared on each completion; OnClick_Reserve
		/// ignores clicks while it is set.
		/// </summary>
		private bool m_onTween;
		
		public enum DIRECTION
		{
				/// <summary>
				/// The values act as signs: Move multiplies them by PARTYSIZE to get the outgoing
				/// widget's target x.
				/// </summary>
				LEFT = -1,
				RIGHT = 1
		}
		
		/// <summary>
		/// Cast from an int under the "Layout" key, so the numeric order matters.
		/// </summary>
		public enum Layout
		{
				LIST,
				RESULT,
				PREVIEW
		}
		
		/// <summary>
		/// Reads the dictionary in a fixed order. The series, found by "SeriesId" in master data or
		/// passed ready as "SeriesData", fills m_monsterData and skips monsters that master data
		/// cannot find. "MonsterId" then replaces the list with that single monster and forces
		/// PREVIEW. "Layout" is read afterwards, so it can override that layout. Building the UI is
		/// deferred to a coroutine.
		/// </summary>
		public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
		{
				base.Initialize (data, cb);
				
				SetPanelDepthByParent (m_scrollPanel, 1);
				SetPanelDepthByParent (m_topPanel, 2);
				UserItemData.SetItemTexture(16, m_trophyTexture);
				
				if (m_data != null && m_data.ContainsKey ("SeriesId"))
				{
						m_seriesId = (int)m_data ["SeriesId"];
						m_seriesData = masterDataManager.Instance.userCompletionData.GetSeriesData ().GetSeriesItem (m_seriesId);
				}
				else if (data != null && m_data.ContainsKey ("SeriesData"))
				{
						m_seriesData = (EventCompletionSeriesItem)m_data ["SeriesData"];
				}
				
				if (m_seriesData != null)
				{
						foreach (var monsterid in m_seriesData.MonsterList)
						{
								var mdata = masterDataManager.Instance.userCompletionData.GetMonsterData ().GetMonsterItemData (monsterid);
								if (mdata != null)
								{
										m_monsterData.Add (mdata);
								}
						}
				}
				
				if (m_data != null && m_data.ContainsKey ("MonsterId"))
				{
						m_monsterId = (int)m_data ["MonsterId"];
						m_currentLayout = Layout.PREVIEW;
						// Clearing first means a series given alongside MonsterId contributes
						// nothing; only the named monster is shown.
						m_monsterData.Clear ();
						m_monsterData.Add(masterDataManager.Instance.userCompletionData.GetMonsterData ().GetMonsterItemData (m_monsterId));
				}
				
				if (m_data != null && m_data.ContainsKey ("Layout"))
				{
						m_currentLayout = (Layout)(int)m_data ["Layout"];	
				}
				
				if (data != null && m_data.ContainsKey ("LockDifficulty"))
				{
						m_lockedDifficulty = (int)m_data["LockDifficulty"];
				}
				
				if (data != null && m_data.ContainsKey ("UseTab"))
				{
						m_useTab = (WorldEventDifficultyInfo.DIFFICULTY)(int)m_data["UseTab"];
				}
				
				StartCoroutine (this.BuildUI ());
		}
		
		/// <summary>
		/// Runs as a coroutine so the widgets are built after four end-of-frame waits with the
		/// spinner showing. m_buildUIFinished is set only at the very end, so Hide does nothing
		/// until then.
		/// </summary>
		IEnumerator BuildUI ()
		{
				SetupLayout ();
				SetupSeriesData ();
				UIManager.ShowOverlay ("Spinner");
		
				yield return new WaitForEndOfFrame ();
				yield return new WaitForEndOfFrame ();
				yield return new WaitForEndOfFrame ();
				yield return new WaitForEndOfFrame ();
				
				if (m_seriesData != null && m_monsterData.Count > 0)
				{
						// With a positive "GoToMonster", the first monster with that Id is chosen.
						// Otherwise the loop never breaks, so the last monster whose
						// CurrentTrophies is below MaxTrophies wins, and index 0 is kept when all
						// are complete.
						int desiredIndex = 0;
						int desiredMonster = -1;
						if (m_data.ContainsKey("GoToMonster"))
						{
								desiredMonster = (int)m_data["GoToMonster"];
						}
						
						for (int i=0; i<m_monsterData.Count; i++)
						{
								if (desiredMonster > 0)
								{
										if (m_monsterData[i].Id == desiredMonster)
										{
												desiredIndex = i;
												break;
										}
								}
								else
								{
										if (m_monsterData[i].CurrentTrophies < m_monsterData[i].MaxTrophies)
										{
												desiredIndex = i;
										}
								}
						}
						
						// Rotates the list left desiredIndex times so the chosen monster lands at
						// index 0 and the cyclic order is kept. For [a,b,c,d,e] and desiredIndex 2
						// the list becomes [c,d,e,a,b], so b becomes the left neighbour.
						for (int i=0; i<desiredIndex; i++)
						{
								var front = m_monsterData[0];
								m_monsterData.RemoveAt(0);
								m_monsterData.Add(front);
						}
				}
				
				BuildWidgetObjectLists ();
				
				UIManager.CloseOverlay ("Spinner");
				
				// Starts a download for the centred widget if needed; in LIST this also re-enables
				// input.
				CheckCurrentMonsterTexture();
				yield return new WaitForSeconds(0.1f);
				
				// Hide starts working only from here, 0.1 s after the widgets exist.
				m_buildUIFinished = true;
		}
		
		/// <summary>
		/// Closes the spinner in case the window ends while BuildUI or a monster download still
		/// shows it.
		/// </summary>
		public override void OnFinal()
		{
				UIManager.CloseOverlay ("Spinner");
				
				base.OnFinal();
		}
		
		void SetupSeriesData ()
		{
				// Remove series data if we didn't get it
				if (m_seriesData != null)
				{
						m_seriesName.text = m_seriesData.Description;
						// The localised format falls back to "{0}/{1}", giving for example 7/12.
						m_seriesTrophyCount.text = string.Format (UIManager.LocalizeKey ("BROTHER_CALL_LIST_ATTENTION_NUMS", "{0}/{1}"), m_seriesData.CurrentTrophies, m_seriesData.MaxTrophies);
				}
				else
				{
						m_seriesWrap.SetActive (false);
				}
		}
		
		/// <summary>
		/// LIST leaves CHALLENGE, RESERVE and RESERVE_CANCEL to UpdateButtons. RESULT and PREVIEW
		/// hide every action button, move the scroll panel and main wrap to the preview locators,
		/// and disable the holder collider, which also makes RotateLeft and RotateRight do nothing.
		/// </summary>
		void SetupLayout ()
		{
				switch (m_currentLayout)
				{
				case Layout.LIST:
						m_buttons [(int)ButtonType.CLOSE].SetActive (false);
						m_buttons [(int)ButtonType.DIVINE_PALACE].SetActive (false);
						m_buttons [(int)ButtonType.ADVICE].SetActive (true);
						m_seriesWrap.SetActive (true);
						m_buttonWrap.SetActive (true);
						m_arrowsWrap.SetActive (true);
						m_bgLarge.SetActive(true);
						m_bgSmall.SetActive(false);
						m_smallTitleWrap.SetActive(false);
						break;
				
				case Layout.RESULT:
						m_buttons [(int)ButtonType.CLOSE].SetActive (false);
						m_buttons [(int)ButtonType.DIVINE_PALACE].SetActive (false);
						m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
						m_buttons [(int)ButtonType.RESERVE].SetActive (false);
						m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
						m_buttons [(int)ButtonType.ADVICE].SetActive (false);
						m_seriesWrap.SetActive (false);
						m_buttonWrap.SetActive (false);
						m_arrowsWrap.SetActive (false);
						m_bgLarge.SetActive(false);
						m_bgSmall.SetActive(true);
						m_smallTitleWrap.SetActive(true);
						m_scrollPanel.transform.localPosition = m_previewLocatorScroll.localPosition;
						m_mainWrap.localPosition = m_previewLocatorWrap.localPosition;
						m_widgetHolderObject.collider.enabled = false;
						break;
				
				case Layout.PREVIEW:
						m_buttons [(int)ButtonType.CLOSE].SetActive (false);
						m_buttons [(int)ButtonType.DIVINE_PALACE].SetActive (false);
						m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
						m_buttons [(int)ButtonType.RESERVE].SetActive (false);
						m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
						m_buttons [(int)ButtonType.ADVICE].SetActive (false);
						m_seriesWrap.SetActive (false);
						m_buttonWrap.SetActive (false);
						m_arrowsWrap.SetActive (false);
						m_bgLarge.SetActive(false);
						m_bgSmall.SetActive(true);
						m_smallTitleWrap.SetActive(true);
						m_scrollPanel.transform.localPosition = m_previewLocatorScroll.localPosition;
						m_mainWrap.localPosition = m_previewLocatorWrap.localPosition;
						m_widgetHolderObject.collider.enabled = false;
						break;
				}
		}
		
		/// <summary>
		/// Shows at most one of CLOSE, CHALLENGE, RESERVE and RESERVE_CANCEL, and only in LIST. The
		/// stage comes from the NORMAL difficulty of m_monsterData[MonsterIndex], while mdata
		/// supplies only CanReserve. The checks run in priority order and the first match returns:
		/// no APIAgent or an unknown stage gives Close; a live world event on the stage gives
		/// Challenge; push scheduling off gives Close; an existing reservation gives Cancel;
		/// otherwise Reserve is shown if allowed.
		/// </summary>
		void UpdateButtons (EventCompletionMonsterItem mdata)
		{
				// Cleared first so the reserve handlers never see data left from the previously
				// centred monster.
				m_reserveEventInfo = null;
				m_stageMasterData = null;
				
				if (m_currentLayout == Layout.LIST)
				{
						if (APIAgent.Instance == null)
						{
								m_buttons [(int)ButtonType.CLOSE].SetActive (true);
								m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
								m_buttons [(int)ButtonType.RESERVE].SetActive (false);
								m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
								return;
						}
						
						
						EventCompletionMonsterTrophyStage stageData = m_monsterData[MonsterIndex].GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.NORMAL);
						m_stageMasterData = masterDataManager.Instance.getWorldStageMasterData (stageData.StageId);
						
						if (m_stageMasterData == null) {
							m_buttons [(int)ButtonType.CLOSE].SetActive (true);
							m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
							m_buttons [(int)ButtonType.RESERVE].SetActive (false);
							m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
							return;
						}
						
						var eventInfo = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType (WorldMap.MapType.WORLD);
						if (eventInfo != null && eventInfo.Count > 0)
						{
								foreach (var info in eventInfo)
								{
										WorldEventInfo currentEvent = info.Value;
										Dictionary<int, WorldEventDifficultyInfo> challengeInfo = currentEvent.GetDifficultyInfo ();
										foreach (var entry in challengeInfo)
										{
												// A world event counts as live for this stage when
												// any of its difficulty entries points to the same
												// WorldStageID.
												if (entry.Value.WorldStageId == m_stageMasterData.WorldStageID)
												{
														m_buttons [(int)ButtonType.CLOSE].SetActive (false);
														m_buttons [(int)ButtonType.CHALLENGE].SetActive (true);
														m_buttons [(int)ButtonType.RESERVE].SetActive (false);
														m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
														return;
												}
										}
								}
						}
				
						if (!masterDataManager.Instance.eventSchedulePushFlg)
						{
								m_buttons [(int)ButtonType.CLOSE].SetActive (true);
								m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
								m_buttons [(int)ButtonType.RESERVE].SetActive (false);
								m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
								return;
						}
				
						// Only the first schedule entry for the stage is examined. It is kept for
						// the reserve modal even when no push was received.
						var stageInfo = masterDataManager.Instance.worldQuestData.worldEventScheduleInfo;
						foreach (var info in stageInfo)
						{
								if (info.Value.WorldStageId == m_stageMasterData.WorldStageID)
								{
										m_reserveEventInfo = info.Value;
										if (info.Value.PushRecivedFlg)
										{
												m_buttons [(int)ButtonType.CLOSE].SetActive (false);
												m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
												m_buttons [(int)ButtonType.RESERVE].SetActive (false);
												m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (true);
												return;
										}
										break;
								}
						}
				
						// Pending push requests store stageId as a string, hence the parse before
						// comparing.
						List<EventScheulePushInfo> list = masterDataManager.Instance.worldQuestData.worldEventSchedulePushInfo;
						foreach (var info in list)
						{
								if (m_stageMasterData.WorldStageID == int.Parse(info.stageId))
								{
										m_buttons [(int)ButtonType.CLOSE].SetActive (false);
										m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
										m_buttons [(int)ButtonType.RESERVE].SetActive (false);
										m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (true);
										return;
								}
						}

						// With no event and no reservation, Reserve is offered only if the monster
						// allows it.
						m_buttons [(int)ButtonType.CLOSE].SetActive (false);
						m_buttons [(int)ButtonType.CHALLENGE].SetActive (false);
						if (mdata.CanReserve)
						{
								m_buttons [(int)ButtonType.RESERVE].SetActive (true);
						}
						else
						{
								m_buttons [(int)ButtonType.RESERVE].SetActive (false);
						}
						m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
				}
		}
		
		/// <summary>
		/// Creates three widgets when there is more than one monster, and one or none otherwise.
		/// Slot 2 gets the last monster, so the left neighbour is the cyclic predecessor of index
		/// 0. Slots 0 and 1 take indices 0 and 1; with two monsters the slots hold m0, m1, m1.
		/// </summary>
		void BuildWidgetObjectLists()
		{
				MonsterTotal = m_monsterData.Count;
				int listCount = MonsterTotal > 1 ? VisibleItem : MonsterTotal;
				for (int i = 0; i < listCount; i++)
				{
						Dictionary<string, object> data = new Dictionary<string, object>();
						if (i == 2)
						{
								data.Add("CompletionData", m_monsterData[MonsterTotal-1]);
						}
						else
						{
								data.Add("CompletionData", m_monsterData[i % m_monsterData.Count]);
						}
						data.Add("PopupDivinePalaceOrdealDetail", this);
						data.Add("LockDifficulty", m_lockedDifficulty);
						data.Add("UseTab", m_useTab);
						data.Add("Parent", this);
						if (m_currentLayout == Layout.RESULT)
						{
								data.Add("IsResult", true);
						}
						var currentWidgetObject = UIManager.LoadCommonWidget ("UIPrefabs/WidgetDivinePalaceOrdealDetail", data, m_widgetHolderObject.transform, true);
						
						switch (i)
						{
						case 0:
								currentWidgetObject.transform.SetLocalX (0);
								// Only the centre widget drives the buttons; MonsterIndex is still
								// 0 here, matching m_monsterData[0].
								UpdateButtons (m_monsterData[i]);
								break;
						
						case 1:
								currentWidgetObject.transform.SetLocalX (PARTYSIZE);
								break;
						
						case 2:
								currentWidgetObject.transform.SetLocalX (-PARTYSIZE);
								break;	
						}
				
						m_drumObjectList.Add (currentWidgetObject.gameObject);
				}
				
				// Swiping is registered only in LIST with at least two monsters.
				if (MonsterTotal > 1)
				{
						if (m_currentLayout == Layout.LIST)
						{
								SetSwipe ();
						}
				}
		}

		/// <summary>
		/// Hands GestureManager two callbacks bound to the holder object: the first moves LEFT and
		/// the second moves RIGHT.
		/// </summary>
		private void SetSwipe()
		{
				List<Action> swipeAction = new List<Action>();
				swipeAction.Add(() => {
						MoveParty(DIRECTION.LEFT);
				});
				swipeAction.Add(() => {
						MoveParty(DIRECTION.RIGHT);
				});
				
				GestureManager.Instance.SetSwipeInfo(m_widgetHolderObject, swipeAction, null);
		}
		
		/// <summary>
		/// Ignored while the collider is off. Moving RIGHT brings the left neighbour to the centre.
		/// </summary>
		public void RotateLeft()
		{
				if (m_widgetHolderObject.collider.enabled)
				{
						MoveParty (DIRECTION.RIGHT);
				}
		}
		
		/// <summary>
		/// Moving LEFT brings the right neighbour to the centre.
		/// </summary>
		public void RotateRight()
		{
				if (m_widgetHolderObject.collider.enabled)
				{
						MoveParty (DIRECTION.LEFT);
				}
		}

		/// <summary>
		/// Disables the collider at once, then starts a move only when TweenCount is 0. LEFT takes
		/// the slot after CurrentIndex and the next monster. RIGHT adds VisibleItem - 1 and
		/// MonsterTotal - 1 so the modulo never sees a negative number. For example, CurrentIndex 0
		/// and MonsterIndex 0 of 5 give slot 2 and monster 4.
		/// </summary>
		private void MoveParty (DIRECTION direction)
		{		
				// Don't allow user to queue up a lot of movements
				m_widgetHolderObject.collider.enabled = false;
			
				// Do not accept input while Tween is in motion
				if (TweenCount == 0)
				{
						// Becomes 1; finish brings it back to 0 after the second tween completes.
						TweenCount = TweenCount + 1;
						switch (direction)
						{
						case DIRECTION.LEFT:
								TempDirection = DIRECTION.LEFT;
								int recordIndex = 0;
								recordIndex = Mathf.Abs ((CurrentIndex + 1) % VisibleItem);
								
								// Get the next Monster
								MonsterIndex = Mathf.Abs ((MonsterIndex + 1) % MonsterTotal);
					
								Move (recordIndex, direction);
								break;
					
						case DIRECTION.RIGHT:
								TempDirection = DIRECTION.RIGHT;
								int recordIndex01 = 0;
								recordIndex01 = Mathf.Abs ((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
								
								// Get the next Monster
								MonsterIndex = Mathf.Abs ((MonsterIndex + (MonsterTotal - 1)) % MonsterTotal);

								Move (recordIndex01, direction);
								break;
						}
				}
		}

		/// <summary>
		/// DoTween with the new target index.
		/// </summary>
		/// <param name="NextOrBack">Next or back.</param>
		void Move (int NextOrBack, DIRECTION direction)
		{
				// enterObject is the widget leaving the centre and tweens to direction * PARTYSIZE
				// (-500 for LEFT, +500 for RIGHT). exitObject is the widget arriving and tweens to
				// 0.
				GameObject enterObject = m_drumObjectList[((System.Math.Abs (CurrentIndex)))];
				GameObject exitObject = m_drumObjectList[NextOrBack];
				
				Vector3 enterTempPos = enterObject.transform.localPosition;
				Vector3 exitTempPos = exitObject.transform.localPosition;
				
				// get current x axis position
				float xPos = m_widgetHolderObject.transform.localPosition.x;
				m_widgetHolderObject.transform.SetX (0.0f);
				
				enterTempPos.x = enterTempPos.x + xPos;
				exitTempPos.x = exitTempPos.x + xPos;
								
				enterObject.transform.localPosition = enterTempPos;
				exitObject.transform.localPosition = exitTempPos;
				
				// move thumbs
				AlviVoTween enterGalsalorTween = enterObject.GetComponent<AlviVoTween>();
				// Both widgets get this listener, which is why finish runs twice per move.
				enterGalsalorTween.Listener = this;
				((AlviVoTweenMoveXTo)enterGalsalorTween.Tween).End = (int)direction * PARTYSIZE;
				enterGalsalorTween.DurationTime = TweenTime;
				enterGalsalorTween.Play ();

				AlviVoTween exitGalsalorTween = exitObject.GetComponent<AlviVoTween>();
				exitGalsalorTween.Listener = this;
				((AlviVoTweenMoveXTo)exitGalsalorTween.Tween).End = 0;
				exitGalsalorTween.DurationTime = TweenTime;
				exitGalsalorTween.Play ();
			
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SWIPE, false, false, 3);
				
				// CurrentIndex switches right away; finish computes the refill slot from the new
				// centre.
				CurrentIndex = NextOrBack;
		}
		
		public void OnTweenStart (AlviVoTween context)
		{
				m_onTween = true;
				
		}
		
		public void OnTweenUpdate (float value, AlviVoTween context)
		{

		}
		
		/// <summary>
		/// Called once per widget, so twice per move.
		/// </summary>
		public void OnTweenComplete (AlviVoTween context)
		{		
				finish ();
				
				m_onTween = false;
		}
		
		public void OnTweenPause (AlviVoTween context)
		{
		}
		
		/// <summary>
		/// The counter goes from 1 to 2 on the first completion and from 2 to 0 on the second, and
		/// only then is the carousel settled. After LEFT, the slot after the new centre still holds
		/// the old left widget at -500; it jumps to +500 with the next monster. After RIGHT, the
		/// old right widget jumps to -500 with the previous monster. Example: slots at 0, +500,
		/// -500 and a LEFT move make slot 1 the centre, and slot 2 jumps to +500.
		/// </summary>
		void finish ()
		{		
				TweenCount = TweenCount + 1;
				TweenCount = TweenCount % 3;
				
				// Until compete pause
				if (TweenCount < 1)
				{
						// Re-allows swipes once the move has settled.
						GestureManager.Instance.CanSwipe = true;
						int rightMoveIndex = Mathf.Abs ((CurrentIndex + 1) % VisibleItem);
						int leftMoveIndex = Mathf.Abs ((CurrentIndex + (VisibleItem - 1)) % VisibleItem);
						
						if (TempDirection == DIRECTION.LEFT)
						{
								//if left, change the Monster
								m_drumObjectList [rightMoveIndex].transform.localPosition = new Vector3 (PARTYSIZE, 0, 0);
								
								int monsterIndex = Mathf.Abs ((MonsterIndex + 1) % MonsterTotal);
								UpdateDetailWidget (monsterIndex, m_drumObjectList [rightMoveIndex]);
						}
						else
						{
								//if right, change the Monster
								m_drumObjectList [leftMoveIndex].transform.localPosition = new Vector3 (-PARTYSIZE, 0, 0);
						
								int monsterIndex = Mathf.Abs ((MonsterIndex + (MonsterTotal - 1)) % MonsterTotal);
								UpdateDetailWidget (monsterIndex, m_drumObjectList [leftMoveIndex]);
						}
						
						CheckCurrentMonsterTexture();
						
						// The collider is restored only after every widget reports FREE.
						StartCoroutine (EnableWhenWidgetsFree ());
				}
		}
		
		/// <summary>
		/// Waits one frame, then polls every frame until all widgets are FREE before re-enabling
		/// the collider; with no widgets it is re-enabled at once. This runs separately from
		/// CheckCurrentMonsterTexture, which may enable the collider itself.
		/// </summary>
		IEnumerator EnableWhenWidgetsFree ()
		{
				yield return null;
				if (m_drumObjectList.Count > 0)
				{
						bool isFree = false;
						while (!isFree)
						{
								for (int i = 0; i < m_drumObjectList.Count; ++i)
								{
										var currentObject = m_drumObjectList [i];
										var currentDetail = currentObject.GetComponent<WidgetDivinePalaceOrdealDetail> ();
										
										if (currentDetail.GetState () != WidgetDivinePalaceOrdealDetail.State.FREE)
										{
												isFree = false;
												break;
										}

										// isFree stays true only if the loop passes the last
										// widget without breaking.
										isFree = true;
								}
								yield return null;
						}
				}
				
				m_widgetHolderObject.collider.enabled = true;
		}
		
		/// <summary>
		/// Looks only at the centred widget. If its monster needs a download, it shows the spinner
		/// and takes the API lock, which disables the collider, until the download callback runs.
		/// Otherwise it closes the spinner and, in LIST, re-enables the collider right away.
		/// </summary>
		private void CheckCurrentMonsterTexture ()
		{
				if (m_drumObjectList.Count <= 0)
				{
						return;
				}
				
				var currentObject = m_drumObjectList [CurrentIndex];
				var currentDetail = currentObject.GetComponent<WidgetDivinePalaceOrdealDetail> ();
		
				if(currentDetail.NeedMonsterDownload ())
				{
						UIManager.ShowOverlay ("Spinner");
						SetApiLock(true);
						
						currentDetail.DownloadMonster(delegate {
								
								SetApiLock(false);

								// The holder is null-checked because the callback can arrive after
								// the window's objects are gone.
								if (m_widgetHolderObject != null)
								{
										if (m_currentLayout == Layout.LIST)
										{
												m_widgetHolderObject.collider.enabled = true;
										}
						
										UIManager.CloseOverlay ("Spinner");
								}
		
						});
				}
		else
				{
						UIManager.CloseOverlay ("Spinner");
						if (m_currentLayout == Layout.LIST)
						{
								m_widgetHolderObject.collider.enabled = true;
						}
				}
		}
		
		/// <summary>
		/// Refills widgetObject with m_monsterData[index], then refreshes the buttons for the
		/// centred monster (MonsterIndex), not for the refilled one.
		/// </summary>
		private void UpdateDetailWidget (int index, GameObject widgetObject)
		{
				var detail = widgetObject.GetComponent<WidgetDivinePalaceOrdealDetail> ();
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add ("CompletionData", m_monsterData[index]);
				detail.UpdateData (data, null);
				UpdateButtons (m_monsterData[MonsterIndex]);
		}
		
		/// <summary>
		/// Closing is refused while a download holds the API lock, before BuildUI finishes, or
		/// while the centred widget is not FREE.
		/// </summary>
		public override void Hide ()
		{
				if (m_apiLock)
				{
						return;
				}
		
				if (!m_buildUIFinished)
				{
						return;
				}
			
				if (m_drumObjectList.Count > 0)
				{
						var currentObject = m_drumObjectList [CurrentIndex];
						var currentDetail = currentObject.GetComponent<WidgetDivinePalaceOrdealDetail> ();

						if (currentDetail.GetState () != WidgetDivinePalaceOrdealDetail.State.FREE)
						{
								return ;
						}
				}
				
				base.Hide ();
		}
		
		public void OnClick_GoTo_Palace()
		{
				if (m_apiLock)
				{
						return;
				}
		
				EventCompletion.GoToDivinePalace ();
		}
		
		/// <summary>
		/// Needs m_stageMasterData from UpdateButtons; without it the click does nothing. Otherwise
		/// it opens the world map at that stage.
		/// </summary>
		public void OnClick_GoTo_Challenge()
		{
				if (m_apiLock)
				{
						return;
				}
		
			   if (m_stageMasterData != null) {
						var data = new Dictionary<string, object> ();
						data.Add ("JumpToLevel", m_stageMasterData.WorldStageID);
                        data.Add("IsHintJump", true);
						UIManager.ChangeScreen ("ScreenWorldMap", data, null, false);
			  }
		}
		
		/// <summary>
		/// Uses the difficulty tab currently selected in the centred widget, unlike UpdateButtons,
		/// which always uses NORMAL.
		/// </summary>
		public void OnClick_Open_Advice()
		{
				if (m_apiLock)
				{
						return;
				}
				var currentObject = m_drumObjectList [CurrentIndex];
				var currentDetail = currentObject.GetComponent<WidgetDivinePalaceOrdealDetail> ();
				WorldEventDifficultyInfo.DIFFICULTY tab = currentDetail.getCurrentTab();
				
				EventCompletionMonsterTrophyStage stageData = m_monsterData[MonsterIndex].GetDifficultyData(tab);
				
				if (stageData != null)
				{
				   Dictionary<string, object> data = new Dictionary<string, object> ();
				   data.Add ("stageId", stageData.StageId);
				   UIManager.ShowModal ("PopupAdventBossCapture", data, null, false);
				}
		}
		
		/// <summary>
		/// Opens ModalChallengeSelect for a new reservation with whatever UpdateButtons stored,
		/// passing ReserveSuccess as reserveAction. Clicks are ignored while a carousel tween runs.
		/// </summary>
		public void OnClick_Reserve()
		{
				if (m_apiLock)
				{
						return;
				}
				
				if (m_onTween)
				{
						return;
				}
		
				var data = new Dictionary<string, object> ();
				if (m_reserveEventInfo != null)
				{
						data.Add ("reserveEventInfo", m_reserveEventInfo);
				}
				
				if (m_stageMasterData != null)
				{
						data.Add ("stageData", m_stageMasterData);
						data.Add ("monsterId", m_stageMasterData.bossMonsterID);
				}
				data.Add ("reserveAction", new Action (ReserveSuccess));
				data.Add ("isReserveNow", false);

				UIManager.ShowModal ("ModalChallengeSelect", data, null, false);
		}
		
		/// <summary>
		/// Opens the same modal with isReserveNow true and CancelSuccess as the callback. Unlike
		/// OnClick_Reserve, it is not blocked during a tween.
		/// </summary>
		public void OnClick_Cancel_Reserve()
		{
				if (m_apiLock)
				{
						return;
				}
		
				var data = new Dictionary<string, object> ();
				if (m_reserveEventInfo != null)
				{
						data.Add ("reserveEventInfo", m_reserveEventInfo);
				}
				
				if (m_stageMasterData != null)
				{
						data.Add ("stageData", m_stageMasterData);
						data.Add ("monsterId", m_stageMasterData.bossMonsterID);
				}
				data.Add ("cancelAction", new Action (CancelSuccess));
				data.Add ("isReserveNow", true);
				
				UIManager.ShowModal ("ModalChallengeSelect", data, null, false);
		}
		
		/// <summary>
		/// Locking always disables the collider. Unlocking re-enables it only in LIST, since the
		/// other layouts never take carousel input.
		/// </summary>
		private void SetApiLock(bool status)
		{
				m_apiLock = status;
				if (status == true)
				{
						m_widgetHolderObject.collider.enabled = false;
				}
				else
				{
						// Don't open for preview layout
						if (m_currentLayout == Layout.LIST)
						{
								m_widgetHolderObject.collider.enabled = true;
						}
				}
				
		}
		
		/// <summary>
		/// Releases the lock and swaps Cancel back to Reserve without re-checking CanReserve.
		/// </summary>
		private void CancelSuccess ()
		{
				SetApiLock(false);

				if (m_buttons [(int)ButtonType.RESERVE] != null && m_buttons [(int)ButtonType.RESERVE_CANCEL] != null)
				{
						m_buttons [(int)ButtonType.RESERVE].SetActive (true);
						m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (false);
				}
		}
		
		/// <summary>
		/// Only releases the lock.
		/// </summary>
		private void CancelError ()
		{
				SetApiLock(false);
		}
		
		/// <summary>
		/// After a reservation, the first push result decides whether the buttons flip.
		/// </summary>
		private void ReserveSuccess ()
		{
				SetApiLock(false);
				SetupReserveData ();
		}
		
		/// <summary>
		/// Reads the push result at _index, which is 0 by default. An out-of-range index leaves the
		/// buttons as they are, and only a result with successFlg swaps Reserve for Cancel.
		/// </summary>
		private void SetupReserveData (int _index = 0)
		{
				List<EventSchedulePushResult> list = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;
				EventSchedulePushResult res = new EventSchedulePushResult ();
				if (_index < list.Count)
				{
						res = list [_index];
				}
				else
				{
						return;
				}

				if (m_buttons [(int)ButtonType.RESERVE] != null && m_buttons [(int)ButtonType.RESERVE_CANCEL] != null && res.successFlg) {
						m_buttons [(int)ButtonType.RESERVE].SetActive (false);
						m_buttons [(int)ButtonType.RESERVE_CANCEL].SetActive (true);
				}
		}
		
		/// <summary>
		/// Releases the lock, as CancelError does.
		/// </summary>
		private void ReserveError ()
		{
				SetApiLock(false);
		}
}
