/*
 * Builds and refreshes a row of artifact icon widgets, one per anchor object in
 * ArtifactIconPosList. Initialize reads its options and, depending on the isBattle flag, spawns
 * icons from either user artifact data or battle artifact data; every icon is loaded as a
 * WidgetArtifactIcon, moved to the no-blur layer and parented under its anchor. After setup, the
 * owner updates icons all at once through UpdateSlotAll or one slot at a time through UpdateSlot,
 * ClearListIndex and CheckSlotListIndex. The per-slot methods also record in m_afDataListIds which
 * list index each slot currently refers to. On the non-battle path, slots at or beyond the user's
 * ArtifactSlotNum are treated as locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetArtifactSlot : UICommonWidget
{
	#region -- variable --

	/// <summary>
	/// Anchor objects for the icons. Its count decides how many icons are created, and the icon
	/// under anchor i is the one addressed as slot i everywhere else.
	/// </summary>
	[SerializeField] private List<GameObject> ArtifactIconPosList;
	/// <summary>
	/// Holder of an optional BoxCollider that SetTapGuard switches on and off.
	/// </summary>
	[SerializeField] private GameObject TapGuardObj;

	/// <summary>
	/// Icons in slot order, filled by the setup methods and indexed directly by slot number, so
	/// per-slot updates need setup to have run and the slot to be within its count.
	/// </summary>
	private List<WidgetArtifactIcon>	m_ArtifactIconList      = new List<WidgetArtifactIcon>();
	/// <summary>
	/// Slot index to the list index last assigned to that slot; entries are added or overwritten
	/// only through _SetListIdxBySlot.
	/// </summary>
	private Dictionary<int, int>			m_afDataListIds			= new Dictionary<int, int>();
	/// <summary>
	/// Default list index per slot: slot i gets -(i+1), so slot 2 gets -3. Only four entries exist.
	/// </summary>
	private int[]						m_defoListIndex			= new int[]{ -1, -2, -3, -4 };
	private WidgetArtifactIcon.TYPE		m_iconType				= WidgetArtifactIcon.TYPE.DEFAULT;
	/// <summary>
	/// Given to every non-battle icon as its callback; battle icons do not receive it.
	/// </summary>
	private Action<int>					m_updateSlotCallback    = null;
	/// <summary>
	/// User artifact per slot. UpdateSlotAll replaces the whole array and UpdateSlot replaces one
	/// element.
	/// </summary>
	private UserArtifactData[]			m_afDatas               = null;
	private bool                        m_isBattle              = false;
	/// <summary>
	/// Used instead of m_afDatas only when isBattle is true.
	/// </summary>
	private BattleArtifactData[]		m_btAfData				= null;

	#endregion variable

	#region public

	/// <summary>
	/// Every option key is optional and falls back to a default. With no afDatas, every non-battle
	/// icon is built with artifact 0 and level 0.
	/// </summary>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		m_isBattle				= UIUtil.GetData<bool>( data, "isBattle", false );
		m_btAfData				= UIUtil.GetData<BattleArtifactData[]>( data, "btAfDatas", null );

		m_afDatas				= UIUtil.GetData<UserArtifactData[]>( data, "afDatas", null );
		m_iconType				= UIUtil.GetData<WidgetArtifactIcon.TYPE>( data, "iconType", WidgetArtifactIcon.TYPE.DEFAULT );
		m_updateSlotCallback	= UIUtil.GetData<Action<int>>( data, "updateSlotCallback", null );

		if( !m_isBattle )
		{
			_SetUpArtifactIcons();
		}
		else
		{
			_SetUpArtifactIconsForBattle();
		}

		// The tap guard always starts disabled once the icons exist.
		SetTapGuard( false );
	}

	/// <summary>
	/// データの再取得をして、スロットの再設定
	/// </summary>
	/// <param name="_afDatas"></param>
	public void UpdateSlotAll( UserArtifactData[] _afDatas, bool isRental = false )
	{
		// Replaces the array reference, then redraws every icon. A null or empty array makes
		// _UpdateArtifactIconsAll return without touching the icons.
		m_afDatas = _afDatas;
		_UpdateArtifactIconsAll(isRental);
	}

	/// <summary>
	/// 指定されたスロット位置にアーティファクトのデータを設定
	/// </summary>
	/// <param name="_slotIndex">スロット位置</param>
	/// <param name="_listIndex">リストインデックス</param>
	/// <param name="_afDatas">設定するアーティファクトデータ</param>
	public void UpdateSlot( int _slotIndex, int _listIndex, UserArtifactData _afDatas )
	{
		// Writes into the existing array, so _slotIndex must lie within both m_afDatas and
		// m_ArtifactIconList.
		m_afDatas[_slotIndex] = _afDatas;
		_SetListIdxBySlot( _slotIndex, _listIndex );		// コールバック呼び出しするので先にリストIndexをセットしておく
		_UpdateArtifactIcons( _slotIndex, _listIndex );
	}

	/// <summary>
	/// リストインデックスをデフォルト値にリセット
	/// </summary>
	public void ClearListIndex()
	{
		// Needs m_afDatas to be non-null. For each unlocked slot, it stores the default list index
		// and redraws the icon from its current data; locked slots are skipped. For example, with
		// ArtifactSlotNum 2, slots 0 and 1 get -1 and -2.
		for( int i = 0; i < m_afDatas.Length; ++i )
		{
			if( i >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum )
			{
				continue;
			}
			int defListIndex = m_defoListIndex[i];
			_SetListIdxBySlot( i, defListIndex );
			_UpdateArtifactIcons( i, defListIndex );
		}
	}

	/// <summary>
	/// リストインデックスが既に登録されているかチェック
	/// </summary>
	/// <param name="_listIndex">現在処理しているアーティファクトのリストインデックス</param>
	public bool CheckSlotListIndex( int _listIndex, int _userArtifactfId )
	{
		// Scans unlocked slots in order for one holding _userArtifactfId. Each slot passed before
		// the match is reset to its default list index in the map only, without redrawing its
		// icon. The matching slot gets _listIndex in both the map and its icon, and the scan
		// stops, so later slots keep their earlier entries. With no match, every unlocked slot
		// ends on its default and the method returns false.
		if( m_afDatas == null || m_afDatas.Length == 0 )
		{
			return false;
		}

		for( int i = 0; i < m_afDatas.Length; ++i )
		{
			if( i >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum )
			{
				continue;
			}

			UserArtifactData afData = m_afDatas[i];
			if( afData != null && afData.UserArtifactId == _userArtifactfId )
			{
				_SetListIdxBySlot( i, _listIndex );
				_UpdateArtifactIcons( i, _listIndex );
				return true;
			}
			_SetListIdxBySlot( i, m_defoListIndex[i] );
		}
		return false;
	}

	/// <summary>
	/// Does nothing when the guard object or its BoxCollider is absent.
	/// </summary>
	public void SetTapGuard( bool _enabled )
	{
		if( TapGuardObj != null )
		{
			BoxCollider col = TapGuardObj.GetComponent<BoxCollider>();
			if( col != null ) col.enabled = _enabled;
		}
	}

	#endregion public

	#region private

	private void _SetUpArtifactIcons()
	{
		m_ArtifactIconList = new List<WidgetArtifactIcon>();
		// Loops over the anchors rather than over m_afDatas, so anchors past the end of the data
		// get empty icons.
		for( int i = 0; i < ArtifactIconPosList.Count; ++i )
		{
			UserArtifactData afData = _GetArtifactIconData( i );
			GameObject widget = _LoadArtifactIconPrefab( i, afData );
			UIUtil.RecursiveLayerChange( widget.transform, UIManager.LayerNoBlur );
			WidgetArtifactIcon Icon = widget.GetComponent<WidgetArtifactIcon>();
			m_ArtifactIconList.Add( Icon );
			NGUITools.AddChildWithoutInstantiate( ArtifactIconPosList[i], widget );
		}
	}

	/// <summary>
	/// Returns null for a null or empty array, an index past its end, or an empty slot. Callers
	/// turn null into artifact 0 and level 0.
	/// </summary>
	private UserArtifactData _GetArtifactIconData( int _slotIdx )
	{
		if( m_afDatas == null || m_afDatas.Length == 0 )
		{
			return null;
		}

		if( _slotIdx >= m_afDatas.Length )
		{
			return null;
		}

		if( m_afDatas[_slotIdx] == null )
		{
			return null;
		}

		return m_afDatas[_slotIdx];
	}

	/// <summary>
	/// Builds the creation options for one icon. An unlocked slot shows the NEW_ICON, DATA and
	/// GROUP flags, while a locked slot gets LOCK alone. PARTY_TOP adds OPENTEXT in both cases, so
	/// a locked PARTY_TOP slot gets LOCK with OPENTEXT.
	/// </summary>
	private GameObject _LoadArtifactIconPrefab( int _slotIdx, UserArtifactData _uafData )
	{
		int artifactId  = 0;
        int level       = 0;
		int viewBf      = (int)( WidgetArtifactIcon.CTRL_VIEW.NEW_ICON |
								 WidgetArtifactIcon.CTRL_VIEW.DATA |
		                         WidgetArtifactIcon.CTRL_VIEW.GROUP);

		if( _uafData != null )
		{
			artifactId = _uafData.ArtifactId;
            level = _uafData.Level;
		}

		if( _slotIdx >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum )
		{
			viewBf = (int)( WidgetArtifactIcon.CTRL_VIEW.LOCK );
		}

		if( m_iconType == WidgetArtifactIcon.TYPE.PARTY_TOP )
		{
			viewBf |= (int)( WidgetArtifactIcon.CTRL_VIEW.OPENTEXT );
		}

		Dictionary<string, object> wrapData = new Dictionary<string, object>();
		wrapData.Add( "index", _slotIdx );
		wrapData.Add( "artifactId", artifactId );
        wrapData.Add("level", level);
		wrapData.Add( "iconType", m_iconType );
		wrapData.Add( "viewBf", viewBf );
		wrapData.Add( "callback", m_updateSlotCallback );

		GameObject goWg = UIManager.LoadCommonWidget( "WidgetArtifactIcon", wrapData).gameObject;
		return goWg;
	}

	/// <summary>
	/// Updates each existing icon in place instead of reloading it. A slot counts as locked only
	/// when it is past ArtifactSlotNum and isRental is false; otherwise the update also carries
	/// cancelView with LOCK.
	/// </summary>
	private void _UpdateArtifactIconsAll( bool isRental = false )
	{
		if( m_afDatas == null || m_afDatas.Length == 0 )
		{
			return;
		}

		for( int i = 0; i < m_ArtifactIconList.Count; i++ )
		{
			int artifactId  = 0;
            int level       = 0;
			Dictionary<string, object> data = new Dictionary<string, object>();
			WidgetArtifactIcon.CTRL_VIEW viewBf
				= WidgetArtifactIcon.CTRL_VIEW.NEW_ICON
					| WidgetArtifactIcon.CTRL_VIEW.DATA
					| WidgetArtifactIcon.CTRL_VIEW.GROUP;

			UserArtifactData afData = _GetArtifactIconData( i );
			if( afData != null )
			{
				artifactId = afData.ArtifactId;
                level = afData.Level;
			}

			if( i >= masterDataManager.Instance.userDataInfo.ArtifactSlotNum && !isRental )
			{
				viewBf = WidgetArtifactIcon.CTRL_VIEW.LOCK;
			}
			else
			{
				data.Add( "cancelView", WidgetArtifactIcon.CTRL_VIEW.LOCK );
			}

			if( m_iconType == WidgetArtifactIcon.TYPE.PARTY_TOP )
			{
				viewBf |= WidgetArtifactIcon.CTRL_VIEW.OPENTEXT;
			}
			
			// Each icon's list index is reset to its own slot number, so icon 2 gets list index 2.
			m_ArtifactIconList[i].UpdateListIndex( i );
			data.Add( "artifactId", artifactId );
            data.Add("level", level);
			data.Add( "iconType", m_iconType );
			data.Add( "setView", viewBf );
			m_ArtifactIconList[i].UpdateData( data );
		}
	}

	/// <summary>
	/// Sends only the artifact id and level, so the view flags and icon type set earlier remain.
	/// The list index is applied after the data.
	/// </summary>
	private void _UpdateArtifactIcons( int _slotIdx, int _listIdx )
	{
		int artifactId = 0;
        int level = 0;

		UserArtifactData afData = _GetArtifactIconData( _slotIdx );
		if( afData != null )
		{
			artifactId = afData.ArtifactId;
            level = afData.Level;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "artifactId", artifactId );
        data.Add("level", level);
		m_ArtifactIconList[_slotIdx].UpdateData( data );
		m_ArtifactIconList[_slotIdx].UpdateListIndex( _listIdx );
	}

	/// <summary>
	/// Insert or overwrite, so repeated calls for a slot keep only the latest list index.
	/// </summary>
	private void _SetListIdxBySlot( int _slotIdx, int _listIdx )
	{
		if( m_afDataListIds.ContainsKey( _slotIdx ) )
		{
			m_afDataListIds[_slotIdx] = _listIdx;
		}
		else
		{
			m_afDataListIds.Add( _slotIdx, _listIdx );
		}
	}

	/// <summary>
	/// Returns -1 when the slot has no entry.
	/// </summary>
	private int _GetListIdxBySlot( int _slotIdx )
	{
		if( m_afDataListIds.ContainsKey( _slotIdx ) )
		{
			return m_afDataListIds[_slotIdx];
		}
		return -1;
	}

	#region battleロジック

	/// <summary>
	/// バトル用アーティファクトアイコン出現
	/// </summary>
	private void _SetUpArtifactIconsForBattle()
	{
		// Same flow as the non-battle setup, but it reads battle data and uses the battle loader.
		m_ArtifactIconList = new List<WidgetArtifactIcon>();
		for( int i = 0; i < ArtifactIconPosList.Count; ++i )
		{
			BattleArtifactData afData = _GetArtifactIconDataForBattle( i );
			GameObject widget = _LoadArtifactIconPrefabForBattle( i, afData );
			UIUtil.RecursiveLayerChange( widget.transform, UIManager.LayerNoBlur );
			WidgetArtifactIcon Icon = widget.GetComponent<WidgetArtifactIcon>();
			m_ArtifactIconList.Add( Icon );
			NGUITools.AddChildWithoutInstantiate( ArtifactIconPosList[i], widget );
		}

	}

	/// <summary>
	/// Unlike the user-data getter, a null element is returned as it is.
	/// </summary>
	private BattleArtifactData _GetArtifactIconDataForBattle( int _slotIdx )
	{
		if( m_btAfData == null || m_btAfData.Length == 0 )
		{
			return null;
		}

		if( _slotIdx >= m_btAfData.Length )
		{
			return null;
		}

		return m_btAfData[_slotIdx];
	}

	/// <summary>
	/// Battle icons receive no index, level or callback. Locking here depends on the length of the
	/// battle data, not on ArtifactSlotNum, and PARTY_TOP adds no OPENTEXT.
	/// </summary>
	private GameObject _LoadArtifactIconPrefabForBattle( int _slotIdx, BattleArtifactData _btAfData )
	{
		int artifactId = 0;
		int viewBf = 0;

		//指定数がデータ数以上ならロック表示指定 
		//バトルパーティにスロット数以下が渡ってこなかったとき用 
		if( m_btAfData == null || _slotIdx >= m_btAfData.Length )
		{
			artifactId = 0;
			viewBf = (int)( WidgetArtifactIcon.CTRL_VIEW.LOCK );
		}
		//アーティファクトがセットされていたらそのアーティファクトを反映 
		else if( _btAfData != null && _btAfData.ArtifactId > 0 )
		{
			artifactId = _btAfData.ArtifactId;
		}
		//アーティファクトがセットされていなかったら空スロット 
		else
		{
			artifactId = 0;
		}
		
		Dictionary<string, object> wrapData = new Dictionary<string, object>();
		wrapData.Add( "artifactId", artifactId );
		wrapData.Add( "iconType", m_iconType );
		wrapData.Add( "viewBf", viewBf );

		GameObject goWg = UIManager.LoadCommonWidget( "WidgetArtifactIcon", wrapData).gameObject;
		return goWg;
	}

	#endregion battleロジック

	#endregion private
}
