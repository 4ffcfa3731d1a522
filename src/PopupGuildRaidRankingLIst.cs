/*
 * Shows the top three guild raid MVPs of one day, from a RaidDailyInfo passed under "DailyInfo"
 * and a title texture under "MvpTitle". Setup fills the day label and the no-challenge label, then
 * fills each of the three slots: icon, name, attack count, score, killer marker and self marker.
 * Each slot helper skips its work when its UI list is too short or the element is null, and shows
 * a blank state when the ranking has no entry for that slot. Tapping an icon opens that user's
 * profile, and a shared flag blocks further taps until the profile closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildRaidRankingLIst : UIWindow
{
    /// <summary>
    /// Only this many slots are filled; ranking entries beyond it are ignored.
    /// </summary>
    private const int MvpCount = 3;

    [SerializeField]
    private UITexture TitleTexture;

    [SerializeField]
    private UILabel DayLabel;

    [SerializeField]
    private UILabel NoChallengeLabel;

    [SerializeField]
    private List<GameObject> MvpIconList;

    [SerializeField]
    private List<UITexture> MvpIconTextureList;

    [SerializeField]
    private List<UISprite> MvpIconBorderList;

    [SerializeField]
    private List<UISprite> MvpIconAwakeList;

    [SerializeField]
    private List<UILabel> MvpNameLabelList;

    [SerializeField]
    private List<UILabel> MvpAttackCountLabelList;

    [SerializeField]
    private List<UILabel> MvpScoreLabelList;

    [SerializeField]
    private List<GameObject> MvpSelfIconList;

    [SerializeField]
    private List<GameObject> MvpKillerIconList;

    private bool IsButtonPressed;

    /// <summary>
    /// These properties re-read the window data on every access. A missing DailyInfo gives a null
    /// RankingList and an empty day text.
    /// </summary>
    private RaidDailyInfo DailyInfo { get { return this.GetData("DailyInfo", (RaidDailyInfo) null); } }
    private List<RankingData> RankingList { get { return DailyInfo != null ? DailyInfo.GuildMvpList : null; } }
    private Texture MvpTitle { get { return this.GetData("MvpTitle", (Texture) null); } }
    private string Day { get { return DailyInfo != null ? string.Format(UIManager.LocalizeKey("GUILD_EVENT_DAILY_FORMAT"), DailyInfo.Day) : string.Empty; } }

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    private void Setup()
    {
        if (TitleTexture != null)
        {
            TitleTexture.mainTexture = MvpTitle;
        }
        UIUtil.SetText(DayLabel, Day);
        // The no-challenge label appears when the list is null or empty.
        UIUtil.SetActive(NoChallengeLabel, RankingList == null || RankingList.Count == 0);
        SetupMvp();
    }

    private void SetupMvp()
    {
        for (int i = 0; i < MvpCount; i++)
        {
            SetupMvpIcon(i);
            SetupMvpName(i);
            SetupMvpAttackCount(i);
            SetupMvpScore(i);
            SetupMvpKillerIcon(i);
            SetupMvpSelfIcon(i);
        }
    }

    private void SetupMvpIcon(int index)
    {
        if (MvpIconList == null)
        {
            return;
        }

        if (MvpIconTextureList.Count <= index)
        {
            return;
        }

        if (MvpIconTextureList[index] == null)
        {
            return;
        }

        if (MvpIconBorderList.Count <= index)
        {
            return;
        }

        if (MvpIconBorderList[index] == null)
        {
            return;
        }

        // A slot is filled only when the ranking has a non-null entry at its index; otherwise its
        // icon object is hidden.
        if (RankingList != null && index < RankingList.Count && RankingList[index] != null)
        {
            RankingData rankingData = RankingList[index];
            UIUtil.SetActive(MvpIconList[index], true);
            monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(rankingData.LeaderMonster.MonsterId);
            MonsterManager.SetMonsterIconTexture(rankingData.LeaderMonster, MvpIconTextureList[index]);
            // The attribute is passed for the border only when the leader monster is awakened,
            // otherwise 0.
            MonsterManager.SetMonsterBorderTexture(rankingData.LeaderMonster.MonsterAwakend == true ? monsterData.Attribute : 0, MvpIconBorderList[index], MvpIconAwakeList[index], rankingData.LeaderMonster.MonsterExUnlock);
        }
        else
        {
            UIUtil.SetActive(MvpIconList[index], false);
        }
    }

    private void SetupMvpName(int index)
    {
        if (MvpNameLabelList.Count <= index)
        {
            return;
        }

        if (MvpNameLabelList[index] == null)
        {
            return;
        }

        if (RankingList != null && index < RankingList.Count && RankingList[index] != null)
        {
            UIUtil.SetText(MvpNameLabelList[index], RankingList[index].nickName);
        }
        else
        {
            // "-" marks a slot with no ranking entry.
            UIUtil.SetText(MvpNameLabelList[index], "-");
        }
    }

    private void SetupMvpAttackCount(int index)
    {
        if (MvpAttackCountLabelList.Count <= index)
        {
            return;
        }

        if (MvpAttackCountLabelList[index] == null)
        {
            return;
        }

        if (RankingList != null && index < RankingList.Count && RankingList[index] != null)
        {
            // The attack count comes from exval, formatted with GUILD_RAID_MVP_ATTACK.
            UIUtil.SetText(MvpAttackCountLabelList[index], string.Format(UIManager.LocalizeKey("GUILD_RAID_MVP_ATTACK"), RankingList[index].exval));
        }
        else
        {
            UIUtil.SetText(MvpAttackCountLabelList[index], "-");
        }
    }

    private void SetupMvpScore(int index)
    {
        if (MvpScoreLabelList.Count <= index)
        {
            return;
        }

        if (MvpScoreLabelList[index] == null)
        {
            return;
        }

        if (RankingList != null && index < RankingList.Count && RankingList[index] != null)
        {
            // The score is formatted with GUILD_RAID_TOP_POINT.
            UIUtil.SetText(MvpScoreLabelList[index], string.Format(UIManager.LocalizeKey("GUILD_RAID_TOP_POINT"), RankingList[index].score));
        }
        else
        {
            UIUtil.SetText(MvpScoreLabelList[index], "-");
        }
    }

    private void SetupMvpSelfIcon(int index)
    {
        if (MvpSelfIconList.Count <= index)
        {
            return;
        }

        if (MvpSelfIconList[index] == null)
        {
            return;
        }

        if (RankingList != null && index < RankingList.Count && RankingList[index] != null)
        {
            // The self marker shows on the entry flagged as the player.
            UIUtil.SetActive(MvpSelfIconList[index], RankingList[index].self);
        }
        else
        {
            UIUtil.SetActive(MvpSelfIconList[index], false);
        }
    }

    private void SetupMvpKillerIcon(int index)
    {
        if (MvpKillerIconList.Count <= index)
        {
            return;
        }

        if (MvpKillerIconList[index] == null)
        {
            return;
        }

        if (RankingList != null && index < RankingList.Count && RankingList[index] != null)
        {
            // The killer marker follows the entry's HasKiller flag.
            UIUtil.SetActive(MvpKillerIconList[index], RankingList[index].HasKiller);
        }
        else
        {
            UIUtil.SetActive(MvpKillerIconList[index], false);
        }
    }

    public void OnTapMvpIcon1()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        // The tap lock is released when the profile closes, or at once if slot 1 has no entry.
        OpenProfile(0, () =>
        {
            IsButtonPressed = false;
        });
    }

    public void OnTapMvpIcon2()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        OpenProfile(1, () =>
        {
            IsButtonPressed = false;
        });
    }

    public void OnTapMvpIcon3()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        OpenProfile(2, () =>
        {
            IsButtonPressed = false;
        });
    }

    private void OpenProfile(int index, System.Action callback)
    {
        // With no entry there is no popup; the callback runs at once. For example, with 2 entries,
        // icon 3 gives index 2, and Count 2 <= 2 takes this path.
        if (RankingList == null || RankingList.Count <= index || RankingList[index] == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            {"userId", RankingList[index].userId}
        };
        // The profile popup is opened with the entry's userId, and the callback runs when it
        // closes.
        UIManager.ShowModal("PopupUserProfile", data, x => {
            if (callback != null)
            {
                callback();
            }
        });
    }
}
