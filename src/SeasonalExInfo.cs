/// <summary>
/// Holds two int arrays parsed from a server response, one under a killer key and one under an
/// episode key. The constructor's flag picks the stage or event key pair, and GetArray returns the
/// array for a TYPE, or null for any other value.
/// </summary>
public class SeasonalExInfo
{
    public enum TYPE {
        KILLER = 2,
        EPISODE = 3,
    }

    int[] m_KillerArray;
    int[] m_EpisodeArray;

    public SeasonalExInfo (JSONObject _resJson, bool _isEvent)
    {
        string killerKey = "kmCIds";
        string episodeKey = "emCIds";

        if(_isEvent){
            killerKey = "ksIds";
            episodeKey = "esIds";
        }

        m_KillerArray = _resJson.GetIntArray(killerKey);
        m_EpisodeArray = _resJson.GetIntArray(episodeKey);
    }

    public int[] GetArray(TYPE _type)
    {
        switch (_type) {
            case TYPE.KILLER: return m_KillerArray;
            case TYPE.EPISODE: return m_EpisodeArray;
        }

        return null;
    }
}
