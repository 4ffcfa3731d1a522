/*
 * Fills a title's text label and up to four image widgets from a title master-data record. The
 * record's Type, FrameType, FrameColor and Value decide which widgets are shown and which sprite,
 * texture and tint each one gets. The ID overload of SetupTitle only looks the record up and
 * passes it to the record overload, which does all the work. That overload uses GetTitleSpriteName
 * for the crown sprite and GetTitleIconColor for tints. Any widget argument may be null and is
 * then skipped.
 */
using UnityEngine;

/// <summary>
/// ユーザー称号情報
/// </summary>
public class UserTitle
{
    /// <summary>
    /// Colours are given as 0–255 channel values divided by 255f, because Unity's Color takes
    /// floats from 0 to 1.
    /// </summary>
    public static Color CopperColor = new Color(255 / 255f, 100 / 255f, 37 / 255f, 255 / 255f);
    public static Color SilverColor = new Color(170 / 255f, 200 / 255f, 225 / 255f, 255 / 255f);
    public static Color GoldColor = new Color(240 / 255f, 171 / 255f, 23 / 255f, 255 / 255f);

    /// <summary>
    /// Cast from the record's integer Type: MONSTER is 0, ELEMENTAL 1, OTHER 2, EVENT 3 and
    /// EVENT_MONSTER 4.
    /// </summary>
    public enum TitleType
    {
        NONE = -1,
        MONSTER,
        ELEMENTAL,
        OTHER,
        EVENT,
        EVENT_MONSTER,
        TEMP3,
        TEMP4,
        TEMP5,
    }

    public enum FrameColor
    {
        NONE = 0,
        COPPER,
        SILVER,
        GOLD,
        TEMP1,
        TEMP2,
        TEMP3,
        TEMP4,
        TEMP5,
    }

    /// <summary>
    /// Cast from the record's FrameType minus one, so a stored 0 becomes NONE (-1) and a stored 1
    /// becomes LEAFWING_S (0).
    /// </summary>
    public enum FrameType
    {
        NONE = -1,
        LEAFWING_S,
        LEAF,
        LEAFWING_1,
        LEAFWING_2,
        LEAFWING_3,
        LEAFWING_4,
        LEAFWING_5,
        WINGHORSE,
        TEMP5,
        TEMP6,
        TEMP7,
        TEMP8,
        TEMP9,
        TEMP10,
        STANDARD,
    }

    /// <summary>
    /// タイトルスプライト名取得
    /// </summary>
    public static string GetTitleSpriteName(TitleType _baseType, int _value, FrameType _frameType)
    {
        string retSpriteName = string.Empty;
        int num = 1;

        // With no frame, MONSTER always uses crown 001 and ELEMENTAL uses Value + 1: a Value of 2
        // gives "PVP_Crown_003". Any other type returns an empty string.
        if (_frameType == FrameType.NONE)
        {
            if (_baseType == TitleType.MONSTER)
            {
                retSpriteName = "PVP_Crown_001";
            }
            else if (_baseType == TitleType.ELEMENTAL)
            {
                num = 1;
                num += _value;
                retSpriteName = "PVP_Crown_" + num.ToString("D3");
            }
        }
        else
        {
            // With a frame, the crown comes from the enum's number alone, whatever the type:
            // LEAFWING_1 (2) gives "PVP_Crown_002", and LEAFWING_S (0) gives "PVP_Crown_000".
            num = (int)_frameType;
            retSpriteName = "PVP_Crown_" + num.ToString("D3");
        }
        
        return retSpriteName;
    }

    /// <summary>
    /// アイコン称号の色取得
    /// </summary>
    public static Color GetTitleIconColor(FrameColor color)
    {
        // White is returned for NONE and for every colour past GOLD.
        var defaultColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

        switch (color)
        {
            case FrameColor.COPPER:
                return CopperColor;

            case FrameColor.SILVER:
                return SilverColor;

            case FrameColor.GOLD:
                return GoldColor;

            default:
                return defaultColor;
        }
    }

    /// <summary>
    /// 称号ID
    /// </summary>
    public static void SetupTitle(UILabel text, UISprite main, UITexture sub, int titleId, bool isSimpleName = false, UITexture eve = null, UITexture free =null)
    {
        // A failed lookup passes null on, and the record overload then hides every widget given.
        var data = MasterDataAssets.GetTitleById(titleId);
        SetupTitle(text, main, sub, data, isSimpleName, eve, free);
    }

