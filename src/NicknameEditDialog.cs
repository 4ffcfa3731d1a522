/*
 * Lets the player change their nickname. Start puts the stored user name into both the
 * "T_NameChange" label and the "Input" field. OnNameSubmit sends the label's text to the profile
 * API when that text is not null or empty. A successful request and the close button both back
 * out, and a failed request leaves the dialog open.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Nickname edit dialog.
/// </summary>
public class NicknameEditDialog : UIWindow
{
	private GameObject m_inputLabel;
	
	// Use this for initialization
	void Start () {
		m_inputLabel = GameObject.Find("T_NameChange");
		string inputNickname = masterDataManager.Instance.userDataInfo.Name;
		m_inputLabel.GetComponent<UILabel>().text = inputNickname;
		
		GameObject inputFieldObj = GameObject.Find("Input");
		inputFieldObj.GetComponent<UIInput>().value = inputNickname;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	}
	
	// ニックネームが正常かどうか調べる
	private bool IsValid(string nickname)
	{
		// とりあえずチェックは空かどうかだけで済ませる
		bool ret = true;
		if(string.IsNullOrEmpty(nickname))ret = false;
		return ret;
	}
	
	#region CLICK_EVENTS

	/// <summary>
	/// Closes the button click.
	/// </summary>
	public void CloseButton()
	{
		OnBack();
	}

	private void EnterName(string nickName)
	{
		APIAccessParameter parameter = new APIAccessParameter();
		parameter.m_parameterDictionary = new Dictionary<string, object>();
		parameter.m_parameterDictionary.Add( "nickname", nickName );
		// The result handlers are passed by name as strings, so they must match EntrySuccess and
		// EntryError below.
		APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_SET_USER_PROFILE, this, "EntrySuccess", "EntryError", parameter, false );
	}

	/// <summary>
	/// Raises the name submit event.
	/// </summary>
	public void OnNameSubmit()
	{
		if(m_inputLabel != null)
		{
			// The text is read from the label, not from the input field, so the submitted name is
			// whatever the label currently shows.
			string nickName = m_inputLabel.GetComponent<UILabel>().text;
			if(IsValid(nickName))
			{
	     		EnterName(nickName);
			}
		}
	}

	private void EntrySuccess()
	{
		OnBack();
	}

	private void EntryError()
	{

	}
	#endregion
}
