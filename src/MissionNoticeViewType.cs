/// <summary>
/// ミッション条件
/// </summary>
public enum MissionNoticeViewType
{
    /// <summary>
    /// The order gives the values 0, 1 and 2; add new members only at the end.
    /// </summary>
    None,		// 条件達成しても通知しない
    Select,		// 選択時に通知
    Second,		// 2回目以降にも通知
}
