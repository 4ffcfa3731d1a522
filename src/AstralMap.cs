/*
 * Runs the astral world map. It finds the day and night background animations by name, switches
 * the day and night area holders and animations together, and shows or hides a crystal inside each
 * animation. SetWeaponCrystalActive waits frame by frame until SetBackgroundAnimations has found
 * both crystals. CheckForNewEvents hands a new checker for several events to AddMapEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AstralMap : WorldMap
{
    /// <summary>
    /// The first area is the day holder and the second is the night holder; each is null when the
    /// list is missing or too short.
    /// </summary>
    private GameObject m_areaHolderDay { get { return (Areas != null && Areas.Count > 0) ? Areas[0].gameObject : null; } }
    private GameObject m_areaHolderNight { get { return (Areas != null && Areas.Count > 1) ? Areas[1].gameObject : null; } }


    protected override MapType m_mapType { get { return MapType.ASTRAL; } }
    protected override MapEventCheckNewEvents.EVENT_TYPE EventType { get { return MapEventCheckNewEvents.EVENT_TYPE.MULTIPLE; } }
    protected override IWorldMapDataManager DataManager { get { return AstralMapDataManager.Instance; } }
    protected override List<string> HolderNameList { get { return new List<string>{ "AstralMapAssets/AreaHolder", "AstralMapAssets/AreaHolder_Night" }; } }
    protected override string AnimationName { get { return "AstralMapAssets/MapAnimations"; } }
    protected override string AnimationNameLight { get { return "AstralMapAssets/MapAnimationsLight"; } }

    private GameObject m_animationDay;
    private GameObject m_animationNight;

    private GameObject m_crystalDay;
    private GameObject m_crystalNight;

    public override void SetBackgroundAnimations(string key)
    {
        // Rebuilt on every call. Every child of the animations prefab is hidden, and the children
        // named key and key plus _Night are kept for SetTimeZone. MapCover components are gathered
        // from all children, inactive ones included, before SetMapCover runs.
        m_mapCoverList = new List<MapCover>();
        if (m_animationsPrefab != null)
        {
            foreach (Transform child in m_animationsPrefab.transform)
            {
                if (child.gameObject.name.Equals(key))
                {
                    child.gameObject.SetActive(false);
                    m_animationDay = child.gameObject;
                }
                else if (child.gameObject.name.Equals(key + "_Night"))
                {
                    child.gameObject.SetActive(false);
                    m_animationNight = child.gameObject;
                }
                else
                {
                    child.gameObject.SetActive(false);
                }

                MapCover[] m = child.GetComponentsInChildren<MapCover>(true);
                foreach (MapCover mc in m)
                {
                    m_mapCoverList.Add(mc);
                }
            }
        }

        if (m_animationDay != null)
        {
            // SetWeaponCrystalActive needs this Crystal child and the night one to be found.
            Transform crystal = m_animationDay.transform.FindChild("Crystal");
            if (crystal != null)
            {
                m_crystalDay = crystal.gameObject;
            }
        }
        if (m_animationNight != null)
        {
            Transform crystal = m_animationNight.transform.FindChild("Crystal");
            if (crystal != null)
            {
                m_crystalNight = crystal.gameObject;
            }
        }

        SetMapCover();
    }

    public void SetTimeZone(WorldQuestData.WORLD_TIMEZONE timezone)
    {
        // Day shows only the day holder and animation, and night shows only the night pair; any
        // other timezone hides all four.
        UIUtil.SetActive(m_areaHolderDay, timezone == WorldQuestData.WORLD_TIMEZONE.DAY);
        UIUtil.SetActive(m_areaHolderNight, timezone == WorldQuestData.WORLD_TIMEZONE.NIGHT);
        UIUtil.SetActive(m_animationDay, timezone == WorldQuestData.WORLD_TIMEZONE.DAY);
        UIUtil.SetActive(m_animationNight, timezone == WorldQuestData.WORLD_TIMEZONE.NIGHT);
    }

    public void SetWeaponCrystalActive(bool isActive)
    {
        StartCoroutine(_SetWeaponCrystalActive(isActive));
    }

    private IEnumerator _SetWeaponCrystalActive(bool isActive)
    {
        // Polls at the end of each frame, so a call made before both crystals are found still
        // takes effect once they exist.
        while (m_crystalDay == null || m_crystalNight == null)
            yield return new WaitForEndOfFrame();

        UIUtil.SetActive(m_crystalDay, isActive);
        UIUtil.SetActive(m_crystalNight, isActive);
    }

    public override void CheckForNewEvents()
    {
        // A new checker component is added on each call; it is given m_newEventList, which is
        // created here if it is still null.
        MapEventCheckNewEvents eventCheckScript = gameObject.AddComponent<MapEventCheckNewEvents>();
        if (m_newEventList == null)
            m_newEventList = new List<WorldEventInfo>();

        eventCheckScript.SetList(m_newEventList, MapEventCheckNewEvents.EVENT_TYPE.MULTIPLE);
        AddMapEvent(eventCheckScript, true);

        // Any state at or after EMERGENCY in MapState order is lowered to EVENT.
        if (m_State >= MapState.EMERGENCY)
            m_State = MapState.EVENT;
    }
}
