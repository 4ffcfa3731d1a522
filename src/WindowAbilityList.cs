/*
 * Shows the ability panel for one monster, filling five ability boxes either from an owned
 * monster's data or from master data alone. Initialize builds a BoxAbility wrapper per slot, and
 * then one of the two Set methods fills the boxes. That method also decides whether the rebirth
 * and Ex boxes are visible, moves the Ex box and resizes the background to one of three layouts.
 * The id kept in m_monsterId is later used by the Ex button. That button opens a modal listing the
 * episode events tied to the monster's category, either from cached data or after a seasonal event
 * API call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WindowAbilityList : UIWindow 
{
    /// <summary>
    /// Three background sizes, chosen by how many of the optional boxes (rebirth, Ex) are visible:
    /// none, one or both.
    /// </summary>
    private enum LAYOUT_TYPE
    {
        S,
        M,
        L,
    }

    private const float SIZE_S = 520.0f;
    private const float SIZE_M = 658.0f;
    private const float SIZE_L = 798.0f;

    private const float S_POS = 100.0f;
    private const float M_POS = 30.0f;
    private const float L_POS = -40.0f;

    /// <summary>
    /// Local Y of the Ex box when it sits in its own row below the rebirth box.
    /// </summary>
    private const float ExAbilityPosition = -360.0f;

    [SerializeField] private GameObject[] m_AbilityObjs;
    [SerializeField] private UIWidget m_BgWidget;

    /// <summary>
    /// One wrapper per AbilityType, indexed by casting the enum value. The array holds five
    /// entries, so AbilityType.NUM must not exceed five.
    /// </summary>
    BoxAbility[] m_abilitys = new BoxAbility[5];
    int m_monsterId = -1;

    public override void Initialize( Dictionary<string,object> data, Action<Dictionary<string,object>> cb )
	{
		base.Initialize ( data, cb );
        
        for ( int i = 0; i < (int)AbilityType.NUM; ++i )
        {
            // Each wrapper finds its labels, icon and cover by these child names inside the
            // matching scene object, so m_AbilityObjs must be ordered like AbilityType.
            m_abilitys[i] = new BoxAbility( m_AbilityObjs[i], "L_AblityName", "L_AblityDescription", "Icon_Ablity", "cover" );
        }

        // An owned monster takes priority over a bare master id when both keys are given; with
        // neither key, the boxes stay unfilled.
        if ( data.ContainsKey( "monster:userMonsterData" ) )
        {
            userMonsterData mondata = data["monster:userMonsterData"] as userMonsterData;
            
            SetForUserMonster( mondata );
        }
        else if ( data.ContainsKey( "monster:monsterID" ) )
        {
            int monsterId = (int)data["monster:monsterID"];
            SetForMasterData( monsterId );
        }
	}
    
    /// <summary>
    /// Owned-monster path: the soul box reflects the monster's current souls, and the Ex box
    /// reflects the Ex ability this monster holds.
    /// </summary>
    private void SetForUserMonster( userMonsterData _monsterData )
    {
        if ( _monsterData == null )
        {
            return;
        }

        // Stored before the master lookup, so the Ex button still knows the id even if the lookup
        // fails.
        m_monsterId = _monsterData.MonsterId;	

		// 指定ユーザーのモンスターデータを取得

        monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData( _monsterData.MonsterId );
        if ( mmd == null )
        {
            return;
        }	

        m_abilitys[(int)AbilityType.Evolution].SetEvolAbility( mmd.AbilityId, mmd.EvolutionAfterID );
        m_abilitys[(int)AbilityType.Soul].SetSoulAbility( mmd, _monsterData.Souls );
        m_abilitys[(int)AbilityType.Arousal].SetArousalAbility( mmd.SecretAbilityId1, _monsterData );
        m_abilitys[(int)AbilityType.Rebirth].SetRebirthAbility( mmd );
        m_abilitys[(int)AbilityType.Ex].SetExAbility( mmd, _monsterData.ExAbilityId );

        // Both visibility flags come from master data only, so this path and the preview path
        // agree on them.
        bool isRebirth = IsShowRebirthAbility( mmd );
        bool isEx = IsShowExAbility( mmd );
        UIUtil.SetActive( m_abilitys[(int)AbilityType.Rebirth].box, isRebirth );
        UIUtil.SetActive( m_abilitys[(int)AbilityType.Ex].box, isEx );

        SetAbilityPos( isRebirth, isEx );

        // Both optional boxes give L (height 798, y -40), one gives M (658, 30) and none gives S
        // (520, 100).
        if ( isRebirth && isEx )
        {
            SetLayOut( LAYOUT_TYPE.L );
        }
        else if ( isRebirth || isEx )
        {
            SetLayOut( LAYOUT_TYPE.M );
        }
        else
        {
            SetLayOut( LAYOUT_TYPE.S );
        }
    }

    /// <summary>
    /// Preview path for a monster id without user data: souls are taken as the monster's soul
    /// limit, and the Ex box uses the master Ex ability id.
    /// </summary>
    private void SetForMasterData( int _monsterId )
    {
        // Zero or negative ids leave the panel empty and m_monsterId at -1.
        if ( _monsterId <= 0 )
        {
            return;
        }
        m_monsterId = _monsterId;

        monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData( _monsterId );
        
        if ( mmd == null )
        {
            return;
        }	
        // 進化先
        m_abilitys[(int)AbilityType.Evolution].SetEvolAbility( mmd.AbilityId, mmd.EvolutionAfterID );
        // ソウル
        m_abilitys[(int)AbilityType.Soul].SetSoulAbility( mmd, masterDataManager.Instance.getSoulLimit(_monsterId) );
        // 覚醒
        m_abilitys[(int)AbilityType.Arousal].SetArousalAbility( _monsterId, mmd.SecretAbilityId1, false );
        // 転生
        m_abilitys[(int)AbilityType.Rebirth].SetRebirthAbility( mmd );
        // Ex
        m_abilitys[(int)AbilityType.Ex].SetExAbility( mmd, mmd.ExAbilityId );

        bool isRebirth = IsShowRebirthAbility( mmd );
        bool isEx = IsShowExAbility( mmd );
        UIUtil.SetActive( m_abilitys[(int)AbilityType.Rebirth].box, isRebirth );
        UIUtil.SetActive( m_abilitys[(int)AbilityType.Ex].box, isEx );

        SetAbilityPos( isRebirth, isEx );

        if ( isRebirth && isEx )
        {
            SetLayOut( LAYOUT_TYPE.L );
        }
        else if ( isRebirth || isEx )
        {
            SetLayOut( LAYOUT_TYPE.M );
        }
        else
        {
            SetLayOut( LAYOUT_TYPE.S );
        }
    }

    /// <summary>
    /// With Ex but no rebirth, the Ex box takes over the hidden rebirth box's Y so no gap is left.
    /// In every other case it goes to its fixed row at -360.
    /// </summary>
    private void SetAbilityPos( bool _isRebirth, bool _isEx )
    {
        if ( _isEx && !_isRebirth )
        {
            Util.SetLocalY( m_abilitys[(int)AbilityType.Ex].box.transform, m_abilitys[(int)AbilityType.Rebirth].box.transform.localPosition.y );
        }
        else
        {
            Util.SetLocalY( m_abilitys[(int)AbilityType.Ex].box.transform, ExAbilityPosition );
        }
    }

    private void SetLayOut( LAYOUT_TYPE _layout )
    {
        // The L values act as the fallback, although each enum value also has its own case.
        float height = SIZE_L;
        float y = L_POS;

        switch( _layout )
        {
            case LAYOUT_TYPE.S:
                height = SIZE_S;
                y = S_POS;
                break;
            case LAYOUT_TYPE.M:
                height = SIZE_M;
                y = M_POS;
                break;
            case LAYOUT_TYPE.L:
                height = SIZE_L;
                y = L_POS;
                break;
        }

        // NGUI widget heights are integers; the three sizes are whole numbers, so the cast loses
        // nothing.
        m_BgWidget.height = (int)height;
        Util.SetLocalY( m_BgWidget.gameObject.transform, y );
    }

    /// <summary>
    /// True when the monster has its own rebirth ability or any monster in the same category has
    /// one, so earlier forms also show the box. The state value is used only to build this answer.
    /// </summary>
    public bool IsShowRebirthAbility( monsterMasterData mmd )
    {
        UserMonster.REBIRTH_STATE markType = UserMonster.REBIRTH_STATE.NONE;
        if ( mmd.RebirthAbilityId > 0 )
        {
            markType = UserMonster.REBIRTH_STATE.COMPLETE;
        }
        else
        {
            // 転生対象の進化先ではないか
            List<MonsterTable.MonsterData> records = MasterDataAssets.GetMonsterRecordsByCategory( mmd.MonsterCategoryId );
            foreach ( MonsterTable.MonsterData md in records )
            {
                if ( md.RebirthAbilityId > 0 )
                {
                    markType = UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS;
                    break;
                }
            }
        }

        return (markType != UserMonster.REBIRTH_STATE.NONE);
    }

    private bool IsShowExAbility( monsterMasterData mmd )
    {
        return (mmd.ExAbilityId > 0);
    }

    public void OnClick_ExAbility()
    {
        ShowEpisodeEventList();
    }
    
    private void ShowEpisodeEventList()
    {
        // Nothing opens when no valid monster id was set.
        if ( m_monsterId <= 0 )
        {
            return;
        }
        monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData( m_monsterId );
        
        // 成功時
        ModalSimpleMonsterList.SimpleListCallBack apiSuccess = ( ModalSimpleMonsterList _modal ) =>{
            _modal.TitleStr = UIManager.LocalizeKey( "SIMPLE_MONSTER_LIST_TITLE_EX01" );
            _modal.SubDesc  = UIManager.LocalizeKey( "SIMPLE_MONSTER_LIST_MESSAGE_EX02" );
            
            // Read when the modal runs this setup, not when the button is pressed. With no events,
            // the title and message are set but the list is left unchanged.
            int[] exEventIds = Singleton<MonsterManager>.Instance.GetSeasonalExEvent( mmd.MonsterCategoryId, SeasonalExInfo.TYPE.EPISODE );
            if ( exEventIds == null || exEventIds.Length == 0 )
            {
                return;
            }
            
            _modal.ParamList.Clear();
            for ( int i = 0; i < exEventIds.Length; i++ )
            {
                WorldStageMasterData eventInfo = masterDataManager.Instance.getWorldStageMasterData( exEventIds[i] );
                // Event ids without a stage record are skipped rather than shown as empty icons.
                if( eventInfo == null ) continue;

                Dictionary<string,object> data = new Dictionary<string, object>()
                {
                    { "eventInfo", eventInfo },
                    { "monsterId", eventInfo.bossMonsterID },
                    { "iconType", WidgetMonsterIconForceOpen.IconType.EVENT },
                    { "exAbility", true },
                };
                _modal.ParamList.Add( data );
            }
            _modal.SetUpScrollSystem( "WidgetMonsterIconForceOpen" );
        };
        
        // 失敗時
        ModalSimpleMonsterList.SimpleListCallBack apiFail = (ModalSimpleMonsterList _modal) =>{
            _modal.Hide();
        };
        
        Dictionary<string,object> option = new Dictionary<string, object>();
        // Any non-null array counts as cached, even an empty one.
        bool cacheCheck = (Singleton<MonsterManager>.Instance.GetSeasonalExEvent( mmd.MonsterCategoryId, SeasonalExInfo.TYPE.EPISODE ) != null ) ;
        
        // With completion data loaded and events cached, the modal is filled directly. Otherwise
        // it calls the seasonal event list API first and runs apiSuccess or apiFail with the
        // result.
        if ( masterDataManager.Instance.userCompletionData.IsDataAvailable() && cacheCheck )
        {
            option.Add( "listType", ModalSimpleMonsterList.LIST_TYPE.SET_DATA );
            option.Add( "setUp", apiSuccess );
        }
        else
        {
            APIAccessParameter apiparam = new APIAccessParameter();
            // getTrophy asks for completion data only when it is not already loaded.
            apiparam.m_parameterDictionary = new Dictionary<string, object> {
                { "outOfDivinePalaceFlg", true },
                { "type", (int)SeasonalEventType.EVENTTYPE.ALL },
                { "mCId", mmd.MonsterCategoryId },
                { "getTrophy", !masterDataManager.Instance.userCompletionData.IsDataAvailable() },
            };
            
            option.Add( "accessId", APIAccessId.ID.SEASONAL_EVENT_LIST );
            option.Add( "apiParam", apiparam );
            option.Add( "apiSuccess", apiSuccess );
            option.Add( "apiFail", apiFail );
            option.Add( "listType", ModalSimpleMonsterList.LIST_TYPE.CALL_API );
        }
        
        // A single button that only closes the modal.
        option.Add( "bLayout",ModalSimpleMonsterList.BUTTON_LAYOUT.SINGLE );
        option.Add( "singleAction", new ModalSimpleMonsterList.SimpleListCallBack( ( ModalSimpleMonsterList _modal ) => 
        { 
            _modal.Hide(); 
        }));
        
        UIManager.ShowModal("ModalSimpleMonsterList",option);
    }
}
