/// <summary>
/// Depth steps above a parent panel (UIBase.SetPanelDepthByParent's plus).
/// </summary>
public static class Depth
{
	public const int LOW_MID_1 = 1;
	public const int LOW_MID_2 = 2;
}
