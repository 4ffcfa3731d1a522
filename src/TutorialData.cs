/// <summary>
/// Stores tutorial progress: a STATUS, a step number, a gacha theme id and one bool flag per sub
/// tutorial. Each SubStep value ORs one distinct power of two from 1 to 32768 with
/// SUB_TUTORIAL_MASK (0x10000), so all of them lie from 65537 upward; for example, Party is 32 |
/// 65536 = 65568. A new instance starts at NONE with step 0, so IsTutorial stays false until Status
/// is set to NOT_FINISH. Nothing in the class links the bool flags to the SubStep values.
/// </summary>
public class TutorialData	// クラスにするのは臨時的. パラメータ一時保存
{
	private const int SUB_TUTORIAL_MASK = 0x10000;

	public enum STATUS
	{
		NONE = -1,
		NOT_FINISH = 0,
		FINISH = 1,
	}

	// もし値が衝突してきたら適当にいじって下さい.
	public enum SubStep
	{
		Nickname = 1 | SUB_TUTORIAL_MASK,
		Multiplayer = 2 | SUB_TUTORIAL_MASK,
		Evolution = 4 | SUB_TUTORIAL_MASK,
		Unlockability = 8 | SUB_TUTORIAL_MASK,
		
		Fusion = 16 | SUB_TUTORIAL_MASK,
		Party = 32 | SUB_TUTORIAL_MASK,
		Soul = 64 | SUB_TUTORIAL_MASK,
		Fountain = 128 | SUB_TUTORIAL_MASK,
		
		EvolutionPiece = 256 | SUB_TUTORIAL_MASK,
		SoulPiece = 512 | SUB_TUTORIAL_MASK,
		DailyEvent = 1024 | SUB_TUTORIAL_MASK,
		MyMonsterMission = 2048 | SUB_TUTORIAL_MASK,

        MyMonsterMission2 = 4096 | SUB_TUTORIAL_MASK,
		PVPTutorialWebView = 8192 | SUB_TUTORIAL_MASK,
		MultiAdventKick = 16384 | SUB_TUTORIAL_MASK,
		SecondGacha = 32768 | SUB_TUTORIAL_MASK,

	}

	public TutorialData() 
	{
		this.status = STATUS.NONE;
		this.step = 0;
		this.gachaThemeId = 0;
	}

	public STATUS Status 
	{
		get {return this.status;}
		set {this.status = value;}
	}

	public bool IsTutorial
	{
		get {return this.status == STATUS.NOT_FINISH;}
	}

	public int Step 
	{
		get {return this.step;}
		set {this.step = value;}
	}
	
	public bool nickname { get; set; }
	public bool multiplay { get; set; }
	public bool evolution { get; set; }
	public bool unlockability { get; set; }
	public bool fusion { get; set; }
	public bool party { get; set; }
	public bool soul { get; set; }
	public bool fountain { get; set; }
	public bool evolutionPiece { get; set; }
	public bool soulPiece { get; set; }
	public bool dailyEvent { get; set; }
	public bool myMonsterMission { get; set; }	//!< 初マイモン
    public bool myMonsterMission2 { get; set; }
	public bool PVPTutoWebView { get; set; }	//!< PVPチュートリアル経路案内
    public bool multiAdventKick { get; set; }   //!< マルチ準備から経路選択
    public bool secondGacha { get; set; }		//!< 2回目ガチャ演出

	private TutorialData.STATUS status;
	private int step;

	private int gachaThemeId;
	public int GachaThemeId
	{
		get {return this.gachaThemeId;}
		set {this.gachaThemeId = value;}
	}

	public bool IsTutorialGacha
	{
		get {return false;}
	}

	public void DumpLog()
	{
	}
}
