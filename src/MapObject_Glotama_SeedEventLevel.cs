using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Map marker for a gate that can host several seed events at once. It shows one element marker per
/// distinct event attribute, cycles the gate tint through the active elements, and plays a
/// lock/unlock sequence when an event opens.
/// </summary>
public class MapObject_Glotama_SeedEventLevel : MapObjectEventLevel
{
	/// <summary>
	/// Seconds each gate colour is held before UpdateObject moves on to the next active element.
	/// </summary>
	private const float CHANGE_TIME = 3f;
	
	// Setup.
	GameObject[] m_elementMarkers;					// What elements are on seed events.
	GameObject m_gateEffectStart;				// The start gate effect (before normal one).
	GameObject m_gateEffect;						// The gate effect.
	SpriteRenderer m_gateColorEffect;			// The gate color tone.
	Dictionary<int, WorldSeedEventInfo> m_eventInfo;	// Our event info.
	GameObject m_lockEffectObject;				// The lock effect.
	bool m_isUnlockEffect;						// Are we currently unlocking with effect?
	
	bool m_isMoveCamera;
	Transform m_PicKUpTrans;
	GameObject m_PickUpObject;
	
	/// <summary>
	/// Indexed by element ID minus one, so element 1 maps to index 0 and element 5 to index 4. The
	/// length must stay equal to the five Element children and the modulo 5 in UpdateObject.
	/// </summary>
	public static Color[] gateColors = new Color[]{
		new Color32( 255,   0,   0, 255 ),
		new Color32(   0,  51, 255, 255 ),
		new Color32(   0, 209,  10, 255 ),
		new Color32( 255, 228,   0, 255 ),
		new Color32( 152,   5, 246, 255 )
	};
	
	
	// Color lerping.
	float m_colorTimer;
	/// <summary>
	/// Both indices stay in 0..4. UpdateObject blends from m_prevColorIndex to m_colorIndex during
	/// the first second after each change.
	/// </summary>
	int m_colorIndex;
	int m_prevColorIndex;
	
	
	/// <summary>
	/// Set while MoveCameraOpening owns IsEffectPlaying. It stops a second opening from starting
	/// and lets PlayEffectStartAnim know it must release the flag.
	/// </summary>
	bool m_usingMoveCameraOpen;
	
	
	//////////////////////////////////////////////////////////////////
	// Monobehaviour code.
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MapObject_Glotama_SeedEventLevel()
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="world">World.</param>
	public MapObject_Glotama_SeedEventLevel( string[] data, WorldMap world ) : base( data, world )
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="world">World.</param>
	/// <param name="eventLevel">What event level are we?</param>
	public MapObject_Glotama_SeedEventLevel( string[] data, WorldMap world, int eventLevel ) : base( data, world )
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		// Remove mainTexture if we have one.
		if ( m_material != null )
		{
			m_material.mainTexture = null;
			m_material = null;
		}
		
