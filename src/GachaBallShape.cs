/// <summary>
/// Outer form of a gacha ball: either a round ball or a box.
/// </summary>
public enum GachaBallShape : int {
	BALL = 0,
	BOX = 1,
};
