/*
 * Controls one battle background GameObject. createMapObject parents and places it, and the other
 * methods drive its StageBg component to scroll, stop scrolling, and fade or set the ground tint.
 * createMapObject must run before any method that touches obj, because the constructor leaves obj
 * null. manager, called repeatedly, runs a horizontal shake while state is _MAP_STATE_DAMAGE.
 * m_bossMapFlag records whether the dim boss tint is on, so that clearing the break-chance tint
 * returns to the boss grey instead of white.
 */
using UnityEngine;

public class battleMapController
{
    public enum _MAP_STATE
    {
        _MAP_STATE_NONE,
        _MAP_STATE_MOVE,
        _MAP_STATE_DAMAGE
    }

    private GameObject obj;
    private _MAP_STATE state;
    private Vector3 defaultPosition;
    private int shakeCount;
    /// <summary>
    /// Public, with no use in this class beyond being set to null and false in the constructor.
    /// </summary>
    public GameObject battleBgEffectMetalBorgIslandObject;  // [ボルグ島]ギミックエフェクトをいれる
    public bool borgIslandEffectFlag;

    private bool m_bossMapFlag;

    public battleMapController()
    {
        obj = null;
        state = _MAP_STATE._MAP_STATE_NONE;
        battleBgEffectMetalBorgIslandObject = null;
        borgIslandEffectFlag = false;

        //BOSS背景フラグ
        m_bossMapFlag = false;
    }

    //マップオブジェクトの作成
    public void createMapObject(GameObject _obj, GameObject _root)
    {
        obj = _obj;
        obj.transform.parent = _root.transform;
        // The object sits at local z = 100 under _root and is scaled 2x on x and y, keeping z at
        // 1.
        obj.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
        obj.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
        // This is the base x that mapDamageShake offsets from and returns to.
        defaultPosition = obj.transform.position;
    }//createMapObject()

    //アニメスタート
    public void startAnime()
    {
        obj.GetComponent<StageBg>().StartScroll();
    }//startAnime()

    //アニメ停止
    public void stopAnime(bool _stop)
    {
        obj.GetComponent<StageBg>().StopScroll(_stop);
    }//stopAnime()

    //アニメ終了チェック
    public bool checkEndMoveAnime()
    {
        if (obj.GetComponent<StageBg>().isScrolling)
        {
            return false;
        }//if
        return true;
    }//checkEndMoveAnime()

    public void setBossMap()
    {
        // Fades the ground to 30% grey over 0.5 and records that the boss tint is active.
        obj.GetComponent<StageBg>().StartFadeColor(0.5f, new Color(0.3f, 0.3f, 0.3f));

        m_bossMapFlag = true;
    }//setBossMap()

    public void clearBossMap()
    {
        obj.GetComponent<StageBg>().StartFadeColor(0.5f, new Color(1, 1, 1));

        m_bossMapFlag = false;
    }//clearBossMap()

    public void resetBossMap()
    {
        // Sets the colours immediately instead of fading, and clears the boss flag.
        obj.GetComponent<StageBg>().SetAllGroundColors(new Color(1, 1, 1));

        m_bossMapFlag = false;
    }//resetBossMap()

    public void setBreakChanceMap()
    {
        // A darker 10% grey than the boss tint. This does not change m_bossMapFlag, which
        // clearBreakChanceMap reads to decide the colour to return to.
        obj.GetComponent<StageBg>().StartFadeColor(0.5f, new Color(0.1f, 0.1f, 0.1f));
    }//setBreakChanceMap()
    
    public void clearBreakChanceMap()
    {
        if (m_bossMapFlag == true)
        {
            obj.GetComponent<StageBg>().StartFadeColor(0.5f, new Color(0.3f, 0.3f, 0.3f));
        }
        else
        {
            obj.GetComponent<StageBg>().StartFadeColor(0.5f, new Color(1, 1, 1));
        }//else
    }//clearBreakChanceMap()

    /// <summary>
    /// Runs one shake frame each time it is called. With shakeCount at 3, the calls put x at base -
    /// 2.1, then base + 1.4, then base - 0.7. The fourth call, with the count at 0, restores the
    /// base x and sets state back to NONE, which stops manager from calling this again.
    /// </summary>
    private void mapDamageShake()
    {
        Vector3 pos = obj.transform.localPosition;

        if (shakeCount <= 0)
        {
            pos.x = defaultPosition.x;
            obj.transform.localPosition = pos;
            state = _MAP_STATE._MAP_STATE_NONE;
        }//if
        else
        {
            // Even counts move right and odd counts move left, and the offset shrinks by 0.7 each
            // call, so the swing damps toward the base position.
            if (shakeCount % 2 == 0)
            {
                pos.x = defaultPosition.x + 0.7f * shakeCount;
            }//if
            else
            {
                pos.x = defaultPosition.x + -0.7f * shakeCount;
            }//else

            obj.transform.localPosition = pos;
            shakeCount--;
        }//else
    }//mapDamageShake()

    public void manager()
    {
        switch (state)
        {
            // The MOVE state has no per-frame work here. Only DAMAGE does anything.
            case _MAP_STATE._MAP_STATE_MOVE:
                break;
            case _MAP_STATE._MAP_STATE_DAMAGE:
                mapDamageShake();
                break;
        }//switch

    }//manager()
}//class
