/*
 * Lists the soul-growth abilities of one monster, one row per growth tier. Each row is marked as
 * not reached, passed, current or complete by comparing its required soul count with the monster's
 * souls. Initialize hides every row, takes souls, the burst flag and the ability group from either
 * an owned monster or a preview id with a soul count, and calls DataSet. DataSet walks the growth
 * records in order, capped at sixteen rows, and may append an extra burst row. SetRowAbility draws
 * each row and, for the current one, places a balloon showing how many souls the next tier needs.
 * The soul button is shown only for owned monsters and leads to the upgrade screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowAbilitySoulLevel : UIWindow
{
    /// <summary>
    /// NotYet is dimmed, Current and Complete are highlighted, and Done is drawn plain.
    /// </summary>
    private enum RowType
    {
        NotYet,
        Done,
        Current,
        Complete,
    }

    private const int LIST_MAX_SIZE = 16;

    [SerializeField]
    private GameObject[] abilityList;

    [SerializeField]
    private UILabel[] abilityname;

    [SerializeField]
    private UILabel[] abilitySoulNum;

    [SerializeField]
    private GameObject[] abilityHighlight;

    [SerializeField]
    private GameObject[] soulIcon;

    [SerializeField]
    private GameObject[] soulBurst;

    [SerializeField]
    private GameObject m_soulButton;

    [SerializeField]
    private GameObject m_soulReferenceBalloon;

    [SerializeField]
    private UILabel m_referenceLabel;

    private int m_soulNum = 0;
    private int m_monsterId = 0;
    private bool m_canBurst = false;
    private int m_abilityGroupId = 0;
    /// <summary>
    /// Null on the preview path, which makes the soul upgrade handler do nothing.
    /// </summary>
    private userMonsterData m_monsterData = null;
    private List<AbilityGrowthTable.AbilityGrowthData> m_grouthData = new List<AbilityGrowthTable.AbilityGrowthData>();

	public override void Initialize( Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb )
	{
		base.Initialize ( data, cb );
        m_grouthData.Clear();
        ResetListView();

        if(data.ContainsKey("userMonsterData") && data["userMonsterData"] != null)
        {
            m_monsterData = (userMonsterData)data["userMonsterData"];
            m_soulNum = m_monsterData.Souls;
            m_canBurst = m_monsterData.CanSoulBurst;
            m_abilityGroupId = m_monsterData.SoulAbilityGroupId;
            // During the early tutorial the button is shown but cannot be pressed.
            if(TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.AwayFromCommunityList)
            {
                m_soulButton.GetComponent<UIButton>().isEnabled = false;
            }
            if(TutorialManager.NeedCmGacha())
            {
                m_soulButton.SetActive(false);
            }
            // A monster already at its soul limit has nothing to upgrade, so the button is hidden.
            if(m_soulNum >= masterDataManager.Instance.getSoulLimit(m_monsterData.MonsterId))
            {
                m_soulButton.SetActive(false);
            }

            if( data.ContainsKey( "NoSoulButton" ) )
            {
                m_soulButton.SetActive( false );
            }

            m_monsterId = m_monsterData.MonsterId;
            DataSet();
        }
        else
        {
            m_soulButton.SetActive(false);

            // A preview needs both a nonzero soul count and a nonzero monster id; missing either
            // one, or an unknown id, closes the window.
            if(data.ContainsKey("soulNum") && (int)data["soulNum"] != 0 
            && data.ContainsKey("monsterId") && (int)data["monsterId"] != 0)
            {
                int masterId = (int)data["monsterId"];
                monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData(masterId);
                if(masterData != null)
                {
                    m_soulNum = (int)data["soulNum"];
                    m_canBurst = masterData.CanSoulBurst;
                    m_abilityGroupId = masterData.SoulAbilityGroupId;
                    m_monsterId = masterData.MonsterId;    
                    DataSet();                
                }
                else
                {
                    Hide();
                }
            }
            else
            {
                Hide();
            }
        }      
	}

    public void OnPress_SoulUpgrade()
    {
        if(m_monsterData != null)
        {
            if(UIManager.CurrentScreen().GetType() == typeof(ScreenMonsterManage))
            {
                ScreenMonsterManage screen = (ScreenMonsterManage)UIManager.CurrentScreen();
                // The second argument is true while the monster is still below its soul limit.
                screen.UpgradeMonster(m_monsterData, (m_soulNum < masterDataManager.Instance.getSoulLimit(m_monsterData.MonsterId)));
            }
            else
            {
                // ソウルアップグレード前のパラメータで転送
                Dictionary<string, object> optionDic = new Dictionary<string, object>();
                optionDic.Add("userMonsterData", m_monsterData);
                optionDic.Add("OpenSoulUpgrade", true);

                UIManager.ChangeScreen("ScreenMonsterManage", optionDic);
            }
        }
    }

    public override void OnFinal()
    {
        base.OnFinal();
    }

	public void CloseBtn()
	{
        Hide();
	}

    private void DataSet()
    {
        // Records are used in the order returned, and each row's state is judged against the next
        // row's GrowthPoint, so the points are expected to rise.
        m_grouthData = MasterDataAssets.GetAllAbilityGrowthRecordByMonsterId( m_monsterId );

        int rowNum = m_grouthData.Count;
        if(rowNum > LIST_MAX_SIZE)
        {
            rowNum = LIST_MAX_SIZE;
        }

        AbilityGrowthTable.AbilityGrowthData burstData = null;
        int burstSoulLimit = masterDataManager.Instance.getSoulLimit(m_monsterId);
        for(int i = 0; i < rowNum; i++)
        {
            int abilityId = m_grouthData[i].AbilityId;
            AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord( abilityId );

            if ( abilityData != null )
            {
                int growthPoint = m_grouthData[i].GrowthPoint;
                RowType type = RowType.Done;

                // With points {0, 10, 30}, 15 souls and limit 99: row 0 is Done because 10 ≤ 15,
                // row 1 is Current because 30 > 15, and row 2 is NotYet.
                if(growthPoint > m_soulNum)
                {
                    type = RowType.NotYet;
                }
                else if(i >= rowNum - 1)
                {
                    if(m_canBurst && m_grouthData[i].GrowthPoint <= burstSoulLimit)
                    {
                        burstData = m_grouthData[i];

                        if(m_soulNum <= burstSoulLimit)
                        {
                            type = RowType.Complete;
                        }
                    }
                    else
                    {
                        type = RowType.Complete;
                    }
                }
                else if(m_grouthData[i+1].GrowthPoint > m_soulNum)
                {
                    type = RowType.Current;
                }

                SetRowAbility(abilityData, m_grouthData[i].GrowthPoint, i, type);             
            }
        }

        // The burst row goes after the last normal row with the soul number limit + 1, which
        // SetRowAbility shows as a burst mark. For limit 99: at 99 souls the last normal row is
        // Complete and the burst row NotYet; at 100 souls the last normal row is Done and the
        // burst row Complete.
        if(burstData != null && burstData.GrowthPoint <= burstSoulLimit)
        {
            int abilityId = burstData.AbilityId;
            AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord( abilityId );
            
            if ( abilityData != null )
            {
                RowType type = (m_soulNum > burstSoulLimit) ? RowType.Complete : RowType.NotYet;
                
                SetRowAbility(abilityData, (burstSoulLimit + 1), rowNum, type);             
            }
        }
    }

    private void SetRowAbility(AbilityTable.AbilityData data, int soulNum, int pos, RowType type)
    {
        Color? color = null;
        bool isActive = false;
        bool isReferenceTarget = false;

        switch(type)
        {
            case RowType.NotYet:
                color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                break;
            case RowType.Current:
                isActive = true;
                isReferenceTarget = true;
                break;
            case RowType.Complete:
                isActive = true;
                break;
            case RowType.Done:
                break;
        }

        abilityList[pos].SetActive(true);
        UIUtil.SetText(abilityname[pos], data.Name);

        // Any soul count above the limit, such as the burst row's limit + 1, shows the burst mark
        // in place of a number.
        if(soulNum > masterDataManager.Instance.getSoulLimit(m_monsterId))
        {
            abilitySoulNum[pos].gameObject.SetActive(false);
            soulIcon[pos].SetActive(false);
            soulBurst[pos].SetActive(true);
        }
        else
        {
            abilitySoulNum[pos].gameObject.SetActive(true);
            soulIcon[pos].SetActive(true);
            soulBurst[pos].SetActive(false);
            abilitySoulNum[pos].text = soulNum.ToString();
        }

        UIUtil.SetActive(abilityHighlight[pos], isActive);

        // Only NotYet sets a color, so only those rows are tinted to half alpha.
        if(color != null)
        {
            UIWidget widget = abilityList[pos].GetComponent<UIWidget>();
            if(widget != null)
            {
                widget.color = (color != null) ? (Color)color : new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
        }

        if(isReferenceTarget)
        {
            //1つ下の行のオーラを取得する
            AbilityGrowthTable.AbilityGrowthData grThData =  MasterDataAssets.GetNextAbilityGrowthRecord( m_abilityGroupId, m_soulNum );

            if(grThData != null && abilityList.Length >= pos + 1)
            {
                m_soulReferenceBalloon.SetActive(true);
                // The balloon sits at the height of the row below the current one.
                Util.SetLocalY(m_soulReferenceBalloon.transform, abilityList[pos+1].transform.localPosition.y);
                if(grThData.GrowthPoint > masterDataManager.Instance.LIMIT_OVERLAPS)
                {
                    m_referenceLabel.text = UIManager.LocalizeKey("SOUL_REFERENCE_03");
                }
                else
                {
                    // Shows the souls still missing: a next tier at 30 with 15 souls gives 15.
                    // Tiers above LIMIT_OVERLAPS get a fixed message instead.
                    m_referenceLabel.text = UIUtil.Format(UIManager.LocalizeKey("SOUL_REFERENCE_01"), grThData.GrowthPoint - m_soulNum);
                }
            }           
        }
    }

    /// <summary>
    /// Hides every row and the balloon, so only the rows DataSet fills afterwards become visible.
    /// </summary>
    private void ResetListView()
    {
        for(int i = 0; i < abilityList.Length; i++)
        {
            abilityList[i].SetActive(false);
        }
        m_soulReferenceBalloon.SetActive(false);
    }

    /// <summary>
    /// Only defers to the base window; CloseBtn and both failed-data paths of Initialize go through
    /// here.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
    }
}
