
/// <summary>
/// Wraps a referer parameter string plus a result status with title and message keys. The static
/// decode is the public way to create an instance: for null or empty input it logs an error and
/// returns false with data null, and otherwise it returns true. setResponseData replaces the stored
/// ResultResponse; until then getResultResponse returns a default struct with status 0 and null
/// keys.
/// </summary>
public class RefererSchemeData
{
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

    protected RefererSchemeData(string param)
    {
        m_param = param;
    }

    public string Param
    {
        get
        {
            return m_param;
        }
    }

    public ResultResponse getResultResponse
    {
        get
        {
            return m_resultResponse;
        }
    }

    private RefererSchemeData()
    {

    }

    public static bool decode(string param, out RefererSchemeData data)
    {
        data = null;

        if( string.IsNullOrEmpty(param) )
        {
            UnityEngine.Debug.LogError("RefererSchemeData decode: code is null");
            return false;
        }

        data = new RefererSchemeData(param);
        return (data != null);
    }

    public void setResponseData(int status, string titleKey, string messageKey)
    {
        m_resultResponse = new ResultResponse(status, titleKey, messageKey);
    }

    private string m_param;
    private ResultResponse m_resultResponse;
}
