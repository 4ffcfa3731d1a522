/// <summary>
/// Extra effect drawn on a gacha ball; Thunder is the only effect besides None.
/// </summary>
public enum GachaBallEffect : int{
	None = 0,
	Thunder = 1,
}
