/*
 * Shows where a single evolution material can be obtained. Initialize sets the material's icon and
 * name and fills m_userStageDataList. When the push flag is set, it scans the world quest stages.
 * Otherwise it takes the list the caller passed in. It then sends a MONSTER_SEARCH_MATERIAL
 * request. On success ScheduleSuccess adds one grid row per stage and one per drop-info entry that
 * has a known location; on failure the popup hides. UpdateEvolveInfoList either closes the popup
 * once the material is owned or destroys the rows and rebuilds them a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 各進化素材の入手情報ポップアップ
/// </summary>
public class PopupEvolveInfoDetail : UIWindow
{
	[SerializeField]
	private UITexture m_materialIcon;
	[SerializeField]
	private UILabel m_materialName;
	[SerializeField]
	private UIPanel m_panel;
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private UIScrollView m_scrollView;

	public bool isLock = false;

	//このポップアップで表示する素材を配布している迷宮データ
	List<UserStageData> m_userStageDataList = new List<UserStageData>();

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		SetPanelDepthByParent( m_panel, 1 );

		//入手先を調べたい進化素材の設定
		int materialId = ( int )data["materialId"];
		// data must contain "materialId" boxed as an int, or the unboxing cast above throws; the
		// same value is read again from m_data in ScheduleSuccess.
		MaterialTable.MaterialData materialMaterData = MasterDataAssets.GetEvolutionMaterialRecord( materialId );
		MonsterManager.SetEvolutionMaterialIconTexture( materialId, m_materialIcon );
		m_materialName.text = materialMaterData.Name;

		//自動プッシュ機能による通知からの起動の場合
		if ( masterDataManager.Instance.awsPushFlg )
		{
			//通知から来たものはメインクエストの素材しか対応しない
			int type = 1;

			//この素材を配布している迷宮を見つける
			if ( masterDataManager.Instance.worldQuestData.userStageDataList.ContainsKey( type ))
			{
				// Only type 1 stages are scanned. A stage qualifies when its material map has
				// materialId with a count above zero; a count of 0 is treated like absence.
				foreach ( int key in masterDataManager.Instance.worldQuestData.userStageDataList[ type ].Keys )
				{
					if ( masterDataManager.Instance.worldQuestData.userStageDataList[ type ][key].material.ContainsKey( materialId ) && masterDataManager.Instance.worldQuestData.userStageDataList[ type ][key].material[materialId] > 0 )
					{
						//当日だけ入手できる迷宮の場合
						WorldStageTable.WorldStageData worldMaster = MasterDataAssets.GetWorldStageMasterByDungeonID( masterDataManager.Instance.worldQuestData.userStageDataList[ type ][key].StageId );
						// Stages of type 2 are kept only when their Difficulty is 2, while stages
						// of any other type are kept as soon as they distribute the material.
						if ( worldMaster.Type == 2 )
						{
							//当日開催迷宮なら特定の難易度に所属の迷宮のみ入手できる
							if ( worldMaster.Difficulty == 2 )
							{
								m_userStageDataList.Add( masterDataManager.Instance.worldQuestData.userStageDataList[ type ][key] );
							}
						}
						else
						{
							m_userStageDataList.Add( masterDataManager.Instance.worldQuestData.userStageDataList[ type ][key] );
						}
					}
				}
			}
		}
		else
		{
			//進化素材から遷移してきた場合
			m_userStageDataList = ( List<UserStageData> )data["StageData"];

			// data must contain "StageData", or the lookup above throws. The same list object is
			// also stored under "StageData" in worldQuestData.popupNoEntryEtcParam, where other
			// code can read it.
			Dictionary<string, object> popupNoEntryEtcParam = new Dictionary<string, object>();
			popupNoEntryEtcParam.Add( "StageData", m_userStageDataList );
			masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = popupNoEntryEtcParam;
		}

		//この素材を配布している迷宮を表示するため、どの迷宮で配布しているのかを問い合わせる
		APIAccessParameter apiParam = new APIAccessParameter();
		Dictionary<string, object> accessParam = new Dictionary<string, object>();
		accessParam.Add( "materialID", materialId );
		accessParam.Add( "isSchedule", true );
		apiParam.m_parameterDictionary = accessParam;
		// The handlers are named by string, so renaming ScheduleSuccess or ScheduleFail also
		// requires changing these literals.
		APIAgent.Instance.Access( APIAccessId.ID.MONSTER_SEARCH_MATERIAL, this, "ScheduleSuccess", "ScheduleFail", apiParam, false );
	}
	/// <summary>
	/// Builds rows from m_userStageDataList and the drop info only, without reading the API
	/// response. It runs both as the API success handler and, one frame after the old rows are
	/// destroyed, from _ScheduleSuccess.
	/// </summary>
	void ScheduleSuccess()
	{
		int materialId = UIUtil.GetData<int>( m_data, "materialId", 0 );

		//進化素材を持っていそうな迷宮リストを表示する
		foreach ( UserStageData userStageData in m_userStageDataList )
		{
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add( "UserStageData", userStageData );
			param.Add( "materialId", materialId );
			// Each row receives this popup as "ParentPopup" alongside its own stage or drop entry.
			param.Add( "ParentPopup", this );
			UIBase uiBase = UIManager.LoadCommonWidget( "LIstPartEvolveInfo", param );
			UIUtil.RecursiveLayerChange( uiBase.transform, UIManager.LayerNoBlur );
			NGUITools.AddChildWithoutInstantiate( m_grid.gameObject, uiBase.gameObject );
		}

		//材料ドロップ情報取得
		if( masterDataManager.Instance.materialDropInfo != null ){
			
			List<MaterialDropInfoItem> list = masterDataManager.Instance.materialDropInfo.GetDropInfoItemList( materialId );
			if( list != null && list.Count > 0 ){
				for( int i=0; i<list.Count; ++i ){
					// Entries whose location is NONE get no row, so a list made only of such
					// entries adds nothing to the grid.
					if( list[i].WhereCanGet == MaterialDropInfo.EWhereCanGet.NONE ){
						continue;
					}

					Dictionary<string, object> param = new Dictionary<string, object> ();
					param.Add( "MatDropInfo", list[i] );
					param.Add( "materialId", materialId );
					param.Add( "ParentPopup", this );
					UIBase uiBase = UIManager.LoadCommonWidget( "LIstPartEvolveInfo", param );
					UIUtil.RecursiveLayerChange( uiBase.transform, UIManager.LayerNoBlur );
					NGUITools.AddChildWithoutInstantiate( m_grid.gameObject, uiBase.gameObject );
				}
			}
		}

		// Layout runs once after all rows are added, and the scroll view then returns to its start
		// so a rebuilt list is not left scrolled past its end.
		m_grid.repositionNow = true;
		m_grid.Reposition();
		if( m_scrollView != null ){
			m_scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// 素材を入手情報リスト項目を更新する
	/// </summary>
	public void UpdateEvolveInfoList()
	{
		//素材を所持したら、この素材の入手先ポップアップ表示はキャンセルしておく
		if( masterDataManager.Instance.userMonster.hasMaterial( UIUtil.GetData<int>( m_data, "materialId", 0 )) )
		{
			// The material is now owned, so the popup closes and reports "isHide" = true in its
			// return data instead of rebuilding.
			Hide();
			AddToReturnData( "isHide", true );
			return;
		}

		//これまで生成した項目を全て削除
		List<Transform> listObject = m_grid.GetChildList();

		// Unity's Destroy takes effect at the end of the frame, so the old children are still in
		// the grid until then; this is why the rebuild below is delayed.
		for( int i = 0; i < listObject.Count; ++i )
		{
			GameObject.Destroy( listObject[i].gameObject );
		}

		//１フレーム待たないとGridが取得できないため
		StartCoroutine( _ScheduleSuccess() );
	}
	/// <summary>
	/// Waits for the end of the current frame so the destroyed rows are gone before ScheduleSuccess
	/// adds new ones.
	/// </summary>
	IEnumerator _ScheduleSuccess()
	{
		yield return new WaitForEndOfFrame();
		ScheduleSuccess();
	}

	/// <summary>
	/// On a failed request the popup simply closes; no rows are built.
	/// </summary>
	void ScheduleFail(){
		Hide();
	}
}
