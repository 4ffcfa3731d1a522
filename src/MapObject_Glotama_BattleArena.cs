/*
 * Runs two world-map markers: a battle arena whose look follows the player's PvP and championship
 * event items and path progress, and a boss level marker that shows its stage's boss image. For
 * the arena, CreateGameObject caches its child objects, and PostCreateGameObject calls
 * PrepareEventIDs, which registers event IDs and then calls RefreshEventLocation, the method that
 * Refresh also calls. RefreshEventLocation works out AccessType, applies it, and then picks the
 * championship logo, the round title logo with fireworks, or the post-event state. A one-time open
 * effect is gated by a saved client flag and a stored close time, and is serialized through the
 * shared static MapObjectEventLevel.IsEffectPlaying. The boss marker resolves the boss monster
 * from stage master data and downloads its image first when it is not yet on the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena state is held in AccessType, in the effect objects cached by CreateGameObject, and in
/// m_isActionEffect, which stops RefreshEventLocation from switching visuals while the open effect
/// runs.
/// </summary>
public class MapObject_Glotama_BattleArena : MapObjectEventLevel
{
	//-----------------------------------------------
	//	初期化
	//-----------------------------------------------
	private enum ArenaAccessType
	{
		/// <summary>
		/// NONE is the field default until SetupAccessType first runs; SetupAccessState treats NONE
		/// the same as CLOSED.
		/// </summary>
		NONE,
		CLOSED,
		WORLD_MATCH,
		FRIEND_MATCH,
	}
	
	public MapObject_Glotama_BattleArena(string[] data,WorldMap world)
		:base(data,world)
	{
		// The ACTION type is what CreateGameObject passes to GetPrefrabFromID when no BattleArena
		// node is found in the animations prefab.
		m_Type = MapObject.MapObjectType.ACTION;
	}
	
	
	//コールバック
	void OnDestroy()
	{
	}
	
	
	//初期化時一回呼ばれる
	public override void PrepareEventIDs()
	{
		//マスタデータがセットされていない場合は何もせず返却
		if ( APIAgent.Instance == null ) return;
		
		// The action's Value is a semicolon-separated list of integer event IDs; for example
		// "12;15" gives m_possibleEvents {12, 15} and two InsertAdventMapObject calls that tie
		// each ID back to this object. int.Parse throws on an empty or non-numeric entry, such as
		// the one left by a trailing semicolon.
		WorldMapAction EventMapData = WorldMapDataManager.Instance.GetActionByID(m_id);
		string[] splitedValues = EventMapData.Value.Split(';');
		m_possibleEvents = new int[splitedValues.Length];
		
		for( int i=0;i<splitedValues.Length; i++)
		{
			m_possibleEvents[i] = int.Parse(splitedValues[i]);
			m_world.InsertAdventMapObject(m_possibleEvents[i] , this);
		}
		
		// Visuals are refreshed only after every ID has been registered.
		RefreshEventLocation();
	}
	
	public override void RefreshEventLocation( bool useUnlockEffect = false )
	{
		ShowRewardBalloon();
		CheckTutorial();
		
		// SetupAccessType must run before SetupAccessState and UpdateZoomOutInfoBoard, because
		// both of them read AccessType.
		SetupAccessType();
		SetupAccessState();

		// The audience starts hidden on each refresh and comes back only through the check at the
		// end of this method or through the open effect.
		if (m_AudienceObject != null)
		{
			m_AudienceObject.SetActive( false );
		}

		//データがセットされていは何もしない
		if (masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null) return;
		
		/******************　追加　各マップオブジェクト個別の更新が必要な場合は以下に記述 *********/

		UpdateZoomOutInfoBoard();
		
		// Either value may be null. A null or invalid event hides the title logo and both
		// fireworks objects.
		WorldChampionshipEventInfo championshipEvent = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;
		WorldChampionshipScheduleData worldChampionshipScheduleData = masterDataManager.Instance.worldQuestData.worldChampionshipScheduleData;

		if (championshipEvent == null || !championshipEvent.IsValid)
		{
			// PvPイベントが来ていない場合はロゴは非表示に
			SetLogoActive(false);
			
			m_effectFireWorksFirst.SetActive(false);
			m_effectFireWorksLoop.SetActive(false);
		}
		
		// エフェクト演出中は切り替える処理を通さない
		if ( m_isActionEffect == false )
		{
			// There are three cases. If the schedule round type is 0 (not a tournament type, per
			// PlayFireWorksEffect) and the championship is reachable, only the marker logo is
			// shown. If there is a valid event that is reachable, the title logo or the open
			// effect is shown. Otherwise the event is over. For example, RoundType 0 with
			// CanGoToChampionship true sets the ACTIVE drawable, creates PickupMarkerArenaLogo,
			// and hides the title logo and fireworks.
			if( worldChampionshipScheduleData != null && worldChampionshipScheduleData.RoundType == 0 && Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship )
			{
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE, 0 );
				SetUpChampionshipLogo();
				
				SetLogoActive(false);
				m_effectFireWorksFirst.SetActive(false);
				m_effectFireWorksLoop.SetActive(false);
			}
			else if (championshipEvent != null && championshipEvent.IsValid && Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship)
			{
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
				// The event's close time is compared with the one saved when the open effect last
				// finished. A later close time means a new event, so the played flag is cleared
				// and saved. For example, a saved value of 1000 and a CloseTime of 2000 let the
				// effect play again; with nothing saved the default is 0, so the first event
				// always clears the flag.
				if (championshipEvent.CloseTime > ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.AREENA_END_TIME, 0))
				{
					ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_BATTLE_AREAN_OPEN_EFFECT, false);
					ClientDataMgr.SaveAll();
				}
				
				// The effect starts only when it has not been seen and RoundType is nonzero.
				// m_isActionEffect is set before the coroutine starts, so later refreshes skip
				// this whole block until the effect's completion callback clears the flag.
				if (ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_BATTLE_AREAN_OPEN_EFFECT) == false 
				    && championshipEvent.RoundType != 0)
				{
					m_isActionEffect = true;
					m_drawable.StartCoroutine( PlayEventLevelEffect() );
				}
				else
				{
					// When the effect has already been seen, the round's title logo and the
					// looping fireworks are shown directly, without the one-shot burst.
					SetupPvPTitleLogo(championshipEvent.RoundType);
					
					ParticleSystem fireWoksLoopEffect = null;
					if (m_effectFireWorksLoop != null)
					{
						fireWoksLoopEffect = m_effectFireWorksLoop.GetComponent<ParticleSystem>();
						m_effectFireWorksLoop.SetActive(true);
						
						if (fireWoksLoopEffect != null)
						{
							fireWoksLoopEffect.Play();
						}
					}
				}

				// The championship marker logo belongs only to the round-type-0 case, so it is
				// removed here.
				if (HasLogo)
				{
					GameObject.Destroy( _Logo );
					_Logo = null;
				}
			}
			else
			{
				// PVPイベント終了後のWMA内常時表示
        if(ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.IS_BATTLE_AREAN_OPEN_EFFECT) == false
			    	&& championshipEvent != null && championshipEvent.RoundType != 0)
				{
					// Even after the event ends, the effect coroutine can start while the seen
					// flag is false and the event data keeps a nonzero RoundType. If the event is
					// no longer valid or the map is not accessible, PlayEventLevelEffect only
					// clears the busy flags and does not set the seen flag, so this check fires
					// again on the next refresh.
					m_isActionEffect = true;
					m_drawable.StartCoroutine( PlayEventLevelEffect() );
				}

				if (m_AudienceObject != null)
				{
					m_AudienceObject.SetActive( false );
				}
				
				if (HasLogo)
				{
					GameObject.Destroy( _Logo );
					_Logo = null;
				}
			}
		}
		
		
		// This runs even while the open effect is playing. It overrides the OpenEffectObject state
		// chosen by SetupAccessState whenever the player is out of the tutorial and holds both the
		// championship and the arena event items.
		if (TutorialManager.Instance.IsTutorial == false 
		    && masterDataManager.Instance.userEtcData != null
		    && masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP) != null
		    && masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT) != null)
		{
			UIUtil.SetActive(m_AudienceObject, true);
			UIUtil.SetActive(OpenEffectObject, true);
		}
	}
	
	/// <summary>
	/// Shows the arena tutorial only for a player who holds the arena event item, has a pending
	/// arena tutorial, and is at a path-0 progress from ARENA_TUTORIAL_START_PROGRESS up to 12
	/// inclusive. With a start of 10: progress 10 with the focus pref still 0 moves the camera and
	/// then shows the balloon and overlay; progress 11 shows only the balloon; progress 13 shows
	/// nothing.
	/// </summary>
	private void CheckTutorial()
	{
		if (masterDataManager.Instance == null || masterDataManager.Instance.userEtcData == null) return;
		if (masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT) == null) return;
		
		if (!PvPSystem.Instance.IsExistArenaTutorial()) return;
		
		WorldMap worldMap = GetWorld();
		if (worldMap == null ) return;
		
		MapPath mapPath = worldMap.GetPathByNumber(0);
		if (mapPath == null) return;
		
		int progress = mapPath.GetProgress();
		int startProgress = masterDataManager.Instance.ARENA_TUTORIAL_START_PROGRESS;
		
		if(progress >= startProgress && progress <= 12)
		{
			if(progress == startProgress && TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.TUTORIAL_ARENA_FOCUS ) == 0)
			{
				// The camera focuses on the object at index 1 of this object's path and falls back
				// to the arena itself when that slot is empty.
				MapObject focusObjct = GetPathObject().GetObjectAt(1);
				if (focusObjct == null) focusObjct = this;
				
				m_world.MoveCameraToObject(focusObjct, m_world.PvPZoomToPercent(), () => 
				{
					// ShowBalloon sets m_showTutorial, so once the balloon is up, later camera
					// callbacks show neither the balloon nor the overlay again.
					if (m_showTutorial) return;
					
					ShowBalloon();
					m_world.SetMapObjectControlToggleEvent( true );
					string massage = UIManager.LocalizeKey("ARENA_TUTORIAL_WORLDMAP_BEFORE_CHALLENGE");
					
					TutorialOverlayManager overlay = UIManager.ShowOverlay("TutorialOverlay", null).GetComponent<TutorialOverlayManager>();
					overlay.ShowMessage(massage, TutorialOverlayManager.Bot);
					// Tapping the overlay closes it, turns the control toggle back off, and saves
					// the focus pref as 1, so later refreshes only show the balloon instead of
					// moving the camera.
					overlay.OnTap = () =>
					{
						UIManager.CloseOverlay("TutorialOverlay");
						m_world.SetMapObjectControlToggleEvent( false );	//常に無効化しておく
						
						TeldevoPrefs.SetData( TeldevoPrefs.GKEY.TUTORIAL_ARENA_FOCUS, 1 );
						TeldevoPrefs.Save();
					};
				});
			}
			else
			{
				ShowBalloon();
			}
		}
	}
	
	
	/******************　追加　ズームアウト表示する情報 *********/
	// NOTE:他のマップオブジェクトと共通処理になるため、マップオブジェクトごとに再定義が可能。
	// 	表示しないオブジェクトの場合には実装が不要。ただし、ズームアウト時には表示されない状態RemoveZoomOutInfoBoard();を実装しておく。
	protected override void UpdateZoomOutInfoBoard()
	{
		// The zoomed-out board appears only for WORLD_MATCH or FRIEND_MATCH, and only when path
		// progress has reached the unlock progress.
		bool hasInfo = AccessType != ArenaAccessType.NONE && AccessType != ArenaAccessType.CLOSED;
		
		// プレイヤーの状態により変わる要素
		hasInfo &= IsMapAcessable;
		
		if (hasInfo) 
		{
			// The board is drawn in orange (RGB 1, 0.6, 0) with the localized PvP option title.
			ShowZoomOutInfoBoard(new Color(1f, 0.6f, 0f, 1f), UIManager.LocalizeKey("PVP_BATTLE_OPTION_TITLE"), false, false);
		}
		else
		{
			RemoveZoomOutInfoBoard();
		}
	}
	
	public override void Refresh()
	{
		RefreshEventLocation();
	}
	
	private void SetupAccessState()
	{
		// Sets up the collider, drawable and open/close effects for each access type. Only
		// WORLD_MATCH gets the ACTIVE drawable with open effects, FRIEND_MATCH keeps the collider
		// on with the INACTIVE drawable, and NONE and CLOSED disable the collider.
		switch (AccessType)
		{
		case ArenaAccessType.NONE:
		case ArenaAccessType.CLOSED:
			m_gameObject.collider2D.enabled = false;
			m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.UNREVEALED, 0 );
			OpenEffectObject.SetActive(false);
			CloseEffectObject.SetActive(true);
			break;
		case ArenaAccessType.WORLD_MATCH:
			m_gameObject.collider2D.enabled = true;
			m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE, 0 );
			OpenEffectObject.SetActive(true);
			CloseEffectObject.SetActive(false);
			break;
		case ArenaAccessType.FRIEND_MATCH:
			m_gameObject.collider2D.enabled = true;
			m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.INACTIVE, 0 );
			OpenEffectObject.SetActive(false);
			CloseEffectObject.SetActive(true);
			break;
		}
	}
	
	private void SetupAccessType()
	{
		// If master data is missing, AccessType keeps its previous value, which is NONE on the
		// very first call.
		if (masterDataManager.Instance == null) return;
		
		bool hasPvPBattleArena = false;
		bool hasChampionship = false;

		bool isMapAcessable = IsMapAcessable;
		
		if (masterDataManager.Instance.userEtcData != null)
		{
			// PVPバトルアリーナイベント
			hasPvPBattleArena = (masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT) != null);
			
			// 闘技大会(チーム戦)イベント
			hasChampionship = (masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP) != null);
		}
		// This uses the non-short-circuit &, so CanGoToChampionship is read even when the map is
		// not accessible. For example, an arena item with progress below the unlock gives CLOSED,
		// and a championship item alone with CanGoToChampionship false also gives CLOSED.
		hasChampionship &= isMapAcessable & 
			Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship;	//トーナメント後説明中はtrueでもこの必要あり

		hasPvPBattleArena &= isMapAcessable;
		
		if ( hasPvPBattleArena || hasChampionship )
		{
			AccessType = ArenaAccessType.WORLD_MATCH;
		}
		else
		{
			AccessType = ArenaAccessType.CLOSED;
		}
	}

	//-----------------------------------------------
	//	MapObject
	//-----------------------------------------------
	[SerializeField] private UnityEngine.GameObject OpenEffectObject;
	/// <summary>
	/// Both effect fields are serialized, but CreateGameObject reassigns them from the
	/// "OpenEffects" and "CloseEffects" children.
	/// </summary>
	[SerializeField] private UnityEngine.GameObject CloseEffectObject;

	private ArenaAccessType AccessType;

	//-----------------------------------------------
	//	Destinationを作成するときの処理
	//-----------------------------------------------
	public override UnityEngine.GameObject CreateGameObject()
	{
		// The BattleArena node inside the world's animations prefab is used when present;
		// otherwise the prefab is loaded by type and ID. Each child found by name below and
		// dereferenced with .gameObject or GetComponent must exist, or the call throws.
		WorldMap w = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();

		if (w.m_animationsPrefab.transform.FindChild("FirstIsland/BattleArena") != null)
		{
			m_gameObject = w.m_animationsPrefab.transform.FindChild("FirstIsland/BattleArena").gameObject;
		}
	
		if(m_gameObject == null)
			m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(m_Type, m_id));

		m_drawable = m_gameObject.GetComponent<MapDrawable>();

		m_unlockEffect = m_drawable.transform.FindChild("EventBossUnlock").GetComponent<ParticleSystem>();

		// オブジェクト
		OpenEffectObject = m_gameObject.transform.FindChild("OpenEffects").gameObject;
		OpenEffectObject.SetActive(false);
		CloseEffectObject = m_gameObject.transform.FindChild("CloseEffects").gameObject;
		CloseEffectObject.SetActive(true);	//初期表示はコレ
		// まだ未開催
		
		m_effectFireWorksFirst = m_gameObject.transform.FindChild("Effect_FireWorks_First").gameObject;
		m_effectFireWorksLoop = m_gameObject.transform.FindChild("Effect_FireWorks_Loop").gameObject;
		if (m_effectFireWorksFirst != null)
		{
			// The burst's ParticleSystem is cached so that PlayFireWorksEffect can poll isPlaying.
			m_fireWorksFirstEffect = m_effectFireWorksFirst.GetComponent<ParticleSystem>();
		}
		
		m_PvPTitleLogoObject = m_gameObject.transform.FindChild("PvPTitleLogo").gameObject;

		m_FinalEffect = m_gameObject.transform.FindChild("EffectsFinal").gameObject;
		m_SemiQualifyEffect = m_gameObject.transform.FindChild("Effects").gameObject;
		
		m_AudienceObject = m_gameObject.transform.FindChild("Audience").gameObject;
		
		m_CursorHolder = m_gameObject.transform.FindChild("CursorHolder").GetComponent<CursorHolder>();
		
		m_world.AddObjectToRefreshList(this);

		return m_gameObject;
	}

	public void ShowHand()
	{
		// Shows the cursor, moves Cursor2 to the fixed local offset (25, -57), and makes a touch
		// on the cursor act as ForceTouch. The Cursor2 child must exist.
		UIUtil.SetActive( m_CursorHolder.gameObject, true );
		
		// タップ追加用
		Transform cursor2 = m_CursorHolder.transform.FindChild("Cursor2");
		cursor2.transform.localPosition = new Vector3(25f, -57f, 0f);

		m_CursorHolder.RegisterTouchAction( () => ForceTouch() );
	}
	
	public void RemoveHand()
	{
		// Hides the cursor holder and any child named ArenaHintBalloon under the arena object.
		UIUtil.SetActive(m_CursorHolder, false );

		// バルーン削除
		Transform balloon = m_gameObject.transform.FindChild("ArenaHintBalloon");
		if( balloon != null )
		{
			UIUtil.SetActive( balloon.gameObject, false );
		}
	}

	private void ShowBalloon()
	{
		// m_showTutorial is set before the balloon is created, so at most one balloon is made per
		// object. The balloon is placed under the top NGUI panel at the arena's world position.
		if (m_showTutorial) return;

		WorldMap w = GetWorld();
		if (w == null ) return;
		
		m_showTutorial = true;
		
		GameObject baloonObject = NGUITools.AddChild( w.GetNGUIAttachPoint(WorldMap.PanelType.TOP), Resources.Load("UIWidgets/ArenaHintBalloon") as GameObject );
		baloonObject.transform.position = m_gameObject.transform.position;
		baloonObject.name = "ArenaHintBalloon";
		
		// モンスター絵を渡すためのメソッド
		ArenaHintBalloon arenaHintBalloon = baloonObject.GetComponent<ArenaHintBalloon>();
		// A fixed list of three monster IDs is passed for the balloon's icons.
		arenaHintBalloon.SetMonsterIcons(new int[]{ 1174, 717, 642 });
	}

	void ShowRewardBalloon()
	{
		// Keeps the reward balloon in line with MissionManager.HasArenaMissionReward. Without a
		// reward the balloon is destroyed; with one, at most one balloon is created, thanks to
		// HasRewardBalloon.
		if (masterDataManager.Instance == null) return;

		if (!MissionManager.HasArenaMissionReward)
		{
			if (_balloon != null)
			{
				GameObject.Destroy( _balloon );
				_balloon = null;
			}

			return;
		}

		if (HasRewardBalloon) return;
		
		WorldMap w = GetWorld();
		if(w == null ) return;
		
		//　ぶら下げ
		GameObject atachPoint = w.GetNGUIAttachPoint(WorldMap.PanelType.TOP);
		_balloon = UnityEngine.Object.Instantiate (Resources.Load( "UIWidgets/PickupMarkerArena")) as GameObject;
		UIUtil.LocalizeObject( _balloon, false );
		_balloon.transform.position = atachPoint.transform.position;
		_balloon.name = "PickupMarkerArena";
		// The balloon is parented to the top panel and then repositioned onto the Ballon_training
		// child, or onto the arena when that child is missing, with its scale reset to one.
		_balloon.transform.parent = atachPoint.transform;
		
		Transform balloonMark = m_gameObject.transform.FindChild("Ballon_training");
		if (balloonMark == null)
		{
			balloonMark = m_gameObject.transform;
		}
		
		// ガチャ座標に設置
		_balloon.transform.position = balloonMark.position;
		_balloon.transform.localScale = Vector3.one;
		
		// The pickup texture is swapped only when that child path exists in the prefab.
		Transform pickup = _balloon.transform.FindChild("training_mode/pickup/Texture");
		if (pickup != null)
		{
			// -- リソース差し替え ------------------------------------
			UITexture mainImage = pickup.gameObject.GetComponent<UITexture>();
			AssetManager.GeneralImages.SetTexture(mainImage,"Arena_Box_2");
		}
	}

	GameObject _balloon;
	bool HasRewardBalloon { get { return _balloon != null; } }

	//Point作成後の初期化処理を各クラスに記述
	protected override void PostCreateGameObject()
	{
		// 生成後に登場予定のモンスター情報を載せるように変更
		PrepareEventIDs();

		// 勝負ロゴモデル作成
		if(m_logoDrawable == null)
		{
			// This runs after PrepareEventIDs has refreshed the marker. If that refresh already
			// reached SetupPvPTitleLogo, m_logoDrawable is set and this load is skipped. Without
			// asset bundles, a different bundle path is used.
			string bundlePath = "WorldMap/WorldMap";
		
			if(!APIAgent.Instance.IsUseAssetBundle)
			{
				bundlePath = "WorldMap/WorldMapAssetsArenaLogo";
			}
		
			GameObject prefab = AssetManager.LoadGameObject(bundlePath,"WorldMapAssetsArenaLogo", typeof(GameObject), true, false, false, false, null) as GameObject; 
			if (prefab == null) return;
			
			// コピー
			prefab = UnityEngine.Object.Instantiate(prefab);
			UIUtil.SetParent(prefab.transform, m_gameObject.transform, true);
			m_logoDrawable = prefab.GetComponent<MapDrawable>();
		}
	}
	
	//プレイヤーの進行度によって、アクセスの可否が変わる
	private bool IsMapAcessable
	{
		// Accessible once path progress reaches the unlock progress; for example, progress 5
		// against unlock 5 is accessible, while progress 4 is not.
		get { return GetPathObject().GetProgress() >= GetUnlockProgress(); }
	}

	protected override void OnTouch()
	{
		// Touches are ignored while another GUI has focus. An accessible arena opens
		// PopupArenaSelect, adding isOpenIsland only when the world exists; otherwise the no-entry
		// popup is shown for the dungeon that GetAccessableDungeon returns.
		if( !WorldMapStaticInterface.IsOtherGUIFocus() )
		{
			if( IsMapAcessable )
			{
				Dictionary<string,object> dic = new Dictionary<string, object>();
				if( m_world != null )
				{
					dic.Add("isOpenIsland", m_world.IsAlreadyOpenAttributeIslands());
				}
				
				UIManager.ShowModal( "PopupArenaSelect", dic, null, false );
			}
			else
			{
				// 開放前はロックポップアップ
				MapObject dungeon = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject(), true);	//開放系でないダンジョンも含める
				
				WorldMapStaticInterface.ShowNoEntryPopup(dungeon);
			}
		}
	}

	/// <summary>
	/// 勝負ロゴ作成
	/// </summary>
	MapDrawable m_logoDrawable = null;

	// PvP
	private GameObject m_effectFireWorksFirst;
	private GameObject m_effectFireWorksLoop;
	private ParticleSystem m_fireWorksFirstEffect;
	private GameObject m_PvPTitleLogoObject;
	private GameObject m_AudienceObject;
	private CursorHolder m_CursorHolder;
	private GameObject m_FinalEffect;
	private GameObject m_SemiQualifyEffect;
	/// <summary>
	/// This flag is true from the start of the open effect until the unlock particle finishes or
	/// the coroutine finds no championship.
	/// </summary>
	private bool m_isActionEffect = false;
	private bool m_showTutorial = false;
	
	public override IEnumerator PlayEventLevelEffect()
	{
		// The loop waits one frame at a time until no other event level is playing an effect, then
		// claims the shared flag.
		while (MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		MapObjectEventLevel.IsEffectPlaying = true;
		
		WorldChampionshipEventInfo championshipEvent = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;
		bool isChampionship = false;
		if (championshipEvent != null && championshipEvent.IsValid && IsMapAcessable)
		{
			isChampionship = true;
		}

		if (isChampionship)
		{
			// The coroutine ends right after starting the camera move. The shared flag, the seen
			// flag, the saved close time and m_isActionEffect are all released in the callbacks
			// that run when the unlock particle finishes.
			MapObject focusObjct = GetPathObject().GetObjectAt(1);
			if (focusObjct == null) focusObjct = this;
			
			//移動ズーム
			m_world.MoveCameraToObject(focusObjct, m_world.PvPZoomToPercent(), () => 
			{
				GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK );
				if(m_unlockEffect != null)
				{
					m_unlockEffect.Play();

					if (m_AudienceObject != null)
					{
						m_AudienceObject.SetActive(true);
					}
					// The fireworks start 0.4 seconds after the unlock particle, alongside the
					// audience.
					m_drawable.StartCoroutine( PlayFireWorksEffect(0.4f) );

					m_world.WaitForParticleToFinish(m_unlockEffect, () =>
                                                      {
                                                      	MapObjectEventLevel.IsEffectPlaying = false;
                                                      	ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.IS_BATTLE_AREAN_OPEN_EFFECT, true);
                                                      	ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.AREENA_END_TIME, championshipEvent.CloseTime);
                                                      	ClientDataMgr.SaveAll();
                                                      	m_isActionEffect = false;
                                                      });
				}
			});
		}
		else
		{
			MapObjectEventLevel.IsEffectPlaying = false;
			m_isActionEffect = false;
		}
		yield break;
	}
	
	// 花火エフェクト
	private IEnumerator PlayFireWorksEffect(float waite = 0.0f)
	{
		// Waits the given delay, then skips everything when the schedule's round type is 0;
		// otherwise it shows the round's title logo.
		yield return new WaitForSeconds(waite);
		
		// 勝負バナー
		
		WorldChampionshipEventInfo championshipEvent = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;
		WorldChampionshipScheduleData scheduleData = masterDataManager.Instance.worldQuestData.worldChampionshipScheduleData;
		
		// トーナメントタイプじゃない場合は処理しない
		if (scheduleData != null && scheduleData.RoundType == 0)
		{
			yield break;
		}
		
		SetupPvPTitleLogo(championshipEvent.RoundType);
		
		if (m_fireWorksFirstEffect != null)
		{
			// 花火開始(1回だけ)
			m_effectFireWorksFirst.SetActive(true);
			// The one-shot burst is polled once per frame until it stops, then hidden, and only
			// after that is the loop started.
			m_fireWorksFirstEffect.Play();
			
			yield return new WaitForEndOfFrame();
			
			while (m_fireWorksFirstEffect.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}
			m_effectFireWorksFirst.SetActive(false);
			
			// 花火ループ
			ParticleSystem fireWoksLoopEffect = null;
			if (m_effectFireWorksLoop != null)
			{
				fireWoksLoopEffect = m_effectFireWorksLoop.GetComponent<ParticleSystem>();
				m_effectFireWorksLoop.SetActive(true);
				
				if (fireWoksLoopEffect != null)
				{
					fireWoksLoopEffect.Play();
				}
			}
		}
	}
	
	// 勝負Logo
	private void SetUpChampionshipLogo()
	{
		// Creates at most one championship marker logo (HasLogo), placed under the top NGUI panel
		// at the PvPTitleLogo object's position.
		WorldMap w = GetWorld();
		if (w == null ) return;
		
		if (HasLogo) return;
		
		//　ぶら下げ
		GameObject atachPoint = w.GetNGUIAttachPoint(WorldMap.PanelType.TOP);
		_Logo = UnityEngine.Object.Instantiate (Resources.Load( "UIWidgets/PickupMarkerArenaLogo")) as GameObject;
		UIUtil.LocalizeObject( _Logo, false );
		_Logo.transform.position = atachPoint.transform.position;
		_Logo.name = "PickupMarkerArenaLogo";
		_Logo.transform.parent = atachPoint.transform;
		
		Transform balloonMark = m_PvPTitleLogoObject.transform;
		if (balloonMark == null)
		{
			balloonMark = m_gameObject.transform;
		}
		_Logo.transform.position = balloonMark.position;
		_Logo.transform.localScale = Vector3.one;
	}

	GameObject _Logo;
	bool HasLogo { get { return _Logo != null; } }
	
	// 勝負表示用ロゴ 
	private void SetupPvPTitleLogo(int index)
	{
		// index is the round type: 2 turns on the final effect, and 1 or 0 turn on the
		// semi/qualifying effect. When m_logoDrawable is not loaded yet, it is loaded here from
		// the "WorldMap/WorldMap" bundle.
		if (m_PvPTitleLogoObject == null) return;
		
		if (m_logoDrawable == null)
		{
			string bundlePath = "WorldMap/WorldMap";
			
			GameObject prefab = AssetManager.LoadGameObject(bundlePath,"WorldMapAssetsArenaLogo", typeof(GameObject), true, false, false, false, null) as GameObject; 
			if (prefab == null) return;
			
			// コピー
			prefab = UnityEngine.Object.Instantiate(prefab);
			UIUtil.SetParent(prefab.transform, m_gameObject.transform, true);
			m_logoDrawable = prefab.GetComponent<MapDrawable>();
			if( m_logoDrawable == null )
			{
				return;
			}
		}
		
		bool isFinal = (index == 2);
		bool isSemiFinal = (index == 1);
		bool isQualfying = (index == 0);
		
		// アニメーション再生はすべて
		SetLogoActive( true );
		Animation animation = m_gameObject.GetComponent<Animation>();
		if( animation != null )
		{
			animation.Play("BattleArenaRelease_1");
		}
		
		UIUtil.SetActive(m_FinalEffect, isFinal);
		
		UIUtil.SetActive(m_SemiQualifyEffect, isSemiFinal || isQualfying);
		
		// Logo
		SpriteRenderer logo = m_PvPTitleLogoObject.GetComponent<SpriteRenderer>();
		if (logo != null)
		{
			int maxNum = 3;
			
			int arrayNumber = 0;
			// An index outside m_Custom is clamped to the last element. For a collaboration, 3 is
			// added, so index 1 picks m_Custom[4].
			if (index >= m_logoDrawable.m_Custom.Length || index < 0)
			{
				arrayNumber = m_logoDrawable.m_Custom.Length - 1;
			}
			else
			{
				arrayNumber = index;
			}

			if( Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo )
			{
				arrayNumber+=maxNum;	//チャンプコラボの場合コラボ用ロゴを取り出す
			}

			logo.sprite = m_logoDrawable.m_Custom[arrayNumber];
		}
	}
	
	void SetLogoActive( bool active )
	{
		// Toggles the logo object and sets the sprite's alpha to 1 or 0, keeping its RGB.
		if(m_PvPTitleLogoObject == null){ return; }
		UIUtil.SetActive(m_PvPTitleLogoObject, active ); 
		SpriteRenderer logo = m_PvPTitleLogoObject.GetComponent<SpriteRenderer>();
		if (logo == null){ return; }
		logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, active ? 1f : 0f );
	}
}


