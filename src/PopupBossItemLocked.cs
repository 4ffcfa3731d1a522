/*
 * Shows a popup for a locked world map boss that needs a key item. Initialize forces map control
 * on the current world map, and OnFinal releases it. It then reads a WorldEventInfo from the data
 * and picks the mission layout or the default layout from keyInfoDispType. A coroutine waits for
 * the end of the frame, then adds the trophy texture and the key item widget. The buttons move the
 * camera toward the "Action:DivinePalace" target, open the mission popup outside the tutorial, or
 * close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBossItemLocked : UIWindow {
	/// <summary>
	/// Compared with keyInfoDispType. Any value other than MISSION uses the type 1 layout.
	/// </summary>
	private enum KEY_INFO_DISP_TYPE {
        DIVIN_PALACE = 1,
        MISSION = 2
    }

	[SerializeField][Header("鍵情報表示Typeごとのオブジェクト")]
	private UnityEngine.GameObject goWindowType1;
	[SerializeField]
	private UnityEngine.GameObject goWindowType2;

	[SerializeField][Header("鍵情報表示Type1関連")]
	private GameObject m1_widgetBox;
	[SerializeField]
	private UITexture m1_troPhyIcon;
	[SerializeField]
	private UILabel m1_itemNum;
	[SerializeField]
	private UILabel m1_itemName;
	[SerializeField]
	private UILabel m1_message;

	[SerializeField][Header("鍵情報表示Type2関連")]
	private GameObject m2_widgetBox;
	[SerializeField]
	private UILabel m2_itemName;
	[SerializeField]
	private UILabel m2_message;
	
	private WorldMap		m_map;
	private static System.Action cbh ;
	
	private int				m_keyItemId;
	private int 			m_torophyId;
	
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
		base.Initialize( data, cb ) ;

		UIBridgeCode.PlayDefaultOpenModalSound();
		
		// UIPanelの設定.
		SetPanelDepthByParent( transform.FindChild( "wrap" ).GetComponent<UIPanel>(), 1 );
		
		m_map = WorldMapManager.GetNowWorldMap();
		if (m_map != null) {
			// Paired with ForceMapControl(false) in OnFinal.
			m_map.ForceMapControl( true );
		}

		//アイテムのデータがないと画面はだせない
		if(data != null)
		{
			// The key must be present when data is non-null. A null value closes the popup at
			// once.
			WorldEventInfo eventInfo = (WorldEventInfo)data["EventInfo"];

			if( eventInfo == null ) {
				OnTapClose() ;
				return ;
			}
			m_torophyId = EventCompletion.GetTrophyId();
			m_keyItemId = eventInfo.KeyItemId;
			
			// Both layouts start hidden, and the chosen SetKeyInfoType call shows one.
			goWindowType1.SetActive(false);
			goWindowType2.SetActive(false);
			if(eventInfo.keyInfoDispType == (int)KEY_INFO_DISP_TYPE.MISSION)
			{
				SetKeyInfoType2(eventInfo);
				// The mission layout passes no icon, so only the key item widget is added.
				StartCoroutine(LoadTexture(m2_widgetBox, null));
			}
			else
			{
				SetKeyInfoType1(eventInfo);
				StartCoroutine( LoadTexture(m1_widgetBox, m1_troPhyIcon));
			}
		}
	}

	void SetKeyInfoType1(WorldEventInfo eventInfo)
	{
		ItemTable.ItemData itemData = MasterDataAssets.GetItemData(m_keyItemId);
		int exchangeNum = eventInfo.ExchangeNum;
		string bossMessage = string.Empty;
		goWindowType1.SetActive(true);
		
		UIUtil.SetText( m1_itemNum, exchangeNum.ToString("n0") );
		
		if (itemData != null) {
			//アイテム名のテキスト設定
			UIUtil.SetText(m1_itemName, itemData.Description);
			
			//メッセージテキスト
			bossMessage = string.Format( UIManager.LocalizeKey("BOSS_LOCKED_DESCRIPTION", string.Empty), itemData.Name );
		}
		
		// The message stays empty when the item data is missing, but the label is still set.
		UIUtil.SetText( m1_message, bossMessage );
	}
	
	void SetKeyInfoType2(WorldEventInfo eventInfo)
	{
		ItemTable.ItemData itemData = MasterDataAssets.GetItemData(m_keyItemId);
		string bossMessage = string.Empty;
		goWindowType2.SetActive(true);
		
		if (itemData != null) {
			//アイテム名のテキスト設定
			UIUtil.SetText(m2_itemName, itemData.Description);
			
			//メッセージテキスト
			bossMessage = string.Format( UIManager.LocalizeKey("BOSS_LOCKED_DESCRIPTION_TYPE2", string.Empty), itemData.Name );
		}
		
		UIUtil.SetText( m2_message, bossMessage );
	}
	
	private IEnumerator LoadTexture( GameObject widget, UITexture txIcon ){
		// Loading waits until the end of the frame after Initialize.
		yield return new WaitForEndOfFrame() ;
		
		// アイテム画像
		if( txIcon != null && m_torophyId > 0 ) {
			// Only a positive trophy id gets a texture.
			AssetManager.SetItemTexture( m_torophyId, txIcon ) ;
		}
		
		// ダイスアイテム
		if (widget != null && m_keyItemId > 0) {
			Dictionary<string, object> param = new Dictionary<string, object>();
			// Builds a plain item entry for the key item, with its text turned off.
			DropItem dropItem = new DropItem(AssetData.CATEGORY.ITEM, m_keyItemId, string.Empty, DropItem.ITEM_STATE.NONE, 0);
			param.Add("DropItem", dropItem);
			param.Add("IsUseText", false);
			GameObject itemObj = UIManager.LoadCommonWidget("DropItemObject", param, null).gameObject;
			// Parents the loaded widget under the layout's box without instantiating a copy.
			NGUITools.AddChildWithoutInstantiate( widget, itemObj.gameObject ) ;
		}
	}
	
	public void OnTapWin() {
	}
	
	public void OnTapButton() {
		// The tagged action supplies a path number and a progress index that locate the target map
		// object.
		WorldMapAction action = WorldMapDataManager.Instance.GetActionByTag( "Action:DivinePalace" ) ;
		int pathNumber = action.RequiredPath;
		int objectNumber = action.RequiredProgress ;
		
		MapObject next = m_map.GetPathByNumber( pathNumber ).GetObjectAt(objectNumber);
		
		if( next != null )
		{
			// Zooms to 1.5 times the default zoom, with an empty completion callback.
			m_map.MoveCameraToObject( next, m_map.DefaultZoomToPercent() * 1.5f, ()=>{}, 1.0f, 0.0f ) ;
		}
		// Hides whether or not a target object was found.
		this.Hide() ;
	}
	
	public void OnTapMissionCheckButton() {
		//イベントクリアが判定されていないため「ミッション」画面からは進めない。
		//画面起動を無効化。
		if (TutorialManager.Instance.IsTutorial)
			return;

		Dictionary<string, object> dialogData = new Dictionary<string, object>();
		UIManager.ShowModal( "PopupMission", dialogData, null, false ) ;
		this.Hide();
	}
	
	/// <summary>
	/// Releases the map control forced in Initialize.
	/// </summary>
	public override void OnFinal(){
		base.OnFinal() ;
		if ( m_map != null )
		{
			m_map.ForceMapControl( false ) ;
		}
	}

	public void OnTapClose() {
		// Calls base.Hide directly. Initialize also uses it to close when the event info is null.
		base.Hide() ;
	}
}
