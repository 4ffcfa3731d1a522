/*
 * Makes a map object of type ACTION that is loaded from a prefab chosen by type and id. It shows
 * as unrevealed and untouchable until the map progress reaches its unlock value, then becomes
 * active and touchable. An optional rank lock label can be shown over it. Touches register only
 * when this object's 2D collider is the one found at the touch point.
 */
using UnityEngine;

public class MapObjectAction : MapObject 
{
	protected GameObject m_lockText;

	protected int m_lockedLevel = -1;

	public MapObjectAction():base()
	{
		m_Type = MapObjectType.ACTION;
	}
	
	//
	public MapObjectAction(string [] data,WorldMap world):base(data,world)
	{
		m_Type = MapObjectType.ACTION;
	}
	

	public override bool IsOnScreen ()
	{
		if(m_gameObject == null)
			return false;
		
		// Needs SetupGameObject to have set both m_gameObject and m_drawable.
		return m_drawable.renderer.isVisible;
	}
	
	public override bool OnProgressionChange(int progress)
	{
		if(m_world == null)
			return false;
		
		// Example with an unlock value of 3: progress 2 shows UNREVEALED with the collider off;
		// progress 3 activates the object, advances the path and returns true; progress 4
		// activates it and returns false.
		if(progress < GetUnlockProgress())
		{
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED,0);
			if(m_gameObject.collider2D != null)
				m_gameObject.collider2D.enabled = false;
		}
		else if(progress >= GetUnlockProgress())
		{
			if(m_gameObject.collider2D != null)
				m_gameObject.collider2D.enabled = true;
			
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE,0);
			
			if(progress == GetUnlockProgress())
			{
				m_world.AdvancePathProgress(GetPath(),false,true);
				return true;
			}
		}

		return false;
	}

	public override GameObject CreateGameObject ()
	{
		return WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.ACTION, m_id));
	}
	
	public override bool CheckTouch (Vector2 touchPos)
	{
		if(m_gameObject.collider2D == null)
			return false;
		
		
		// Physics2D.OverlapPoint returns one collider, so this counts as a hit only if that
		// collider is this object's.
		if (m_gameObject.collider2D == Physics2D.OverlapPoint(touchPos))
		{
			m_isTouched = true;
			return true;
		}
			
		return false;
	}

	public override bool CheckLongTouch(Vector2 touchPos)
	{
		if(m_gameObject.collider2D == null)
			return false;


		if (m_gameObject.collider2D == Physics2D.OverlapPoint(touchPos))
		{
			
			m_isLongTouched = true;
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// A lock label is shown only when requiredRank is positive and the player's Lv is below it; in
	/// every other case an existing label is destroyed.
	/// </summary>
	protected void UpdateLock(int requiredRank)
	{
		if(requiredRank > 0)
		{
			// The same rank already has a label, so no second one is built.
			if(m_lockText != null && m_lockedLevel == requiredRank)
			{
				return;
			}
			else
			{

				int myLevel = masterDataManager.Instance.userDataInfo.Lv;
				
				if( myLevel < requiredRank)
				{
					m_lockedLevel = requiredRank;

					Transform attachParent = m_gameObject.transform;

					Transform positionObj = m_gameObject.transform.FindChild("Rank_Position");
					
					if (positionObj != null)
					{
						attachParent = positionObj;
					}

					m_lockText = Object.Instantiate(Resources.Load("UIWidgets/LockedEventText")) as GameObject;
					GameObject panel = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
					m_lockText.transform.parent = panel.transform;
					m_lockText.transform.position = attachParent.transform.position;
					m_lockText.transform.localScale = Vector3.one;

					UILabel     lockedLevel = (UILabel)m_lockText.transform.FindChild("container/Rank").GetComponent("UILabel");
					if(lockedLevel != null)
						lockedLevel.text = requiredRank.ToString();

					UIUtil.LocalizeObject(m_lockText, false);
					return;
				}
			}
		}

		// Reached when requiredRank is 0 or less, or when the player's level already meets it.
		if( m_lockText != null)
		{
			Object.Destroy(m_lockText);
			m_lockText = null;
		}
	}

	protected override void OnTouch ()
	{
		Debug.Log("action " + m_id + " touched (order : "+m_unlockAtProgress+")");
	}

	protected override void OnLongTouch ()
	{
		Debug.Log("Long touch for action " + m_id + " touched (order : "+m_unlockAtProgress+")");
	}
}
