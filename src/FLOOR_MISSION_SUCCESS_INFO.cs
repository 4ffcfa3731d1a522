/// <summary>
/// Whether a floor's two missions were achieved, kept through a battle (and its auto save).
/// </summary>
public struct FLOOR_MISSION_SUCCESS_INFO
{
	public bool mission1;
	public bool mission2;
}
