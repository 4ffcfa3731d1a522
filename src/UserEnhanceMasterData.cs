/// <summary>
/// ユーザー強化マスター: what the player gets on reaching a level (an asset, its value and
/// number), as CalcUser keeps it.
/// </summary>
public class UserEnhanceMasterData
{
	public static UserEnhanceMasterData makeInstance(UserEnhanceTable.UserEnhanceData data)
	{
		UserEnhanceMasterData instance = new UserEnhanceMasterData();
		instance.UserEnhanceId = data.UserEnhanceId;
		instance.Level = data.Level;
		instance.AssetCategoryId = data.AssetCategoryId;
		instance.AssetValue = data.AssetValue;
		instance.AssetNum = data.AssetNum;
		return instance;
	}

	public int UserEnhanceId { get; private set; }
	public int Level { get; private set; }
	public int AssetCategoryId { get; private set; }
	public int AssetValue { get; private set; }
	public int AssetNum { get; private set; }
}
