/*
 * Keeps the artifact gacha state built from server JSON: gacha lists grouped by version and theme
 * id, the latest draw results, obtainable-artifact ribbons per theme, history records, and details
 * of the last played draw. Each CreateXByJson method checks its input and then clears and refills
 * its own collection. When the input is rejected, it logs and keeps the old contents. Loading
 * gacha lists records the fetch time for IsGachaDataDayStraddle and, when the auto-delete control
 * is on, deletes cached banners if the theme id sequence changed. SetPlayedThemeId marks effect
 * and herald unknown until the result method fills them.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;


//---------------------------------------------------------------------------------------------------
// Artifact Gacha
//---------------------------------------------------------------------------------------------------
/// <summary>
/// ガチャ用データ の複数管理 クラス
/// </summary>
public class ArtifactGachaOverallData  {
    //---------------------------------------------------------------------------------------------------
    // PRIVATE Property
    //---------------------------------------------------------------------------------------------------
    private Dictionary<int, Dictionary<int, ArtifactGachaData>> m_afGachaDatas;
    /// <summary>
    /// Before any fetch this holds the default DateTime, whose year is 1. IsGachaDataDayStraddle is
    /// therefore true until the first successful gacha list load.
    /// </summary>
    private DateTime GachaDataGetTime;

    //---------------------------------------------------------------------------------------------------
    // PUBLIC Method
    //---------------------------------------------------------------------------------------------------
    public bool IsGachaDataDayStraddle{
        // Compares calendar dates, not elapsed time. A fetch at 23:59 and a check at 00:01 count
        // as different days, while 00:01 and 23:59 of the same day do not.
        get{
            DateTime nowTime = UIUtil.LocalNowDateTime;
            return ( nowTime.Year != GachaDataGetTime.Year ||
                     nowTime.Month != GachaDataGetTime.Month ||
                     nowTime.Day != GachaDataGetTime.Day );
        }
    }

    /// <summary>
    /// ガチャデータの作成
    /// </summary>
    public void CreateArtifactGachaDatasByJson(JSONObject json, int gachaVer) {
        JSONObject jsonGacha = json.GetJSONObject("gachaData");
        if (jsonGacha == null || jsonGacha.IsEmpty) {
            UnityEngine.Debug.LogError("CreateArtifactGachaDatasByJson null");
            return;
        }

        // versionごとにガチャリスト作る仕様
        if(m_afGachaDatas.ContainsKey(gachaVer)){
            m_afGachaDatas[gachaVer].Clear();
        }else{
            m_afGachaDatas.Add( gachaVer, new Dictionary<int, ArtifactGachaData>() );
        }
        var ids = new List<int>();
        int cnt = jsonGacha.Count;
        for( int i = 0; i < cnt; i ++ ) {
            var data = new ArtifactGachaData(jsonGacha[i]);
            if( data != null && data.IsValid ) {
                // Order is the position in the JSON array and counts skipped invalid entries, so
                // gaps can appear. A ThemeId that appears twice in one response makes
                // Dictionary.Add throw.
                data.Order = i;
                m_afGachaDatas[gachaVer].Add(  data.ThemeId, data );
                ids.Add ( data.ThemeId );
            }
        }

        if ( masterDataManager.Instance.isEnableArtifact ( masterDataManager.CTRL_ARTIFACT.GACHA_BANNER_AUTO_DEL ) 
        ) {

            bool isAnyChangeGachaIDPair = false;
            // Compares theme ids position by position against the last recorded sequence. The same
            // ids in a new order count as a change, and so does any change in length. On the first
            // load the recorded list is empty, so any non-empty response counts as changed.
            if( this.m_lastGetGachaDataThemeIds.Count == ids.Count ) {
                for( int ibid = 0; ibid < ids.Count; ibid++ ) {
                    if( this.m_lastGetGachaDataThemeIds[ibid] != ids[ibid] ) {
                        isAnyChangeGachaIDPair = true;
                        break;
                    }
                }
            }
            else { //// GachaIDの内容に関係なく差異が存在するので削除
                isAnyChangeGachaIDPair = true;
            }
            //ガチャIDとバナー画像名の対で差異有り
            if (isAnyChangeGachaIDPair) {
                BannerManager.Instance.DeleteBannerFilesEx ( 1, ids );
                // The recorded sequence is updated only when a change was found while the control
                // is enabled.
                this.m_lastGetGachaDataThemeIds = ids;
            }
        }
        
        GachaDataGetTime = UIUtil.LocalNowDateTime;
    }

    /// <summary>
    /// Returns null for an unknown version. Otherwise it returns a new list holding the same data
    /// objects, so callers can sort it by Order without touching the store.
    /// </summary>
    public List<ArtifactGachaData> GetArtifactGachaDatas(int gachaVer) {
        if(!m_afGachaDatas.ContainsKey(gachaVer))
            return null;
        List<ArtifactGachaData> gachaDatas = new List<ArtifactGachaData>();
        foreach(KeyValuePair<int, ArtifactGachaData> gachaData in m_afGachaDatas[gachaVer]){
            gachaDatas.Add(gachaData.Value);
        }
        return gachaDatas;
    }
    /// <summary>
    /// Searches every version and returns the first valid entry with this theme id, or null when
    /// none matches.
    /// </summary>
    public ArtifactGachaData GetArtifactGachaData(int _gachaThemeId) {
        foreach(KeyValuePair<int, Dictionary<int, ArtifactGachaData>> pair in m_afGachaDatas){
            if(pair.Value.ContainsKey(_gachaThemeId) && pair.Value[_gachaThemeId].IsValid){
                return pair.Value[_gachaThemeId];
            }
        }
        return null;
    }

    public void ResetArtifactGachaData() {
        m_afGachaDatas.Clear();
    }


    /// <summary>
    /// ガチャ結果データの作成
    /// </summary>
    public List<ArtifactGachaResultData> m_afGachaResults { get; private set; }
    public void CreateArtifactGachaResultDatasByJson(JSONObject json) {
        if( json == null || json.IsEmpty ) {
            UnityEngine.Debug.LogError("CreateArtifactGachaGetableDatasByJson json null");
            return;
        }
        JSONObject jsonGacha = json.GetJSONObject("result");
        if( jsonGacha == null || jsonGacha.IsEmpty ) {
            UnityEngine.Debug.LogError("CreateArtifactGachaGetableDatasByJson jsonGacha null");
            return;
        }

        int cnt = jsonGacha.Count;
        if( cnt <= 0) {
            UnityEngine.Debug.LogError("CreateArtifactGachaGetableDatasByJson cnt=" + cnt);
            return;
        }

        // The list is cleared only after the input has passed the checks above, so rejected input
        // keeps the previous results.
        m_afGachaResults.Clear();
        for( int i = 0; i < cnt; i++) {
            var data = new ArtifactGachaResultData(jsonGacha[i]);
            if( data != null && data.IsValid ) {
                data.Order = i;
                m_afGachaResults.Add(data);
            }
        }
        // A missing key gives 0. That is a valid value for effect and herald, and it completes
        // PlayedData after SetPlayedThemeId.
        m_playedData.effect = json.GetInt( "effect", 0 );
        m_playedData.heraldBf = json.GetInt( "heraldBf", 0 );
    }

    public List<ArtifactGachaResultData> GetArtifactGachaResultDatas() {
        return m_afGachaResults;
    }

    /// <summary>
    /// Sets effect and herald to -1 so that PlayedData.IsValid stays false until a result response
    /// arrives.
    /// </summary>
    public void SetPlayedThemeId( int _playThemeId ) {
        m_playedData.gachaPlayedThemeId = _playThemeId;
        m_playedData.effect = -1;
        m_playedData.heraldBf = -1;
    }

    /// <summary>
    /// 獲得可能魔装リボンデータの作成
    /// </summary>
    public Dictionary<int, List<ArtifactGachaGetableData>> m_afGachaGetableDatas;
    public void CreateArtifactGachaGetableDatasByJson(JSONObject json) {
        if( json == null || json.IsEmpty ) {
            UnityEngine.Debug.LogError("CreateArtifactGachaGetableDatasByJson null");
            return;
        }

        m_afGachaGetableDatas.Clear();
        foreach( string key in json.keys ) {
            int gachaThemeId = 0;
            // Keys are theme ids written as strings. Example: "12" becomes 12, while "abc" or "0"
            // is logged and skipped.
            if( !int.TryParse(key, out gachaThemeId) || gachaThemeId <= 0 ) {
                UnityEngine.Debug.LogError("irregular gachaThemeId="+key);
                continue;
            }
            JSONObject jAfList = json[key].GetJSONObject("afList");
            if( jAfList == null || !jAfList.IsArray ) {
                UnityEngine.Debug.LogError("irregular afList "+ (jAfList != null ? jAfList.type : JSONObject.Type.NULL) );
                continue;
            }

            var datas = new List<ArtifactGachaGetableData>();
            int idx = 0;
            // Every element is kept, invalid ones included, and Order counts all of them.
            foreach( var j in jAfList.list ) {
                ArtifactGachaGetableData data = new ArtifactGachaGetableData(j) ;
                data.Order = idx;
                datas.Add( data );
                ++idx;
            }
            m_afGachaGetableDatas.Add( gachaThemeId, datas);
        }
    }

    public Dictionary<int, List<ArtifactGachaGetableData>> GetArtifactGachaGetableDatas() {
        return m_afGachaGetableDatas;
    }

    /// <summary>
    /// Artifactガチャ履歴用データの作成
    /// </summary>
    public List<ArtifactGachaHistoryData> m_afGachaHistoryDatas { get; private set; }
    public void CreateArtifactGachaHistoryDatasByJson(JSONObject json) {
        if( json == null || !json.IsArray || json.list == null ) {
            UnityEngine.Debug.LogError("CreateArtifactGachaHistoryDatasByJson null");
            return;
        }

        m_afGachaHistoryDatas.Clear();

        // An empty array is accepted and leaves the history list empty.
        if( json.IsEmpty ) return;

        int idx = 0;
        foreach( var j in json.list ) {
            ArtifactGachaHistoryData data = new ArtifactGachaHistoryData(j);
            if( !data.IsValid ) continue;
            // Unlike the gacha list, Order here counts only the records that were kept, so it runs
            // 0, 1, 2 without gaps.
            data.Order = idx;
            m_afGachaHistoryDatas.Add( data );
            ++idx;
        }
    }


    public List<ArtifactGachaHistoryData> GetArtifactGachaHistoryDatas() {
        return m_afGachaHistoryDatas;
    }

    /// <summary>
    /// use debug only
    /// </summary>
    [Conditional("DEBUG_ARTIFACT_GACHA_OVERALL_DATA")]
    static void _DebugLog(object message) {
        UnityEngine.Debug.Log("<color=lightblue>[AfGOverallData]" + message + "</color>" );
    }

    //---------------------------------------------------------------------------------------------------
    // PRIVATE Method
    //---------------------------------------------------------------------------------------------------
    public ArtifactGachaOverallData() {
        m_afGachaDatas = new Dictionary<int, Dictionary<int, ArtifactGachaData>>() ;
        m_afGachaGetableDatas = new Dictionary<int, List<ArtifactGachaGetableData>>(4);
        m_afGachaResults = new List<ArtifactGachaResultData>(10);
        m_afGachaHistoryDatas = new List<ArtifactGachaHistoryData>(8);
        m_playedData = new PlayedData();
    }

    public PlayedData m_playedData {get; private set;}
    public class PlayedData
    {
        public enum EFFECT
        {
            NORMAL = 0,
            SUPER,
            GOOD,
        }
        public enum HERALD_BF
        {
            BORG        = 0x01,
            CROSS1      = 0x02,
            CROSS2      = 0x04,
        }
        public int gachaPlayedThemeId {get;set;}
        public int effect {get; set;}
        public int heraldBf {get; set;}

        public PlayedData() {}
        public bool IsValid(){
            // A played draw is complete once a theme id is set and both effect and herald are
            // non-negative.
            return ( effect >= 0 && gachaPlayedThemeId > 0 && heraldBf >= 0 );
        }
        public bool IsEnableHerald( HERALD_BF _heraBf ) {
            // Checks that every bit of the requested flag is set. Example: a heraldBf of 0x05
            // enables BORG and CROSS2 but not CROSS1. While heraldBf is -1 all bits are set, so
            // every flag reports true.
            return ( (heraldBf & (int)_heraBf) == (int)_heraBf );
        }
    }

    /// <summary>
    /// The theme id sequence from the last load that ran banner cleanup; each new load is compared
    /// against it.
    /// </summary>
    private List<Int32> m_lastGetGachaDataThemeIds = new List<int>();


}


/// <summary>
/// Passes the JSON object straight to the base constructor and adds nothing of its own.
/// </summary>
public class ArtifactGachaResultData : ExtraRewardArtifact {
    public ArtifactGachaResultData(JSONObject json) : base(json) {}
}
