using UnityEngine;

/// <summary>
/// カーブ
/// </summary>
public interface ICpEase
{
	/// <summary>
	/// Gives the eased value at current_time within duration_time, running from start to end.
	/// </summary>
	float DoEasing (float current_time, float duration_time, float start, float end, AlviVoTween context);
}

/// <summary>
/// リスナー
/// </summary>
public interface IAlviVoTweenListener
{
	void OnTweenStart(AlviVoTween context);
	/// <summary>
	/// Receives the eased value on each tween step.
	/// </summary>
	void OnTweenUpdate(float value, AlviVoTween context);
	void OnTweenComplete(AlviVoTween context);
	void OnTweenPause(AlviVoTween context);
}

/// <summary>
/// GalsalorTweenの状態
/// </summary>
public enum CpTweenStatus
{
	/// <summary>
	/// 止まっている
	/// </summary>
	Stopping = 0,

	/// <summary>
	/// 実行中
	/// </summary>
	Running = 1,

	/// <summary>
	/// 一時中断中
	/// </summary>
	Pausing = 2,
}


/// <summary>
/// GalsalorTweenのループを判定する
/// </summary>
public enum CpTweenLoopType
{
	/// <summary>
	/// ループしない
	/// </summary>
	None = 0,

	/// <summary>
	/// ループする
	/// </summary>
	Loop = 1,

	/// <summary>
	/// PingPongする
	/// </summary>
	PingPong = 2,
}

public interface ICpTween
{
	/// <summary>
	/// Sets the target's starting state when the tween begins.
	/// </summary>
	void StartTween(AlviVoTween context);
	void UpdateTween(float value, AlviVoTween context);
}
