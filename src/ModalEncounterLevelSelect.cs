/*
 * Lets the player preview an encounter stage's drops and pick its level. When the data carries
 * "stageInfo", only the drops for that stage are shown. Otherwise "encounterInfo" supplies
 * StageList: the window starts on its last entry, the arrow buttons step through it, and selecting
 * opens a confirmation popup and closes the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModalEncounterLevelSelect : UIWindow
{
    [SerializeField] private Transform m_dropItemLocator;
    [SerializeField] private GameObject[] m_levelChangeButton;
    [SerializeField] private UILabel m_levelLbl;

    [SerializeField] private GameObject m_selectWrap;
    [SerializeField] private GameObject m_dropOnlyWrap;

    private EncounterStageInfo m_currentStage;
    private EncounterInfo m_encounterInfo;
    private int m_currentIndex;
    private WidgetItemGet m_widgetItem;

    private int CurrentLevel
    {
        get
        {
            if (m_currentStage == null)
            {
                // Shows level 1 when no stage is set.
                return 1;
            }
            return m_currentStage.Level;
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        m_selectWrap.SetActive(true);
        m_dropOnlyWrap.SetActive(false);

        m_currentStage = UIUtil.GetData<EncounterStageInfo>(data, "stageInfo");
        if (m_currentStage != null)
        {
            m_selectWrap.SetActive(false);
            m_dropOnlyWrap.SetActive(true);
        }
        else
        {
            m_encounterInfo = UIUtil.GetData<EncounterInfo>(data, "encounterInfo");

            if (m_encounterInfo == null)
            {
                return;
            }

            // Starts on the last stage; an empty list leaves no stage, so SetupUI does nothing.
            int maxIndex = m_encounterInfo.StageList.Count - 1;
            if (maxIndex >= 0)
            {
                m_currentStage = m_encounterInfo.StageList[maxIndex];
                m_currentIndex = maxIndex;
            }
        }

        SetupUI();
    }

    private void SetupUI()
    {
        if (m_currentStage == null)
        {
            return;
        }

        m_levelLbl.text = "Lv " + CurrentLevel;

        // The drop widget is loaded once and reused; each level change only reloads its drop data.
        if (m_widgetItem == null)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("isPreload", true);
            m_widgetItem = (WidgetItemGet)UIManager.LoadCommonWidget("WidgetItemGet", data, m_dropItemLocator);
            m_widgetItem.SetDepthByUIWindow(this);
        }

        m_widgetItem.LoadDropData(m_currentStage.StageId, 0, false);
        if (m_encounterInfo != null)
        {
            // Grays the previous arrow on the first stage and the next arrow on the last, so at
            // index 2 of 3 stages only the next arrow is grayed.
            UIUtil.SetGray(m_levelChangeButton[0], m_currentIndex - 1 < 0, false, true);
            UIUtil.SetGray(m_levelChangeButton[1], m_currentIndex + 1 >= m_encounterInfo.StageList.Count, false, true);
        }
    }

    public void OnClick_ChangeLevel(int change)
    {
        int nextIndex = m_currentIndex + change;

        // Out-of-range steps are ignored, so the index always stays inside StageList.
        if (nextIndex < 0 || nextIndex >= m_encounterInfo.StageList.Count)
        {
            return;
        }

        m_currentIndex = nextIndex;
        m_currentStage = m_encounterInfo.StageList[m_currentIndex];
        SetupUI();
    }

    public void OnClick_SelectStage()
    {
        // The current stage is passed under the key "encounterInfo"; PowerUpDic is null in
        // drop-only mode, and DirectEncounter is forwarded from this window's data with a default
        // of false.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "encounterInfo", m_currentStage},
            { "PowerUpDic", m_encounterInfo != null ? m_encounterInfo.PowerUpDict : null},
            { "DirectEncounter", GetData("DirectEncounter", false)}
        };

        UIManager.ShowModal("PopupRebirthQuestConfirm", data);
        Hide();
    }

    public void OnClick_OpenRecommendParty()
    {
        // Opens the recommended party list for the stage currently shown.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "stageId", m_currentStage.StageId}
        };

        UIManager.ShowModal("ModalEncounterClearPartyList", data);
    }
}
