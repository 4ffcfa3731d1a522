/*
 * An invisible map object with no game object that always reports itself on screen; when progress
 * equals its unlock value, it starts the world event with its id.
 */
using UnityEngine;

public class MapObjectEventPoint : MapObject
{
	public MapObjectEventPoint()
	{
		this.m_Type = MapObject.MapObjectType.EVENT;
	}

	public MapObjectEventPoint(string[] data, WorldMap world) : base(data, world)
	{
		this.m_Type = MapObject.MapObjectType.EVENT;
	}

	public override bool IsOnScreen()
	{
		return true;
	}

	public override bool OnProgressionChange(int progress)
	{
		if (this.m_world == null)
		{
			return false;
		}
		if (progress == this.GetUnlockProgress())
		{
			this.m_world.StartEvent(this.m_id);
		}
		return false;
	}

	public override GameObject CreateGameObject()
	{
		return null;
	}
}
