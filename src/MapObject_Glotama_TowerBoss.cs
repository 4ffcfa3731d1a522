/*
 * Shows a tower event boss on the world map. On refresh it reads the tower event info, looks up
 * the stage of the first possible event and that stage's boss, then either shows the boss texture,
 * aura and shine or hides them. The optional unlock sequence moves the camera, plays particles and
 * sets unlockFinished to false, so later refreshes return early until it is true again. A touch
 * starts the stage in m_UsingStageID with the Event mode parameter when accessible, and otherwise
 * shows the no-entry popup.
 */
using UnityEngine;

[System.Obsolete("Didnt Call. merged to BossLevel")]
public class MapObject_Glotama_TowerBoss : MapObjectEventLevel
{
	public MapObject_Glotama_TowerBoss ()
		: base() {
		m_Type = MapObjectType.ACTION;
	}
	public MapObject_Glotama_TowerBoss ( string[] data, WorldMap  world )
		: base (data, world)
	{
		m_Type = MapObjectType.ACTION;
	}

	public MapObject_Glotama_TowerBoss ( string[] data, WorldMap  world, int  eventLevel )
		: base (data, world)
	{
		m_Type = MapObjectType.ACTION;
	}
	
	/// <summary>
	/// Cached the first time a valid tower event info is seen and kept afterwards, even when later
	/// info is null or invalid.
	/// </summary>
	private WorldTowerEventInfo		m_towerEventInfo = null;
	
	public override void RefreshEventLocation(bool useUnlockEffect = false)
	{
		if( APIAgent.Instance == null ){
			return;
		}
		
		if( unlockFinished == false ){
			return;
		}
		
		// Every refresh that passes the guards resets the stage ID and rebuilds Param to the
		// single pair Mode=Event.
		m_UsingStageID = -1;
		Param.Clear();
		Param.Add("Mode", "Event");

		WorldTowerEventInfo		towerEventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
		monsterMasterData		boss = null;
		WorldStageMasterData	dungeon = null;

		if( m_possibleEvents != null && m_possibleEvents.Length > 0 )
		{
			if( towerEventInfo  != null && towerEventInfo.IsValid ){
				m_towerEventInfo = towerEventInfo;
			}
			
			if( m_towerEventInfo != null )
			{
				dungeon = masterDataManager.Instance.getWorldStageMasterData(m_possibleEvents[0]);
				
				if( dungeon != null ){
					boss = masterDataManager.Instance.getMonsterMasterData(dungeon.bossMonsterID);
				}
			}
		}
		
		if(dungeon != null && boss != null ){
			m_drawable.renderer.enabled = true;
			MonsterManager.SetMonsterTexture(boss.MonsterId, null, m_material, true);
			m_ImageObject.renderer.enabled = true;
			m_gameObject.collider2D.enabled = true;
			// Attribute is used 1-based, so attribute 1 picks skillColors[0].
			this.m_aura.startColor = MonsterManager.skillColors[ boss.Attribute - 1 ];
			this.m_aura.Play ();
			m_shine.SetActive(true);
			
			// The unlock path leaves the drawable state unchanged and hands off to _WaitForShine.
			// The plain path picks UNREVEALED or ACTIVE from path progress.
			if( useUnlockEffect )
			{
				unlockFinished = false;
				
				m_world.MoveCameraToObject( this, m_world.DefaultZoomToPercent(), delegate()
  				{
					GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3 );
					m_unlockEffect.Play();
				}, 1.0f );
				
				m_world.WaitForParticleToFinish(m_unlockEffect, delegate() {
					
				});
				
				m_drawable.StartCoroutine( _WaitForShine () );
			}else{
				if( GetPathObject().GetProgress() < GetUnlockProgress() ){
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
				}else{
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE);
				}
			}
		}else{
			m_ImageObject.renderer.enabled = false;
			m_material.mainTexture = null;
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
			m_aura.Stop();
			m_shine.SetActive(false);
		}
	}
	
	/// <summary>
	/// Caches the aura, shine, unlock and blast particle children by path, then parses the event
	/// IDs before returning.
	/// </summary>
	public override GameObject CreateGameObject ()
	{
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID (MapObject.MapObjectType.ACTION, m_id));
		m_drawable = m_gameObject.GetComponent<MapDrawable> ();
		m_aura = m_gameObject.transform.FindChild("EventBossEffect").GetComponent<ParticleSystem>();
		m_shine = m_gameObject.transform.FindChild("EventBossEffect/Quad:BossBg").gameObject;
		m_unlockEffect = m_gameObject.transform.FindChild("EventBossUnlock").GetComponent<ParticleSystem>();
		m_unlockShine = m_gameObject.transform.FindChild("EventBossUnlock/Blast").GetComponent<ParticleSystem>();
		
		PrepareEventIDs();
		return m_gameObject;
	}
	/// <summary>
	/// Does nothing while m_UsingStageID is -1 or another GUI has focus.
	/// </summary>
	protected override void OnTouch ()
	{
		if( m_UsingStageID > -1 && !WorldMapStaticInterface.IsOtherGUIFocus() )
		{
			if( IsAccessAble == true ){
				WorldMapStaticInterface.StartLevel( m_UsingStageID, true, Param);
			}else{
				MapObject dungeon = WorldMapDataManager.Instance.GetAccessableDungeon( GetPathObject(), true );
				WorldMapStaticInterface.ShowNoEntryPopup( dungeon, null );
			}
		}
	}
}
