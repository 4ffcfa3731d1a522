/*
 * One encounter cell showing up to two star conditions. SetUp runs on Initialize and on every
 * update. It fills each slot from challengeList and records which slots are rainbow chests, but it
 * hides every rainbow mark; TurnOnRainbow later shows the marks for the recorded slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// エンカウント星条件を表示するセル
/// </summary>
public class ListPartEncounterStarCondition : DRVColumn
{
	#region Interface
	[SerializeField] private UILabel m_title;
	
	// 条件数は2つまでと決めうち
	[SerializeField] private GameObject[] m_conditionWrap; 
	[SerializeField] private GameObject[] m_rainbowChance; 
	[SerializeField] private UITexture[] m_chestImage;
	[SerializeField] private UILabel[] m_starCount;
	[SerializeField] private UILabel[] m_starCondition;
	[SerializeField] private UILabel[] m_chestCount;
	#endregion

    /// <summary>条件ごとのレインボー有無</summary>
    bool[] m_isRainbow;

	public override void Initialize(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
	{
		base.Initialize(data,cb);
		SetUp();
	}
	
    protected override void OnUpdateData(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
	{    
		base.OnUpdateData(data,cb);
		SetUp();				
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void SetUp()
	{	
		List<EncounterChallengeInfo> conditionList =GetData<List<EncounterChallengeInfo>>(m_data,"challengeList", null);
		// The title is applied before the null check, so it shows even when challengeList is
		// missing.
		m_title.text = GetData<string>(m_data,"title",string.Empty);
        if (conditionList == null) return;

        // Reallocated on each SetUp so that flags from the previous data do not carry over.
        m_isRainbow = new bool[2];

        for (var ii = 0; ii < m_conditionWrap.Length; ii++)
        {
            // レインボー表示はTurnOnRainbowで反映するので、一旦非表示にする
            m_rainbowChance[ii].SetActive(false);

            // Slot ii shows only when the list has an entry at ii that is not null; a list of one
            // entry hides the second slot.
            if (conditionList.Count > ii)
            {

                m_conditionWrap[ii].SetActive(true);

                EncounterChallengeInfo eci = conditionList[ii];

                if (eci != null)
                {
                    // レインボーチェストかどうか？
                    if (eci.IsRainbow)
                    {
                        // レインボーならば宝箱の画像と回数を設定
                        m_isRainbow[ii] = true;
                        // The chest image and count are written only for rainbow entries; other
                        // slots keep what they had.
                        AssetManager.ItemResources.SetTexture(m_chestImage[ii], "chest_0");
                        m_chestCount[ii].text = UIUtil.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), 1);
                    }

                    // 条件情報のセット
                    m_starCount[ii].text = UIUtil.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), eci.Point);
                    m_starCondition[ii].text = eci.Text; // "星条件"

                }
                else
                {
                    // データ未取得
                    m_conditionWrap[ii].SetActive(false);
                }
            }
            else
            {
                m_conditionWrap[ii].SetActive(false);
            }
        }
	}


    /// <summary>
    /// レインボー条件をアクティブにする
    /// </summary>
    public void TurnOnRainbow()
    {
        // Does nothing until SetUp has run with a non-null list.
        if (m_isRainbow == null) return;

        for (var ii = 0; ii < m_isRainbow.Length; ii++)
        {
            if (m_isRainbow[ii])
            {
                m_rainbowChance[ii].SetActive(true);
            }
        }
    }
}
