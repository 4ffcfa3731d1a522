/*
 * Drives the tutorial overlay window, which shows indexed message boards, pointer cursors and
 * several fixed dialog boards: common, small, large and trading-card. Battle patterns map through
 * two parallel arrays to a localization key and a texture name, so a pattern can fill the common
 * or large board. A tap on a board reaches `OnTap` only through `OnTapBoard`, which ignores taps
 * until a lock duration has passed since the last show or accepted tap. Any show call marks the
 * overlay DISPLAYING, and `HideBoard` marks it CLOSED and deactivates the boards.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialOverlayManager : UIWindow {

    /// <summary>
    /// Each value's integer is used as an index into `KeyForPattern` and `ImgPathForPattern`, and
    /// both hold 23 entries in the same order. A new value needs an entry at the same position in
    /// both arrays.
    /// </summary>
    public enum BATTLE_PATTERN {
        PATTERN_1,  // Battle_Tutorial_1
        PATTERN_2,  // Battle_Tutorial_2
        PATTERN_3,  // Battle_Tutorial_2
        PATTERN_4,  // Battle_Tutorial_2
        PATTERN_5,  // Battle_Tutorial_3
        PATTERN_6,  // tutorial_awake
        PATTERN_7,  // Battle_Tutorial_4
        PATTERN_8,  // tutorial_autoplay
        PATTERN_9,  // Battle_Tutorial_5
        PATTERN_10, // tutorial_charge
        PATTERN_11, // tutorial_presage
        PATTERN_12, // Battle_Tutorial_6
        PATTERN_13, // Battle_Tutorial_5
        PATTERN_14, // tutorial_autoplay2
        PATTERN_15, // tutorial_autoplay3
        ARENA_BATTLE1, // hdr_004
        ARENA_BATTLE2, // hdr_005
        ARENA_BATTLE3, // hdr_006
        PATTERN_16,    // Battle_Tutorial_7
        PATTERN_17,    // Battle_Tutorial_11
        PATTERN_18,    // Battle_Tutorial_8
        PATTERN_19,    // Battle_Tutorial_12
        PATTERN_20,    // Battle_Tutorial_9
    }

    /// <summary>
    /// Base keys passed to `UIManager.LocalizeTitleKey` with "TITLE" and to `UIManager.LocalizeKey`
    /// with "TUTORIAL".
    /// </summary>
    private string[] KeyForPattern = new string[] {
        "BATTLE_TUTORIAL_1_1",
        "BATTLE_TUTORIAL_1_3",
        "BATTLE_TUTORIAL_1_4",
        "BATTLE_TUTORIAL_1_5",
        "BATTLE_TUTORIAL_2_1",
        "BATTLE_TUTORIAL_2_2",
        "BATTLE_TUTORIAL_3_1",
        "BATTLE_TUTORIAL_3_2",
        "BATTLE_TUTORIAL_1_2_1",
        "BATTLE_TUTORIAL_4",
        "BATTLE_TUTORIAL_2_3",
        "BATTLE_TUTORIAL_1_6",
        "BATTLE_TUTORIAL_1_5_1",
        "BATTLE_TUTORIAL_3_3",
        "BATTLE_TUTORIAL_10_1",
        "ARENA_TUTORIAL_BATTLE1",
        "ARENA_TUTORIAL_BATTLE2",
        "ARENA_TUTORIAL_BATTLE3",
        "BATTLE_TRANSTUTO_01",
        "BATTLE_TRANSTUTO_02",
        "BATTLE_TRANSTUTO_03",
        "BATTLE_TRANSTUTO_05",
        "BATTLE_TRANSTUTO_06",
    };

    /// <summary>
    /// Texture names passed to `AssetManager.Tutorial.GetTexture`.
    /// </summary>
    private string[] ImgPathForPattern = new string[] {
        "Battle_Tutorial_1",
        "Battle_Tutorial_2",
        "Battle_Tutorial_2",
        "Battle_Tutorial_2",
        "Battle_Tutorial_3",
        "tutorial_awake",
        "Battle_Tutorial_4",
        "tutorial_autoplay",
        "Battle_Tutorial_5",
        "tutorial_charge",
        "tutorial_presage",
        "Battle_Tutorial_6",
        "Battle_Tutorial_5",
        "tutorial_autoplay2",
        "tutorial_autoplay3",
        "hdr_004",
        "hdr_005",
        "hdr_006",
        "Battle_Tutorial_7",
        "Battle_Tutorial_11",
        "Battle_Tutorial_8",
        "Battle_Tutorial_12",
        "Battle_Tutorial_9",
    };

    /// <summary>
    /// Indices into `Cursors`. `ConstructTutorialData` defaults to Tap, and `ShowCursor` defaults
    /// to TapR.
    /// </summary>
    public const int TapR = 0;
    public const int Hand = 1;
    public const int Tap = 2;
    [SerializeField]
    private GameObject[] Boards;
    [SerializeField]
    private GameObject[] Cursors;
    /// <summary>
    /// Indices into `Boards`. A BoardType outside the array throws IndexOutOfRangeException in
    /// `ShowMessage` and `GetBoard`.
    /// </summary>
    public static readonly int Top = 0;
    public static readonly int Middle = 1;
    public static readonly int Bot = 2;
    public static readonly int Center = 3;
    public static readonly int Large = 4;

    [SerializeField]
    private Vector3 TweenAmount;

    [SerializeField]
    private GameObject CommonBoard;
    [SerializeField]
    private UILabel CommonTitle;
    [SerializeField]
    private UITexture CommonImage;
    [SerializeField]
    private UILabel CommonMessage;

    [SerializeField]
    private GameObject CommonBoardSmall;
    [SerializeField]
    private UITexture CommonImageSmall;
    [SerializeField]
    private UILabel CommonMessageSmall;

    [SerializeField]
    private GameObject CommonBoardLarge;

    [SerializeField]
    private GameObject MultiButtonArea;
    [SerializeField]
    private GameObject MultiButton;
    [SerializeField]
    private GameObject TwitterButton;
    [SerializeField]
    private GameObject FriendButton;

    [SerializeField]
    private GameObject DailyDropArea;
    [SerializeField]
    private UILabel BattleLargeText;
    [SerializeField]
    private UILabel TWBoradText;
    [SerializeField]
    private GameObject TWBorad;

    public delegate void CallBackOnTap();

    public enum OverlayState
    {
        CLOSED,
        DISPLAYING
    }

    /// <summary>
    /// Extra lock seconds set by each `ShowCommonBoard` call. The value persists until the next
    /// such call.
    /// </summary>
    private float m_addDisableDuration;
    
    /// <summary>
    /// The constant is divided by 10000. For example, a stored 15000 with no extra gives a
    /// 1.5-second lock.
    /// </summary>
    private float DisableDuration { get { return masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.SUB_TUTORIAL_LOCK_DURATION, string.Empty) / 10000f + m_addDisableDuration;} }
    
    /// <summary>
    /// The label that `PrepareLabel` last found. It keeps its old reference if a later search finds
    /// nothing.
    /// </summary>
    private UILabel TextLabel;

    private OverlayState m_overlayState;

    /// <summary>
    /// Assigned from the Initialize data, or replaced by `ShowCommonBoardLarge`, and invoked only
    /// through `OnTapBoard`.
    /// </summary>
    public CallBackOnTap OnTap;
    public CallBackOnTap TW_OkButton;
    public CallBackOnTap TW_CancelButton;
    /// <summary>
    /// Reset by `ShowMessage`, by `ShowCommonBoard` and by every accepted tap. `OnTapBoard`
    /// measures the lock from this time.
    /// </summary>
    private float LastTappedTime;

    public bool GachaTappedOnTutorial; // ガチャチュートリアルでガチャを押したかどうかを判定

    /// <summary>
    /// Set by `ShowCommonBoardSmall` and not cleared by `HideBoard`. `IsActiveIslandInfoBoard` also
    /// checks the board, so a stale value has no effect once the board is hidden.
    /// </summary>
    private bool m_isIsland = false;

    /// <summary>
    /// Null data skips all setup, leaving boards and cursors as they were.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if (data != null)
        {
            ConstructTutorialData(data);
        }
    }

    public OverlayState GetOverlayState() {
        return m_overlayState;
    }


    public void ResetOverlayState() {
        m_overlayState = OverlayState.CLOSED;
    }

    /// <summary>
    /// The message appears only when both TutorialMessage and BoardType are present, and the casts
    /// throw if BoardType isn't a boxed int or CursorPos isn't a Vector3. A cursor is shown after
    /// the message, and `ShowCursor` closes the BlackSheet that `ShowMessage` opened. Without
    /// CursorPos every cursor is hidden. `OnTap` is replaced only when CallBackOnTap is supplied.
    /// </summary>
    private void ConstructTutorialData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("TutorialMessage") && data.ContainsKey("BoardType"))
        {
            string Message = (string)data["TutorialMessage"];
            int BoardType = (int)data["BoardType"];
            ShowMessage(Message, BoardType);
        }
        if (data.ContainsKey("CursorPos"))
        {
            int CursorType = Tap;
            if (data.ContainsKey("CursorType"))
            {
                CursorType = (int)data["CursorType"];
            }

            ShowCursor((Vector3)data["CursorPos"], CursorType);
        }
        else
        {
            HideCursors();
        }

        if (data.ContainsKey("CallBackOnTap"))
        {
            OnTap = (CallBackOnTap)data["CallBackOnTap"];
        }
    }

    /// <summary>
    /// Other boards stay as they are. An empty message keeps the label's existing text.
    /// </summary>
    public void ShowMessage(string Message, int BoardType, bool BlackSheetOn = true)
    {
        HideCursors();
        LastTappedTime = Time.realtimeSinceStartup;

        if (BlackSheetOn)
            UIManager.ShowOverlay("BlackSheet");

        Boards[BoardType].SetActive(true);
        
        PrepareLabel(Boards[BoardType].transform);
        if (TextLabel != null && Message != string.Empty)
        {
            TextLabel.text = Message;
        }

        // シーン変更音の再生
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);

        m_overlayState = OverlayState.DISPLAYING;
    }

    /// <summary>
    /// Depth-first search through the whole subtree. When several children are named TutorialText,
    /// the last one visited wins.
    /// </summary>
    private void PrepareLabel(Transform Parent)
    {
        foreach (Transform child in Parent)
        {
            if (child.gameObject.name == "TutorialText")
            {
                TextLabel = child.GetComponent<UILabel>();
            }
            PrepareLabel(child);
        }
    }

    #region Trading Card Screens

    /// <summary>
    /// Shows the trading-card board without resetting the tap lock or `OnTap`. Its buttons route to
    /// `TW_OkButton` and `TW_CancelButton`.
    /// </summary>
    public void TW_Show_Buy_Borad(string text)
    {
        HideCursors();
        UIUtil.SetActive( TWBorad ,true);
        TWBoradText.text = text;
        UIManager.ShowOverlay("BlackSheet");

        m_overlayState = OverlayState.DISPLAYING;
    }

    /// <summary>
    /// Does nothing while the callback is unassigned. `TWCancelButton` below works the same way.
    /// </summary>
    public void TWBuyButton()
    {
        if (TW_OkButton != null)
        {
            TW_OkButton();
        }
    }

    public void TWCancelButton()
    {
        if (TW_CancelButton != null)
        {
            TW_CancelButton();
        }
    }
    #endregion

    /// <summary>
    /// Does not hide the other cursors. Callers that need a single cursor call `HideCursors` first.
    /// </summary>
    public void ShowCursor(Vector3 Position, int CursorType = TapR)
    {
        UIManager.CloseOverlay("BlackSheet");
        Cursors[CursorType].transform.localPosition = Position;
        Cursors[CursorType].SetActive(true);
    }

    /// <summary>
    /// Unlike `ShowMessage`, this writes even an empty string.
    /// </summary>
    public void UpdateMessage(string Message)
    {
        if (TextLabel != null)
        {
            TextLabel.text = Message;
        }
    }

    /// <summary>
    /// Only the board at BoardType stays active, and `TextLabel` is searched for inside it.
    /// </summary>
    public void ChangeBoard(int BoardType)
    {
        for (int i = 0; i < Boards.Length; i++)
        {
            if (i == BoardType)
            {
                Boards[i].SetActive(true);
                PrepareLabel(Boards[i].transform);
            }
            else
            {
                Boards[i].SetActive(false);
                ClearText();
            }
        }
    }

    /// <summary>
    /// Hides cursors, text and boards before the base teardown runs.
    /// </summary>
    public override void OnFinal()
    {
        HideCursors();
        ClearText();
        HideBoard();
        base.OnFinal();
    }

    public void HideCursors()
    {
        foreach (GameObject Cursor in Cursors)
        {
            Cursor.SetActive(false);
        }
    }

    public void ClearText()
    {
        if (TextLabel != null)
            TextLabel.text = string.Empty;
    }

    /// <summary>
    /// Cursors and `TextLabel` are left alone. `HideCommonBoard` and `HideCommonBoardSmall` each
    /// call `Resources.UnloadUnusedAssets`, so every hide triggers that unload twice.
    /// </summary>
    public void HideBoard(bool AlphaReset = true)
    {
        ResetOverlayState();

        HideCommonBoard();
        HideCommonBoardSmall();
		HideCommonBoardLarge();

        UIUtil.SetActive(TWBorad,false);
        UIManager.CloseOverlay("BlackSheet");
        foreach (GameObject Board in Boards)
        {
            Board.SetActive(false);
        }

    }

    /// <summary>
    /// Example: with a 1.5-second lock, a tap 1.0 s after the board appears is ignored. A tap at
    /// 2.0 s runs `OnTap` and restarts the timer.
    /// </summary>
    public void OnTapBoard()
    {
        if (OnTap != null)
        {
            if (Time.realtimeSinceStartup - LastTappedTime > DisableDuration)
            {
                LastTappedTime = Time.realtimeSinceStartup;
                OnTap();
            }
        }
    }

    public GameObject GetBoard(int BoardType) {
        return Boards[BoardType];
    }

    /// <summary>
    /// Expects a direct child named TabS carrying a BoxCollider. A missing child or collider raises
    /// an exception.
    /// </summary>
    public BoxCollider GetBoardCollider(int BoardType) {
        GameObject TargetBoard = GetBoard(BoardType);
        Transform m_texture = TargetBoard.transform.Find("TabS");
        return m_texture.GetComponent<BoxCollider>();
    }
    
    /// <summary>
    /// The BlackSheet is off by default. The large battle text is hidden unless requested. The tap
    /// lock restarts with `_addDisableDuration` added.
    /// </summary>
    public void ShowCommonBoard(string Title, string Image, string Message, bool BlackSheetOn = false, bool ShowLargeText = false, float _addDisableDuration = 0f)
    {
        HideCursors();
		if(BattleLargeText != null){
			BattleLargeText.gameObject.SetActive(false);
			if (ShowLargeText)
				BattleLargeText.gameObject.SetActive(true);
		}
        CommonBoard.SetActive(true);
        if (BlackSheetOn)
            UIManager.ShowOverlay("BlackSheet");

        CommonTitle.text = Title;
        SetTutorialTexture(Image, CommonImage);
        CommonMessage.text = Message;

        m_addDisableDuration = _addDisableDuration;
        LastTappedTime = Time.realtimeSinceStartup;

        // シーン変更音の再生
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);

        m_overlayState = OverlayState.DISPLAYING;
    }

    /// <summary>
    /// Shows the localized title, message and image for the pattern, with no BlackSheet and no
    /// extra lock.
    /// </summary>
    public void ShowCommonBoardForBattle(BATTLE_PATTERN Pattern, bool ShowLargeText = false)
    {
        int PatternNumber = (int)Pattern;
        string TitleMessage = UIManager.LocalizeTitleKey(KeyForPattern[PatternNumber], "TITLE");
        string ImgPath = ImgPathForPattern[PatternNumber];
        string MainMessage = UIManager.LocalizeKey(KeyForPattern[PatternNumber], "TUTORIAL");
        bool _isShowLargeText = ShowLargeText;

        ShowCommonBoard(
            TitleMessage,
            ImgPath,
            MainMessage,
            false,
            _isShowLargeText,
            0f
        );
    }
    
    //Strings.OverlayKey.GACHA_MERCHANT_SUCCESS_1_7
    public void GachaMerchantSuccess()
    {
        GachaTappedOnTutorial = false;  // ショップクリエイターはイベント処理じゃないので、チュートリアルを走らせる

        // The merchant popup opens only when master data holds a non-empty merchant item list.
        HideBoard();

        if (masterDataManager.Instance.secretGachaMerchantInfo != null && masterDataManager.Instance.secretGachaMerchantInfo.ItemList != null && masterDataManager.Instance.secretGachaMerchantInfo.ItemList.Count > 0) {
            UIManager.ShowModal("PopupGachaMerchant");
        }
    }
    
    //Strings.OverlayKey.GACHA_MERCHANT_FAIL_1_7
    public void GachaMerchantFail()
    {
        // Same reset and hide as the success path, without a popup.
        GachaTappedOnTutorial = false;

        HideBoard();
    }

    /// <summary>
    /// Always turns on the BlackSheet. `UseModalSound` chooses between the modal-open sound and the
    /// scene-change effect. `ForceHide` is not read here.
    /// </summary>
    public void ShowCommonBoardSmall(string Image, string Message, bool UseModalSound=false, bool ShowMultiButtonArea=false, bool ShowFriendButton = false, bool IsIsland = false, bool ForceHide = false, bool TwitterBtn = false)
    {
        HideCursors();
        CommonBoardSmall.SetActive(true);
        UIManager.ShowOverlay("BlackSheet");

        SetTutorialTexture(Image, CommonImageSmall);
        CommonMessageSmall.text = Message;

        if (UseModalSound) {
            UIBridgeCode.PlayDefaultOpenModalSound();
        } else {
            // シーン変更音の再生
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);
        }

        m_isIsland = IsIsland;

        ToogleIslandButtons(ShowMultiButtonArea, ShowFriendButton, TwitterBtn);

        m_overlayState = OverlayState.DISPLAYING;
    }

    /// <summary>
    /// Both overloads fill a `BoardArg`. The pattern overload localizes exactly as
    /// `ShowCommonBoardForBattle` does.
    /// </summary>
    public void ShowCommonBoardLarge(
        string _title, 
        string _message, 
        string _imagePath, 
        System.Action _onTapButtonAction, 
        string _buttonText = "",
        ATLAS_BUTTON.BUTTON_TYPE _type = ATLAS_BUTTON.BUTTON_TYPE.NORMAL
        )
    {
        BoardArg arg = new BoardArg();
        arg.TitleMessage = _title;
        arg.MainMessage = _message;
        arg.ImagePath = _imagePath;
        arg.ButtonLabelText = _buttonText;
        arg.ButtonType = _type;
        ShowCommonBoardLarge(arg, _onTapButtonAction);
    }
    
    public void ShowCommonBoardLarge(
        BATTLE_PATTERN _pattern, 
        System.Action _onTapButtonAction, 
        string _buttonText = "",
        ATLAS_BUTTON.BUTTON_TYPE _type = ATLAS_BUTTON.BUTTON_TYPE.NORMAL
        )
    {
        int patternNumber = (int)_pattern;
        string TitleMessage = UIManager.LocalizeTitleKey(KeyForPattern[patternNumber], "TITLE");
        string ImgPath = ImgPathForPattern[patternNumber];
        string MainMessage = UIManager.LocalizeKey(KeyForPattern[patternNumber], "TUTORIAL");
        
        BoardArg arg = new BoardArg();
        arg.TitleMessage = TitleMessage;
        arg.MainMessage = MainMessage;
        arg.ImagePath = ImgPath;
        arg.ButtonLabelText = _buttonText;
        arg.ButtonType = _type;
        ShowCommonBoardLarge(arg, _onTapButtonAction);
    }
    
    /// <summary>
    /// An empty or null ButtonLabelText falls back to the localized "BATTLEMENU_BUTTON1".
    /// </summary>
    public struct BoardArg
    {
        public string TitleMessage;
        public string MainMessage;
        public string ImagePath;
        public ATLAS_BUTTON.BUTTON_TYPE ButtonType;
        public string ButtonLabelText;
    }
    
    /// <summary>
    /// Returns after hiding cursors if no large board is assigned. Image, Title, Message, Button
    /// and Button/Label are looked up by name, and a missing one throws. `OnTap` is replaced by a
    /// wrapper around `_onTapButtonAction`, and the button calls `OnTapBoard`, so the lock applies.
    /// `LastTappedTime` is not reset here, so the lock counts from the previous show or tap.
    /// </summary>
    public void ShowCommonBoardLarge(
        BoardArg _arg, 
        System.Action _onTapButtonAction
        )
    {
        HideCursors();
        if (CommonBoardLarge == null) {
            return;
        }
        UIUtil.SetActive(CommonBoardLarge, true);

        UITexture tex = CommonBoardLarge.transform.FindChild("Image").GetComponent<UITexture>();
        UILabel titleLabel = CommonBoardLarge.transform.FindChild("Title").GetComponent<UILabel>();
        UILabel messageLabel = CommonBoardLarge.transform.FindChild("Message").GetComponent<UILabel>();
        GameObject button = CommonBoardLarge.transform.FindChild("Button").gameObject;
        UILabel buttonLabel = button.transform.FindChild("Label").GetComponent<UILabel>();
        UIButton buttonCollider = button.GetComponent<UIButton>();

        SetTutorialTexture(_arg.ImagePath, tex);
        titleLabel.text = _arg.TitleMessage;
        messageLabel.text = _arg.MainMessage;
        if (!string.IsNullOrEmpty(_arg.ButtonLabelText)) {
            buttonLabel.text = _arg.ButtonLabelText;
        } else {
            buttonLabel.text = UIManager.LocalizeKey("BATTLEMENU_BUTTON1");
        }
        UISprite sprite = button.GetComponent<UISprite>();
        sprite.spriteName = ATLAS_BUTTON.GetButtonName(_arg.ButtonType);

        OnTap = () => {
            if (_onTapButtonAction != null) {
                _onTapButtonAction.Invoke();
            }
        };
        
        EventDelegate del = new EventDelegate(OnTapBoard);
        buttonCollider.onClick.Add(del);
        

        buttonCollider.normalSprite = ATLAS_BUTTON.GetButtonName(_arg.ButtonType);
       
        m_overlayState = OverlayState.DISPLAYING;
    }
    
    
    private void HideCommonBoardLarge() {
        UIUtil.SetActive(CommonBoardLarge, false);
    }

    /// <summary>
    /// The shared button area shows when either the multiplayer or the friend button shows. The
    /// Twitter button is independent of the area.
    /// </summary>
    private void ToogleIslandButtons(bool IsMulti, bool IsFriend, bool IsTwitter)
    {
        MultiButtonArea.SetActive(IsMulti || IsFriend);
        MultiButton.SetActive(IsMulti);
        FriendButton.SetActive(IsFriend);
        TwitterButton.SetActive(IsTwitter);
    }

    /// <summary>
    /// The localized key supplies the address, with a built-in fallback, and it is opened with
    /// `Application.OpenURL`.
    /// </summary>
    public void GoToTwitter()
    {
        string url = UIManager.LocalizeKey( "URL_MISSION_TWITTER" , "https://game.example" );
        Application.OpenURL(url);
    }

    /// <summary>
    /// Closes the overlay first. The invite modal opens only when master data reports invites as
    /// available.
    /// </summary>
    public void OpenFriendPopup()
    {
        HideCursors();
        ClearText();
        HideBoard();

        if(masterDataManager.Instance.isFriendInviteAvailable())
        {
            UIManager.ShowModal("PopupInvite");
        }
    }

    /// <summary>
    /// Closes the overlay, plays the OK sound and always opens the multiplayer join popup.
    /// </summary>
    public void GoToMultiJoin()
    {
        HideCursors();
        ClearText();
        HideBoard();

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
        UIManager.ShowModal("PopupMultiplayerJoin");
    }

    /// <summary>
    /// Also runs on every `HideBoard`, so each hide asks Unity to unload unreferenced assets.
    /// </summary>
    public void HideCommonBoardSmall()
    {
        CommonBoardSmall.SetActive(false);
        CommonMessageSmall.text = string.Empty;
        Resources.UnloadUnusedAssets();
    }

    public void HideCommonBoard()
    {
        CommonBoard.SetActive(false);
        CommonTitle.text = string.Empty;
        CommonMessage.text = string.Empty;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Loads the named texture from the tutorial asset set into the target widget.
    /// </summary>
    private void SetTutorialTexture(string File, UITexture Tex)
    {
        Tex.mainTexture = AssetManager.Tutorial.GetTexture(File);
    }

    public void FakeTouch()
    {
    }

    /// <summary>
    /// Checks only the object's own active flag, not whether its parents are active.
    /// </summary>
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Checks the indexed boards, the common board and the small board. The large and trading-card
    /// boards are not included.
    /// </summary>
    public bool IsAnyBoardsActive()
    {
        bool result = false;

        for (int i = 0; i < Boards.Length; i++)
        {
            if (Boards[i].activeSelf)
            {
                result = true;
                break;
            }
        }

        if (CommonBoard.activeSelf || CommonBoardSmall.activeSelf)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// True only while the small board is showing after a call made with IsIsland.
    /// </summary>
    public bool IsActiveIslandInfoBoard()
    {
        if (CommonBoardSmall.activeSelf && m_isIsland)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True as soon as any cursor in `Cursors` is active.
    /// </summary>
    public bool IsAnyCursorActive()
    {
        bool result = false;

        foreach (GameObject Cursor in Cursors)
        {
            if (Cursor.activeSelf)
            {
                result = true;
                break;
            }
        }
        return result;
    }

}
