/*
 * One gacha source for a monster, read from a "dropPositionList" element, with helpers that check
 * the gacha still exists in master data and build a localized drop-location label from the
 * monster's base form.
 */
using UnityEngine;

public class MonsterDropInfoItem {
	
	public MonsterDropInfoItem(JSONObject json)
	{
		if(json == null){ return; }
		
		monsterId = json.GetInt( "monsterId", 0);
		gachaThemeId = json.GetInt( "gachaThemeId", 0);
		gachaHeaderId = json.GetInt( "gachaHeaderId", 0);
		// Any positive "pickup" value counts as true.
		pickup = json.GetInt( "pickup", 0) > 0;
		gachaName = json.GetString("gachaName", string.Empty);
	}
	
	/// <summary>
	/// モンスター
	/// </summary>
	public int monsterId{
		get;
		private set;
	}
	
	/// <summary>
	/// もんすーたーがどうこから取れるか
	/// </summary>
	public int gachaThemeId{
		get;
		private set;
	}
	
	public int gachaHeaderId{
		get;
		private set;
	}

	public bool pickup {
		get;
		private set;
	}

	public string gachaName {
		get;
		private set;
	}

	/// <summary>
	/// 遷移ボタン
	/// </summary>
	public bool CanJumpToGacha
	{
		get{
			// Needs at least one positive ID; then succeeds if the theme ID is in gachaLists or
			// the header ID is in gachaHeader.
			if ( gachaThemeId <= 0 && gachaHeaderId <= 0 ) {
				return false;
			}
			//ここから。該当するガチャがマスタデータ中に存在しているか。
			if ( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( gachaThemeId ) ) {
				return true;
			}
			if ( masterDataManager.Instance.gachaData.gachaHeader.ContainsKey( gachaHeaderId ) ) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 進化前のものでもとめるしかねーぽ
	/// </summary>
	public string DropPosStr{
		get{
			int dropType = GetDropTypeIndex( monsterId );
			// 16 is what GetDropTypeIndex returns when master data is missing or no bit is set, so
			// no label is looked up.
			if ( dropType == 16 ) {
				return null;
			}
			string keyWord = string.Format ("RELATION_MONSTER_DROP_TYPE_{0}" , dropType );
			string wording = UIManager.LocalizeKey( keyWord , null);
			if ( wording != null ) {
				return wording.Replace ("\n" , string.Empty );
			}
			return null;
		}
	}

	/// <summary>
	/// Finds the monster's category, takes that category's evolution-step-1 entry and returns the
	/// index of the lowest set bit of its dropPosition among bits 0 to 17; dropPosition 12 (binary
	/// 1100) gives 2.
	/// </summary>
	public static int GetDropTypeIndex( int monsterId ){
		monsterMasterData unmodifiedBase = masterDataManager.Instance.getMonsterMasterData( monsterId );
		if ( unmodifiedBase == null ) {
			return 16 ;
		}
		monsterMasterData modifiedBase = masterDataManager.Instance.getEvolutionMonsterMasterData( unmodifiedBase.MonsterCategoryId , 1 );
		if ( modifiedBase == null ) {
			return 16 ;
		}
		int dropType = modifiedBase.dropPosition;
		int digit = 16;
		for(int i = 0 ; i <= 17 ; ++i ){
			if ( ( dropType & ( 1<<i ) ) > 0 ) {
				digit = i;
				break ;
			}
		}
		return digit;
	}
}
