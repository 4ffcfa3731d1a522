/// <summary>
/// Fixed values of the exchange.
/// </summary>
public class TradeExecute
{
	// 交換所の表示種別
	public enum SHOW_TYPE
	{
		SOLO_TOWER,
	}
}
