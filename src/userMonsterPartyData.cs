/*
 * Holds one party deck: a deck id and four user monster ids, where 0 marks an empty slot. SetParty
 * fills the slots from four arguments or from an array. GetMonsterMasterIds resolves each slot to
 * a master monster id through the user monster store. ToUIMonsterParty builds a UI party and fills
 * only the slots whose id is positive.
 */
using UnityEngine;

public class userMonsterPartyData{

	//--------------------------------------------------
	// 定数
	//--------------------------------------------------
	private const int MEMBER_MAX = 4;

	//--------------------------------------------------
	// メンバー変数
	//--------------------------------------------------
	private int deckId;
	private int userMonsterId1;
	private int userMonsterId2;
	private int userMonsterId3;
	private int userMonsterId4;

	//--------------------------------------------------
	// Getter/Setter
	//--------------------------------------------------
	public int DeckId{
		get{ return deckId;}
		set{ deckId = value;}
	}
	public int UserMonsterId1{
		get{ return userMonsterId1;}
		set{ userMonsterId1 = value;}
	}
	public int UserMonsterId2{
		get{ return userMonsterId2;}
		set{ userMonsterId2 = value;}
	}
	public int UserMonsterId3{
		get{ return userMonsterId3;}
		set{ userMonsterId3 = value;}
	}
	public int UserMonsterId4{
		get{ return userMonsterId4;}
		set{ userMonsterId4 = value;}
	}

	//--------------------------------------------------
	// Function
	//--------------------------------------------------

	/// <summary>
	/// パーツをセットアップ.
	/// </summary>
	public userMonsterPartyData()
	{
		// A new party has deck 0 and all four slots empty.
		deckId = 0;
		userMonsterId1 = 0;
		userMonsterId2 = 0;
		userMonsterId3 = 0;
		userMonsterId4 = 0;
	}

	/// <summary>
	/// パーティーをセットする
	/// </summary>
	/// <param name="umId1">User monster identifier1.</param>
	/// <param name="umId2">User monster identifier2.</param>
	/// <param name="umId3">User monster identifier3.</param>
	/// <param name="umId4">User monster identifier4.</param>
	public void SetParty( int umId1, int umId2, int umId3, int umId4 )
	{
		userMonsterId1 = umId1;
		userMonsterId2 = umId2;
		userMonsterId3 = umId3;
		userMonsterId4 = umId4;
	}

	/// <summary>
	/// パーティーをセットする
	/// </summary>
	/// <param name="aParty">User monster identifiers.</param>
	public void SetParty(int[] aParty)
	{
		// The array must not be null. Missing entries become 0, so {10, 20} gives 10, 20, 0, 0,
		// and entries after the fourth are ignored.
		userMonsterId1 = ((aParty.Length >= 1)) ? (aParty[0]) : 0;
		userMonsterId2 = ((aParty.Length >= 2)) ? (aParty[1]) : 0;
		userMonsterId3 = ((aParty.Length >= 3)) ? (aParty[2]) : 0;
		userMonsterId4 = ((aParty.Length >= 4)) ? (aParty[3]) : 0;
	}

	/// <summary>
	/// モンスターマスターIDの配列で取得
	/// モンスターが設定されていない部分は0で置く
	/// </summary>
	/// <returns>The monster master identifiers.</returns>
	public int[] GetMonsterMasterIds()
	{
		// The result always has four entries in slot order, and any slot whose user monster lookup
		// returns null gives 0.
		int[] aResult = new int[MEMBER_MAX];

		userMonsterData wMonsterData = masterDataManager.Instance.userMonster.getMonsterData( userMonsterId1 );
		if(wMonsterData != null){
			aResult[0] = wMonsterData.MonsterId;
		}else{
			aResult[0] = 0;
		}

		wMonsterData = masterDataManager.Instance.userMonster.getMonsterData( userMonsterId2 );
		if(wMonsterData != null){
			aResult[1] = wMonsterData.MonsterId;
		}else{
			aResult[1] = 0;
		}

		wMonsterData = masterDataManager.Instance.userMonster.getMonsterData( userMonsterId3 );
		if(wMonsterData != null){
			aResult[2] = wMonsterData.MonsterId;
		}else{
			aResult[2] = 0;
		}

		wMonsterData = masterDataManager.Instance.userMonster.getMonsterData( userMonsterId4 );
		if(wMonsterData != null){
			aResult[3] = wMonsterData.MonsterId;
		}else{
			aResult[3] = 0;
		}

		return aResult;
	}

	/// <summary>
	///  UIMonsterPartyに変換
	/// </summary>
	public UIMonsterParty ToUIMonsterParty(UIMonsterParty.ePartyType partyType = UIMonsterParty.ePartyType.DEFAULT)
	{
		// The deck index passed is DeckId minus one, so deck 1 becomes 0 and a default deck of 0
		// becomes -1.
		UIMonsterParty party = new UIMonsterParty( partyType, DeckId - 1 );

		// Slots with an id of 0 or below are left as the UIMonsterParty constructor set them.
		if (0 < UserMonsterId1)
		{
			party.monsterData[0] = MonsterManager.GetMonsterDataByUniqueID( UserMonsterId1 );
		}
		if (0 < UserMonsterId2)
		{
			party.monsterData[1] = MonsterManager.GetMonsterDataByUniqueID( UserMonsterId2 );
		}
		if (0 < UserMonsterId3)
		{
			party.monsterData[2] = MonsterManager.GetMonsterDataByUniqueID( UserMonsterId3 );
		}
		if (0 < UserMonsterId4)
		{
			party.monsterData[3] = MonsterManager.GetMonsterDataByUniqueID( UserMonsterId4 );
		}

		return party;
	}

	/// <summary>
	/// デバッグ用のログ出力
	/// </summary>
	public void DumpLog(int i)
	{
	}

}
