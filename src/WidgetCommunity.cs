/*
 * A list column showing a community banner. On init and on each data update, SetUp reads the
 * CommunityData entry and starts downloading the banner to its FilePath, and SetBanner loads the
 * texture from that path when the download calls back. A tap opens the official community handler
 * for the EXTRA_LOBI type, and the link URL for any other type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class WidgetCommunity : DRVColumn
{
    [SerializeField]
    private UITexture m_Texture;
    private CommunityData m_comData;

    public void OnInfo()
    {
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        this.SetUp();
    }

    protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.OnUpdateData(data, cb);
        this.SetUp();
    }

    private void SetUp()
    {
        // This is a direct cast, so a missing key throws KeyNotFoundException and a wrong type
        // throws InvalidCastException.
        this.m_comData = (CommunityData)this.m_data["CommunityData"];
        Action c = this.SetBanner;
        DownloadManager.Instance.StartDownloadRawImage(this.m_comData.FilePath, this.m_comData.BannerUrl, this.m_comData.FilePath, c);
    }

    private void SetBanner()
    {
        this.m_Texture.mainTexture = AssetManager.LoadTexture(this.m_comData.FilePath, 1, 1, TextureFormat.RGBA4444, false, false);
    }

    public override void OnTap()
    {
        if (this.m_comData.ExtraType == CommunityData.EXTRA_TYPE.EXTRA_LOBI)
        {
            CommunityBridge.OfficialCommunityHandler();
        }
        else
        {
            NpURLController.OpenUrl(this.m_comData.LinkUrl);
        }
    }
}
