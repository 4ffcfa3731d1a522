public partial class PvPInfomation
{
	/// <summary>
	/// 対戦開始時の情報(PopupPvPBattleReady が using static で参照する)
	/// </summary>
	public class StaterData
	{
	}
}
