/*
 * Shows a countdown label in HH:mm:ss, computed from the UTC time captured in Setup. Remaining
 * time is the given seconds minus the seconds elapsed since Setup, so Setup(3600) shows 3500
 * seconds after 100 seconds. Only STOP changes Update's behaviour.
 */
using UnityEngine;

public class CommonTimerObj : MonoBehaviour
{
	public enum TIMER_TYPE
	{
		STOP,
		COUNTDOWN,
		Normal,
		Final_AddComma,
	}

	[SerializeField]
	private UILabel m_label;

	private int m_creationTimeStamp;

	private CommonTimerObj.TIMER_TYPE m_type;

	private int m_time;

	private float m_interval = 1f;

	/// <summary>
	/// Starts equal to the interval so the first active Update refreshes the label immediately.
	/// </summary>
	private float m_delta = 1f;

	public void Setup(int _time, CommonTimerObj.TIMER_TYPE _type = CommonTimerObj.TIMER_TYPE.COUNTDOWN)
	{
		this.m_type = _type;
		this.m_time = _time;
		this.m_creationTimeStamp = UIUtil.UtcNowTime;
		this.UpdateTimerLabel();
	}

	public void Update()
	{
		if (this.m_type == CommonTimerObj.TIMER_TYPE.STOP)
		{
			return;
		}
		// Time is not accumulated while inactive, but the label still shows the correct remaining
		// time when refreshed, since it is derived from the clock.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (this.m_delta >= this.m_interval)
		{
			this.UpdateTimerLabel();
			this.m_delta = 0f;
		}
		this.m_delta += Time.deltaTime;
	}

	private int GetRemainingTime()
	{
		int utcNowTime = UIUtil.UtcNowTime;
		int num = utcNowTime - this.m_creationTimeStamp;
		return this.m_time - num;
	}

	private void UpdateTimerLabel()
	{
		if (this.m_label == null)
		{
			return;
		}
		this.m_label.text = UIUtil.ConvertRemainingSecToFormatString(this.GetRemainingTime(), "HH:mm:ss");
	}
}