/// <summary>
/// Marks a boss stage on the map with the boss monster's image, an aura and a shine effect.
/// </summary>
public class MapObject_Glotama_BossLevel : MapObjectLevel
{
	/// <summary>
	/// Set while one boss level plays its unlock effect; the others wait for it.
	/// </summary>
	protected static bool IsEffectPlaying;

	public MapObject_Glotama_BossLevel()
	{
		m_Type = MapObject.MapObjectType.LEVEL_MARKER;
	}
	
	public MapObject_Glotama_BossLevel(string[] data,WorldMap world)
		:base(data,world)
	{
		m_Type = MapObject.MapObjectType.LEVEL_MARKER;
	}

	protected Material m_material;
	protected GameObject m_ImageObject;
	protected ParticleSystem m_aura;
	protected GameObject m_shine;
	/// <summary>
	/// -1 means no image is set. SetMonsterImage skips the work when the same ID is already shown.
	/// </summary>
	protected int m_setMonsterId = -1;

	protected virtual void LoadBossImage()
	{
		if (APIAgent.Instance == null) return;

		monsterMasterData monsterData = null;
	
		// Resolves the stage's boss monster. At path 0 the boss stays hidden unless IsNextBoss is
		// true. A missing image is hidden and downloaded first; on success it is shown, and on
		// failure everything is turned off.
		WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(m_id);
		if(stageData != null)
		{
			monsterData = masterDataManager.Instance.getMonsterMasterData(stageData.bossMonsterID);
		}

		// 開始地点の場合はボスを強制的に表示しない
		MapPath mappath = GetPathObject();
		if (mappath.GetPathNumber() == 0 && !IsNextBoss() )
		{
			monsterData = null;
		}
		
		if (stageData != null && monsterData != null && m_material != null)
		{
			// ファイル存在しない時はまずそのファイルを取得する
			if( MonsterManager.IsMonsterImageExists( monsterData.MonsterId , 0 ) == false )
			{
				// Monster Widgetで非表示にする
				m_ImageObject.renderer.enabled = false;

				// 対象のダウンロード
				APIAccessParameter apiParameter = new APIAccessParameter();
				apiParameter.m_naMonsterIdsForConsume = new int[]{ monsterData.MonsterId };		
				// Each download adds a new MapObjectAPICaller component to the marker.
				MapObjectAPICaller apiCaller = m_gameObject.AddComponent<MapObjectAPICaller>();
				apiCaller.MapObjectAPIAccess( APIAccessId.ID.MONSTER_ASSETBUNDLE, apiParameter, () =>
				{
					SetMonsterImage( monsterData );
				},()=>
				{
					TurnOffImage();
				} );
			}
			else
			{
				// 存在する場合には表示処理を実行。
				SetMonsterImage( monsterData );
			}
		}
		else
		{
			TurnOffImage();
		}
	}
	
