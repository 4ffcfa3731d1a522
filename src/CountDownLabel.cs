/*
 * Shows a countdown on this object's UILabel. After SetEndTime supplies a nonzero end time, every
 * frame rewrites the label with the remaining seconds, formatted through the localized MessageKey
 * text.
 */
using UnityEngine;


/// <summary>
/// カウントダウンラベル
/// </summary>
public class CountDownLabel : MonoBehaviour
{
    [SerializeField]
    private string MessageKey = "LEFT_TIME";

    private UILabel TargetLabel;
    private int EndTime;

    void Start () {
        if (!TargetLabel)
        {
            TargetLabel = transform.GetComponent<UILabel>();
        }
	}

    public void SetEndTime(int endTime)
    {
        EndTime = endTime;
    }

    private string TimeFormat
    {
        get
        {
            return  UIManager.LocalizeKey(MessageKey, null);
        }
    }
    //毎フレーム呼び出し、ラベル更新
    void Update()
    {
        // Zero means no end time has been set yet, so the label keeps whatever text it already
        // had.
        if (EndTime == 0)
        {
            return;
        }
            UIUtil.SetText(TargetLabel, UIUtil.ConvertRemainingSecToFormatString(UIUtil.CalcRemainingSecDouble(EndTime), TimeFormat));

    }
}
