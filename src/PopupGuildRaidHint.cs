/*
 * Shows a guild raid notice image with two buttons. One opens the current guild top screen and
 * closes this popup; the other only closes it. IsButtonPressed lets only the first tap act and is
 * never cleared, since either tap hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildRaidHint : UIWindow
{
    [SerializeField]
    private UITexture MainTexture;

    private bool IsButtonPressed;

    /// <summary>
    /// Read from the window data under "refresh" on every access; null when absent.
    /// </summary>
    private System.Action Refresh { get { return this.GetData("refresh", (System.Action) null); } }

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    public void Setup()
    {
        SetupTexture();
    }

    public void SetupTexture()
    {
        AssetManager.Tutorial.SetTexture(MainTexture, "Tutorial_GuildRaid_attention");
    }

    public void OnTapTeam()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        OpenGuildSelect();
        Hide();
    }

    public void OnTapClose()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;
        Hide();
    }

    private void OpenGuildSelect(System.Action callback = null)
    {
        Singleton<GuildManager>.Instance.ShowCurrentGuildTop(
            x => {
                if (callback != null) { callback(); }
                // Once the guild top reports back, the optional callback runs first. Refresh runs
                // only when the player is in a guild and is not its leader.
                if (Singleton<GuildManager>.Instance.IsInGuild() == true
                    && Singleton<GuildManager>.Instance.GetSelfRole() != GuildMemberData.ROLE.LEADER
                    && Refresh != null)
                {
                    Refresh();
                }
            });
    }
}
