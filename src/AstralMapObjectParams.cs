/*
 * At Awake, marks the object as locked when its UISprite shows "LevelUnrevealed". Without a
 * UISprite it stays unlocked.
 */
using System;
using UnityEngine;

public class AstralMapObjectParams : MonoBehaviour
{
	public AstralMapDataManager.ASTRAL_SELECT_TYPE SubId;

	private bool m_isLocked;

	public bool IsLocked
	{
		get
		{
			return this.m_isLocked;
		}
	}

	private void Awake()
	{
		UISprite component = base.GetComponent<UISprite>();
		if (component != null)
		{
			this.m_isLocked = false;
			if (component.spriteName.Equals("LevelUnrevealed"))
			{
				this.m_isLocked = true;
			}
		}
	}
}