    /// <summary>
    /// 称号データ
    /// </summary>
    public static void SetupTitle(UILabel text, UISprite main, UITexture sub, TitleTable.TitleData data, bool isSimpleName = false, UITexture eve = null, UITexture free = null)
    {
        // Hides every widget that was passed, so a missing title leaves nothing stale on screen.
        if (data == null)
        {
            if (text != null)
            {
                text.gameObject.SetActive(false);
            }

            if (main != null)
            {
                main.gameObject.SetActive(false);
            }

            if (eve != null)
            {
                eve.gameObject.SetActive(false);
            }

            if (sub != null)
            {
                sub.gameObject.SetActive(false);
            }

            if (free != null)
            {
                free.gameObject.SetActive(false);
            }

            return;
        }

        if (text != null)
        {
            if( isSimpleName )
            {
                text.text = data.SimpleName;
            }
            else
            {
                text.text = data.Name;
            }
            text.gameObject.SetActive(true);
        }

        TitleType type = (TitleType)data.Type;
        // The minus one lines the stored FrameType up with the enum, where stored 0 means no
        // frame.
        FrameType frameType = (FrameType)(data.FrameType - 1);

        if (main != null)
        {           
            // Only MONSTER and ELEMENTAL titles show the main crown sprite; every other type hides
            // it.
            if (type == TitleType.MONSTER || type == TitleType.ELEMENTAL)
            {
                main.spriteName = GetTitleSpriteName((TitleType)data.Type, data.Value, frameType);
                main.gameObject.SetActive(true);
            }
            else if (type == TitleType.EVENT_MONSTER)
            {
                main.gameObject.SetActive(false);
            }
            else
            {
                main.gameObject.SetActive(false);
            }
        }

        if (eve != null)
        {
            if(type == TitleType.OTHER)
            {
                AssetManager.SelveviaImages.SetTexture(eve, "Crown_frame_" + data.Value.ToString("D3"));
                eve.gameObject.SetActive(true);
            }
            else if (type == TitleType.EVENT || type == TitleType.EVENT_MONSTER)
            {
                // Uses FrameType minus one, floored at 0, as the frame texture number: a stored 0
                // gives "Crown_frame_000" and a stored 3 gives "Crown_frame_002".
                int valueCul = data.FrameType - 1;
                if(valueCul < 0)
                {
                    valueCul = 0;
                }
                AssetManager.SelveviaImages.SetTexture(eve, "Crown_frame_" + valueCul.ToString("D3"));
                eve.gameObject.SetActive(true);
            }
            else
            {
                eve.gameObject.SetActive(false);
            }
        }

        if (sub != null)
        {
            if (type == TitleType.MONSTER)
            {
                MonsterManager.SetMonsterIconTexture(data.Value, sub, 0);
                // A monster title with no frame is always tinted copper, whatever FrameColor
                // holds.
                if (frameType == FrameType.NONE)
                {
                    sub.color = CopperColor;
                }
                else
                {
                    sub.color = GetTitleIconColor((FrameColor)data.FrameColor);
                }
                sub.gameObject.SetActive(true);
            }
            else if (type == TitleType.ELEMENTAL)
            {                
                sub.gameObject.SetActive(false);
            }
            else if (type == TitleType.EVENT)
            {
                AssetManager.SelveviaImages.SetTexture(sub, "Crown_icon_" + data.Value.ToString("D3"));
                sub.color = GetTitleIconColor((FrameColor)data.FrameColor);
                sub.gameObject.SetActive(true);
            }
            else
            {
                sub.gameObject.SetActive(false);
            }
        }

        if(free != null)
        {
            if (type == TitleType.EVENT_MONSTER)
            {
                MonsterManager.SetMonsterIconTexture(data.Value, free, 0);
                // With no frame the tint is not set, so the widget keeps whatever colour it
                // already had.
                if (frameType != FrameType.NONE)
                {
                    free.color = GetTitleIconColor((FrameColor)data.FrameColor);
                }
                free.gameObject.SetActive(true);
            } else {
                free.gameObject.SetActive(false);
            }
        }
    }
}
