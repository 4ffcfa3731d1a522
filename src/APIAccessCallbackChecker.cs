/*
 * Delays API callbacks so they run on the MonoBehaviour Update. Each AddToCallbackList overload
 * wraps the callback and its arguments in a CallbackHolder and pushes it. Update pops one holder
 * per frame and calls it. When store purchase is off, Awake disables the component and never
 * creates the stack, so every overload calls its callback at once. Because it is a stack, the
 * newest pending callback runs first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CallbackHolder
{
	public Action<string> callback;
	public Action<int> stateCallback;
	public Action<int, string> MultiCallback;
	public Action<int, string, string> ErrorCodeCallback;
	public string response;
	public string errorCode;
	/// <summary>
	/// Stays at -1 for holders from the response-only overload.
	/// </summary>
	public int state = -1;
}

public class APIAccessCallbackChecker : MonoBehaviour
{

	private Stack<CallbackHolder> m_stack;

	private void Awake()
	{
		if(!APIAgent.Instance.IsUseStorePurchase)
		{
			// A disabled component gets no Update, and the null stack makes every add call
			// directly.
			enabled = false;
		}
		else
		{
			m_stack = new Stack<CallbackHolder>();
		}
	}

	private void Update()
	{
		if(m_stack != null && m_stack.Count > 0)
		{
			// Only one holder is handled per frame, so three pending callbacks need three frames.
			var cbHolder = m_stack.Pop();
			if(cbHolder.callback != null || cbHolder.stateCallback != null || cbHolder.MultiCallback != null || cbHolder.ErrorCodeCallback != null)
			{
				// Each overload sets exactly one delegate, and only the first non-null one in this
				// order is called.
				if(cbHolder.callback != null)
				{
					cbHolder.callback(cbHolder.response);	
				}
				else if(cbHolder.stateCallback != null)
				{
					cbHolder.stateCallback(cbHolder.state);	
				}
				else if(cbHolder.MultiCallback != null)
				{
					cbHolder.MultiCallback(cbHolder.state, cbHolder.response);
				}
				else
				{
					cbHolder.ErrorCodeCallback(cbHolder.state, cbHolder.response, cbHolder.errorCode);
				}
			}
		}
	}

	//受け取ったコールバックを一旦溜めておく
	public void AddToCallbackList(Action<string> cb, string response)
	{
		if(m_stack == null)
		{
			cb(response);	//この場合はコールチェックを行わずに即呼ぶ
			return;
		}
		var cbHolder = new CallbackHolder();
		cbHolder.callback = cb;
		cbHolder.response = response;
		m_stack.Push(cbHolder);
	}

	public void AddToCallbackList(Action<int> cb, int state)
	{
		if(m_stack == null)
		{
			cb(state);	//この場合はコールチェックを行わずに即呼ぶ
			return;
		}
		var cbHolder = new CallbackHolder();
		cbHolder.stateCallback = cb;
		cbHolder.state = state;
		m_stack.Push(cbHolder);
	}

	public void AddToCallbackList(Action<int, string> cb, int state, string response)
	{
		if(m_stack == null)
		{
			cb(state, response);	//この場合はコールチェックを行わずに即呼ぶ
			return;
		}
		var cbHolder = new CallbackHolder();
		cbHolder.MultiCallback = cb;
		cbHolder.state = state;
		cbHolder.response = response;
		m_stack.Push(cbHolder);
	}

	public void AddToCallbackList(Action<int, string, string> cb, int state, string response, string errorCode)
	{
		if(m_stack == null)
		{
			cb(state, response, errorCode);	//この場合はコールチェックを行わずに即呼ぶ
			return;
		}
		var cbHolder = new CallbackHolder();
		cbHolder.ErrorCodeCallback = cb;
		cbHolder.state = state;
		cbHolder.response = response;
		cbHolder.errorCode = errorCode;
		m_stack.Push(cbHolder);
	}

}
