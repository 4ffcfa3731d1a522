/*
 * One row of a reward list that serves several reward kinds, chosen by the RewardType entry in the
 * data. Every data property reads m_data afresh, so after OnUpdateData they reflect the new
 * dictionary. SetupUI decides the clear and get stamps, picks the count layout for the kind, fills
 * the drop item widget and finally calls SetMarkerIcon. The marker methods only edit flags in
 * m_data: SetNextMarker redraws at once, while SetUseCurrent and RemoveMarker take effect on the
 * next SetMarkerIcon call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 報酬リストの1行
/// </summary>
public class ListPartDivinePalaceReward : UICommonWidget
{
    [SerializeField] private GameObject m_FrameParent;
    [SerializeField] private UILabel m_trophyCount;
    [SerializeField] private UILabel m_trophyCountUnit;
    [SerializeField] private GameObject m_MultiLineFrameParent;
    [SerializeField] private UILabel m_rankCountUnit;
	[SerializeField] private UILabel m_rewardTitle;
	[SerializeField] private UILabel m_rewardMessage;
	[SerializeField] private UITexture m_trophyTexture;
    [SerializeField] private Transform m_itemLocator;
    [SerializeField] private GameObject m_clearWrap;
    [SerializeField] private GameObject m_clearStamp;
    [SerializeField] private GameObject m_getStamp;
    [SerializeField] private GameObject m_nextRewardBanner;
    [SerializeField] private UITexture m_nextRewardIcon;
    [SerializeField] private GameObject m_currentRewardMarker;
    [SerializeField] private UITexture m_currentRewardIcon;

    private DropItemObject m_dropItem;
    private Dictionary<string,object> m_itemArgs;

    /// <summary>
    /// 報酬データ
    /// </summary>
    private IRewardItem m_rewardItem
    {
        // SetupUI returns immediately when this is null, so a row without a RewardItem keeps its
        // previous contents and markers.
        get { return GetData<IRewardItem>(m_data, "RewardItem", null); }
    }

    /// <summary>
    /// 必要トロフィー数
    /// </summary>
    private string RequiredTrophies
    {
        get { return GetData<string>(m_data, "RequiredTrophies", null); }
    }

    /// <summary>
    /// 報酬アイテム
    /// </summary>
    private DropItem Item
    {
        get { return GetData<DropItem>(m_data, "DropItem", null); }
    }

    /// <summary>
    /// トロフィーのテクスチャ
    /// </summary>
    private Texture TrophyTexture
    {
        get { return GetData<Texture>(m_data, "TrophyTexture", null); }
    }

    /// <summary>
    /// 報酬の種類タイプ
    /// </summary>
    private PopupDivinePalaceReward.RewardType m_RewardType
    {
        // A missing RewardType makes the row behave as a DivinePalace reward in both its layout
        // and its marker handling.
        get { return GetData<PopupDivinePalaceReward.RewardType>(m_data, "RewardType", PopupDivinePalaceReward.RewardType.DivinePalace); }
    }

    /// <summary>
    /// 現在のトロフィー数（今のスコア）
    /// </summary>
    private int CurrentNum
    {
        get { return GetData<int>(m_data, "CurrentNum", 0); }
    }

    /// <summary>
    /// 前回のトロフィー数（今回の挑戦前）
    /// </summary>
    private int BeforeNum
    {
        // Defaults to -1, which SetupUI treats as having no earlier score, so it shows the clear
        // stamp rather than the get stamp.
        get { return GetData<int>(m_data, "BeforeNum", -1); }
    }

    //=========================================================================
    /// <summary>
    /// 初期化
    /// </summary>
    //=========================================================================
    public override void Initialize(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
    {
        base.Initialize(data,cb);

        //トロフィー画像をセット
        SetupTrophyTexture();
    }

    /// <summary>
    /// トロフィー画像をセットする
    /// </summary>
    private void SetupTrophyTexture()
    {
        // This runs only from Initialize, so a TrophyTexture supplied through later updates is not
        // applied.
        if (m_trophyTexture == null) return;
        if (TrophyTexture==null)
        {
            UserItemData.SetItemTexture(16,m_trophyTexture);
        }else
        {
            m_trophyTexture.mainTexture = TrophyTexture;
        }
    }

    //=========================================================================
    /// <summary>
    /// データ更新
    /// </summary>
    //=========================================================================
    protected override void OnUpdateData(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb
    )
    {
        base.OnUpdateData(data,cb);
        SetupUI();
    }

    /// <summary>
    /// 次の報酬マーカーを取得
    /// </summary>
    public GameObject GetNextMarker()
    {
        // 指定がない場合はnullを戻す
        // リーダーモンスターがない場合も戻さない
        if (m_data != null && m_data.ContainsKey("IsMarker") && (bool) m_data["IsMarker"] 
            && masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId > 0)
        {
            // The banner is returned only when IsMarker is true and the user's leader monster id
            // is positive; its visibility is not checked.
            return m_nextRewardBanner;
        }

        return null;
    }

    public GameObject GetCurrentMarker()
    {

        // Unlike GetNextMarker, this does not require a leader monster.
        if (m_data != null && m_data.ContainsKey("IsCurrent") && (bool)m_data["IsCurrent"])
        {
            return m_currentRewardMarker;
        }



        return null;
    }

    public void SetNextMarker()
    {
        if (m_data != null && m_data.ContainsKey("IsNextMarker") && (bool) m_data["IsNextMarker"]
            && masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId > 0)
        {
            // Removing IsNextMarker makes the promotion happen once; later calls find no key and
            // do nothing.
            m_data.Remove("IsNextMarker");
            m_data["IsMarker"] = true;
            SetMarkerIcon();
        }
    }

    public void SetUseCurrent()
    {
        if (m_data != null)
        {
            // Only the presence of this key is tested later, and only by the default branch of
            // SetMarkerIcon; nothing is redrawn here.
            m_data["useCurrent"] = true;
        }
    }

    /// <summary>
    /// マーカーを消す
    /// </summary>
    public void RemoveMarker()
    {
        if (m_data != null && m_data.ContainsKey("IsMarker"))
        {
            // The banner stays visible until SetMarkerIcon runs again and finds no IsMarker.
            m_data.Remove("IsMarker");
        }
    }

    //リストの設定
    private void SetupUI()
    {
        // リワードデータがない場合は何もしない
        if (m_rewardItem == null) return;

        switch (m_RewardType)
        {
            // ギルドレイド：個人ランキング
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
            // ギルドレイド：ギルドランキング
            case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
                // Ranking kinds compare against the upper rank bound. With RankingUpper 10, a
                // CurrentNum of 3 shows the wrap, while 12 or 0 hides it. Both stamps are hidden,
                // so only the wrap shows.
                if (m_rewardItem.RankingUpper > CurrentNum && CurrentNum > 0)
                {
                    SetActive(m_clearWrap, true);
                    SetActive(m_clearStamp, false);
                    SetActive(m_getStamp, false);
                }
                else
                {
                    SetActive(m_clearWrap, false);
                }

                break;

            //　アンダーグラウンド
            case PopupDivinePalaceReward.RewardType.UndergroundCollabo:
                // Only a RECEIVED status shows the wrap and clear stamp; any other status hides
                // the wrap.
                if (m_rewardItem.Status == EventCompletionRewardData.RewardStatus.RECEIVED)
                {
                    SetActive(m_clearWrap, true);
                    SetActive(m_clearStamp, true);
                    SetActive(m_getStamp, false);
                }
                else
                {
                    SetActive(m_clearWrap, false);
                }
                break;
            default:
                // For threshold kinds, the wrap shows once CurrentNum reaches RequiredAssetNum.
                if (CurrentNum >= m_rewardItem.RequiredAssetNum)
                {
                    SetActive(m_clearWrap, true);

                    if (BeforeNum < 0)
                    {
                        SetActive(m_clearStamp, true);
                        SetActive(m_getStamp, false);
                    }
                    else if (BeforeNum < m_rewardItem.RequiredAssetNum && m_rewardItem.RequiredAssetNum <= CurrentNum)
                    {
                        // Reached during this attempt: with RequiredAssetNum 50, BeforeNum 40 and
                        // CurrentNum 55 the get stamp shows, while BeforeNum 60 falls through to
                        // the clear stamp below. The second comparison always holds here because
                        // the outer if already checked it.
                        SetActive(m_clearStamp, false);
                        SetActive(m_getStamp, true);
                    }
                    else
                    {
                        SetActive(m_clearStamp, true);
                        SetActive(m_getStamp, false);
                    }
                }
                else
                {
                    SetActive(m_clearWrap, false);
                }
                break;
        }

        SetText(m_rewardTitle, m_rewardItem.Title);
        SetText(m_rewardMessage, m_rewardItem.Message);

        switch (m_RewardType)
        {
            // アリーナミッション
            case PopupDivinePalaceReward.RewardType.ArenaMission:
                // Arena missions show RequiredTrophies in the unit label and hide the plain count.
                SetActive(m_FrameParent, true);
                SetActive(m_MultiLineFrameParent, false);
                SetActive(m_trophyCount, false);
                SetActive(m_trophyCountUnit, true);
                SetText(m_trophyCountUnit, RequiredTrophies);
                break;

            // ギルドレイド：個人ランキング
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
            // ギルドレイド：ギルドランキング
            case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
                // Ranking kinds switch to the multi-line frame; m_trophyCount and
                // m_trophyCountUnit keep whatever state they had.
                SetActive(m_FrameParent, false);
                SetActive(m_MultiLineFrameParent, true);
                SetActive(m_rankCountUnit, true);
                SetText(m_rankCountUnit, RequiredTrophies);
                break;

            // 神殿の報酬
            case PopupDivinePalaceReward.RewardType.DivinePalace:
            // Any kind not listed falls through to here and uses the single trophy count layout.
            default:
                SetActive(m_FrameParent, true);
                SetActive(m_MultiLineFrameParent, false);
                SetActive(m_trophyCount, true);
                SetActive(m_trophyCountUnit, false);                
                SetText(m_trophyCount, RequiredTrophies);
                break;
        }        
        
		
		// The argument dictionary is built once per row and reused. DropItem is overwritten on
		// each update, with null when the key is missing.
		if(m_itemArgs == null)
		{
			m_itemArgs = new Dictionary<string,object>();
			m_itemArgs.Add("IsUseText",true);
			m_itemArgs.Add("IsMonsterInfoRebirthTab",true);
		}
		m_itemArgs["DropItem"] = Item;
		
		// The icon widget is created on the first update and refreshed afterwards, so a reused row
		// keeps a single instance under m_itemLocator.
		if(m_dropItem == null)
		{
			UIBase dropIcon = UIManager.LoadCommonWidget("DropItemObject",m_itemArgs,m_itemLocator);
			m_dropItem = dropIcon.transform.GetComponent<DropItemObject>();
			m_dropItem.setTouchenabled(true);
		}else
		{
			m_dropItem.UpdateData(m_itemArgs);
		}

        // 次の報酬マーカー
        SetMarkerIcon();
	}

    /// <summary>
    /// 次の報酬マーカーにアイコンを設定
    /// </summary>
    private void SetMarkerIcon()
    {
        // Without a banner nothing is touched, including the current marker.
        if (m_nextRewardBanner == null) return;

        // Both markers are hidden first so that a reused row drops the flags from its previous
        // data; each branch then turns on what applies.
        m_nextRewardBanner.SetActive(false);

        if (m_currentRewardMarker != null)
        {
            m_currentRewardMarker.SetActive(false);
        }

        switch (m_RewardType)
        {

            // 神殿の報酬
            case PopupDivinePalaceReward.RewardType.DivinePalace:
                if (m_data != null && m_data.ContainsKey("IsMarker") && (bool) m_data["IsMarker"])
                {
                    m_nextRewardBanner.SetActive(true);
                    // The icon loads only while the texture is empty, so it stays the first event
                    // profile monster for the life of the row.
                    if (m_nextRewardIcon.mainTexture == null)
                    {
                        MonsterManager.SetMonsterIconTexture(
                            masterDataManager.Instance.userCompletionData.GetEventProfile().MainMonsterId, m_nextRewardIcon
                        );
                    }
                }
                break;

            // ギルドレイド：個人ランキング
            case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
                // Personal ranking shows only the current marker, using the user's leader monster
                // as its icon.
                if (m_currentRewardMarker != null && m_data != null && m_data.ContainsKey("IsCurrent") && (bool) m_data["IsCurrent"] && masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId > 0)
                {
                    MonsterManager.SetMonsterIconTexture(
                        masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, m_currentRewardIcon
                    );
                    m_currentRewardMarker.SetActive(true);
                }
                break;

            // ギルドレイド：ギルドランキング
            case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
                // Uses the leader monster of the user's guild, passed straight to
                // SetMonsterIconTexture, instead of the user's own leader.
                if (m_currentRewardMarker != null && m_data != null && m_data.ContainsKey("IsCurrent") && (bool)m_data["IsCurrent"] &&
                    Singleton<GuildManager>.Instance.GetMyGuild().LeaderMonster != null)
                {
                    MonsterManager.SetMonsterIconTexture(
                        Singleton<GuildManager>.Instance.GetMyGuild().LeaderMonster, m_currentRewardIcon
                    );
                    m_currentRewardMarker.SetActive(true);
                }
                break;

            default:
                // In the default branch the next banner and the current marker can both show at
                // once.
                if (m_data != null && m_data.ContainsKey("IsMarker") && (bool)m_data["IsMarker"] && masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId > 0)
                {
                    MonsterManager.SetMonsterIconTexture(
                        masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, m_nextRewardIcon
                    );
                    m_nextRewardBanner.SetActive(true);
                }

                if (m_data != null && m_data.ContainsKey("IsCurrent") && (bool)m_data["IsCurrent"] && masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId > 0)
                {
                    // The icon is loaded whenever IsCurrent holds, but the marker shows only if
                    // SetUseCurrent added useCurrent; the value of that key is never read.
                    MonsterManager.SetMonsterIconTexture(
                        masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, m_currentRewardIcon
                    );

                    if (m_currentRewardMarker != null && m_data.ContainsKey("useCurrent"))
                    {
                        m_currentRewardMarker.SetActive(true);
                    }
                    else if (m_currentRewardMarker != null)
                    {
                        m_currentRewardMarker.SetActive(false);
                    }
                }
                break;
        }

    }
}
