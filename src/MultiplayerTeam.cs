/*
 * Runs the multiplayer lobby window. It copies the room's members from MultiplayerSystem.Lobby
 * into four name plates, four member rows and four shared party slots, and keeps every member's
 * monster picks in step with the server. Initialize reads the window arguments and builds one
 * PlayerHolder per member. It then registers seven lobby callbacks (join, selection, quit,
 * disband, start, public, kicked), and each of them rebuilds m_listLobbyInfo, m_playerList and the
 * slot contents. Update runs every frame: it re-applies the user's own picks about once per second
 * and feeds whether all four slots are filled into ShowProceedButton, whose queue drives the
 * brother ability board slide. Once LaunchGame sets m_startGame, each lobby callback returns
 * without doing anything.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class MultiplayerTeam : UIWindow
{
	/// <summary>
	/// Horizontal local distance the guest rows travel when the board switches to or from the
	/// ability view. It is the slide-out offset going out and the starting offset coming back.
	/// </summary>
	private const float ANIMATE_DISTANCE_GUEST = 1200f;
	/// <summary>
	/// Subtracted from each ability piece's recorded rest x to give where the piece stops once the
	/// ability view is shown.
	/// </summary>
	private const float ANIMATE_DISTANCE_ABILITY = 520f;

	/// <summary>
	/// Sprite names put on a plate's brother icon: the first for the host's seat, the second for
	/// any other member who is a brother.
	/// </summary>
	private const string HOST_BROTEHR_ICON_NAME = "icon_host_01";
	private const string GUEST_BROTHER_ICON_NAME = "icon_single";

    /// <summary>
    /// Mirrors whether the board arrows are visible. UpdateForBrother reads it to hide the arrows
    /// once the selection stops being complete.
    /// </summary>
    private enum ARROW_STATE
    {
        SHOW,
        HIDE,
    }

    /// <summary>
    /// Which panel the board currently shows. co_StartBrotherAbilityAnimation flips it at the end
    /// of each slide, and the tap, flick and kick handlers read it to decide what is allowed.
    /// </summary>
    private enum NOW_SHOW_ITEM
    {
        GUEST,
        BROTHER_ABILITY,
    }

    /// <summary>
    /// A seat's role as seen from the local user. JudgePlayerName turns it into a localized label
    /// and a colour; NONE yields an empty label in the default orange.
    /// </summary>
    private enum ROOM_PLAYER_TYPE
    {
        NONE,
        OWNER,
        SELF,
        PLAYER_A,
        PLAYER_B,
        PLAYER_C,
    };

    /// <summary>
    /// Indexes into m_BonusIcon, so the inspector array must keep JOIN, DISTANCE and BROTHER in
    /// this order.
    /// </summary>
    private enum BONIS_ICON_TYPE
    {
        JOIN,
        DISTANCE,
        BROTHER,
    }

    /// <summary>
    /// Indexes into m_multiTypeLabel; Initialize hides all three labels and then turns on the one
    /// matching the room type.
    /// </summary>
    private enum Multi_Type
    {
        PUBLIC,
        PRIVATE,
        GUILD
    }
    /// <summary>
    /// One PlayerHolder per occupied seat, in seat order. Refresh clears it and rebuilds it from
    /// m_listLobbyInfo, giving each holder the number of its seat plus one.
    /// </summary>
    private List<PlayerHolder> m_playerList = new List<PlayerHolder>(4);
	/// <summary>
	/// Index into the MonsterManager party list, taken from the "selected_party" argument. The host
	/// path reads the party list with it, so a host window needs that key.
	/// </summary>
	private int m_mySelectedParty = -1;
	/// <summary>
	/// Sorted seat list from the lobby; empty seats are null entries. Its positions line up with
	/// rowParents, hostIdx and the seat loops below.
	/// </summary>
	private List<LobbyUser> m_listLobbyInfo;

	private UIMonsterParty m_party;
	/// <summary>
	/// m_myId comes from the logged-in user's data in Initialize; m_dungeonId stays -1 until a
	/// "dungeon_id" argument is read.
	/// </summary>
	private int m_myId, m_dungeonId = -1;
	private bool m_isHost = false;
	/// <summary>
	/// Set by LaunchGame. Every lobby callback checks it first and returns, and OnFinal leaves the
	/// chat room only while it is still false.
	/// </summary>
	private bool m_startGame = false;

	/// <summary>
	/// Interval between re-applications of the local user's own picks; Update counts m_WaitTime
	/// down and calls UpdateMySelectMonster when it drops below zero, which resets it to this
	/// value.
	/// </summary>
	float m_UpdateSelectInterval = 1f;
	float m_WaitTime = 0f;
	/// <summary>
	/// Gate for DoQuitLobby: while false, no quit request is sent. It is cleared during a quit in
	/// flight, during a pending start and after a disband, and it is restored by the quit and
	/// start-failure callbacks.
	/// </summary>
	bool m_backBtnClick = true;

	/// <summary>
	/// Set when the start is requested. While true, OnStartGame, OnBack and Hide all return early;
	/// a failed request or a cancelled ticket modal resets it.
	/// </summary>
	bool m_startButtonClicked = false;

	/// <summary>
	/// Makes the tutorial overlay close (and the share check run) only on the first monster pick.
	/// </summary>
	private bool alreadyClickedMonster;

	/// <summary>
	/// Whether the kick toggle may be used: true only when kicks remain in a public ADVANCE room.
	/// It is cleared when the start request goes out and set again on failure if kicks remain.
	/// </summary>
	private bool m_CanKick;

	/// <summary>
	/// The four name plates. Each one must have children named SIMPLENAMETEXT, NamePlate,
	/// AreanaRank and BrotherIcon, which are looked up by name.
	/// </summary>
	[SerializeField]
	private GameObject[] PlayerElements = new GameObject[4];
	/// <summary>
	/// Filled from each plate's AreanaRank child in Initialize and hidden there.
	/// </summary>
	private GameObject[] PlayerArenaClasses = new GameObject[4];
    /// <summary>
    /// Filled from each plate's BrotherIcon child in Initialize; SetPlayerBrother hides all of them
    /// and shows the ones that apply.
    /// </summary>
    private GameObject[] PlayerBrotherIcons = new GameObject[4];

	/// <summary>
	/// Scene objects for the four member rows, turned on and off by SetVisibleRows and returned by
	/// GetRootObject.
	/// </summary>
	[SerializeField]
	GameObject[] m_RowParents = new GameObject[4];

	/// <summary>
	/// PartyParent components of m_RowParents, fetched in Initialize. Entry i belongs to seat i of
	/// m_listLobbyInfo and may be null when the row object is missing.
	/// </summary>
	PartyParent[] rowParents = new PartyParent[4];

	/// <summary>
	/// Holds the PartyParentPlayerMonsters component with the four shared party slots that every
	/// member's picks are drawn into.
	/// </summary>
	[SerializeField]
	GameObject PlayerMonster;

	[SerializeField]
	GameObject m_PlayButton;

	[SerializeField]
	GameObject m_NoPlayButton;

	[SerializeField]
	GameObject m_RewardButton;

	/// <summary>
	/// Label object that shows the room pass code, filled only for the host of a private room.
	/// </summary>
	[SerializeField]
	GameObject m_PassCode;

	UILabel passCode;

    /// <summary>
    /// The "T_Num" label under the first bonus icon, showing the lobby rate for the current member
    /// count.
    /// </summary>
    UILabel m_PieceAcquisition;

    [SerializeField]
    GameObject m_footerPrivate;

    [SerializeField]
    GameObject m_footerGuild;

    /// <summary>
    /// Buttons that would make the room public; they are disabled on brother-only stages.
    /// </summary>
    [SerializeField]
    GameObject[] m_PublicButtons;

    [SerializeField]
	UISprite QuestAttribute;

    [SerializeField]
	UISprite m_MyArenaIcon;

	[SerializeField]
	GameObject m_LineButtonObject;

	[SerializeField]
	GameObject m_LineOnlyObject;

    [SerializeField]
    GameObject m_brotherCallButtonObject;

    
    [SerializeField]
    GameObject m_LockIconObject;

	/// <summary>
	/// Member count last handled by UpdatePiece, so the bonus icon only animates when the count
	/// changes. OnQuit compares the new count with it before Refresh stores the new one, which is
	/// why the repack and the leave sound must come first.
	/// </summary>
	int m_beforeLobbyNum = -1;

	[SerializeField]
	private GameObject m_KickButtonObj;

	[SerializeField]
	private UILabel m_KickButtonLabel;

	[SerializeField]
	private UIPanel m_UIPanel;

	[SerializeField]
	private UILabel m_DifficulityLabel;
	/// <summary>
	/// Bonus icons in BONIS_ICON_TYPE order; Update and UpdatePiece read entry 0 as the join icon.
	/// </summary>
	[SerializeField]
	private GameObject[] m_BonusIcon;
	[SerializeField]
	private UILabel m_RoomMessageLabel;

    [SerializeField]
    GameObject[] m_multiTypeLabel;

    [Header("アーティファクト (For Artifact) #")]
    [SerializeField]
    GameObject ArtifactSlotPosObject;
    WidgetArtifactSlot artifactSlot;

    [Header("SubPop")]
    [SerializeField] GameObject m_subPopAdventBossCapture;
    [SerializeField] GameObject m_rootWidgetAdventBossCapture;
    [SerializeField] private UIPanel[] m_relatedSubPopAdventBossPanel;
    [SerializeField] UIScrollView m_sclViewSubPopAdventBoss;

    /// <summary>
    /// Cleared on each join and quit, and replaced with a fresh empty dictionary each time
    /// CreateMonsterSelection builds a message.
    /// </summary>
    private Dictionary<int, int> m_lastSelectionCache = new Dictionary<int, int>(4);

	/// <summary>
	/// Handle to the ticket confirm modal opened by OnStartGame, kept so that a disband or a failed
	/// start can hide it.
	/// </summary>
	private UIBase m_BorgCoinConfirm;

	/// <summary>
	/// Shared one-at-a-time latch for LineAction, OnBrotherCall and OnTapAdventHint. Each of them
	/// clears it when its own flow ends (coroutine end, modal close, sub-pop close).
	/// </summary>
	private bool m_clickedFlag = false;

	/// <summary>
	/// Party slot container taken from PlayerMonster in Initialize. Most slot code reads it without
	/// a null check, so that branch has to have run.
	/// </summary>
	private PartyParentPlayerMonsters m_PartyParent;

    /// <summary>
    /// Advent boss widget loaded on first use and kept; it is destroyed only when the stage id it
    /// was built for differs from m_dungeonId.
    /// </summary>
    private UIBase m_loadedSubPopWidget;
    private int m_loadedSubPopStageId = -1;

    [Header("# ブラザー (for brother) #")]
    [SerializeField]
    private GameObject m_BrotherAbilityObject;
    [SerializeField]
    private GameObject m_BrotherAbilityUpArray;
    [SerializeField]
    private GameObject[] m_BrotherAbilities;
    [SerializeField]
    private UITexture[] m_BrotherAbilityTexs;
    [SerializeField]
    private UILabel[] m_BrotherAbilityNames;
    [SerializeField]
    private ParticleSystem m_BrotherAbilityEffectR;
    [SerializeField]
    private ParticleSystem m_BrotherAbilityEffectL;
    [SerializeField]
    private UIWidget m_BrotherAbilityBG;
    /// <summary>
    /// Right-side and left-side ability board pieces. Their rest positions are captured in
    /// initForBrother, and each slide starts from those rest positions.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_BrotherBoradObjectsR;
    [SerializeField]
    private List<GameObject> m_BrotherBoradObjectsL;
    /// <summary>
    /// Guest row objects that slide away when the ability board comes in and slide back when it
    /// leaves.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_GuestObjects;
    [SerializeField]
    private UILabel m_HostBrotherNum;
    [SerializeField]
    private GameObject m_BrotherExistPowerUp;
    [SerializeField]
    private GameObject m_BrotherAbilityBoard;
    [SerializeField]
    private GameObject m_RightArrow;
    [SerializeField]
    private GameObject m_LeftArrow;
    /// <summary>
    /// True while the board slide coroutine runs. Arrows, flicks, kick toggling and the
    /// proceed-button queue all wait while it is set.
    /// </summary>
    [SerializeField]
    private bool m_IsPlayingBoardAnim;

    /// <summary>
    /// Rest local positions recorded once in initForBrother, before any slide moves the objects;
    /// every slide target is measured from them.
    /// </summary>
    private List<Vector3> m_BrotherBoardObjLocationR;
    private List<Vector3> m_BrotherBoardObjLocationL;
    private List<Vector3> m_GuestsLocation;

    /// <summary>
    /// Pending changes of the all-selected state for the board. Values are enqueued only when they
    /// differ from the lobby flag and are not already queued, so it holds at most one true and one
    /// false. UpdateForBrother takes them out one at a time.
    /// </summary>
    [SerializeField]
    private Queue<bool> m_ShowProccedButtonQueue = new Queue<bool>();
    [SerializeField]
    private NOW_SHOW_ITEM m_nowShow;
    [SerializeField]
    private ARROW_STATE m_ArrowState = ARROW_STATE.HIDE;

    /// <summary>
    /// Flick detector added to the ability board in initForBrother and limited to the board's
    /// collider.
    /// </summary>
    private BoxCollider m_BrotherAbilityBoardCollider;
    private MotionDetector m_MotionDetector;
    /// <summary>
    /// Direction of the current or last slide; LEFT and RIGHT choose which piece set moves and
    /// which way the guest rows travel.
    /// </summary>
    private MotionDetector.MotionDirection m_MotionDirection;
    /// <summary>
    /// Number of abilities from the last successful UpdateBrotherAbilityInfo. Zero keeps the arrows
    /// hidden, and one shifts the Brother01 piece by 119 so a single piece sits differently.
    /// </summary>
    private int m_ActivateAbilityNum;

	public bool StartButtonClicked
	{
		get{ return m_startButtonClicked; }
	}

	public GameObject GetPlayerMonsterObject()
	{
		if(PlayerMonster != null)
		{
			return PlayerMonster;
		}
		return null;
	}

	public PartyParentPlayerMonsters PlayerPartyMonster
	{
		get{ return m_PartyParent; }
	}
	/// <summary>
	/// Turns the waiting overlay of every existing row on or off; rows that are null are skipped.
	/// </summary>
	public void SetWaitingDialogActive(bool _flag)
    {
        for (int i = 0; i < rowParents.Length; i++)
        {
            if (rowParents[i] != null)
            {
                rowParents[i].SetWaitActive(_flag, false);
            }
        }
    }

    /// <summary>
    /// Index form without bounds or null checks, so the caller must pass 0 to 3 for a row that
    /// exists.
    /// </summary>
    public void SetWaitingDialogActive(int _index, bool _flag)
    {
        rowParents[_index].SetWaitActive(_flag, false);
    }

	/// <summary>
	/// Greys out or restores every monster in every holder's pick list. When a member has filled
	/// their share, all of their monsters are greyed. Otherwise only monsters already picked are
	/// greyed and the rest return to normal colour. Row 0's attention marker is refreshed first,
	/// opposite to the kick mode flag.
	/// </summary>
	public void ChangeSelectColor()
	{
        if (rowParents != null && rowParents[0] != null)
        {
            rowParents[0].UpdateAttention(!m_KickButtonFlag);
        }

		for (int j = 0; j < m_playerList.Count; j ++)
		{
			foreach (var key in m_playerList[j].selectedMonster.Keys)
			{
				bool isFill = false;
				// For the local user the fullness comes from the lobby-wide isFillSelectMonster
				// flag, not from the holder's own isFill.
				if(m_playerList[j].UserID == m_myId)
				{
					isFill = MultiplayerSystem.Lobby.isFillSelectMonster;
				}
				else
				{
					isFill = m_playerList[j].isFill;
				}

				if(isFill)
				{
					m_playerList[j].selectedMonster[key].GrayOut();
					continue;
				}

				if (m_playerList[j].selectedMonster[key].IsSelected)
				{
					m_playerList[j].selectedMonster[key].GrayOut();
				}
				else
				{
					m_playerList[j].selectedMonster[key].BackColor();
				}
			}
		}
	}

	/// <summary>
	/// Lobby join callback; code is the joining user's id as a decimal string, and int.Parse throws
	/// on anything else. A host's Initialize also calls it once for each occupied seat, so the join
	/// sound plays once per member already present.
	/// </summary>
	public void OnJoinCallback(string code)
	{
        // Wiped before the started check, so even a late join after launch clears the cache.
        m_lastSelectionCache.Clear();
		CbLg("OnJoinCallback called, code = " + code);

		if (m_startGame)
		{
            return;
        }

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MEMBER_IN, false, false, 3);

		if(MultiplayerSystem.Instance.NewLobby)
		{
			// The slots are repacked for the new member count first. Recolouring and publishing
			// all picks come after, so that they see the repacked slots.
			UpdatePlayerMonster_forJoin(int.Parse(code));
			ChangeSelectColor();
			CreateAllMonsterSelection (int.Parse(code));
		}

        // Refresh rebuilds the holders and seat UI from the lobby's current list and sends the
        // local user's picks.
        Refresh();
	}

	/// <summary>
	/// Animates the bonus badge for the member count. With the brother sync system on and a brother
	/// of the user present, the brother badge pops in and the join badge hides. Otherwise, with two
	/// or more members, the join badge shows the rate for that count. Alone, the join badge shrinks
	/// to zero.
	/// </summary>
	void UpdatePiece()
	{
		int lobbyNum = MultiplayerSystem.Lobby.GetLobbyUserNum ();
		// Returns before any tween when the count has not changed, so repeated Refresh calls do
		// not restart the animations.
		if(m_beforeLobbyNum == lobbyNum)
		{
			return;
		}
		m_beforeLobbyNum = lobbyNum;

        // Every link of the socket time data chain is null-checked before its UseBrotherSyncSystem
        // flag is read.
        if(masterDataManager.Instance.userTemporary != null && masterDataManager.Instance.userTemporary.m_SocketTimeData != null
		&& masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi != null && masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseBrotherSyncSystem
		&& MultiplayerSystem.Lobby.HasMyBrother() && m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER] != null)
		{
            m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN].SetActive(false);

			// The brother badge pops in only on its first show; it grows from the 0.01 scale set
			// by the other branches.
			if(!m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER].activeSelf)
			{
                m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER].SetActive(true);
                iTween.ScaleTo(m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER], iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
			}
		}
		else if (m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN] != null && lobbyNum > 1)
		{
            m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN].SetActive(true);
            m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER].SetActive(false);
            // Shrinking the brother badge back to 0.01 lets its next appearance play the elastic
            // grow again.
            m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER].transform.localScale = new Vector3 (0.01f,0.01f,0.01f);
            // Rates is indexed by count minus one: with 3 members the label shows Rates[2].
            m_PieceAcquisition.text = MultiplayerSystem.Lobby.Rates [lobbyNum - 1].ToString();
            // The join badge jumps from 0.1 scale over 0.1 s, and waitAndBeBig then grows it to
            // full size with an elastic ease once that short tween is done.
            iTween.ScaleFrom(m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN], iTween.Hash("scale", new Vector3(0.1f,0.1f,0.1f), "time", 0.1f, "islocal", true, "easetype", iTween.EaseType.linear));
        		 
            // The 0.1 s delay matches the ScaleFrom duration just above.
            StartCoroutine (waitAndBeBig (0.1f));
		}
		else if (m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN] != null && lobbyNum == 1)
		{
            m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER].SetActive(false);
            m_BonusIcon[(int)BONIS_ICON_TYPE.BROTHER].transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            iTween.ScaleTo(m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN] , iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0.0f), "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
	}

	/// <summary>
	/// After the delay, grows the join badge to full scale with an elastic ease, provided the badge
	/// object still exists.
	/// </summary>
	private IEnumerator waitAndBeBig(float _time)
    {
		yield return new WaitForSeconds (_time);
		if (m_BonusIcon [(int)BONIS_ICON_TYPE.JOIN] != null)
		{
			iTween.ScaleTo(m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN] , iTween.Hash("scale", new Vector3(1.0f,1.0f,1.0f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
		}
	}

	/// <summary>
	/// After the delay, hides the join badge if it is still active.
	/// </summary>
	private IEnumerator waitPiece(float _time)
	{
		yield return new WaitForSeconds (_time);
        if (m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN].activeSelf)
        {
            m_BonusIcon[(int)BONIS_ICON_TYPE.JOIN].SetActive(false);
        }
	}

	/// <summary>
	/// Rewrites the four name plates and the sub-names of rows 1 to 3 from the local user's point
	/// of view. With fewer than four members, plates 0 and 1 share the host's label and plates 2
	/// and 3 the guests'. With four members each plate is one player. Returns at once when no seat
	/// list is loaded yet.
	/// </summary>
	public void UpdatePlayerIcon()
	{
		if(m_listLobbyInfo == null)
		{
			return;
		}
	
		bool[] isChecked = new bool[4];

		int playerNum = MultiplayerSystem.Lobby.GetLobbyUserNum ();
		Debug.Log ("playerNum is =================================> " + playerNum);

		for (int i = 0 ; i < m_listLobbyInfo.Count; ++i) 
		{
			if(m_listLobbyInfo[i] == null)
			{
				isChecked[i] = false;
				continue;
			}
			isChecked[i] = true;
		}

		// Every slot icon is switched off before the plates are relabelled.
		for(int i = 0 ; i < m_PartyParent.PlayerMonsters.Length ; ++ i)
		{
			for(int j = 0 ; j < m_PartyParent.PlayerMonsters[i].Icons.Length ; j ++)
			{
				m_PartyParent.PlayerMonsters[i].SetIconActive(j , false);
			}
		}

		// Each plate starts as NONE, which gives an empty name.
		for(int i = 0 ; i < 4 ; ++ i)
		{
			setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.NONE);
		}

		int playerNumber = -1;

        playerNumber = MultiplayerSystem.Lobby.GetPlayerNum();
        // Plates 2 and 3 are turned back on here because the one-member case below hides them.
        for (int i = 2; i < 4; ++i)
        {
            PlayerElements[i].gameObject.SetActive(true);
        }

		// Example: 3 members, and the local user is a guest with player number 2. Plates 0 and 1
		// read owner, plate 2 PLAYER_A and plate 3 SELF.
		switch(playerNum)
		{
		    case 1:
			    // show only my name ( index == 0 )
			    for(int i = 0 ; i < 2 ; ++ i)
			    {
				    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.SELF);
			    }
                for (int i = 2; i < 4; ++ i)
			    {
                    PlayerElements[i].gameObject.SetActive(false);
			    }
			    break;
		    case 2:
			    if(MultiplayerSystem.Instance.userType == UserType.HOST)
			    {
				    // show my name ( index == 0 ) and player_A ( index == 2 )
				    for(int i = 0 ; i < 2 ; ++ i)
				    {
					    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.SELF);
				    }

				    for(int i = 2 ; i < 4 ; ++ i)
				    {
					    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.PLAYER_A);
				    }
			    }
			    else
			    {
				    // show owner name ( index == 0 ) and my name ( index == 2 )
				    for(int i = 0 ; i < 2 ; ++ i)
				    {
					    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.OWNER);
				    }

				    for(int i = 2 ; i < 4 ; ++ i)
				    {
					    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.SELF);
				    }
			    }
			    break;
		    case 3:
			    
			    if(MultiplayerSystem.Instance.userType == UserType.HOST)
			    {
				    // show my name ( index == 0 & 1 ) , player_A ( index == 2 ) , player_B ( index == 3 )
				    for(int i = 0 ; i < 2 ; ++ i)
				    {
					    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.SELF);
				    }

				    setPlayerNameAtPlayerElements(2 , ROOM_PLAYER_TYPE.PLAYER_A);
				    setPlayerNameAtPlayerElements(3 , ROOM_PLAYER_TYPE.PLAYER_B);
			    }
			    else
			    {
				    // show owner name ( index == 0 & 1 ) , my name ( index == 2 or 3 ) , other player ( index == !selfindex ) 
				    for(int i = 0 ; i < 2 ; ++ i)
				    {
					    setPlayerNameAtPlayerElements(i ,  ROOM_PLAYER_TYPE.OWNER);
				    }

				    // playerNumber is the local user's own player number; for a guest in a
				    // 3-member room, 1 puts them on plate 2 and any other value on plate 3.
				    if(playerNumber == 1)
				    {
					    setPlayerNameAtPlayerElements(2 ,  ROOM_PLAYER_TYPE.SELF);
					    setPlayerNameAtPlayerElements(3 ,  ROOM_PLAYER_TYPE.PLAYER_A);
				    }
				    else
				    {
					    setPlayerNameAtPlayerElements(2 ,  ROOM_PLAYER_TYPE.PLAYER_A);
					    setPlayerNameAtPlayerElements(3 ,  ROOM_PLAYER_TYPE.SELF);
				    }
			    }
			    break;
		    case 4:
			    // With four members, player number 0 means the local user holds the host plate.
			    if(playerNumber == 0)
			    {
				    //show my name at index 0 , player_A at index == 1 , player_B index == 2 , player_C index == 3
				    setPlayerNameAtPlayerElements(0 , ROOM_PLAYER_TYPE.SELF);
				    setPlayerNameAtPlayerElements(1 , ROOM_PLAYER_TYPE.PLAYER_A);
				    setPlayerNameAtPlayerElements(2 , ROOM_PLAYER_TYPE.PLAYER_B);
				    setPlayerNameAtPlayerElements(3 , ROOM_PLAYER_TYPE.PLAYER_C);
			    }
			    else if(playerNumber == 1)
			    {
				    // show owner name at index == 0 , my name at index == 1 , player_A at index == 2 , plaeyr_B at index == 3
				    setPlayerNameAtPlayerElements(0 , ROOM_PLAYER_TYPE.OWNER);
				    setPlayerNameAtPlayerElements(1 , ROOM_PLAYER_TYPE.SELF);
				    setPlayerNameAtPlayerElements(2 , ROOM_PLAYER_TYPE.PLAYER_A);
				    setPlayerNameAtPlayerElements(3 , ROOM_PLAYER_TYPE.PLAYER_B);
			    }
			    else if(playerNumber == 2)
			    {
				    // show owner name at index == 0 , player_A at index == 1 , my name at index == 2 , player_B at index == 3
				    setPlayerNameAtPlayerElements(0 , ROOM_PLAYER_TYPE.OWNER);
				    setPlayerNameAtPlayerElements(1 , ROOM_PLAYER_TYPE.PLAYER_A);
				    setPlayerNameAtPlayerElements(2 , ROOM_PLAYER_TYPE.SELF);
				    setPlayerNameAtPlayerElements(3 , ROOM_PLAYER_TYPE.PLAYER_B);
			    }
			    else
			    {
				    // show owner name at index == 0 , player_A at index == 1 , player_B at index == 2 , my name at index == 3
				    setPlayerNameAtPlayerElements(0 , ROOM_PLAYER_TYPE.OWNER);
				    setPlayerNameAtPlayerElements(1 , ROOM_PLAYER_TYPE.PLAYER_A);
				    setPlayerNameAtPlayerElements(2 , ROOM_PLAYER_TYPE.PLAYER_B);
				    setPlayerNameAtPlayerElements(3 , ROOM_PLAYER_TYPE.SELF);
			    }
			    break;
		}

		// Row sub-names skip row 0. The host sees rows 1 to 3 as A, B and C; a guest sees row 1 as
		// the owner and the next rows as A and B.
		if(MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			switch(playerNum)
			{
			    case 2:
				    SetPlayerNameAtRowParents(1 , ROOM_PLAYER_TYPE.PLAYER_A);
				    break;
			    case 3:
				    SetPlayerNameAtRowParents(1 , ROOM_PLAYER_TYPE.PLAYER_A);
				    SetPlayerNameAtRowParents(2 , ROOM_PLAYER_TYPE.PLAYER_B);
				    break;
			    case 4:
				    SetPlayerNameAtRowParents(1 , ROOM_PLAYER_TYPE.PLAYER_A);
				    SetPlayerNameAtRowParents(2 , ROOM_PLAYER_TYPE.PLAYER_B);
				    SetPlayerNameAtRowParents(3 , ROOM_PLAYER_TYPE.PLAYER_C);
				    break;
			}
		}
		else
		{
			switch(playerNum)
			{
				case 2:
				    SetPlayerNameAtRowParents(1 , ROOM_PLAYER_TYPE.OWNER);
				    break;
				case 3:
				    SetPlayerNameAtRowParents(1 , ROOM_PLAYER_TYPE.OWNER);
				    SetPlayerNameAtRowParents(2 , ROOM_PLAYER_TYPE.PLAYER_A);
				    break;
				case 4:
				    SetPlayerNameAtRowParents(1 , ROOM_PLAYER_TYPE.OWNER);
				    SetPlayerNameAtRowParents(2 , ROOM_PLAYER_TYPE.PLAYER_A);
				    SetPlayerNameAtRowParents(3 , ROOM_PLAYER_TYPE.PLAYER_B);
				    break;
			}
		}
		// The local user's arena class icon and every brother icon are refreshed after the names.
		SetPlayerArenaClass();
        SetPlayerBrother();
	}

    /// <summary>
    /// Chooses the invite footer. Public rooms and non-hosts get none, a guild room uses the guild
    /// footer, and any other room uses the private one. The unused footer is always hidden.
    /// </summary>
    void SetButtonFooter(bool show)
    {
        if (MultiplayerSystem.Lobby.IsPublicRoom)
            show = false;
        if (MultiplayerSystem.Instance.userType != UserType.HOST)
            show = false;

        if (MultiplayerSystem.Lobby.IsGuildRoom)
        {
            m_footerGuild.SetActive(show);
            m_footerPrivate.SetActive(false);
        }
        else
        {
            m_footerGuild.SetActive(false);
            m_footerPrivate.SetActive(show);
        }
    }

	/// <summary>
	/// Fills one plate: the label comes from the role, the text is drawn white, and the plate
	/// sprite takes the lobby's multiplayer colour for that seat's player number. A missing plate
	/// is skipped.
	/// </summary>
	void setPlayerNameAtPlayerElements(int index , ROOM_PLAYER_TYPE _playerType)
	{
		if(PlayerElements[index] == null)
		{
			return;
		}

		// Brother status and user id are looked up by the plate index passed in.
		bool isBrother = MultiplayerSystem.Lobby.IsMyBrotherByPlayerNum(index);
		string name = string.Empty;
		Color color = new Color(1f , 0.345f , 0f);
		int userID = MultiplayerSystem.Lobby.GetUserIDByPlayerIndex(index);
		if(userID == m_myId)
		{
			color = Color.white;
		}
		JudgePlayerName(ref name , ref color , isBrother , _playerType);

		((PlayerElements[index]).transform.Find("SIMPLENAMETEXT")).GetComponent<UILabel> ().text = name;
		((PlayerElements[index]).transform.Find("SIMPLENAMETEXT")).GetComponent<UILabel> ().color = Color.white;

		int playerNumber = MultiplayerSystem.Lobby.GetPlayerNum(userID);

		((PlayerElements[index]).transform.Find("NamePlate")).GetComponent<UISprite>().color = MultiplayerSystem.Lobby.GetMultiplayerColor(playerNumber);
	}
	/// <summary>
	/// Puts the role label and colour on the sub-name of row _usreIndex; an empty seat or no list
	/// leaves the row untouched.
	/// </summary>
	void SetPlayerNameAtRowParents(int _usreIndex , ROOM_PLAYER_TYPE _playerType)
	{
		if(m_listLobbyInfo == null || m_listLobbyInfo[_usreIndex] == null)
			return;

		bool isBrother = MultiplayerSystem.Lobby.IsMyBrother(m_listLobbyInfo[_usreIndex].UserID);
 
		string subString = string.Empty;
		Color color = new Color(1f , 0.345f , 0f);
		JudgePlayerName(ref subString , ref color , isBrother , _playerType);

		rowParents[_usreIndex].SubName = subString;
		rowParents[_usreIndex].SubNameLabel.color = color;
	}

	/// <summary>
	/// Maps a role to a localization key and colour. Owner and lettered players turn yellow when
	/// they are a brother. SELF is yellow when the user has any brother in the room and white
	/// otherwise, and the rest stay orange. The incoming _color is overwritten, not read. Example:
	/// PLAYER_B with _isBrother gives BROTHER_B in yellow.
	/// </summary>
	void JudgePlayerName(ref string _name , ref Color _color , bool _isBrother , ROOM_PLAYER_TYPE _playerType)
	{
		string name = string.Empty;
		Color color = new Color(1f , 0.345f , 0f);
		switch (_playerType)
		{
		    case ROOM_PLAYER_TYPE.OWNER:
			    name = UIManager.LocalizeKey("USER_OWNER");

                if (_isBrother)
                {
				    color = Color.yellow;
                }
			    break;
		    case ROOM_PLAYER_TYPE.SELF:
			    name = UIManager.LocalizeKey("USER_SELF");

			    if(MultiplayerSystem.Lobby.HasMyBrother())
			    {
				    color = Color.yellow;
			    }
                else
                {
                    color = Color.white;
                }
			    break;
		    case ROOM_PLAYER_TYPE.PLAYER_A:

			    if(_isBrother)
			    {
				    name = UIManager.LocalizeKey("BROTHER_A");
					color = Color.yellow;
			    }
			    else
			    {
				    name = UIManager.LocalizeKey("USER_A");
			    }
			    break;
		    case ROOM_PLAYER_TYPE.PLAYER_B:
			    if(_isBrother)
			    {
				    name = UIManager.LocalizeKey("BROTHER_B");
					color = Color.yellow;
			    }
			    else
			    {
				    name = UIManager.LocalizeKey("USER_B");
			    }
			    break;
		    case ROOM_PLAYER_TYPE.PLAYER_C:
			    if(_isBrother)
			    {
				    name = UIManager.LocalizeKey("BROTHER_C");
					color = Color.yellow;
			    }
			    else
			    {
				    name = UIManager.LocalizeKey("USER_C");
			    }
			    break;
		}

		_name = name;
		_color = color;
	}

	/// <summary>
	/// Only the local user's arena class icon is set here, from the lobby's class id.
	/// </summary>
	void SetPlayerArenaClass()
	{
		if(m_MyArenaIcon != null)
		{
			PvPUserClassInfo.SetupClassIcon(m_MyArenaIcon, (int)MultiplayerSystem.Lobby.GetMyArenaClassID());
		}
	}

	/// <summary>
	/// Shows a plate's class icon only when the seat's arenaClassId is non-zero; otherwise the icon
	/// keeps its current state.
	/// </summary>
	void SetArenaClassSprite(int _classIndex , int _userIndex)
	{
		if(m_listLobbyInfo[_userIndex].userStatus.arenaClassId != 0)
		{
			PlayerArenaClasses[_classIndex].SetActive(true);
			PvPUserClassInfo.SetupClassIcon(PlayerArenaClasses[_classIndex].GetComponent<UISprite>() , m_listLobbyInfo[_userIndex].userStatus.arenaClassId);
		}
	}

    /// <summary>
    /// Moves one slot's contents (owner, monster id, guest data and team item) into another slot
    /// and clears the source. If the source is empty, the destination is cleared instead, so it
    /// always ends up mirroring the source.
    /// </summary>
    void MovePlayerMonsterData(int _from, int _to)
    {
		Debug.Log(" from : " + _from + " , " + "to : " + _to + " , from set == " + m_PartyParent.PlayerMonsters[_from].isSetPlayerMonster() + "" +
		" , to set == " + m_PartyParent.PlayerMonsters[_to].isSetPlayerMonster());
        
		if (!m_PartyParent.PlayerMonsters[_from].isSetPlayerMonster())
        {
            m_PartyParent.PlayerMonsters[_to].unSetMonster();
            return;
        }

        int ownerID = m_PartyParent.PlayerMonsters[_from].GetOwnerUserID();
		int monsterId = m_PartyParent.PlayerMonsters[_from].GetContainMonsterID();
        MultiUserMonsterData guestData = m_PartyParent.PlayerMonsters[_from].GetGuestMonsterData();
		// The copy must come before unSetMonster below, which wipes the data being read.
		m_PartyParent.PlayerMonsters[_to].SetTexture(ownerID, monsterId, guestData, m_PartyParent.PlayerMonsters[_from].TeamItem);
        m_PartyParent.PlayerMonsters[_from].unSetMonster();
    }

    /// <summary>
    /// Repacks the slots so a newcomer gets free space. With 4 members: slot 0 is refilled from
    /// slot 1 if needed, then 2 moves to 1 and 3 to 2, which leaves slot 3 free. With 3 members: a
    /// lone pick in slot 3 moves to 2, or slot 3 is cleared when both are filled. It then
    /// recomputes the all-selected state.
    /// </summary>
    private void UpdatePlayerMonster_forJoin(int _joinUserID)
    {
        int playerNum = MultiplayerSystem.Lobby.GetLobbyUserNum();
        if (playerNum == 4)
        {
            if (!m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].isSetPlayerMonster() && m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ONE].isSetPlayerMonster())
            {
				//move index == 1 to index == 0
				MovePlayerMonsterData((int)PartyParent.ElementIndex.ONE, (int)PartyParent.ElementIndex.ZERO);
            }
			//move index == 2 to index == 1
			MovePlayerMonsterData((int)PartyParent.ElementIndex.TWO, (int)PartyParent.ElementIndex.ONE);
			//move index == 3 to index == 2
			MovePlayerMonsterData((int)PartyParent.ElementIndex.THREE, (int)PartyParent.ElementIndex.TWO);
        }
        else if (playerNum == 3)
        {
			if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.THREE].isSetPlayerMonster() && !m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.TWO].isSetPlayerMonster())
            {
				//move index == 3 to index == 2
				MovePlayerMonsterData((int)PartyParent.ElementIndex.THREE , (int)PartyParent.ElementIndex.TWO);
            }
            else if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.THREE].isSetPlayerMonster() && m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.TWO].isSetPlayerMonster())
            {
                m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.THREE].unSetMonster();
            }
        }

        // True only when all four slots hold a monster; any empty slot makes it false.
        bool isAllSelected = true;
        for (int i = 0; i < PlayerPartyMonster.PlayerMonsters.Length; ++i)
        {
            isAllSelected &= PlayerPartyMonster.PlayerMonsters[i].isSetPlayerMonster();
        }

        // Only a change from the lobby's stored flag is queued, and never twice, so the board
        // reacts once per change.
        if (MultiplayerSystem.Lobby.isAllUserSelected != isAllSelected && !m_ShowProccedButtonQueue.Contains(isAllSelected))
        {
            m_ShowProccedButtonQueue.Enqueue(isAllSelected);
        }

        MultiplayerSystem.Lobby.isAllUserSelected = isAllSelected;
        // Brother textures and ability info are refreshed after the slots have their final
        // contents.
        UpdateBrotherMonster();
        UpdateBrotherAbilityInfo();
    }

    /// <summary>
    /// Undoes a member's leaving. It clears every slot the quitter owned, zeroes their row's
    /// UserID, and shifts the remaining picks for the layout of the new count. Then it recomputes
    /// the all-selected state and refreshes the brother data, as the join path does.
    /// </summary>
    private void UpdatePlayerMonster_forQuit(int _quitUserID)
    {
        int playerNum = MultiplayerSystem.Lobby.GetLobbyUserNum();
        int lastQuitUserPlayerNum = MultiplayerSystem.Lobby.GetLastQuitPlayerNum();

        Debug.Log("quit user id is " + _quitUserID);

        Debug.Log("quit user player num is =====================================> " + lastQuitUserPlayerNum);

        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; ++ i)
        {
            if (m_PartyParent.PlayerMonsters[i].GetOwnerUserID() == _quitUserID)
            {
                m_PartyParent.PlayerMonsters[i].unSetMonster();
            }
        }

		for(int i = 0 ; i < rowParents.Length ; i++)
		{
     		if(rowParents[i] != null && rowParents[i].UserID == _quitUserID)
			{
				Debug.Log("index ========================> " + i);
				rowParents[i].UserID = 0;
			}
		}

        // Player number 2 left and 3 remain: a pick in slot 1 moves into slot 2.
        if(lastQuitUserPlayerNum == 2 && playerNum == 3)
        {
            if(m_PartyParent.PlayerMonsters[1].isSetPlayerMonster())
            {
				//move index == 1 to index == 2
				MovePlayerMonsterData((int)PartyParent.ElementIndex.ONE , (int)PartyParent.ElementIndex.TWO);
            }
        }
        // Player number 3 left and 3 remain: slot 2 goes to 3 before slot 1 goes to 2, because
        // moving 1 first would overwrite slot 2 before it is copied.
        if (lastQuitUserPlayerNum == 3 && playerNum == 3)
        {
            //move index == 2 to index == 3
			MovePlayerMonsterData((int)PartyParent.ElementIndex.TWO , (int)PartyParent.ElementIndex.THREE);
            //move index == 1 to index == 2
			MovePlayerMonsterData((int)PartyParent.ElementIndex.ONE , (int)PartyParent.ElementIndex.TWO);
        }

        bool isAllSelected = true;
        for (int i = 0; i < PlayerPartyMonster.PlayerMonsters.Length; ++i)
        {
            isAllSelected &= PlayerPartyMonster.PlayerMonsters[i].isSetPlayerMonster();
        }

        if (MultiplayerSystem.Lobby.isAllUserSelected != isAllSelected && !m_ShowProccedButtonQueue.Contains(isAllSelected))
        {
            m_ShowProccedButtonQueue.Enqueue(isAllSelected);
        }
        MultiplayerSystem.Lobby.isAllUserSelected = isAllSelected;
        UpdateBrotherMonster();
        UpdateBrotherAbilityInfo();
    }

	/// <summary>
	/// Resets every slot to its default texture and hides its level display; Initialize runs it
	/// before any picks arrive.
	/// </summary>
	private void SetDefaultIcon()
	{
		for (int i = 0 ; i < m_PartyParent.PlayerMonsters.Length ; ++ i)
		{
			m_PartyParent.PlayerMonsters[i].SetDefaultTexture();
			m_PartyParent.PlayerMonsters[i].SetLvActive(false);
		}
	}

    /// <summary>
    /// Position of the host in m_listLobbyInfo, or -1 when the host is not in the list. The
    /// artifact code reads it to find the host's deck.
    /// </summary>
    private int hostIdx = -1;

    /// <summary>
    /// Rescans the seat list for the host id; null seats are skipped and the last match wins.
    /// </summary>
    void CheckHostIndex()
    {
        hostIdx = -1;
        if(m_listLobbyInfo != null)
        {
            for (int i = 0; i < m_listLobbyInfo.Count; ++i)
            {
                if (m_listLobbyInfo[i] != null && m_listLobbyInfo[i].UserID == MultiplayerSystem.Lobby.GetHostID())
                {
                    hostIdx = i;
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the artifact slot is shown. A host needs the artifact deck feature enabled.
    /// A guest needs a known host seat whose deck has entries, and a single entry that is null or
    /// has id 0 counts as no deck. Decks with two or more entries pass without further checks.
    /// </summary>
    bool IsDisplayArtifactSlot()
	{
        // ホスト時、編成に設定してないと非表示
        if( m_isHost == true && Singleton<ArtifactManager>.Instance.IsEnableDeck() == false ) {
            return false;
        }
        // ゲスト時、編成に入ってないと非表示
        if( m_isHost == false ) {
            if( hostIdx < 0 ) {
                return false;
            }
            List<BattleArtifactData> datas = m_listLobbyInfo[hostIdx].artifactDeckData;
            if( datas.Count == 0 ) {
                return false;
            }
            if( datas.Count == 1 ) {
                if( datas[0] == null || datas[0].ArtifactId == 0 ) {
                    return false;
                }
            }
        }

		return true;
	}


	/// <summary>
	/// Builds the artifact slot widget once. The host index is refreshed even when the widget
	/// already exists. The host passes the artifact deck of its chosen party; a guest passes the
	/// host's battle artifact data flagged as battle data. The widget is parented under
	/// ArtifactSlotPosObject.
	/// </summary>
	void SetArtifactSlot()
	{
        CheckHostIndex();

		// すでに生成済みならなにもしない
		if(artifactSlot != null)
		{
			return;
		}

        // 表示しない時
        if (IsDisplayArtifactSlot() == false)
        {
			ArtifactSlotPosObject.SetActive(false);
			return;
        }

        Dictionary<string, object> args = new Dictionary<string, object>();
        if (m_isHost) {
            // ホストの場合は自分のデータを見る
            args.Add("afDatas", Singleton<ArtifactManager>.Instance.GetUserArtifactDeck(m_mySelectedParty).RefUserArtifactDatas);
        } else {
            if(hostIdx < 0) {
                return;
            }
            // ゲストだったらホストのデータを見る
            args.Add("btAfDatas", m_listLobbyInfo[hostIdx].artifactDeckData.ToArray());
            args.Add("isBattle", true);
        }

        // アーティファクト編成ウィジェットを出す
        args.Add("iconType", WidgetArtifactIcon.TYPE.MULTI_LOBBY);
		artifactSlot = (WidgetArtifactSlot)UIManager.LoadCommonWidget ("WidgetArtifactSlot", args);
		NGUITools.AddChildWithoutInstantiate(ArtifactSlotPosObject, artifactSlot.gameObject);
	}

    /// <summary>
    /// Lobby disband callback. After launch it only clears the reserved error report. Otherwise it
    /// locks back and start and closes the tutorial and spinner overlays. It picks a stage hint
    /// popup for a guest whose host broke up a qualifying stage, else a titled message, and hides
    /// every open popup and the ticket modal.
    /// </summary>
    public void OnDisband(string titleMsg, string msg)
    {
		CbLg("OnDisband called");
		if (m_startGame == true)
		{
            UIUtil.clearReservedReport();
            return;
        }
		// With m_backBtnClick false, DoQuitLobby sends nothing while the disband modal is open.
		m_backBtnClick = false;
		m_startButtonClicked = false;

        if (MultiplayerSystem.isFinishedTutorial == false)
        {
            UIManager.CloseOverlay("TutorialOverlay");
        }

		UIManager.CloseOverlay("SpinnerBottomLeft");
        
		Dictionary<string, object> dict = new Dictionary<string, object>();
		string windowKey = string.Empty;
		if (!m_isHost && checkCanPopupHint(m_dungeonId) && MultiplayerSystem.Lobby.IsBreakUpByHost == true)
		{
			// The break-up flag is consumed here so the hint shows for this disband only.
			MultiplayerSystem.Lobby.IsBreakUpByHost = false;
			dict.Add("stageId", m_dungeonId);
			dict.Add("tipsKey", "MULTI_EVENT_BREAKUP_ROOM_HINT");
			windowKey="PopupHintOrdeal";
			
		}
		else
		{
			dict.Add("Title", titleMsg);
			dict.Add("Message", msg);
			windowKey = "ModalMessage";
		}

		if (MultiplayerSystem.Instance.NewLobby)
		{
			OFF_waitingDialog (false);
		}
		ClosePopUps();
		MultiplayerSystem.Lobby.CloseLobbyPopUps();
		if(m_BorgCoinConfirm != null)
		{
			m_BorgCoinConfirm.Hide();
			m_BorgCoinConfirm = null;
		}

		// The error report is raised before the modal opens, so it goes out even if the player
		// never dismisses the modal.
		UIUtil.doReservedReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "OnDisband");

		// On close the window returns DidQuit and goes back through base.OnBack, which skips this
		// class's host confirmation.
		UIManager.ShowModal(windowKey, dict, (dict_result) =>
		{
			AddToReturnData("DidQuit", true);
            Debug.Log("RequestStartGame state ========================== > " + MultiplayerSystem.Instance.RequestStartGameCalled);
			base.OnBack();
		}, false);
    }

	/// <summary>
	/// Hides each listed popup that is open at once. The news popup is first told to skip showing a
	/// modal from its return callback.
	/// </summary>
	private void ClosePopUps()
	{
		List<string> popUpNames = new List<string>(){"PopupItemListDetail", "PopupNewsInfo", "PopupQuestDropItemList", "ModalMonsterInformation","WidgetEquipArtifact"};

		string modalNewsInfo = "PopupNewsInfo";

		for(int i = 0 ; i < popUpNames.Count ; ++i)
		{
			UIBase windowLike = UIManager.GetWindowLike(popUpNames[i]);
			if(windowLike != null)
			{
				if(popUpNames[i] == modalNewsInfo)
				{
					ModalNewsInfo modalWindowNews = (ModalNewsInfo)windowLike;
					modalWindowNews.ignoreShowModalAtReturnCallback();
				}
				windowLike.HideImmediately();
			}
		}
	}

	/// <summary>
	/// True only for a guest on a stage whose Type equals 2 and that has a lecture monster. A
	/// missing stage record logs an error and gives false.
	/// </summary>
	private bool checkCanPopupHint(int _stageID)
	{
		WorldStageMasterData wmd = masterDataManager.Instance.getWorldStageMasterData(_stageID);
		
		if (wmd == null)
		{
			Debug.LogError ("stage data is null. the stage id = " + _stageID);
			return false;
		}

		if(m_isHost)
		{
			// ホスト
			return false;
		}

        if (wmd.Type != 2)
		{
			return false;
		}

		// 受講魔物がいなかったらヒントポップアップは出さない
		if(masterDataManager.Instance.hasLectureMonster(_stageID))
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// Lobby quit callback; response is the leaving user's id as a decimal string. The slots are
	/// repacked only when the member count changed. The selection is recoloured and all picks are
	/// republished, and Refresh(false) rebuilds the UI without sending the user's own picks.
	/// </summary>
	public void OnQuit(string response)
    {
        m_lastSelectionCache.Clear();
        CbLg("OnQuit called");
        if (m_startGame == true)
        {
            return;
        }

        if (m_PlayButton == null)
        {
            return;
        }

        if (MultiplayerSystem.Instance.NewLobby)
		{
			if(m_beforeLobbyNum != MultiplayerSystem.Lobby.GetLobbyUserNum())
			{
				UpdatePlayerMonster_forQuit(int.Parse(response));
			}
			ChangeSelectColor();
			CreateAllMonsterSelection();
        }

		// Compared before Refresh, whose UpdatePiece call stores the new count in
		// m_beforeLobbyNum.
		int lobbyNum = MultiplayerSystem.Lobby.GetLobbyUserNum ();
		if (m_beforeLobbyNum != lobbyNum)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MEMBER_OUT, false, false, 3);
		}

        Refresh(false);
    }

    /// <summary>
    /// Lobby selection callback. The string "ad" marks every pick as final; in that case, entries
    /// with a negative user id clear the slot at their position, unless the position is -1. Each
    /// entry goes to the holder whose UserID equals the entry's first user id. Then the
    /// all-selected state is recomputed and everything is recoloured and republished.
    /// </summary>
    public void OnSelectionCallback(string response)
    {
        CbLg("OnSelectionCallback called");
        if (m_startGame == true)
        {
            return;
        }

        List<SelectMonster> msgList;

		msgList = MultiplayerSystem.Lobby.GetSelectMonsterList();

        bool isAllSelected = false;
		if(response.Equals("ad"))
		{
			isAllSelected = true;
		}

        for (int i = 0; i < msgList.Count; i++)
        {
            if (msgList[i].UserID.Count > 0)
            {
				if(isAllSelected)
				{
                    for (int j = 0; j < msgList[i].UserID.Count; ++j)
					{
						if(msgList[i].UserID[j] < 0)
						{
							if(msgList[i].position[j] > -1)
							{
								m_PartyParent.PlayerMonsters[msgList[i].position[j]].unSetMonster();
							}
						}
					}
				}

                // Only the first matching holder gets the entry, because of the break below.
                for (int userCount = 0; userCount < m_playerList.Count; userCount ++)
				{
					if(m_playerList[userCount].UserID == msgList[i].UserID[0])
					{
						m_playerList[userCount].UpdateMonsterSelection (msgList[i] , m_playerList.Count , m_playerList[userCount].UserID , isAllSelected);
						break;
					}
				}
			}

        }

        // Same all-four-slots test as in the join and quit paths, so all three keep the queue and
        // the lobby flag consistent.
        bool isAllSelectd = true;
        for (int i = 0; i < PlayerPartyMonster.PlayerMonsters.Length; ++i)
        {
            isAllSelectd &= PlayerPartyMonster.PlayerMonsters[i].isSetPlayerMonster();
        }

        if (MultiplayerSystem.Lobby.isAllUserSelected != isAllSelectd && !m_ShowProccedButtonQueue.Contains(isAllSelectd))
        {
            m_ShowProccedButtonQueue.Enqueue(isAllSelectd);
        }

        MultiplayerSystem.Lobby.isAllUserSelected = isAllSelectd;

		ChangeSelectColor();

		CreateAllMonsterSelection();
    }

	/// <summary>
	/// Lobby start callback; it launches the battle unless it has already been launched.
	/// </summary>
	public void OnStart(string response)
	{
		CbLg("OnStart callback called");
		if (m_startGame == true)
		{
			return;
		}

		LaunchGame();
	}



	/// <summary>
	/// Called every frame from Update. It queues a change in the all-selected state, stores the
	/// state in the lobby and refreshes row 0's attention marker, then lets UpdateForBrother
	/// process the queue. The play button shows only for a host when everything is selected and
	/// kick mode is off; a private room's footer shows while the selection is incomplete.
	/// </summary>
	public void ShowProceedButton(bool show)
    {
        if (MultiplayerSystem.Lobby.isAllUserSelected != show && !m_ShowProccedButtonQueue.Contains(show))
        {
            m_ShowProccedButtonQueue.Enqueue(show);
        }
        MultiplayerSystem.Lobby.isAllUserSelected = show;

        if (rowParents != null && rowParents[0] != null)
        {
            rowParents[0].UpdateAttention(!m_KickButtonFlag);
        }

        UpdateForBrother();

        // If the serialized reference is lost, the button is looked up by its scene name
        // "PlayBtn".
        if (m_PlayButton == null)
            m_PlayButton = GameObject.Find("PlayBtn");

        if (m_PlayButton != null)
        {
			if(m_isHost)
			{
				m_PlayButton.SetActive (show && m_KickButtonFlag);
                if (MultiplayerSystem.Lobby.IsPrivateRoom)
                    SetButtonFooter(!show);
			}
        }
    }

    /// <summary>
    /// Sets up the window from its arguments. Board state comes first, then picks and slot UI when
    /// NewLobby is set, then the member holders and lobby callbacks, then the labels, buttons,
    /// tutorial and share flow. It ends by applying the lobby's current picks. The order matters:
    /// ShowProceedButton needs the queue from initForBrother, and SetArtifactSlot needs the seat
    /// list loaded.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
		Debug.Log ("called MultiplayerTeam initialize!!!");
		base.Initialize(data, cb);
		// Marks another UI as active for the gesture manager; Hide sets it back to false.
		GestureManager.Instance.IsOtherUI = true;
		m_startButtonClicked = false;

        initForBrother();

        MultiplayerSystem.Instance.ResetReportUserInfo();
        MultiplayerSystem.Instance.ResetBrotherInfo();

		if(m_UIPanel != null)
		{
			SetPanelDepthByParent(m_UIPanel , 1);
		}

		object val;
		// The party index arrives as any object and is parsed from its ToString text.
		if(data != null && data.TryGetValue ("selected_party", out val))
		{
			m_mySelectedParty = int.Parse(val.ToString());
		}

        // The mere presence of "is_host" makes this window the host, whatever its value.
        if (data.TryGetValue("is_host", out val))
        {
			m_party = Singleton<MonsterManager>.Instance.monsterPartyList[m_mySelectedParty];
            m_isHost = true;
        }

        if (data.TryGetValue("dungeon_id", out val))
        {
            m_dungeonId = int.Parse(val.ToString());
            int attr = DataAgent.Instance.GetAttr(m_dungeonId);
            MonsterManager.SetAttributeSprite(attr, QuestAttribute, 0);
        }
        else
        {
            Debug.LogError("NO DUNGEON ID");
        }

        foreach (GameObject label in m_multiTypeLabel)
		{
			label.SetActive(false);
		}

        SetButtonFooter(true);

        // Starts with the play button hidden; this can queue false if the lobby still thought
        // everyone had picked.
        ShowProceedButton(false);

        m_myId = masterDataManager.Instance.userDataInfo.UserId;
        m_listLobbyInfo = MultiplayerSystem.Lobby.GetSortedUserList();
		for(int i = 0 ; i < PlayerElements.Length ; i ++)
		{
			if (PlayerElements[i] != null)
			{
				// FindChild returns null for a missing child, and .gameObject on it then throws,
				// so each plate needs both children.
				PlayerArenaClasses[i] = (PlayerElements[i].transform.FindChild("AreanaRank")).gameObject;
				PlayerArenaClasses[i].SetActive(false);
                PlayerBrotherIcons[i] = (PlayerElements[i].transform.FindChild("BrotherIcon")).gameObject;
                PlayerBrotherIcons[i].SetActive(false);
			}
		}

        //NewLobby
        if (MultiplayerSystem.Instance.NewLobby)
        {
            if (MultiplayerSystem.Instance.userType == UserType.HOST)
            {
                m_PlayButton.SetActive(false);
                m_NoPlayButton.SetActive(true);
                m_RewardButton.SetActive(true);
            }
            else
            {
                m_PlayButton.SetActive(false);
                m_NoPlayButton.SetActive(false);
                m_RewardButton.SetActive(true);
            }

            if (MultiplayerSystem.Lobby.IsPrivateRoom)
            {
                Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>this room is private !!!<<<<<<<<<<<<<<<<<<<<<<<<<");
                if (MultiplayerSystem.Instance.userType == UserType.HOST && m_PassCode != null)
                {
                    passCode = m_PassCode.GetComponent<UILabel>();
                    if(passCode != null && !String.IsNullOrEmpty(MultiplayerSystem.Lobby.GetPassCode()))
					{
                    	passCode.text = MultiplayerSystem.Lobby.GetPassCode();
					}
                }
            }

            // The lobby calls ChangeSelectColor when colours change and SendMonsterSelectionData
            // when it wants this user's picks.
            MultiplayerSystem.Lobby.registerChangeColorCallBack(ChangeSelectColor);

            MultiplayerSystem.Lobby.RegisterSelection(this.SendMonsterSelectionData);

            if (PlayerMonster != null)
            {
                m_PartyParent = PlayerMonster.GetComponent<PartyParentPlayerMonsters >();
                foreach (var item in m_PartyParent.PlayerMonsters)
                {
                    // Every slot shares the lobby's power-up dictionary.
                    item.PowerUpDic = MultiplayerSystem.Lobby.PowerUpDic;
                }
            }

			for (int i = 0; i < m_RowParents.Length; i ++)
			{
				if (m_RowParents[i] != null)
				{
					rowParents[i] = m_RowParents[i].GetComponent<PartyParent>();
				}
			}

			SetDefaultIcon();

            SetArtifactSlot();

			ChangeSelectColor();

			if(m_BonusIcon[0] != null)
			{
				m_PieceAcquisition = (m_BonusIcon[0].transform.FindChild ("T_Num")).gameObject.GetComponent<UILabel> ();
			}

            if (rowParents != null && rowParents[0] != null)
            {
                rowParents[0].UpdateAttention(!m_KickButtonFlag);
            }

			if(m_KickButtonObj != null)
			{
				m_KickButtonObj.SetActive(false);
				m_CanKick = false;


				// The kick toggle appears only with UseMultiKick on, for a host in a public room
				// of ADVANCE mood. Its label shows how many kicks remain through a format string
				// with one placeholder, or the limit text when none remain; m_CanKick follows the
				// same test.
				if (MultiplayerSystem.UseMultiKick)
				{
					if(MultiplayerSystem.Instance.userType == UserType.HOST)
					{
						if(MultiplayerSystem.Lobby.GetRoomMood() == MultiplayerLobbySystem.ROOM_MOOD.ADVANCE)
						{
							if(MultiplayerSystem.Lobby.IsPublicRoom)
							{
								Debug.Log("ガチでホストで公開でキックを使う");
								m_KickButtonObj.SetActive(true);
									
								string kickAttentionText = UIManager.LocalizeKey("GACHA_SHOUKAN_YOUCAN", "あと{0}回");
								int restCount = MultiplayerSystem.Lobby.GetResetKickCount();
								if(restCount > 0)
								{
									kickAttentionText = UIUtil.Format(kickAttentionText , restCount);
									m_CanKick = true;
								}
								else
								{
									kickAttentionText = UIManager.LocalizeKey("MULTI_KICK_OVER_LIMIT", "回数上限です");
									m_CanKick = false;
								}

								m_KickButtonObj.transform.FindChild("L_txt_20").gameObject.GetComponent<UILabel>().text = kickAttentionText;
									
								if(m_KickButtonLabel != null)
								{
									m_KickButtonLabel.text = UIManager.LocalizeKey("MULTI_KICK_ATTENTION");
								}
							}
							else
							{
								m_KickButtonObj.SetActive(false);
							}
						}
						else
						{
							m_KickButtonObj.SetActive(false);
						}
					}
					else
					{
						m_KickButtonObj.SetActive(false);
					}
				}
				else
				{
					m_KickButtonObj.SetActive(false);
				}
			}

            UpdateWaitingDialog();

            UpdatePiece();
            UpdateKickButton();
            SetPlayerArenaClass();
            SetPlayerBrother();

            m_clickedFlag = false;
        }

        // The host starts with a holder built from its own party as holder 1. Then OnJoinCallback
        // runs for every occupied seat, and its Refresh rebuilds m_playerList from the seat list
        // each time.
        if (m_isHost)
        {
			PlayerHolder player = new PlayerHolder(m_party, true, 1, gameObject);
            m_playerList.Add(player);
			
            for (int i = 0; i < m_listLobbyInfo.Count; i++)
            {
                if (m_listLobbyInfo[i] != null)
                {
                    OnJoinCallback(m_listLobbyInfo[i].UserID.ToString());
                }
            }
        }
        else
        {
            // A guest builds holders straight from the seat list; the host id decides each
            // holder's host flag, and the seat index plus one is its number.
            for (int i = 0; i < m_listLobbyInfo.Count; i++)
            {
                if (m_listLobbyInfo[i] != null)
                {
    	            bool isHost = false;
	            
    	            if(m_listLobbyInfo[i].UserID == MultiplayerSystem.Lobby.GetHostID())
                    {
                        isHost = true;
	                }

					PlayerHolder player = new PlayerHolder(m_listLobbyInfo[i], isHost, i + 1, gameObject);
	                m_playerList.Add(player);
                }
            }
        }


        SetVisibleRows(m_playerList);
        RegisterCallbacks();

        SetTitle(m_dungeonId);

        // Plate and row labels are drawn only after the holders and callbacks exist.
        UpdatePlayerIcon();

       
		// Both share buttons are hidden first; the share button then returns only for the host of
		// a LINE or private room, and the lock icon is hidden when it does.
		if(m_LineButtonObject != null)
		{
			m_LineButtonObject.SetActive(false);
		}

		if(m_LineOnlyObject != null)
		{
			m_LineOnlyObject.SetActive(false);
		}

		if(m_LineButtonObject != null)
		{
			if(MultiplayerSystem.Lobby.IsLINERoom || MultiplayerSystem.Lobby.IsPrivateRoom)
			{
				if(MultiplayerSystem.Instance.userType == UserType.HOST)
				{
					m_LineButtonObject.SetActive(true);

                    if (m_LockIconObject != null)
                        m_LockIconObject.SetActive(false);
				}
				else
				{
					m_LineButtonObject.SetActive(false);
				}
			}
			else
			{
				m_LineButtonObject.SetActive(false);
			}
		}

        // 公開不可能な条件を持っていたら制限をかける
        if( MultiplayerSystem.Lobby.IsBrotherOnlyStage() && m_PublicButtons != null )
        {
            // Brother-only stages cannot be made public, so each public button is disabled and
            // dimmed to 0.6.
            foreach( GameObject obj in m_PublicButtons ) {
                UIUtil.SetDisableButtonWithLabel( obj, true, true, 0.6f, false );
            }
        }

        // ギルド集会ボタン
        if (m_brotherCallButtonObject != null)
        {            
            // Calling guild members needs the guild call feature on and the user in a guild.
            // Otherwise the button stays visible but disabled, with its glow off, its background
            // dimmed to grey at partial alpha and a not-usable label.
            bool isEnable = masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL) && Singleton<GuildManager>.Instance.IsInGuild();
            if (isEnable)
            {   // 使用可能
                UIUtil.SetDisableButton(m_brotherCallButtonObject, false);
                m_brotherCallButtonObject.SetActive(true);
            }
            else
            {
                UIUtil.SetDisableButton(m_brotherCallButtonObject, true);
                // エフェクトがあるのでうまく隠す
                Transform objEffect = m_brotherCallButtonObject.transform.Find("Glow");
                if( objEffect != null ) {
                    objEffect.gameObject.SetActive( false );
                }
                objEffect = m_brotherCallButtonObject.transform.Find("btnBG");
                if (objEffect != null)
                {
                    objEffect.GetComponent<UISprite>().color = new Color(173f / 255f, 173f / 255f, 173f / 255f, 159f/255f);
                }
                // 使用不可のテキスト
                objEffect = m_brotherCallButtonObject.transform.Find("label");
                if (objEffect != null)
                {
                    objEffect.GetComponent<UILabel>().text = UIManager.LocalizeKey("MULTI_PLAYER_JOIN_BROTHER_SEARCH_NOT_USE");
                }
            }
            
        }

        // Clears the guild manager's per-room multi call state when the room opens.
        Singleton<GuildManager>.Instance.ResetPushMultiCallByRoom();

        // The first multiplayer tutorial begins with the nickname step when the user still has the
        // default name "player" and has not done that step; otherwise it goes straight to the join
        // step. Both are started by name through waitFrame so that StopCoroutine("waitFrame") can
        // cancel them.
        if (MultiplayerSystem.isFinishedTutorial == false)
		{
			try
			{
				string name = masterDataManager.Instance.userDataInfo.Name;
				if(name == "player" && !MultiplayerSystem.Instance.isDoneNickNameTutorial)
				{
					System.Action action = PopUpNickNameTutorial;
					StartCoroutine ("waitFrame" , (object)action);
				}
				else
				{
					System.Action action = GuestJoinTutorial;
					StartCoroutine ("waitFrame", (object)action);
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
			}
		}
		else
		{
		    // Outside the tutorial, a host of a LINE room consumes a one-shot skip flag, or else
		    // starts the share coroutine; it is boot-only unless the share type is PATTERN_B.
		    if (MultiplayerSystem.Lobby.IsLINERoom && MultiplayerSystem.Instance.userType == UserType.HOST)
		    {
                if (Singleton<FirstExecManager>.Instance.NeedSkipBootLine)
                {
                    Singleton<FirstExecManager>.Instance.NeedSkipBootLine = false;
                }
                else
                {
                    bool isBootOnly = masterDataManager.Instance.snsShareType != masterDataManager.SNS_SHARE_TYPE.PATTERN_B;
                    StartCoroutine(LineAction(isBootOnly));
                }
		    }
		}

        // Tells the lobby that creating or joining succeeded, by role.
        if (MultiplayerSystem.Instance.userType == UserType.HOST)
        {
            MultiplayerSystem.Lobby.isCreateLobbySuccess = true;
        }
        else if (MultiplayerSystem.Instance.userType == UserType.GUEST)
        {
            MultiplayerSystem.Lobby.isJoinLobbySuccess = true;
        }

        if (MultiplayerSystem.Lobby.IsPublicRoom)
        {
            m_multiTypeLabel[(int)Multi_Type.PUBLIC].SetActive(true);
        }
        else if (MultiplayerSystem.Lobby.IsGuildRoom)
        {
            m_multiTypeLabel[(int)Multi_Type.GUILD].SetActive(true);
        }
        else if (MultiplayerSystem.Lobby.IsPrivateRoom)
        {
            m_multiTypeLabel[(int)Multi_Type.PRIVATE].SetActive(true);
        }

        UIUtil.SetText(m_RoomMessageLabel, MultiplayerSystem.Lobby.RoomMessage);

        // An empty response is not "ad", so no slot is cleared; this only routes the lobby's
        // current picks into the new holders and republishes them.
        OnSelectionCallback(string.Empty);
    }

	/// <summary>
	/// Rewrites the kick counter text from the remaining count; it does not change m_CanKick.
	/// </summary>
	void UpdateLobbyKickCount()
	{
		string kickAttentionText = UIManager.LocalizeKey("GACHA_SHOUKAN_YOUCAN", "あと{0}回");
		int restCount = MultiplayerSystem.Lobby.GetResetKickCount();
		if(restCount > 0)
		{
			kickAttentionText = UIUtil.Format(kickAttentionText , restCount);
		}
		else
		{
			kickAttentionText = UIManager.LocalizeKey("MULTI_KICK_OVER_LIMIT", "回数上限です");
		}
		
		m_KickButtonObj.transform.FindChild("L_txt_20").gameObject.GetComponent<UILabel>().text = kickAttentionText;
	}

	/// <summary>
	/// Runs the action once the current frame has finished rendering; null is ignored.
	/// </summary>
	IEnumerator waitFrame(System.Action func)
	{
		yield return new WaitForEndOfFrame();
        if (func != null)
        {
            func();
        }
	}

    /// <summary>
    /// Re-applies the local user's own picks. Any monster marked as picked that no slot owned by
    /// the user holds is passed through UserSelect twice, so its pick is run again. Then
    /// CheckOtherUserSelected runs and the countdown restarts at the interval.
    /// </summary>
    void UpdateMySelectMonster()
    {
        // Starts empty, so with no holder for the user nothing is re-applied.
        Dictionary<int, MultiTeamItem> selectedMonster = new Dictionary<int, MultiTeamItem>();
		foreach (var row in m_playerList)
		{
			if (row.UserID == m_myId)
			{
				selectedMonster = row.selectedMonster;
			}
		}
		
		if (selectedMonster != null && selectedMonster.Count > 0)
		{
			foreach (var key in selectedMonster.Keys)
			{
				if ((selectedMonster[key].IsSelected == true) && !isSetPlayerMonster(selectedMonster[key].MonsterId, m_myId))
				{
					selectedMonster[key].UserSelect();
					selectedMonster[key].UserSelect();
				}
			}
		}

        CheckOtherUserSelected();

        m_WaitTime = m_UpdateSelectInterval;
    }

    /// <summary>
    /// Clears any slot in a member's own area that another user holds. The host's area is slots 0
    /// and 1 below four members and slot 0 at four. A guest's area is slots 2 and 3 at two members,
    /// slot playerNum+1 at three (player 1 gets slot 2, player 2 slot 3) and slot playerNum at
    /// four. Members the lobby gives no number are skipped.
    /// </summary>
    void CheckOtherUserSelected()
    {
        int lobbyNum = MultiplayerSystem.Lobby.GetLobbyUserNum();
		
		for (int i = 0; i < m_playerList.Count; ++ i)
		{
			int userId = m_playerList[i].UserID;
			int playerNum = MultiplayerSystem.Lobby.GetPlayerNum(userId);
			if(playerNum < 0)
			{
				continue;
			}
			bool isHost = (MultiplayerSystem.Lobby.GetHostID() == userId) ? true : false;
			if(isHost)
			{
				if(lobbyNum < 4)
				{
					if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].isSetPlayerMonster() &&
                        m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].unSetMonster();
					}

					if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ONE].isSetPlayerMonster() && 
                        m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ONE].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ONE].unSetMonster();
					}
				}
				else if(lobbyNum == 4)
				{
					if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].isSetPlayerMonster() &&
						m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].unSetMonster();
					}
				}
			}
			else
			{
				if(lobbyNum == 2)
				{
					if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.TWO].isSetPlayerMonster() && 
                        m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.TWO].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.TWO].unSetMonster();
					}

					if (m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.THREE].isSetPlayerMonster() && 
                        m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.THREE].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.THREE].unSetMonster();
					}
				}
				else if(lobbyNum == 3)
				{
					if (m_PartyParent.PlayerMonsters[playerNum + 1].isSetPlayerMonster() && 
                        m_PartyParent.PlayerMonsters[playerNum + 1].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[playerNum + 1].unSetMonster();
					}
				}
				else if(lobbyNum == 4)
				{
					if (m_PartyParent.PlayerMonsters[playerNum].isSetPlayerMonster() && 
                        m_PartyParent.PlayerMonsters[playerNum].GetOwnerUserID() != userId)
					{
						m_PartyParent.PlayerMonsters[playerNum].unSetMonster();
					}
				}
			}
		}
    }

	/// <summary>
	/// True when some slot owned by _ownerID holds _monsterID; null slots are skipped.
	/// </summary>
	bool isSetPlayerMonster(int _monsterID , int _ownerID)
	{
        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i ++)
        {
            if (m_PartyParent.PlayerMonsters[i] != null && m_PartyParent.PlayerMonsters[i].GetOwnerUserID() == _ownerID)
            {
                if(m_PartyParent.PlayerMonsters[i].GetContainMonsterID() == _monsterID)
                {
                    return true;
                }
            }
        }
        return false;
	}

	/// <summary>
	/// Per-frame work: it hides the join badge when only one holder is left, re-applies the user's
	/// picks on the countdown, and recomputes whether all slots are filled. Fewer than two holders
	/// always counts as not selected, whatever the slots hold.
	/// </summary>
	void Update()
	{
		if(m_BonusIcon[0] != null)
		{
			if(m_BonusIcon[0].activeSelf)
			{
				if(m_playerList != null && m_playerList.Count == 1)
				{
					m_BonusIcon[0].SetActive(false);
				}
			}
		}

        m_WaitTime -= Time.deltaTime;
        if (m_WaitTime < 0f)
        {
            UpdateMySelectMonster();
        }

        bool isAllSelected = true;
        if (m_playerList == null || m_playerList.Count <= 1)
        {
            isAllSelected = false;
        }
        else
        {
            for (int i = 0; i < PlayerPartyMonster.PlayerMonsters.Length; ++i)
            {
                isAllSelected &= PlayerPartyMonster.PlayerMonsters[i].isSetPlayerMonster();
            }
        }
        ShowProceedButton(isAllSelected);
    }

    /// <summary>
    /// Returns the row object with no bounds check; the index must be 0 to 3.
    /// </summary>
    public GameObject GetRootObject(int index)
    {
        return m_RowParents[index];
    }

	/// <summary>
	/// Shows the waiting overlay on each row whose seat is empty and hides it on occupied ones.
	/// Rows are indexed by seat, so the list must not be longer than rowParents.
	/// </summary>
	void UpdateWaitingDialog()
	{
		if(m_listLobbyInfo == null)
		{
			return;
		}

		for(int i = 0 ; i < m_listLobbyInfo.Count ; i ++)
		{
			if(rowParents[i] != null)
			{
				if(m_listLobbyInfo[i] != null)
				{
					rowParents[i].SetWaitActive(false, false);
				}
				else
				{
					rowParents[i].SetWaitActive(true, false);
				}
			}
		}
	}

    /// <summary>
    /// Shows kick buttons on occupied rows only when this window is the host; every other row gets
    /// them hidden.
    /// </summary>
    public void UpdateKickButton()
    {
		if(m_listLobbyInfo == null)
		{
			return;
		}
 
        for (int i = 0; i < m_listLobbyInfo.Count; i ++)
        {
            if (m_listLobbyInfo[i] != null && m_isHost)
            {
                if (rowParents[i] != null)
                {
                    rowParents[i].SetKickButtonActive(true);
                }
            }
            else
            {
                if (rowParents[i] != null)
                {
                    rowParents[i].SetKickButtonActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides every row's waiting overlay; the flag tells the rows another modal is about to be
    /// shown.
    /// </summary>
    public void OFF_waitingDialog(bool _isShowOtherModal = false)
	{
        for (int i = 0 ; i < rowParents.Length ; ++ i)
        {
            if (rowParents[i] != null)
            {
                rowParents[i].SetWaitActive(false, _isShowOtherModal);
            }
        }
	}

	public void ON_waitingDialog()
	{
		UpdateWaitingDialog ();
	}

    /// <summary>
    /// Rebuilds the holders from the lobby's current seat list, zeroing UserID on rows whose seat
    /// emptied. It refreshes row visibility and trims the user's own picks to what the member count
    /// allows, and sends them unless _CanSendSelectionData is false. With NewLobby, the overlays,
    /// labels, bonus, kick buttons and attention marker are refreshed.
    /// </summary>
    void Refresh(bool _CanSendSelectionData = true)
    {
		m_listLobbyInfo = MultiplayerSystem.Lobby.GetSortedUserList();

        m_playerList.Clear();
        for (int i = 0; i < m_listLobbyInfo.Count; i ++)
		{
			if(m_listLobbyInfo[i] != null)
			{
                bool isHost = false;
                if (m_listLobbyInfo[i].UserID == MultiplayerSystem.Lobby.GetHostID())
                {
                    isHost = true;
                }
                PlayerHolder player = new PlayerHolder(m_listLobbyInfo[i], isHost, i + 1, gameObject);
                m_playerList.Add(player);
			}
			else
			{
				if(rowParents[i] != null)
				{
					rowParents[i].UserID = 0;
				}
			}
		}
        SetVisibleRows(m_playerList);
        OverrideLocalPlayerSelections(m_playerList.Count);
        if (_CanSendSelectionData)
        {
            SendMonsterSelectionData(m_myId);
        }

		if (MultiplayerSystem.Instance.NewLobby)
		{
		    UpdateWaitingDialog();
			UpdatePlayerIcon();
			UpdatePiece();
			UpdateKickButton();

            if (rowParents != null && rowParents[0] != null)
            {
                rowParents[0].UpdateAttention(!m_KickButtonFlag);
            }
		}
    }

    /// <summary>
    /// Hands the seven handlers to the lobby; their order in the call is what ties each event to
    /// its handler.
    /// </summary>
    void RegisterCallbacks()
    {
        Debug.Log("register call backs !!");

        MultiplayerSystem.Lobby.RegisterCallbacks(OnJoinCallback, OnSelectionCallback, OnQuit, OnDisband, OnStart,OnPublic,KickedRoomFromHost);
    }

	/// <summary>
	/// Callback when the room turns public: the footer and share button go away. With UseMultiKick
	/// in ADVANCE mood the kick toggle appears with its remaining count, just as Initialize sets it
	/// up for public rooms. Each row updates its waiting label.
	/// </summary>
	void OnPublic(string code)
    {
        SetButtonFooter(false);

        if (m_LineButtonObject != null && m_LineButtonObject.activeSelf)
        {
            m_LineButtonObject.SetActive(false);
        }

        if (MultiplayerSystem.UseMultiKick)
		{
			if(m_KickButtonObj != null && MultiplayerSystem.Lobby.GetRoomMood() == MultiplayerLobbySystem.ROOM_MOOD.ADVANCE)
			{
				string kickAttentionText = UIManager.LocalizeKey("GACHA_SHOUKAN_YOUCAN", "あと{0}回");
				int restCount = MultiplayerSystem.Lobby.GetResetKickCount();
				if(restCount > 0)
				{
					kickAttentionText = UIUtil.Format(kickAttentionText , restCount);
					m_CanKick = true;
				}
				else
				{
					kickAttentionText = UIManager.LocalizeKey("MULTI_KICK_OVER_LIMIT", "回数上限です");
					m_CanKick = false;
				}
				
				m_KickButtonObj.transform.FindChild("L_txt_20").gameObject.GetComponent<UILabel>().text = kickAttentionText;
				m_KickButtonObj.SetActive(true);
				
				if(m_KickButtonLabel != null)
				{
					m_KickButtonLabel.text = UIManager.LocalizeKey("MULTI_KICK_ATTENTION");
				}
			}
		}

        if (rowParents != null)
        {
            for (int i = 0; i < rowParents.Length; ++i)
            {
                if (rowParents != null && rowParents[i] != null)
                {
                    rowParents[i].UpdateWaitingLabel();
                }
            }
        }
    }

	/// <summary>
	/// True in normal mode, false while rows show their kick controls. While false, the play
	/// button, arrows, taps and flicks stay blocked.
	/// </summary>
	bool m_KickButtonFlag = true;

	/// <summary>
	/// Toggles kick mode. It needs kicks left, the board idle on the guest view, and a host. Every
	/// row must exist and have finished its tween, or it returns without toggling. Entering kick
	/// mode sets the label to the close text and hides the arrows; leaving restores the kick text
	/// and lets the arrows return.
	/// </summary>
	public void OnKickButton()
    {
		if(m_CanKick == false)
		{
			return;
		}

		if (m_IsPlayingBoardAnim || m_nowShow == NOW_SHOW_ITEM.BROTHER_ABILITY)
		{
			return;
		}

		if (MultiplayerSystem.Instance.userType == UserType.HOST && rowParents != null)
		{
            bool isAllAnimFinished = true;
            for (int i = 0; i < rowParents.Length; ++i)
            {
                if (rowParents[i] != null)
                {
                    isAllAnimFinished &= rowParents[i].IsFinishedTweenAnimation;
                }
                else
                {
                    isAllAnimFinished = false;
                }
            }

            if (isAllAnimFinished)
            {
                for (int i = 0; i < rowParents.Length; i++)
                {
                    if (rowParents[i] != null)
                    {
                        rowParents[i].Start_KickButtonAnimation(m_KickButtonFlag);
                    }
                }
            }
            else
            {
                return;
            }

            if (m_KickButtonFlag)
            {
			    if(m_KickButtonLabel != null)
			    {
				    m_KickButtonLabel.text = UIManager.LocalizeKey("BATTLEMENU_BUTTON1");
			    }
                SetArrowActive(false);
            }
            else
            {
                if (m_KickButtonLabel != null)
                {
                    m_KickButtonLabel.text = UIManager.LocalizeKey("MULTI_KICK_ATTENTION");
                }
                SetArrowActive(true);
            }

            if (rowParents != null && rowParents[0] != null)
            {
                rowParents[0].UpdateAttention(!m_KickButtonFlag);
            }

            m_KickButtonFlag = !m_KickButtonFlag;
		}
		else
		{
			return;
		}
    }

    /// <summary>
    /// Dims the kick button to half alpha and locks its state colours semi-transparent, or restores
    /// white. It only changes appearance; OnKickButton's own checks are what block input during the
    /// board view.
    /// </summary>
    void GrayOutKickButton(bool _do)
    {
        if (m_KickButtonObj == null)
        {
            return;
        }

        if (_do)
        {
            m_KickButtonObj.GetComponent<UIWidget>().alpha = 0.5f;
            Color closed = new Color(1f, 1f, 1f, 0.5f);
            UIButton kickBtn = m_KickButtonObj.GetComponent<UIButton>();
            kickBtn.defaultColor = closed;
            kickBtn.hover = closed;
            kickBtn.pressed = closed;
        }
        else
        {
            m_KickButtonObj.GetComponent<UIWidget>().alpha = 1f;
            UIButton kickBtn = m_KickButtonObj.GetComponent<UIButton>();
            kickBtn.defaultColor = Color.white;
            kickBtn.hover = Color.white;
            kickBtn.pressed = Color.white;
        }
    }

    private void CbLg(string text)
    {
        Debug.Log(text);
    }

    /// <summary>
    /// Shows row i when some holder's index equals i and that holder's show flag is set. Rows with
    /// no matching holder are hidden.
    /// </summary>
    private void SetVisibleRows(List<PlayerHolder> playerList)
    {
        for (int i = 0; i < 4; ++i)
        {
			bool find = false;
            foreach (PlayerHolder ph in m_playerList)
            {
                if (ph.index == i)
                {
					find = true;
					if(!ph.show)
                    {
                        SetGameObjectActive(i, false);
                    }
                    else
                    {
                        SetGameObjectActive(i, true);
                    }
					break;
                }
            }
			if(!find)
			{
				SetGameObjectActive(i , false);
			}
        }
    }

    /// <summary>
    /// Trims the local user's holder to the number of picks allowed for playerCount members; the
    /// search stops at the first match.
    /// </summary>
    private void OverrideLocalPlayerSelections(int playerCount)
    {
        foreach (PlayerHolder ph in m_playerList)
        {
            if (ph.UserID == masterDataManager.Instance.userDataInfo.UserId)
			{
                ph.RemoveExcessSelections(playerCount);
                break;
			}
        }
    }

    private void SetGameObjectActive(int index, bool isActive)
    {
        if (m_RowParents[index] != null)
        {
            m_RowParents[index].SetActive(isActive);
        }
    }

    /// <summary>
    /// Builds the local user's pick message. Hosts below four members and guests in a two-member
    /// room send two entries; everyone else sends one. Entries start as the user's id with monster
    /// -1 and position -1. If nothing was filled, an extra entry with position 1 and monster -1 is
    /// appended.
    /// </summary>
    private SelectMonster CreateMonsterSelection(Dictionary<int, MultiTeamItem> dic)
	{
		SelectMonster sm;
		sm = new SelectMonster();
		sm.UserID = new List<int>();
		sm.position = new List<int>();
		sm.userMonsterId = new List<int>();

        Dictionary<int, int> tempDic = new Dictionary<int, int>(4);
		bool haveSelect = false;

		int playerNum = MultiplayerSystem.Lobby.GetLobbyUserNum();
		int sendSelectCount = 1;
		if(m_isHost)
		{
			if(playerNum < 4)
			{
				sendSelectCount = 2;
			}
		}
		else
		{
			if(playerNum == 2)
			{
				sendSelectCount = 2;
			}
		}

		// Example: a host in a 3-member room gets two entries, then fills them from slots 0 and 1
		// below.
		for(int i = 0 ; i < sendSelectCount ; i ++)
		{
			sm.UserID.Add(MultiplayerBridgeCode.GetUserIDFromGame());
			sm.userMonsterId.Add(-1);
			sm.position.Add(-1);
		}

		for (int j = 0; j < m_PartyParent.PlayerMonsters.Length; j ++)
		{
			if(m_isHost)
			{
				if(playerNum < 4 && j < 2)
				{
					sm.userMonsterId[j] = m_PartyParent.PlayerMonsters[j].GetContainMonsterID();
					sm.position[j] = j;
					haveSelect = true;
				}

                // With four members the host only owns slot 0; this assignment repeats for every j
                // with the same values.
                if(playerNum == 4)
                {
                    sm.userMonsterId[0] = m_PartyParent.PlayerMonsters[(int)PartyParent.ElementIndex.ZERO].GetContainMonsterID();
                    sm.position[0] = (int)PartyParent.ElementIndex.ZERO;
					haveSelect = true;
				}
			}
			else
			{
				// A guest in a two-member room owns slots 2 and 3, written to entries 0 and 1
				// (j-2).
				if(playerNum == 2 && j > 1)
				{
					sm.userMonsterId[j - 2] = m_PartyParent.PlayerMonsters[j].GetContainMonsterID();
					sm.position[j - 2] = j;
					haveSelect = true;
				}
				else if(j > 0 && m_PartyParent.PlayerMonsters[j].GetOwnerUserID() == MultiplayerBridgeCode.GetUserIDFromGame())
				{
					//自分はホストじゃないから、ユーザデータは一つだけしか持ってないから、
					//0だけ処理すればいい。
					sm.userMonsterId[0] = m_PartyParent.PlayerMonsters[j].GetContainMonsterID();
					sm.position[0] = j;
					haveSelect = true;
				}
			}
        }

		if(!haveSelect)
		{
			sm.UserID.Add(masterDataManager.Instance.userDataInfo.UserId);
			sm.position.Add(1);
			sm.userMonsterId.Add(-1);
		}

        // The cache is replaced by a fresh empty dictionary each time a message is built.
        m_lastSelectionCache.Clear();
        m_lastSelectionCache = tempDic;

        return sm;
    }

	/// <summary>
	/// Groups every filled slot by owner and sends the result to the lobby. Each owner gets one
	/// entry whose parallel lists hold that owner's monster ids and slot positions. Example: host
	/// in slots 0 and 1, guest in 2 and 3, giving two entries with two items each. Nothing is sent
	/// when no slot is filled.
	/// </summary>
	void CreateAllMonsterSelection(int _userID = -1)
	{
		Debug.Log ("create all monster selection!!");


		List<SelectMonster> allSelectMonsters = new List<SelectMonster> ();

		for(int i = 0 ; i < m_PartyParent.PlayerMonsters.Length ; ++ i)
		{
			if(m_PartyParent.PlayerMonsters[i].isSetPlayerMonster())
			{
				int userID = m_PartyParent.PlayerMonsters[i].GetOwnerUserID();
				int userMonsterID = m_PartyParent.PlayerMonsters[i].GetContainMonsterID();
				
				int position = i;
				bool have = false;
				for(int j = 0 ; j < allSelectMonsters.Count ; j ++)
				{
					if(allSelectMonsters[j].UserID.Count > 0)
					{
						if(allSelectMonsters[j].UserID.Contains(userID))
						{
							allSelectMonsters [j].UserID.Add(userID);
							allSelectMonsters [j].userMonsterId.Add(userMonsterID);
							allSelectMonsters [j].position.Add(position);
							have = true;
						}
					}
				}
				
				if(!have)
				{
					SelectMonster sm;
					sm = new SelectMonster();
					sm.UserID = new List<int>();
					sm.userMonsterId = new List<int>();
					sm.position = new List<int>();
					
					sm.UserID.Add(userID);
					sm.userMonsterId.Add(userMonsterID);
					sm.position.Add(position);
					
					allSelectMonsters.Add (sm);
				}
			}
		}
		
		if(allSelectMonsters != null && allSelectMonsters.Count > 0)
		{
			MultiplayerSystem.Lobby.updateAllSelectMonsters(allSelectMonsters);
		}
	}

    /// <summary>
    /// Handles a pick made on screen. During the tutorial, the first pick closes the overlay and
    /// may start the share flow for a LINE room host. The member count is taken as the number of
    /// occupied seats. Only the local user's picks are checked; a valid one updates that holder's
    /// waiting label and returns true.
    /// </summary>
    public bool SetUserSelection(int playerId, int monsterId)
    {
		if (!MultiplayerSystem.isFinishedTutorial)
		{
			if (!alreadyClickedMonster)
			{
				UIManager.CloseOverlay("TutorialOverlay");
				alreadyClickedMonster = true;

				if (MultiplayerSystem.Lobby.IsLINERoom && MultiplayerSystem.Instance.userType == UserType.HOST)
				{
					if(Singleton<FirstExecManager>.Instance.NeedSkipBootLine)
					{
						Singleton<FirstExecManager>.Instance.NeedSkipBootLine = false;
					}
					else
					{
						bool isBootOnly = masterDataManager.Instance.snsShareType != masterDataManager.SNS_SHARE_TYPE.PATTERN_B;
						StartCoroutine(LineAction(isBootOnly));
					}
				}
			}
		}

		if(MultiplayerSystem.Instance.NewLobby)
		{
		    if (rowParents != null && rowParents[0] != null)
            {
                rowParents[0].UpdateAttention(!m_KickButtonFlag);
            }
		}

        int playerNum = 0;
		foreach(var _lo in m_listLobbyInfo)
		{
			if(_lo != null)
			{
				playerNum++;
			}
		}
		
        if (playerId == m_myId)
        {
            foreach (PlayerHolder ph in m_playerList)
            {
                if (ph.UserID == playerId)
                {
					if(ValidateUserSelect(monsterId, ph, playerNum))
					{
						Debug.Log(" player count ======== " + playerNum);

						// The waiting label turns off once the holder has as many picks as the
						// member count requires.
						if(ph.IsSelectionFinished(playerNum))
						{
							ph.UpdateWaitingLabel(false);
						}
						else
						{
							ph.UpdateWaitingLabel(true);
						}
						return true;
					}
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Registered with the lobby; it builds the pick message for the holder with this id and sends
    /// it, once per matching holder.
    /// </summary>
    public void SendMonsterSelectionData(int playerId)
    {
        foreach (PlayerHolder ph in m_playerList)
        {
            if (ph.UserID == playerId)
            {
                SelectMonster msg = CreateMonsterSelection(ph.selectedMonster);
                MultiplayerSystem.Lobby.updateSelectMonster(msg);
            }
        }
    }

    /// <summary>
    /// Decides whether a new pick is allowed. Picking an already-picked monster always passes, so
    /// it can be toggled off. Limits by member count: alone, the host may pick up to two. With 2
    /// members each may pick two; with 3 the host two and guests one; with 4 each one. Example: a
    /// guest in a 3-member room with one pick gets false. The key must exist in the dictionary.
    /// </summary>
    public bool ValidateUserSelect(int key, PlayerHolder ph, int playerCount)
    {
        if (ph.selectedMonster[key].IsSelected)
        {
            return true;
        }

        int playerValue = playerCount;
        int selectedPlayers = 0;
		bool isValid = false;
        selectedPlayers = ph.selectedMonster.Count<KeyValuePair<int, MultiTeamItem>>(e => (e.Value.IsSelected == true));
		Debug.Log("select count " + selectedPlayers);

        switch (playerValue)
        {
            case 0:
            case 1:
                if (m_isHost == true)
                {
                    if (selectedPlayers < 2)
                    {
                        isValid = true;
                    }
                }
                break;
            case 2:
                if (selectedPlayers < 2)
                {
                    isValid = true;
                }
                break;
            case 3:
                if (ph.IsHost == true)
                {
                    if (selectedPlayers < 2)
                    {
                        isValid = true;
                    }
                }
                else
                {
                    if (selectedPlayers == 0)
                    {
                        isValid = true;
                    }
                }
                break;
            case 4:
                if (selectedPlayers == 0)
                {
                    isValid = true;
                }
                break;
            default:
                break;
        }

        return isValid;
    }

    void SetTitle(int dungeonid)
    {
        string titleString = QuestManager.Instance.GetNormalQuestTitle(dungeonid);
        string worldNameString = QuestManager.Instance.GetAreaName(dungeonid);
        WorldStageMasterData data = masterDataManager.Instance.getWorldStageMasterData(dungeonid);
        // Stages whose Type equals 2 show the difficulty label; all other stages hide it.
        if (data.Type == 2)
        {
			if(m_DifficulityLabel != null)
			{
				m_DifficulityLabel.text = QuestManager.Instance.GetDifficultyString(data.difficulty);
				m_DifficulityLabel.gameObject.SetActive(true);
			}
        }
        else
        {
			if(m_DifficulityLabel != null)
			{
				m_DifficulityLabel.gameObject.SetActive(false);
			}
        }

        // transform.Find results are dereferenced at once, so the paths wrap/TitleText/Title and
        // WorldName must exist.
        GameObject title = transform.Find("wrap/TitleText/Title").gameObject;
        GameObject worldName = transform.Find("wrap/TitleText/WorldName").gameObject;
        if (title != null)
        {
            title.GetComponent<UILabel>().text = titleString;
            worldName.GetComponent<UILabel>().text = worldNameString;
        }
    }

    /// <summary>
    /// Handles the start button. It locks start, back and the request flag, then requests the start
    /// directly when the quest needs no item, or opens the ticket confirm modal when it does. It
    /// also updates the stamina refund view status and its saved preference on every call, before
    /// the modal is answered.
    /// </summary>
    public void OnStartGame()
    {
		if(m_startButtonClicked == true)
		{
			return;
		}


		// The previous flag values are saved so the ticket confirm modal can restore them if it
		// closes without starting. Once the start is requested, start and back stay locked.
		bool temp_startButtonClicked = m_startButtonClicked;
		m_startButtonClicked = true;

		//戻るを止まる。
		bool temp_backBtnClick = m_backBtnClick;
		m_backBtnClick = false;

        bool temp_RequestStartGameCalled = MultiplayerSystem.Instance.RequestStartGameCalled;
        MultiplayerSystem.Instance.RequestStartGameCalled = true;

		int stageId = MultiplayerSystem.Lobby.GetStageID();

		WorldStageRequirementItem needItem = QuestManager.Instance.GetNeedItemForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), stageId);
		if(needItem == null)
		{
			//コスト不要だからクエスト開始を要求しているところに行く。
			RequestStartGame();
		}
		else
		{
			//コスト必要だから、確認モーダルを表示する。
			Dictionary<string, object> useTicketConfirmData = new Dictionary<string, object>();
			useTicketConfirmData.Add("StageId", stageId);
			// Shared by both lambdas: the success callback sets it, so the close callback leaves
			// the locked flags in place.
			bool startRequested = false;
			useTicketConfirmData.Add("SuccessCallback", new Action(() =>
			{
				startRequested = true;
				RequestStartGame();
			}));
			m_BorgCoinConfirm = UIManager.ShowModal("PopupUseTicketConfirm", useTicketConfirmData, (dict) =>
			{
				if (startRequested)
				{
					return;
				}
				m_startButtonClicked = temp_startButtonClicked;
				m_backBtnClick = temp_backBtnClick;
				MultiplayerSystem.Instance.RequestStartGameCalled = temp_RequestStartGameCalled;
			}, false);
		}

		// Statuses 2 and 3 become 4 with the saved flag set to 1; any other status becomes 0 with
		// the flag 0; PlayerPrefs.Save writes it straight away.
		if(QuestManager.Instance.StaminaRefundViewStatus == 2 || QuestManager.Instance.StaminaRefundViewStatus == 3)
		{
			QuestManager.Instance.StaminaRefundViewStatus = 4;
			PlayerPrefs.SetInt("StaminaRefundViewFlg" , 1);
			PlayerPrefs.Save();
		}
		else
		{
			QuestManager.Instance.StaminaRefundViewStatus = 0;
			PlayerPrefs.SetInt("StaminaRefundViewFlg" , 0);
			PlayerPrefs.Save();
		}


		Debug.Log("START GAME");
	}

	/// <summary>
	/// Sends the start request. First it clears the local quest save and report info, maps ids to
	/// names, saves the multi data and disables kicking. The message lists each filled slot as
	/// owner id and user monster id joined by an underscore, for example "7_42". On success only
	/// the host launches here; guests launch through OnStart.
	/// </summary>
	void RequestStartGame()
	{
		//クエストを始める時に、ローカルに保存してる情報を削除する。
		LocalQuestMgr.DeleteSaveFile();
		
		MultiplayerSystem.Instance.ResetReportUserInfo();
		
		MultiplayerSystem.Game.SetIdToName();
		
		SaveMultiData();
        m_CanKick = false;

        List<string> userMonsterList = new List<string>();        
        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i ++)
        {
	        if (m_PartyParent.PlayerMonsters[i].isSetPlayerMonster())
	        {
				userMonsterList.Add(m_PartyParent.PlayerMonsters[i].GetOwnerUserID().ToString() + "_" + m_PartyParent.PlayerMonsters[i].UserMonsterID.ToString());
            }
        }

        MultiplayerSystem.Lobby.RequestStartGame((response) =>
		{
			Debug.Log("Success " + response);
			if (MultiplayerSystem.Instance.userType == UserType.HOST)
			{
				WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
				if (indicator != null)
				{
					Header header = indicator.header;
					int _stageID = MultiplayerSystem.Lobby.GetStageID();
					Debug.Log ("stageID : " + _stageID);
					// The header plays the life cost animation and the life is consumed only when
					// the stage costs more than zero.
					int lifeConsume = DataAgent.Instance.GetConsumeLife (_stageID);
					
					
					if(lifeConsume > 0)
					{
						header.AnimateLifeConsume(lifeConsume);
						DataAgent.Instance.ConsumeLife(_stageID);
					}                    
					
					LaunchGame();
				}
				else
				{
					Debug.Log("indicator is null!");
					LaunchGame();
				}
			}
		}, (code, msg) =>
		{
            // On failure, back, start and kick are restored, the ticket modal is hidden, and the
            // error is reported and shown with the code as the title.
            UIManager.CloseOverlay("SpinnerBottomLeft");
		
			m_backBtnClick = true;
			m_startButtonClicked = false;
			m_startGame = false;

			if(MultiplayerSystem.Lobby.GetResetKickCount() > 0)
			{
				m_CanKick = true;
			}
			
			if(m_BorgCoinConfirm != null)
			{
				m_BorgCoinConfirm.Hide();
				m_BorgCoinConfirm = null;
			}
			
			Dictionary<string, object> dict = new Dictionary<string, object>();
			UIUtil.reportError( masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "RequestStartGame failed" , "", msg, "" );
			dict.Add("Title", code);
			dict.Add("Message", msg);
			dict.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
			UIManager.ShowModal("ModalMessage", dict, null, false);
		}, userMonsterList);
	}
	/// <summary>
	/// Opens the reward list once; ShowRewardFlag blocks repeats until RewardReset runs when the
	/// modal closes. The waiting overlays are hidden while it is open.
	/// </summary>
	public void OnReward()
	{
		if(!ShowRewardFlag)
		{
			ShowReward ();
			ShowRewardFlag = true;
			OFF_waitingDialog(false);
		}
	}

	/// <summary>
	/// Fetches the stage's drop list, flagged as a guest list for non-hosts. It opens the drop list
	/// popup when there are items and a no-prize message otherwise; both restore the overlays when
	/// they close.
	/// </summary>
	void ShowReward()
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		Debug.LogWarning("[DROP LIST] dungeon id : " + m_dungeonId);
		QuestManager qm = QuestManager.Instance;
		List<DropItem> dropList;
        bool isMultiGuest = m_isHost == false;
        
		dropList = qm.GetDropItemList(m_dungeonId, 0, isMultiGuest, true);
		args.Add("DungeonID", m_dungeonId);
		args.Add("DropItemList", dropList);
        args.Add("IsMulti", true );
        if( m_isHost == false ) {
            args.Add("IsMultiGuest", true );
        }
		if(dropList.Count > 0)
		{
            UIManager.ShowModal("PopupQuestDropItemList", args, RewardReset, false);
		}
		else
		{
			OpenNoItemWindow();
		}
	}

	void OpenNoItemWindow()
	{
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Title", UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE_TITLE"));
        string message = UIManager.LocalizeKey("MULTI_LOBBY_NO_PRIZE");
        dict.Add("Message", message);
        dict.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
        UIManager.ShowModal("ModalMessage", dict, RewardReset, false);
    }

	bool ShowRewardFlag = false;

	/// <summary>
	/// Close callback for both reward modals: brings the waiting overlays back and allows the
	/// reward list to open again.
	/// </summary>
	void RewardReset(Dictionary<string, object> Param)
	{
		ON_waitingDialog();
		ShowRewardFlag = false;
	}

	public void ShowRoomPublic()
	{
		UIManager.ShowModal("PopupMultiPublicCheck", null ,null, false);
	}

	/// <summary>
	/// Shows the room's pass code in its own popup.
	/// </summary>
	public void OnCopyCode()
	{
		Dictionary<string, object> passCodePopup = new Dictionary<string, object>();
		passCodePopup.Add("code", MultiplayerSystem.Lobby.GetPassCode());
		UIManager.ShowModal("PopupMultiCode", passCodePopup, null, false);
	}


	/// <summary>
	/// Switches to the battle screen. It marks the game started, so every lobby callback stops, and
	/// clears the request flag. When the current screen is already the battle, the run counts as a
	/// try-again with a direct encounter; otherwise the dungeon is stored as the last one without
	/// direct encounter. The host also records the last map path and progress.
	/// </summary>
	void LaunchGame()
	{
		Debug.Log (" -------------->>>>>>>>>> LaunchGame called!!!!!!!! <<<<<<<<<<------------- ");

		m_startGame = true;

        MultiplayerSystem.Instance.RequestStartGameCalled = false;

		// A window passed in as "GoToGame" is hidden at once before the screen change.
		if (m_data.ContainsKey("GoToGame"))
		{
			((UIWindow)m_data["GoToGame"]).HideImmediately();
		}

		bool tryAgain = false;
		if (UIManager.CurrentScreen() is ScreenBattle)
		{
			GameManager.instance.TryAgain = true;
			tryAgain = true;
		}

		GameManager.instance.SelectDungeonId = m_dungeonId;
		GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_MULTI;

        if( tryAgain)
		{
			GameManager.instance.DirectEncounter = true;
		}
		else
		{
			GameManager.instance.DirectEncounter = false;
			GameManager.instance.LastDungeonIdExceptDirectEncounter = m_dungeonId;
		}

		if(m_isHost)
		{
			WorldStageTable.WorldStageData worldStageData = MasterDataAssets.GetWorldStageMasterByDungeonID(m_dungeonId);
			if(worldStageData != null && worldStageData.Type == 4)//エンドレスなら、特にlast progressを保存しない
			{
				
			}
			else
			{
				int worldId = WorldMapManager.GetWorldId (m_dungeonId);
				// World id 2 stores its progress in TowerMapDataManager; every other world uses
				// WorldMapDataManager.
				if(worldId == 2)
				{
					TowerMapDataManager.Instance.SetLastPathAndProgress (m_dungeonId);
				}
				else
				{
					WorldMapDataManager.Instance.SetLastPathAndProgress (m_dungeonId);
				}
			}
		}

        GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST, -1, 0f, 0f, false, true);

		if (MultiplayerSystem.Lobby.IsLINERoom && MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			LocalQuestMgr.DeleteSnsSchemeSaveData();
		}

		// Names and save data are written again here, because a guest reaches LaunchGame through
		// OnStart without ever running RequestStartGame.
		MultiplayerSystem.Game.SetIdToName();

		SaveMultiData();

		Dictionary<string, object> transitionParam = new Dictionary<string, object>();
		transitionParam.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.TIPS_MULTI);
		transitionParam.Add("multiHost", m_isHost);
		transitionParam.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
		UIManager.ChangeScreen("ScreenBattle", transitionParam, "FadeImage", tryAgain);
	}

	/// <summary>
	/// Writes the dungeon, game mode and tutorial sequence as BasicData into the local quest save,
	/// then lets the game system save its own multiplayer data. It runs both before the start
	/// request and at launch.
	/// </summary>
	void SaveMultiData ()
	{
		Debug.Log("save multi data called");

		Debug.Log(" select dungeon id === " + GameManager.instance.SelectDungeonId);
		
		GameManager.instance.SelectDungeonId = m_dungeonId;
		GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_MULTI;
		
		
		BasicData _basicData = new BasicData ();
		_basicData.DungeonID = GameManager.instance.SelectDungeonId;
		_basicData.GameMode = (int)GameManager.instance.GameMode;	
		_basicData.tutorialSequence = (int)TutorialManager.Instance.Sequence;
		LocalQuestMgr.Add_SaveData("BasicData", _basicData);
	
		MultiplayerSystem.Game.SaveMultiData();
	}

	public void OnHint()
	{
		UIManager.ShowModal("PopupMultiHint", null, null, false);
	}

	/// <summary>
	/// Back handler. It is blocked after start. A host is asked to confirm the break-up: success
	/// quits, and for a LINE room also deletes its share data; cancel restores the overlays and
	/// refreshes the lobby time. A guest quits at once.
	/// </summary>
	public override void OnBack()
	{
        Debug.Log("on back called");
		if(MultiplayerSystem.isFinishedTutorial == false)
		{
			UIManager.CloseOverlay("TutorialOverlay");
		}

		if(m_startButtonClicked)
		{
			//開始ボタンをクリックしたら戻れない
			return;
		}
		
		if (MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			if(MultiplayerSystem.Instance.NewLobby)
			{
				OFF_waitingDialog(true);
			}

			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("Title", UIManager.LocalizeKey("CHECK_BREAK_UP_TITLE"));
			dict.Add("Message", UIManager.LocalizeKey("ROOM_BREAK_UP_CHECK_HOST"));
			dict.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", dict, (dict_result) =>
			{
				if (dict_result.ContainsKey("Response"))
				{
					string response = (string)dict_result["Response"];
					if (response.Equals("success"))
					{
						DoQuitLobby();

                        if(MultiplayerSystem.Lobby.IsLINERoom)
                        {
                            LocalQuestMgr.DeleteSnsSchemeSaveData();
                        }
					}
					if (response.Equals("cancel"))
					{
						if(MultiplayerSystem.Instance.NewLobby)
						{
							ON_waitingDialog();
						}
						MultiplayerSystem.Lobby.UpdateLobbyTime();
					}
				}
			}, false);
		}
		else
		{
			DoQuitLobby();
		}
	}

	/// <summary>
	/// Sends one quit request while m_backBtnClick allows it. Both the success and the failure
	/// callback reopen the gate, return DidQuit and go back, so the window closes either way.
	/// </summary>
	void DoQuitLobby()
	{
		if(MultiplayerSystem.isFinishedTutorial == false)
		{
			UIManager.CloseOverlay("TutorialOverlay");
		}

		if (m_backBtnClick)
		{
			m_backBtnClick = false;


			Debug.Log ("GO BACK");
			MultiplayerSystem.Lobby.QuitLobby((response) =>
			{
				Debug.Log("Success " + response);
				
				m_backBtnClick = true;

				AddToReturnData("DidQuit", true);
				base.OnBack();
			}, (response1, response2) =>
			{
				m_backBtnClick = true;
				AddToReturnData("DidQuit", true);
				base.OnBack();
			});
		}
	}

	/// <summary>
	/// Share flow behind m_clickedFlag. It saves the host's stage id for the share scheme, waits
	/// one second and a frame end, then opens either the boot-only link (when isBootOnly and the
	/// share type is PATTERN_A_SP) or the link for this dungeon. The flag clears one frame later.
	/// </summary>
	private IEnumerator LineAction(bool isBootOnly)
	{
        Debug.Log("MultiplayerTeam: LineAction");
        if (m_clickedFlag)
            yield break;

        m_clickedFlag = true;

		LocalQuestMgr.Add_SnsSchemeSaveData("lastHostStageId", m_dungeonId);
		LocalQuestMgr.Write_SnsSchemeSaveData();

		yield return new WaitForSeconds (1f);
		yield return new WaitForEndOfFrame ();
		if(isBootOnly && masterDataManager.Instance.snsShareType == masterDataManager.SNS_SHARE_TYPE.PATTERN_A_SP)
		{
			SocialManager.LineConnectBootOnly();
		}
		else
		{
            SocialManager.LineConnectForMulti(m_dungeonId);
		}
        yield return null;

        m_clickedFlag = false;
	}

    /// <summary>
    /// Stops coroutines started by the name "LineAction" when the app pauses or resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("Multi LINE OnApplicationPause " + pauseStatus);

        StopCoroutine("LineAction");
    }

    public void OnLineBtn()
    {
        StartCoroutine(LineAction(true));
    }

	/// <summary>
	/// Opens the guild member call list behind m_clickedFlag. The flag is released when the list
	/// closes, but only if this window has not closed in the meantime.
	/// </summary>
	public void OnBrotherCall()
	{
        if (m_clickedFlag)
            return;
        m_clickedFlag = true;

        if (MultiplayerSystem.isFinishedTutorial == false)
		{
			UIManager.CloseOverlay("TutorialOverlay");
		}

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("cstageId", m_dungeonId);

        UIManager.ShowModal("PopupGuildMemberCallList", dict, (dictClose) => 
        {
            if (CurrentState != UIState.CLOSED)
            {
                m_clickedFlag = false;
            }
        }, false);
	}

    /// <summary>
    /// Kick callback. The host only refreshes the remaining-kick text. A kicked guest sees a stage
    /// hint or a kicked message, all popups are closed, the lobby is told the quit succeeded, and
    /// closing the modal goes back with DidQuit.
    /// </summary>
    void KickedRoomFromHost()
    {
		if(MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			Debug.LogWarning("KickedRoomFromHost called!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			UpdateLobbyKickCount();
		}
		else
		{
	        Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string modalWindowKey = string.Empty;
			if (checkCanPopupHint(m_dungeonId))
			{
				dictionary.Add("fromRoom", true);
				dictionary.Add("stageId", m_dungeonId);
				dictionary.Add("tipsKey", "MULTI_EVENT_KICK_ROOM_HINT");
				modalWindowKey="PopupHintOrdeal";
			}
			else
			{
				dictionary.Add("Title", UIManager.LocalizeTitleKey("MULTI_GUEST_KICKED_ROOM", "[キックされました]"));
				dictionary.Add("Message", UIManager.LocalizeKey("MULTI_GUEST_KICKED_ROOM", "他の部屋を探しましょう"));
				modalWindowKey = "ModalMessage";
			}

			ClosePopUps();
			MultiplayerSystem.Lobby.QuitLobbySuccess();

			UIManager.ShowModal(modalWindowKey, dictionary, (dict) =>
			                    {
				m_backBtnClick = true;
				AddToReturnData("DidQuit", true);
				base.OnBack();
			}, false);
		}
    }

	/// <summary>
	/// Does nothing once the start is requested. Otherwise it hands gestures back, closes lobby
	/// popups and resets the lobby data before hiding.
	/// </summary>
	public override void Hide()
	{
		if (m_startButtonClicked)
		{
			//開始したら、外す
			return;
		}

		GestureManager.Instance.IsOtherUI = false;

		MultiplayerSystem.Lobby.CloseLobbyPopUps();
		MultiplayerSystem.Lobby.ResetLobbyData();

		base.Hide();
	}

	/// <summary>
	/// The host opens its own party's artifact setup. A guest opens a view of the host's deck, and
	/// only when the host's seat and deck data exist.
	/// </summary>
	public void ArtifactListButtonOnTap()
	{
		if(m_isHost)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add ("isMulti", true);
			args.Add ("partyIdx", m_mySelectedParty);
			UIManager.ShowModal("WidgetEquipArtifact", args);
		}
		else
		{
            if(m_listLobbyInfo == null || hostIdx < 0 || m_listLobbyInfo.Count <= hostIdx)
            {
                return;
            }
            if(m_listLobbyInfo[hostIdx].artifactDeckData == null)
            {
                return;
            }

			Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add ("btAfDatas", m_listLobbyInfo[hostIdx].artifactDeckData.ToArray());
            args.Add ("isMulti", true);
			UIManager.ShowModal("WidgetEquipArtifact", args);
		}
    }

    /// <summary>
    /// Opens the advent boss sub-pop behind m_clickedFlag. A widget built for another stage is
    /// destroyed first. The difficulty info comes from the event for this stage's difficulty, and
    /// both branches ask for a title. The widget is created once under its root with panel depth 2.
    /// It then plays the open animation and resets the scroll position after the frame.
    /// </summary>
    public void OnTapAdventHint()
	{
        if (m_clickedFlag)
            return;
        m_clickedFlag = true;

        if (m_loadedSubPopStageId != m_dungeonId)
            RemoveSubPopBossCapture();

        m_loadedSubPopStageId = m_dungeonId;

        WorldStageMasterData data = masterDataManager.Instance.getWorldStageMasterData(m_dungeonId);
        WorldEventInfo info = null;
        WorldEventDifficultyInfo difficultyInfo = null;
        int difficulty = -1;
        if (data != null)
        {
            difficulty = data.difficulty;
        }
        info = masterDataManager.Instance.getWorldEventInfo(m_dungeonId, false);
        if( info != null) {
            difficultyInfo = info.GetDifficultyInfo( difficulty );
        }

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("stageId", m_dungeonId);
        data2.Add("IsMulti", true);
        data2.Add("IsGuest", !m_isHost);
        if(difficultyInfo != null)
        {
            data2.Add("MonsterID", difficultyInfo.MonsterId);
            data2.Add("WorldEventDifficultyInfo", difficultyInfo);
            data2.Add("NeedTitle", true);
        }
        else
        {
            data2.Add("NeedTitle", true);
        }

        m_subPopAdventBossCapture.SetActive(true);

        if (m_loadedSubPopWidget == null)
        {
            UIBase widget = UIManager.LoadCommonWidget("UIPrefabs/WidgetAdventBossCapture", data2, m_rootWidgetAdventBossCapture.transform);
            widget.SetParent(this);
            SetPanelDepthByParent(m_subPopAdventBossCapture.GetComponent<UIPanel>(), 2);
            for (int i = 0; i < m_relatedSubPopAdventBossPanel.Length; i++)
            {
                // The related panels stack just above the sub-pop panel in order: with sub-pop
                // depth D they get D+1, D+2 and so on.
                m_relatedSubPopAdventBossPanel[i].depth = i + 1 + m_subPopAdventBossCapture.GetComponent<UIPanel>().depth;
            }
            m_loadedSubPopWidget = widget;
        }
        m_animation.Play("BossCapture_open");
        StartCoroutine(CoPostProcessSubPop());
	}

	/// <summary>
	/// Any child window hiding closes the sub-pop through the same locked check as the close
	/// button.
	/// </summary>
	public override void OnChildHide(UIBase child)
	{
       // モーダルが破棄されたのでウィジェットを連動させて切る
		OnTapCloseSubPopBossCapture();
    }

    IEnumerator CoPostProcessSubPop()
    {
        yield return new WaitForEndOfFrame();
        m_sclViewSubPopAdventBoss.ResetPosition();
        yield break;
    }

    /// <summary>
    /// Closing is refused while the widget reports it is locked; otherwise it plays the close
    /// animation, hides the sub-pop and releases m_clickedFlag.
    /// </summary>
    public void OnTapCloseSubPopBossCapture()
    {
        if ( IsLockedSubPop() )
            return;

        m_animation.Play( "BossCapture_close" );
        m_subPopAdventBossCapture.SetActive( false );

        m_clickedFlag = false;
    }

    void RemoveSubPopBossCapture()
    {
        if (m_loadedSubPopWidget == null)
            return;
        Destroy(m_loadedSubPopWidget.gameObject);
        m_loadedSubPopWidget = null;
    }

    /// <summary>
    /// False when no widget is loaded or the sub-pop is hidden; otherwise it asks the widget's
    /// WindowAdventHint component, which must be present.
    /// </summary>
    public bool IsLockedSubPop()
    {
        if (m_loadedSubPopWidget == null || m_subPopAdventBossCapture.activeSelf == false)
            return false;
        return m_loadedSubPopWidget.transform.GetComponent<WindowAdventHint>().IsLocked();
    }

	/// <summary>
	/// Leaves the multiplayer chat room when the window ends without a battle starting.
	/// </summary>
	public override void OnFinal()
	{
		if( !m_startGame ) {
			Singleton<ChatManager>.Instance.LeaveMultiRoom( null );
		}

		base.OnFinal();
	}

    /// <summary>
    /// Prepares the brother ability board. It caches the board collider and adds a flick detector
    /// once, hides the background, arrows and power-up mark, and resets direction, ability count
    /// and queue. Last it records the rest positions of every board piece and guest row, before any
    /// slide can move them.
    /// </summary>
    void initForBrother()
    {
        if (m_BrotherAbilityBoard != null)
        {
            m_BrotherAbilityBoardCollider = m_BrotherAbilityBoard.GetComponent<BoxCollider>();
        }

        if (m_MotionDetector == null)
        {
            m_MotionDetector = m_BrotherAbilityBoard.AddComponent<MotionDetector>();
            m_MotionDetector.SetTouchArea(m_BrotherAbilityBoardCollider);
            m_MotionDetector.RegisterFlickAction(new Action(Flicked));
        }

        if (m_BrotherAbilityBG != null)
        {
            m_BrotherAbilityBG.gameObject.SetActive(false);
        }

        if (m_RightArrow != null)
        {
            m_RightArrow.SetActive(false);
        }

        if (m_LeftArrow != null)
        {
            m_LeftArrow.SetActive(false);
        }

        if (m_BrotherExistPowerUp != null)
        {
            m_BrotherExistPowerUp.SetActive(false);
        }

        m_MotionDirection = MotionDetector.MotionDirection.NONE;
        m_ActivateAbilityNum = 0;
        m_ShowProccedButtonQueue = new Queue<bool>();

        m_BrotherBoardObjLocationR = new List<Vector3>();
        m_BrotherBoardObjLocationL = new List<Vector3>();
        m_GuestsLocation = new List<Vector3>();

        for (int i = 0; i < m_BrotherBoradObjectsR.Count; i++)
        {
            m_BrotherBoardObjLocationR.Add(m_BrotherBoradObjectsR[i].transform.localPosition);
        }

        for (int i = 0; i < m_BrotherBoradObjectsL.Count; i++)
        {
            m_BrotherBoardObjLocationL.Add(m_BrotherBoradObjectsL[i].transform.localPosition);
        }

        for (int i = 0; i < m_GuestObjects.Count; i++)
        {
            m_GuestsLocation.Add(m_GuestObjects[i].transform.localPosition);
        }
    }

    /// <summary>
    /// Turns on the power-up mark; UpdateBrotherMonster only ever turns it off.
    /// </summary>
    public void EnableBrotherExistPowerUp()
    {
        if (m_BrotherExistPowerUp != null)
        {
            m_BrotherExistPowerUp.SetActive(true);
        }
    }

    public void DisableBrotherExistPowerUp()
    {
        if (m_BrotherExistPowerUp != null)
        {
            m_BrotherExistPowerUp.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame through ShowProceedButton. While a slide plays or kick mode is on, it only
    /// hides the arrows when they are shown and the selection became incomplete, and the queue
    /// waits. Otherwise it takes out one queued change once every row tween and slot animation has
    /// finished.
    /// </summary>
    void UpdateForBrother()
    {
        if (m_IsPlayingBoardAnim || !m_KickButtonFlag)
        {
            if (m_ArrowState == ARROW_STATE.SHOW && !MultiplayerSystem.Lobby.isAllUserSelected)
            {
                SetArrowActive(false);
            }
            return;
        }

        if (m_ShowProccedButtonQueue != null && m_ShowProccedButtonQueue.Count > 0)
        {
            bool isAllAnimFinished = true;
            for (int i = 0; i < rowParents.Length; i++)
            {
                // A missing row or slot counts as unfinished, so the queue keeps waiting.
                if (rowParents[i] != null)
                {
                    isAllAnimFinished &= rowParents[i].IsFinishedTweenAnimation;
                }
                else
                {
                    isAllAnimFinished = false;
                }
            }

            if (m_PartyParent != null && m_PartyParent.PlayerMonsters != null)
            {
                for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i++)
                {
                    if (m_PartyParent.PlayerMonsters[i] != null)
                    {
                        isAllAnimFinished &= !m_PartyParent.PlayerMonsters[i].IsPlayingAnimation;
                    }
                    else
                    {
                        isAllAnimFinished = false;
                    }
                }
            }

            if (isAllAnimFinished)
            {
                SetUpBrotherAbilityInfo(m_ShowProccedButtonQueue.Dequeue());
            }
        }
    }

    /// <summary>
    /// The arrows are forced hidden when there are no abilities or not everyone has picked;
    /// m_ArrowState follows what was applied.
    /// </summary>
    void SetArrowActive(bool _isActive)
    {
        if (m_ActivateAbilityNum == 0 || !MultiplayerSystem.Lobby.isAllUserSelected)
        {
            _isActive = false;
        }

        if (_isActive)
        {
            m_ArrowState = ARROW_STATE.SHOW;
        }
        else
        {
            m_ArrowState = ARROW_STATE.HIDE;
        }

        if (m_RightArrow != null)
        {
            m_RightArrow.SetActive(_isActive);
        }

        if (m_LeftArrow != null)
        {
            m_LeftArrow.SetActive(_isActive);
        }
    }

    /// <summary>
    /// Acts on a change of the all-selected state. On true with the guest view showing, it enables
    /// flicks and computes the abilities; it slides the ability board in from the right, or clears
    /// the slide flag when no ability applies. On false with the ability view showing, it disables
    /// flicks and slides back to the right. Any other case just hides the arrows.
    /// </summary>
    void SetUpBrotherAbilityInfo(bool _show)
    {
        if (m_nowShow == NOW_SHOW_ITEM.GUEST && _show)
        {
            m_MotionDetector.EnableMotion();
            m_IsPlayingBoardAnim = true;
            m_MotionDirection = MotionDetector.MotionDirection.LEFT;
            if (UpdateBrotherAbilityInfo())
            {
                SetArrowActive(true);
                StartCoroutine(co_StartBrotherAbilityAnimation());
            }
            else
            {
                SetArrowActive(false);
                m_IsPlayingBoardAnim = false;
            }
        }
        else
        {
            SetArrowActive(false);
        }

        if (m_nowShow == NOW_SHOW_ITEM.BROTHER_ABILITY && !_show)
        {
            SetArrowActive(false);
            m_MotionDetector.DesableMotion();
            m_IsPlayingBoardAnim = true;
            m_MotionDirection = MotionDetector.MotionDirection.RIGHT;
            StartCoroutine(co_StartBrotherAbilityAnimation());
        }
    }

    /// <summary>
    /// Tap and flick handlers share the same gate: no slide playing, everyone picked, normal mode
    /// and at least one host brother.
    /// </summary>
    public void OnTapRightArrow()
    {
        if (m_IsPlayingBoardAnim || !MultiplayerSystem.Lobby.isAllUserSelected || !m_KickButtonFlag)
        {
            return;
        }

        if (MultiplayerSystem.Lobby.GetHostBrotherNum() <= 0)
        {
            return;
        }

        m_IsPlayingBoardAnim = true;
        m_MotionDirection = MotionDetector.MotionDirection.RIGHT;
        StartCoroutine(co_StartBrotherAbilityAnimation());
    }

    public void OnTapLeftArrow()
    {
        if (m_IsPlayingBoardAnim || !MultiplayerSystem.Lobby.isAllUserSelected || !m_KickButtonFlag)
        {
            return;
        }

        if (MultiplayerSystem.Lobby.GetHostBrotherNum() <= 0)
        {
            return;
        }

        m_IsPlayingBoardAnim = true;
        m_MotionDirection = MotionDetector.MotionDirection.LEFT;
        StartCoroutine(co_StartBrotherAbilityAnimation());
    }

    void Flicked()
    {
        if (m_IsPlayingBoardAnim || !MultiplayerSystem.Lobby.isAllUserSelected || !m_KickButtonFlag)
        {
            return;
        }

        if (MultiplayerSystem.Lobby.GetHostBrotherNum() <= 0)
        {
            return;
        }

        // Only left and right flicks start a slide; any other direction is ignored.
        if (m_MotionDetector.Direction == MotionDetector.MotionDirection.LEFT || m_MotionDetector.Direction == MotionDetector.MotionDirection.RIGHT)
        {
            m_IsPlayingBoardAnim = true;
            m_MotionDirection = m_MotionDetector.Direction;
            StartCoroutine(co_StartBrotherAbilityAnimation());
        }
    }

    /// <summary>
    /// Slides between the guest view and the ability view. To the ability view, the background
    /// fades in over 0.5 s and the guest rows slide 1200 away, left or right by direction, 0.1 s
    /// apart. Then the particle on the opposite side plays and the active pieces slide in 0.05 s
    /// apart. The way back reverses this, and the kick button stays grey while the ability view
    /// shows.
    /// </summary>
    IEnumerator co_StartBrotherAbilityAnimation()
    {
        float animTime = 0.2f;
        float waitTime = 0.1f;
        float waitTimeAbility = 0.05f;

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_FALL, false, false, 3);
        GrayOutKickButton(true);

        if (m_nowShow == NOW_SHOW_ITEM.GUEST)
        {
            if (m_BrotherAbilityBG != null)
            {
                m_BrotherAbilityBG.gameObject.SetActive(true);
                iTween.ValueTo(m_BrotherAbilityBG.gameObject, iTween.Hash("time", 0.5f, "from", 0f, "to", 1f, "onupdate", new Action<float>((value) =>
                {
                    if (m_BrotherAbilityBG != null)
                    {
                        m_BrotherAbilityBG.alpha = value;
                    }
                })));
            }

            for (int i = 0; i < m_GuestsLocation.Count; i++)
            {
                float to = m_GuestsLocation[i].x;
                if (m_MotionDirection == MotionDetector.MotionDirection.LEFT)
                {
                    to -= ANIMATE_DISTANCE_GUEST;
                }
                else
                {
                    to += ANIMATE_DISTANCE_GUEST;
                }
                iTween.MoveTo(m_GuestObjects[i], iTween.Hash("time", animTime, "x", to, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                yield return new WaitForSeconds(waitTime);
            }

            if (m_MotionDirection == MotionDetector.MotionDirection.LEFT)
            {
                if (m_BrotherAbilityEffectR != null)
                {
                    m_BrotherAbilityEffectR.Play();
                }
            }
            else if (m_BrotherAbilityEffectL != null)
            {
                m_BrotherAbilityEffectL.Play();
            }

            if (m_MotionDirection == MotionDetector.MotionDirection.LEFT)
            {
                for (int i = 0; i < m_BrotherBoardObjLocationL.Count; i++)
                {
                    if (!m_BrotherBoradObjectsL[i].activeSelf)
                    {
                        continue;
                    }
                    float to = m_BrotherBoardObjLocationL[i].x;
                    to -= ANIMATE_DISTANCE_ABILITY;
                    if (m_ActivateAbilityNum == 1 && m_BrotherBoradObjectsL[i].transform.name == "Brother01")
                    {
                        to += 119f;
                    }
                    // Left pieces start from rest and end at rest minus 520; a single ability
                    // moves Brother01 119 back to the right.
                    m_BrotherBoradObjectsL[i].transform.localPosition = m_BrotherBoardObjLocationL[i];
                    iTween.MoveTo(m_BrotherBoradObjectsL[i], iTween.Hash("time", animTime, "x", to, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                    yield return new WaitForSeconds(waitTimeAbility);
                }
            }
            else
            {
                for (int i = 0; i < m_BrotherBoardObjLocationR.Count; i++)
                {
                    if (!m_BrotherBoradObjectsR[i].activeSelf)
                    {
                        continue;
                    }
                    float to = m_BrotherBoardObjLocationR[i].x;
                    to -= ANIMATE_DISTANCE_ABILITY;
                    if (m_ActivateAbilityNum == 1 && m_BrotherBoradObjectsR[i].transform.name == "Brother01")
                    {
                        to += 119f;
                    }
                    // Right pieces start 1040 left of rest and end at rest minus 520: a piece at
                    // rest x 300 jumps to -740 and moves to -220.
                    m_BrotherBoradObjectsR[i].transform.localPosition = new Vector3(m_BrotherBoardObjLocationR[i].x - 1040f, m_BrotherBoardObjLocationR[i].y, m_BrotherBoardObjLocationR[i].z);
                    iTween.MoveTo(m_BrotherBoradObjectsR[i], iTween.Hash("time", animTime, "x", to, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                    yield return new WaitForSeconds(waitTimeAbility);
                }
            }

            m_nowShow = NOW_SHOW_ITEM.BROTHER_ABILITY;
        }
        else if (m_nowShow == NOW_SHOW_ITEM.BROTHER_ABILITY)
        {
            if (m_BrotherAbilityBG != null)
            {
                iTween.ValueTo(m_BrotherAbilityBG.gameObject, iTween.Hash("time", 0.5f, "from", 1f, "to", 0f, "onupdate", new Action<float>((value) =>
                {
                    if (m_BrotherAbilityBG != null)
                    {
                        m_BrotherAbilityBG.alpha = value;
                    }
                })));
            }

            if (m_MotionDirection == MotionDetector.MotionDirection.LEFT)
            {
                for (int i = 0; i < m_BrotherBoardObjLocationL.Count; i++)
                {
                    if (!m_BrotherBoradObjectsL[i].activeSelf)
                    {
                        continue;
                    }
                    float to = m_BrotherBoardObjLocationL[i].x;
                    // Leaving by the left sends the left pieces to rest minus 1040; leaving by the
                    // right returns the right pieces to their rest x.
                    to -= 1040f;
                    iTween.MoveTo(m_BrotherBoradObjectsL[i], iTween.Hash("time", animTime, "x", to, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                    yield return new WaitForSeconds(waitTimeAbility);
                }
            }
            else
            {
                for (int i = 0; i < m_BrotherBoardObjLocationR.Count; i++)
                {
                    if (!m_BrotherBoradObjectsR[i].activeSelf)
                    {
                        continue;
                    }
                    float to = m_BrotherBoardObjLocationR[i].x;
                    iTween.MoveTo(m_BrotherBoradObjectsR[i], iTween.Hash("time", animTime, "x", to, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                    yield return new WaitForSeconds(waitTimeAbility);
                }
            }

            for (int i = 0; i < m_GuestsLocation.Count; i++)
            {
                float to = m_GuestsLocation[i].x;
                if (m_MotionDirection == MotionDetector.MotionDirection.LEFT)
                {
                    // The guest rows re-enter from the side opposite their exit, 1200 away, and
                    // slide back to rest.
                    m_GuestObjects[i].transform.localPosition = new Vector3(m_GuestsLocation[i].x + ANIMATE_DISTANCE_GUEST, m_GuestsLocation[i].y, m_GuestsLocation[i].z);
                }
                else
                {
                    m_GuestObjects[i].transform.localPosition = new Vector3(m_GuestsLocation[i].x - ANIMATE_DISTANCE_GUEST, m_GuestsLocation[i].y, m_GuestsLocation[i].z);
                }
                iTween.MoveTo(m_GuestObjects[i], iTween.Hash("time", animTime, "x", to, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
                yield return new WaitForSeconds(waitTime);
            }

            if (m_BrotherAbilityBG != null)
            {
                m_BrotherAbilityBG.gameObject.SetActive(false);
            }

            m_nowShow = NOW_SHOW_ITEM.GUEST;
        }

        m_IsPlayingBoardAnim = false;

        if (m_nowShow == NOW_SHOW_ITEM.GUEST)
        {
            GrayOutKickButton(false);
        }
        else if (m_nowShow == NOW_SHOW_ITEM.BROTHER_ABILITY)
        {
            GrayOutKickButton(true);
        }
    }

    /// <summary>
    /// With the brother sync system on, it re-textures any slot whose owner's brother status no
    /// longer matches the slot's flag. It re-sets the user's own slots from the lobby's data for
    /// their row index, and hides the power-up mark when none of the user's slots is powered up.
    /// </summary>
    void UpdateBrotherMonster()
    {
        if (!MultiplayerSystem.Lobby.UseBrotherSyncSystem)
        {
            return;
        }

        bool hasPowerUp = false;
        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i++)
        {
            if (m_PartyParent.PlayerMonsters[i] != null)
            {
                bool isBrotherUser = MultiplayerSystem.Lobby.IsExistBrotherUser(m_PartyParent.PlayerMonsters[i].GetOwnerUserID());
                bool isBrotherMonster = m_PartyParent.PlayerMonsters[i].IsExistBrotherMonster;
                if (isBrotherUser != isBrotherMonster)
                {
                    m_PartyParent.PlayerMonsters[i].ReSetTexture();
                }

                if (m_PartyParent.PlayerMonsters[i].GetOwnerUserID() == m_myId)
                {
                    MultiUserMonsterData monsterData = MultiplayerSystem.Lobby.GetMultiMonsterData(m_PartyParent.PlayerMonsters[i].MultiTeamItemClass.RowIndex, m_myId);
                    m_PartyParent.PlayerMonsters[i].SetTexture(m_myId, monsterData.monsterId, monsterData, m_PartyParent.PlayerMonsters[i].TeamItem);
                }

                if (m_PartyParent.PlayerMonsters[i].GetOwnerUserID() == m_myId && m_PartyParent.PlayerMonsters[i].IsPowerUpMonster)
                {
                    hasPowerUp = true;
                }
            }
        }

        if (!hasPowerUp)
        {
            DisableBrotherExistPowerUp();
        }
    }

    /// <summary>
    /// Works out the brother abilities. It needs at least one host brother and all slots filled;
    /// otherwise the slot effects stop and it returns false. The slot effects start before the
    /// lookup. Distinct attributes 1 to 5 among the filled slots and the guest count select a
    /// mapping, whose group gives the abilities shown. Example: attributes 3,1,3,5 with 4 members
    /// and 2 host brothers give 3 kinds, 1 guest and kinds 1,3,5.
    /// </summary>
    bool UpdateBrotherAbilityInfo()
    {
        if (MultiplayerSystem.Lobby.GetHostBrotherNum() <= 0 || !MultiplayerSystem.Lobby.isAllUserSelected)
        {
            StoptBrotherAbilityEffectInParty();
            return false;
        }

        StartBrotherAbilityEffectInParty();

        int[] attributes = new int[5];
        for (int i = 0; i < attributes.Length; i++)
        {
            attributes[i] = 0;
        }

        int kindNum = 0;
        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i++)
        {
            if (m_PartyParent.PlayerMonsters[i].isSetPlayerMonster())
            {
                int attribute = m_PartyParent.PlayerMonsters[i].MonsterAttribute;
                if (attribute > 0 && attribute <= 5)
                {
                    // The attribute is written into its own cell, so duplicates collapse and
                    // values outside 1 to 5 are dropped.
                    attributes[attribute - 1] = attribute;
                }
            }
        }

        for (int i = 0; i < attributes.Length; i++)
        {
            if (attributes[i] > 0)
            {
                kindNum++;
            }
        }

        int hostBrotherNum = MultiplayerSystem.Lobby.GetHostBrotherNum();
        // Guests are the members who are neither the host nor one of the host's brothers.
        int guestNum = MultiplayerSystem.Lobby.GetLobbyUserNum() - hostBrotherNum - 1;

        int[] kinds = new int[MonsterManager.MonsterPartyMemberMax];
        for (int i = 0; i < kinds.Length; i++)
        {
            kinds[i] = 0;
        }

        int kindIndex = 0;
        for (int i = 0; i < attributes.Length; i++)
        {
            // Kinds are packed in ascending attribute order, with unused cells left 0 and the
            // count capped at the party size.
            if (attributes[i] > 0 && kindIndex < kinds.Length)
            {
                kinds[kindIndex] = attributes[i];
                kindIndex++;
            }
        }

        Debug.Log("host brother num = " + hostBrotherNum + " , guest num = " + guestNum + " , kindnum = " + kindNum + " , 0 = " + kinds[0] + " , 1 = " + kinds[1] + " , 2 = " + kinds[2] + " , 3 = " + kinds[3]);

        BrotherAbilityMappingTable.BrotherAbilityMappingData mapData = masterDataManager.Instance.GetBrotherAbilityMappingData(hostBrotherNum, guestNum, kindNum, kinds);
        if (mapData == null)
        {
            Debug.LogError("map data is null");
            return false;
        }

        List<BrotherAbilityTable.BrotherAbilityData> abilityData = masterDataManager.Instance.GetBrotherAbilityData(mapData.BrotherAbilityGroupId);
        if (abilityData == null)
        {
            Debug.LogError("ability data is null");
            return false;
        }

        if (abilityData.Count == 0)
        {
            Debug.LogError("ability count is 0");
            return false;
        }

        m_ActivateAbilityNum = abilityData.Count;

        // All ability panels are hidden, and the loop below shows one per ability. A non-positive
        // ability id returns false, leaving the earlier panels shown.
        for (int i = 0; i < m_BrotherAbilities.Length; i++)
        {
            m_BrotherAbilities[i].SetActive(false);
        }

        for (int i = 0; i < abilityData.Count; i++)
        {
            if (abilityData[i].AbilityId > 0)
            {
                SetBrotherAbility(abilityData[i].AbilityId, i);
            }
            else
            {
                Debug.LogError("ability id is less than 0");
                return false;
            }
        }

        if (m_HostBrotherNum != null)
        {
            string text = UIManager.LocalizeKey("BROTHER_BATTLE_ABILITY_TEXT_02", "ルームにホストのチームメンバーが、{0}人いる為\n上記の追加アビリティが発動します");
            m_HostBrotherNum.text = UIUtil.Format(text, MultiplayerSystem.Lobby.GetHostBrotherNum());
        }

        return true;
    }

    /// <summary>
    /// Shows one ability panel with its icon and name from the ability record; a missing record
    /// hides the panel. Each array access is bounds- and null-checked.
    /// </summary>
    void SetBrotherAbility(int _brotherAbiID, int _index)
    {
        if (_brotherAbiID > 0)
        {
            AbilityTable.AbilityData ability = MasterDataAssets.GetAbilityRecord(_brotherAbiID);
            if (ability == null && m_BrotherAbilities.Length > _index && m_BrotherAbilities[_index] != null)
            {
                m_BrotherAbilities[_index].SetActive(false);
                return;
            }

            if (m_BrotherAbilities != null && m_BrotherAbilities.Length > _index && m_BrotherAbilities[_index] != null)
            {
                m_BrotherAbilities[_index].SetActive(true);

                if (m_BrotherAbilityTexs != null && m_BrotherAbilityTexs.Length > _index && m_BrotherAbilityTexs[_index] != null)
                {
                    MonsterManager.SetAbilityIconTexture(ability.AbilityId, m_BrotherAbilityTexs[_index]);
                }

                if (m_BrotherAbilityNames != null && m_BrotherAbilityNames.Length > _index && m_BrotherAbilityNames[_index] != null)
                {
                    m_BrotherAbilityNames[_index].text = ability.Name;
                }
            }
        }
        else if (m_BrotherAbilities.Length > _index && m_BrotherAbilities[_index] != null)
        {
            m_BrotherAbilities[_index].SetActive(false);
        }
    }

    /// <summary>
    /// Plays the ability sign sound once and starts the brother effect on all four slots.
    /// </summary>
    void StartBrotherAbilityEffectInParty()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN, false, false, 3);
        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i++)
        {
            m_PartyParent.PlayerMonsters[i].StartBrotherAbilityEffect();
        }
    }

    void StoptBrotherAbilityEffectInParty()
    {
        for (int i = 0; i < m_PartyParent.PlayerMonsters.Length; i++)
        {
            m_PartyParent.PlayerMonsters[i].StopBrotherAbilityEffect();
        }
    }

    /// <summary>
    /// Redraws the brother icons on the plates. Alone, a host with a brother marks plates 0 and 1.
    /// Otherwise each member's player number maps to plates: with 2 members 0 gives plates 0 and 1
    /// and 1 gives 2 and 3; with 3 members 0 gives 0 and 1, 1 gives 2 and 2 gives 3; with 4 members
    /// the plate equals the number.
    /// </summary>
    void SetPlayerBrother()
    {
        if (PlayerElements != null)
        {
            for (int i = 0; i < PlayerBrotherIcons.Length; i++)
            {
                PlayerBrotherIcons[i].SetActive(false);
            }
        }

        int lobbyNum = MultiplayerSystem.Lobby.GetLobbyUserNum();
        if (lobbyNum == 1 && m_isHost)
        {
            for (int i = 0; i < 2; i++)
            {
                if (MultiplayerSystem.Lobby.HasMyBrother())
                {
                    PlayerBrotherIcons[i].SetActive(true);
                    PlayerBrotherIcons[i].GetComponent<UISprite>().spriteName = HOST_BROTEHR_ICON_NAME;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_listLobbyInfo.Count; i++)
            {
                if (m_listLobbyInfo[i] != null)
                {
                    int playerNumber = MultiplayerSystem.Lobby.GetPlayerNum(m_listLobbyInfo[i].UserID);
                    Debug.LogWarning("player ID ===== " + m_listLobbyInfo[i].UserID + " , playerNumber ===== " + playerNumber);

                    // An unmatched player number leaves start and end at 0, so no plate is
                    // touched.
                    int start = 0;
                    int end = 0;
                    switch (lobbyNum)
                    {
                        case 2:
                            if (playerNumber == 0)
                            {
                                start = 0;
                                end = 2;
                            }
                            else if (playerNumber == 1)
                            {
                                start = 2;
                                end = 4;
                            }
                            for (int j = start; j < end; j++)
                            {
                                SetBrotherPlayerInfo(j, i);
                            }
                            break;
                        case 3:
                            if (playerNumber == 0)
                            {
                                start = 0;
                                end = 2;
                            }
                            else if (playerNumber == 1)
                            {
                                start = 2;
                                end = 3;
                            }
                            else if (playerNumber == 2)
                            {
                                start = 3;
                                end = 4;
                            }
                            for (int j = start; j < end; j++)
                            {
                                SetBrotherPlayerInfo(j, i);
                            }
                            break;
                        case 4:
                            SetBrotherPlayerInfo(playerNumber, i);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The host's plate gets the host icon when the local host has a brother or the host is the
    /// user's brother, and is otherwise left as it is. Another member's plate gets the brother icon
    /// when they are the user's brother, or when it is the user's own plate and the user has a
    /// brother; otherwise it is hidden.
    /// </summary>
    void SetBrotherPlayerInfo(int _playerIndex, int _userIndex)
    {
        Debug.LogWarning("_playerIndex" + _playerIndex + " , _userIndex = " + _userIndex);

        if (m_listLobbyInfo[_userIndex].UserID == MultiplayerSystem.Lobby.GetHostID())
        {
            if ((m_isHost && MultiplayerSystem.Lobby.HasMyBrother()) || MultiplayerSystem.Lobby.IsMyBrother(m_listLobbyInfo[_userIndex].UserID))
            {
                PlayerBrotherIcons[_playerIndex].GetComponent<UISprite>().spriteName = HOST_BROTEHR_ICON_NAME;
                PlayerBrotherIcons[_playerIndex].SetActive(true);
            }
        }
        else if (MultiplayerSystem.Lobby.IsMyBrother(m_listLobbyInfo[_userIndex].UserID) || (m_listLobbyInfo[_userIndex].UserID == m_myId && MultiplayerSystem.Lobby.HasMyBrother()))
        {
            PlayerBrotherIcons[_playerIndex].GetComponent<UISprite>().spriteName = GUEST_BROTHER_ICON_NAME;
            PlayerBrotherIcons[_playerIndex].SetActive(true);
        }
        else
        {
            PlayerBrotherIcons[_playerIndex].SetActive(false);
        }
    }

    /// <summary>
    /// Nickname step of the tutorial. It cancels any pending waitFrame, marks the step done and
    /// shows the prompt; tapping it closes the overlay and schedules NickNameTutorial for the next
    /// frame end.
    /// </summary>
    void PopUpNickNameTutorial()
    {
        try
        {
            StopCoroutine("waitFrame");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        TutorialOverlayManager overlay = UIManager.ShowOverlay("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager>();
        MultiplayerSystem.Instance.isDoneNickNameTutorial = true;
        string message = UIManager.LocalizeKey("TUTORIAL_NICKNAME");
        overlay.ShowMessage(message, TutorialOverlayManager.Middle, true);
        overlay.OnTap = () =>
        {
            UIManager.CloseOverlay("TutorialOverlay");
            try
            {
                System.Action action = NickNameTutorial;
                StartCoroutine("waitFrame", (object)action);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        };
    }

    /// <summary>
    /// Finds the user's seat and holder, records the tutorial step on the server and in local data,
    /// and opens the name editor. When the editor closes with a non-empty name label, the user's
    /// holder is renamed; then the join step is scheduled.
    /// </summary>
    void NickNameTutorial()
    {
        try
        {
            StopCoroutine("waitFrame");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        Debug.Log("nick name tutorial start");

        int row = 0;
        int holder = 0;
        int seen = 0;
        // The seat is the user's index in the seat list and the holder index counts the occupied
        // seats before it: seats host, empty, user give row 2 and holder 1. If the user is not
        // found, both stay 0.
        for (int i = 0; i < m_listLobbyInfo.Count; i++)
        {
            if (m_listLobbyInfo[i] != null && m_listLobbyInfo[i].UserID == NpOAuthController.getUserId())
            {
                row = i;
                holder = seen;
                break;
            }
            if (m_listLobbyInfo[i] != null)
            {
                seen++;
            }
        }

        APIAccessParameter param = new APIAccessParameter();
        param.m_nTutorialStep = 65537;
        APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, param, null, null, null);
        DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Nickname);

        Debug.Log("player row : " + row);

        UIManager.ShowModal("PopupNameEdit", null, (dict) =>
        {
            GameObject nameObject = GameObject.Find("T_NameChange");
            string nickName = string.Empty;
            if (nameObject != null)
            {
                nickName = nameObject.GetComponent<UILabel>().text;
            }

            if (nickName != null && nickName.Length > 0)
            {
                Debug.Log("nickname is " + nickName);
                // The user's own holder is renamed with the stored user name, not with the label
                // text.
                m_playerList[holder].SetPlayerName(row + 1, masterDataManager.Instance.userDataInfo.Name);
            }

            try
            {
                System.Action action = GuestJoinTutorial;
                StartCoroutine("waitFrame", (object)action);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }, false);
    }

    /// <summary>
    /// Join step of the tutorial: it shows its message; tapping closes the overlay, restores the
    /// waiting overlays and schedules ShowHand for the next frame end.
    /// </summary>
    void GuestJoinTutorial()
    {
        Debug.Log("guest join tutorial start!!!");
        try
        {
            StopCoroutine("waitFrame");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        string message = UIManager.LocalizeKey("TUTORIAL_MULTI1");
        TutorialOverlayManager overlay = UIManager.ShowOverlay("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager>();
        overlay.ShowMessage(message, TutorialOverlayManager.Middle, true);
        overlay.OnTap = () =>
        {
            UIManager.CloseOverlay("TutorialOverlay");
            try
            {
                ON_waitingDialog();
                System.Action action = ShowHand;
                StartCoroutine("waitFrame", (object)action);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        };
    }

    /// <summary>
    /// Points the tutorial hand at the user's monster. It finds the seat and holder the same way as
    /// NickNameTutorial and places the cursor at that holder's monster position for the row. Then
    /// it saves the sub-step and reserves the server step call.
    /// </summary>
    void ShowHand()
    {
        TutorialOverlayManager overlay = UIManager.ShowOverlay("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager>();

        int row = 0;
        int holder = 0;
        if (m_playerList != null)
        {
            int seen = 0;
            for (int i = 0; i < m_listLobbyInfo.Count; i++)
            {
                if (m_listLobbyInfo[i] != null && m_listLobbyInfo[i].UserID == NpOAuthController.getUserId())
                {
                    row = i;
                    holder = seen;
                    break;
                }
                if (m_listLobbyInfo[i] != null)
                {
                    seen++;
                }
            }
        }

        Vector3 pos = m_playerList[holder].getTutorialMonsterPosition(row);
        Debug.Log("pos = " + pos);
        overlay.ShowCursor(pos, 2);

        DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Multiplayer);
        APIAccessParameter param = new APIAccessParameter();
        param.m_nTutorialStep = 65538;
        APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, param, null, null, null);
    }
}
