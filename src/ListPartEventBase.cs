/*
 * Base widget for event-list entries: it holds the entry's event category and a serialized
 * priority value, and Initialize resets that priority to zero after the base widget setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartEventBase : UICommonWidget
{
	public enum EVENT_TYPE_FOR_EVENTLIST
	{
		NONE,
		BATTLE_ARENA,
		TREASURE_EVENT,
		SOLO_EVENT,
		NORMAL_EVENT,
		SOUL_PARADE,
		TOWER_EVENT,
		TRADE_EVENT,
		PRESENT_ITEM
	}

	public EVENT_TYPE_FOR_EVENTLIST EventType;

	[SerializeField]
	protected float m_priorityPoint;

	public float PriorityPoint
	{
		get
		{
			return m_priorityPoint;
		}
		set
		{
			m_priorityPoint = value;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb = null)
	{
		base.Initialize(data, cb);
		m_priorityPoint = 0f;
	}
}
