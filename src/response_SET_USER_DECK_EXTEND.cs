/// <summary>
/// デッキ数付与のレスポンスをラップするクラス。
/// </summary>
public class response_SET_USER_DECK_EXTEND : responseBase
{
    /// <summary>
    /// 拡張したデッキの数
    /// </summary>
    public int extended;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_SET_USER_DECK_EXTEND( JSONObject json )
    {
        // A null reply leaves extended at 0.
        if( json != null )
        {
        	extended = json.GetInt( "extended", 0 );
        }
    }
}
