/*
 * Shows a colored guide label for one map object, with optional recommendation markers and label
 * image. A click moves the world camera to that object when the map is FREE. A coroutine on the
 * map then waits until the map is FREE again and force-touches the object.
 */
using System.Collections;
using UnityEngine;

public class MapGuideBoard : MonoBehaviour
{
    [SerializeField] protected UISprite m_frame;
    [SerializeField] protected UILabel m_label;
    [SerializeField] protected UISprite m_labelImage;
    [SerializeField] protected GameObject m_rebirthReccomend;
    [SerializeField] protected GameObject m_killerRecommend;
    protected MapObject m_mapObject;

    public void Setup(Color color, string text, MapObject mapObj, bool showRebirth = false, bool showKiller = false, string labelImageName = null )
    {
        m_mapObject = mapObj;
        m_frame.color = color;
        m_label.text = text;
        UIUtil.SetActive(m_rebirthReccomend, showRebirth);
        UIUtil.SetActive(m_killerRecommend, showKiller);
        // The label image is only ever switched on here; a null name leaves it as it was.
        if (labelImageName != null)
        {
            UIUtil.SetActive(m_labelImage, true);
            UIUtil.SetSprite(m_labelImage, labelImageName);
        }
    }

    public void OnClick_DoCallback()
    {
        var map = m_mapObject.GetWorld();
        // Clicks are ignored while the map is in any state other than FREE.
        if (map != null && map.CurrentMapState == WorldMap.MapState.FREE)
        {
            map.MoveCameraToObject(m_mapObject, map.DefaultZoomToPercent(), () => {
                // The coroutine runs on the map rather than on this board, so deactivating the
                // board does not stop it.
                map.StartCoroutine(WaitForEventFinish());
            }, 1.0f);
        }
    }

    IEnumerator WaitForEventFinish()
    {
        WorldMap map = m_mapObject.GetWorld();
        if (map == null) yield break;
        while (map.CurrentMapState != WorldMap.MapState.FREE)
        {
            yield return null;
        }
        if (m_mapObject != null)
        {
            m_mapObject.ForceTouch();
        }
    }
}
