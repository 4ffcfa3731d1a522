/// <summary>
/// Holds an action id plus a count, last timestamp and extra value, which all start at 0.
/// </summary>
public class WorldMapActionInfo
{
    public WorldMapActionInfo() {
        CurrentCount = 0;
        LastTimeStamp = 0;
        ExtraValue = 0;
    }
    public int ActionID { get; set; }
    public int CurrentCount { get; set;}
    public int LastTimeStamp { get; set; }
    public int ExtraValue { get; set; }

}
