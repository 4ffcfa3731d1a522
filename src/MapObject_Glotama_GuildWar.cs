/*
 * Draws one guild war stronghold on the world map and lets the player open its quest confirm
 * popup. The stronghold's data comes from GuildWarManager.StageDic, keyed by GummyId. Child parts
 * of the prefab are found by path on first use and cached, and the getters keep returning null
 * until m_gameObject exists. PreSetup hides every state group, and Setup then writes the number,
 * background and bonus and chooses the battle, interval or normal flag layout. The transition
 * methods StartBattle, FinishBattle and FinishInterval play their clips on the parts that Setup
 * has already arranged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ギルドウォー用MapObject
/// </summary>
public class MapObject_Glotama_GuildWar : MapObjectEventLevel
{
    private List<TextMesh> _GummyNumberList;
    private Animation _FlagAnim;
    private Transform _BattleParent;
    private MapDrawable _ChallengerFlag;
    private MapDrawable _DefenseFlag;
    private GameObject _BattleEffect;
    private Transform _NoBattleParent;
    private MapDrawable _OwnerFlag;
    private Transform _IntervalParent;
    private MapDrawable _GummyBg;
    private Transform _BonusObj;


    /// <summary>
    /// アクティブ状態かどうか
    /// </summary>
    private bool IsActive
    {
        // The stronghold counts as active only while GuildWarManager holds an entry for its
        // GummyId. The check runs on every read, so the state follows any later change to the
        // dictionary.
        get { return StageInfo != null; }
    }


    /// <summary>
    /// ガンモID
    /// </summary>
    public int GummyId
    {
        // The id is one above the unlock progress. For example, m_unlockAtProgress 0 gives GummyId
        // 1.
        get { return m_unlockAtProgress + 1; }
    }
    /// <summary>
    /// 砦情報
    /// </summary>
    private GuildWarStageInfo StageInfo
    {
        get
        {
            // A missing dictionary or key yields null rather than an indexer exception, and every
            // caller treats null as having no stage data.
            if (GuildWarManager.StageDic == null) return null;
            if (!GuildWarManager.StageDic.ContainsKey(GummyId)) return null;
            return GuildWarManager.StageDic[GummyId];
        }
    }

    /// <summary>
    /// ガンモ数字
    /// </summary>
    private List<TextMesh> GummyNumberList
    {
        get
        {
            // The list is built once and then reused. While m_gameObject is null it stays null,
            // and the next call tries again.
            if (_GummyNumberList == null)
            {
                if (m_gameObject != null)
                {
                    // The list holds the main label and its outline label, so SetupGummy writes
                    // the same number to both.
                    _GummyNumberList = new List<TextMesh>();
                    
                    Transform numberLabel = m_gameObject.transform.FindChild("NumberLabel");
                    _GummyNumberList.Add(numberLabel.GetComponent<TextMesh>());

                    Transform numberLabelOutline = numberLabel.FindChild("NumberLabelOutline");
                    _GummyNumberList.Add(numberLabelOutline.GetComponent<TextMesh>());
                }
            }
            return _GummyNumberList;
        }
    }
    /// <summary>
    /// 旗アニメーション
    /// </summary>
    private Animation FlagAnim
    {
        get
        {
            if (_FlagAnim == null)
            {
                if (m_gameObject != null)
                {
                    // The Animation on "wrap" plays every state clip used by SetupFlag and the
                    // transition methods.
                    Transform FlagWrap = m_gameObject.transform.FindChild("wrap");
                    _FlagAnim = FlagWrap.GetComponent<Animation>();
                }
            }
            return _FlagAnim;
        }
    }

    /// <summary>
    /// 戦闘旗親
    /// </summary>
    private Transform BattleParent
    {
        get
        {
            if (_BattleParent == null)
            {
                if (m_gameObject != null)
                {
                    // "wrap/Battle", "wrap/NoBattle" and "wrap/Interval" are sibling groups, and
                    // each layout in SetupFlag switches them on or off as a set.
                    _BattleParent = m_gameObject.transform.FindChild("wrap/Battle");
                }
            }
            return _BattleParent;
        }
    }

    /// <summary>
    /// 挑戦者の旗
    /// </summary>
    private MapDrawable ChallengerFlag
    {
        get
        {
            if (_ChallengerFlag == null)
            {
                // The flag and effect lookups depend on BattleParent, so they stay null until it
                // resolves. When a child is not found the field stays null and the search runs
                // again on the next access.
                if (BattleParent != null)
                {
                    Transform t = BattleParent.FindChild("Flag_offense");
                    _ChallengerFlag = (t != null) ? t.GetComponent<MapDrawable>() : null;
                }
            }
            return _ChallengerFlag;
        }
    }

    /// <summary>
    /// 防衛する側の旗
    /// </summary>
    private MapDrawable DefenseFlag
    {
        get
        {
            if (_DefenseFlag == null)
            {
                if (BattleParent != null)
                {
                    Transform t = BattleParent.FindChild("Flag_defense");
                    _DefenseFlag = (t != null) ? t.GetComponent<MapDrawable>() : null;
                }
            }
            return _DefenseFlag;
        }
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    private GameObject BattleEffect
    {
        get
        {
            if (_BattleEffect == null)
            {
                if (BattleParent != null)
                {
                    Transform t = BattleParent.FindChild("Effects1");
                    // The effect is held apart from BattleParent so that it can be shown or hidden
                    // on its own, as StartBattle does after a delay.
                    if (t != null) _BattleEffect = t.gameObject;
                }
            }
            return _BattleEffect;
        }
    }

    /// <summary>
    /// 非戦闘時旗親
    /// </summary>
    private Transform NoBattleParent
    {
        get
        {
            if (_NoBattleParent == null)
            {
                if (m_gameObject != null)
                {
                    _NoBattleParent = m_gameObject.transform.FindChild("wrap/NoBattle");
                }
            }
            return _NoBattleParent;
        }
    }

    /// <summary>
    /// 所有者の旗
    /// </summary>
    private MapDrawable OwnerFlag
    {
        get
        {
            if (_OwnerFlag == null)
            {
                // The owner flag is looked up under the non-battle group, so it is a different
                // object from the two battle flags.
                if (NoBattleParent != null)
                {
                    Transform t = NoBattleParent.FindChild("Flag");
                    _OwnerFlag = (t != null) ? t.GetComponent<MapDrawable>() : null;
                }
            }
            return _OwnerFlag;
        }
    }

    /// <summary>
    /// インターバル用エフェクト親
    /// </summary>
    private Transform IntervalParent
    {
        get
        {
            if (_IntervalParent == null)
            {
                if (m_gameObject != null)
                {
                    _IntervalParent = m_gameObject.transform.FindChild("wrap/Interval");
                }
            }
            return _IntervalParent;
        }
    }

    /// <summary>
    /// ガンモ背景
    /// </summary>
    private MapDrawable GummyBg
    {
        get
        {
            if (_GummyBg == null)
            {
                if (m_gameObject != null)
                {
                    // The "Boss_Objects" drawable serves as the number background, and SetupGummy
                    // and PreSetup choose which image it shows.
                    Transform t = m_gameObject.transform.FindChild("Boss_Objects");
                    _GummyBg = (t != null) ? t.GetComponent<MapDrawable>() : null;
                }
            }
            return _GummyBg;
        }
    }

    /// <summary>
    /// ボーナスオブジェクト
    /// </summary>
    private Transform BonusObj
    {
        get
        {
            if (_BonusObj == null)
            {
                if (m_gameObject != null)
                {
                    _BonusObj = m_gameObject.transform.FindChild("Bonus_object");
                }
            }
            return _BonusObj;
        }
    }


    /// <summary>
    /// 生成
    /// </summary>
    public MapObject_Glotama_GuildWar()
    {
        // Both constructors set the type to ACTION.
        m_Type = MapObject.MapObjectType.ACTION;
    }
    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="data"></param>
    /// <param name="world"></param>
    public MapObject_Glotama_GuildWar( string[] data, WorldMap world )
        : base(data, world)
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    /// <summary>
    /// リソースから値を準備
    /// </summary>
    public override void PrepareEventIDs()
    {
        // When there is no APIAgent nothing is prepared, and m_possibleEvents keeps whatever it
        // held before.
        if( APIAgent.Instance == null )
        {
            return;
        }
        WorldMapAction action = WorldMapDataManager.Instance.GetActionByID( m_id );
        // The action value is a semicolon separated list of integer event ids, so "10;12" gives
        // {10, 12}. Each id is registered with the world against this object, and int.Parse throws
        // on any entry that is not numeric.
        string[] eventIDList = action.Value.Split(';');
        m_possibleEvents = new int[eventIDList.Length];
        for( int i = 0; i < eventIDList.Length; ++i )
        {
            m_possibleEvents[i] = int.Parse(eventIDList[i]);
            m_world.InsertAdventMapObject(m_possibleEvents[i], this);
        }

        // The display is refreshed after registration so that it matches the current stage data.
        RefreshEventLocation();
    }


    /// <summary>
    /// オブジェクトの生成
    /// </summary>
    /// <returns></returns>
    public override GameObject CreateGameObject()
    {
        // The prefab is chosen by type ACTION and m_id. Its root MapDrawable becomes m_drawable,
        // which RefreshEventLocation switches.
        m_gameObject = WorldMapDataManager.Instance.LoadPrefab( 
            WorldMapDataManager.GetPrefrabFromID( MapObject.MapObjectType.ACTION, m_id ) );
        m_drawable = m_gameObject.GetComponent<MapDrawable>();
        m_world.AddObjectToRefreshList(this);
        return m_gameObject;
    }

    /// <summary>
    /// 進捗状態が変更された時の処理
    /// </summary>
    /// <param name="progress"></param>
    /// <returns></returns>
    public override bool OnProgressionChange(int progress)
    {
        // The progress value is ignored here because the display depends only on the stage info.
        // The method always returns false.
        RefreshEventLocation();
        return false;
    }

    /// <summary>
    /// 座標更新
    /// </summary>
    /// <param name="useUnlockEffect"></param>
    public override void RefreshEventLocation(bool useUnlockEffect = false)
    {
        //有効ならば
        if (IsActive)
        {
            //占領済みならフラグ表示
            int dt = (StageInfo.OwnState == GuildWarStageInfo.OwnStatus.Ally) ? 1 : 0;
            // An ally-owned stronghold casts 1 to DrawableType, and any other ownership casts 0,
            // so the result relies on those two numeric enum values.
            m_drawable.SetCurrentDrawable((MapDrawable.DrawableType)dt);
        }
        //非アクティブならラベルのみ表示
        else
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
        }

        //当たり判定のオンオフ
        m_gameObject.collider2D.enabled = IsActive;
        // The collider and IsAccessAble both follow IsActive, so a stronghold with no data cannot
        // be tapped and OnTouch returns early.
        IsAccessAble = IsActive;        
    }


    /// <summary>
    /// オブジェクトの生成の後処理
    /// </summary>
    protected override void PostCreateGameObject()
    {
        // Event ids are prepared only after the GameObject exists, because RefreshEventLocation
        // uses m_drawable and m_gameObject.
        PrepareEventIDs();
    }

    /// <summary>
    /// 砦をタッチした時の処理
    /// </summary>
    protected override void OnTouch()
    {
        // Taps are ignored while another GUI has focus.
        if (WorldMapStaticInterface.IsOtherGUIFocus()) return;

        //アクセス不可能ならば
        if (!IsAccessAble) return;    

        //砦情報セット
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The popup receives only the stronghold id, under the key "gummyId".
        dic.Add("gummyId", GummyId);

        //ギルドクエスト承認ウィンドウを開く
        UIManager.ShowModal("PopupGuildWarQuestConfirm", dic);
    }


    //手前準備
    public void PreSetup()
    {
        //非表示に
        UIUtil.SetActive(BattleParent, false);
        // Every state group and the bonus are hidden so that nothing shows until Setup chooses a
        // layout.
        UIUtil.SetActive(NoBattleParent, false);
        UIUtil.SetActive(IntervalParent, false);
        UIUtil.SetActive(BonusObj, false);

        //背景
        GummyBg.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE);
    }

    /// <summary>
    /// Setup does nothing when there is no stage data. Otherwise it sets the number and background,
    /// then the flags, then refreshes the drawable and collider.
    /// </summary>
    public void Setup()
    {
        //処理しない
        if (StageInfo == null) return;

        SetupGummy();
        SetupFlag();

        RefreshEventLocation();
    }


    private void SetupGummy()
    {
        // A GummyType of 2 or more selects custom background index GummyType - 2, so type 3 gives
        // index 1, and lower types use INACTIVE. The bonus object shows only when ExistsBonus is
        // true.
        foreach(TextMesh t in GummyNumberList)
        {
            t.text = GummyId.ToString();
        }
        
        //ボス
        if (StageInfo.GummyType - 2 >= 0) GummyBg.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, StageInfo.GummyType - 2);
        else GummyBg.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE);

        //ボーナス
        UIUtil.SetActive(BonusObj, StageInfo.ExistsBonus);
    }

    /// <summary>
    /// The layout is chosen by ChallengeState. Ally or Enemy shows the battle group with effect,
    /// Interval shows the owner flag plus the interval group, and any other state shows the owner
    /// flag alone. Each branch plays its own Init clip.
    /// </summary>
    private void SetupFlag()
    {
        //処理しない
        if (StageInfo == null) return;

        //戦闘中ならば
        if (StageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Ally
            || StageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Enemy)
        {
            //戦闘時表示
            UIUtil.SetActive(BattleParent, true);
            UIUtil.SetActive(NoBattleParent, false);
            UIUtil.SetActive(IntervalParent, false);
            UIUtil.SetActive(BattleEffect, true);

            //旗色を設定
            ChallengerFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.ChallengeGuildFlagColor);
            // Flag colours are cast to int and used as the custom drawable index. The challenger's
            // colour goes on the offense flag and the owner's colour on the defense flag.
            DefenseFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.OwnGuildFlagColor);

            FlagAnim.Play("GuildWarBattleInit");
        }
        //インターバル中
        else if (StageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Interval)
        {
            //非戦闘中表示+インターバル
            UIUtil.SetActive(BattleParent, false);
            UIUtil.SetActive(NoBattleParent, true);
            UIUtil.SetActive(IntervalParent, true);
            UIUtil.SetActive(BattleEffect, false);
            
            //旗色を設定
            OwnerFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.OwnGuildFlagColor);

            FlagAnim.Play("GuildWarIntervalInit");
        }
        //戦闘中でないかインターバルでないならば
        else
        {
            //非戦闘中に
            UIUtil.SetActive(BattleParent, false);
            UIUtil.SetActive(NoBattleParent, true);
            UIUtil.SetActive(IntervalParent, false);
            UIUtil.SetActive(BattleEffect, false);
            
            //旗色を設定
            OwnerFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.OwnGuildFlagColor);

            FlagAnim.Play("GuildWarInit");
        }
    }


    //砦演出管理

    /// <summary>
    /// 戦闘開始演出 準備が終わってから
    /// </summary>
    public void StartBattle()
    {
        // StartBattle returns early if any part it switches or colours has not been found.
        if (BattleParent == null) return;
        if (IntervalParent == null) return;

        if (ChallengerFlag == null) return;
        if (DefenseFlag == null) return;
        if (FlagAnim == null) return;

        //戦闘時表示
        UIUtil.SetActive(BattleParent, true);
        UIUtil.SetActive(IntervalParent, false);

        //旗色を設定
        ChallengerFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.ChallengeGuildFlagColor);
        DefenseFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.OwnGuildFlagColor);

        // The battle effect appears 0.45 seconds after the "GuildWarStart" clip begins.
        FlagAnim.Play("GuildWarStart");

        //エフェクト表示のタイミングを遅延
        UIUtil.DelayAction(0.45f, () =>
        {
            UIUtil.SetActive(BattleEffect, true);
        });
    }

    /// <summary>
    /// 戦闘終了演出
    /// </summary>
    public void FinishBattle(bool isFocus = false)
    {
        if (NoBattleParent == null) return;
        if (IntervalParent == null) return;
        if (BattleEffect == null) return;
        if (OwnerFlag == null) return;
        if (FlagAnim == null) return;

        //インターバルかどうか
        bool isInterval = (StageInfo.ChallengeState == GuildWarStageInfo.ChallengeStatus.Interval);

        //非戦闘中表示
        UIUtil.SetActive(NoBattleParent, true);
        UIUtil.SetActive(IntervalParent, isInterval);
        
        UIUtil.SetActive(BattleEffect, false);

        //所有ギルドの旗色を設定
        OwnerFlag.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, (int)StageInfo.OwnGuildFlagColor);

        //インターバルなら終了演出ではない
        FlagAnim.Play((isInterval)? "GuildWarIntervalStart" : "GuildWarEnd");
    }

    /// <summary>
    /// インターバル終了演出
    /// </summary>
    public void FinishInterval()
    {
        // Only the interval group and the effect are hidden here. The non-battle group and owner
        // flag are left as they are, and then "GuildWarIntervalEnd" plays.
        if (IntervalParent == null) return;
        if (BattleEffect == null) return;
        if (FlagAnim == null) return;

        //インターバル演出消去
        UIUtil.SetActive(IntervalParent, false);
        UIUtil.SetActive(BattleEffect, false);

        FlagAnim.Play("GuildWarIntervalEnd");
    }
}
