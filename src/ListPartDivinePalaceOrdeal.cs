/*
 * One row of a series list. OnUpdateData hands each data dictionary to SetupUI, which applies only
 * the keys present, so absent keys leave the previous row contents in place. The series id read
 * there is kept for OnClick_OpenSeries, which opens the detail popup for that series. A drop item
 * widget is created once under m_itemLocator and refreshed on later updates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ListPartDivinePalaceOrdeal : UICommonWidget
{
	[SerializeField] private UILabel m_trophyCount;
	[SerializeField] private UILabel m_trophyMax;
	[SerializeField] private Transform m_itemLocator;
	[SerializeField] private UITexture m_bgTexture;
	[SerializeField] private UITexture m_trophyTexture;
	[SerializeField] private GameObject m_clearObject;
	
	private DropItemObject m_dropItem;
	private Dictionary<string,object> m_itemArgs;
	private int m_seriesId;
	
	public override void Initialize(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
	{
		base.Initialize(data,cb);
		
        //トロフィー画像をセット
		UserItemData.SetItemTexture(16,m_trophyTexture);
	}
	
    protected override void OnUpdateData(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
    {
        base.OnUpdateData(data,cb);
        SetupUI();
    }
	
	//リストの設定
	private void SetupUI(){
		if(m_data!=null && m_data.ContainsKey("SeriesId"))
		{
			// This is read before BgTexture is handled, because the background crop below depends
			// on m_seriesId.
			m_seriesId = (int)m_data["SeriesId"];	
		}
		if(m_data!=null && m_data.ContainsKey("CurrentTrophy"))
		{
			m_trophyCount.text = (string)m_data["CurrentTrophy"];
		}
		if(m_data!=null && m_data.ContainsKey("MaxTrophy"))
		{
			m_trophyMax.text = (string)m_data["MaxTrophy"];
		}
		if(m_data!=null && m_data.ContainsKey("DropItem"))
		{
			DropItem item = (DropItem)m_data["DropItem"];
			// The argument dictionary is built once and reused; only its DropItem entry changes on
			// each update.
			if(m_itemArgs == null)
			{
				m_itemArgs = new Dictionary<string,object>();
				m_itemArgs.Add("IsUseText",true);
				m_itemArgs.Add("IsMonsterInfoRebirthTab",true);
			}
			m_itemArgs["DropItem"] = item;
			
			if(m_dropItem == null)
			{
				UIBase dropIcon = UIManager.LoadCommonWidget("DropItemObject",m_itemArgs,m_itemLocator);
				m_dropItem = dropIcon.transform.GetComponent<DropItemObject>();
				m_dropItem.setTouchenabled(true);
			}else
			{
				m_dropItem.UpdateData(m_itemArgs);
			}
		}
		if(m_data!=null && m_data.ContainsKey("BgTexture"))
		{
            m_bgTexture.mainTexture = (Texture)m_data["BgTexture"];
			
            // シリーズごとに背景テクスチャを縦3分割した領域を使う
			float height = 0.33333334f;
            // Series 1, 2 and 3 pick the top, middle and bottom thirds. Series 1 gives position 0
            // and y = 1 - 1/3 ≈ 0.667, series 2 gives y ≈ 0.333, series 3 gives y = 0, and series
            // 4 wraps back to the top. Subtracting Floor keeps negative remainders in range:
            // series 0 gives -1/3, which becomes 2/3 and then y = 0.
            float position = height * ((m_seriesId-1)%3);
			position = 1-height - ( position - Mathf.Floor(position));
			
			m_bgTexture.uvRect = new Rect(0, position, 1, height);
		}
		if(m_data!=null && m_clearObject!=null && m_data.ContainsKey("RewardStatus"))
		{
			// Any status other than these three leaves m_clearObject as it was.
			EventCompletionRewardData.RewardStatus rewardStatus=(EventCompletionRewardData.RewardStatus)(int)m_data["RewardStatus"];
			switch(rewardStatus)
			{
				//達成に必要な数をまだ満たしていない状態か
				case EventCompletionRewardData.RewardStatus.INCOMPLETE:
					m_clearObject.SetActive(false);	
					break;
				//	CLEARハンコを表示する状態か
				case EventCompletionRewardData.RewardStatus.COMPLETE:
				case EventCompletionRewardData.RewardStatus.RECEIVED:
					m_clearObject.SetActive(true);
					break;
			}
		}
		
	}
	
	public void OnClick_OpenSeries()
	{
		Dictionary<string,object> args = new Dictionary<string,object>();
		args.Add("SeriesId", m_seriesId);
		UIManager.ShowModal("PopupDivinePalaceOrdealDetail", args,null,false);
	}
}
