using UnityEngine;

public class FlashController : MonoBehaviour {
	
	// 明滅時のアニメーションメソッド
	public System.Action CallBackOnFlash;
	// アニメーションメソッド終了後のアニメーションメソッド
	public System.Action CallBackFlashEnd;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Called by an animation event; the callback runs at most once and must be reassigned for the
	/// next flash.
	/// </summary>
	void OnFlash()
	{
		Debug.Log("OnFlash");
		if(CallBackOnFlash != null) {
			CallBackOnFlash();
			CallBackOnFlash = null;
		}
	}
	
	/// <summary>
	/// Same one-shot rule as OnFlash, for the end of the animation.
	/// </summary>
	void FlashEnd()
	{
		Debug.Log("FlashEnd");
		if(CallBackFlashEnd != null) {
			CallBackFlashEnd();
			CallBackFlashEnd = null;
		}
	}
}
