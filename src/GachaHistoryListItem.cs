/// <summary>
/// ガチャ履歴用のデータ
/// </summary>
public class GachaHistoryListItem
{
	/// <summary>
	/// Defaults to the monster category with zero ids and count and empty strings, so ItemName and
	/// Rarity on a fresh instance look up master id 0.
	/// </summary>
	public GachaHistoryListItem()
	{
		gachaThemeId = 0;
		GachaName = string.Empty;
		masterId = 0;
		gachaTime = string.Empty;
		AssetCategory = AssetData.CATEGORY.MONSTER;
		AssetNum = 0;
	}

	private int gachaThemeId;
	public int GachaThemeId { get { return gachaThemeId; } set { gachaThemeId = value; } }

	/// <summary>アセット種別</summary>
	public AssetData.CATEGORY AssetCategory { get; set; }

	/// <summary>通常ガチャ、イベントガチャなどのタイトル／キャンペーン日とキャラを交互に切り替え表示するために使用</summary>
	public string GachaName { get; set; }

	/// <summary>魂、マテリアルなどの総数</summary>
	public int AssetNum { get; set; }

	private int masterId;
	public int MasterId { get { return masterId; } set { masterId = value; } }

	public string ItemName
	{
		get
		{
			// The name is fetched with a count of 1. Only monsters with AssetNum above 1 get a
			// count appended, formatted by ToString("n0") in the current culture, such as "Name x
			// 1,500" under English culture.
			string ret = AssetData.GetAssetName((int)AssetCategory, masterId, 1);

			switch (AssetCategory)
			{
			case AssetData.CATEGORY.MONSTER:
				if (AssetNum > 1)
				{
					ret = UIUtil.Format("{0} x {1:#,##0}", ret, AssetNum.ToString("n0"));
				}
				break;
			}

			return ret;

		}
	}

	/// <summary>レア度</summary>
	public int Rarity
	{
		get
		{
			// Returns 0 for other categories or when the master entry is missing, whereas
			// GachaMonster.GetRarity returns 1 in those cases.
			if( AssetCategory == AssetData.CATEGORY.MONSTER )
			{
				monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( masterId );
				if( monsterData != null ){
					return monsterData.Rare;
				}
			}
			else if( AssetCategory == AssetData.CATEGORY.WEAPON )
			{
				WeaponMasterCache weaponData = Singleton<WeaponManager>.Instance.GetWeaponMaster( masterId );
				if( weaponData != null ){
					return weaponData.Rarity;
				}
			}

			return 0;
		}
	}

	private string gachaTime;
	public string GachaTime { get { return gachaTime; } set { gachaTime = value; } }

	/// <summary>
	/// debug
	/// </summary>
	/// <param name="id"></param>
	public void DumpLog(int id)
	{
	}
}
