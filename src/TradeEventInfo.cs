/*
 * Holds a trade event's type and information id, plus optional banner image data, all parsed from
 * JSON.
 */
using UnityEngine;

public class TradeEventInfo
{
    public DownloadImageData eventlistImageData;    //toppageにあるバナー画像

    public TradeEventInfo()
    {
        eventType = 0;
        InformationId = 0;
    }

    public TradeEventInfo(JSONObject json)
    {
        eventType = 0;
        InformationId = 0;
        // With null JSON both ids stay 0, an error is logged, and eventlistImageData remains null.
        if (json != null)
        {
            eventType = json.GetInt("eventType", 0);
            InformationId = json.GetInt("informationId", 0);

            JSONObject assetbundleJson = json.GetJSONObject("assetbundle");
            // Without an assetbundle object only a warning is logged and eventlistImageData stays
            // null.
            if (assetbundleJson != null)
            {
                eventlistImageData = new DownloadImageData(assetbundleJson);
            }
            else
            {
                Debug.LogWarning("eventlistImageData is NULL");
            }

        }
        else
        {
            Debug.LogError("invalid error");
        }
    }

    public int eventType { get; private set; }
    public int InformationId { get; private set; }

    void DownLoadBannerImage(string imagePath, string accessURL, int slotIndex)
    {
        // The local file name is the image name without its extension followed by the slot, so
        // "banner.png" in slot 2 becomes "banner2".
        string fileName = System.IO.Path.GetFileNameWithoutExtension(imagePath) + slotIndex;
        DownloadManager.Instance.StartDownloadRawImage(imagePath, accessURL, fileName, null);
    }
}
