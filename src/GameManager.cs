/*
 * Keeps game session state (current mode, selected and previous dungeon, resume and auto-play
 * flags, and some result fields) behind a static instance that is created on first access. Only
 * the mode and the selected dungeon ID are saved, through the LocalBaseData push and pop helpers,
 * and LoadDataString must pop them in the same order that GetDataString pushes them. It also
 * computes a score for one quest type by adding four formulas, each rounded down to the hundreds
 * and clamped at zero.
 */
using UnityEngine;

public class GameManager : LocalBaseData
{
	public enum GAME_MODE
	{
		GAME_MODE_NONE = 0,			// ゲームモードが決まっていない状態
		GAME_MODE_NORMAL,			// 通常のゲーム
		GAME_MODE_MULTI,			// マルチプレイゲーム
		GAME_MODE_PVP,				// PvP
		GAME_MODE_GUILD_WAR,		// ギルド戦
		
	};
	
	public enum GAME_BATTLE_RESULT
	{
		GAME_BATTLE_RESULT_NONE = -1,		// 初期状態
		GAME_BATTLE_RESULT_WIN = 0,			// 勝利
		GAME_BATTLE_RESULT_RETIRE = 1,		// リタイヤ
		GAME_BATTLE_RESULT_GAMEOVER = 2,	// 敗北
	};
	

	public enum GET_MANA_WELL
	{
		GET_MANA_WELL_AVAILABLE = 0,		// マナの井戸を回収可能
		GET_MANA_WELL_UNAVAILABLE = 1,		// マナの井戸を回収不可能
	}

	/// <summary>
	/// Set by the first instance constructed; later constructions leave it unchanged.
	/// </summary>
	private static GameManager m_instance;

	private GAME_MODE gameMode;
	private GET_MANA_WELL getManaWell;
	private int selectDungeonId;
	private int prevDungeonId;
	private int borgCampaignBonus;
	private bool resume;
	private bool autoButtonFlag;
	private bool autoQuickButtonFlag;
	private int autoSelectMonsterId;

	public GAME_MODE lobiGameMode;
	public GAME_BATTLE_RESULT lobiGameResult;
	public int lobiStageId;
	public bool lobiNoContinue;
	public bool lobiUnhurt;
	public int[] lobiDeckMonsterId = new int[4];
	
	/// <summary>
	/// Calling new GameManager() a second time returns early without initializing its own fields,
	/// so only the registered instance receives the explicit defaults.
	/// </summary>
	public GameManager()
	{
		if (m_instance != null)
		{
			//別途セットされている
			return;
		}
		
		m_instance = this;
		
		this.gameMode = GAME_MODE.GAME_MODE_NONE;
		
		this.resume = false;		// レジューム状態のクリア
		
		//オートボタンのステータスを初期化
		this.autoButtonFlag = false;
		this.autoQuickButtonFlag = false;
        this.autoSelectMonsterId = 0;
        
	}
	
	/// <summary>
	/// リトライフラグ(ゲーム終了後のステータス)
	/// true :連続ゲームなので、ロード画面を挟んで再戦可能
	/// false:普通に終了するのでロード画面無し
	/// </summary>
	public bool TryAgain
	{
		get;
		set;
	}
	
	public GAME_MODE GameMode
	{
		get { return this.gameMode; }
		set { this.gameMode = value; }
	}

	public GET_MANA_WELL GetManaWell
	{
		get { return this.getManaWell; }
		set { this.getManaWell = value; }
	}

    /// <summary>
    /// 選択しているダンジョン
    /// </summary>
	public int SelectDungeonId
	{
		get { return this.selectDungeonId; }
		set { this.selectDungeonId = value; }
	}
	
	/// <summary>
	/// 選択しているダンジョンのマスターデータ
	/// </summary>
	public WorldStageMasterData SelectStageMaster
	{
		get
		{
			return masterDataManager.Instance.getWorldStageMasterData(this.SelectDungeonId);
		}
	}

	/// <summary>
	/// クリックした直近のバトル可能なステージ
	/// </summary>
	public int LastDungeonIdExceptDirectEncounter
	{
		get;
		set;
	}

	public bool DirectEncounter 
	{ 
		get; 
		set; 
	}

	public int PrevDungeonId
	{
		get { return this.prevDungeonId; }
		set { this.prevDungeonId = value; }
	}

	/// <summary>
	/// ボーナス比率
	/// </summary>
	public int BorgCampaignBonus
	{
		get { return this.borgCampaignBonus; }
		set { this.borgCampaignBonus = value; }
	}

	/// <summary>
	/// レジューム状態のセット・取得
	/// </summary>
	public bool Resume
	{
		get { return this.resume; }
		set { this.resume = value; }
	}

	public bool AutoButtonFlag
	{
		get { return this.autoButtonFlag; }
		set { this.autoButtonFlag = value; }
	}

	public bool AutoQuickButtonFlag
	{
		get { return this.autoQuickButtonFlag; }
		set { this.autoQuickButtonFlag = value; }
	}

	public int AutoSelectMonsterId
	{
		get { return this.autoSelectMonsterId; }
		set { this.autoSelectMonsterId = value; }
	}

