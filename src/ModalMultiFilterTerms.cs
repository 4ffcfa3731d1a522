/*
 * Runs a room-settings modal for creating a multiplayer lobby. The player picks a room type (free
 * or weak-attribute limited), a skill mood, a friends-only toggle and a message. CreateLobby
 * writes these into MultiplayerSystem.Lobby, saves the message to prefs and invokes the callback
 * handed in through Initialize. Initialize must run first: it caches the check-mark, sprite and
 * button components that the click handlers restyle, then applies the defaults of free room and
 * middle mood. The isClicking flag is shared by most handlers so they drop input while another
 * action is in progress. Hide resets the multiplayer state and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ModalMultiFilterTerms : UIWindow
{
    /// <summary>
    /// The numeric values are not ordered by skill. Each one is used directly as the index into the
    /// three-element mood arrays, so MIDDLE maps to slot 0, BEGINNER to slot 1 and ADVANCED to slot
    /// 2.
    /// </summary>
    public enum Mood
    {
        BEGINNER = 1,
        MIDDLE = 0,
        ADVANCED = 2,
    }

    private string _RoomMessage;
    private bool isFreeClicked = false;
    private bool isWeakClicked = false;
    /// <summary>
    /// isClicking is the shared guard that makes handlers return early. CreateLobby sets it and
    /// leaves it set until Hide clears it.
    /// </summary>
    private bool isClicking = false, isFriendOnly = false;

    [SerializeField]
    private GameObject FreeRoom;
    private GameObject FreeRoomSwitch;

    [SerializeField]
    private GameObject WeakAttr;
    private GameObject WeakAttrSwitch;
    /// <summary>
    /// Both are -1 until Initialize applies the defaults. roomPreference then becomes 0 for free or
    /// 1 for weak-attribute rooms, roomMood holds a Mood value, and both are passed to
    /// SetRoomDetail in CreateLobby.
    /// </summary>
    private int roomPreference = -1, roomMood = -1;


    [SerializeField]
    private UILabel RoomMessageLabel;
    [SerializeField]
    private UIInput RoomMessageInput;

    [SerializeField]
    private GameObject FriendOnlyButton;
    private GameObject FriendOnlyCheckMark;
    private UISprite FrinedOnlySprite;
    private UIButton FriendOnlyUIButton;

    [SerializeField]
    private GameObject[] MoodButtons = new GameObject[3];

    /// <summary>
    /// Filled in Initialize from the child and components of the MoodButtons entry at the same
    /// index. A slot stays null when its button is missing, and ChangeMoodCheck skips such slots.
    /// </summary>
    private GameObject[] MoodCheckMarks = new GameObject[3];
    private UIButton[] MoodUIButtons = new UIButton[3];
    private UISprite[] MoodSprites = new UISprite[3];
    private string CheckMarkObjectName = "CheckMark";
    private string CheckedSpriteName = "Button_Square_Alt";
    private string UnClickSpriteName = "Button_Square_Normal";

    /// <summary>
    /// Resolves the message lazily: a cached non-empty value wins, then the saved prefs value, then
    /// the localized default.
    /// </summary>
    private string RoomMessage
    {
        get
        {
            if (string.IsNullOrEmpty(_RoomMessage))
            {
                string msg = RoomMessagePrefs;
                _RoomMessage = (!string.IsNullOrEmpty(msg)) ? msg : RoomMessageDefault;
            }
            return _RoomMessage;
        }

        set
        {
            // Assigning null or an empty string stores the localized default instead, so
            // submitting an empty input brings the default text back.
            _RoomMessage = (!string.IsNullOrEmpty(value)) ? (value) : RoomMessageDefault;
        }
    }

    /// <summary>
    /// Reads and writes the persisted message; every write saves prefs immediately.
    /// </summary>
    private string RoomMessagePrefs
    {
        get
        {
            return TeldevoPrefs.GetString(TeldevoPrefs.GKEY.MULTI_MESSAGE);
        }

        set
        {
            TeldevoPrefs.SetData(TeldevoPrefs.GKEY.MULTI_MESSAGE, value);
            TeldevoPrefs.Save();
        }
    }

    private string RoomMessageDefault
    {
        get
        {
            return UIManager.LocalizeKey("MULTI_ROOM_MESSAGE_DEFAULT", null);
        }
    }

    private System.Action<Dictionary<string, object>> createLobby_CallBack = null;

    /// <summary>
    /// Reads an optional createLobbyCallBack from data; without it, CreateLobby only hides the
    /// window.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if (data != null)
        {
            if (data.ContainsKey("createLobbyCallBack"))
            {
                createLobby_CallBack = data["createLobbyCallBack"] as System.Action<Dictionary<string, object>>;
            }
        }

        // The flags must be cleared before OnClickedFreeRoom and Middle run below. Those methods
        // return early while isClicking or isFreeClicked is still set from an earlier showing.
        isFreeClicked = false;
        isWeakClicked = false;
        isClicking = false;
        isFriendOnly = false;

        MultiplayerSystem.Lobby.AddCloseCallBack(this.Hide);

        if (MoodButtons != null)
        {
            // Uses each enum value's integer as the array slot. The bounds and null checks skip
            // buttons that are not assigned in the inspector.
            foreach (Mood mood in Enum.GetValues(typeof(Mood)))
            {
                int index = (int)mood;
                if ((index > -1) && (index < MoodButtons.Length) && (MoodButtons[index] != null))
                {
                    MoodCheckMarks[index] = MoodButtons[index].transform.FindChild(CheckMarkObjectName).gameObject;
                    MoodSprites[index] = MoodButtons[index].GetComponent<UISprite>();
                    MoodUIButtons[index] = MoodButtons[index].GetComponent<UIButton>();
                }
            }
        }

        if (FriendOnlyButton != null)
        {
            FriendOnlyCheckMark = FriendOnlyButton.transform.FindChild(CheckMarkObjectName).gameObject;
            FrinedOnlySprite = FriendOnlyButton.GetComponent<UISprite>();
            FriendOnlyUIButton = FriendOnlyButton.GetComponent<UIButton>();

            // Starts unchecked, to match isFriendOnly being false.
            if (FriendOnlyCheckMark != null)
            {
                FriendOnlyCheckMark.SetActive(false);
                FrinedOnlySprite.spriteName = UnClickSpriteName;
                FriendOnlyUIButton.normalSprite = UnClickSpriteName;
            }
        }

        // Applies the defaults of free room type and middle mood, restyling the buttons to match.
        OnClickedFreeRoom();
        Middle();

        // Reading RoomMessage here pulls the saved or default message into both the label and the
        // input.
        UIUtil.SetText(RoomMessageLabel, RoomMessage);
        RoomMessageInput.value = RoomMessage;
    }

    /**
     *	部屋タイプ：フリーボタンクリック
     *
     **/

    public void OnClickedFreeRoom()
    {
        // Clicking the already-selected type does nothing, so the two room types behave as radio
        // buttons.
        if (isClicking || isFreeClicked)
        {
            return;
        }
        isClicking = true;


        roomPreference = 0;
        isFreeClicked = true;
        isWeakClicked = false;

        ChangeRoomPreference();
        Debug.Log("free clicked!");
        isClicking = false;
    }

    /**
     *	部屋タイプ：弱点属性限定クリック
     *
     **/
    public void OnClickedWeakAttrRoom()
    {
        if (isClicking || isWeakClicked)
        {
            return;
        }

        isClicking = true;
        roomPreference = 1;
        isFreeClicked = false;
        isWeakClicked = true;

        ChangeRoomPreference();
        Debug.Log("weak clicked!");
        isClicking = false;
    }

    /**
     *	部屋タイプ変更メソッド
     *
     **/
    private void ChangeRoomPreference()
    {
        // Restyles both buttons from their flags, so exactly one shows the checked sprite and
        // check mark.
        _ChangeRoomPreference(WeakAttr, isWeakClicked);
        _ChangeRoomPreference(FreeRoom, isFreeClicked);
    }

    /// <summary>
    /// Does nothing unless the object carries both a UISprite and a UIButton; the CheckMark child
    /// is then toggled to match the flag.
    /// </summary>
    private void _ChangeRoomPreference(GameObject _buttonObj, bool _isActive)
    {
        if (_buttonObj == null)
        {
            return;
        }

        UISprite sprite = _buttonObj.GetComponent<UISprite>();
        UIButton button = _buttonObj.GetComponent<UIButton>();

        if (sprite != null && button != null)
        {
            sprite.spriteName = (_isActive) ? CheckedSpriteName : UnClickSpriteName;
            button.normalSprite = (_isActive) ? CheckedSpriteName : UnClickSpriteName;
            _buttonObj.transform.FindChild(CheckMarkObjectName).gameObject.SetActive(_isActive);
        }
    }

    //初心者を選択
    public void BeginnerOK()
    {
        if (isClicking)
        {
            return;
        }


        // Mood.BEGINNER is 1, so the check mark at slot 1 of the mood arrays is shown.
        roomMood = (int)Mood.BEGINNER;

        ChangeMoodCheck(roomMood);
        isClicking = false;
    }

    //中級者を選択
    public void Middle()
    {
        if (isClicking)
        {
            return;
        }
        roomMood = (int)Mood.MIDDLE;
        ChangeMoodCheck(roomMood);

        isClicking = false;
    }

    //上級者を選択
    public void Advanced()
    {
        if (isClicking)
        {
            return;
        }

        roomMood = (int)Mood.ADVANCED;

        ChangeMoodCheck(roomMood);
        isClicking = false;
    }

    public void FriendOnlyRoom()
    {
        if (isClicking)
        {
            return;
        }

        // Toggles on each call. The sprite name set when checked is the same string as
        // CheckedSpriteName.
        isFriendOnly = !isFriendOnly;

        if (FriendOnlyCheckMark != null)
        {
            FriendOnlyCheckMark.SetActive(isFriendOnly);
            if (isFriendOnly)
            {
                FrinedOnlySprite.spriteName = "Button_Square_Alt";
                FriendOnlyUIButton.normalSprite = "Button_Square_Alt";
            }
            else
            {
                FrinedOnlySprite.spriteName = UnClickSpriteName;
                FriendOnlyUIButton.normalSprite = UnClickSpriteName;
            }
        }
        isClicking = false;
    }

    /// <summary>
    /// Unchecks every cached slot first, then checks the one at _moodIndex, leaving a single mood
    /// selected. For example, Advanced passes 2, which clears slots 0 and 1 and checks slot 2.
    /// </summary>
    private void ChangeMoodCheck(int _moodIndex)
    {

        if (MoodCheckMarks != null)
        {
            for (int i = 0; i < MoodCheckMarks.Length; i++)
            {
                if (MoodCheckMarks[i] != null)
                {
                    MoodCheckMarks[i].SetActive(false);
                    MoodSprites[i].spriteName = UnClickSpriteName;
                    MoodUIButtons[i].normalSprite = UnClickSpriteName;
                }
            }
        }

        if (MoodCheckMarks != null && MoodCheckMarks[_moodIndex] != null)
        {
            MoodCheckMarks[_moodIndex].SetActive(true);
            MoodSprites[_moodIndex].spriteName = CheckedSpriteName;
            MoodUIButtons[_moodIndex].normalSprite = CheckedSpriteName;
        }
    }

    /// <summary>
    /// Used to hide through code.
    /// </summary>
    public override void Hide()
    {
        // Closes lobby join roles, marks multiplayer as not in use, resets the game socket and
        // removes the spinner overlay before hiding. An exception is logged, and every step after
        // the one that threw is skipped, including base.Hide.
        try
        {
            MultiplayerSystem.Lobby.CloseRolesFromJoin();
            MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
            MultiplayerSystem.Instance.ResetGameSocket();
            UIManager.CloseOverlay("SpinnerBottomLeft");
            base.Hide();
            if (isClicking)
            {
                isClicking = false;
            }
        }
        catch (Exception e)
        {

            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Hides unless a click is being processed.
    /// </summary>
    public void TouchHide()
    {
        // Ignored while a click is being handled, so back and outside touches cannot close the
        // modal mid-action.
        if (isClicking)
        {
            return;
        }
        this.Hide();
    }

    /// <summary>
    /// On the back button, hide this.
    /// </summary>
    public override void OnBack()
    {
        TouchHide();
    }


    public void CreateLobby()
    {
        if (isClicking)
        {
            return;
        }
        Debug.Log("CreateLobby called");
        // The callback runs at most once because it is cleared after the call, so a later
        // CreateLobby falls to the else branch and hides the window. isClicking stays set, so
        // further clicks are ignored until Hide clears it.
        if (createLobby_CallBack != null)
        {
            isClicking = true;

            // Friends-only selects a private room, otherwise the room is public. These flags and
            // the room detail are written before the callback is invoked.
            MultiplayerSystem.Lobby.IsPublicRoom = !isFriendOnly;
            MultiplayerSystem.Lobby.IsPrivateRoom = isFriendOnly;
            MultiplayerSystem.Lobby.IsLINERoom = false;

            MultiplayerSystem.Lobby.ResetRoomDetail();
            MultiplayerSystem.Lobby.SetRoomDetail(roomMood, roomPreference, RoomMessage);

            // Persists the current message so the next Initialize can restore it.
            RoomMessagePrefs = RoomMessage;

            createLobby_CallBack(null);
            createLobby_CallBack = null;
        }
        else
        {
            Debug.Log("call back is null");
            this.Hide();
        }
    }

    public void OnRoomMessageSubmit()
    {
        // Newlines are stripped, and the setter swaps an empty result for the default. That stored
        // value is written back so the input shows it.
        RoomMessage = RoomMessageInput.value.Replace("\n", string.Empty);
        RoomMessageInput.value = RoomMessage;
    }
}