		m_ImageObject = null;
	}


	//////////////////////////////////////////////////////////////////
	// Functions.

	/// <summary>
	/// Prepares the event IDs.
	/// </summary>
	public override void PrepareEventIDs()
	{
		// Don't worry about doing things that don't apply if we're not using APIAgent yet.
		if ( (object)APIAgent.Instance == (object)null )
		{
			return;
		}
		
		WorldMapAction action = WorldMapDataManager.Instance.GetActionByID( m_id );
		// The action value is a ';' separated list of world position IDs. For example, "12;15"
		// gives m_possibleEvents {12, 15}. int.Parse throws on an empty or non-numeric entry, so a
		// trailing ';' in data breaks setup.
		string[] IDs = action.Value.Split( new char[]{';'} );
		
		
		m_possibleEvents = new int[IDs.Length];
		for ( int i = 0; i < IDs.Length; i++ )
		{
			m_possibleEvents[ i ] = int.Parse( IDs[ i ] );
			// Each position is registered against this object so the world map can route event
			// updates for that position back here.
			m_world.InsertAdventMapObject( m_possibleEvents[ i ], this );
		}

		// The first refresh passes false, so a gate that is already open shows without the lock
		// animation.
		RefreshEventLocation( false );
	}

	/// <summary>
	/// Creates the game object.
	/// </summary>
	/// <returns>The game object.</returns>
	public override GameObject CreateGameObject()
	{
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab( WorldMapDataManager.GetPrefrabFromID( MapObject.MapObjectType.ACTION, m_id ) );
		m_drawable = m_gameObject.GetComponent<MapDrawable>();
		
		// FindChild returns null for a missing child, and .gameObject on it throws. The prefab
		// must contain every child named here.
		m_gateEffectStart = m_gameObject.transform.FindChild( "GateEffectStart" ).gameObject;
		m_gateEffect = m_gameObject.transform.FindChild( "GateEffect" ).gameObject;
		m_gateColorEffect = m_gameObject.transform.FindChild( "GateColor" ).GetComponent<SpriteRenderer>();
		
		m_lockEffectObject = m_gameObject.transform.FindChild( "LockObjects" ).gameObject;
		m_PicKUpTrans = m_gameObject.transform.FindChild( "Pickup_Position" );
		
		m_elementMarkers = new GameObject[ 5 ];
		m_elementMarkers[ 0 ] = m_gameObject.transform.FindChild( "Element1" ).gameObject;
		m_elementMarkers[ 1 ] = m_gameObject.transform.FindChild( "Element2" ).gameObject;
		m_elementMarkers[ 2 ] = m_gameObject.transform.FindChild( "Element3" ).gameObject;
		m_elementMarkers[ 3 ] = m_gameObject.transform.FindChild( "Element4" ).gameObject;
		m_elementMarkers[ 4 ] = m_gameObject.transform.FindChild( "Element5" ).gameObject;
		
		return m_gameObject;
	}
	
	
	/// <summary>
	/// Refreshes the event's location and so forth, based upon seed events.
	/// </summary>
	public override void RefreshEventLocation( bool useUnlockEffect = true )
	{
		// Don't worry about doing things that don't apply if we're not using APIAgent yet.
		if ( (object)APIAgent.Instance == (object)null )
		{
			return;
		}
		
		// Still unlocking.
		if ( !unlockFinished )
		{
			return;
		}
		
		// The pickup marker is rebuilt on every refresh, so the old one is destroyed first to
		// avoid stacking duplicates.
		if ( m_PickUpObject != null ) UnityEngine.Object.Destroy(m_PickUpObject);
		
		// While a modal is open, the lock animation is skipped so it does not play hidden behind
		// the dialog.
		if ( UIManager.GetModalCount() > 0 ) useUnlockEffect = false;
		
		bool DateValid = true;
		WorldMap nowMap = WorldMapManager.GetNowWorldMap();
		if ( nowMap == null )
			DateValid = false;
		else
		{
			// Path 43 must exist and have progress of at least 0 before the soul gate pickup
			// marker may be shown.
			MapPath glotamaPath4 = nowMap.GetPathByNumber(43);
			if ( glotamaPath4 == null )
				DateValid = false;
			else
			{
				// Progress is sanity-checked before it is read, because a negative progress value
				// suppresses the marker.
				glotamaPath4.ProgressSanityCheck();
				if ( glotamaPath4.GetProgress() < 0 ) DateValid = false;
			}
		}
		if ( masterDataManager.Instance.forceStageSoulGateNewFlg && DateValid )
		{
			m_PickUpObject = GameObject.Instantiate( Resources.Load("UIWidgets/PickupMarker") ) as GameObject;
			GameObject ngui = m_world.GetNGUIAttachPoint( WorldMap.PanelType.NORMAL );
			m_PickUpObject.transform.parent = ngui.transform;
			m_PickUpObject.transform.position = m_PicKUpTrans.position;
			m_PickUpObject.transform.localScale = Vector3.one;
			
			// The marker prefab holds three variants, and only the soul gate variant is switched
			// on for this gate.
			Transform normal_pickup = m_PickUpObject.transform.FindChild( "position/evolve" );
			Transform specialpickup = m_PickUpObject.transform.FindChild( "position/pickup" );
			Transform soulgatepic = m_PickUpObject.transform.FindChild( "position/soulGate" );
			
			if ( normal_pickup != null && specialpickup != null )
			{
				normal_pickup.gameObject.SetActive( false );
				specialpickup.gameObject.SetActive( false );
				soulgatepic.gameObject.SetActive( true );
			}
		}
		
		
		// Param is rebuilt from scratch on every refresh, which drops any "RefreshEvent" callback.
		// OnTouch adds it back when needed.
		Param.Clear();
		
		
		int TimeSample = 0;
		
		if ( m_eventInfo == null )
		{
			m_eventInfo = new Dictionary<int, WorldSeedEventInfo>();
		}
		
		m_eventInfo.Clear();
		
		// All element markers are hidden first, so elements from events that have ended do not
		// stay lit.
		for ( int i = 0; i < m_elementMarkers.Length; i++ )
		{
			m_elementMarkers[ i ].SetActive( false );
		}
		
		//Is this map object in the list of those to care about?
		if ( IsAccessAble && (object)APIAgent.Instance != (object)null )
		{
			Dictionary<int, WorldSeedEventInfo> soulGatesDict = masterDataManager.Instance.worldQuestData.worldSeedEventInfo;
			
			if ( soulGatesDict != null && soulGatesDict.Count > 0 )
			{
				List<int> elementIDs = new List<int>();
				
				foreach ( KeyValuePair<int, WorldSeedEventInfo> kvp in soulGatesDict )
				{
					WorldSeedEventInfo seedEvtInfo = kvp.Value;
					for (int i = 0; i < m_possibleEvents.Length; i++)
					{
						if ( seedEvtInfo.WorldPositionId == m_possibleEvents[i] )
						{
							if ( seedEvtInfo.IsValid )
							{
								//Add elements.
								if ( seedEvtInfo.Attributes != null )
								{
									foreach ( int element in seedEvtInfo.Attributes )
									{
										// Attributes are de-duplicated, so two events of the same
										// element activate one marker.
										if ( elementIDs.Contains( element ) )
										{
											continue;
										}
										
										elementIDs.Add( element );
									}
								}
								
								// This is reset for every matching event, so only the last
								// matching event in dictionary order decides whether the camera
								// moves.
								m_isMoveCamera = false;
								//Add Seed Event Info.
								if ( !m_eventInfo.ContainsKey( seedEvtInfo.WorldSeedEventId ) )
								{
									// Move camera if ClientDataMgr doesn't have open time saved.
									if ( ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.SEED_EVENT_OPEN_TIME, 0) < seedEvtInfo.OpenTime
										&& masterDataManager.Instance.userDataInfo.Lv >= seedEvtInfo.RequiredRank
										&& masterDataManager.Instance.IsAllowEffect())
									{
										TimeSample = seedEvtInfo.OpenTime;
										m_isMoveCamera = true;
									}
									
									m_eventInfo.Add( seedEvtInfo.WorldSeedEventId, seedEvtInfo );
								}
								
								Debug.LogWarning("Solo World Event at world pos: " + seedEvtInfo.WorldPositionId + "   using stage id: " + seedEvtInfo.WorldStageId);
							}
							else
							{
								Debug.LogWarning("Solo World Event at " + m_UsingStageID + " IS INVALID");
							}
						}
					}
				}
				
				//Activate multiple elements.
				foreach ( int element in elementIDs )
				{
					// Element IDs outside 1..5 have no marker or colour and are skipped.
					if ( element - 1 < 0 || element - 1 >= m_elementMarkers.Length )
					{
						continue;
					}
					
					m_elementMarkers[ element - 1 ].SetActive( true );
					
					// The tint starts on the last valid element in the list, and both indices are
					// set equal so no blend runs at first.
					m_prevColorIndex = element - 1;
					m_colorIndex = element - 1;
					
					Color effectColor = gateColors[ m_colorIndex ];
					effectColor.a = 0.7f;
					m_gateColorEffect.color = effectColor;
				}
			}
		}
		// The dialog receives the live dictionary, not a copy, so later refreshes also change what
		// the dialog sees.
		Param.Add("EventInfo", m_eventInfo);


		if ( m_eventInfo.Count > 0 )
		{
			// Find first valid event.
			WorldSeedEventInfo firstValidEvent = null;
			
			// Despite the name, the loop keeps the last entry in enumeration order. The same
			// pattern appears in UpdateZoomOutInfoBoard and OnTouch, so all three pick the same
			// event.
			foreach ( KeyValuePair<int, WorldSeedEventInfo> kvp in m_eventInfo )
			{
				firstValidEvent = kvp.Value;
			}
			
			// Found one, set this lock to its rank.
			if ( firstValidEvent != null && firstValidEvent.IsValid )
			{
				// The lock rank comes from that single selected event. A rank of -1 is passed when
				// that event is invalid.
				UpdateLock( firstValidEvent.RequiredRank );
			}
			
			// Couldn't find one. It's invalid.
			else
			{
				UpdateLock( -1 );
			}
		}
		
		UpdateZoomOutInfoBoard();
		
		if ( m_eventInfo.Count > 0 )
		{
			// Have move camera to location at open time? Only if not currently unlocking.
			if ( m_isMoveCamera )
			{
				// The open time is saved even when the camera move is skipped because an unlock is
				// already running, so the move is not replayed later.
				if ( !m_isUnlockEffect ) m_drawable.StartCoroutine(MoveCameraOpening(useUnlockEffect));
				
				ClientDataMgr.SetClientData( ClientDataMgr.DATA_ID.SEED_EVENT_OPEN_TIME, TimeSample );
				ClientDataMgr.SaveAll();
			}
			
			// Don't.
			else
			{
				if ( !m_isUnlockEffect ) OpenEffect();
			}
		}
		
		// We have no event info.
		else
		{
			// With no events, the gate falls back to its plain drawable: ACTIVE if the player can
			// reach it, UNREVEALED otherwise. The lock objects stay shown.
			m_gateColorEffect.enabled = false;
			
			if ( IsAccessAble )
			{
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE, 0 );
			}
			else
			{
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.UNREVEALED, 0 );
			}
			
			m_gateEffectStart.SetActive( false );
			m_gateEffect.SetActive( false );
			
			if ( m_lockEffectObject != null )
			{
				m_lockEffectObject.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Updates the zoom out info board.
	/// </summary>
	protected override void UpdateZoomOutInfoBoard()
	{
		WorldSeedEventInfo firstValidEvent = null;

		foreach (KeyValuePair<int, WorldSeedEventInfo> kvp in m_eventInfo)
		{
			firstValidEvent = kvp.Value;
		}

		if ( firstValidEvent != null )
		{
			WorldStageTable.WorldStageData data = MasterDataAssets.GetWorldStageMasterByDungeonID(firstValidEvent.WorldStageId);
			
			string name = null;
			if ( data != null )
			{
				name = data.Name;
			}
			
			// The board takes its colour from the current cycle index, not from the element of the
			// selected event.
			ShowZoomOutInfoBoard(gateColors[m_colorIndex], name);
		}
		else
		{
			RemoveZoomOutInfoBoard();
		}
	}

	/// <summary>
	/// Updates the object.
	/// </summary>
	public override void UpdateObject() 
	{
		base.UpdateObject();
		
		m_colorTimer += Time.deltaTime;
		
		if ( m_colorTimer > CHANGE_TIME )
		{
			m_prevColorIndex = m_colorIndex;
			// The index advances by one and then scans forward, wrapping, to the first active
			// marker. For example, with only markers 1 and 3 active and the current index at 1,
			// the next index is 2, which is inactive, so it moves on to 3. If no marker is active,
			// the index simply moves up by one.
			m_colorIndex = ( m_colorIndex + 1 ) % 5;
			
			for ( int i = 0; i < 5; i++ )
			{
				int checkColor = ( i + m_colorIndex ) % 5;
				
				if ( m_elementMarkers[ checkColor ].activeSelf )
				{
					m_colorIndex = checkColor;
					break;
				}
			}
			
			m_colorTimer = 0;
		}
		
		// The blend takes the first second of each CHANGE_TIME period, with the timer used
		// directly as the lerp factor from 0 to 1. The colour then holds until the next change.
		if ( m_colorTimer <= 1 )
		{
			Color prevColor = gateColors[ m_prevColorIndex ];
			prevColor.a = 0.7f;
			
			Color color = gateColors[ m_colorIndex ];
			color.a = 0.7f;
			
			m_gateColorEffect.color = Color.Lerp( prevColor, color, m_colorTimer );
		}
	}
	
	/// <summary>
	/// Post creation of prefab.
	/// </summary>
	protected override void PostCreateGameObject()
	{
		PrepareEventIDs();
	}

	/// <summary>
	/// Raises the touch event.
	/// </summary>
	protected override void OnTouch()
	{
		// Don't load new proceses if we're go a GUI process ongoing.
		if ( WorldMapStaticInterface.IsOtherGUIFocus() )
		{
			return;
		}


		// Able to touch. :D
		if ( IsAccessAble )
		{
			// Locked by rank.
			if ( m_lockText != null && m_eventInfo.Count > 0 )
			{
				// Find first valid event.
				WorldSeedEventInfo firstValidEvent = null;
				
				foreach ( KeyValuePair<int, WorldSeedEventInfo> kvp in m_eventInfo )
				{
					firstValidEvent = kvp.Value;
				}
				
				if ( firstValidEvent != null )
				{
					WorldMapStaticInterface.ShowRankLockedPopup( this, firstValidEvent.RequiredRank );
				}
			}
			
			// Show gate?
			else
			{
				// The modal gets this callback so it can trigger a refresh, which runs without the
				// unlock effect by default.
				if ( !Param.ContainsKey( "RefreshEvent" ) )
				{
					System.Action <bool> action = RefreshEventLocation;
					Param.Add( "RefreshEvent", action );
				}
				
				if ( m_eventInfo.Count > 0 )
				{
					// Check to see if the stages are valid.
					bool bAllInfoValid = true;
					foreach (KeyValuePair<int, WorldSeedEventInfo> kvp in m_eventInfo)
					{
						if ( kvp.Value.IsValid == false )
						{
							bAllInfoValid = false;
							break;
						}
					}

					// Show
					if ( bAllInfoValid )
					{
						UIManager.ShowModal("ModalDailyDifficulty", Param);							
					}
					else
					{
						// If any stored event has become invalid, the gate refreshes instead of
						// opening the dialog.
						RefreshEventLocation( false );
					}

				}
				
				// We have no event info, so unlock.
				else
				{
					// Once the key dialog closes, the gate refreshes. The unlock animation plays
					// only if that refresh found an event. m_isUnlockEffect is raised first so the
					// refresh does not call OpenEffect itself.
					UIManager.ShowModal(
						"ModalDailyKey",
						Param,
						(x) =>
						{
							m_isUnlockEffect = true;
							
							this.RefreshEventLocation( false );
							
							// Start unlocker effect.
							if ( m_eventInfo.Count > 0 )
							{
								m_drawable.StartCoroutine( PlayUnLockAnimation( true ) );
							}
							
							// Else we're not going to unlock effect.
							else
							{
								m_isUnlockEffect = false;
							}
						}
					);
				}
			}
		}
		
		// Not accessible.
		else
		{
			MapObject pathObj = WorldMapDataManager.Instance.GetAccessableDungeon( GetPathObject() );
			
			WorldMapStaticInterface.ShowNoEntryPopup( pathObj );
		}
	}
	
	/// <summary>
	/// Moves the camera and opening.
	/// </summary>
	/// <returns>The IEnumerator.</returns>
	/// <param name="useUnlockEffect">Use unlock effect?</param>
	IEnumerator MoveCameraOpening( bool useUnlockEffect )
	{
		// Just in case something goes wrong.
		if ( m_usingMoveCameraOpen )
		{
			// This guard stops overlapping openings, which would otherwise fight over the shared
			// IsEffectPlaying flag.
			yield break;
		}
		
		// Wait for any other camera or effect to finish ongoing events first! This causes things to treat objects weird otherwise.
		while ( IsEffectPlaying )
		{
			yield return new WaitForEndOfFrame();
		}

		// IsEffectPlaying is released at the end of PlayEffectStartAnim, or in PlayUnLockAnimation
		// when the lock has no Animation, once m_usingMoveCameraOpen is set.
		IsEffectPlaying = true;	
		m_usingMoveCameraOpen = true;
		
		
		m_world.MoveCameraToObject(
			this,
			m_world.DefaultZoomToPercent(),
			()=>
			{
				// Start unlocker effect.
				m_drawable.StartCoroutine( PlayUnLockAnimation( useUnlockEffect ) );
			}
		);
	}
	
	/// <summary>
	/// Plays the un lock animation.
	/// </summary>
	/// <returns>The un lock animation.</returns>
	/// <param name="useUnlockEffect">Use the unlock effect?</param>
	IEnumerator PlayUnLockAnimation( bool useUnlockEffect = true )
	{
		// If the lock object has no Animation, the whole sequence is skipped and the gate opens at
		// once.
		Animation unLockAnimation = m_lockEffectObject.GetComponent<Animation>();
		
		if ( unLockAnimation != null )
		{
			if ( useUnlockEffect )
			{
				m_lockEffectObject.SetActive( true );
				unLockAnimation.Play();
				
				m_world.WaitForAnimationToFinish(
					unLockAnimation,
					()=>
					{
						m_drawable.StartCoroutine( PlayEffectStartAnim() );
					}
				);
			}
			else
			{
				m_drawable.StartCoroutine( PlayEffectStartAnim() );
			}
		}
		else
		{
			m_isUnlockEffect = false;
			OpenEffect();
			
			if ( m_usingMoveCameraOpen )
			{
				IsEffectPlaying = false;
				m_usingMoveCameraOpen = false;
			}
		}
		
		yield break;
	}

	/// <summary>
	/// Plays the effect start anim.
	/// </summary>
	/// <returns>The effect start anim.</returns>
	IEnumerator PlayEffectStartAnim()
	{
		m_gateEffectStart.SetActive( true );
		ParticleSystem _ps = m_gateEffectStart.GetComponent<ParticleSystem>();
		if( _ps != null )
		{
			_ps.Play();
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_FLASH, false, false, 3 );
		}
		
		
		// After 0.8 s the gate turns active. After another 1.5 s the lock is hidden, the unlock
		// state is cleared, and the hint or auto-touch runs.
		m_world.WaitForSeconds(
			0.8f,
			()=>
			{
				m_gateColorEffect.enabled = true;
				
				m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE, 0 );
				m_gateEffect.SetActive( true );
				ParticleSystem gateEffect = m_gateEffect.GetComponent<ParticleSystem>();
				
				if ( gateEffect != null )
				{
					gateEffect.Play();
				}
				
				m_world.WaitForSeconds(
					1.5f,
					()=>
					{
						m_isUnlockEffect = false;
						
						m_lockEffectObject.SetActive( false );
						
						SetSoulGateTutorialView();
						
						if ( m_usingMoveCameraOpen )
						{
							IsEffectPlaying = false;
							m_usingMoveCameraOpen = false;
						}

					}
				);
			}
		);
		
		yield break;
	}

	/// <summary>
	/// Shows the gate effect.
	/// </summary>
	void OpenEffect()
	{
		m_gateColorEffect.enabled = true;
		
		m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE, 0 );
		m_gateEffect.SetActive( true );
		ParticleSystem gateEffect = m_gateEffect.GetComponent<ParticleSystem>();
		
		if ( gateEffect != null )
		{
			gateEffect.Play();
		}
		
		if ( m_lockEffectObject != null )
		{
			m_lockEffectObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Checks tutorial flag to display hint and does nothing if TutorialMode.
	/// </summary>
	void SetSoulGateTutorialView()
	{
		// Avoid conflicting and overriding flag.
		if ( TutorialManager.IsTutorialBridge() )
		{
			return;
		}
		
		bool isOpen = false;
		
		// The default interval is 48 hours when the constant is missing. An interval of zero or
		// less disables the hint.
		int interval = 48;
		
		// get flag.
		ConstantNumberTable.ConstantNumberData data = MasterDataAssets.GetConstantNumber( "SOULGATE_WEBVIEW_INTERVAL" );
		if ( data != null )
		{
			interval = data.Value;
		}
		
		if ( interval > 0 && masterDataManager.Instance.worldQuestData.m_worldSeedInfoHeader.WebviewFlg )
		{
			// Seconds.
			interval = System.Math.Abs( interval ) * 60 * 60;
			
			int lastOpenTime = TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.IS_SOULGATE_HINT_DISPLAY );
			
			// A stored time of 0 means the hint has never been shown.
			if ( lastOpenTime == 0 || ( lastOpenTime + interval < UIUtil.UtcNowTime ) )
			{
				isOpen = true;
			}
		}
		
		if ( isOpen )
		{
			PopupQueueManager.Instance.AddToQueue( ShowSoulGateHint );
			
			m_world.WaitForPopupsToFinish(
				()=>
				{
					PopupQueueManager.Instance.DequeWorldPopup();
				}
			);
		}
		
		// Tap to Gate
		else if ( !m_isMoveCamera || masterDataManager.Instance.worldQuestData.m_isForceOpenGateFlg )
		{
			masterDataManager.Instance.worldQuestData.m_isForceOpenGateFlg = false;
			OnTouch();
		}
	}
	
	void ShowSoulGateHint()
	{
		Dictionary<string,object> Param = new Dictionary<string, object>();
		UIManager.ShowModal("PopupSoulGateInfo", Param, (x) => {
			// The display time is stored as soon as the hint closes, which starts the next
			// interval.
			TeldevoPrefs.SetInt( TeldevoPrefs.GKEY.IS_SOULGATE_HINT_DISPLAY, UIUtil.UtcNowTime );
			TeldevoPrefs.Save();
			
			// Tap to Gate
			if ( x == null || !x.ContainsKey( "TapToGate" ) )
			{
				PopupQueueManager.Instance.DequeWorldPopup();
			}
			
		}, false);
	}
}
