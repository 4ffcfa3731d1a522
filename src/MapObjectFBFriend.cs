/*
 * Shows a friend's profile icon, requesting a new texture only when the ID differs from the last
 * one set; Reset just hides it.
 */
using System;
using UnityEngine;

public class MapObjectFBFriend : MonoBehaviour
{
	private string m_fbId = "-1";

	public GameObject m_IconObject;

	public MapObjectFBFriend()
	{
	}

	public void Reset()
	{
		this.m_IconObject.renderer.enabled = false;
	}

	public void SetFBID(string id)
	{
		this.m_IconObject.renderer.enabled = true;
		if (this.m_fbId.CompareTo(id) != 0)
		{
			WorldMapStaticInterface.RequestFBProfileTexture(id, this.m_IconObject);
		}
		this.m_fbId = id;
	}
}
