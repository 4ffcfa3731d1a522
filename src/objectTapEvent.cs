using UnityEngine;

/// <summary>
/// オブジェクトがタッチされた時の処理
/// </summary>
public class objectTapEvent : MonoBehaviour {

	/// <summary>
	/// タッチ時に呼び出されるオブジェクト
	/// </summary>
	[SerializeField]
	public GameObject targetGameObject = null;

	/// <summary>
	/// タッチ時に送るパラメータ文字列
	/// </summary>
	[SerializeField]
	public string tapSendParam = null;

	/// <summary>
	/// タッチ時に呼び出されるメソッド名
	/// </summary>
	[SerializeField]
	public string tapFunctionName = string.Empty;

	/// <summary>
	/// タッチ時に呼ばれる処理
	/// </summary>
	public void OnTap(){
		// SendMessage looks the method up by name on every component of the target, so renaming
		// the handler silently breaks the tap; a null target throws here.
		targetGameObject.SendMessage( tapFunctionName , tapSendParam );
	}
}
