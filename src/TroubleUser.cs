/*
 * Shows one reported user in the penalty report list: name, short name and monster icon.
 * ChangeActive toggles a selection marker, and UserID exposes the id set by Init.
 */
using UnityEngine;
using static MultiplayerSystem;

/// <summary>
/// ペナルティ提案通報に表示するユーザの基底クラス
/// </summary>
public class TroubleUser : MonoBehaviour {
	[SerializeField]
	GameObject				m_selectIconObj;
	[SerializeField]
	UILabel					m_playerName;
	[SerializeField]
	UILabel					m_playerSimpleName;
	[SerializeField]
	UITexture				m_monsterIcon;

	/// <summary>
	/// Stays 0 until Init runs.
	/// </summary>
	int m_userId;

	//////////////////////////////////////////////////
	public int UserID{ get { return m_userId; } }

	/// <summary>
	/// ユーザ情報の設定
	/// </summary>
	public void Init(ReportUserInfo userInfo) {
		m_playerName.text		= userInfo.PlayerName;
		m_playerSimpleName.text = userInfo.PlayerSimpleName;
		MonsterManager.SetMonsterIconTexture(userInfo.MonsterID, m_monsterIcon, userInfo.SknID);

		m_userId = userInfo.UserID;

        // Only brother users are recoloured yellow; for others the label keeps whatever colour it
        // already has.
        if( userInfo.IsBrother )
        {
            m_playerSimpleName.color = Color.yellow;
        }
	}

	/// <summary>
	/// クリック対象のactive状態化
	/// </summary>
	public void ChangeActive(bool active) {
		m_selectIconObj.SetActive(active);
	}
	//////////////////////////////////////////////////
}
