/// <summary>
/// ガチャ結果格納クラス
///	ガチャ一気に引いたときの結果などだろう
///	一応リストだが１ばかり
/// </summary>
public class GachaResultData
{
    public GachaResultData()
    {
        // Starts as an empty array, not null, so iteration is always valid.
        gachaResultItems = new GachaResultItem[0];
    }

    public GachaResultItem[] GachaResultItems
    {
        get { return this.gachaResultItems; }
        set { this.gachaResultItems = value; }
    }

    /// <summary>
    /// デバッグ用ログ出力
    /// </summary>
    /// <param name="id"></param>
    public void DumpLog(int id)
    {
    }

    private GachaResultItem[] gachaResultItems;
}
