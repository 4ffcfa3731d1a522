using UnityEngine;

public class ThunderController : MonoBehaviour
{
	// ダメージアニメーション終了後のアニメーションメソッド
	public System.Action CallBackAfterThunder;
	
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
		if(CallBackAfterThunder != null) {
			CallBackAfterThunder();
			CallBackAfterThunder = null;
		}
	}
}
