/*
 * A map object with no scene object that always counts as on screen; when progress equals its
 * unlock progress exactly, it advances its path in the world and reports true.
 */
using UnityEngine;

public class MapObjectViewPoint : MapObject 
{
	public MapObjectViewPoint( )
	{
		m_Type = MapObject.MapObjectType.VIEW_POINT;
	}

	public MapObjectViewPoint(string[] data, WorldMap world) : base(data, world)
	{
		m_Type = MapObject.MapObjectType.VIEW_POINT;
	}
	
	public override bool IsOnScreen()
	{	
		return true;
	}
	
	public override bool OnProgressionChange(int progress)
	{
        if (m_world == null)
            return false;

		if(progress == GetUnlockProgress())
		{
			m_world.AdvancePathProgress(GetPath( ), false, true);
			return true;
		}
		return false;
	}

    public override GameObject CreateGameObject()
    {
        return null;
    }
}
