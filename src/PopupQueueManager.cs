/*
 * Runs queued popup actions one at a time. Callers enqueue actions with AddToQueue and call
 * DequePopup to run the next one, either at once or, when given a wait predicate, after a
 * coroutine checks it every 0.2 seconds until it is false. Whenever a UI transition is in
 * progress, the queue is cleared and waiting stops. setDequeWorldPopup stores a predicate that
 * DequeWorldPopup later passes to DequePopup.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class PopupQueueManager : MonoBehaviour
{
	private const float LOCKCHECKTIME = 0.2f;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; it is null before Awake runs.
	/// </summary>
	private static PopupQueueManager m_Instance = null;
	
	private Queue<Action> m_Queue;
	private Func<bool> m_WaitLock;
	
	public static PopupQueueManager Instance
	{
		get { return m_Instance; }
	}
	private void Awake()
	{
		m_Instance = this;
		m_Queue = new Queue<Action>();
	}
	/// <summary>
	/// ポップアップをキューに追加。
	/// </summary>
	public void AddToQueue( Action _PopupCallBack )
	{
		m_Queue.Enqueue(_PopupCallBack);
	}
	public int GetQueueCount()
	{
		if(m_Queue != null)
			return m_Queue.Count;
		return 0;
	}
	/// <summary>
	/// Exceptions thrown by the popup action are logged, the wait is stopped and the queue is
	/// emptied.
	/// </summary>
	public void DequePopup(Func<bool> _WaitLock)
	{
		try
		{
			if(UIManager.IsInTransition())
			{
				StopQueue();
			}
			if(_WaitLock != null)
			{
				m_WaitLock = _WaitLock;
				// Started by name so that StopWaitLock can stop it by the same name.
				this.StartCoroutine("WaitAndFirePopup");
			}
			else
			{
				FirePopup();
			}
		}
		catch(Exception e)
		{
			Debug.LogError("PopupQueueManager Error: " + e.Message);
			StopWaitLock();
			m_Queue.Clear();
		}
	}
	private IEnumerator WaitAndFirePopup()
	{
		if(m_WaitLock == null)
			yield break;
		// During a transition the queue is cleared but polling goes on, and FirePopup then finds
		// nothing to run.
		while(m_WaitLock())
		{
			if(UIManager.IsInTransition())
			{
				StopQueue();
			}
			yield return new WaitForSeconds(LOCKCHECKTIME);
		}
		FirePopup();
		
	}
	private void FirePopup()
	{
		if(UIManager.IsInTransition())
		{
			StopQueue();
			return;
		}
		if(m_Queue != null && m_Queue.Count > 0)
		{
			// Each call runs only one action, so the next popup needs another DequePopup call.
			Action _func = m_Queue.Dequeue();
			if(_func != null)
				_func();
		}
	}
	public void StopWaitLock()
	{
		this.StopCoroutine("WaitAndFirePopup");
	}
	private void StopQueue()
	{
		if(m_Queue != null)
		{
			StopWaitLock();
			m_Queue.Clear();
		}
	}
	
	void OnDestroy()
	{
		StopWaitLock();
		m_Instance = null;
	}

	/// <summary>
	/// Predicate stored for DequeWorldPopup; while it is null the next popup runs at once.
	/// </summary>
	private Func<bool> m_worldWait = null;
	
	/// <summary>
	/// 外のポップアップから呼び出すとき用に設定しておくメソッド
	/// </summary>
	public void setDequeWorldPopup(Func<bool> _func){
		m_worldWait = _func;
	}
	
	/// <summary>
	/// ポップアップキュー実行メソッド
	/// </summary>
	public void DequeWorldPopup(){
		DequePopup (m_worldWait);
	}
}