	/// <summary>
	/// ボスの表示を行うかどうか
	/// 開始地点の場合はボスを強制的に表示しない
	/// </summary>
	/// <returns><c>true</c> 表示 <c>false</c> 非表示.</returns>
	protected bool IsNextBoss()
	{
		// Returns false once progress is past the unlock progress. Otherwise it scans from
		// unlock-1 down to the current progress for an object of the same class with the bit 2 set
		// in its special value. For example, progress 3 and unlock 6 check slots 5, 4 and 3, and a
		// match at slot 4 gives false. Progress equal to unlock skips the loop and gives true.
		MapPath mappath = GetPathObject();
		
		if (mappath.GetProgress() > GetUnlockProgress())  //すでに発見
		{
			return false;
		}

		// プレイヤーがいる場所からボスがいる場所までを探索
		for (int i = GetUnlockProgress() - 1; i >= mappath.GetProgress(); --i)
		{
			MapObject o = mappath.GetObjectAt(i);
			if (o != null && o.GetType() == this.GetType() && (o.GetSpecialValue() & 2) > 0)
			{
				return false;
			}
		}

		return true;
	}

	protected void TurnOffImage()
	{
		m_ImageObject.renderer.enabled = false;
		m_aura.Stop();
		m_shine.SetActive(false);
		// Resetting to -1 makes the next SetMonsterImage call apply the image again.
		m_setMonsterId = -1;
	}
	
