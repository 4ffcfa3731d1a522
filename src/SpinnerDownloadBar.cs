/*
 * Shows download progress in an overlay. Each frame it reads the count and maximum from
 * DownloadManager, fills the bar and a localized status label, and closes its own overlay once the
 * count reaches the maximum. Update uses the format string loaded in Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpinnerDownloadBar : UIWindow
{
    [SerializeField] UIProgressBar m_guage;
    [SerializeField] UILabel m_downloadStatus;
    string m_statusFormat;

    public override void Initialize(Dictionary<string, object> data, Action <Dictionary <string, object>> cb)
    {
        base.Initialize(data, cb);
        m_statusFormat = UIManager.LocalizeKey("TITLE_DOWNLOADING", null);
    }

    //==========特殊処理
    void Update()
    {
        //ダウンロード処理
        UpdateBar(DownloadManager.Instance.downloadCount, DownloadManager.Instance.downloadMax);
    }

    void UpdateBar(int count, int max)
    {
        // A max of 0 shows a full bar instead of dividing by zero.
        if (max == 0) m_guage.value = 1.0f;
        else m_guage.value = (float)count / (float)max;

        // Shows count + 1 as the item in progress, so count 2 of 5 reads as 3 and 5.
        m_downloadStatus.text = string.Format(m_statusFormat, count + 1, max);

        if (count >= max)
        {
            UIManager.CloseOverlay("SpinnerDownloadBar");
        }
    }
}
