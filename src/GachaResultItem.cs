
/// <summary>
/// GachaResultDataの結果格納クラス
/// </summary>
public class GachaResultItem
{
	public GachaResultItem()
	{
		user_monster_id = 0;
		monster_master_id = 0;
	}

	/// <summary>
	/// 所持モンスターID
	/// </summary>
	public int UserMonsterId
	{
		get { return user_monster_id; }
		set { user_monster_id = value; }
	}

	/// <summary>
	/// モンスターID
	/// </summary>
	public int MonsterMasterId
	{
		get { return monster_master_id; }
		set { monster_master_id = value; }
	}

	public AssetData.CATEGORY AssetCategory { get; set; }

	/// <summary>
	/// 討伐数
	/// </summary>
	public int Souls { get; set; }

	/// <summary>
	/// 判定フラグ
	/// </summary>
	public bool Feint { get; set; }


	/// <summary>
	/// モンスターX表示位置
	/// </summary>
	/// <returns></returns>
	public int MonsterOfsX
	{
		// This looks up master data on every read. A missing master row gives offset 0.
		get
		{
			// This always uses the monster master, even when AssetCategory is a weapon.
			monsterMasterData mo = masterDataManager.Instance.getMonsterMasterData(this.monster_master_id);
			if (mo != null)
			{
				return mo.FocusPointX;
			}

			return 0;
		}
	}

	/// <summary>
	/// モンスターY表示位置
	/// </summary>
	/// <returns></returns>
	public int MonsterOfsY
	{
		get
		{
			monsterMasterData mo = masterDataManager.Instance.getMonsterMasterData(this.monster_master_id);
			if (mo != null)
			{
				return mo.FocusPointY;
			}

			return 0;
		}
	}



	/// <summary>
	/// デバッグ用ログ出力
	/// </summary>
	/// <param name="id"></param>
	public void DumpLog(int id)
	{
	}

	private int user_monster_id;
	private int monster_master_id;
}
