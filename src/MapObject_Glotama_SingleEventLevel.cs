using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Map marker for a tower that hosts at most one single event. It shows a textured tower for the
/// event, can play a one-time camera and particle reveal, and opens a layer list or starts the
/// stage directly.
/// </summary>
public class MapObject_Glotama_SingleEventLevel : MapObjectEventLevel
{
	// Setup.
	GameObject m_tower;							// The tower object.
	WorldSingleEventInfo m_eventInfo;			// Our event info.
	
	
	
	//////////////////////////////////////////////////////////////////
	// Monobehaviour code.
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public MapObject_Glotama_SingleEventLevel()
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="world">World.</param>
	public MapObject_Glotama_SingleEventLevel( string[] data, WorldMap world ) : base( data, world )
	{
		m_Type = MapObject.MapObjectType.ACTION;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="world">World.</param>
	/// <param name="eventLevel">What event level are we?</param>
	public MapObject_Glotama_SingleEventLevel( string[] data, WorldMap world, int eventLevel ) : base( data, world )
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
		string[] IDs = action.Value.Split( new char[]{';'} );

		
		m_possibleEvents = new int[IDs.Length];
		for ( int i = 0; i < IDs.Length; i++ )
		{
			m_possibleEvents[ i ] = int.Parse( IDs[ i ] );
			m_world.InsertAdventMapObject( m_possibleEvents[ i ], this );
		}
		
		// This uses the default argument, which is false here, unlike the seed gate, where the
		// default is true.
		RefreshEventLocation();
	}
	
	/// <summary>
	/// Refreshes the event's location and so forth, based upon single events.
	/// </summary>
	public override void RefreshEventLocation( bool useUnlockEffect = false )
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
		
		
		// m_UsingStageID of -1 means no event is bound. OnTouch ignores taps while it stays -1.
		m_UsingStageID = -1;
		
		bool effectPlaying = false;
		
		Param.Clear();
		
		Param.Add("Mode", "SingleEvent");
		
		m_eventInfo = null;
		//Is this map object in the list of those to care about?
		if ( IsAccessAble && (object)APIAgent.Instance != (object)null )
		{
			Dictionary<int, WorldSingleEventInfo> singleEvents = masterDataManager.Instance.worldQuestData.worldSingleEventInfo;
			
			if ( singleEvents != null && singleEvents.Count > 0 )
			{
				foreach (KeyValuePair<int, WorldSingleEventInfo> kvp in singleEvents)
				{
					// The first valid matching event wins. Later entries in the dictionary are
					// ignored.
					if ( m_eventInfo != null )
					{
						break;
					}
					
					WorldSingleEventInfo sglEvtInfo = kvp.Value;
					for (int i = 0; i < m_possibleEvents.Length; i++)
					{
						if ( sglEvtInfo.WorldPositionId == m_possibleEvents[i] )
						{
							if ( sglEvtInfo.IsValid )
							{
								m_UsingStageID = sglEvtInfo.WorldStageId;
								m_eventInfo = sglEvtInfo;
								
								Param.Add("EventInfo", sglEvtInfo);
								
								// ActionFlag marks an event whose reveal has not yet played.
								// PlayEventLevelEffect clears it once the particles finish.
								effectPlaying = sglEvtInfo.ActionFlag;
								
								break;
							}
							else
							{
								Debug.LogWarning("<color=red>Solo World Event at " + m_UsingStageID + " IS INVALID</color>");
							}
						}
					}
				}
			}
		}
		
		if ( m_eventInfo != null )
		{
			UpdateLock( m_eventInfo.RequiredRank );
		}
		else
		{
			UpdateLock( -1 );
		}
		
		UpdateZoomOutInfoBoard();
		
		// Replace mesh.
		if ( m_UsingStageID >= 0 )
		{
			m_gameObject.collider2D.enabled = true;
			
			Renderer towerRend = m_tower.GetComponent<Renderer>();
			
			if ( towerRend != null )
			{
				// The texture is loaded once per attribute as "shiren_tower" followed by the
				// attribute, and kept on the material. The tower renders only if a texture was
				// found.
				if( towerRend.material != null && towerRend.material.mainTexture == null)
				{
					string texturePath = "shiren_tower" + m_eventInfo.Attribute;
					towerRend.material.mainTexture = AssetManager.MapEventObjects.GetTexture(texturePath);
				}
				
				if( towerRend.material != null && towerRend.material.mainTexture != null)
				{
					towerRend.enabled = true;
				}
	
				m_tower.SetActive( true );
			}
			
			m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.ACTIVE, 0 );
			
