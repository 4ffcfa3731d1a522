using UnityEngine;

public class CharaDeadController : MonoBehaviour
{
	// 戦士死亡アニメーション終了コールバック
	public System.Action CallBackDeadAnime;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	/// <summary>
	/// 死亡アニメーションの終了
	/// </summary>
	void OnAnimationEnd ()
	{
		// The callback fires once per assignment; clearing it keeps a repeated animation event
		// from running it again.
		if(CallBackDeadAnime != null) {
			CallBackDeadAnime();
			CallBackDeadAnime = null;
		}
	}
}
