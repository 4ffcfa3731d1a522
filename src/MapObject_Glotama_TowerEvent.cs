/*
 * Shows the salon tower event on the world map and takes the player into the tower screen when it
 * is touched. PostCreateGameObject calls PrepareEventIDs, which reads this action's position ids
 * and then calls RefreshEventLocation; that method picks the matching tower event info, updates
 * the lock, the info board, the drawable and the balloon marker, and calls SetUI to build the
 * child visual. SetUI loads either a whirlpool effect prefab or a texture prefab named in the
 * event settings, and stores the entry coroutine in m_tapAction. OnTouch sets m_apiWaitLock, moves
 * the camera and calls the enter API. On success it runs m_tapAction, which ends in GoToTowerMap;
 * on failure it releases the lock and map control itself.
 */
using UnityEngine;
using System.Collections;

public class MapObject_Glotama_TowerEvent : MapObjectEventLevel
{
	private enum OBJECT_TYPE
	{
		EFFECT_CIRCLE,
		TEXTURE,
	}

	private enum ANIMATION_ID
	{
		DEFAULT,
		OPEN,
	}

	/// <summary>
	/// These whirlpool references are looked up from the loaded child only in SetUI's EFFECT_CIRCLE
	/// branch, and WaitForPoolEffects drives them.
	/// </summary>
	private GameObject m_whirlPoolObject;
	private ParticleSystem m_whirlPoolEffect;
	private ParticleSystem m_whirlPoolEffectColor;
	private ParticleSystem m_whirlPoolEffectEnterColor;
	private Animation m_whirlPoolAnimation;
	private GameObject m_blackout;		// salon: Plane

	private GameObject m_marker;

	/// <summary>
	/// Parent transform for the instantiated child visual, found under the "LoadLocator" child in
	/// CreateGameObject.
	/// </summary>
	private Transform m_loadLocator;
	/// <summary>
	/// A null value means SetUI must instantiate a prefab; the child is destroyed when the event is
	/// inactive or when the object type changes.
	/// </summary>
	private GameObject m_loadChildObject = null;
	/// <summary>
	/// Records which kind of prefab the current child was built from, so SetUI can tell whether the
	/// existing child can be reused.
	/// </summary>
	private OBJECT_TYPE m_ObjType = OBJECT_TYPE.EFFECT_CIRCLE;
	/// <summary>
	/// Set in OnTouch before the camera move and API call, and cleared on API failure or in
	/// GoToTowerMap; while it is set, further touches only log a warning, so a second enter request
	/// cannot start.
	/// </summary>
	private bool m_apiWaitLock = false;

	private Animation m_entryAnimation = null;

	/// <summary>
	/// Entry coroutine chosen by SetUI to match the loaded prefab kind; SetUI creates a fresh
	/// instance on each build, and OnTouch starts it after the enter API succeeds.
	/// </summary>
	private IEnumerator m_tapAction;

	/// <summary>
	/// Null unless RefreshEventLocation found a valid tower event for one of m_possibleEvents; null
	/// drives the inactive display, the hidden info board and touch rejection.
	/// </summary>
	private WorldTowerEventInfo EventInfo
	{
		get;
		set;
	}