			// The reveal plays only for players above level 10 whose path progress has reached
			// this object's unlock point.
			if ( effectPlaying && ( masterDataManager.Instance.userDataInfo.Lv > 10 ) && GetPathObject().GetProgress() >= GetUnlockProgress() )
			{
				m_drawable.StartCoroutine( PlayEventLevelEffect() );
			}
		}
		
		// Not an Advent.
		else
		{
			m_gameObject.collider2D.enabled = false;
			m_drawable.SetCurrentDrawable( MapDrawable.DrawableType.UNREVEALED, 0 );
			
			Renderer towerRend = m_tower.GetComponent<Renderer>();
			
			if ( towerRend != null )
			{
				towerRend.enabled = false;
			}
			
			m_tower.SetActive( false );
		}
	}
	
	/// <summary>
	/// Updates the zoom out info board.
	/// </summary>
	protected override void UpdateZoomOutInfoBoard()
	{
		if ( m_eventInfo != null )
		{
			WorldStageTable.WorldStageData data = MasterDataAssets.GetWorldStageMasterByDungeonID(m_UsingStageID);
			
			string name = null;
			if ( data != null )
			{
				name = data.Name;
			}
			
			// skillColors is indexed by attribute minus one, so an attribute of 0 would go out of
			// range.
			ShowZoomOutInfoBoard(MonsterManager.skillColors[m_eventInfo.Attribute - 1], name);
		}
		else
		{
			RemoveZoomOutInfoBoard();
		}
	}
	
	/// <summary>
	/// Plays the event level effect.
	/// </summary>
	/// <returns>The event level effect.</returns>
	public override IEnumerator PlayEventLevelEffect()
	{
		// Wait for any other camera or effect to finish ongoing events first! This causes things to treat objects weird otherwise.
		while ( IsEffectPlaying )
		{
			yield return new WaitForEndOfFrame();
		}

		IsEffectPlaying = true;	
		
		// IsEffectPlaying stays set if m_unlockEffect is null, because only the particle callback
		// releases it.
		m_world.MoveCameraToObject( this, m_world.MirageZoomToPercent(),
			()=>
			{
				// Sound.
				GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3 );
				
				// Have effect? Play it.
				if ( m_unlockEffect != null )
				{
					m_unlockEffect.Play();
					
					m_world.WaitForParticleToFinish(
					m_unlockEffect,
						()=>
						{
							IsEffectPlaying = false;
							
							// Set flag off.
							if ( m_eventInfo != null )
							{
								m_eventInfo.ActionFlag = false;
							}
						}
					);
				}
			}
		);
	}

	/// <summary>
	/// Creates the game object.
	/// </summary>
	/// <returns>The game object.</returns>
	public override GameObject CreateGameObject()
	{
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab( WorldMapDataManager.GetPrefrabFromID( MapObject.MapObjectType.ACTION, m_id ) );
		m_drawable = m_gameObject.GetComponent<MapDrawable>();
	
		m_tower = m_gameObject.transform.FindChild( "SoloShiren_Tower" ).gameObject;
		
		// The unlock particle system must be a child of the tower, since it is looked up under
		// that transform.
		m_unlockEffect = m_tower.transform.FindChild( "EventBossUnlock2" ).GetComponent<ParticleSystem>();
		
		return m_gameObject;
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
		// Valid and no other GUI in focus.
		if ( m_UsingStageID > -1 && !WorldMapStaticInterface.IsOtherGUIFocus() )
		{
			// Access based.
			if ( IsAccessAble && m_eventInfo != null )
			{
				if ( m_lockText != null )
				{
					WorldMapStaticInterface.ShowRankLockedPopup( this, m_eventInfo.RequiredRank );
				}
				else if ( m_eventInfo.LayerInfo.Count > 1 )
				{
					Dictionary<string,object> Param = new Dictionary<string, object>();
					Param.Add( "EventInfo", m_eventInfo );
					Param.Add( "MapObject", this );
					UIManager.ShowModal("PopupMirageLayerList", Param);
				}
				else if ( m_eventInfo.LayerInfo.Count == 1 && m_eventInfo.LayerInfo[0] != null )
				{
					Dictionary<string,object> Param = new Dictionary<string, object>();
					Param.Add( "Mode", "SingleEvent" );
					Param.Add( "EventInfo", m_eventInfo );
					Param.Add( "LayerInfo", m_eventInfo.LayerInfo[0] );
					Param.Add( "MapObject", this );

					WorldMapStaticInterface.StartLevel( m_eventInfo.LayerInfo[0].WorldStageId, true, Param );
				}
				
			}
			
			// Not accessible.
			else
			{
				MapObject pathObj = WorldMapDataManager.Instance.GetAccessableDungeon( GetPathObject(), true );
				
				WorldMapStaticInterface.ShowNoEntryPopup( pathObj );
			}
		}
	}
}
