/*
 * An overlay that closes itself after a timeout. Initialize takes the "Timer" value from the data,
 * or 5 seconds if it is absent. Update counts it down by frame time and closes the
 * "OverlayBlocker" overlay once it drops below zero.
 */
using UnityEngine;
using System.Collections.Generic;

// grayブロッカー。ignoreBlockerCheckをtrueでオーバーレイすると、
// DownloadWostショップで「はい」を押して、次ページへ遷移までするとクラッシュする。
// それを防ぐため、購入に失敗した場合は何が何でも閉じる時間を用意しておく。

public class OverlayBlocker : UIWindow
{
	private const float DEFAULT_TIMER = 5f;

	private float m_timer = DEFAULT_TIMER;

	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		// With a Timer of 0, the overlay closes on the first frame that has a positive deltaTime.
		m_timer = UIUtil.GetData<float> (data, "Timer", DEFAULT_TIMER);
	}

	void Update()
	{
		m_timer -= UnityEngine.Time.deltaTime;
		// The test is strictly below zero, so a 5-second timer closes on the frame after 5 seconds
		// have fully elapsed.
		if (m_timer < 0f)
		{
			UIManager.CloseOverlay("OverlayBlocker");
		}
	}
}
