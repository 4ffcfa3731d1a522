using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wait after the mission rewards: ModalMissionResultAll opens it while reward animations are still queued on the
/// indicator, which plays them as the result closes; it closes once the indicator has played them all, and its
/// caller's callback then opens the next mission notice.
/// </summary>
public class WindowMissionPrizeGetWaiting : UIWindow
{
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		StartCoroutine(WaitForRewardAnimations());
	}

	private IEnumerator WaitForRewardAnimations()
	{
		WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		while (indicator != null && indicator.GetCurrentAnimationQueueCount() > 0)
		{
			yield return null;
		}
		Hide();
	}
}
