using System.Collections.Generic;

/// <summary>
/// The player's view of one stage: its master figures, what it drops (by floor) and the items it
/// needs. Built from the stage master and filled from the dungeon info reply.
/// </summary>
public class UserStageData
{
	public int StageId;
	public string StageName = string.Empty;
	public int Type;
	public List<DropItem> m_dropItemList = new List<DropItem>();
	// 素材ID -> 数（階層なし）
	public Dictionary<int, int> material = new Dictionary<int, int>();
	// 階層 -> 素材ID -> 数
	public Dictionary<int, Dictionary<int, int>> materialList = new Dictionary<int, Dictionary<int, int>>();
	// モンスターID -> 数（階層なし）
	public Dictionary<int, int> monster = new Dictionary<int, int>();
	public List<UserItemData> needItemInfo = new List<UserItemData>();

	public UserStageData(WorldStageMasterData master)
	{
		StageId = master.WorldStageID;
		StageName = master.Name;
		Type = master.Type;
	}
}
