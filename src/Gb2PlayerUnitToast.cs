/*
 * Shows one queued text notice at a time on a panel built from NGUI label and tween components.
 * Callers queue messages with SetUnitToast and then call ShowUnitToast, which sorts the queue so
 * the highest priority comes first and displays only the front message. The panel parts are looked
 * up once from the passed object: a child "Wrap" that carries the tweens, and a label beneath it.
 * Showing a message moves the status from _READY to _BUSY. ResetUnitToast runs when a tween
 * finishes, or at once if there is no tween; it restores _READY, hides the panel and empties the
 * whole queue, so any message that was not shown is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class gb2PlayerUnitToast : MonoBehaviour
{
    /// <summary>
    /// One queued notice; its priority decides which entry ShowUnitToast puts first.
    /// </summary>
    public struct TOAST_DATA
    {
        public string message;
        public _PRIORITY priority;
    }


    /// <summary>
    /// Higher values win when ShowUnitToast sorts, so _ABILITY (1) is shown ahead of _NONE (0).
    /// </summary>
    public enum _PRIORITY : int
    {
        _NONE = 0,
        _ABILITY = 1,
    }
    /// <summary>
    /// While the status is _BUSY, ShowToast does nothing until ResetUnitToast sets _READY again.
    /// _UNKNOWN (0) is the field's default before the constructor's reset runs.
    /// </summary>
    public enum _STATUS : int
    {
        _UNKNOWN = 0,
        _READY = 1,
        _BUSY = 2
    }


    GameObject displayGameObject;
    GameObject wrapGameObject;
    UILabel messageLabel;
    _STATUS status;
    /// <summary>
    /// Pending notices. SetUnitToast fills it, and every reset clears it, including the reset that
    /// ends each display.
    /// </summary>
    public List<TOAST_DATA> unitToastDataList = new List<TOAST_DATA>();

    //*****************************************************************************
    // コンストラクタ
    //*****************************************************************************
    public gb2PlayerUnitToast(GameObject _gameObject)
    {
        unitToastDataList.Clear();
        if (_gameObject != null)
        {
            displayGameObject = _gameObject;
            Transform wrapTransform;
            // A child that is not found leaves its field null, which makes IsValid fail and turns
            // every public call into a no-op.
            wrapTransform = displayGameObject.transform.FindChild("Wrap");
            if (wrapTransform != null)
            {
                wrapGameObject = wrapTransform.gameObject;
            }

            Transform messageLabelTransform;
            messageLabelTransform = displayGameObject.transform.FindChild("Wrap/MassageLabel");
            if (messageLabelTransform != null)
            {
                messageLabel = messageLabelTransform.gameObject.GetComponent<UILabel>();
            }
        }
        // Sets the status to _READY, which ShowToast requires, and starts with the panel hidden
        // and the label empty.
        ResetUnitToast();
    }


    //*****************************************************************************
    // ユニットトーストをセット
    // _message : ユニットトーストのメッセージ
    // _priority : トーストの優先度
    //*****************************************************************************
    public void SetUnitToast(string _message, _PRIORITY _priority)
    {
        // If the panel parts are missing, the message is not queued at all.
        if (!IsValid())
        {
            return;
        }

        TOAST_DATA work_ToastData = new TOAST_DATA();
        work_ToastData.message = _message;
        work_ToastData.priority = _priority;

        unitToastDataList.Add(work_ToastData);
    }

    //*****************************************************************************
    // ユニットトーストの通知
    //*****************************************************************************
    public void ShowUnitToast()
    {
        if (!IsValid())
        {
            return;
        }

        if (unitToastDataList.Count <= 0)
        {
            return;
        }

        // Sorts by descending priority: for a = _NONE (0) and b = _ABILITY (1) the result is 1, so
        // b comes first. List.Sort is not stable, so among equal priorities the shown entry is not
        // always the earliest one added.
        unitToastDataList.Sort((TOAST_DATA a, TOAST_DATA b) =>
        {
            return (int)b.priority - (int)a.priority;
        });

        // If a toast is still _BUSY this does nothing, and the queue keeps growing until that
        // toast's reset clears it.
        ShowToast(unitToastDataList[0].message);

    }

    //*****************************************************************************
    // 有効か
    //*****************************************************************************
    private bool IsValid()
    {
        if (displayGameObject == null)
        {
            return false;
        }
        if (wrapGameObject == null)
        {
            return false;
        }
        if (messageLabel == null)
        {
            return false;
        }
        if (unitToastDataList == null)
        {
            return false;
        }

        return true;
    }

    //*****************************************************************************
    // トーストの表示
    //*****************************************************************************
    void ShowToast(string _message)
    {
        if (status != _STATUS._READY)
        {
            return;
        }

        bool _playAnimationFlag = false;

        messageLabel.text = _message;
        displayGameObject.SetActive(true);
        status = _STATUS._BUSY;

        TweenAlpha tweenAlpha;
        tweenAlpha = wrapGameObject.transform.GetComponent<TweenAlpha>();
        if (tweenAlpha != null)
        {
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
            // Each tween resets the toast when it finishes. With both tweens present, the one that
            // finishes first hides the panel.
            EventDelegate.Set(tweenAlpha.onFinished, ResetUnitToast);
            _playAnimationFlag = true;
        }

        TweenPosition tweenPosition;
        tweenPosition = wrapGameObject.transform.GetComponent<TweenPosition>();
        if (tweenPosition != null)
        {
            tweenPosition.enabled = true;
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
            EventDelegate.Set(tweenPosition.onFinished, ResetUnitToast);
            _playAnimationFlag = true;
        }

        // With no tween to call back, reset now; otherwise nothing would ever return the status to
        // _READY.
        if (_playAnimationFlag == false)
        {
            ResetUnitToast();
        }
        return;
    }

    //*****************************************************************************
    // ユニットトーストのリセット
    //*****************************************************************************
    private void ResetUnitToast()
    {
        status = _STATUS._READY;
        // Drops every pending message, not just the one that was shown.
        unitToastDataList.Clear();
        if (displayGameObject != null)
        {
            displayGameObject.SetActive(false);
        }

        if (messageLabel != null)
        {
            messageLabel.text = string.Empty;
        }
    }
}
