/*
 * Shows a large shop banner row. On every data update it runs the base handler, then loads the
 * banner texture named by BannerFileName and writes the localized close time. Each step returns
 * quietly when its widget or texture is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class ListPartShopBannerLarge : ListPartShopCommon
{
    [SerializeField]
    private UITexture Banner;
    [SerializeField]
    private UILabel CloseTimeLabel;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }

    #region Data Contorller

    protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.OnUpdateData(data, cb);
				Setup();
    }

    #endregion

#region Private Method

    private void Setup()
    {
        SetupBanner();
        SetupCloseTime();
    }

    private void SetupBanner()
    {
        if (Banner == null) return;
				Texture tex = AssetManager.GetShopBannerTexture(BannerFileName);
        if (tex == null) return;
        Banner.mainTexture = tex;
        Debug.Log("Textureセット完了");
    }

    private void SetupCloseTime()
    {
        if (CloseTimeLabel == null) return;
        // TicketCloseTime fills the first placeholder of the localized "TICKET_CLOSE_TIME" format.
        CloseTimeLabel.text = string.Format(UIManager.LocalizeKey("TICKET_CLOSE_TIME"), TicketCloseTime);

    }

#endregion
}
