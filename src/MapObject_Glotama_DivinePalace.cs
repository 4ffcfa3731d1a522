/*
 * Places a palace entrance on the world map, reveals it once path progress reaches its unlock
 * point, plays a one-time unlock sequence, and on touch sends the player either into the palace or
 * into an astral map selection modal. CreateGameObject caches the prefab's child objects, then
 * PostCreateGameObject reads the event IDs and calls RefreshEventLocation. RefreshEventLocation
 * picks the visuals, the reward balloon and which coroutine to start, based on userCompletionData
 * and path progress. The coroutines wait on the static MapObjectEventLevel.IsEffectPlaying flag
 * before setting it themselves, and the per-instance m_isAnimation flag stops a refresh from
 * starting a second sequence while one runs. Sequences that end at the unlock point advance path
 * progress and save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Both constructors set the object type to ACTION, which is also the type used to look up its
/// prefab in CreateGameObject.
/// </summary>
public class MapObject_Glotama_DivinePalace : MapObjectEventLevel
{
	private Animation m_animation = null;

	private ParticleSystem m_onEffect = null;

	/// <summary>
	/// The balloon is instantiated once, on the first refresh with a pending reward, and reused
	/// afterwards.
	/// </summary>
	private GameObject m_rewardBalloon = null;

	/// <summary>
	/// True from the start of any unlock or series coroutine until its closing callback.
	/// RefreshEventLocation checks it so it does not start a sequence twice.
	/// </summary>
	private bool m_isAnimation = false;

	private string m_unlockMessage = null;

	private GameObject m_image = null;

	private GameObject m_balls = null;

	private GameObject m_ballsAstral = null;

	private GameObject m_unlockObj = null;

	private GameObject m_enterObj = null;

	/// <summary>
	/// Supplies both the cursor's world position and the rotation of its Hand child.
	/// </summary>
	private Transform m_cursorLocator = null;

	private GameObject m_cursor = null;

	/// <summary>
	/// WaitForAPI waits while this is true; EnterDivinePalace clears it before the camera move.
	/// </summary>
	private bool m_sendingAPI = false;

	public MapObject_Glotama_DivinePalace()
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}

	public MapObject_Glotama_DivinePalace(string[] data, WorldMap world) : base(data, world)
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}

	/// <summary>
	/// Below the unlock progress the palace stays unrevealed and inaccessible. At or above it, the
	/// collider is enabled and RefreshEventLocation(false) decides the rest. IsAccessAble is
	/// cleared first, so a lower progress always leaves the object inaccessible. Since flag and
	/// result are never changed, the method returns false on every path.
	/// </summary>
	public override bool OnProgressionChange(int progress)
	{
		if (m_world == null)
		{
			return false;
		}
		IsAccessAble = false;
		bool flag = false;
		bool result = false;
		if (progress < GetUnlockProgress())
		{
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
			return false;
		}
		if (progress >= GetUnlockProgress())
		{
			m_gameObject.collider2D.enabled = true;
			IsAccessAble = true;
			if (!flag)
			{
				RefreshEventLocation(flag);
			}
		}
		return result;
	}

	/// <summary>
	/// The action's Value is a ';'-separated list of event IDs, for example "12;15" giving [12,
	/// 15]. This object is registered with the world under each ID. int.Parse throws on any entry
	/// that is not a number, and m_world must already be set.
	/// </summary>
	public override void PrepareEventIDs()
	{
		if (APIAgent.Instance == null)
		{
			return;
		}
		WorldMapAction actionByID = WorldMapDataManager.Instance.GetActionByID(m_id);
		string[] array = actionByID.Value.Split(';');
		m_possibleEvents = new int[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			m_possibleEvents[i] = int.Parse(array[i]);
			m_world.InsertAdventMapObject(m_possibleEvents[i], this);
		}
		RefreshEventLocation(false);
	}

	/// <summary>
	/// Every named child must exist in the prefab, because .gameObject is read directly from each
	/// FindChild result.
	/// </summary>
	public override GameObject CreateGameObject()
	{
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.ACTION, m_id));
		m_drawable = m_gameObject.GetComponent<MapDrawable>();
		m_onEffect = m_gameObject.transform.FindChild("OnEffect").gameObject.GetComponent<ParticleSystem>();
		m_animation = m_gameObject.GetComponent<Animation>();
		m_image = m_gameObject.transform.FindChild("Image").gameObject;
		m_balls = m_gameObject.transform.FindChild("Balls").gameObject;
		m_ballsAstral = m_gameObject.transform.FindChild("Balls_astral").gameObject;
		m_enterObj = m_gameObject.transform.FindChild("EnterEffect").gameObject;
		m_unlockObj = m_gameObject.transform.FindChild("UnlockEffect").gameObject;
		m_cursorLocator = m_gameObject.transform.FindChild("CursorLocator");
		m_ImageObject = m_gameObject.transform.FindChild("MonsterImage").gameObject;
		// Renderer.material yields this renderer's own material instance. It is handed to
		// AnimateMaterial so that its animation acts on the same material whose texture
		// PlayUnlockEffect swaps for a monster image.
		m_material = m_ImageObject.renderer.material;
		AnimateMaterial component = m_gameObject.GetComponent<AnimateMaterial>();
		if (component != null)
		{
			component.m_material = m_material;
		}
		m_unlockMessage = UIManager.LocalizeKey("DIVINE_UNLOCK_MESSAGE");
		return m_gameObject;
	}

	/// <summary>
	/// Effects are hidden and the drawable reset to UNREVEALED first, so every branch below starts
	/// from the same state.
	/// </summary>
	public override void RefreshEventLocation(bool useUnlockEffect = false)
	{
		if (APIAgent.Instance == null)
		{
			return;
		}
		m_enterObj.SetActive(false);
		m_unlockObj.SetActive(false);
		m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
		UpdateZoomOutInfoBoard();
		// Nothing is shown and touches are disabled when the object is inaccessible or
		// userCompletionData reports the palace closed.
		if (APIAgent.Instance == null || !IsAccessAble || !masterDataManager.Instance.userCompletionData.IsOpen)
		{
			UIUtil.SetActive(m_image, false);
			UIUtil.SetActive(m_balls, false);
			UIUtil.SetActive(m_ballsAstral, false);
			m_gameObject.collider2D.enabled = false;
		}
		else
		{
			if (masterDataManager.Instance.userCompletionData.IsOpen)
			{
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
				m_gameObject.collider2D.enabled = true;
			}
			// Any status ranked above NO_REWARD counts as pending. The balloon uses position id 2,
			// and its top and bottom texts switch to the series keys when the status is
			// SERIES_REWARD.
			if (masterDataManager.Instance.userCompletionData.GetRewardStatus > EventCompletion.RewardStatus.NO_REWARD)
			{
				if (m_rewardBalloon == null)
				{
					GameObject nGUIAttachPoint = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
					m_rewardBalloon = (Object.Instantiate(Resources.Load("UIWidgets/GachableHintBalloon")) as GameObject);
					int divineBalloon = 2;
					GachableHintBalloon component = m_rewardBalloon.GetComponent<GachableHintBalloon>();
					component.SetPositionByPositionId(divineBalloon);
					component.SetDivineBalloon();
					string divineBalloonTextTop;
					if (masterDataManager.Instance.userCompletionData.GetRewardStatus == EventCompletion.RewardStatus.SERIES_REWARD)
					{
						divineBalloonTextTop = UIManager.LocalizeKey("DIVINE_PALACE_SERIES_BALLOON_TOP");
					}
					else
					{
						divineBalloonTextTop = UIManager.LocalizeKey("DIVINE_PALACE_BALLOON_TOP");
					}
					string divineBalloonTextBottom;
					if (masterDataManager.Instance.userCompletionData.GetRewardStatus == EventCompletion.RewardStatus.SERIES_REWARD)
					{
						divineBalloonTextBottom = UIManager.LocalizeKey("DIVINE_PALACE_SERIES_BALLOON_BOTTOM");
					}
					else
					{
						divineBalloonTextBottom = UIManager.LocalizeKey("DIVINE_PALACE_BALLOON_BOTTOM");
					}
					component.SetDivineText(divineBalloonTextTop, divineBalloonTextBottom);
					m_rewardBalloon.transform.parent = nGUIAttachPoint.transform;
					m_rewardBalloon.transform.position = m_gameObject.transform.position;
					m_rewardBalloon.transform.localScale = Vector3.one;
					// The inner Balloon child is raised to a local y of 100 after the parent is
					// placed on the palace position.
					Transform transform = m_rewardBalloon.transform.FindChild("Balloon");
					Vector3 localPosition = transform.localPosition;
					localPosition.y = 100f;
					transform.localPosition = localPosition;
				}
				// The on-effect plays whenever a reward is pending and stops otherwise.
				m_onEffect.Play();
			}
			else
			{
				m_onEffect.Stop();
			}
			// ASTRAL_TUTO stays 0 until EnterAstralCameraWorkPan stores 1. Until then, an open
			// astral map sends every refresh into this branch.
			if (masterDataManager.Instance.userCompletionData != null && masterDataManager.Instance.userCompletionData.AstralIsOpen && TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ASTRAL_TUTO) == 0)
			{
				UIUtil.SetActive(m_image, true);
				UIUtil.SetActive(m_balls, false);
				UIUtil.SetActive(m_ballsAstral, true);
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
				if (!m_isAnimation)
				{
					m_drawable.StartCoroutine(PlayAstralUnlockEffect());
				}
			}
			else if (GetUnlockProgress() == GetPathObject().GetProgress())
			{
				// Progress exactly equal to the unlock point means the palace has been reached but
				// the path has not moved past it. The unlock sequences advance it afterwards, so
				// this branch runs only once.
				UIUtil.SetActive(m_image, false);
				UIUtil.SetActive(m_balls, false);
				UIUtil.SetActive(m_ballsAstral, false);
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
				if (!m_isAnimation)
				{
					// The balloon is hidden during the unlock animation and shown again in
					// ProcessAfterAnimation.
					if (m_rewardBalloon != null)
					{
						m_rewardBalloon.SetActive(false);
					}
					m_drawable.StartCoroutine(PlayUnlockEffect());
				}
			}
			else
			{
				UIUtil.SetActive(m_image, true);
				if (masterDataManager.Instance.userCompletionData != null && masterDataManager.Instance.userCompletionData.AstralIsOpen)
				{
					UIUtil.SetActive(m_balls, false);
					UIUtil.SetActive(m_ballsAstral, true);
				}
				else
				{
					UIUtil.SetActive(m_balls, true);
					UIUtil.SetActive(m_ballsAstral, false);
				}
				if (masterDataManager.Instance.userCompletionData.GetRewardStatus == EventCompletion.RewardStatus.SERIES_REWARD)
				{
					// The series animation plays only when RewardValue differs from the stored
					// value. The new value is stored and saved first, so later refreshes skip it.
					// For example, ProcessAfterAnimation stores -1; a reward value of 3 then
					// differs, gets stored, and plays once, and the next refresh sees 3 == 3.
					int rewardValue = masterDataManager.Instance.userCompletionData.RewardValue;
					int clientData = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_PREVIOUS_SERIES_REWARD, 0);
					if (rewardValue != clientData)
					{
						ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_PREVIOUS_SERIES_REWARD, rewardValue);
						ClientDataMgr.SaveAll();
						m_drawable.StartCoroutine(PlaySeriesCompleteAnimation());
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits for other effects to end, claims the shared flag, and moves the camera to the palace.
	/// If a previously defeated boss has an image, its texture is shown in the Introduction
	/// animation before Unlock; otherwise Unlock plays directly. ProcessAfterAnimation runs last
	/// and releases both flags only after the tutorial popup closes.
	/// </summary>
	private IEnumerator PlayUnlockEffect()
	{
		m_isAnimation = true;
		while (MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		// Routes animation events from the clips to OnAnimationEvent.
		MapObjectAnimationCallback callback = m_gameObject.GetComponent<MapObjectAnimationCallback>();
		if (callback != null)
		{
			callback.SetCallback(new System.Action<int>(this.OnAnimationEvent));
		}
		MapObjectEventLevel.IsEffectPlaying = true;
		m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), delegate
		{
			bool UsingIntroductionAnimation = false;
			// A stored value of 0 (the default) means there is no previous boss, so the
			// introduction is skipped.
			int clientData = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.PREVIOUS_DEFEATED_BOSS, 0);
			if (clientData > 0 && MonsterManager.IsMonsterImageExists(clientData, 0) && m_ImageObject != null)
			{
				m_ImageObject.SetActive(true);
				MonsterManager.SetMonsterTexture(clientData, null, m_material, true, false, 0);
				m_animation.Play("DivinePalace_Introduction");
				UsingIntroductionAnimation = true;
			}
			else
			{
				if (m_ImageObject != null)
				{
					m_ImageObject.SetActive(false);
				}
				m_animation.Play("DivinePalace_Unlock");
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_OPEN, false, false, 3);
			}
			m_world.WaitForAnimationToFinish(m_animation, delegate
			{
				if (UsingIntroductionAnimation)
				{
					m_animation.Play("DivinePalace_Unlock");
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_OPEN, false, false, 3);
					m_world.WaitForAnimationToFinish(m_animation, new System.Action(this.ProcessAfterAnimation));
				}
				else
				{
					this.ProcessAfterAnimation();
				}
			});
		}, 1f);
	}

	/// <summary>
	/// Each wait loop must pass in order: the screen finishes opening, the popup queue empties, the
	/// map returns to FREE, the queue is checked again for popups added during that wait, and no
	/// other effect is playing.
	/// </summary>
	private IEnumerator PlayAstralUnlockEffect()
	{
		m_isAnimation = true;
		UIBase screenMap = UIManager.CurrentScreen();
		while (UIManager.CurrentScreen().IsOpening)
		{
			yield return new WaitForEndOfFrame();
		}
		while (PopupQueueManager.Instance.GetQueueCount() > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		while (m_world.CurrentMapState != WorldMap.MapState.FREE)
		{
			yield return new WaitForEndOfFrame();
		}
		while (PopupQueueManager.Instance.GetQueueCount() > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		while (MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		bool wait = true;
		// The coroutine blocks until the camera move to minimum zoom reports completion.
		m_world.MoveCameraToObject(this, m_world.m_MinZoom, delegate
		{
			wait = false;
		}, 0.5f);
		while (wait)
		{
			yield return new WaitForEndOfFrame();
		}
		MapObjectAnimationCallback callback = m_gameObject.GetComponent<MapObjectAnimationCallback>();
		if (callback != null)
		{
			callback.SetCallback(new System.Action<int>(this.OnAnimationEvent));
		}
		MapObjectEventLevel.IsEffectPlaying = true;
		// The clip carries on through animation events 2 and 3. The flags are released only when
		// the modal opened by EnterAstralCameraWorkPan closes.
		m_animation.Play("DivinePalace_Unlock_World");
		m_world.WaitForAnimationToFinish(m_animation, null);
	}

	/// <summary>
	/// Indices 0 and 1 play sounds, 2 starts the astral zoom, and 3 starts the pan that opens the
	/// astral modal. Any other index is ignored.
	/// </summary>
	public void OnAnimationEvent(int index)
	{
		switch (index)
		{
		case 0:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_MONSTER_LIGHT, false, false, 3);
			break;
		case 1:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FIT_FLASH, false, false, 3);
			break;
		case 2:
			m_drawable.StartCoroutine(EnterAstralCameraWork());
			break;
		case 3:
			m_drawable.StartCoroutine(EnterAstralCameraWorkPan());
			break;
		}
	}

	private IEnumerator EnterAstralCameraWork()
	{
		bool wait = true;
		// Map control is forced on here and is not released within this coroutine.
		m_world.ForceMapControl(true);
		m_world.MoveCameraToObject(this, m_world.m_MinZoom * 1.25f, delegate
		{
			wait = false;
		}, 1.8f);
		while (wait)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Pans the camera up by 2000 units over 0.5 seconds, writing y on each tween update, then
	/// opens the astral selection modal with isUnlock set.
	/// </summary>
	private IEnumerator EnterAstralCameraWorkPan()
	{
		bool wait = true;
		Transform cameraTrans = m_world.GetMapCamera().transform;
		Vector3 pos = cameraTrans.localPosition;
		float startY = pos.y;
		iTween.ValueTo(m_drawable.gameObject, iTween.Hash(new object[]
		{
			"time",
			0.5f,
			"from",
			startY,
			"to",
			startY + 2000f,
			"onupdate",
			new System.Action<float>(delegate(float value)
			{
				Vector3 localPosition = cameraTrans.localPosition;
				localPosition.y = value;
				cameraTrans.localPosition = localPosition;
			}),
			"oncomplete",
			new System.Action<float>(delegate(float value)
			{
				wait = false;
			})
		}));
		while (wait)
		{
			yield return new WaitForEndOfFrame();
		}
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{
				"mapObject",
				this
			},
			{
				"DefaultSounds",
				false
			},
			{
				"isUnlock",
				true
			}
		};
		UIManager.ShowModalNoBgmFade("ModalAstralMapSelect", param, delegate(Dictionary<string, object> x)
		{
			// On close, the flags and map BGM are restored and the object refreshed. Path progress
			// is advanced only if it still sits at the unlock point.
			MapObjectEventLevel.IsEffectPlaying = false;
			m_isAnimation = false;
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_MAP, -1, 0f, 0f, true, true);
			m_world.SetEventIfExists();
			RefreshEventLocation(false);
			if (GetUnlockProgress() == GetPathObject().GetProgress())
			{
				m_world.AdvancePathProgress(GetPath(), false, false);
				WorldMapDataManager.Instance.SaveDataInBackground();
			}
		}, false);
		// The tutorial flag is stored before the modal closes, so the refresh in the close
		// callback no longer takes the astral branch.
		TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.ASTRAL_TUTO, 1);
		TeldevoPrefs.Save();
		// The camera y is reset right after the modal is opened, not when it closes. For example,
		// a startY of 100 is panned to 2100 and then set back to 100.
		pos = cameraTrans.localPosition;
		pos.y = startY;
		cameraTrans.localPosition = pos;
	}

	/// <summary>
	/// Shows the active palace with the normal balls, then after 0.1 seconds opens the slide-help
	/// tutorial. The wait handle is locked until the popup's close callback calls ReleaseWaitLock.
	/// </summary>
	private void ProcessAfterAnimation()
	{
		m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
		UIUtil.SetActive(m_image, true);
		UIUtil.SetActive(m_balls, true);
		UIUtil.SetActive(m_ballsAstral, false);
		m_waitSeconds = m_world.WaitForSeconds(0.1f, delegate
		{
			List<Dictionary<string, object>> dialog = WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.DIVINE_TUTO);
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("ParamList", dialog);
			UIManager.ShowModal("PopupSlideHelp", dictionary, delegate(Dictionary<string, object> dict)
			{
				MapObjectEventLevel.IsEffectPlaying = false;
				m_isAnimation = false;
				this.CreateCursor();
				if (m_rewardBalloon != null)
				{
					m_rewardBalloon.SetActive(true);
				}
				// Storing -1 as the previous series reward makes any real reward value differ from
				// it on the next refresh.
				ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_PREVIOUS_SERIES_REWARD, -1);
				ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_BEFORE_TROPHIES, 0);
				ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.DIVINE_PALACE_SEEN_HOWTO, 0);
				ClientDataMgr.SaveAll();
				if (GetUnlockProgress() == GetPathObject().GetProgress())
				{
					m_world.AdvancePathProgress(GetPath(), false, false);
					WorldMapDataManager.Instance.SaveDataInBackground();
				}
				this.ReleaseWaitLock();
			}, false);
		});
		m_waitSeconds.SetLock(true);
	}

	/// <summary>
	/// Only moves the camera and holds for one second; no clip is played. The flags are then
	/// released.
	/// </summary>
	private IEnumerator PlaySeriesCompleteAnimation()
	{
		m_isAnimation = true;
		while (MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		MapObjectEventLevel.IsEffectPlaying = true;
		m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), delegate
		{
			m_world.WaitForSeconds(1f, delegate
			{
				MapObjectEventLevel.IsEffectPlaying = false;
				m_isAnimation = false;
			});
		}, 1f);
	}

	/// <summary>
	/// Repeated calls keep a single cursor. RemoveCursor, called on every touch, destroys it.
	/// </summary>
	private void CreateCursor()
	{
		if (m_cursor == null)
		{
			GameObject nGUIAttachPoint = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
			m_cursor = (Object.Instantiate(Resources.Load("UIWidgets/Cursor")) as GameObject);
			UIUtil.LocalizeObject(m_cursor, false);
			m_cursor.transform.parent = nGUIAttachPoint.transform;
			m_cursor.transform.position = m_cursorLocator.position;
			m_cursor.transform.localScale = Vector3.one;
			Transform transform = m_cursor.transform.FindChild("Hand");
			transform.localRotation = m_cursorLocator.localRotation;
		}
	}

	private void RemoveCursor()
	{
		if (m_cursor != null)
		{
			Object.Destroy(m_cursor);
			m_cursor = null;
		}
	}

	protected override void UpdateZoomOutInfoBoard()
	{
		// An open astral map takes precedence and shows a logo with no title. Otherwise an open
		// palace shows its title, and a closed one removes the board.
		if (masterDataManager.Instance.userCompletionData != null && masterDataManager.Instance.userCompletionData.AstralIsOpen)
		{
			ShowZoomOutInfoBoard(new Color32(byte.MaxValue, 0, 175, byte.MaxValue), null, false, false, "AstralMap_Logo");
		}
		else if (masterDataManager.Instance.userCompletionData.IsOpen)
		{
			ShowZoomOutInfoBoard(new Color32(byte.MaxValue, 0, 175, byte.MaxValue), UIManager.LocalizeKey("DIVINE_PALACE_TITLE"), false, false, null);
		}
		else
		{
			RemoveZoomOutInfoBoard();
		}
	}

	protected override void PostCreateGameObject()
	{
		PrepareEventIDs();
	}

	public override void ForceTouch()
	{
	}

	/// <summary>
	/// The cursor is removed on any touch, even one ignored because another GUI has focus. When
	/// accessible and zoomed out by less than half, the touch enters. At 0.5 or more, the camera
	/// only zooms in, so a second tap enters. When inaccessible, a no-entry popup names the
	/// accessible dungeon on the path.
	/// </summary>
	protected override void OnTouch()
	{
		this.RemoveCursor();
		if (!WorldMapStaticInterface.IsOtherGUIFocus())
		{
			if (IsAccessAble)
			{
				float cameraZoomOutPercentage = m_world.GetCameraZoomOutPercentage();
				if (cameraZoomOutPercentage < 0.5f)
				{
					if (masterDataManager.Instance.userCompletionData != null && masterDataManager.Instance.userCompletionData.AstralIsOpen)
					{
						this.EnterAstralMapSelect();
					}
					else
					{
						this.EnterDivinePalace();
					}
				}
				else
				{
					m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), delegate
					{
					}, 1f);
				}
			}
			else
			{
				MapObject accessableDungeon = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject(), false);
				WorldMapStaticInterface.ShowNoEntryPopup(accessableDungeon, null);
			}
		}
	}

	private void EnterDivinePalace()
	{
		m_animation.Play("DivinePalace_Enter");
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_MOVE, false, false, 3);
		m_sendingAPI = false;
		float p = m_world.GetCameraZoomOutPercentage();
		// Zoom is the current zoom interpolated between min and max, times 1.3. For example, min
		// 10, max 30 and p 0.2 give (20 × 0.2 + 10) × 1.3 = 18.2.
		float zoom = ((m_world.m_MaxZoom - m_world.m_MinZoom) * p + m_world.m_MinZoom) * 1.3f;
		m_world.MoveCameraToObject(this, zoom, delegate
		{
			m_world.WaitForAnimationToFinish(m_animation, delegate
			{
				m_drawable.StartCoroutine(WaitForAPI());
			});
		}, 0.5f);
	}

	/// <summary>
	/// Map control stays forced while m_sendingAPI is true, and is released before going to the
	/// palace.
	/// </summary>
	private IEnumerator WaitForAPI()
	{
		m_world.ForceMapControl(true);
		while (m_sendingAPI)
		{
			yield return new WaitForEndOfFrame();
		}
		m_world.ForceMapControl(false);
		EventCompletion.GoToDivinePalace();
		m_enterObj.SetActive(false);
		m_unlockObj.SetActive(false);
		yield break;
	}

	private void EnterAstralMapSelect()
	{
		m_animation.Play("DivinePalace_Enter");
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIVINE_MOVE, false, false, 3);
		float p = m_world.GetCameraZoomOutPercentage();
		float zoom = ((m_world.m_MaxZoom - m_world.m_MinZoom) * p + m_world.m_MinZoom) * 1.3f;
		m_world.MoveCameraToObject(this, zoom, delegate
		{
			m_world.WaitForAnimationToFinish(m_animation, delegate
			{
				// Unlike the unlock path, the modal is opened without isUnlock, and map BGM is
				// restored only when the modal returns IsBack.
				Dictionary<string, object> param = new Dictionary<string, object>
				{
					{
						"mapObject",
						this
					},
					{
						"DefaultSounds",
						false
					}
				};
				UIManager.ShowModalNoBgmFade("ModalAstralMapSelect", param, delegate(Dictionary<string, object> x)
				{
					bool data = UIUtil.GetData<bool>(x, "IsBack", false);
					if (data)
					{
						GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_MAP, -1, 0f, 0f, true, true);
					}
					m_world.SetEventIfExists();
					RefreshEventLocation(false);
				}, false);
				// These steps run right after the modal opens, not when it closes.
				m_world.SetMapFree();
				if (GetUnlockProgress() == GetPathObject().GetProgress())
				{
					m_world.AdvancePathProgress(GetPath(), false, false);
					WorldMapDataManager.Instance.SaveDataInBackground();
				}
			});
		}, 0.5f);
	}
}
