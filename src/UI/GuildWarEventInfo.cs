/*
 * Holds guild war event settings parsed from one JSON object, plus term times filled in later from
 * another, and derives the close, in-game and announce states by comparing them with
 * UIUtil.UtcNowTime. The constructor also starts raw image downloads for the outer and the inner
 * banner of each asset bundle entry. Each DownloadImageData's DownloadFinished flag turns true in
 * its download callback.
 */
using UnityEngine;

namespace UI
{
    public class GuildWarEventInfo
    {
        public GuildWarEventInfo(JSONObject json)
        {
            // With null JSON every property keeps its default: strings stay null rather than
            // empty, and all times, including AnnounceOffset, are 0.
            if (json == null)
            {
                return;
            }

            // A positive warFlg allows entry; a missing key reads as 0, which means false.
            this.CanEntry = json.GetInt("warFlg", 0) > 0;
            this.BannerMessage = json.GetString("text", string.Empty);
            this.LastTermEndTime = json.GetInt("finalBattleEnd", 0);
            this.CloseTime = json.GetInt("mapClose", 0);
            // AnnounceOffset defaults to 1800 when absent and is added to TermEndTime in
            // IsAnnounce.
            this.AnnounceOffset = json.GetInt("announceOffset", 1800);
            this.InfoId = json.GetInt("infoId", 0);
            this.TotalRank = json.GetInt("totalRank", 0);
            this.TotalPoint = json.GetString("totalPt", string.Empty);
            this.BannerTitle = json.GetString("bannerTitle", string.Empty);
            this.BannerText = json.GetString("bannerText", string.Empty);
            var assetbundle = json.GetJSONObject("assetbundle");
            if (assetbundle != null && assetbundle.IsProperArray("assetbundlePath"))
            {
                // Each entry overwrites EventBanner and SlideBanner, so after the loop they refer
                // to the last entry, although a download is started for every entry.
                for (int i = 0; i < assetbundle.Count; i++)
                {
                    this.EventBanner = new DownloadImageData(assetbundle[i].GetString("assetbundlePath", string.Empty), assetbundle[i].GetString("accessPath", string.Empty), assetbundle[i].GetInt("slotIndex", 0));
                    this.DownLoadBannerImage(EventBanner);
                    // The inner banner is read from the *Inner keys with the same slotIndex.
                    this.SlideBanner = new DownloadImageData(assetbundle[i].GetString("assetbundlePathInner", string.Empty), assetbundle[i].GetString("accessPathInner", string.Empty), assetbundle[i].GetInt("slotIndex", 0));
                    this.DownLoadBannerImage(SlideBanner);
                }
            }
        }

        public bool CanEntry { get; private set; }

        public string BannerMessage { get; private set; }

        public int LastTermEndTime { get; private set; }

        public int CloseTime { get; private set; }

        public int AnnounceOffset { get; private set; }

        public int InfoId { get; private set; }

        public int TotalRank { get; private set; }
        
        public string TotalPoint { get; private set; }

        public string BannerTitle { get; private set; }

        public string BannerText { get; private set; }

        public DownloadImageData EventBanner { get; private set; }

        public DownloadImageData SlideBanner { get; private set; }

        public bool IsClose
        {
            get
            {
                return UIUtil.UtcNowTime >= CloseTime;
            }
        }

        public int TermId { get; private set; }

        public int NextMatchingTime { get; private set; }

        public int TermStartTime { get; private set; }

        public int TermEndTime { get; private set; }

        public string MatchMessage { get; private set; }

        public bool InGame
        {
            get
            {
                // The term window includes its start but not its end: with start 1000 and end
                // 2000, the result is true from 1000 through 1999.
                return TermStartTime <= UIUtil.UtcNowTime && UIUtil.UtcNowTime < TermEndTime;
            }
        }

        public bool IsAnnounce
        {
            get
            {
                // For example, a TermEndTime of 2000 with an offset of 1800 is true from 3800 on.
                // The term fields stay 0 until UpdateEventInfo runs.
                return UIUtil.UtcNowTime >= TermEndTime + AnnounceOffset;
            }
        }

        /// <summary>
        /// The term fields are filled only here, not by the constructor.
        /// </summary>
        public void UpdateEventInfo(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            this.TermId = json.GetInt("termId", 0);
            this.NextMatchingTime = json.GetInt("nextMatching", 0);
            this.TermStartTime = json.GetInt("termBattleStart", 0);
            this.TermEndTime = json.GetInt("termBattleEnd", 0);
            this.MatchMessage = json.GetString("matchGuildText", string.Empty);
        }

        private void DownLoadBannerImage(DownloadImageData imageData)
        {
            imageData.DownloadFinished = false;

            // The local file name is the path's base name followed by the slot index:
            // "a/banner.png" with index 2 gives "banner2".
            var fileName = System.IO.Path.GetFileNameWithoutExtension(imageData.filePath) + imageData.index;
            DownloadManager.Instance.StartDownloadRawImage(imageData.filePath, imageData.url, fileName, () =>
            {
                // DownloadFinished stays false until this callback runs.
                imageData.DownloadFinished = true;
            });
        }
    }
}
