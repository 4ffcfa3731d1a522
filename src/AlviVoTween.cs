/*
 * Drives one float tween on a Unity component, using the component's enabled flag as the running
 * state so that Unity calls Update or FixedUpdate only while it plays. Play stamps a start time
 * from Time.time, the offset and the delay, then calls the ICpTween's StartTween. Each frame
 * DoUpdate turns elapsed time into a looped and clamped time, asks the ICpEase for a value and
 * hands it to the ICpTween. Pause keeps the elapsed time, so a later Play resumes without a second
 * StartTween or start event, and the listener, if set, hears start, update, pause and complete
 * events.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// AlviVoTweenのクラス
/// Unityで使う場合にまとめたクラスです
/// </summary>
public class AlviVoTween : MonoBehaviour
{
    /// <summary>
    /// 補間関数オブジェクト
    /// </summary>
    private ICpEase ease_object_;

    /// <summary>
    /// アニメーションオブジェクト
    /// </summary>
    private ICpTween tween_object_;

    /// <summary>
    /// イベント通知先オブジェクト
    /// </summary>
    private IAlviVoTweenListener listener_;

    /// <summary>
    /// Tweenの実行時間
    /// </summary>
    private float duration_time_ = 1;

    /// <summary>
    /// Tween開始の遅延時間
    /// </summary>
    private float delay_time_;

    /// <summary>
    /// Tweenの開始時刻
    /// </summary>
    private float start_time_;

    /// <summary>
    /// Tweenの一時停止時刻
    /// </summary>
    private float pause_time_;

    /// <summary>
    /// Tween値が目標値に到達するまでの開始値
    /// </summary>
    private float start_value_;

    /// <summary>
    /// Tween値が目標値に到達するまでの終了値
    /// </summary>
    private float end_value_ = 1;

    /// <summary>
    /// Tween値をクランプさせるかどうか
    /// </summary>
    private bool is_clamp_ = true;

    /// <summary>
    /// FixedUpdateでTweenを動作するかどうか
    /// </summary>
    private bool use_fixed_update_;

    /// <summary>
    /// 一時停止フラグ
    /// </summary>
    private bool is_paused_;

    /// <summary>
    /// Tween値のループ種別
    /// </summary>
    private CpTweenLoopType loop_type_;

    /// <summary>
    /// 補間関数オブジェクト
    /// </summary>
    public ICpEase Ease
    {
        set { ease_object_ = value; }
        get { return ease_object_; }
    }

    /// <summary>
    /// アニメーションオブジェクト
    /// </summary>
    public ICpTween Tween
    {
        set { tween_object_ = value; }
        get { return tween_object_; }
    }

    /// <summary>
    /// イベント通知先オブジェクト
    /// </summary>
    public IAlviVoTweenListener Listener
    {
        set { listener_ = value; }
        get { return listener_; }
    }

    /// <summary>
    /// Tweenの実行時間
    /// </summary>
    public float DurationTime
    {
        // The easing functions divide by this value, and Loop mode takes the elapsed time modulo
        // it.
        set { duration_time_ = value; }
        get { return duration_time_; }
    }

    /// <summary>
    /// Tween開始の遅延時間
    /// </summary>
    public float DelayTime
    {
        // Play adds this to the start time, so DoUpdate sees negative elapsed time until the delay
        // has passed.
        set { delay_time_ = value; }
        get { return delay_time_; }
    }

    /// <summary>
    /// Tween値が目標値に到達するまでの開始値
    /// </summary>
    public float StartValue
    {
        set { start_value_ = value; }
        get { return start_value_; }
    }

    /// <summary>
    /// Tween値が目標値に到達するまでの終了値
    /// </summary>
    public float EndValue
    {
        // The easing classes add this to StartValue as the change over the duration, so with
        // StartValue 2 and EndValue 3 a finished tween yields 5, not 3.
        set { end_value_ = value; }
        get { return end_value_; }
    }

    /// <summary>
    /// Tween値をクランプさせるかどうか
    /// </summary>
    public bool IsClamp
    {
        // When false, elapsed time past the duration reaches the easing function unclamped, as
        // does negative time during the delay in Loop and PingPong modes.
        set { is_clamp_ = value; }
        get { return is_clamp_; }
    }

    /// <summary>
    /// FixedUpdateでTweenを動作させるかどうか
    /// </summary>
    public bool UseFixedUpdate
    {
        // Update and FixedUpdate both run while enabled, and this flag picks which of them calls
        // DoUpdate.
        set { use_fixed_update_ = value; }
        get { return use_fixed_update_; }
    }

    /// <summary>
    /// Tween再生ステータス
    /// </summary>
    public CpTweenStatus Status
    {
        get
        {
            // Within this class enabled is set true only by Play and false by Stop, Pause, Awake
            // and DoUpdate on completion, so it doubles as the running flag, while is_paused_
            // tells a pause from a stop.
            if (enabled) return CpTweenStatus.Running;
            return is_paused_ ? CpTweenStatus.Pausing : CpTweenStatus.Stopping;
        }
    }

    /// <summary>
    /// Tween値のループ種別
    /// </summary>
    public CpTweenLoopType Loop
    {
        set { loop_type_ = value; }
        get { return loop_type_; }
    }

    /// <summary>
    /// Tweenを開始する
    /// </summary>
    public void Play()
    {
        // A paused tween resumes from its saved elapsed time, and any other tween starts from
        // zero.
        if (Status == CpTweenStatus.Pausing) Play(pause_time_);
        else Play(0);
    }

    /// <summary>
    /// Tweenを指定した時間後に開始する
    /// </summary>
    public void Play(float offset_time)
    {
        if (Status == CpTweenStatus.Running) return;
        if (tween_object_ == null || ease_object_ == null) return;
        if (offset_time < 0) offset_time = 0;

        // start_time_ is the moment eased time equals zero: with Time.time 10, offset 0.5 and
        // delay 2 it is 11.5, so DoUpdate reads -1.5 now and reaches 0 after 1.5 seconds.
        start_time_ = Time.time - offset_time + delay_time_;
        enabled = true;

        // is_paused_ is still true when resuming, so StartTween and the start event run only on a
        // fresh start, and the flag is cleared only afterwards.
        if (!is_paused_)
        {
            tween_object_.StartTween(this);
            DispatchStartEvent();
        }

        is_paused_ = false;
    }

    /// <summary>
    /// Tweenを停止する
    /// </summary>
    public void Stop()
    {
        // The complete event is sent whatever the status was, even when nothing was running.
        is_paused_ = false;
        enabled = false;
        DispatchCompleteEvent();
    }

    /// <summary>
    /// Tweenを一時停止する
    /// </summary>
    public void Pause()
    {
        if (Status != CpTweenStatus.Running) return;
        is_paused_ = true;
        // Pause saves elapsed time measured before the delay, so any delay not yet used is kept,
        // and Play(offset) rebuilds start_time_ from it by adding the delay once.
        pause_time_ = Time.time - start_time_ + delay_time_;
        enabled = false;
        DispatchPauseEvent();
    }

    private void Awake()
    {
        // Starting disabled keeps DoUpdate from running until Play is called.
        enabled = false;
    }

    private void Update()
    {
        if (use_fixed_update_) return;
        DoUpdate();
    }

    private void FixedUpdate()
    {
        if (!use_fixed_update_) return;
        DoUpdate();
    }

    private void DoUpdate()
    {
        // Without an ease the tween ends at once with a complete event.
        if (ease_object_ == null)
        {
            enabled = false;
            DispatchCompleteEvent();
            return;
        }

        var current_time = Time.time - start_time_;

        if (loop_type_ == CpTweenLoopType.PingPong)
        {
            // PingPong plays forward over one duration and back over the next: with duration 2,
            // elapsed 3 maps to 2 - (3 % 2) = 1, and elapsed 4 or more maps to 0.
            if (current_time >= duration_time_ * 2)
            {
                current_time = 0;
            }
            else if (current_time > duration_time_)
            {
                current_time = duration_time_ - (Mathf.Clamp(current_time, 0, duration_time_ * 2) % duration_time_);
            }
        }
        else
        {
            // Loop wraps time, so elapsed 5 with duration 2 becomes 1; no completion check below
            // applies to Loop, so it runs until stopped or paused.
            if (loop_type_ == CpTweenLoopType.Loop && current_time > duration_time_)
            {
                current_time %= duration_time_;
            }
        }

        // During the delay a non-looping tween skips the whole frame, while the looping modes fall
        // through with negative time.
        if (current_time < 0 && loop_type_ == CpTweenLoopType.None) return;

        var clamp_time = is_clamp_ ? Mathf.Clamp(current_time, 0, duration_time_) : current_time;

        var value = ease_object_.DoEasing(clamp_time, duration_time_, start_value_, end_value_, this);
        tween_object_.UpdateTween(value, this);

        DispatchUpdateEvent(value);

        // Only the None mode finishes when the clamped time reaches the duration.
        if (clamp_time >= duration_time_ && loop_type_ == CpTweenLoopType.None)
        {
            enabled = false;
            DispatchCompleteEvent();
            return;
        }

        // PingPong finishes after two durations measured on raw time, and the update just sent
        // already used time 0, back at the start value.
        if (Time.time - start_time_ >= duration_time_ * 2 && loop_type_ == CpTweenLoopType.PingPong)
        {
            enabled = false;
            DispatchCompleteEvent();
            return;
        }
    }

    private void DispatchStartEvent()
    {
        // Each Dispatch helper does nothing when no listener is set.
        if (listener_ == null) return;
        listener_.OnTweenStart(this);
    }

    private void DispatchUpdateEvent(float value)
    {
        if (listener_ == null) return;
        listener_.OnTweenUpdate(value, this);
    }

    private void DispatchCompleteEvent()
    {
        if (listener_ == null) return;
        listener_.OnTweenComplete(this);
    }

    private void DispatchPauseEvent()
    {
        if (listener_ == null) return;
        listener_.OnTweenPause(this);
    }
}
