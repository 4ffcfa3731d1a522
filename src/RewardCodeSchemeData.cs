

///////////////////////////////////////////////////////////////////////////////
// RewardCodeの定義
//	SocialManagerが管理する

public class RewardCodeSchemeData
{
    /// <summary>
    /// NONE is an alias of UNKNOWN, so both compare equal.
    /// </summary>
    public enum REWARD_CODE_TYPE
    {
        UNKNOWN = 0,        // 不明
        FRIEND_INVITED,     // 友達から招待された人
        CAMPAIGN,           // キャンペーン
        BROTHER_APPLY,      // ギルドから招待された人
        NONE = UNKNOWN,
    };
    private REWARD_CODE_TYPE m_rewardCodeType;

    public struct ResultResponse
    {
        public int status;
        public string titleKey;
        public string messageKey;
        public ResultResponse(int _status, string _title, string _message)
        {
            status = _status;
            titleKey = _title;
            messageKey = _message;
        }
    }

    protected RewardCodeSchemeData(string code, REWARD_CODE_TYPE rcType)
    {
        m_code = code;
        m_rewardCodeType = rcType;
    }

    public string Code
    {
        get
        {
            return m_code;
        }
    }

    public REWARD_CODE_TYPE RewardCodeType
    {
        get
        {
            return m_rewardCodeType;
        }
    }

    public ResultResponse getResultResponse
    {
        get
        {
            return m_resultResponse;
        }
    }

    private RewardCodeSchemeData()
    {

    }

    /// <summary>
    /// The constructors are not public, so this is the public way to create an instance. An empty
    /// code yields false with data null; any other code yields true with the given type, which is
    /// not validated.
    /// </summary>
    public static bool decode(string code, REWARD_CODE_TYPE rcType, out RewardCodeSchemeData data)
    {
        data = null;

        if (string.IsNullOrEmpty(code))
        {
            UnityEngine.Debug.LogError("decode: code is null");
            return false;
        }

        data = new RewardCodeSchemeData(code, rcType); 
        return (data != null);
    }

    /// <summary>
    /// Replaces any earlier response. Until this is called, getResultResponse returns a default
    /// struct with status 0 and null keys.
    /// </summary>
    public void setResponseData(int status, string titleKey, string messageKey)
    {
        m_resultResponse = new ResultResponse(status, titleKey, messageKey);
    }

    private string m_code;
    private ResultResponse m_resultResponse;
}
