/*
 * Shows the minutes left until endTimeSecond, refreshed once a second from Update. When the time
 * has passed, it hides its own GameObject and runs endAction.
 */
using System;
using UnityEngine;

public class TimeEventText : MonoBehaviour
{
	[SerializeField]
	private UILabel lbRemaindTime;

	public int endTimeSecond;

	public Action endAction;

	private float updateTrigger = 1f;

	/// <summary>
	/// Starting at the trigger value makes the first Update show the time at once.
	/// </summary>
	private float updateTime = 1f;

	private void Update()
	{
		updateTime += Time.deltaTime;
		if (updateTime >= updateTrigger)
		{
			DispTime();
			updateTime = 0f;
		}
	}

	private void DispTime()
	{
		if (!IsEnd())
		{
			int remainingMinutes = GetRemainingMinutes();
			if (remainingMinutes == 0)
			{
				lbRemaindTime.text = string.Format(UIManager.LocalizeKey("EVENT_TIME_A_LITTLE"));
			}
			else
			{
				lbRemaindTime.text = string.Format(UIManager.LocalizeKey("EVENT_TIME_UNIT_TEXT"), GetRemainingMinutes());
			}
		}
		else if (base.gameObject.activeSelf)
		{
			// An inactive GameObject gets no Update calls, so endAction fires at most once until
			// the object is activated again.
			base.gameObject.SetActive(false);
			if (endAction != null)
			{
				endAction();
			}
		}
	}

	private int GetRemainingMinutes()
	{
		// Seconds left, truncated to whole minutes: 150 s gives 2, 59 s gives 0 (shown as the "a
		// little" text), and any past time gives -1, which IsEnd treats as ended. Exactly zero
		// seconds still counts as not ended.
		int num = endTimeSecond - UIUtil.UtcNowTime;
		if (num < 0)
		{
			return -1;
		}
		return num / 60;
	}

	public bool IsEnd()
	{
		return GetRemainingMinutes() < 0;
	}
}