	protected void SetMonsterImage(monsterMasterData monsterData)
	{
		if( monsterData.MonsterId != m_setMonsterId )
		{
			// ダウンロード後の再設定
			m_setMonsterId = monsterData.MonsterId;
			m_ImageObject.renderer.enabled = true;
			MonsterManager.SetMonsterTexture(monsterData.MonsterId,null,m_material,true , false , 0);
			
			// Attribute is 1-based, so attribute 1 picks skillColors[0].
			m_aura.startColor = MonsterManager.skillColors[monsterData.Attribute - 1];
			m_aura.Play();
			m_shine.SetActive(true);
		}
	}

	//Point作成後の初期化処理を各クラスに記述
	public override GameObject CreateGameObject()
	{
		// The prefab is looked up with the fixed ID 2 for LEVEL_MARKER, not with this object's
		// m_id.
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(m_Type, 2));
		m_ImageObject = m_gameObject.transform.FindChild("MonsterImage").gameObject;
		m_aura = m_gameObject.transform.FindChild("EventBossEffect").GetComponent<ParticleSystem>();
		m_shine = m_gameObject.transform.FindChild("EventBossEffect/Quad:BossBg").gameObject;
		m_material = m_ImageObject.renderer.material;

		// LoadBossImage depends on m_ImageObject, m_aura, m_shine and m_material, which are
		// assigned above.
		m_world.AddObjectToRefreshList(this);

		// データは後でダウンロードする。
		// その際に安全のため非表示になる
		LoadBossImage();
		
		// ボスステージの表示。右上にマーカーがつく
		SetStageNumber();

		return m_gameObject;
	}
}
