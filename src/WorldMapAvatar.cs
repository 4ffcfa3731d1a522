/*
 * Moves an avatar icon across world map objects and shows a bonus panel above it. Setup parents
 * the avatar under the world's object parent, places it on a starting location and stores the
 * world. That world must be set before MoveTo or a MOVING Update runs. MoveTo takes a list of
 * stops and switches to MOVING. Each Update then advances a 0–1 timer along a cubic Bezier from
 * the current location to the next stop, and shifts to the next stop or back to IDLE when a leg
 * completes.
 */
using UnityEngine;

using System.Collections.Generic;

public class WorldMapAvatar : MonoBehaviour 
{
	public enum AvatarState
	{
		IDLE,
		MOVING
	}
	
	private MapObject m_currentLocation;
	private MapObject m_destination;
	
	/// <summary>
	/// This small upward lift is added to a map object's position so the avatar sits just above it.
	/// </summary>
	public const float MAP_OFFSET_FROM_OBJECT = 0.0043f;
	private Vector3 m_mapOffset = new Vector3(0,MAP_OFFSET_FROM_OBJECT,0);
	
	private List<MapObject> m_travelPath;
	
	public GameObject m_Drawable;
	
	public GameObject m_DrawableBorder;
	public GameObject m_DrawableAwaken;
	public GameObject m_DrawableExBorder;

	[SerializeField] private GameObject m_bonusPanel;
	[SerializeField] private GameObject m_bonusPanel_Up;
	[SerializeField] private GameObject m_bonusPanel_Neutral;
	[SerializeField] private UILabel m_avatarMessageTop;
	[SerializeField] private UILabel m_avatarMessageBot;
	
	private float m_timer;
	
	private WorldMap m_world;
	private AvatarState m_state;
	
	public AvatarState GetState()
	{
		return m_state;
	}
	
	public GameObject GetGameObject()
	{
		return gameObject;
	}
	
	public MapObject GetCurrentLocation()
	{
		return m_currentLocation;
	}
	
	private void Update()
	{
		switch(m_state)
		{
		case AvatarState.MOVING:
			
			// Despite their names, topRight is the leg's start point and bottomLeft is its end
			// point, both in world space. The Bezier control points are the current object's out
			// handle (a) and the destination's in handle (b).
			Vector3 topRight = m_world.m_ObjectParent.TransformPoint(m_currentLocation.GetPosition());
			Vector3 bottomLeft = m_world.m_ObjectParent.TransformPoint(m_destination.GetPosition());
			
			Vector3 a = m_currentLocation.GetGameObject().transform.TransformPoint(m_currentLocation.GetPathHandler().GetOutPosition());
			Vector3 b = m_destination.GetGameObject().transform.TransformPoint(m_destination.GetPathHandler().GetInPosition());
			Vector3 c = PathEditInfo.CalculateBezierPoint(m_timer, topRight, a, b, bottomLeft);
			c.z = 0f;
			transform.position = c;
			transform.localPosition = transform.localPosition + (Vector3.forward * transform.localPosition.z) + m_mapOffset;
			
			// When a leg ends, the avatar snaps exactly onto the destination and the timer resets.
			// The next stop is then taken from the front of the caller's list, which is changed in
			// place.
			if(m_timer >= 1f)
			{
				transform.localPosition = m_destination.GetPosition() + (Vector3.forward * transform.localPosition.z)+m_mapOffset;
				m_currentLocation = m_destination;
				m_timer = 0f;
				
				if(m_travelPath.Count > 0)
				{
					m_destination = m_travelPath[0];
					m_travelPath.Remove(m_destination);
				}
				else
				{
					m_state = AvatarState.IDLE;
				}
			}
			else
			{
				// The timer grows by frame time, so each leg takes about one second whatever its
				// length. At 60 fps, 0.0167 per frame reaches 1 after about 60 frames.
				m_timer += Time.deltaTime;
				// Clamping stops a long frame from pushing the Bezier parameter past the end
				// point.
				m_timer = Mathf.Clamp(m_timer,0f,1f);
			}
			
			break;
		}
	}
	
	public void Setup(MapObject locationObject,WorldMap world)
	{
		// Reparenting adjusts localScale to preserve world scale, so the prior local scale is
		// saved and restored.
		Vector3 saveLocal = transform.localScale;
		transform.parent = world.GetObjectParent();
		transform.localScale = saveLocal;
		transform.localPosition = locationObject.GetPosition() + (Vector3.forward * transform.localPosition.z) + new Vector3(0,MAP_OFFSET_FROM_OBJECT,0);
		m_currentLocation = locationObject;
		world.SetLocationMarker(m_currentLocation);
		UpdateGraphic();
		
		m_world = world;
	}
	
	/// <summary>
	/// This is true when the drawable's renderer is seen by any camera.
	/// </summary>
	public bool IsOnScreen()
	{
		if(m_Drawable.renderer.isVisible)
		{
			return true;
		}
		return false;
	}
	
	public void UpdateGraphic()
	{
		GameObject border = m_DrawableExBorder;
		
		MonsterManager.SetupLeaderIcon(
			m_Drawable, 
			m_DrawableBorder, 
			m_DrawableAwaken,
			null,
			null, 
			border);
	}
	
	/// <summary>
	/// A positive value shows the up panel with a localized percentage and message. Zero or a
	/// negative value shows the neutral panel instead.
	/// </summary>
	public void TurnOnBonusPanel(int val)
	{
		m_bonusPanel.SetActive(true);
		if (val > 0)
		{
			m_bonusPanel_Up.SetActive(true);
			m_bonusPanel_Neutral.SetActive(false);
			m_avatarMessageTop.text = UIUtil.Format(UIManager.LocalizeKey("AVATAR_PERCENT", null), val);
			m_avatarMessageBot.text = UIManager.LocalizeKey("AVATAR_MESSAGE", null);
		}
		else
		{
			m_bonusPanel_Up.SetActive(false);
			m_bonusPanel_Neutral.SetActive(true);
			UIUtil.LocalizeObject(m_bonusPanel_Neutral, false);
		}
	}
	
	/// <summary>
	/// Only the two sub-panels are hidden; m_bonusPanel itself stays active.
	/// </summary>
	public void TW_HideShadowCampain()
	{
		UIUtil.SetActive(m_bonusPanel_Up, false);
		UIUtil.SetActive(m_bonusPanel_Neutral, false);
	}
	
	public void HideBonusPanel()
	{
		m_bonusPanel.SetActive(false);
	}
	
	/// <summary>
	/// Calls made while already moving are ignored. The list must be non-empty, and its last entry
	/// receives the location marker. If the first stop is blocked, the state returns to IDLE, but
	/// the marker and the list have already been changed.
	/// </summary>
	public void MoveTo(List<MapObject> travelPath)
	{
		if(m_state == AvatarState.IDLE)
		{
			m_travelPath = travelPath;
			m_world.SetLocationMarker(m_travelPath[m_travelPath.Count - 1]);
			m_timer = 0f;
			m_state = AvatarState.MOVING;
			m_destination = m_travelPath[0];
			
			m_travelPath.Remove(m_destination);
			
			if(m_destination.IsBlocked())
			{
				m_state = AvatarState.IDLE;
			}
			Debug.Log("moving from "+m_currentLocation.GetGameObject().name+" to "+m_destination.GetGameObject().name);
		}
	}
}