	/// <summary>
	/// マップで使用するアセットの名前
	/// </summary>
	private string MapAssetName
	{
		get
		{
			string _result = string.Empty;

			// Returns empty when there is no TOWER_MAP event item or no "mapAsset" setting, and
			// SetUI treats empty as "use the effect circle". The master data is queried again on
			// every read.
			EventListItem _item = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.TOWER_MAP);
			if (_item == null)
			{
				return _result;
			}

			if (_item.setting.ContainsKey("mapAsset"))
			{
				_result = _item.setting["mapAsset"];
			}
			
			return _result;
		}
	}

	/// <summary>
	/// ロードしたオブジェクトにアタッチされているアニメーションデータ
	/// </summary>
	private AnimationData AnimationData
	{
		get
		{
			// Fetched again on each access, so the value follows whatever child SetUI currently
			// holds.
			if (m_loadChildObject == null)
			{
				return null;
			}
			return m_loadChildObject.GetComponent<AnimationData>();
		}
	}


	// =======================================
	// サロンのタワーイベント用マップオブジェクト

	public MapObject_Glotama_TowerEvent()
	{
		m_Type = MapObjectType.ACTION;
	}

	public MapObject_Glotama_TowerEvent(string[] data, WorldMap world) : base(data, world)
	{
		m_Type = MapObjectType.ACTION;
	}

	public MapObject_Glotama_TowerEvent(string[] data, WorldMap world, int eventLevel) : base(data, world)
	{
		m_Type = MapObjectType.ACTION;
	}

	public override GameObject CreateGameObject()
	{
		// salon
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObjectType.ACTION, m_id));
		m_drawable = m_gameObject.GetComponent<MapDrawable>();
		// The prefab must have an "UnlockEffect" child with a ParticleSystem, because
		// PlayEventLevelEffect plays it.
		m_unlockEffect = m_gameObject.transform.FindChild("UnlockEffect").GetComponent<ParticleSystem>();

		m_loadLocator = m_gameObject.transform.FindChild("LoadLocator");

		// Clears the loaded child and the wait lock, so a rebuilt game object starts with no
		// visual and accepts touches.
		m_loadChildObject = null;

		m_apiWaitLock = false;

		return m_gameObject;
	}

	public override void RefreshEventLocation(bool useUnlockEffect = false)
	{
		//--------------------------------------
		// APIAgentがnullだったらここで処理を打ち切り
		if (APIAgent.Instance == null)
		{
			return;
		}
		//--------------------------------------

		Param.Clear();

		// ====================================================================
		// 一旦nullに設定
		EventInfo = null;

		// ====================================================================
		// サロンタワーイベントの準備
		if (IsAccessAble && APIAgent.Instance != null)
		{
			// tower worldId : refresh info
			var _info = masterDataManager.Instance.worldQuestData.towerEventInfo;
			if (_info != null)
			{
				// Takes the first position id that matches the single tower info and is valid. For
				// example, with m_possibleEvents {3, 7} and an info whose WorldPositionId is 7,
				// EventInfo is set at i = 1. If that info is invalid, only a warning is logged and
				// EventInfo stays null.
				for (int i = 0; i < m_possibleEvents.Length; i++)
				{
					if (_info.WorldPositionId == m_possibleEvents[i])
					{
						if (_info.IsValid)
						{
							EventInfo = _info;
							break;
						}
						Debug.LogWarning("Tower Event at " + m_UsingStageID + " IS INVALID");
					}
				}
			}
		}

		// The key is added even when EventInfo is null, so readers of Param always find it.
		Param.Add("EventInfo", EventInfo);

		// ====================================================================
		// 解放できそうなら解放する
		if ( EventInfo != null )
		{
			UpdateLock(EventInfo.RequiredRank);
		}
		else
		{
			UpdateLock(-1);
		}
		// Runs after EventInfo is set, because the board's colour and visibility are read from it.
		UpdateZoomOutInfoBoard();

		// ====================================================================
		// UIの構築
		SetUI();

		// ====================================================================
		// 新規追加イベントなら作ったばかりのエフェクトを再生

		if ( EventInfo != null && masterDataManager.Instance.userDataInfo.Lv >= EventInfo.RequiredRank)
		{
			// Clearing ActionFlag here stops the block below from starting a second effect. For
			// example, with useUnlockEffect true and ActionFlag true, exactly one
			// PlayEventLevelEffect coroutine is started.
			if (useUnlockEffect == true)
			{
				EventInfo.ActionFlag = false;
				unlockFinished = false;
				m_drawable.StartCoroutine(PlayEventLevelEffect());
			}

			// The flag is consumed before the progress test, so if path progress is still below
			// the unlock progress, the effect is skipped and will not play on a later refresh
			// either.
			if (EventInfo.ActionFlag == true)
			{
				EventInfo.ActionFlag = false;
				if (GetPathObject().GetProgress() >= GetUnlockProgress())
				{
					m_drawable.StartCoroutine(PlayEventLevelEffect());
				}
			}
		}

		// サロンタワーイベントは Active のみ
		if (EventInfo != null)
		{
			// Any found event is drawn ACTIVE whatever its lock state; the lock is shown
			// separately through UpdateLock.
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE);
			CreateMarker();
		}
		else
		{
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
			DestroyMarker();
		}
	}


	/// <summary>
	/// UIの設定
	/// </summary>
	private void SetUI()
	{
		// アセットが定義されていればそちらを使用する
		OBJECT_TYPE _objType = OBJECT_TYPE.EFFECT_CIRCLE;
		if (string.IsNullOrEmpty(MapAssetName) == false)
		{
			_objType = OBJECT_TYPE.TEXTURE;
		}

		// The collider follows the event state, so an inactive object receives no touches.
		bool _isActive = (EventInfo != null);

		if (m_gameObject != null)
		{
			m_gameObject.collider2D.enabled = _isActive;
		}

		// イベント非開催
		if (!_isActive)
		{
			if (m_loadChildObject != null)
			{
				Object.Destroy(m_loadChildObject);
				m_loadChildObject = null;
			}
			return;
		}

		// Reuses the existing child unless the prefab kind changed. For example, if the circle was
		// loaded and a mapAsset setting now exists, the child is destroyed and the texture prefab
		// is loaded below.
		if ((m_ObjType != _objType)
			&& (m_loadChildObject != null))
		{
			Object.Destroy(m_loadChildObject);
			m_loadChildObject = null;
		}
		m_ObjType = _objType;

		// サロンタワーイベント
		switch (m_ObjType)
		{
		case OBJECT_TYPE.EFFECT_CIRCLE:
			if (m_loadChildObject == null)
			{
				// If the prefab is missing, the child stays null and no new m_tapAction is
				// assigned.
				var _prefab = AssetManager.MapEventObjects.GetObject<GameObject>("MapObj_Tower");
				if (_prefab != null)
				{
					m_loadChildObject = Object.Instantiate(_prefab);
					UIUtil.SetParent(m_loadChildObject.transform, m_loadLocator);
				}
			}

			if (m_loadChildObject != null)
			{
				var _whirlpoolEffectsTransform = m_loadChildObject.transform.FindChild("WhirlpoolEffects");
				if (_whirlpoolEffectsTransform != null)
				{
					// When "WhirlpoolEffects" exists, it must have a "Whirlpool" child with a
					// ParticleSystem.
					m_whirlPoolEffectColor = _whirlpoolEffectsTransform.FindChild("Whirlpool").GetComponent<ParticleSystem>();
					m_whirlPoolObject = _whirlpoolEffectsTransform.gameObject;
					// _isActive is always true at this point, because the inactive case returned
					// earlier, so the whirlpool is shown and played.
					UIUtil.SetActive(m_whirlPoolObject, _isActive);

					if (m_whirlPoolObject.activeSelf)
					{
						var _particleSystem = m_whirlPoolEffectColor.GetComponent<ParticleSystem>();
						if (_particleSystem != null)
						{
							_particleSystem.Play();
						}
					}
				}

				var _whirlpoolEnterEffectsTransform = m_loadChildObject.transform.FindChild("WhirlpoolEnterEffects");
				if (_whirlpoolEnterEffectsTransform != null)
				{
					m_whirlPoolEffect = _whirlpoolEnterEffectsTransform.GetComponent<ParticleSystem>();
					m_whirlPoolAnimation = _whirlpoolEnterEffectsTransform.GetComponent<Animation>();

					m_whirlPoolEffectEnterColor = _whirlpoolEnterEffectsTransform.FindChild("Whirlpool").GetComponent<ParticleSystem>();
					// The "Plane" child is hidden until WaitForPoolEffects enables its renderer to
					// darken the screen.
					m_blackout = _whirlpoolEnterEffectsTransform.FindChild("Plane").gameObject;
					m_blackout.renderer.enabled = false;
				}

				if ( _isActive == true && m_whirlPoolEffectColor != null && m_whirlPoolEffectEnterColor != null )
				{
					// The event's colour values are passed as Unity Color channels, which run from
					// 0 to 1 with alpha 1. Both whirlpools share the colour that the info board
					// also uses.
					m_whirlPoolEffectColor.startColor = new Color((float)EventInfo.MapEffectColorR, (float)EventInfo.MapEffectColorG, (float)EventInfo.MapEffectColorB);
					m_whirlPoolEffectEnterColor.startColor = new Color((float)EventInfo.MapEffectColorR, (float)EventInfo.MapEffectColorG, (float)EventInfo.MapEffectColorB);
				}

				m_tapAction = WaitForPoolEffects();
			}
			break;

		case OBJECT_TYPE.TEXTURE:
			if (m_loadChildObject == null)
			{
				var _prefab = AssetManager.MapEventObjects.GetObject<GameObject>(MapAssetName);
				if (_prefab != null)
				{
					m_loadChildObject = Object.Instantiate(_prefab);
					UIUtil.SetParent(m_loadChildObject.transform, m_loadLocator);
				}
			}

			if (m_loadChildObject != null)
			{
				m_entryAnimation = m_loadChildObject.GetComponent<Animation>();

				// Puts the texture into its resting animation. PlayAnimation does nothing and
				// returns -1 when the child has no Animation component.
				PlayAnimation(ANIMATION_ID.DEFAULT);

				m_tapAction = TowerImageObEntryAnim();
			}
			break;
		}
	}

	/// <summary>
	/// イベントに必要なIDを準備する
	/// </summary>
	public override void PrepareEventIDs()
	{
		//--------------------------------------
		// APIAgentがnullだったらここで処理を打ち切り
		if (APIAgent.Instance == null)
		{
			return;
		}
		//--------------------------------------

		WorldMapAction action = WorldMapDataManager.Instance.GetActionByID(m_id);
		// Requires an action for m_id, and the value is a ';'-separated id list such as "3;7",
		// which gives [3, 7]. int.Parse throws on an empty or non-numeric entry, for example from
		// a trailing ';'.
		string[] eventIds = action.Value.Split(new char[] { ';' });

		m_possibleEvents = new int[eventIds.Length];
		for (int i = 0; i < eventIds.Length; i++)
		{
			m_possibleEvents[i] = int.Parse(eventIds[i]);
			// Registers this object with the world under each position id.
			m_world.InsertAdventMapObject(m_possibleEvents[i], this);
		}

		RefreshEventLocation();
	}

	protected override void UpdateZoomOutInfoBoard()
	{
		if ( EventInfo != null )
		{
			// イベントが可能ならイベント名を表示
			var _worldAreaData = MasterDataAssets.GetWorldArea(11);
			string _name = null;
			if (_worldAreaData != null)
			{
				_name = _worldAreaData.Name;
			}

			ShowZoomOutInfoBoard(new Color((float)EventInfo.MapEffectColorR, (float)EventInfo.MapEffectColorG, (float)EventInfo.MapEffectColorB), _name);
		}
		else
		{
			// イベント不可なら名前なし
			RemoveZoomOutInfoBoard();
		}
	}

	/// <summary>
	/// 吹き出しの削除
	/// </summary>
	private void DestroyMarker()
	{
		if (m_marker != null)
		{
			Object.Destroy(m_marker);
			m_marker = null;
		}
	}

	/// <summary>
	/// 吹き出しの作成
	/// </summary>
	private void CreateMarker()
	{
		// A balloon is created only once, and only when the event asks for one with a monster id
		// above 0. It is parented to the NGUI normal panel and placed at "Balloon_Position", or at
		// the object itself when that child is absent.
		if ( m_marker == null && EventInfo != null && EventInfo.UseEventBalloon == true && EventInfo.EventBalloonMonsterId > 0 )
		{
			GameObject _ngui = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
			m_marker = Object.Instantiate(Resources.Load("UIWidgets/GachableHintBalloon")) as GameObject;
			m_marker.GetComponent<GachableHintBalloon>().TurnOffBalloons();
			m_marker.GetComponent<GachableHintBalloon>().SetTowerBalloon(EventInfo.EventBalloonMonsterId);
			UIUtil.LocalizeObject(m_marker);
			m_marker.transform.parent = _ngui.transform;
			Transform _position = m_gameObject.transform.FindChild("Balloon_Position");
			if (_position == null)
			{
				_position = m_gameObject.transform;
			}
			m_marker.transform.position = _position.position;
			m_marker.transform.localScale = Vector3.one;
		}
		else
		{
			// An existing balloon is kept while the event still wants one; otherwise, for example
			// when there is no event or UseEventBalloon is false, it is destroyed.
			if ( (m_marker != null)
			 && (EventInfo != null) 
			 && (EventInfo.UseEventBalloon == true)
			 )
			{
				// 表示しっぱなし
			}
			else
			{
				// 消す
				DestroyMarker();
			}
		}
	}

	/// <summary>
	/// 解除動作
	/// </summary>
	/// <returns></returns>
	public override IEnumerator PlayEventLevelEffect()
	{
		// IsEffectPlaying serialises unlock effects: this coroutine waits frame by frame for any
		// running effect to finish. The flag is set before the camera move and cleared only when
		// the particle has finished.
		while (IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		IsEffectPlaying = true;
		m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), () =>
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK);

			m_unlockEffect.Play();

			m_world.WaitForParticleToFinish(m_unlockEffect, () =>
			{
				IsEffectPlaying = false;
			});
		});
	}

	protected override void PostCreateGameObject()
	{
		PrepareEventIDs();
	}

	/// <summary>
	/// タッチしたときの動作
	/// </summary>
	protected override void OnTouch()
	{
		if (EventInfo == null)
		{
			Debug.LogError("イベント情報が無い");
			return;
		}

		// サロンタワーイベント
		if (WorldMapStaticInterface.IsOtherGUIFocus())
		{
			Debug.LogWarning("フォーカス無い");
			return;
		}

		// A stale event is re-read instead of entered; the touch itself does nothing more.
		if (!EventInfo.IsValid)
		{
			// 最新情報を取得
			Debug.LogWarning("イベント非開催");

			// Update EventList
			RefreshEventLocation();
			return;
		}

		if (!IsAccessAble)
		{
			MapObject obj = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject());
			WorldMapStaticInterface.ShowNoEntryPopup(obj);
			return;
		}

		if (m_apiWaitLock)
		{
			Debug.LogWarning("ロック中...");
			return;
		}

		// When a lock text is present, the touch only shows the rank popup with the event's
		// required rank.
		if (m_lockText != null)
		{
			WorldMapStaticInterface.ShowRankLockedPopup(this, EventInfo.RequiredRank);
			return;
		}
		// The lock is set before any asynchronous work, so repeated taps during the camera move
		// are rejected. The optional "Camera_Position" child gives the camera a focus point.
		m_apiWaitLock = true;
		Transform posObjectTransform = (m_loadChildObject != null) ? m_loadChildObject.transform.FindChild("Camera_Position") : null;

		GameObject _posObj = null;
		if ( posObjectTransform != null )
		{
			_posObj = posObjectTransform.gameObject;
		}

		m_world.ForceMapControl(true);
		// After the camera arrives, the map control is forced on again and the enter API is
		// called. Success starts m_tapAction on WorldMapDataManager's coroutine host and leaves
		// the lock for GoToTowerMap to release; failure releases it here.
		m_world.MoveCameraToObject(this, m_world.m_MinZoom, () =>
		{
			m_world.ForceMapControl(true);
			TowerMapDataManager.Instance.APIToEnterTowerMap(()=>
			{
				if (m_tapAction != null)
				{
					WorldMapDataManager.Instance.StartCoroutine(m_tapAction);
				}
			},()=>
			{
				// 失敗
				m_apiWaitLock = false;
				m_world.ForceMapControl(false);
			});
		},0.85f ,0, _posObj);

	}

	/// <summary>
	/// 渦が開くエフェクトと暗転
	/// </summary>
	/// <returns>The for pool effects.</returns>
	private IEnumerator WaitForPoolEffects()
	{
		// This is null when the circle child had no "WhirlpoolEnterEffects"; the coroutine then
		// ends without changing the screen.
		if (m_whirlPoolEffect == null)
		{
			DebugEx.LogLime("m_whirlPoolEffect is null");
			yield break;
		}

		m_whirlPoolEffect.Play();
		// The animation and the blackout were fetched together with m_whirlPoolEffect in SetUI, so
		// they are expected to be present too.
		m_whirlPoolAnimation.Play();
		m_blackout.renderer.enabled = true;
		yield return new WaitForEndOfFrame();

		// The wait is the longer of the clip and the particle duration, times 0.75. For example, a
		// 2.0 s clip and a 3.0 s duration give 2.25 s, so the screen changes before the effect
		// fully ends.
		var _animLength = m_whirlPoolAnimation.clip.length;
		if (_animLength < m_whirlPoolEffect.duration)
		{
			_animLength = m_whirlPoolEffect.duration;
		}
		_animLength*=0.75f;
		yield return new WaitForSeconds(_animLength);

		// 画面遷移
		GoToTowerMap();
	}

	/// <summary>
	/// 塔にワープするアニメーション
	/// </summary>
	/// <returns></returns>
	private IEnumerator TowerImageObEntryAnim()
	{
		// 開くアニメーション
		var _animLength = PlayAnimation(ANIMATION_ID.OPEN);
		// Only a positive length delays the change; -1 (no Animation) or a zero-length clip
		// changes the screen at once.
		if(_animLength >0.0f)
		{
			// SE再生
			if ( this.AnimationData != null )
			{
				GameSoundManager.Instance.playSE(this.AnimationData.OpenSe);
			}

			// アニメーション終了まで表示を遅らせる
			Transform posObjectTransform = (m_loadChildObject != null) ? m_loadChildObject.transform.FindChild("Camera_Position") : null;

			GameObject _posObj = null;
			if ( posObjectTransform != null )
			{
				_posObj = posObjectTransform.gameObject;
			}

			// ズームイン
			if (this.AnimationData != null && this.AnimationData.ZoomCameraWhileEntering)
			{
				// Zooms to half the minimum zoom over the open animation's length and changes the
				// screen in the callback; the camera event is set to be removed on a screen
				// change.
				MapEventFocusCamera camEvt = m_world.MoveCameraToObject(this, m_world.m_MinZoom * 0.5f, () =>
				{
					// 画面切替
					GoToTowerMap();
				}, _animLength, 0, _posObj);
				camEvt.SetRemoveOnScreenChange(true);
			}
			else
			{
				m_world.WaitForSeconds(_animLength, () =>
				{
					// 画面切替
					GoToTowerMap();
				});
			}
		}
		else
		{
			// 画面切替
			GoToTowerMap();
		}

		// 終了
		yield return null;
	}

	/// <summary>
	/// 画面遷移
	/// </summary>
	private void GoToTowerMap()
	{
		// Releases the tap lock and the forced map control before the screen change, whichever
		// path led here.
		m_apiWaitLock = false;
		m_world.ForceMapControl(false);

		UIManager.ChangeScreen("ScreenTowerMap", null, null, false);
	}

	private void OnDestroy()
	{
	}


	/// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="id"></param>
	private float PlayAnimation(ANIMATION_ID id)
	{
		// Returns the clip length so callers can time the screen change, or -1 when there is no
		// Animation. The named clip must exist on the component, because its state is read by
		// name.
		if (m_entryAnimation == null)
		{
			return -1;
		}

		string _name = null;
		switch(id)
		{
		case ANIMATION_ID.DEFAULT:
			_name = "Tower_Map_Texture_Default";
			break;

		case ANIMATION_ID.OPEN:
			_name = "Tower_Map_Texture_Open";
			break;
		}

		if(_name != null)
		{
			// アニメーション再生
			m_entryAnimation.Play( _name );
			return m_entryAnimation[_name].length;
		}
		return -1f;
	}
}
