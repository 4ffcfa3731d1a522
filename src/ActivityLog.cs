/// <summary>
/// Groups integer constants used as activity log category and type codes; the nested classes hold
/// values only, no logic.
/// </summary>
public class ActivityLog
{
    /// <summary>
    /// アクティビティログのカテゴリ
    /// </summary>
    public class ActivityLogCategory
    {
        public const int EVENT = 1;
        public const int GACHA = 2;
    }

    /// <summary>
    /// アクティビティログのタイプ
    /// </summary>
    public class ActivityLogType
    {
        public const int SOLO_TOWER = 12;
    }
}
