/*
 * Marks a required-action point on a map path. Its sprite moves from unrevealed to active to
 * inactive as progress passes its unlock point, but every progression change leaves its collider
 * disabled, and a touch only logs.
 */
using UnityEngine;


public class MapObjectRequiredAction : MapObject
{
	public MapObjectRequiredAction() : base()
	{ 
		m_Type = MapObject.MapObjectType.REQUIRED_ACTION;
	}
	
	public MapObjectRequiredAction(string[] data, WorldMap world) : base(data, world)
	{ 
		m_Type = MapObject.MapObjectType.REQUIRED_ACTION;
	}

	public override bool IsOnScreen ()
	{
		if(m_gameObject == null) {
			return false;
		}
		return m_drawable.renderer.isVisible;
	}
	
	public override bool OnProgressionChange (int progress)
	{
		if (m_world == null)
		{
			return false;
		}
		// All three branches disable the collider, so CheckTouch cannot match it through
		// OverlapPoint.
		if(progress < GetUnlockProgress()) {
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
			m_gameObject.collider2D.enabled = false;
		}
		else if(progress == GetUnlockProgress()) {
			m_gameObject.collider2D.enabled = false;
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
		}
		else if(progress > GetUnlockProgress()) {
			m_gameObject.collider2D.enabled = false;
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
		}
		return false;
	}
	
	/// <summary>
	/// Unlike level markers, the prefab is picked by m_id and returned without assigning
	/// m_gameObject.
	/// </summary>
	public override GameObject CreateGameObject ()
	{
		//sort out drawables to make sure
		return WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.REQUIRED_ACTION, m_id));
	}

	public override bool CheckTouch (Vector2 touchPos)
	{
		if(m_gameObject.collider2D == Physics2D.OverlapPoint(touchPos))
		{
			m_isTouched = true;
			return true;
		}
		return false;
	}//Your basic B&H collision check

	protected override void OnTouch ()
	{
		Debug.Log("required action " + m_id + " touched (order : " + m_unlockAtProgress + ")");
	}
}
