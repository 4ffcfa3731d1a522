/*
 * Holds one player's profile values, built either from a name and level or from a serialized
 * string. The constructor derives exp and the level-based maxima through CalcUser and starts
 * stamina, BP and duel points full; UpdateUserData copies the values into a userData object.
 * GetDataString and LoadDataString use the base push and pop helpers in one fixed order, so the
 * two lists must change together. BP, its maximum and timer, and is_view_collection are not
 * serialized and keep their constructor values after a load.
 */
using UnityEngine;

/*
 * ローカルセーブデータ：プレイヤーユーザ
 */
public class LocalUserData : LocalBaseData {
	public int		m_nUserCode;
	public string	m_oStrName;
	public string	m_oStrMessage;
	public int		m_nLevel;
	public int		m_nStamina;
	public int		m_nStaminaMax;
	public int		m_nBp;
	public int		m_nBpMax;
	public int		m_nDuelPoint;
	public int		m_nDuelPointMax;
	public int		m_nMagicStone;
	public int		m_nGameMoney;
	public int		m_nFriendPoint;
	public int		m_nExp;
	public int		m_nNextLevelExp;
	public int		m_nCurLevelExp;
	public int		m_nCostMax;
	public int		m_nFriendMax;
	public int		m_nFriendFlag;
	public int		m_nFavoriteFlag;
	public int		m_nMonsterMax;
	public int		m_nMonsterMaxAdditional;
	public int		m_nFavoriteMonsterId;
	public bool		is_view_collection;

	public	float	m_fTimerForStamina;
	public float	m_fTimerForBp;
	public float	m_fTimerForDuelPoint;

	// 保持しているモンスターマスターIDを保持する
	public	int[]	m_naPartyMonsterMasterIds;

	// ダミー用スコア
	public	int		m_nDummyScore;
	public int		m_nDummyFloor;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public	LocalUserData( string name, int level ) {
		// The user code is the last four digits of the counter ID: 10000 gives 0, 10001 gives 1.
		m_nUserCode				= m_nId % 10000;
		m_nFriendFlag			= 0;
		m_nFavoriteFlag			= 0;
		m_nMonsterMaxAdditional	= 0;

		m_oStrName				= name;
		m_oStrMessage			= "長いメッセージ長いメッセージ長いメッセージ長いメッセージ" + name;
		// Cycles through 1 to 16; ID 10005 gives 1 + 5 = 6.
		m_nFavoriteMonsterId		= 1+m_nId%16;

		m_nLevel			= CalcUser.LimitLevel( level );
		m_nExp				= CalcUser.CalcExp( m_nLevel );
		int		nNext		= CalcUser.CalcExp( m_nLevel + 1 );
		nNext				-= m_nExp;
		// Unity's integer Random.Range excludes its upper bound, so the added exp stays below the
		// gap to the next level's threshold.
		nNext				= Random.Range( 0, nNext );
		m_nExp				+= nNext;

		// Must run before the lines below, which copy the maxima it computes into stamina, BP and
		// duel points.
		FixParameter();
		
		m_nMagicStone		= 100;
		
		m_nGameMoney		= 5000000;
		m_nFriendPoint		= 10000;
		
		m_nStamina			= m_nStaminaMax;
		m_nBp				= m_nBpMax;
		m_nDuelPoint		= m_nDuelPointMax;
		
		m_fTimerForStamina	= 0;
		m_fTimerForBp		= 0;
		m_fTimerForDuelPoint= 0;

		m_naPartyMonsterMasterIds	= new int[0];

		m_nDummyScore = 0;
		is_view_collection=true;
	}
	private	void	FixParameter() {
		m_nStaminaMax	= CalcUser.CalcStaminaMaxDummy( m_nLevel );
		m_nBpMax		= CalcUser.CalcBpMax( m_nLevel );
		m_nDuelPointMax	= CalcUser.CalcDuelPointMax( m_nLevel );
		m_nCostMax		= CalcUser.CalcCostMax( m_nLevel );
		m_nFriendMax	= CalcUser.CalcFriendMax( m_nLevel );

		m_nNextLevelExp	= CalcUser.CalcExp( m_nLevel + 1 );
		m_nCurLevelExp	= CalcUser.CalcExp( m_nLevel );

		m_nMonsterMax	= CalcUser.CalcMonsterMax( m_nLevel, m_nMonsterMaxAdditional );
	}

	/// <summary>
	/// メッセージ変更
	/// </summary>
	public	void	SetMessage( string message ) {
		m_oStrMessage = message;
	}
	
	/// <summary>
	/// デバックログ
	/// </summary>
	public	void	DumpLog() {
	}

	/// <summary>
	/// userData処理用のデータを作る
	/// </summary>
	public	userData	CreateUserData() {
		userData		oData			= new userData();
		UpdateUserData( oData );
		return		oData;
	}
	
