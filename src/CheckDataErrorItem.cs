/*
 * Pairs a CheckData.ERROR kind with an integer option and turns the kind into text for display.
 * The title and message are the same fixed strings for every error kind.
 */
using UnityEngine;

public class CheckDataErrorItem {

	public CheckData.ERROR m_eError;
	public int m_nOption;

	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckDataErrorItem() { 
		m_eError = CheckData.ERROR.NONE;
		m_nOption = 0;
	}
	public CheckDataErrorItem(CheckData.ERROR errorType, int option) {
		m_eError = errorType;
		m_nOption = option;
	}
	#endregion

	// ----------------------------------------------
	//
	// public メソッド
	//
	// ----------------------------------------------
	#region public メソッド

	/// <summary>
	/// エラーIDを返す
	/// </summary>
	/// <returns></returns>
	public int GetErrorId() {
		// Gives the enum's numeric value, so the id follows the numbers assigned in
		// CheckData.ERROR.
		return (int)m_eError;
	}

	/// <summary>
	/// エラーコードを返す
	/// </summary>
	/// <returns></returns>
	public string GetErrorCode() {
		int errorId = GetErrorId();
		// Pads the id to at least two digits: NO_STAMINA (1) gives "E-CL01" and OTHER (99) gives
		// "E-CL99".
		return "E-CL" + errorId.ToString("D02");
	}

	/// <summary>
	/// エラータイトル
	/// </summary>
	/// <returns></returns>
	public string GetErrorTitle() {
		string errorTitle = "エラー";
		return errorTitle;
	}

	/// <summary>
	/// エラーの説明
	/// </summary>
	/// <returns></returns>
	public string GetErrorMessage() {
		string errorMessage = string.Empty;
		errorMessage = "予期せぬエラーが発生しました";
		return errorMessage;
	}
	#endregion
}
