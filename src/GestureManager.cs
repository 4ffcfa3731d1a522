/*
 * Converts EasyTouch touch and swipe events into two kinds of gesture handling, which share the
 * touchStart, touchEnd and touchLast fields. For flicks, each Update checks every registered
 * BoxCollider against the ray from the touch start and the start and end positions, and calls one
 * of two actions for a long enough flick. touchPosInit then clears the end position. For swipes,
 * SetSwipeInfo registers a panel and two actions. In EMULATE mode, touch start, down and up drive
 * SwipeStart, Swipe and SwipeEnd through _stateSwipe, so the panel follows the finger on x. The
 * swipe then either fires an action or tweens the panel back, blocking swipes until the tween
 * completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GestureManager : MonoBehaviour {
    /// <summary>
    /// Seconds a touch may stay held, measured by flickTime, and still count as a flick in
    /// flickJudge.
    /// </summary>
    private const float _FLICK_TIME_LIMIT = 1.0f;
    //!< フリックが判定される左右距離
    private float _FLICK_MOVEX;
    //!< フリックが判定される上下距離
    private float _FLICK_MOVEY;

    /// <summary>
    /// Cached by the Instance getter; Exists reads only this field, so it stays false until
    /// Instance has been read once and found an object.
    /// </summary>
    private static GestureManager instance;

    //TW対象者が画面操作ができるようにに、尚且つ他ユーザーが不正をしないように
    public bool TWDontShowSwipe = false;

    //OverlayChat開いたりするとき、一切のジェスチャーを不可にしたい
    public bool _isOtherUI = false;

    //!< 開始座標
    private Vector2 touchStart = new Vector2(0, 0);
    //!< 終了座標
    private Vector2 touchEnd = new Vector2(0, 0);
    //!< AddTouch時のタッチ座標
    private Vector2 touchDown = new Vector2(0, 0);
    /// <summary>
    /// Per-event delta of the last swipe sample; SwipeEnd divides its x by gesture.deltaTime to get
    /// the release speed.
    /// </summary>
    private Vector2 touchDeltaLast = new Vector2(0, 0);
    //最後に見たタッチ座標
    private Vector2 touchLast = new Vector2(0, 0);
    //フリックを開始したか
    private bool tapFlg = false;
    //!< ワールド像に直して用いるray
    private Ray ray = new Ray();
    //フリック時間
    private float flickTime = 0;
    //タップリリース時間
    private float tapReleaseTime = 0;

    /// <summary>
    /// Chooses the flick axis in flickJudge: true compares x against a quarter of the screen width,
    /// false compares y against a fifth of the height.
    /// </summary>
    private bool IsLeftRight = false;

    /// <summary>
    /// Which handlers drive a swipe: NORMAL uses the EasyTouch swipe events, EMULATE uses the raw
    /// touch events, NONE makes SwipeEnd do nothing.
    /// </summary>
    private enum SettingSwipe {
        NONE,
        NORMAL,
        EMULATE,
    }
    /// <summary>
    /// Drag state used only in EMULATE mode; touch start moves NONE to DRAGGING and touch up moves
    /// DRAGGING back to NONE, and ANIMATING ignores touches.
    /// </summary>
    public enum StateSwipe {
        NONE,
        DRAGGING,
        ANIMATING,
    }

    private SettingSwipe _settingSwipe = SettingSwipe.NONE;
    private StateSwipe _stateSwipe = StateSwipe.NONE;

    //スワイプ中フラグ
    public bool IsSwiping = false;
    //スワイプしていいかのフラグ
    public bool CanSwipe = true;

    //スワイプの対象
    private GameObject Panel;

    /// <summary>
    /// World-space x distance between the grab point and the panel origin, so the panel keeps its
    /// grab point under the finger instead of jumping its origin there.
    /// </summary>
    private float Xoffset;

    //動作させたいフリックの始点と終点のオブジェクトを指定する
    private Dictionary<BoxCollider, List<Action>> FlickInfo;

    /// <summary>
    /// Swipe callbacks: index 0 runs on a left swipe, index 1 on a right swipe, so the list needs
    /// two entries.
    /// </summary>
    private List<Action> actions;

    /// <summary>
    /// Optional per-direction gates with the same indices as actions; a gate returning false sends
    /// the panel back instead of running the action.
    /// </summary>
    private List<Func<bool>> canSwipeDirection;


    /// <summary>
    /// Thresholds in screen pixels, seconds and pixels per second, matching gesture.position,
    /// gesture.actionTime and the speed computed in SwipeEnd.
    /// </summary>
    private const float SWIPE_MIN_DISTANCE = 50;
    private const float SWIPE_MIN_DURATION = 0.01f;
    private const float SWIPE_THRESHOLD_SPEED = 500;

    /// <summary>
    /// Looks the object up lazily and logs an error, returning null, when no GestureManager exists
    /// in the scene.
    /// </summary>
    public static GestureManager Instance {
        get {
            if (instance == null) {
                instance = (GestureManager)FindObjectOfType(typeof(GestureManager));

                if (instance == null) {

                    Debug.LogError("GestureManager Instance Error");
                }
            }

            return instance;
        }
    }

    public static bool Exists {
        get {
            return instance != null;
        }
    }

    /// <summary>
    /// True while the chat is neither CLOSE nor GAME_OFF and its overlay is active and open;
    /// otherwise the manual flag decides, so the setter cannot override an open chat.
    /// </summary>
    public bool IsOtherUI
    {
        get
        {
            if (Singleton<ChatManager>.Instance.ChatStatus != ChatManager.CHAT_STATUS.CLOSE
             && Singleton<ChatManager>.Instance.ChatStatus != ChatManager.CHAT_STATUS.GAME_OFF) {

                GameObject obj = UIManager.Internal.GetOverlay("OverlayChat", false);
                if (obj != null && obj.activeSelf) 
                {
                    OverlayChat chat = obj.GetComponent<OverlayChat>();
                    if (chat != null && chat.IsChatOpen) 
                    {
                        return true;
                    }
                }
            }
            return _isOtherUI;
        }
        set
        {
            _isOtherUI = value;
        }
    }

    /// <summary>
    /// Called on every touch-up with the release position, whatever the swipe mode.
    /// </summary>
    private System.Action<Vector2> CBOnTouchEnd;



    //FlickInfo引数設定用メソッド
    public void SetFlickInfo(Dictionary<BoxCollider, List<Action>> info,bool LeftRight)
    {
        // Setting NONE stops the swipe end handling while flicks are configured; every list in the
        // dictionary needs two actions because Update reads indices 0 and 1.
        this.FlickInfo = info;
        this.IsLeftRight = LeftRight;
        this._settingSwipe = SettingSwipe.NONE;
    }

    public void SetFlickInfo(BoxCollider col, Action func1,Action func2,bool LeftRight)
    {
        // Builds a one-entry dictionary; func1 runs for a left or upward flick, func2 for a right
        // or downward one.
        List<Action> list = new List<Action>();
        list.Add(func1);
        list.Add(func2);

        Dictionary<BoxCollider, List<Action>> FlickInfo = new Dictionary<BoxCollider, List<Action>>();
        FlickInfo.Add(col,list);
        this.FlickInfo = FlickInfo;
        this.IsLeftRight = LeftRight;
        this._settingSwipe = SettingSwipe.NONE;
    }

    public void SetSwipeInfo(GameObject panel,List<Action> action,List<Func<bool>> _canSwipeDirection = null)
    {
        // Clears the manual other-UI flag first so a stale block doesn't stop the new panel;
        // CanSwipe is re-enabled in case a previous swipe left it false.
        SwipeReset(null);
        this._settingSwipe = SettingSwipe.EMULATE;
        this.Panel = panel;
        this.actions = action;
        this.canSwipeDirection = _canSwipeDirection;
        
        CanSwipe = true;
    }

    public void Reset()
    {
        Panel = null;
        if (actions != null)
        {
            // actions holds the caller's list itself, so Clear empties that list for the caller
            // too.
            actions.Clear();
        }
        actions = null;

        if (FlickInfo != null)
        {
            FlickInfo.Clear();
        }

        FlickInfo = null;
        // Left empty rather than null, so Update's Count check skips flick handling.
        FlickInfo = new Dictionary<UnityEngine.BoxCollider, System.Collections.Generic.List<System.Action>>();
    }

    public void FinishSwipe()
    {

        // With NONE, SwipeEnd returns at once and the touch handlers skip swipe emulation.
        _settingSwipe = SettingSwipe.NONE;
    }

    public void Halt()
    {
        // A null Panel makes SwipeStart, Swipe, SwipeEnd and SwipeCancel do nothing.
        Panel = null;
    }


    //フリックの判定
    private void flickJudge(BoxCollider collider, Action action1, Action action2)
    {
        //フリック判定
        if (!Util.vec2PosJudge(touchStart) || !Util.vec2PosJudge(touchEnd))
        {
            return;
        }


        RaycastHit hit;
        // The ray was cast from the touch-start position, so the flick must begin on the collider,
        // whatever the end point.
        bool contact = Physics.Raycast(ray, out hit,float.MaxValue);

        if (!contact)
        {
            return;
        }

        // Matches by name, so another collider with the same name also qualifies.
        if (!hit.collider.name.Equals(collider.name))
        {
            return;
        }

        // Recomputed on each call so the thresholds follow the current resolution; for example,
        // 1080x1920 gives 270 px across or 384 px vertically.
        _FLICK_MOVEX = Screen.width / 4f;
        _FLICK_MOVEY = Screen.height / 5f;
        // Example: a touch moving from x 800 to 400 within one second on a 1080-wide screen covers
        // 400 px, which is at least 270, so action1 runs.
        if (flickTime <= _FLICK_TIME_LIMIT)
        {
            float distanceX = 0, distanceY = 0;

            //フリックの左右判定（レイでカードかパネルに当たっていれば判定する。）
            //左のカードをフリックして右に推した場合、カードは右向き
            if (IsLeftRight)
            {
                if (touchStart.x > touchEnd.x)
                {//左へのフリック(右側のボタンが作用)
                    distanceX = touchStart.x - touchEnd.x;
                    if (distanceX >= _FLICK_MOVEX)
                    {
                        action1();
                    }
                }
                else if (touchStart.x < touchEnd.x)
                {//右へのフリック（左側のボタンが作用）
                    distanceX = touchEnd.x - touchStart.x;
                    if (distanceX >= _FLICK_MOVEX)
                    {
                        action2();
                    }
                }
            }
            else
            { 
                if (touchStart.y < touchEnd.y)
                {//上へのフリック(左側のボタンが作用)
                    distanceY = touchEnd.y - touchStart.y;
                    if (distanceY >= _FLICK_MOVEY)
                    {
                        action1();
                    }
                }
                else if (touchStart.y > touchEnd.y)
                {//下へのフリック（右側のボタンが作用）
                    distanceY = touchStart.y - touchEnd.y;
                    if (distanceY >= _FLICK_MOVEY)
                    {
                        action2();
                    }
                }
            }
        }
    }

    private void touchPosInit()
    {
        // A held touch accumulates flickTime; a released one clears touchStart. The end and down
        // positions are cleared every frame, so a finished flick is seen by at most one flickJudge
        // pass.
        if (tapFlg)
        {
            flickTime += Time.deltaTime;
            tapReleaseTime = 0;
        }
        else
        {
            tapReleaseTime += Time.deltaTime;
            touchStart.x = 0;
            touchStart.y = 0;
        }

        touchDown.x = 0;
        touchDown.y = 0;
        touchEnd.x = 0;
        touchEnd.y = 0;
    }

    //フリック判定に使っている。
    private void OnEnable()
    {
        // Subscribes to EasyTouch while enabled; removing a delegate that isn't subscribed is a
        // no-op, so OnDestroy repeating the removal is harmless.
        setDelegate();
    }
    private void OnDisable()
    {
        deleteDelegate();
    }
    private void OnDestroy()
    {
        deleteDelegate();
    }

    private void setDelegate()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }
    private void deleteDelegate()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    private void On_TouchStart(Gesture gesture)
    {
        touchStart = gesture.position;
        touchLast = touchStart;
        tapFlg = true;
        flickTime = 0;

        // Stored for flickJudge, which casts it in Update.
        ray = UIManager.Camera.ScreenPointToRay(gesture.position);


        if (this._settingSwipe == SettingSwipe.EMULATE)
        {
            switch (_stateSwipe)
            {
                //まだ何もしていない
                case StateSwipe.NONE:
                    // The state becomes DRAGGING even when SwipeStart declines; Swipe then does
                    // nothing because IsSwiping stays false.
                    this.SwipeStart(gesture);
                    _stateSwipe = StateSwipe.DRAGGING;
                break;

                case StateSwipe.DRAGGING:
                    Debug.LogWarning("Unexpected");
                    break;

                //動いてる最中
                case StateSwipe.ANIMATING:
                    break;
            }
        }
    }

    private void On_TouchDown(Gesture gesture)
    {
        touchDown = gesture.position;
        touchLast = touchDown;


        if(this._settingSwipe == SettingSwipe.EMULATE)
        {
            switch(_stateSwipe)
            {
                //まだ何もしていない場合はダウンまでくるはずがない
                case StateSwipe.NONE:
                    break;
               
                //指でドラッグしてるパターン
                case StateSwipe.DRAGGING:
                    this.Swipe(gesture);
                    break;

                //動いてる最中はタッチムーブはありえない
                case StateSwipe.ANIMATING:
                    break;

                default:
                    break;
            }

        }
    }

    private void On_TouchUp(Gesture gesture)
    {
        touchEnd = gesture.position;
        tapFlg = false;
        touchLast = touchEnd;

        if (this._settingSwipe == SettingSwipe.EMULATE)
        {
            switch (_stateSwipe)
            {
                //まだ何もしていない場合はダウンまでくるはずがない
                case StateSwipe.NONE:
                    break;

                //指でドラッグしてるパターン
                case StateSwipe.DRAGGING:
                    // The state is reset before SwipeEnd, so a new touch can start a drag even
                    // while the result tween runs.
                    _stateSwipe = StateSwipe.NONE;
                    this.SwipeEnd(gesture);
                    break;

                //動いてる最中はタッチムーブはありえない
                case StateSwipe.ANIMATING:
                    break;
              
            }

        }

        if (CBOnTouchEnd != null)
        {
            CBOnTouchEnd(touchEnd);
        }
    }

    public void TapSetting(System.Action<Vector2> Callback )
    {
        CBOnTouchEnd = Callback;
    }

    private bool IsInArea(Gesture gesture)
    {
        Camera uiCam = UIManager.Camera;
        // Projects the BoxCollider bounds' corners to screen space; the test uses strict
        // inequalities, so a touch exactly on an edge is outside.
        var BoxCol = Panel.GetComponent<BoxCollider>();
        Vector3 maxvec = uiCam.WorldToScreenPoint(BoxCol.bounds.max);
        Vector3 minvec = uiCam.WorldToScreenPoint(BoxCol.bounds.min);

        float maxy = maxvec.y;
        float miny = minvec.y;
        float maxx = maxvec.x;
        float minx = minvec.x;



        // Even inside the area, an open chat or the manual other-UI flag rejects the swipe.
        if (maxy > gesture.position.y && miny < gesture.position.y &&
           maxx > gesture.position.x && minx < gesture.position.x)
        {
            bool result = false;
            result = !IsOtherUI;

            return result;
        }


        return false;

    }

    private void On_SwipeStart(Gesture gesture)
    {
        if (this._settingSwipe == SettingSwipe.NORMAL)
        {
            this.SwipeStart(gesture);
        }
    }

    private void SwipeStart(Gesture gesture)
    {
        // Requires a panel, CanSwipe (false while a return tween runs) and a start inside the
        // panel; otherwise IsSwiping stays false and the later steps do nothing.
        if (Panel != null && CanSwipe && IsInArea(gesture))
        {
            touchStart = gesture.position;
            touchLast = touchStart;
            touchDeltaLast = gesture.deltaPosition;


            //Vector2から垂直面でワールド座標に変換
            Camera uiCam = UIManager.Camera;
            Vector3 startVec = uiCam.ScreenToWorldPoint(gesture.position);
            // Example: a grab at world x 1.2 on a panel at x 1.0 gives 0.2, so a finger at 0.5
            // moves the panel to 0.3.
            Xoffset = startVec.x - Panel.transform.position.x;
            IsSwiping = true;
        }

    }

    private void On_Swipe(Gesture gesture)
    {
        if (this._settingSwipe == SettingSwipe.NORMAL)
        {
            this.Swipe(gesture);
        }
    }

    private void Swipe(Gesture gesture)
    {
        if (Panel != null && CanSwipe && IsSwiping)
        {
            Camera uiCam = UIManager.Camera;
            Vector3 CurVec = uiCam.ScreenToWorldPoint(gesture.position);
            CurVec.x -= Xoffset;

            Vector3 curPanelVec = Panel.transform.position;
            Vector3 movVec = new Vector3(CurVec.x, curPanelVec.y, curPanelVec.z);


            // With TWDontShowSwipe the panel stays put, but the touch tracking below still runs,
            // so SwipeEnd can still fire actions.
            if (!TWDontShowSwipe)
            {
                Panel.transform.position = movVec;
            }

            touchDeltaLast = gesture.deltaPosition;

            touchLast = gesture.position;
        }
    }

    private void On_SwipeEnd(Gesture gesture)
    {
        if (this._settingSwipe == SettingSwipe.NORMAL)
        {
            touchLast = gesture.position;
            this.SwipeEnd(gesture);
        }
    }

    private void SwipeEnd(Gesture gesture)
    {
        // When IsSwiping is false, only touchEnd is stored and IsSwiping is cleared; no action or
        // tween runs.
        if (this._settingSwipe != SettingSwipe.NONE)
        {
            if (Panel != null)
            {
                touchEnd = gesture.position;

                //デバッグ時の指動かないけどスワイプ動く対応
                if (IsSwiping)
                {

                    UIPanel swipePanel = null;

                    swipePanel = Panel.GetComponent<UIPanel>();

                    // Falls back to the UIPanel a UIWidget belongs to, and to the screen width
                    // when neither is found.
                    if (swipePanel == null)
                    {
                        var widget = Panel.GetComponent<UIWidget>();

                        if (widget != null)
                        {
                            swipePanel = widget.panel;
                        }
                    }

                    // Distance threshold for a swipe: 30% of the panel's view width, or of the
                    // screen width without a panel.
                    float ThresholdX = Screen.width * 0.3f;

                    if (swipePanel != null)
                    {

                        float viewSizeX = swipePanel.GetViewSize().x;
                        ThresholdX = viewSizeX * 0.3f;
                    }


                    float swipeDist = touchEnd.x - touchStart.x;
                    float dist = Mathf.Abs(swipeDist);
                    float interval = gesture.actionTime;
                    bool passedSwipeThreshold = false;
                    // Example: view width 720 gives ThresholdX 216; a 120 px drag passes the 50 px
                    // minimum but not 216, so speed decides, and 12 px over 0.016 s is 750 px/s,
                    // which is at least 500, so it counts as a swipe.
                    if (dist >= SWIPE_MIN_DISTANCE && interval >= SWIPE_MIN_DURATION)
                    {
                        if (dist >= ThresholdX)
                        {
                            passedSwipeThreshold = true;
                        }
                        else if (gesture.deltaTime > 0)
                        {
                            // The deltaTime > 0 check guards this division.
                            float speedX = Mathf.Abs(touchDeltaLast.x) / gesture.deltaTime;
                            if (speedX >= SWIPE_THRESHOLD_SPEED)
                            {
                                passedSwipeThreshold = true;
                            }
                        }
                    }

                    if (passedSwipeThreshold)
                    {//スワイプ判定

                        if (swipeDist >= 0.0f)
                        {
                            gesture.swipe = EasyTouch.SwipeType.Right;
                        }
                        else
                        {
                            gesture.swipe = EasyTouch.SwipeType.Left;
                        }
                    }
                    else
                    {
                        gesture.swipe = EasyTouch.SwipeType.None;
                    }


                    switch (gesture.swipe)
                    {
                        case EasyTouch.SwipeType.Left:
                        Debug.Log("[GESTUREMANAGER]SWIPE: LEFT");
                        // CanSwipe is cleared before the action; only finishGestureManager after a
                        // ResetBase tween, or a new SetSwipeInfo, turns it back on.
                        CanSwipe = false;


                        // A missing gate, or a list too short for the direction, lets the action
                        // run.
                        if(canSwipeDirection != null && canSwipeDirection.Count > 0 && !canSwipeDirection[0]())
                        {
                            ResetBase(Panel);
                        }
                        else
                        {
                            actions[0]();
                        }

                            break;

                        case EasyTouch.SwipeType.Right:
                        Debug.Log("[GESTUREMANAGER]SWIPE: RIGHT");
                        CanSwipe = false;


                        if (canSwipeDirection != null && canSwipeDirection.Count > 1 && !canSwipeDirection[1]())
                        {
                            ResetBase(Panel);
                        }
                        else
                        {
                            actions[1]();
                        }
                            break;

                        default:
                            CanSwipe = false;
                            ResetBase(Panel);

                            break;
                    }
                }

                IsSwiping = false;
            }
        }
    }



    private void ResetBase(GameObject go)
    {
        // Tweens the local x back to 0 over 0.4 s, then iTween calls finishGestureManager on this
        // object by name, so renaming that method breaks the CanSwipe restore.
        iTween.MoveTo(go, iTween.Hash("x", 0, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic, "onComplete", "finishGestureManager", "onCompleteTarget", this.gameObject));
    }

    private void finishGestureManager()
    {
        CanSwipe = true;
    }

    private void DumpLog()
    {
        return;
    }

    private void Update()
    {
        if (FlickInfo != null && FlickInfo.Count > 0)
        {
            foreach (var pair in FlickInfo)
            {
                // A destroyed collider compares equal to null in Unity; Reset then drops every
                // flick entry, and returning right away stops the loop over the cleared
                // dictionary.
                if(pair.Key == null)
                {
                    Reset();
                    return;
                }

                BoxCollider BoxCol = pair.Key;
                List<Action> Func = pair.Value;

                BoxCol.enabled = true;

                if (BoxCol != null)
                {
                    // The list must hold at least two actions, or the index throws.
                    flickJudge(BoxCol, Func[0], Func[1]);
                }
            }
        }

        // Runs after flick judging, so this frame's end position is checked before it is cleared.
        touchPosInit();
    }

    public void ForceFlick(bool left)
    {
        // Runs the swipe actions directly, bypassing CanSwipe and the direction gates.
        if(actions != null && actions.Count > 1 && actions[0] != null && actions[1] != null)
        {
            if(left)
            {
                actions[0]();
            }
            else
            {
                actions[1]();
            }
        }

    }

    public bool IsSwipeFixed()
    {
        if (this._settingSwipe == SettingSwipe.EMULATE)
        {
            if (IsSwiping) 
            {
                // In EMULATE mode, a swipe counts as committed once the last touch is at least 50
                // px from the start on x, for example 320 against 260; other modes report any
                // swipe in progress.
                float swipeDist = touchLast.x - touchStart.x;
                float dist = Mathf.Abs(swipeDist);

                if (dist >= SWIPE_MIN_DISTANCE)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            
        }
        else
        {
            if(IsSwiping)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }





    public void SwipeCancel()
    {
        if (IsSwiping && Panel != null)
        {
            // CanSwipe stays false until the return tween calls finishGestureManager.
            this.ResetBase(Panel);
            CanSwipe = false;
            IsSwiping = false;
        }
    }

    public void SwipeReset(Dictionary<string, System.Object> Param = null)
    {
        // The setter writes only the manual flag, so an open chat still reports true.
        IsOtherUI = false;
    }
}
