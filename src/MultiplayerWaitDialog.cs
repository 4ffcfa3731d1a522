/*
 * Shows up to four lobby slots, each with an icon and a name label and optionally a loading
 * effect, filled from the lobby's user list. Start looks up the icons and labels by scene name,
 * blanks every slot, then reads the user list and fills slots in list order. CB_LobbyPollUpdate
 * repeats that read-and-fill when the poll result is 0, and hides the dialog when it is 1. The
 * close button asks the lobby to quit and backs out at once, while the action given to
 * SetCloseFunction runs only from the quit-success callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Multiplayer wait dialog.
/// </summary>
public class MultiplayerWaitDialog : UIWindow
{
	private System.Action m_CloseFunc;
	private List<LobbyUser> m_LobbyUsers;
	private UILabel m_title;
	private GameObject[] 	m_goPlayerIcons = new GameObject[4];
	private GameObject[] 	m_goLoadFX		= new GameObject[4];
	private UILabel[]		m_PlayerNames	= new UILabel[4];

	// -----------------------------------------------
	// MonoBehaviour Method
	// -----------------------------------------------
	protected void Awake()
	{
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		for (int i = 0; i < m_PlayerNames.Length; ++i) {
			// Objects are looked up as "PlayerName1" to "PlayerName4". A missing object leaves its
			// slot null, and every later access to that slot is skipped.
			GameObject go = GameObject.Find("PlayerName"+(i+1));
			if (null != go) {
				m_PlayerNames[i] = go.GetComponent<UILabel>();
			}
		}
		for (int i = 0; i < m_goPlayerIcons.Length; ++i) {
			GameObject go = GameObject.Find("Player"+(i+1));
			if (null != go) {
				m_goPlayerIcons[i] = go;
			}
		}

		UpdateEmpty();

		// The list is kept so that UpdateComponents can index it, and it is replaced on each poll
		// update.
		m_LobbyUsers = MultiplayerSystem.Lobby.GetUserList();
		UpdateComponents();
	}

	/// <summary>
	/// Empty 分も更新します
	/// </summary>
	public void UpdateEmpty()
	{
		// Empty 分をとっとく
		for (int i = 0; i < 4; ++i) {
			if (null != m_goPlayerIcons[i]) {
				m_goPlayerIcons[i].SetActive(false);
			}
			if (null != m_PlayerNames[i]) {
				m_PlayerNames[i].text = "-";
			}
		}

		if (null != m_title) {
			m_title.text = ""+MultiplayerSystem.Lobby.GetStageID();
		}
	}

	// -----------------------------------------------
	// 機能郡
	// -----------------------------------------------
	/// <summary>
	/// Components 一式更新いたします
	/// </summary>
	public void UpdateComponents()
	{
		// A null user list leaves the slots as they were. Only the title is refreshed.
		if (null != m_LobbyUsers) {
			int max = m_LobbyUsers.Count;
			// Find User
			for (int i = 0; i < 4; ++i) {
				// Slots follow list order. With 2 users, slots 0 and 1 show "ID: " plus the user
				// ID, and slots 2 and 3 are hidden and show "-". Users past the fourth are never
				// shown.
				if (i < max) {	// ユーザーが存在した
					if (null != m_goPlayerIcons[i]) {
						m_goPlayerIcons[i].SetActive(true);
					}
					if (null != m_PlayerNames[i]) {
						m_PlayerNames[i].text = "ID: "+ m_LobbyUsers[i].UserID.ToString();
					}
					if (null != m_goLoadFX[i]) {
						m_goLoadFX[i].SetActive(false);
					}
				}
				else {	// ユーザーが存在していないので空にしておく
					if (null != m_goPlayerIcons[i]) {
						m_goPlayerIcons[i].SetActive(false);
					}
					if (null != m_PlayerNames[i]) {
						m_PlayerNames[i].text = "-";
					}
					if (null != m_goLoadFX[i]) {
						m_goLoadFX[i].SetActive(true);
					}
				}
			}
		}

		// 部屋名
		if (null != m_title) {
			m_title.text = ""+MultiplayerSystem.Lobby.GetStageID();
		}
	}

	/// <summary>
	/// ロビーから閉じるボタンで抜けようとした処理です
	/// </summary>
	public void Button_Close()
	{
		// The quit runs asynchronously through the two callbacks below.
		MultiplayerSystem.Lobby.QuitLobby(
				CB_QuitLobbyOK,
				CB_QuitLobbyFAIL);
		// Backing out happens right away, without waiting for the quit result. A failed quit only
		// logs.
		OnBack();
	}

	/// <summary>
	/// 終了時の処理を別に渡す場合の処理です
	/// </summary>
	/// <param name="pFunc">P func.</param>
	public void SetCloseFunction(System.Action pFunc)
	{
		// A null argument keeps any action that was set earlier.
		if (null != pFunc) {
			m_CloseFunc = pFunc;
		}
	}

	/// <summary>
	/// GO ボタンが押された
	/// </summary>
	public void Button_GO()
	{
		Debug.Log("MULTIPLAYER GO!!");
		Hide();
	}

	public void CB_QuitLobbyOK(string code)
	{
		Debug.Log("CB_QuitLobbyOK");
		// 通常の処理へもどる
		Hide();
		if (null != m_CloseFunc) {
			m_CloseFunc.Invoke();
		}
	}

	public void CB_QuitLobbyFAIL(string code, string msg)
	{
		Debug.Log("CB_QuitLobbyFAIL");
	}

	public void CB_LobbyPollUpdate(int sVal)
	{
		// ポーリングの結果を更新したよ
		if (sVal == 0) {
			Debug.Log("CB_LobbyPollUpdate --> UPDATE!!");
			m_LobbyUsers = MultiplayerSystem.Lobby.GetUserList();
			UpdateComponents();
		}
		// ルームスタートが入ったよ
		else if (sVal == 1) {
			Debug.Log("CB_LobbyPollUpdate --> STARTGAME!!");
			Button_GO();
		}
	}
}