	/// <summary>
	/// Creates the instance on first access. The constructor stores itself in m_instance, so the
	/// result of the new expression is not needed.
	/// </summary>
	public static GameManager instance
	{
		get
		{
			if (m_instance == null)
			{
				new GameManager();
			}

			return m_instance;
		}
	}
	
	/// <summary>
	/// デバッグ用ログ出力
	/// </summary>
	public void DumpLog()
	{
	}


	/// <summary>
	/// ローカルデータのロード
	/// </summary>
	/// <param name="strData"></param>
	/// <returns>ロードの成功・失敗</returns>
	public override bool LoadDataString(string strData)
	{
		this.SetStringData(strData);

		// Pops values in push order, mode first and then dungeon ID, and always reports success.
		this.gameMode = (GAME_MODE)this.PopInt();
		this.selectDungeonId = this.PopInt();

        return true;
	}

	/// <summary>
	/// ローカルデータのセーブデータを取得
	/// </summary>
	/// <returns>ローカルデータ</returns>
	public override string GetDataString()
	{
		// Clears the work buffer first so the string holds only these two values.
		this.ResetWork();
		
		this.PushData(System.Convert.ToInt32(this.gameMode));
		this.PushData(this.selectDungeonId);

		return this.m_oStrData;
	}

	/// <summary>
	/// 真・アドベントクエスト専用　総合点計算
	/// </summary>
	/// <param name="Combos"></param>コンボ総数
	/// <param name="Turns"></param>消去回数
	/// <param name="Floors"></param>クリア階層数
	/// <param name="Continues"></param>コンティニュー回数
	/// <param name="NoDead"></param>無敗フラグ
	/// <param name="UnitSkill"></param>スキル未使用フラグ
	/// <param name="AllPieceClear"></param>ピース全消しフラグ
	/// <returns></returns>
    public static int AdventQuestTotalScore(int Combos, int Turns, int Floors, int Continues, bool NoDead, bool UnitSkill, bool AllPieceClear)
    {
        // Uses m_instance directly, so the singleton must already exist (for example, through
        // instance) before this static call. The total is floored at 0.
        int returnValue = 0;

        returnValue += m_instance.Formula1(Combos, Turns);
        returnValue += m_instance.Formula2(Turns, Floors);
        returnValue += m_instance.Formula3(Continues);
        returnValue += m_instance.Formula4(NoDead, UnitSkill, AllPieceClear);

        if (returnValue < 0)
            returnValue = 0;

        return returnValue;
    }
    private int Formula1(float Combos, float Turns)
    {
        // Zero or negative turns score 0, which avoids dividing by zero. For example, 20 combos
        // over 10 turns gives a ratio of 2; 2^2.6 floors to 6, and (10+6)*100 = 1600.
        if (Turns <= 0)
            return 0;

        float Work = Combos / Turns;
        float Work2 = ((Work * 5) + Mathf.Floor(Mathf.Pow(Work, 2.6f))) * 100;
        int returnValue = RoundByDigit(Work2, 2);
        if (returnValue < 0)
            returnValue = 0;
        UnityEngine.Debug.Log("<color=green>Formula1:" + returnValue + "</color>");
        return returnValue;
    }
    private int Formula2(int Turns, int Floors)
    {
        // 30 or more turns score nothing. For example, 20 turns and 5 floors gives 15, and
        // 20000*(15*15/500) = 9000.
        if (Turns >= 30)
            return 0;

        float Work = Turns - Floors;
        float Work2 = 20000 * (((30 - Work) * (30 - Work)) / 500);
        int returnValue = RoundByDigit(Work2, 2);
        if (returnValue < 0)
            returnValue = 0;
        UnityEngine.Debug.Log("<color=green>Formula2:" + returnValue + "</color>");
        return returnValue;
    }
    private int Formula3(int Continues)
    {
        int Work = Continues;
        // For example, 0 continues gives 20000, 1 gives 5000, and 2 gives 2222.2, which rounds
        // down to 2200.
        float Work2 = 20000 / Mathf.Pow((Work + 1), 2);
        int returnValue =RoundByDigit(Work2, 2);
        if (returnValue < 0)
            returnValue = 0;
        UnityEngine.Debug.Log("<color=green>Formula3:" + returnValue + "</color>");
        return returnValue;
    }
    private int Formula4(bool NoDead, bool UnitSkill, bool AllPieceClear)
    {
        // Each achieved flag adds 5000, so the result ranges from 0 to 15000.
        int returnValue = 0;
        if (NoDead)
        {
            returnValue += 5000;
        }
        if (UnitSkill)
        {
            returnValue += 5000;
        }
        if (AllPieceClear)
        {
            returnValue += 5000;
        }
        if (returnValue < 0)
            returnValue = 0;
        UnityEngine.Debug.Log("<color=green>Formula4:" + returnValue + "</color>");
        return returnValue;
    }
    //指定桁以下切り捨て
    private int RoundByDigit(float Source, int Digit)
    {
        // Rounds down to a multiple of 10^Digit. With Digit 2, 2222.2 becomes 2200 and -150
        // becomes -200, because Floor moves toward negative infinity.
        float Digit10 = Mathf.Pow(10, Digit);
        int returnValue = (int)(Mathf.Floor(Source / Digit10) * Digit10);
        return returnValue;
    }
}
