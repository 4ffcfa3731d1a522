using UnityEngine;

public class SmokeController : MonoBehaviour
{
	// 煙が消えた後のコールバック
	public System.Action CallBackAfterSmokeGone;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	void OnAnimationEnd ()
	{
		// One-shot: cleared after running so a later animation end does nothing unless reassigned.
		if(CallBackAfterSmokeGone != null) {
			CallBackAfterSmokeGone();
			CallBackAfterSmokeGone = null;
		}
	}
}
