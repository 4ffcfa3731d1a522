using System;
using UnityEngine;

/// <summary>
/// A button that repeats its action while held: after being held for a while it runs the action,
/// then again at each interval until released. HoldPress tells the click that follows a hold apart
/// from a plain tap (the owner ignores that click).
/// </summary>
public class HoldPressBtn : MonoBehaviour
{
	[SerializeField] private float m_holdDelay = 0.5f;
	[SerializeField] private float m_repeatInterval = 0.15f;

	private Action m_holdAction;
	private bool m_pressed;
	private float m_timer;

	// 長押しで動いた（次の押下まで）
	public bool HoldPress { get; private set; }

	public void SetActionHoldPress(Action action)
	{
		m_holdAction = action;
	}

	// NGUI の押下通知
	private void OnPress(bool isPressed)
	{
		m_pressed = isPressed;
		if (isPressed)
		{
			HoldPress = false;
			m_timer = m_holdDelay;
		}
	}

	private void Update()
	{
		if (!m_pressed)
		{
			return;
		}
		m_timer -= Time.deltaTime;
		if (m_timer > 0f)
		{
			return;
		}
		HoldPress = true;
		m_timer = m_repeatInterval;
		if (m_holdAction != null)
		{
			m_holdAction();
		}
	}
}
