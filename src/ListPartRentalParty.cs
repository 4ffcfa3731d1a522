/*
 * Shows one rental-party row. Initialize reads the deck detail, change callback, selected flag and
 * event type from the data dictionary, and BuildUI turns them into labels, monster icons and the
 * selected, unusable and new markers. Tapping the row forwards the same deck detail and callback
 * to a detail modal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartRentalParty : UICommonWidget
{
	//サムネイル表示位置.
	[SerializeField] private List<Transform> IconPos;
	
	//パーティ説明用ラベル.
	[SerializeField] private UILabel DescriptionLabel;

	//残り回数表示ラベル.
	[SerializeField] private UILabel RemainCntLabel;
	
	//残り有効期限表示ラベル.
	[SerializeField] private UILabel RemainTermLabel;
	
	//用途表示ラベル.
	[SerializeField] private UILabel EventTypeLabel;

	//選択中オブジェクト
    [SerializeField] private GameObject Obj_selected;
	
	//使用不可オブジェクト
    [SerializeField] private GameObject Obj_black;
	
	//new表示
    [SerializeField] private GameObject Obj_new;
	
	//貸し出しパーティ情報.
	private RentalDeckDetail deckDetail;
	
	//貸し出しデッキ変更時のアクション.
	Action<RentalDeckDetail> OnRentalDeckChanged = null;
	
	//選択中フラグ
	private bool m_selected = false;
	
	//関連するイベントのEventType
	private EventData.EVENT_TYPE m_eventType = EventData.EVENT_TYPE.NONE;
	
	/**
	 * 初期処理.
	 */
	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb)
	{
        //初期化処理
		base.Initialize(data, cb);
        
		//パラメータ取得
		deckDetail = GetData<RentalDeckDetail>("deckDetail" , null);
		
		// Kept only to be handed on to the detail popup in OnTapSelectBtn; it is null when the
		// caller gives none.
		OnRentalDeckChanged = GetData<Action<RentalDeckDetail>>("OnRentalDeckChanged" , null);
		
		m_selected = GetData<bool>("selected" , false);
		
		m_eventType = GetData<EventData.EVENT_TYPE>("eventType" , EventData.EVENT_TYPE.NONE);
		
		//表示物生成
		BuildUI();
	}

	/**
	 * 表示物生成
	 */
	void BuildUI()
	{
		// With no deck detail nothing is filled, so the labels keep whatever the prefab holds.
		if (deckDetail == null)
		{
			return;
		}
		
		UIUtil.SetText(DescriptionLabel, deckDetail.description);

		if (deckDetail.MonsterParty != null && deckDetail.MonsterParty.monsterData != null)
		{
			// モンスターアイコン表示.
			for (var i = 0; i < deckDetail.MonsterParty.monsterData.Count; ++i)
			{
				// Monsters beyond the number of icon slots are dropped; six monsters with four
				// slots show the first four.
				if (IconPos.Count <= i)
				{
					break;
				}

				UIMonsterData unitdata = deckDetail.MonsterParty.monsterData[i];
				unitdata.IconState = UIMonsterData.ICON_STATE.SIMPLE;
                userMonsterData currData = unitdata.data;
				
				var icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, IconPos[i], true);
				icon.SetMonster(unitdata, true);
                if (unitdata.data.OverrideWeaponData != null)
                {
                    icon.SetActiveWeaponEquip(unitdata.data.OverrideWeaponData.WeaponId);
                }
                icon.SetUpDefaultEventTrigger();
			}
		}
		
		//残り回数
		string remainTermString = string.Format(UIManager.LocalizeKey("RENTAL_PARTY_REMAIN_TERM", "使用可能期限 あと{0}"), UIUtil.GetTimeStringShort(UIUtil.CalcRemainingSec(deckDetail.endDate), true));

		UIUtil.SetText(RemainCntLabel, deckDetail.remainText);
		
		// The term text above turns endDate into remaining seconds, then into a short time string
		// inside a localized template.
		UIUtil.SetText(RemainTermLabel, remainTermString);

		UIUtil.SetActive(Obj_selected, m_selected);

		// The unusable cover shows when no uses remain, so a count of zero or below grays the row.
		UIUtil.SetActive(Obj_black, deckDetail.remainNum <= 0);

		// The deck decides whether the badge shows, using the event type given at Initialize (NONE
		// by default).
		UIUtil.SetActive(Obj_new, deckDetail.IsNew(m_eventType));
		
		UIUtil.SetText(EventTypeLabel, deckDetail.EventTypeText);
	}

	/**
	 * 船ボタンタップ.
	 */
	public void OnTapSelectBtn()
	{
		var shipInfo = new Dictionary<string, object>();
		shipInfo.Add("deckDetail", deckDetail);
		shipInfo.Add("OnRentalDeckChanged", OnRentalDeckChanged);
		UIManager.ShowModal("PopupRentalPartyDetail", shipInfo);
	}
}
