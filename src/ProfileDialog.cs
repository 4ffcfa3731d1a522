/*
 * Profile window that fills a nickname label and a user-code label from masterDataManager's user
 * data when it starts. It refreshes the nickname after the name-edit modal reports back. Labels
 * are found by scene object name, and a missing object or UILabel is skipped without error.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileDialog : UIWindow
{

	/// <summary>
	/// 初期化メソッド
	/// </summary>
	void Start() {

		SetUserNickname ();
		SetUserCode ();

	}

	// Update is called once per frame
	void Update () {
	
	}

	private void SetUserCode() {

		var code = (masterDataManager.Instance).userDataInfo.UserCode;
		Debug.Log ("USERCODE IS " + code);
		// GameObject.Find searches the whole scene by name and finds only active objects, so the
		// label must be active and its name unique.
		var obj = GameObject.Find("UserCodeNum");
		if (obj != null) {
			var userCodeLabel = obj.GetComponent<UILabel>();
			if (userCodeLabel != null) {
				userCodeLabel.text = code;
			}
		}
	}

	/// <summary>
	/// ニックネームを取得してラベルにセットする
	/// </summary>
	private void SetUserNickname() {

		var name = (masterDataManager.Instance).userDataInfo.Name;
		Debug.Log ("NICKNAME IS " + name);
		var obj = GameObject.Find("NickName");
		if (obj != null) {
			var userNameLabel = obj.GetComponent<UILabel>();
			if (userNameLabel != null) {
				userNameLabel.text = name;
			}
		}
	}

	/// <summary>
	/// 編集画面の結果を受け取ってラベルを更新する
	/// </summary>
	/// <param name="dic">結果情報</param>
	public void UpdateName(Dictionary<string, object> dic) {

		SetUserNickname ();
	}

	/// <summary>
	/// ニックネーム変更画面を開く
	/// </summary>
	public void GoNameEdit() {
		
		// UpdateName is passed as the modal's callback; it ignores the returned dictionary and
		// rereads the name from masterDataManager.
		UIManager.ShowModal("PopupNameEdit", null, this.UpdateName, false);

		Debug.Log ("GO NAME EDIT");
	}

	/// <summary>
	/// 戻る機能
	/// </summary>
	public void BackButton() {

		OnBack ();
	}
}
