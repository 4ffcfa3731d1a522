/*
 * First wizard step, taking the guild name and comment. Setup prefills both from the edit guild.
 * Update polls the inputs once a second, strips newlines from the comment, and enables Next only
 * when both fields are non-empty. OnNextButton stores both values before moving on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WidgetGuildEditStep1 : WidgetGuildEditStep
{

	[SerializeField]
	UILabel 		m_nameLabel;
	[SerializeField]
	UIInput 		m_nameInput;
	[SerializeField]
	UILabel 		m_commentLabel;
	[SerializeField]
	UIInput 		m_commentInput;

	/// <summary>
	/// False only when creating, so the first clear-button press empties the default comment. After
	/// that, and always when editing, presses do nothing.
	/// </summary>
	private bool m_isFirstCleared;

	/// <summary>
	/// Starts at 1.0, so the first Update already performs a check.
	/// </summary>
	private float timer = 1.0f;

	private string checkName = "";
	private string checkComment = "";

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);

		// Runs after the base Setup, so m_isCreate is already set.
		Setup();
	}

	void Setup(){

		GuildData dataGuild = Singleton<GuildManager>.Instance.GetEditGuild();

		if(!string.IsNullOrEmpty(dataGuild.GuildName)){
			m_nameLabel.text = dataGuild.GuildName;
			m_nameInput.value = m_nameLabel.text;
		}
		m_isFirstCleared = true;
		if(!string.IsNullOrEmpty(dataGuild.GuildComment)){
			m_commentLabel.text = "";
			m_commentInput.value = dataGuild.GuildComment;
		}else{
			m_commentLabel.text = "";
			m_commentInput.value = UIManager.LocalizeKey("GUILD_COMMENT_INPUT_DEFAULT","");
		}
		//新規作成
		if(m_isCreate){
			m_isFirstCleared = false;
		}
	}

	void Update () {

		timer += Time.deltaTime;

		if (timer > 1.0f) {
			timer = 0.0f;
			if (IsInputCheck ()) {
				// 改行を除去
				m_commentInput.value = m_commentInput.value.Replace ("\n", "");

				// 入力内容を保持
				checkName = m_nameInput.value;
				checkComment = m_commentInput.value;

				// A comment still holding the default text counts as filled.
				bool _isActive = ( !string.IsNullOrEmpty (checkName) && !string.IsNullOrEmpty (checkComment));

				UnlockButton (_isActive);
			}
		}
	}

	private bool IsInputCheck() {
		bool isOpen = false;

		// 文字列チェック
		if (checkName != m_nameInput.value || checkComment != m_commentInput.value) {
			isOpen = true;
		}
		return isOpen;
	}

	/// <summary>
	///クリアボタンが押されたとき 
	/// </summary>
	public void OnChangeComment(){
		if (m_isFirstCleared) {
			return;
		}
		m_commentInput.value = "";
		m_isFirstCleared = true;
	}

	public override void OnNextButton(){
		// Stored before the base call, so the edit guild is updated even if the lock makes the
		// base ignore the press.
		SetEditData(m_nameInput.value, m_commentInput.value);
		base.OnNextButton();
	}


	public override void OnBackButton(){
		base.OnBackButton();
	}


}
