/// <summary>
/// 撤退(死亡)した敵の情報(中断データに保存する)
/// </summary>
public class DEAD_ENEMY
{
	public int dataIndex;		//	フロアの敵データの番号
	public int positionId;		//	配置位置
	public float localX;		//	表示位置
	public float localY;
}
