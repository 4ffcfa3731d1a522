//=========================================================================
// プレゼント受け取りレスポンス格納クラス
//=========================================================================
public class response_RECIEVE_PRESENT : responseBase
{
    /// <summary>
    /// Never null after construction; it holds one item for each element of prizeReceiveList, in
    /// order.
    /// </summary>
    public response_RECIEVE_PRESENT_ITEM[]  presentList;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_RECIEVE_PRESENT(JSONObject json)
    {
        JSONObject itemListJson = json.GetJSONObject("prizeReceiveList");

        if (itemListJson != null)
        {
            // The array size comes from Count, and each element is parsed into its own item.
            presentList = new response_RECIEVE_PRESENT_ITEM[itemListJson.Count];
            for (int i = 0; i < itemListJson.Count; i++)
            {
                presentList[i] = new response_RECIEVE_PRESENT_ITEM(itemListJson[i]);
            }
        }
        else
        {
            presentList = new response_RECIEVE_PRESENT_ITEM[0];
        }
    }

    /// <summary>
    /// プレゼント受け取りのリザルトデータに変換します
    /// </summary>
    /// <returns></returns>
    public PresentRecieveResult[] CreatePresentRecieveResult()
    {
        // The result has the same length and order as presentList, with one result built from each
        // item.
        PresentRecieveResult[] result = new PresentRecieveResult[presentList.Length];
        for (int i = 0; i < presentList.Length; i++)
        {
            result[i] = presentList[i].CreatePresentRecieveResult();
        }

        return result;
    }
}
