/*
 * A championship sub-screen receives its owner screen and parameters in Initialize. It is then
 * entered and left through coroutines, each taking an optional callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// サブ画面インターフェイス
public interface IChampionshipSubScreen
{
	UnityEngine.GameObject gameObject { get; }
	bool CanUpdate { get; }

	void Initialize( IScreenChampionship screen, Dictionary<string,object> param );
	
	IEnumerator EnterSubScreen( Action callback = null );
	IEnumerator LeaveSubScreen( Action callback = null );
}
