/*
 * Mission list row driven by the "MissionData" entry of its data dictionary. Every Initialize or
 * OnUpdateData reruns Setup, which redraws the background, time limit, status icons, reward icon,
 * progress, buttons and badge from that mission. A tap routes to the detail flow or the receive
 * flow, depending on whether the mission is cleared. The tap lock is held by the owner through the
 * "IsButtonPressed" and "SetButtonPressed" delegates, so an open popup blocks further taps until
 * its close callback releases the lock. The "Reload" and "UpdateMissionButton" delegates let the
 * owner refresh its own view after a popup.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ListPartMission : UICommonWidget
{

    [SerializeField] GameObject NormalBg;
    [SerializeField] GameObject NormalReceiveBg;
    [SerializeField] GameObject SpecialBg;
    [SerializeField] GameObject SpecialReceiveBg;

    [SerializeField] GameObject LimitParent;
    [SerializeField] UILabel LimitLabel;

    [SerializeField] GameObject NewIcon;
    [SerializeField] GameObject ClearIcon;

    /// <summary>
    /// Created on the first reward setup and reused after that, so later updates refresh the same
    /// child widget instead of loading another one.
    /// </summary>
    private WidgetMissionRewardObject RewardIcon;  //サブパーツ
    [SerializeField] GameObject RewardIconParent;

    [SerializeField] List<UILabel> DescriptionLabel;


    [SerializeField] UIProgressBar ProgressBar;
    [SerializeField] List<UILabel> ProgressLabel;

    [SerializeField] GameObject DetailButton;
    [SerializeField] GameObject ReceiveButton;

    [SerializeField] GameObject CompParentBadge;
    [SerializeField] GameObject CompChildBadge;
    [SerializeField] GameObject GuildBadge;
    [SerializeField] GameObject GuildEntryBadge;
    [SerializeField] GameObject GuildNoEntryBadge;
    [SerializeField] GameObject BeginnerMissionBadge;
    [SerializeField] GameObject ComebackMissionBadge;

    /// <summary>
    /// Read from the data dictionary on every access, so it always reflects the latest data given
    /// to the row.
    /// </summary>
    private Mission MissionData
    {
        get { return this.GetData<Mission>("MissionData"); }
    }

    /// <summary>
    /// Only the first entry of PrizeList is shown by the reward icon.
    /// </summary>
    private MissionPrize PrizeData
    {
        get { return MissionData.PrizeList[0]; }
    }

    /// <summary>
    /// Defaults to false when the key is absent. When true, the row opens the challenge popup in
    /// notification mode and hides the New icon.
    /// </summary>
    private bool IsNewNotification
    {
        get { return this.GetData<bool>("NewNotification", false); }
    }

    /// <summary>
    /// The lock state lives with whoever supplied the delegates, not in this row, so rows given the
    /// same delegates block each other. Without the delegates, the getter reports false and the
    /// setter does nothing, so taps are never blocked.
    /// </summary>
    private bool IsButtonPressed
    {
        get
        {
            var func = UIUtil.GetData<Func<bool>>(m_data, "IsButtonPressed", null);
            if (func == null)
            {
                return false;
            }
            return func();
        }

        set
        {
            var action = UIUtil.GetData<Action<bool>>(m_data, "SetButtonPressed", null);
            if (action == null)
            {
                return;
            }
            action(value);
        }
    }

    private Action ReloadPopup
    {
        get { return this.GetData<Action>("Reload"); }
    }

    private Action UpdateMissionButton
    {
        get { return this.GetData<Action>("UpdateMissionButton"); }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
    {
        base.OnUpdateData(data, cb);
        Setup();
    }

    private void Setup()
    {
        // Returning early when no mission is present leaves every child object in its previous
        // state.
        if (MissionData == null)
        {
            return;
        }

        SetupBg();
        SetupLimit();
        SetupStatusIcon();
        SetupRewardIcon();
        SetupDetail();
        SetupButton();
        SetupBadge();
    }

    /// <summary>
    /// Exactly one of the four backgrounds ends up active. MyMonster and Special use the special
    /// pair, every other header type uses the normal pair, and IsClear picks the receive variant
    /// within the pair.
    /// </summary>
    private void SetupBg()
    {
        switch (MissionData.HeaderType)
        {
            case MissionHeaderType.MyMonster:
            case MissionHeaderType.Special:
                if(MissionData.IsClear)
                {
                    UIUtil.SetActive(this.NormalBg, false);
                    UIUtil.SetActive(this.NormalReceiveBg, false);
                    UIUtil.SetActive(this.SpecialBg, false);
                    UIUtil.SetActive(this.SpecialReceiveBg, true);
                }
                else
                {
                    UIUtil.SetActive(this.NormalBg, false);
                    UIUtil.SetActive(this.NormalReceiveBg, false);
                    UIUtil.SetActive(this.SpecialBg, true);
                    UIUtil.SetActive(this.SpecialReceiveBg, false);
                }
                break;
            case MissionHeaderType.Normal:
            case MissionHeaderType.Guild:
            default:
                if (MissionData.IsClear)
                {
                    UIUtil.SetActive(this.NormalBg, false);
                    UIUtil.SetActive(this.NormalReceiveBg, true);
                    UIUtil.SetActive(this.SpecialBg, false);
                    UIUtil.SetActive(this.SpecialReceiveBg, false);
                }
                else
                {
                    UIUtil.SetActive(this.NormalBg, true);
                    UIUtil.SetActive(this.NormalReceiveBg, false);
                    UIUtil.SetActive(this.SpecialBg, false);
                    UIUtil.SetActive(this.SpecialReceiveBg, false);
                }
                break;
        }
    }

    private void SetupLimit()
    {
        // A LimitTime of zero or less hides the whole limit group. A positive value is formatted
        // by CalcRemainingSecString.
        if (MissionData.LimitTime > 0)
        {
            UIUtil.SetActive(this.LimitParent, true);
            UIUtil.SetText(this.LimitLabel, UIUtil.CalcRemainingSecString(MissionData.LimitTime));
        }
        else
        {
            UIUtil.SetActive(this.LimitParent, false);
        }
    }

    private void SetupStatusIcon()
    {
        // The New icon is suppressed on notification rows, even when the mission itself is new.
        UIUtil.SetActive(this.NewIcon, MissionData.IsNewMission && !IsNewNotification);
        UIUtil.SetActive(this.ClearIcon, MissionData.IsClear);
    }

    private void SetupRewardIcon()
    {
        // Rows whose prefab has no reward anchor skip the reward icon entirely.
        if (RewardIconParent == null)
        {
            return;
        }

        var cd = new Dictionary<string, object>
        {
            {"PrizeData", PrizeData},
            {"IconBg", WidgetMissionRewardObject.MissionPrizeIconBg.Normal}
        };

        if (RewardIcon == null)
        {
            RewardIcon = UIManager.LoadCommonWidget("UIWidgets/WidgetMissionRewardObject", cd, RewardIconParent.transform, true) as WidgetMissionRewardObject;
        }
        else
        {
            RewardIcon.UpdateData(cd);
        }
    }

    private void SetupDetail()
    {
        if (this.ProgressBar != null)
        {
            // Progress is clamped to 0–1, so 1.3 becomes 1 and -0.2 becomes 0. The second Clamp01
            // leaves the value unchanged.
            var progress = Mathf.Clamp01(MissionData.Progress);
            this.ProgressBar.value = Mathf.Clamp01(progress);

            // At zero progress the bar's foreground widget is made fully transparent; any positive
            // progress makes it fully opaque.
            if (progress <= 0)
            {
                this.ProgressBar.foregroundWidget.alpha = 0.0f;
            }
            else
            {
                this.ProgressBar.foregroundWidget.alpha = 1.0f;
            }
        }

        // The same text goes to every label in the list. For example, ClearCount 3 and Border 10
        // give "3/10".
        UIUtil.SetText(this.ProgressLabel, string.Format("{0}/{1}", MissionData.ClearCount, MissionData.Border));
        UIUtil.SetText(this.DescriptionLabel, MissionData.Description);
    }

    private void SetupButton()
    {
        // Exactly one of the two buttons is shown: Detail while the mission is uncleared, Receive
        // once it is cleared.
        UIUtil.SetActive(this.DetailButton, !MissionData.IsClear);
        UIUtil.SetActive(this.ReceiveButton, MissionData.IsClear);
    }

    private void SetupBadge()
    {
        // The flags are checked in priority order and the first match wins. A composite parent
        // that is also a guild mission therefore shows only the composite-parent badge. The guild
        // entry and no-entry cases also turn on the general guild badge.
        if(MissionData.IsCompParent)
        {
            UIUtil.SetActive(this.CompParentBadge, true);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, false);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
        else if (MissionData.IsCompChild)
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, true);
            UIUtil.SetActive(this.GuildBadge, false);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
        else if (MissionData.IsGuildMission)
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, true);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
        else if (MissionData.IsGuildMissionEntry)
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, true);
            UIUtil.SetActive(this.GuildEntryBadge, true);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
        else if (MissionData.IsGuildMissionNoEntry)
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, true);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, true);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
        else if (MissionData.IsBeginnerMission)
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, false);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, true);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
        else if (MissionData.IsComebackMission)
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, false);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, true);
        }
        else
        {
            UIUtil.SetActive(this.CompParentBadge, false);
            UIUtil.SetActive(this.CompChildBadge, false);
            UIUtil.SetActive(this.GuildBadge, false);
            UIUtil.SetActive(this.GuildEntryBadge, false);
            UIUtil.SetActive(this.GuildNoEntryBadge, false);
            UIUtil.SetActive(this.BeginnerMissionBadge, false);
            UIUtil.SetActive(this.ComebackMissionBadge, false);
        }
    }

    public void OnTap()
    {
        // A cleared mission goes to the reward receive flow; any other mission goes to the detail
        // popup.
        if (MissionData.IsClear)
        {
            this.OnTapReceive();
        }
        else
        {
            this.OnTapDetail();
        }
    }

    public void OnTapDetail()
    {
        // A second tap while a popup from any row sharing the lock is open is ignored.
        if (IsButtonPressed)
        {
            return;
        }
        // The lock is set before the popup opens and is cleared only by the callback, which runs
        // when the popup closes.
        IsButtonPressed = true;
        this.OpenDetail(() => { IsButtonPressed = false; });
    }

    public void OnTapReceive()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        OpenReceive(() => { IsButtonPressed = false; });
    }

    public void OpenDetail(Action callback)
    {

        // Both delegates are forwarded as they are, so the popup can refresh the mission button or
        // hide the mission popup directly.
        var cd = new Dictionary<string, object>
        {
            {"MissionId", MissionData.MissionId},
            {"EventType",  MissionData.EventType},
            {"DefaultTab",  MissionData.TabType},
            {"UpdateMissionButton", UpdateMissionButton},
            {"HidePopupMission",  this.GetData<Action>("HidePopupMission")}
        };


        //アップデートからの未表示応援ミッション
        if (IsNewNotification)
        {
            // Notification rows also pass the notification list and notice object, and ask for
            // DefaultSounds to be off.
            cd.Add("NewNotification", true);
            cd.Add("DefaultSounds", false);
            cd.Add("MissionNotificationList", this.GetData<List<Mission>>("MissionNotificationList"));
            cd.Add("PopupNewMissionNotice", this.GetData<PopupNewMissionNotice>("PopupNewMissionNotice"));

            UIManager.ShowModal("PopupMissionChallenge", cd, (dice) =>
            {
                // If the popup reports "detailChanged", the row redraws from its current data
                // before the lock is released.
                if (UIUtil.GetData<bool>(dice, "detailChanged"))
                {
                    UpdateData(m_data);
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else if(MissionData.DecentList.Count > 0 
            && this.GetData<bool>("ListView" , false) )
        {
            // The ordeal popup opens only when the mission has a non-empty DecentList and the
            // owner set "ListView" to true; otherwise the challenge popup below is used.
            UIManager.ShowModal("PopupMissionOrdeal", cd, (dice) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            UIManager.ShowModal("PopupMissionChallenge", cd, (dice) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    public void OpenReceive(Action callback)
    {
        // The single mission is wrapped in a one-element list for the result modal.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "MissionList", new List<Mission> { MissionData } }
        };
        UIManager.ShowModal("ModalMissionResultAll", data, (dic) =>
        {
            if (callback != null)
            {
                callback();
            }
            // On close, the lock is released first and then the owner's Reload, if one was
            // supplied, is invoked.
            if (this.ReloadPopup != null)
            {
                this.ReloadPopup();
            }
        });
    }

}
