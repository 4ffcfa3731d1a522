/// <summary>
/// スプライトの名前定義クラス
/// </summary>
public class SpriteNameDefinition
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SpriteNameDefinition()
    {
    }
}

/// <summary>
/// ボタンの画像種類
/// </summary>
public class ATLAS_BUTTON
{
    /// <summary>
    /// The switch in GetButtonName is the only mapping from these values to sprite names.
    /// </summary>
    public enum BUTTON_TYPE
    {
        NORMAL = 0,
        GREEN = 1,
        BLACK = 2,
        BLUE = 3,
        PINK = 4,
        LIGHT_PINK = 5,
        ORANGE = 6,
        RED = 7,
        DARK_RED = 8,
        PURPLE = 9,
        NAVY = 10,
    }

    /// <summary>
    /// Enum names don't all match their sprites: GREEN uses the Emphasize sprite, PINK the Buy
    /// sprite and ORANGE the Alt sprite.
    /// </summary>
    private const string BUTTON_NORMAL = "Button_Square_Normal";
    private const string BUTTON_GREEN = "Button_Square_Emphasize";
    private const string BUTTON_BLACK = "Button_Square_Black";
    private const string BUTTON_BLUE = "Button_Square_Blue";
    private const string BUTTON_PINK = "Button_Square_Buy";
    private const string BUTTON_ORANGE = "Button_Square_Alt";
    /// <summary>
    /// RED and LIGHT_PINK use sprites with a different prefix from every other button type.
    /// </summary>
    private const string BUTTON_RED = "btn_Advent_Normal";
    private const string BUTTON_LIGHT_PINK = "btn_Advent_Easy";
    private const string BUTTON_DARK_RED = "Button_Square_Alt2";
    private const string BUTTON_PURPLE = "Button_Square_Event_01";
    private const string BUTTON_NAVY = "Button_Square_Navy";

    /// <summary>
    /// Returns the sprite name chosen by the switch. A value outside the enum, such as
    /// (BUTTON_TYPE)11, matches no case and returns the normal sprite, because name starts as
    /// BUTTON_NORMAL.
    /// </summary>
    public static string GetButtonName(BUTTON_TYPE _type)
    {
        string name = BUTTON_NORMAL;
        switch (_type)
        {
            case BUTTON_TYPE.NORMAL: name = BUTTON_NORMAL; break;
            case BUTTON_TYPE.GREEN: name = BUTTON_GREEN; break;
            case BUTTON_TYPE.BLACK: name = BUTTON_BLACK; break;
            case BUTTON_TYPE.BLUE: name = BUTTON_BLUE; break;
            case BUTTON_TYPE.PINK: name = BUTTON_PINK; break;
            case BUTTON_TYPE.LIGHT_PINK : name = BUTTON_LIGHT_PINK; break;
            case BUTTON_TYPE.ORANGE: name = BUTTON_ORANGE; break;
            case BUTTON_TYPE.RED: name = BUTTON_RED; break;
            case BUTTON_TYPE.DARK_RED : name = BUTTON_DARK_RED; break;
            case BUTTON_TYPE.PURPLE: name = BUTTON_PURPLE; break;
            case BUTTON_TYPE.NAVY: name = BUTTON_NAVY; break;
        }
        return name;
    }
}
