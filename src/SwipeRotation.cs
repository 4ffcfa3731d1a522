/**
 * SwipeRotation.cs
 * コマ送り用のオブジェクトをスワイプで管理するためのスクリプト
 * 
 * 1Panelサイズの画像を必要数並べて、それをスワイプでローテーションします
 * コマ送り用のオブジェクトは、リストで渡してください
 * 
 * どの画像をどのインデックスに設定するかは、外部クラスから決めてください
 * （UpdateFunctionで設定。このスクリプトはスワイプやローテーションを管理するだけです）
 * 各オブジェクトのサイズはWidgetSizeで決めてください（2024とか）
 * 
 * スワイプを検知する要素は自動で検知。ColliderがくっついているオブジェクトならなんでもOK。
 */

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages through any number of data items with a fixed set of three panel objects. The middle
/// object shows DataIndex and its neighbours sit one WidgetSize to either side. After each step the
/// object left behind is moved to the other side and refilled through the update function. Callers
/// set the object list, the update function and the data total, then call Initialize.
/// </summary>
public class SwipeRotation : MonoBehaviour, IAlviVoTweenListener
{
    /// <summary>
    /// 回転方向
    /// </summary>
    public enum DIRECTION
    {
        LEFT = -1,
        RIGHT = 1
    }
    [Header("Objects")]
    [SerializeField]
    GameObject		   		m_holderObject;			    // 上下左右移動されるオブジェクト
    [SerializeField]
	GameObject []			m_drumObjectList;		    // コマ送りに必要なオブジェクト 唯一可変
    [SerializeField]
    GameObject []           m_arrowButtons;             // 左右矢印オブジェクト
    [SerializeField]
    Transform               m_pageIndicatorLocator;
    [SerializeField]
    GestureManager          m_gestureManager;

    [Header("Settings")]
    int                     TweenCount;                 // オブジェクトの並んだ前後の位置 0以外は動いている
	[SerializeField] 
    int						DataTotal;                  // データの総数
    [SerializeField]
    int                     CurrentIndex;               // 現在並んでいるオブジェクトリストのうち、真ん中のインデックス（戻り値の位置はこれの前後。indexに適用しない！）
    [SerializeField]
    int                     DataIndex;                  // 現在表示しているデータのindex
    /// <summary>
    /// Direction of the move in progress; finishRotation reads it to decide which side to refill.
    /// </summary>
    DIRECTION               TempDirection;              // 右左

    /// <summary>
    /// Called with a data index, the drum object that should show that item, and CurrentIndex (0
    /// when called from Initialize).
    /// </summary>
    System.Action<int, GameObject, int> m_updateFunction;

    float m_autoSwipeTimer;
    bool m_autoSwipePause;

    [SerializeField]
    bool m_isEnabled;
    /// <summary>
    /// Holder x captured in Awake; Move snaps the holder back to it after a drag.
    /// </summary>
    float m_originalLocalXPosition;

    /// <summary>
    /// A positive value caps the number of dots and wraps the lit dot; -1 or 0 builds one dot per
    /// item.
    /// </summary>
    [SerializeField]
    int MaxIndicators = -1;                             // インジケータ数（デフォ0）
    [SerializeField]
    bool UseSoundEffect = true;                         // スワイプ音を出すかどうかのフラグ
	[SerializeField]
    bool SwipeEnabled = true;                           // スワイプ起動しないやつです
	[SerializeField]
    bool IsLooping = true;                              // ループするかどうか
	[SerializeField]
    float WidgetSize = 500.0f;                          // パネルのサイズ（＝スワイプ判定, 移動する値）
    [SerializeField]
    float TweenTime = 0.4f;                             // コマ送りにかかる時間（滑らかさ）
    /// <summary>
    /// Seconds between automatic steps; zero or a negative value turns auto swipe off.
    /// </summary>
    [SerializeField]
    float AutoSwipeDelay = -1.0f;
    [SerializeField]
    DIRECTION AutoSwipeDirection = DIRECTION.LEFT;

