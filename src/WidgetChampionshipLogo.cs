/*
 * Draws the championship logo: a monster crest for qualifying rounds, an attribute crest for
 * semifinals, a background and flags for the league level, round-specific objects, the league name
 * and a beta marker. Setup runs on Initialize and again on every OnUpdateData, and it reads
 * everything through properties that are recomputed on each access. Most properties prefer an
 * explicit option in m_data first. Next comes the recent result in the cached top info when
 * useRecent is set, then today's schedule, and finally a fixed default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetChampionshipLogo : UICommonWidget
{
    #region フィールド
    #region SerializeField
    [SerializeField] private UITexture MonsterCrest;
    [SerializeField] private UISprite AttributeCrest;
    [SerializeField] private UISprite LevelBackground;
    [SerializeField] private List< GameObject > RoundTypeObjectList; // Indexにする場合はPvPInfomation.RoundTypeとあわせること
    /// <summary>
    /// One list per round; SetupFlag textures only the list for the current round.
    /// </summary>
    [SerializeField] private List< UITexture > QualifyingFlagList;
    [SerializeField] private List< UITexture > SemifinalFlagList;
    [SerializeField] private List< UITexture > FinalFlagList;
    [SerializeField] private UILabel LeagueNameLabel;
    [SerializeField] private GameObject BetaObject;
    #endregion SerializeFild

    #region private
    /// <summary>
    /// 使用するBGファイル名
    /// </summary>
    private static readonly Dictionary< PvPInfomation.LeagueLevelType, string > BgNameDic = new Dictionary< PvPInfomation.LeagueLevelType, string >()
    {
        { PvPInfomation.LeagueLevelType.VETERAN, "PVP_Top_Obj_003" },
        { PvPInfomation.LeagueLevelType.ROOKIE, "PVP_Top_Obj_002" },
        { PvPInfomation.LeagueLevelType.NONE, "PVP_Top_Obj_002" },
    };

    /// <summary>
    /// 使用するフラグファイル名
    /// </summary>
    private static readonly Dictionary< PvPInfomation.LeagueLevelType, string > FlagNameDic = new Dictionary< PvPInfomation.LeagueLevelType, string >()
    {
        { PvPInfomation.LeagueLevelType.VETERAN, "PVP_Top_Flag_Veteran" },
        { PvPInfomation.LeagueLevelType.ROOKIE, "PVP_Top_Flag_Rookie" },
        { PvPInfomation.LeagueLevelType.NONE, "PVP_Top_Flag_Rookie" },
    };

    /// <summary>
    /// トップ情報
    /// </summary>
    protected ChampionshipTopInfo TopInfo
    {
        // Fetched from ChampionshipDataManager on every access and may be null.
        get
        {
            return Singleton< ChampionshipDataManager >.Instance.GetData< ChampionshipTopInfo >(
                APIAccessForChampionship.
                ManagementKey.TOP
            );
        }
    }

    private ChampionshipScheduleInfo ScheduleInfo
    {
        get
        {
            // May be null, which makes TodaySchedule null.
            return Singleton< ChampionshipDataManager >.Instance.GetData< ChampionshipScheduleInfo >( APIAccessForChampionship.ManagementKey.SCHEDULE );
        }
    }

    /// <summary>
    /// 今日のスケジュール情報
    /// </summary>
    private ChampionshipScheduleRecord TodaySchedule
    {
        get
        {
            // With no schedule info, every schedule-based property falls back to its default.
            if( null == ScheduleInfo )
            {
                return null;
            }

            return ScheduleInfo.TodaySchedule;
        }
    }

    /// <summary>
    /// 直近のデータを使用するか？
    /// </summary>
    private bool UseRecentData
    {
        get
        {
            // False when m_data is null or lacks useRecent.
            if( null != m_data )
            {
                return UIUtil.GetData< bool >( m_data, "useRecent", false );
            }

            return false;
        }
    }

    /// <summary>
    /// ラウンドタイプ
    /// </summary>
    private PvPInfomation.RoundType RoundType
    {
        get
        {
            // The roundType option wins, then the recent RoundType when useRecent is set, then
            // today's schedule, and otherwise QUALIFYING.
            if( null != m_data && m_data.ContainsKey( "roundType" ) )
            {
                return UIUtil.GetData< PvPInfomation.RoundType >(
                    m_data,
                    "roundType",
                    PvPInfomation.RoundType.QUALIFYING
                );
            }

            if( UseRecentData &&
                null != TopInfo &&
                null != TopInfo.RecentData )
            {
                return ( PvPInfomation.RoundType )TopInfo.RecentData.RoundType;
            }

            return ( null != TodaySchedule ) ? ( TodaySchedule.RoundType ) : ( PvPInfomation.RoundType.QUALIFYING );
        }
    }

    /// <summary>
    /// リーグレベル
    /// </summary>
    private PvPInfomation.LeagueLevelType LeagueLevel
    {
        get
        {
            // The LeagueLevelType option wins; otherwise the current user's league level is used.
            if( null != m_data && m_data.ContainsKey( "LeagueLevelType" ) )
            {
                return UIUtil.GetData< PvPInfomation.LeagueLevelType >(
                    m_data,
                    "LeagueLevelType",
                    PvPInfomation.LeagueLevelType.NONE
                );
            }

            return masterDataManager.Instance.userDataInfo.LeagueLevelType;
        }
    }

    /// <summary>
    /// モンスターID
    /// </summary>
    private int MonsterId
    {
        get
        {
            // Recent data supplies RoundValue; otherwise today's MonsterId is used, and 0 without
            // a schedule.
            if( UseRecentData &&
                null != TopInfo &&
                null != TopInfo.RecentData )
            {
                return TopInfo.RecentData.RoundValue;
            }

            return ( null != TodaySchedule ) ? ( TodaySchedule.MonsterId ) : ( 0 );
        }
    }

    /// <summary>
    /// 属性ID
    /// </summary>
    private int AttributeId
    {
        get
        {
            if( UseRecentData &&
                null != TopInfo &&
                null != TopInfo.RecentData )
            {
                return TopInfo.RecentData.RoundValue;
            }

            // Without recent data, today's Attribute is used, and 1 without a schedule.
            return ( null != TodaySchedule ) ? ( TodaySchedule.Attribute ) : ( 1 );
        }
    }

    /// <summary>
    /// リーグ名
    /// </summary>
    private string LeagueName
    {
        get
        {
            // The roundName option wins, then the recent RoundName, then today's Name, and
            // otherwise an empty label.
            if( null != m_data && m_data.ContainsKey( "roundName" ) )
            {
                return UIUtil.GetData< string >(
                    m_data,
                    "roundName",
                    null
                );
            }

            if( UseRecentData &&
                null != TopInfo &&
                null != TopInfo.RecentData )
            {
                return TopInfo.RecentData.RoundName;
            }

            return ( null != TodaySchedule ) ? ( TodaySchedule.Name ) : string.Empty;
        }
    }

    /// <summary>
    /// ベータリーグかどうか
    /// </summary>
    private bool IsBeta
    {
        get { return PvPSystem.Instance.IsChampionshipBeta; }
    }
    #endregion private
    #endregion フィールド

    #region パブリック関数
    public override void Initialize( Dictionary< string, object > data, System.Action< Dictionary< string, object > > cb )
    {
        base.Initialize( data, cb );
        // Options from base.Initialize must be in m_data before Setup reads them.
        this.Setup();
    }

    /// <summary>
    /// データを更新する
    /// </summary>
    protected override void OnUpdateData( Dictionary< string, object > data, System.Action< Dictionary< string, object > > cb = null )
    {
        base.OnUpdateData( data, cb );
        // Reruns the whole setup so every part reflects the new options.
        this.Setup();
    }
    #endregion パブリック関数

    #region プライベート関数
    /// <summary>
    /// セットアップする
    /// </summary>
    private void Setup()
    {
        // Each step rereads the properties, so RoundType and the other values are worked out again
        // in every step.
        this.SetupMonsterIcon();
        this.SetupAttributeIcon();
        this.SetupBackground();
        this.SetupRoundTypeObject();
        this.SetupFlag();
        UIUtil.SetText( LeagueNameLabel, this.LeagueName );
        UIUtil.SetActive( BetaObject, this.IsBeta );
    }


    /// <summary>
    /// モンスターアイコンのセットアップをする
    /// </summary>
    private void SetupMonsterIcon()
    {
        if( null == this.MonsterCrest )
        {
            return;
        }

        // Only QUALIFYING shows the monster crest; every other round hides it.
        if( PvPInfomation.RoundType.QUALIFYING != this.RoundType )
        {
            UIUtil.SetActive( this.MonsterCrest, false );
            return;
        }

        UIUtil.SetActive( this.MonsterCrest, true );
        MonsterManager.SetMonsterIconTexture( this.MonsterId, this.MonsterCrest );
    }


    /// <summary>
    /// 属性アイコンのセットアップをする
    /// </summary>
    private void SetupAttributeIcon()
    {
        if( null == this.AttributeCrest )
        {
            return;
        }

        // Only SEMIFINALS shows the attribute crest.
        if( PvPInfomation.RoundType.SEMIFINALS != this.RoundType )
        {
            UIUtil.SetActive( this.AttributeCrest, false );
            return;
        }

        UIUtil.SetActive( this.AttributeCrest, true );
        this.AttributeCrest.spriteName = ChampionshipUtil.GetAttributeSpriteName( this.AttributeId );
    }


    /// <summary>
    /// 背景部分のセットアップをする
    /// </summary>
    private void SetupBackground()
    {
        if( null == this.LevelBackground )
        {
            return;
        }

        // The dictionary indexer throws for a level missing from BgNameDic. VETERAN has its own
        // asset, while ROOKIE and NONE share one.
        this.LevelBackground.spriteName = BgNameDic[ this.LeagueLevel ];
    }


    /// <summary>
    /// ラウンドタイプ関連のProfabのセットアップをする
    /// </summary>
    private void SetupRoundTypeObject()
    {
        if( null == this.RoundTypeObjectList )
        {
            return;
        }

        for( int i = 0; i < this.RoundTypeObjectList.Count; i++ )
        {
            if( null == this.RoundTypeObjectList[ i ] )
            {
                continue;
            }

            // Activates only the entry whose index equals the round type's integer value and hides
            // the rest; for a value of 1, only entry 1 stays visible.
            UIUtil.SetActive( this.RoundTypeObjectList[ i ], ( i == ( int )this.RoundType ) );
        }
    }


    /// <summary>
    /// フラグのセットアップをする
    /// </summary>
    private void SetupFlag()
    {
        List< UITexture > targetFlagList = null;
        // Unknown round types fall back to the qualifying flags.
        switch( this.RoundType )
        {
            case PvPInfomation.RoundType.QUALIFYING:
                targetFlagList = this.QualifyingFlagList;
                break;
            case PvPInfomation.RoundType.SEMIFINALS:
                targetFlagList = this.SemifinalFlagList;
                break;
            case PvPInfomation.RoundType.FINAL:
                targetFlagList = this.FinalFlagList;
                break;
            default:
                targetFlagList = this.QualifyingFlagList;
                break;
        }

        if( null == targetFlagList )
        {
            return;
        }

        foreach( var flag in targetFlagList )
        {
            if( null == flag )
            {
                continue;
            }

            // Every flag in the chosen list gets the same texture for the league level, and a
            // level missing from FlagNameDic throws.
            AssetManager.PvP.SetTexture( flag, FlagNameDic[ this.LeagueLevel ] );
        }
    }
    #endregion プライベート関数
}
