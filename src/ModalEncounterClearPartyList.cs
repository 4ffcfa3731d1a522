/*
 * Shows the parties that cleared a stage, in three rows built from the stage hint data. Initialize
 * sends a stage hint request for the stage id in m_data, and WaitForAPI polls each frame until
 * InfoSuccess sets m_apiSuccess, then SetPartyData fills the rows; InfoError closes the window
 * instead. m_isLock stops a monster detail modal from opening twice and blocks Hide while one is
 * open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalEncounterClearPartyList : UIWindow
{
    [SerializeField]
    private UIWidget m_BgWidget;

    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_subtitle;

    [SerializeField]
    private UILabel[] m_partyLabels;

    [SerializeField]
    private List<GameObject> m_partyWraps;

    [SerializeField]
    private List<Transform> m_party1;

    [SerializeField]
    private List<Transform> m_party2;

    [SerializeField]
    private List<Transform> m_party3;

    [SerializeField]
    private GameObject m_noDataMessage;

    private bool m_apiSuccess;

    private bool m_isLock;

    /// <summary>
    /// Read from m_data on each use, and 0 when the key is missing.
    /// </summary>
    private int StageId { get { return UIUtil.GetData<int>(m_data, "stageId", 0); } }

    //============================================================================
    //// Initialize
    //============================================================================
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    private void Setup()
    {
        // Row labels start hidden; SetRowData shows a label only if its row has both icon slots
        // and party data.
        foreach (var v in m_partyLabels)
        {
            v.gameObject.SetActive(false);
        }

        m_subtitle.text = string.Empty;

        APIAccessParameter apiaccessparameter = new APIAccessParameter();
        apiaccessparameter.m_nWorldDeckNoForHint = StageId;
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_STAGE_HINT, this, "InfoSuccess", "InfoError", apiaccessparameter, false);

        StartCoroutine(WaitForAPI());
    }

    private void SetPartyData()
    {
        m_subtitle.text = masterDataManager.Instance.adventhintdata.title;

        int resultCount = 0;
        // Rows 0 to 2 hold the SINGLE, MULTI and OTHER groups. The sum counts entries: for
        // example, 3 + 0 + 2 = 5 shows the wraps, while a total of 0 shows the no-data message
        // instead.
        resultCount += SetRowData(0, m_party1, masterDataManager.Instance.adventhintdata.GetPartyList(AdventHintData.HintGroup.SINGLE));
        resultCount += SetRowData(1, m_party2, masterDataManager.Instance.adventhintdata.GetPartyList(AdventHintData.HintGroup.MULTI));
        resultCount += SetRowData(2, m_party3, masterDataManager.Instance.adventhintdata.GetPartyList(AdventHintData.HintGroup.OTHER));

        foreach (GameObject partyWrap in m_partyWraps)
        {
            partyWrap.SetActive(resultCount > 0);
        }

        m_noDataMessage.SetActive(resultCount <= 0);
    }

    private int SetRowData(int rowIndex, List<Transform> iconList, List<AdventHintPartyData> partyData)
    {
        if (iconList == null || iconList.Count <= 0)
        {
            return 0;
        }
        if (partyData == null || partyData.Count <= 0)
        {
            return 0;
        }

        // rowIndex must be a valid index into m_partyLabels.
        m_partyLabels[rowIndex].gameObject.SetActive(true);

        for (int i = 0; i < partyData.Count; i++)
        {
            // Entries beyond the available icon slots are dropped, and null slots or null entries
            // are skipped.
            if (i >= iconList.Count)
            {
                break;
            }
            if (iconList[i] == null)
            {
                continue;
            }
            if (partyData[i] == null)
            {
                continue;
            }
            // Icons are created only for positive monster ids.
            if (partyData[i].monsterId > 0)
            {
                MonsterIconLight monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, iconList[i], true);
                monsterIcon.SetMonster(partyData[i].monsterId, false, partyData[i].abilityUnlockFlg1 == 1, partyData[i].ExUnlock, partyData[i].skinId);
                monsterIcon.SetMonsterLv(partyData[i].level, true);
                monsterIcon.SetMonsterSoul(partyData[i].souls, true, false);
                monsterIcon.SetUpClickedEventTriggir(OnClickedMonster);
            }
        }
        // Returns the full entry count, including entries that got no icon.
        return partyData.Count;
    }

    /// <summary>
    /// モンスターをクリックした。
    /// </summary>
    /// <param name="_retData"></param>
    public void OnClickedMonster(MonsterIconLight.ReturnDataStruct _retData)
    {
        if (m_isLock)
        {
            return;
        }
        // Held until the information modal's callback runs.
        m_isLock = true;

        if (_retData.MonsterID > 0)
        {
            Dictionary<string, object> _retdata = new Dictionary<string, object> ();
            _retdata.Add("MonsterId", _retData.MonsterID);
            _retdata.Add("GachaTop", true);//ミニアイコンから見た場合レアによっては飛べない場合があるため新たに指定する
            UIManager.ShowModal("ModalMonsterInformation", _retdata, (result) =>
            {
                m_isLock = false;
            }, false);
        }
        else
        {
            // For a non-positive id nothing is opened, so the lock is released at once.
            m_isLock = false;
        }
    }

    public void InfoSuccess()
    {
        // Lets WaitForAPI leave its loop.
        m_apiSuccess = true;
        m_isLock = false;
    }

    /// <summary>API通信完了待ち</summary>
    private IEnumerator WaitForAPI()
    {
        //Initialization完了待ち
        yield return new WaitForEndOfFrame();

        while (!m_apiSuccess)
        {
            yield return new WaitForEndOfFrame();
        }

        SetPartyData();
    }

    public void InfoError()
    {
        // The lock is released first so the Hide override doesn't return early.
        m_isLock = false;
        Hide();
    }

    public override void Hide()
    {
        // Closing is ignored while the monster modal is open.
        if (m_isLock)
        {
            return;
        }
        base.Hide();
    }
}