    PageIndicator               m_pageIndicator;
	GameObject 					m_gameObject;               // 自分自身（消えているかどうかの判定で使う）
    UIPanel                     m_panel;
    /// <summary>
    /// Set from the onScreen entry in Initialize; Update ties the enabled state to open modals only
    /// when this is true.
    /// </summary>
    bool                        m_onScreen; 


    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        m_gameObject = gameObject;
        // Gesture handlers are registered once here, and rotation then stays disabled until
        // Initialize calls SetEnabled(true).
        SetSwipe();
        SetEnabled(false);
        m_originalLocalXPosition = m_holderObject.transform.localPosition.x;
    }

    /// <summary>
    /// 毎フレーム
    /// </summary>
    void Update()
    {
        // Auto swipe runs only when AutoSwipeDelay is positive and not paused; with more than one
        // item, SetEnabled(false) pauses it.
        if (AutoSwipeDelay > 0.0f && !m_autoSwipePause)
        {
            // draggerが起動しているときはスワイプタイマーは0に戻しとく
            if (m_gestureManager != null && m_gestureManager.IsSwiping)
            {
                // The timer is held near zero during a drag, so the next automatic step waits a
                // full delay after the user lets go.
                m_autoSwipeTimer = 0.0f;
            }
            m_autoSwipeTimer += Time.deltaTime;
            if (m_autoSwipeTimer > AutoSwipeDelay)
            {
                // Move also resets the timer when a step starts; this reset covers steps that are
                // refused while a tween runs or while rotation is disabled.
                MoveParty(AutoSwipeDirection);
                m_autoSwipeTimer = 0.0f;
            }
        }

        // While on screen, enabled follows whether no modal is open: opening one disables swipe
        // and arrows, and closing the last re-enables them. The comparison limits SetEnabled to
        // frames where the state actually changes.
        if (m_onScreen && m_isEnabled != UIManager.GetModalCount().Equals(0))
        {
            SetEnabled(UIManager.GetModalCount().Equals(0));
        }
    }
    
    GestureManager GetGestureManager()
    {
        // Looks on this object first and adds a GestureManager only if none exists, so the result
        // is never null.
        if (m_gestureManager == null)
        {
            m_gestureManager = gameObject.GetComponent<GestureManager>();
        }

        if (m_gestureManager == null)
        {
            m_gestureManager = gameObject.AddComponent<GestureManager>();
        }

        return m_gestureManager;
    }

    /// <summary>
    /// 現在表示しているデータのインデックスを返す
    /// </summary>
    /// <returns></returns>
    public int GetCurrentDataIndex()
    {
        return DataIndex;
    }

    /// <summary>
    /// 自動送りのスワイプをポーズする
    /// </summary>
    /// <param name="p"></param>
    public void SetAutoSwipePause(bool p)
    {
        m_autoSwipePause = p;
    }

    /// <summary>
    /// オブジェクトのリストを返す
    /// コマ送りで制御したいオブジェクトのリストです
    /// </summary>
    /// <returns></returns>
    public GameObject[] GetGameObjectList()
    {
        return m_drumObjectList;
    }

    /// <summary>
    /// コマ送りのオブジェクト配列を設定する。
    /// 現在はLengthが3の専用配列しか対応していない。
    /// </summary>
    /// <param name="objList"></param>
    public void SetDrumRollObjects(GameObject[] objList)
    {
        m_drumObjectList = objList;
    }

    /// <summary>
    /// 更新ファンクションをセットする
    /// 
    /// ローテーションの中でオブジェクトが置き換わるときに
    /// どのオブジェクトが置き換わったのか教えます
    /// データIndexのオブジェクトを持ってくる関数は置いていませんので
    /// そこは実装者の裁量でどうぞ
    /// </summary>
    /// <param name="a"></param>
    public void SetUpdateFunction(Action<int, GameObject, int> a)
    {
        m_updateFunction = a;
    }

	/// <summary>
	/// データの総数をセットする
	/// 
	/// このスワイプメソッドはデータがスクロールするのではなく、
	/// 常にオブジェクトの位置がずれ、オブジェクトを中心に戻して依存なものに置き換えるメソッドです。
	/// 
	/// 総数はコマ送りの実行時に引数として渡して決める。
	/// 総数が1以下なら反応しない
	/// </summary>
	/// <param name="total">総数</param>
	/// <param name="defaultDataIndex">任意の初期位置を指定する場合はここで</param>
	/// <param name="mono">ウィジェットサイズ等の情報取得に使うMonobehaviour。大体はControllerクラスになる</param>
	public void SetDataTotal (int total, int defaultDataIndex = -1, MonoBehaviour mono = null)
	{
		DataTotal = total;

		// A total of 5 with a default of 9 gives DataIndex 4; a negative default keeps the current
		// DataIndex.
		if (defaultDataIndex >= 0) {
			DataIndex = Mathf.Min (defaultDataIndex, DataTotal - 1);
		}

        // パネル情報の取得
        if (m_panel == null)
        {
            m_panel = gameObject.GetComponent<UIPanel>();
            // With no UIPanel on this object, it falls back to the panel that owns a UIWidget
            // here.
            if (m_panel == null)
            {
                var widget = gameObject.GetComponent<UIWidget>();
                if(widget != null)
                {
                    m_panel = widget.panel;
                }
            }
        }

        // 親パネルのWidgetを持っていなかったら、パネルを持っているすべてのオブジェクトにパネルができるのを待つコルーチンを、いなかったらパネル一致させる処理を
        if (m_panel == null)
        {
            // While no panel exists, setup waits in WaitForPanel, which calls this method again.
            // The coroutine runs on mono when one is given, otherwise on this component.
            if(mono != null) mono.StartCoroutine(WaitForPanel());
            else StartCoroutine(WaitForPanel());
        }
        else
        {
            // スワイプ左右矢印
            if (m_arrowButtons != null)
            {
                foreach (GameObject obj in m_arrowButtons)
                {
                    var panel = obj.GetComponent<UIPanel>();
                    if(panel != null && m_panel != null)
                    {
                        // Arrow panels draw one depth above the swipe panel, and indicators two
                        // above it.
                        panel.depth = m_panel.depth + 1;
                    }
                    obj.SetActive(DataTotal > 1);
                }
            }
            // インジケータ号のパネルを作る
            if(m_pageIndicatorLocator != null)
            {
                foreach (Transform t in m_pageIndicatorLocator)
                {
                    // Old indicator children are destroyed before a new PartyIndicator is loaded
                    // in their place.
                    UnityEngine.Object.Destroy(t.gameObject);
                }
                var res = UIManager.LoadCommonWidget("PartyIndicator", null, m_pageIndicatorLocator, true);
                m_pageIndicator = res.GetComponent<PageIndicator>();

                // With one item or none, the indicator is loaded but no dots are built.
                if (DataTotal > 1)
                {
                    if (MaxIndicators > 0)          // 最大数制限つきで持つ場合（ガチャのキャラ居やつとかはこの判定になるよ）
                    {
                        m_pageIndicator.BuildIndicator((DataTotal > MaxIndicators) ? MaxIndicators : DataTotal, 
                            ((m_panel != null) ? m_panel.depth + 2 : 2), useSoundEffect: false, mono:mono);
                        // With MaxIndicators 5, a total of 8 and DataIndex 6, the lit dot is 6 % 5
                        // % 8 = 1.
                        m_pageIndicator.UpdateIndicator(DataIndex % MaxIndicators % DataTotal, true);
                    }
                    else
                    {
                        m_pageIndicator.BuildIndicator(DataTotal, 
                            ((m_panel != null) ? m_panel.depth + 2 : 2), useSoundEffect: false, mono:mono);
                        m_pageIndicator.UpdateIndicator(DataIndex % DataTotal, true);
                    }
                }
            }
        }
	}

    /// <summary>
    /// パネルがあがってくるまで待つ
    /// あがってきたらSetDataTotalしなおし
    /// </summary>
    /// <returns>The for panel.</returns>
    System.Collections.IEnumerator WaitForPanel()
    {
        var widget = gameObject.GetComponent<UIWidget>();
        if (widget == null) yield break;

        while (widget.panel == null)
        {
            // Checks again at each frame end until the widget has been attached to a panel.
            yield return new WaitForEndOfFrame();
        }

        m_panel = widget.panel;
        // Setup reruns without a default index, so the DataIndex chosen earlier is kept.
        SetDataTotal(DataTotal);
    }
		
    /// <summary>
    /// スワイプを有効にするか
    /// </summary>
	/// <param name="e"></param>
	public void SetSwipeEnabled(bool e)
	{
		SwipeEnabled = e;
	}

	/// <summary>
	/// 回転動作を有効にするか
	/// </summary>
	/// <param name="e"></param>
	public void SetEnabled(bool e)
	{
		// With no data the component is always disabled, whatever is requested.
		if (DataTotal <= 0)
		{
			e = false;
		}

		// m_isEnabled and the auto swipe pause change only with two or more items. With a single
		// item m_isEnabled keeps its earlier value, which is false after Awake.
		if (DataTotal > 1)
		{
			m_isEnabled = e;

			SetAutoSwipePause (!e);
		}

        // The holder's collider receives the swipe gestures, so it is on only when rotation is
        // enabled and SwipeEnabled is set.
        m_holderObject.GetComponent<Collider>().enabled = e && SwipeEnabled;
        if (m_arrowButtons != null)
        {
            foreach (GameObject arrow in m_arrowButtons)
            {
                if (arrow != null) arrow.SetActive(DataTotal > 1 && e);
            }

            // For a non-looping list, arrow element 0 turns transparent at the first item and
            // element 1 at the last.
            if(!IsLooping && DataIndex == 0)
		    {
                if (m_arrowButtons.Length > 1)
                {
                    m_arrowButtons[0].GetComponent<UIWidget>().alpha = 0;
                    m_arrowButtons[1].GetComponent<UIWidget>().alpha = ((DataTotal > 1) && e) ? 1 : 0;
                }
		    }
		    else if(!IsLooping && DataIndex >= DataTotal - 1)
		    {
                if (m_arrowButtons.Length > 1)
                {
                    m_arrowButtons[0].GetComponent<UIWidget>().alpha = ((DataTotal > 1) && e) ? 1 : 0;
                    m_arrowButtons[1].GetComponent<UIWidget>().alpha = 0;
                }
            }
		    else if(!IsLooping && DataIndex < DataTotal - 1)
		    {
                if (m_arrowButtons.Length > 1)
                {
                    // Between the ends, both arrows show only when there are more than two items
                    // and rotation is enabled.
                    m_arrowButtons[0].GetComponent<UIWidget>().alpha = (DataTotal > 2 && e) ? 1 : 0;
                    m_arrowButtons[1].GetComponent<UIWidget>().alpha = (DataTotal > 2 && e) ? 1 : 0;
                }
            }
        }
    }

    /// <summary>
    /// UnityのAwakeでも、UIManagerで起動した際のInitializeでも実行できます
    /// </summary>
    /// <param name="param"></param>
    public void Initialize(Dictionary<string, object> param = null)
    {
        // 画面上に表示されているかどうかをパラメータから取得
        m_onScreen = UIUtil.GetData<bool>(param, "onScreen");
        
        // Rotation is enabled before the objects are filled. The fill is skipped when no update
        // function is set or there is no data.
        SetEnabled(true);

        if (m_updateFunction != null && DataTotal > 0)
        {
            if(m_drumObjectList.Length == 3)
            {
                // With 5 items, DataIndex 0 and CurrentIndex 0, object 0 gets item 0, object 1
                // gets item 1, and object 2 gets item 4, the previous one.
                m_updateFunction(DataIndex % DataTotal,      m_drumObjectList[CurrentIndex % m_drumObjectList.Length], 0);           // 現在Index
                m_updateFunction((DataIndex + 1) % DataTotal,  m_drumObjectList[(CurrentIndex + 1) % m_drumObjectList.Length], 0);     // Next(not Next & Back)

                int index = (DataIndex - 1) % DataTotal;
                // C# % keeps the sign, so (0 - 1) % 5 is -1; this wraps it to the last item.
                if (index < 0) index = DataTotal - 1;
                m_updateFunction(index, m_drumObjectList[(CurrentIndex + 2) % m_drumObjectList.Length], 0);        // NextNext(not Next & Back)

                if (m_pageIndicator != null)
                {
                    m_pageIndicator.UpdateIndicator(DataIndex % DataTotal, true);
                }

                if (!IsLooping && DataIndex == 0)
                {
                    // At the first item of a non-looping list, the forward neighbour sits one
                    // WidgetSize to the right. The back neighbour is pushed 10000 further out so
                    // it stays off view.
                    m_drumObjectList[(CurrentIndex + 1) % m_drumObjectList.Length].transform.localPosition = 
                        new Vector3(WidgetSize, 0, 0);
                    m_drumObjectList[(CurrentIndex + 2) % m_drumObjectList.Length].transform.localPosition = 
                        new Vector3((-1) * (WidgetSize + 10000), 0, 0);
                    if (m_arrowButtons.Length > 1)
                    {
                        m_arrowButtons[0].GetComponent<UIWidget>().alpha = 0;
                        m_arrowButtons[1].GetComponent<UIWidget>().alpha = (DataTotal > 1) ? 1 : 0;
                    }
                }
                else if (!IsLooping && DataIndex >= DataTotal - 1)
                {
                    // Mirror case at the last item: here the forward neighbour is pushed off view.
                    m_drumObjectList[(CurrentIndex + 1) % m_drumObjectList.Length].transform.localPosition =
                        new Vector3(WidgetSize + 10000, 0, 0);
                    m_drumObjectList[(CurrentIndex + 2) % m_drumObjectList.Length].transform.localPosition =
                        new Vector3((-1) * WidgetSize, 0, 0);
                    if (m_arrowButtons.Length > 1)
                    {
                        m_arrowButtons[0].GetComponent<UIWidget>().alpha = (DataTotal > 1) ? 1 : 0;
                        m_arrowButtons[1].GetComponent<UIWidget>().alpha = 0;
                    }
                }
            }
            else
            {
                // Only three drum objects are supported; any other size leaves every object
                // unfilled.
                Debug.LogError("Unsupported object array size!!");
            }

        }


    }


    //タッチ入力の実行関数
    void SetSwipe()
    {
        // Index 0 of each list is the left move and index 1 the right move, so each action lines
        // up with its check.
        List<Action> swipeFunctions = new List<Action>();
        swipeFunctions.Add(() => MoveParty(DIRECTION.LEFT));
        swipeFunctions.Add(() => MoveParty(DIRECTION.RIGHT));

        List<Func<bool>> swipeCheckFunctions = new List<Func<bool>>();
        swipeCheckFunctions.Add(() => CanSwipeDirection(DIRECTION.LEFT));
        swipeCheckFunctions.Add(() => CanSwipeDirection(DIRECTION.RIGHT));

        GetGestureManager().SetSwipeInfo(m_holderObject, swipeFunctions, swipeCheckFunctions);
    }


	/// <summary>
	/// 右矢印は現在地より左にスワイプしているか
	/// </summary>
    public void RotateLeft()
	{
		// Moves DIRECTION.RIGHT, which lowers DataIndex by one; the request is ignored while
		// disabled.
		if (m_isEnabled)
			MoveParty(DIRECTION.RIGHT);
	}
	
	/// <summary>
	/// 左矢印は右方向にスワイプしているか
	/// </summary>
	public void RotateRight()
	{
		// Moves DIRECTION.LEFT, which raises DataIndex by one; the request is ignored while
		// disabled.
		if(m_isEnabled)
			MoveParty(DIRECTION.LEFT);
	}

	public bool CanSwipeDirection(DIRECTION direction)
	{
		// Only non-looping lists block moves: LEFT at the last item and RIGHT at the first.
		if (direction == DIRECTION.LEFT && !IsLooping && DataIndex >= DataTotal - 1)
			return false;
		else if (direction == DIRECTION.RIGHT && !IsLooping && DataIndex == 0)
			return false;

		return true;
	}

	private void MoveParty(DIRECTION direction)
	{
		// Requests from gestures, arrows and the auto timer are all ignored while rotation is
		// disabled.
		if (!m_isEnabled)
			return;

		// A request made while a move is still tweening (TweenCount not 0) is dropped, not queued.
		if (TweenCount == 0)
		{
			TweenCount++;

			switch (direction)
			{
			case DIRECTION.LEFT:
				if (!IsLooping && DataIndex >= DataTotal - 1)
				{
					// At the non-looping end the request turns into a move the other way.
					// TweenCount goes back to 0 first so that call can start its own move.
					TweenCount = 0;
					MoveParty(DIRECTION.RIGHT);
					return;
				}
                else
                {
                    TempDirection = DIRECTION.LEFT;
                    int next = 0;
                    // With 3 objects, CurrentIndex 2 gives next 0; when looping, DataIndex 4 of 5
                    // wraps to 0.
                    next = Mathf.Abs ((CurrentIndex + 1) % m_drumObjectList.Length);
                    DataIndex = Mathf.Abs ((DataIndex + 1) % DataTotal);
                    Move (next, direction);
                }
				break;

			case DIRECTION.RIGHT:
				if (!IsLooping && DataIndex == 0)
				{
					MoveParty(DIRECTION.LEFT);
					return;
				}
                else
                {
                    TempDirection = DIRECTION.RIGHT;
                    int back = 0;
                    // Adding Length - 1 and DataTotal - 1 steps back without negative remainders:
                    // CurrentIndex 0 gives 2, and DataIndex 0 of 5 gives 4.
                    back = Mathf.Abs ((CurrentIndex + (m_drumObjectList.Length - 1))% m_drumObjectList.Length);
                    DataIndex = Mathf.Abs ((DataIndex + (DataTotal - 1))% DataTotal);
                    Move (back, direction);
                }
				break;
			}
		}
	}

    /// <summary>
    /// Slides the centre object out by one WidgetSize in the move direction and brings the chosen
    /// neighbour to 0, then records that neighbour as the new centre. Both tweens report back to
    /// this component as their listener.
    /// </summary>
    void Move(int NextOrBack, DIRECTION direction)
    {
		//移動するコマ送り用のオブジェクトのデータ
		GameObject targetObject = m_drumObjectList[Mathf.Abs(CurrentIndex)];
		GameObject nextObject = m_drumObjectList[NextOrBack];
		
		Vector3 currentObjVector 	= targetObject.transform.localPosition;
		Vector3 nextObjVector 		= nextObject	 .transform.localPosition;

        // 移動したHolderオブジェクトのポジション
        var holderPosX = m_holderObject.transform.localPosition.x;
        
        // スワイプ直後は移動してしまうのでリセットしておく
        var holderPos = m_holderObject.transform.localPosition;
        // If the holder was dragged to -120 from 0, a centre at 0 and a neighbour at 500 become
        // -120 and 380 while the holder snaps back, so nothing jumps before the tween starts.
        holderPos.x = m_originalLocalXPosition;
        m_holderObject.transform.localPosition = holderPos;

        currentObjVector.x += holderPosX;
        nextObjVector.x += holderPosX;
		
		targetObject.transform.localPosition = currentObjVector;
		nextObject	.transform.localPosition = nextObjVector;
		
		var targetTween = targetObject.GetComponent<AlviVoTween>();
		if (targetTween == null)
		{
			targetTween = targetObject.AddComponent<AlviVoTween>();
		}
		// Each object's tween component is created and configured once and reused on later moves;
		// only the end point, listener and duration change.
		if (targetTween.Ease == null || targetTween.Tween == null)
		{
			targetTween.Ease  = new CpEaseCubicOut();
			targetTween.Tween = new AlviVoTweenMoveXTo() { IsLocal = true, };
		}
		// LEFT is -1, so the centre ends at -WidgetSize, and RIGHT ends it at +WidgetSize; the
		// incoming object always ends at 0.
		targetTween.Listener									 = this;
		((AlviVoTweenMoveXTo)targetTween.Tween).End = (int)direction * WidgetSize;
		targetTween.DurationTime 								 = TweenTime;
		targetTween.Play();
		
		var nextTween = nextObject.GetComponent<AlviVoTween>();
		if (nextTween == null)
		{
			nextTween = nextObject.AddComponent<AlviVoTween>();
		}
		if (nextTween.Ease == null || nextTween.Tween == null)
		{
			nextTween.Ease  = new CpEaseCubicOut();
			nextTween.Tween = new AlviVoTweenMoveXTo() { IsLocal = true, };
		}
		nextTween.Listener							= this;
		((AlviVoTweenMoveXTo)nextTween.Tween).End = 0;
		nextTween.DurationTime 					= TweenTime;
		nextTween.Play();

		if (UseSoundEffect)
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_SWIPE, false, false, 3);
		
		CurrentIndex = NextOrBack;
		
		if (m_pageIndicator != null) 
		{
			if (MaxIndicators > 0)
			{
				m_pageIndicator.UpdateIndicator (DataIndex % MaxIndicators % DataTotal, true);
			}
			else m_pageIndicator.UpdateIndicator (DataIndex % DataTotal, true);
		}
		
		m_autoSwipeTimer = 0;
		
	}
	
	public void OnTweenStart(AlviVoTween context) {}
	
	public void OnTweenUpdate(float value, AlviVoTween context) {}
	
	/// <summary>
	/// Runs once per tween, so twice per move.
	/// </summary>
	public void OnTweenComplete(AlviVoTween context)
	{
		finishRotation ();
	}
	
	public void OnTweenPause(AlviVoTween context) {}
	
	private void finishRotation ()
    {
		// Returns early when this object has been destroyed, since Unity's == treats a destroyed
		// object as null.
		if (m_gameObject == null)
			return;
		
		m_autoSwipeTimer = 0.0f;
		
		TweenCount++;
		TweenCount %= 3;
		
		// Only the second completion, which brings TweenCount back to 0, repositions and refills
		// the spare object, so this happens once per step.
		if (TweenCount < 1)
		{
			GetGestureManager().CanSwipe = true;			// 回転済み

			// After a LEFT step the spare object is at next, and after a RIGHT step it is at back;
			// only that object is moved and refilled.
			int next = Mathf.Abs ((CurrentIndex + 1)% m_drumObjectList.Length);
			int back = Mathf.Abs ((CurrentIndex + (m_drumObjectList.Length - 1))% m_drumObjectList.Length);
			
			if(TempDirection == DIRECTION.LEFT)
			{
				// The spare takes the item after DataIndex, so DataIndex 4 of 5 gives 0.
				int next_data = Mathf.Abs((DataIndex + 1)% DataTotal);
				
				// When a non-looping list is now on its last item, the spare is parked off view
				// and arrow element 1 is hidden.
				if((!IsLooping && next_data == 0))
				{
					m_drumObjectList[next].transform.localPosition = new Vector3(WidgetSize + 10000, 0, 0);

                    if (!IsLooping && m_arrowButtons.Length > 1)
                    {
                        m_arrowButtons[0].GetComponent<UIWidget>().alpha = (DataTotal > 1) ? 1 : 0;
                        m_arrowButtons[1].GetComponent<UIWidget>().alpha = 0;
                    }
                }
				else
				{
					m_drumObjectList[next].transform.localPosition = new Vector3(WidgetSize, 0, 0);

                    if (!IsLooping && m_arrowButtons.Length > 1)
                    {
                        m_arrowButtons[0].GetComponent<UIWidget>().alpha = (DataTotal > 1) ? 1 : 0;
                        m_arrowButtons[1].GetComponent<UIWidget>().alpha = (DataTotal > 1) ? 1 : 0;
                    }
				}
				
				if(m_updateFunction != null && m_isEnabled)
				{
					// The update function is skipped while disabled. If it throws, the exception
					// is logged, and the repositioning done above stays in place.
					try
					{
						m_updateFunction(next_data, m_drumObjectList[next],CurrentIndex);
                    }
					catch
					{
                        Debug.LogError("Failed calling update function for next swipe rotation object");
					 }
				}
			}
			else
			{
				// The spare takes the item before DataIndex, so DataIndex 0 of 5 gives 4.
				int back_data = Mathf.Abs((DataIndex + (DataTotal-1))% DataTotal);
				
				// In a non-looping list, back_data equals DataTotal - 1 only when DataIndex is 0.
				// In that case the spare is parked off view to the left and arrow element 0 is
				// hidden.
				if((!IsLooping && back_data >= DataTotal - 1))
				{
					m_drumObjectList[back].transform.localPosition = new Vector3(-1 * (WidgetSize + 10000), 0, 0);

                    if (!IsLooping && m_arrowButtons.Length > 1)
                    {
                        m_arrowButtons[0].GetComponent<UIWidget>().alpha = 0;
                        m_arrowButtons[1].GetComponent<UIWidget>().alpha = ((DataTotal > 1)) ? 1 : 0;
                    }
                }
				else
				{
                    m_drumObjectList[back].transform.localPosition = new Vector3(-1 * WidgetSize, 0, 0);

                    if (!IsLooping && m_arrowButtons.Length > 1)
                    {
                        m_arrowButtons[0].GetComponent<UIWidget>().alpha = ((DataTotal > 1)) ? 1 : 0;
                        m_arrowButtons[1].GetComponent<UIWidget>().alpha = ((DataTotal > 1)) ? 1 : 0;
                    }
				}

				if(m_updateFunction != null && m_isEnabled)
				{
					try
					{
						m_updateFunction(back_data, m_drumObjectList[back],CurrentIndex);
					}
					catch
					{
                        Debug.LogError("Failed calling update function for previous swipe rotation object");
					 }
				}
			}
		}
	}
}
