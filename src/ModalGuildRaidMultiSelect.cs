/*
 * Lets the player pick a guild raid mode (free or time attack) or open a seasonal list from the
 * banner. The properties read the caller's data on every access. The caller's OpenConfirm callback
 * receives the chosen difficulty, and CurrentMode decides which buttons are disabled and which
 * balloons show. IsButtonPressed guards against repeated taps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalGuildRaidMultiSelect : UIWindow
{
    [SerializeField]
    private UITexture BannerTexture;

    [SerializeField]
    private GameObject FreeModeButton;
    [SerializeField]
    private GameObject FreeModeBalloon;
    [SerializeField]
    private GameObject TimeAttackModeButton;
    [SerializeField]
    private GameObject TimeAttackModeBalloon;

    /// <summary>
    /// ボタン押下状態フラグ
    /// true  : 押下中
    /// false : 押下可能
    /// </summary>
    private bool IsButtonPressed;

    /// <summary>
    /// Invoked with a null action and the chosen difficulty. If it is absent, the mode buttons do
    /// nothing.
    /// </summary>
    private Action<Action, RaidDailyInfo.Difficulty> OpenConfirm
    {
        get
        {
            return GetData<Action<Action, RaidDailyInfo.Difficulty>>("OpenConfirm", null);
        }
    }

    /// <summary>
    /// Null means no mode is set yet, which enables both buttons and hides both balloons.
    /// </summary>
    private RaidDailyInfo.Difficulty? CurrentMode
    {
        get
        {
            return GetData<RaidDailyInfo.Difficulty?>("CurrentMode", null);
        }
    }

    private string ImageSuffix
    {
        get
        {
            return GetData<string>("ImageSuffix", null);
        }
    }

    private string BannerName
    {
        get
        {
            // A null suffix leaves just the prefix, since string concatenation treats null as
            // empty.
            return "gEvent_killerbanner_" + ImageSuffix;
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    private void Setup()
    {
        AssetManager.GuildEvents.SetTexture(BannerTexture, BannerName);
        SetupButton();
    }

    private void SetupButton()
    {
        if (CurrentMode == null)
        {
            UIUtil.SetDisableButtonWithLabel(FreeModeButton, false);
            UIUtil.SetDisableButtonWithLabel(TimeAttackModeButton, false);

            UIUtil.SetActive(FreeModeBalloon, false);
            UIUtil.SetActive(TimeAttackModeBalloon, false);
            return;
        }

        // The NORMAL fallback cannot apply because null returned above. EASY keeps free mode
        // enabled with its balloon and disables time attack, and NORMAL does the reverse.
        switch (CurrentMode ?? RaidDailyInfo.Difficulty.NORMAL)
        {
            case RaidDailyInfo.Difficulty.EASY:
                UIUtil.SetDisableButtonWithLabel(FreeModeButton, false);
                UIUtil.SetDisableButtonWithLabel(TimeAttackModeButton, true);

                UIUtil.SetActive(FreeModeBalloon, true);
                UIUtil.SetActive(TimeAttackModeBalloon, false);

                break;
            case RaidDailyInfo.Difficulty.NORMAL:
                UIUtil.SetDisableButtonWithLabel(FreeModeButton, true);
                UIUtil.SetDisableButtonWithLabel(TimeAttackModeButton, false);

                UIUtil.SetActive(FreeModeBalloon, false);
                UIUtil.SetActive(TimeAttackModeBalloon, true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// フリーモードボタン押下
    /// </summary>
    public void OnTapTraining()
    {
        if (OpenConfirm == null)
        {
            return;
        }

        if (IsButtonPressed)
        {
            return;
        }

        // The flag is not reset because the window hides right after, so a second tap before it
        // closes is ignored.
        IsButtonPressed = true;

        OpenConfirm.Invoke(null, RaidDailyInfo.Difficulty.EASY);
        Hide();
    }

    /// <summary>
    /// タイムアタックモードボタン押下
    /// </summary>
    public void OnTapTimeAttack()
    {
        if (OpenConfirm == null)
        {
            return;
        }

        if (IsButtonPressed)
        {
            return;
        }

        IsButtonPressed = true;

        // Time attack maps to NORMAL difficulty, as free mode maps to EASY.
        OpenConfirm.Invoke(null, RaidDailyInfo.Difficulty.NORMAL);
        Hide();
    }

    /// <summary>
    /// バナーボタン押下
    /// </summary>
    public void OnTapBanner()
    {
        // The banner only checks the flag. The popup's close callback clears it, which also
        // re-enables the mode buttons if the flag was set.
        if (IsButtonPressed)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Banner", AssetManager.GetEventBannerTexture("bnr_seasonal_list_event_003"));
        param.Add("IsDisplayHelpButton", false);
        param.Add("IsNotArenaBonusMonster", true);
        param.Add("IsSlayerMonster", true);

        UIManager.ShowModal("PopupSeasonalList", param,
            (_) =>
            {
                IsButtonPressed = false;
            });
    }
}
