/*
 * Specializes WorldMap for the tower map by supplying its map type, the MULTIPLE event type,
 * TowerMapDataManager and asset paths. It also shows the background animation chosen by key and
 * toggles that animation's Fever child. Avatar updates are forwarded to ScreenTowerMap, and a
 * check for new events is queued.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 共闘ドレッドバトルのワールドマップ管理
/// </summary>
public class TowerMap : WorldMap
{
	private GameObject m_feverMapAnimations;
	private bool m_feverMode = false;

	protected override MapType m_mapType {
		get {
			return WorldMap.MapType.TOWER;
		}
	}
	
	protected override MapEventCheckNewEvents.EVENT_TYPE EventType {
		get {
			return MapEventCheckNewEvents.EVENT_TYPE.MULTIPLE;
		}
	}
	
	protected override IWorldMapDataManager DataManager {
		get {
			return TowerMapDataManager.Instance;
		}
	}

	protected override List<string> HolderNameList {
		get {
			return new List<string>() {"TowerMapAssets/AreaHolder"};
		}
	}

	protected override string AnimationName {
		get {
			return "TowerMapAssets/MapAnimations";
		}
	}

	public override void SetBackgroundAnimations (string key)
	{
		// Only the child whose name matches key stays active. The first matching child with a
		// Fever child supplies m_feverMapAnimations and receives the remembered fever mode.
		if (m_animationsPrefab != null) 
		{
			foreach (Transform anim in m_animationsPrefab.transform)
			{
				if (anim == m_feverMapAnimations)
				{
					continue;
				}
				
				if (anim.gameObject.name.Equals(key))
				{
					anim.gameObject.SetActive(true);
					
					if (m_feverMapAnimations == null)
					{
						Transform animFever = anim.FindChild("Fever");
						if (animFever != null)
						{
							m_feverMapAnimations = animFever.gameObject;
							SetFeverMode(m_feverMode);
						}
					}
				}
				else
				{
					anim.gameObject.SetActive(false);
				}
			}
		}
	}

	public override void SetFeverMode (bool toggle)
	{
		// Stored even when no fever object exists yet, so SetBackgroundAnimations can apply it
		// once found.
		m_feverMode = toggle;
		if (m_feverMapAnimations != null)
		{
			m_feverMapAnimations.SetActive(toggle);
		}
	}

	public override void UpdateAvatar ()
	{
		base.UpdateAvatar ();

		if (UIManager.CurrentScreen () != null &&
		    UIManager.CurrentScreen ().GetType () == typeof(ScreenTowerMap)) {
			ScreenTowerMap screen = (ScreenTowerMap)UIManager.CurrentScreen ();
			screen.UpdateBossRate (m_playerAvatar);
		}
	}
	
	public override void CheckForNewEvents ()
	{
		// A new component is added on each call.
		MapEventCheckNewEvents mapEvent = this.gameObject.AddComponent<MapEventCheckNewEvents>();
		
		if (m_newEventList == null) 
		{
			m_newEventList = new List<WorldEventInfo>();	
		}
		
		mapEvent.SetList(m_newEventList, MapEventCheckNewEvents.EVENT_TYPE.MULTIPLE);
		
		AddMapEvent (mapEvent, true);
		
		// A state at or past EVENT in enum order is set back to EVENT.
		if (m_State >= WorldMap.MapState.EVENT) 
		{
			m_State = WorldMap.MapState.EVENT;				
		}
	}
}
