/*
 * Drives one world-map action object for the solo tower. Once the prefab is built, the event IDs
 * from the action's master data are parsed and registered with the world. Each refresh then picks
 * a solo tower entry, derives one of four access states and shows the matching effects, collider,
 * drawable and marker. SetupAccessType sets m_soloTowerInfo and AccessType, which SetupAccessState
 * and OnTouch then read, so it must run first on each refresh. The unlock effect runs as a
 * coroutine on the drawable and waits on IsEffectPlaying, so effects play one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マップオブジェクトのイベントIDとワールドマスタデータの比較を
/// 行う必要がないためクラス作成
/// </summary>
public class MapObject_Glotama_SoloTower : MapObjectEventLevel
{
	/// <summary>
	/// Chosen by SetupAccessType: NONE hides the object and disables touch, BOARD shows the info
	/// board, CLOSED shows the closed effects, and OPEN shows the open effects and may add the
	/// marker.
	/// </summary>
	private enum SoloTowerAccessType
	{
		NONE = 0,
		BOARD,
		CLOSED,
		OPEN,
	}
	SoloTowerAccessType	AccessType;
	
	/// <summary>
	/// Child objects found by name in CreateGameObject; SetupAccessState activates at most one of
	/// the three at a time, according to AccessType.
	/// </summary>
	private GameObject	OpenEffectObject;
	private GameObject	CloseEffectObject;
	private GameObject	BoardEffectObject;
	
	/// <summary>
	/// Marker widget created under the NGUI panel while OPEN; it is destroyed when the state
	/// becomes NONE, BOARD or CLOSED.
	/// </summary>
	private GameObject	m_marker;
	/// <summary>
	/// Position for the marker, taken from the "balloon" child of the open effects.
	/// </summary>
	private Transform	m_balloonLocator;

	/// <summary>
	/// While true, RefreshEventLocation skips the unlock effect; the effect's particle-finished
	/// callback sets it back to false.
	/// </summary>
	private bool		m_isActionEffect = false;
	
	// local var
	SoloTowerInfo		m_soloTowerInfo = null;
	
	/// <summary>
	/// The constructor.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="world">World.</param>
	public MapObject_Glotama_SoloTower ( string[] data, WorldMap world ) : base( data, world )
	{
		m_Type = MapObjectType.ACTION;
	}
	
	void OnDestroy ()
	{
	}
	
	/// <summary>
	/// Splits the action's Value on ';' into event IDs, so "101;102" gives m_possibleEvents {101,
	/// 102}, and registers this object with the world under each ID. Returns early, leaving
	/// m_possibleEvents untouched, when APIAgent.Instance is null.
	/// </summary>
	public override void PrepareEventIDs()
	{
		if( APIAgent.Instance == null ){
			return;
		}
		WorldMapAction mapData = WorldMapDataManager.Instance.GetActionByID(m_id);

		string[]	eventLevelID = mapData.Value.Split(new char[]{';'});
		m_possibleEvents = new int[eventLevelID.Length];
		
		for( int index = 0; index < eventLevelID.Length; index++ )
		{
			m_possibleEvents[ index ] = int.Parse( eventLevelID[index] );

			m_world.InsertAdventMapObject(m_possibleEvents[ index ], this);
		}
		
		// Applies the first state as soon as the IDs are known, without forcing the unlock effect.
		RefreshEventLocation( false );
	}
	
	public override void RefreshEventLocation(bool useUnlockEffect = false)
	{
		SetupAccessType();
		SetupAccessState();
		
		// The unlock effect is considered only when no effect is flagged, an entry is selected,
		// the map is reachable and the user's level meets RequiredRank. The entry's actionFlg or
		// the caller's request then triggers it, and clearing actionFlg first keeps later
		// refreshes from replaying it.
		if(  !m_isActionEffect
		 	&& m_soloTowerInfo != null
		 	&& IsMapAcessable
		 	&& masterDataManager.Instance.userDataInfo.Lv >= m_soloTowerInfo.RequiredRank ){
			if( m_soloTowerInfo.actionFlg != 0 || useUnlockEffect ) {
				m_soloTowerInfo.actionFlg = 0;
				m_drawable.StartCoroutine( PlayEventLevelEffect () );
			}
		}
	}
	
	public override void Refresh ()
	{
		RefreshEventLocation( false );
	}
	
	/// <summary>
	/// Applies the AccessType last set by SetupAccessType to the collider, drawable, effect objects
	/// and marker.
	/// </summary>
	private void SetupAccessState()
	{
		switch( AccessType )
		{
		case SoloTowerAccessType.NONE:
			{
				m_gameObject.collider2D.enabled = false;
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.UNREVEALED );
				this.OpenEffectObject.SetActive( false );
				this.BoardEffectObject.SetActive( false );
				this.CloseEffectObject.SetActive( false );
				
				if( m_marker != null )
				{
					GameObject.Destroy(m_marker);
					m_marker = null;
				}
			}
			break;
		case SoloTowerAccessType.BOARD:
			{
				m_gameObject.collider2D.enabled = true;
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.UNREVEALED );
				this.OpenEffectObject.SetActive( false );
				this.BoardEffectObject.SetActive( true );
				this.CloseEffectObject.SetActive( false );
				
				if( m_marker != null )
				{
					GameObject.Destroy(m_marker);
					m_marker = null;
				}
			}
			break;
		case SoloTowerAccessType.OPEN:
			{
				m_gameObject.collider2D.enabled = true;
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE );
				this.BoardEffectObject.SetActive( false );
				this.OpenEffectObject.SetActive( true );
				this.CloseEffectObject.SetActive( false );
				
				
				int	myRank = masterDataManager.Instance.userDataInfo.Lv;
				// A user below RequiredRank gets no marker, and the null check skips creation when
				// one already exists.
				if( m_marker == null && m_soloTowerInfo != null && myRank >= m_soloTowerInfo.RequiredRank )
				{
					m_drawable.StartCoroutine(CreateMarker());
				}
			}
			break;
		case SoloTowerAccessType.CLOSED:
			{
				m_gameObject.collider2D.enabled = true;
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE );
				this.BoardEffectObject.SetActive( false );
				this.OpenEffectObject.SetActive( false );
				this.CloseEffectObject.SetActive( true );

				if( m_marker != null )
				{
					GameObject.Destroy(m_marker);
					m_marker = null;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Waits for the end of the frame and checks m_marker again, because a refresh can start this
	/// coroutine again before the first one has created the marker. It then loads the prefab,
	/// localizes it, parents it to the normal NGUI panel and places it at the balloon locator with
	/// unit scale.
	/// </summary>
	private IEnumerator CreateMarker()
	{
		yield return new WaitForEndOfFrame();
		
		if(m_marker == null)
		{
			Debug.LogWarning("Creating solo tower marker");
			GameObject panelparent = m_world.GetNGUIAttachPoint( WorldMap.PanelType.NORMAL );
			
			m_marker = GameObject.Instantiate(Resources.Load("UIWidgets/SoloTowerMarker" )) as GameObject;
			UIUtil.LocalizeObject (m_marker );
			m_marker.transform.parent = panelparent.transform;
			m_marker.transform.position = this.m_balloonLocator.position;
		    m_marker.transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Returns early and keeps the previous AccessType when master data or the solo tower list is
	/// missing.
	/// </summary>
	private void SetupAccessType()
	{
		if( masterDataManager.Instance == null ){
			return;
		}
		
		if( masterDataManager.Instance.worldQuestData.soloTowerInfoList == null ){
			return;
		}

		// Clears the old selection, then scans the whole list. The break leaves only the inner
		// loop, so the last valid entry wins, and nothing is picked when m_possibleEvents is
		// empty. For example, entries [valid A, invalid B, valid C] select C.
		m_soloTowerInfo = null;
		for( int index = 0; index < masterDataManager.Instance.worldQuestData.soloTowerInfoList.Count; index++ ){
			for( int ev = 0; ev < m_possibleEvents.Length; ev++ ){
				if( masterDataManager.Instance.worldQuestData.soloTowerInfoList[index].IsValid ) {
					m_soloTowerInfo = masterDataManager.Instance.worldQuestData.soloTowerInfoList[index];
					break;
				}
			}
		}
		
		// A rank of -1 is passed when no entry is selected.
		if( m_soloTowerInfo != null ){
			UpdateLock( m_soloTowerInfo.RequiredRank );
		}else{
			UpdateLock( -1 );
		}
		
		UpdateZoomOutInfoBoard();
		
		// A reachable map gives OPEN when an entry is selected, CLOSED when the list is non-empty
		// but nothing valid was found, and BOARD when the list is empty; an unreachable map gives
		// NONE.
		if( IsMapAcessable )
		{
			if( m_soloTowerInfo != null )
			{
				AccessType = SoloTowerAccessType.OPEN;
			}else if( masterDataManager.Instance.worldQuestData.soloTowerInfoList.Count > 0 ){
				// ソロイベント解放前の演出
				AccessType = SoloTowerAccessType.CLOSED;
			}else{
				// アクセス可能な範囲だがソロイベント未所得状態
				AccessType = SoloTowerAccessType.BOARD;
			}
		}else{
			AccessType = SoloTowerAccessType.NONE;
		}
	}
	
	/// <summary>
	/// The orange zoom-out board with the localized title is shown only while an entry is selected.
	/// </summary>
	protected override void UpdateZoomOutInfoBoard()
	{
		if( m_soloTowerInfo != null ){
			ShowZoomOutInfoBoard( new Color(1,0.6f,0,1), UIManager.LocalizeKey("SOLO_TOWER_TITLE"), false );
		}else{
			RemoveZoomOutInfoBoard ();
		}
	}
	
	/// <summary>
	/// Waits frame by frame until no other effect plays, then claims IsEffectPlaying and moves the
	/// camera here. After the move it plays the sound and the unlock particles, and both flags are
	/// cleared in the particle-finished callback.
	/// </summary>
	public override IEnumerator PlayEventLevelEffect ()
	{
		while( IsEffectPlaying )
			yield return new WaitForEndOfFrame();
		
		IsEffectPlaying = true;

		m_world.MoveCameraToObject( this, m_world.DefaultZoomToPercent(), delegate()
  		{
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3 );
			if(m_unlockEffect != null)
			{
				m_unlockEffect.Play();
				m_world.WaitForParticleToFinish(m_unlockEffect, delegate() {
					IsEffectPlaying = false;
					m_isActionEffect = false;
				});
			}
		}, 1.0f );
	}
	
	/// <summary>
	/// Loads the prefab for this action ID and caches the drawable, the unlock particles and the
	/// three effect children, keeping the children hidden until a state is applied. It also adds
	/// this object to the world's refresh list.
	/// </summary>
	public override GameObject CreateGameObject ()
	{
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID (MapObject.MapObjectType.ACTION, m_id));
		m_drawable = m_gameObject.GetComponent<MapDrawable> ();
		m_unlockEffect = m_drawable.transform.FindChild("EventBossUnlock").GetComponent<ParticleSystem>();

		OpenEffectObject = m_gameObject.transform.FindChild ("OpenEffects").gameObject;
		OpenEffectObject.SetActive(false);
		CloseEffectObject = m_gameObject.transform.FindChild ("CloseEffects").gameObject;
		CloseEffectObject.SetActive(false);
		BoardEffectObject = m_gameObject.transform.FindChild ("IslandInfo").gameObject;
		BoardEffectObject.SetActive(false);
		
		this.m_world.AddObjectToRefreshList( this );
		this.m_balloonLocator = this.OpenEffectObject.transform.FindChild("balloon").transform;
		return m_gameObject;
	}

	/// <summary>
	/// Event IDs are parsed only after the prefab exists, because the refresh they trigger uses the
	/// collider, drawable and effect objects.
	/// </summary>
	protected override void PostCreateGameObject ()
	{
		PrepareEventIDs();
	}
			
	/// <summary>
	/// True once path progress reaches this object's unlock progress, but forced false whenever
	/// this map type's world event list holds an event at the chaos world position. That event
	/// check is skipped when APIAgent.Instance is null.
	/// </summary>
	private bool IsMapAcessable
	{
		get
		{
			bool result = (GetPathObject().GetProgress() >= GetUnlockProgress());
		
			if( APIAgent.Instance != null )
			{
				Dictionary<int, WorldEventInfo> eventList = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(m_world.GetMapType());
				if( eventList != null && eventList.Count > 0 ){
					foreach( KeyValuePair<int, WorldEventInfo> pair in eventList ){
						WorldEventInfo info = pair.Value;
						if( info.WorldPositionId == WorldMapDataManager.CHAOS_WORLD_POSITION ){
							result = false;
						}
					}
				}
			}

			return result;
		}
	}
	
	/// <summary>
	/// Ignored while another GUI has focus. BOARD shows a tutorial board that closes on tap, with
	/// its arrow and invite buttons shown according to multiplayer and friend-invite availability.
	/// Otherwise a reachable tower opens the rank-locked popup when a lock text and an entry exist,
	/// or else the solo tower screen. An unreachable one shows the no-entry popup for the path's
	/// accessible dungeon.
	/// </summary>
	protected override void OnTouch ()
	{
		if( !WorldMapStaticInterface.IsOtherGUIFocus() )
		{
			if( AccessType == SoloTowerAccessType.BOARD )
			{
				string title = UIManager.LocalizeKey( "ISLAND_HINT_5", "カオスドラゴンの試練への挑戦は1人1回のみです\n「みんなで」から他のプレイヤーに連れていってもらい、石版を手に入れ進化させましょう\n友達を招待して連れていってもらうことも\nできます!");
				string tutorialLine = "tutorial_multi_after";
				bool arrowVisible = !MultiplayerSystem.Instance.IsUnavailable();
				bool inviteFriendVisible = masterDataManager.Instance.isFriendInviteAvailable();
				bool swipeVisible = true;
				bool allClose = false;
				TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager>();
				TOM.GachaTappedOnTutorial = false;
				TOM.ShowCommonBoardSmall(tutorialLine, title, true, arrowVisible, inviteFriendVisible, true, swipeVisible, allClose);
				TOM.OnTap = delegate() {
					TOM.HideBoard(true);
				};
			}
			else if( IsMapAcessable )
			{
				if( m_lockText != null && m_soloTowerInfo != null )
				{
					WorldMapStaticInterface.ShowRankLockedPopup( this, m_soloTowerInfo.RequiredRank );
				}
				else
				{
					UIManager.ChangeScreen("ScreenSoloTower");
				}
			}else{
				MapObject dungeon = WorldMapDataManager.Instance.GetAccessableDungeon( GetPathObject(), true );
				WorldMapStaticInterface.ShowNoEntryPopup( dungeon, null );
			}
		}
	}
}