	/// <summary>
	/// userData処理用のデータを更新
	/// </summary>
	public	void	UpdateUserData( userData data ) {
		data.UserId				= m_nId;
		// The "0000" format pads to four digits, so code 7 becomes "0000 0007".
		data.UserCode			= "0000 " + m_nUserCode.ToString("0000");
		data.Lv					= m_nLevel;
		data.Name				= m_oStrName;
		data.Description		= m_oStrMessage;
		data.StarPiece			= m_nMagicStone;
		data.Stamina			= m_nStamina;
		data.StaminaMax			= m_nStaminaMax;
		data.RecoverySec		= GetTimeForStaminaRecovery();
		data.Exp				= m_nExp;
		data.Gamemoney			= m_nGameMoney;
		data.FriendPoint		= m_nFriendPoint;
		data.UnitLimitMax		= m_nMonsterMax;
		data.FriendLimitMax		= m_nFriendMax;
		data.PartyCostMax		= m_nCostMax;
		
		data.FixTimeForStaminaRecovery();
	}



	/// <summary>
	/// 次のスタミナ回復時間
	/// </summary>
	public	int		GetTimeForStaminaRecovery() {
		int		nTimeForNextStamina = 0;
		if( m_nStamina < m_nStaminaMax ) {
			// Each missing point after the first counts 300 and the truncated timer is added: max
			// 10, stamina 7, timer 120.4 gives 2 * 300 + 120 = 720; full stamina gives 0.
			nTimeForNextStamina	= ( m_nStaminaMax - m_nStamina - 1 ) * 300;
			nTimeForNextStamina += (int)m_fTimerForStamina;
		}
		return nTimeForNextStamina;
	}

	public enum COOP_STATUS {
		NONE,
		JOIN,
		READY,
		QUEST,
	}

	/// <summary>
	/// データからロード
	/// </summary>
	public	override	bool	LoadDataString( string strData ) {
		// Pops must mirror GetDataString's push order exactly; malformed data throws from the pop
		// helpers, so completing always returns true.
		SetStringData( strData );

		// Replaces the ID taken from the counter at construction; the counter stays advanced.
		m_nId					= PopInt();
		m_nUserCode				= PopInt();
		m_oStrName				= PopString();
		m_oStrMessage			= PopString();
		m_nLevel				= PopInt();
		m_nStamina				= PopInt();
		m_nStaminaMax			= PopInt();
		m_nDuelPoint			= PopInt();
		m_nDuelPointMax			= PopInt();
		m_nMagicStone			= PopInt();
		m_nGameMoney			= PopInt();
		m_nFriendPoint			= PopInt();
		m_nExp					= PopInt();
		m_nNextLevelExp			= PopInt();
		m_nCurLevelExp			= PopInt();
		m_nCostMax				= PopInt();
		m_nFriendMax			= PopInt();
		m_nFriendFlag			= PopInt();
		m_nFavoriteFlag			= PopInt();
		m_nMonsterMax			= PopInt();
		m_nMonsterMaxAdditional = PopInt();
		m_nFavoriteMonsterId	= PopInt();
		
		m_fTimerForStamina		= PopFloat();
		m_fTimerForDuelPoint	= PopFloat();

		m_naPartyMonsterMasterIds	= PopIntArray();

		m_nDummyScore			= PopInt();
		m_nDummyFloor			= PopInt();

		// Clears the parse state so a later GetDataString starts from an empty buffer.
		ResetWork();
	
		return true;
	}

	/// <summary>
	/// データへ変換
	/// </summary>
	public	override	string	GetDataString() {
		// Resets first so the output holds only this call's values, not an earlier call's.
		ResetWork();

		PushData( m_nId );
		PushData( m_nUserCode );
		PushData( m_oStrName );
		PushData( m_oStrMessage );
		PushData( m_nLevel );
		PushData( m_nStamina );
		PushData( m_nStaminaMax );
		PushData( m_nDuelPoint );
		PushData( m_nDuelPointMax );
		PushData( m_nMagicStone );
		PushData( m_nGameMoney );
		PushData( m_nFriendPoint );
		PushData( m_nExp );
		PushData( m_nNextLevelExp );
		PushData( m_nCurLevelExp );
		PushData( m_nCostMax );
		PushData( m_nFriendMax );
		PushData( m_nFriendFlag );
		PushData( m_nFavoriteFlag );
		PushData( m_nMonsterMax );
		PushData( m_nMonsterMaxAdditional );
		PushData( m_nFavoriteMonsterId );

		PushData( m_fTimerForStamina );
		PushData( m_fTimerForDuelPoint );

		// Written as a length followed by the IDs, matching PopIntArray on load.
		PushData( m_naPartyMonsterMasterIds );
		
		PushData( m_nDummyScore );
		PushData( m_nDummyFloor );

		return m_oStrData;
	}

}
