
/// <summary>
/// プレハブ "WidgetSeedIcon" の部品。シード・ベリー・アイテムのアイコンの表示は SeedIcon のものをそのまま使う。
/// </summary>
public class WidgetSeedIcon : SeedIcon
{
}
