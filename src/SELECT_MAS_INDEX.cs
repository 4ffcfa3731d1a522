/// <summary>
/// パズル盤面のマスの位置(pzlMas[indexX][indexY]、無しは-1)
/// </summary>
public struct SELECT_MAS_INDEX
{
	public int indexX;
	public int indexY;
}
