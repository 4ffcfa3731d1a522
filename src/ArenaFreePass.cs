/// <summary>
/// アリーナ無料券情報
/// </summary>
public class ArenaFreePass
{

    /// <summary>
    /// The values are stored as an int in m_ribbonColor. NO_TARGET serves only as the "not
    /// assigned" marker: RibbonColor turns it into NONE before returning, so callers never receive
    /// 999.
    /// </summary>
    public enum RIBBON_COL
    {
        NONE = 0,
        RAINBOW = 1,
        GOLD = 2,
        SILVER = 3,
        RED = 4,
        NO_TARGET = 999,
    }

    public const int FREE_ARENA_FREE_PASS_ID = 1; 

    private int m_arenaFreePassId;
	private string m_name;
	private int m_expire;
    private string m_description;
    /// <summary>
    /// Holds a RIBBON_COL value as an int. The constructor sets it to NO_TARGET, and it stays that
    /// way until a value is assigned.
    /// </summary>
    private int m_ribbonColor;

    public ArenaFreePass()
    {
		m_arenaFreePassId = 0;
		m_name = string.Empty;
		m_expire = 0;
        m_description = string.Empty;
        m_ribbonColor = (int)RIBBON_COL.NO_TARGET;
    }

	public int ArenaFreePassId 
	{
		get{ return m_arenaFreePassId; }
		set{ m_arenaFreePassId = value; }
	}
	
	public string Name 
	{
		get{ return m_name; }
		set{ m_name = value; }
	}
	
	public int Expire
	{
		get{ return m_expire; }
		set{ m_expire = value; }
	}

    public string Description
    {
        get { return m_description; }
        set { m_description = value; }
    }

    public int RibbonColor
    {
        get
        {
            // Reading the unset marker writes NONE back into the field, so the getter changes
            // state. An unassigned pass reads 0, and assigning 999 later also reads back as 0.
            if (m_ribbonColor == (int)RIBBON_COL.NO_TARGET) m_ribbonColor = (int)RIBBON_COL.NONE;
            return m_ribbonColor; 
        }
        set { m_ribbonColor = value; }
    }
}
