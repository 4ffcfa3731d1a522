/*
 * Keeps the extra tutorial progress as one bit per step in a long value. That value is mirrored as
 * a decimal string in PlayerPrefs under "AdditionalTutorialStep" and sent to the server. Each save
 * first ORs in the bits already stored in PlayerPrefs and then adds the new step, so the code here
 * only ever sets bits and never clears them. A value from the server replaces the in-memory mask
 * and then goes through the same merge-and-save path. The singleton is created lazily, like the
 * other managers.
 */
using UnityEngine;
using MasterDataTable;

/// <summary>
/// 新規ユーザーチュートリアルに関わるメッセージの統括担当
/// </summary>

public sealed class AdditionalTutorialManager : MonoBehaviour
{
	static AdditionalTutorialManager instance;

	/// <summary>
	/// Every TUTORIAL_STEP value is a distinct power of two, so each step owns exactly one bit of
	/// this mask.
	/// </summary>
	long AdditionalTutorialStep;

	/// <summary>
	/// Test steps with AND and combine them with OR; a value may hold several steps at once.
	/// </summary>
	public enum TUTORIAL_STEP {
		SYSTEM_RESERVED              = 0x00000001,	//!< 何かシステム的に入れておきたいフラグ
		EditDeck5                    = 0x00000002,  //!< デッキ編成画面5 旧フラグ
		GiantGacha                    = 0x00000004,  //!< ガチャ画面　ジャイアすルーレットチュートリアル　現在は使われていない 昔Giant Gachaを実装したが没になった名残 
		GiantGacha2                    = 0x00000008,  //!< ガチャ画面　ジャイアすルーレットチュートリアル　
		EditDeck6                    = 0x00000010,  //!< デッキ編成画面6 
		QuestDropWidgetHint          = 0x00000020,	//!<  クエストドロップ画面
		ChampionshipFirstTutorial		= 0x00000040,	//!< ワールドマッチ
		ChampionshipHint					= 0x00000080,	//!< ワールドマッチ
		ArenaNPCBattle						= 0x00000100,	//!< アリーナNPC強化
		ArenaExchange		                = 0x00000200,	//!< アリーナ交換
		TransSkillTutorial		= 0x00000400,	//!< トランスチュートリアる
		UndergroundOpen       = 0x00000800, //!< 冥獄
		UndergroundFirst       = 0x00001000, //!< 冥獄
		UndergroundFirstClear       = 0x00002000, //!< 冥獄
		UndergroundSecond = 0x00004000, //!< 冥獄
		UndergroundHelpDisp = 0x00008000, //!< 冥獄
	} ;

	//! シングルトン
	public static AdditionalTutorialManager Instance
	{ 
		get {
			if (instance == null) {
				CreateNewInstance();
			} 
			return instance;
		} 
	}


    //--------------------------------------------------------------------------
    //	概要  ：指定されたフラグがオンになっているかを確認する
    //	@param：フラグが何のフラグなのか
    //	戻り値：指定されたフラグがオンになっていたら true
    //--------------------------------------------------------------------------
    public bool IsFlgOn( TUTORIAL_STEP step )
	{
		// For example, a mask of 0x22 tested with EditDeck5 (0x2) gives a nonzero result and
		// returns true; tested with GiantGacha (0x4) it gives zero and returns false.
		bool flg = (AdditionalTutorialStep & (long)step) != 0;
		
		return flg;
	}

    //--------------------------------------------------------------------------
    //	概要  ：指定されたフラグを保存してサーバーにも送る
    //	@param：フラグが何のフラグなのか
    //	戻り値：なし
    //--------------------------------------------------------------------------
    public void SaveAndRequestTutorialStep( TUTORIAL_STEP step )
	{
		// The step is merged and saved locally before the request is built.
		SaveAdditionalTutorialStep(step);

		APIAccessParameter param = new APIAccessParameter();
		// The request carries the whole merged mask, not just the new step.
		param.m_nAdditionalTutorialStep = (ulong)AdditionalTutorialStep;
		APIAgent.Instance.Access( APIAccessId.ID.ADDITIONAL_TUTORIAL_SET_STEP, this, null, null, param );
	}

	// サーバーから受け取ったフラグを保存する。セーブする型が違うので再定義した
	public void LoadAdditionalTutorialStepFromServer(long step)
	{
		// The server value replaces the in-memory mask first. The save call then reloads
		// PlayerPrefs and ORs the stored bits back in, so a bit that was set only locally
		// survives.
		AdditionalTutorialStep = step;

		//小改造、PlayderPrefsに入っている型も変換だ
		SaveAdditionalTutorialStep((TUTORIAL_STEP)step);
	}

	//--------------------------------------------------------------------------
	//	概要  ：保存されているフラグを読み込んでみる※外部からは使わない
	//	@param：フラグが何のフラグなのか
	//	戻り値：なし
	//--------------------------------------------------------------------------
	void LoadAdditionalTutorialStep()
	{
		//PlayderPrefsに保存されているかを確認
		long CheckData = 0;
		// A missing key, an empty string or a string that won't parse is caught here and leaves
		// CheckData at 0.
		try	{CheckData = long.Parse(PlayerPrefs.GetString("AdditionalTutorialStep"),System.Globalization.CultureInfo.InvariantCulture);} //バイナリで不正なデータが入っていた時の回避
		catch{}

		// A zero covers both "nothing saved" and "saved with no bits set"; in either case the
		// current in-memory mask is written out.
		if (CheckData == 0)
		{
			//lngStepがなければセーブする(新規登録時)
			PlayerPrefs.SetString( "AdditionalTutorialStep", AdditionalTutorialStep.ToString(System.Globalization.CultureInfo.InvariantCulture) );
			PlayerPrefs.Save();
		}
		else
		{
			//lngStepがあればフラグを足す
			AdditionalTutorialStep = AdditionalTutorialStep | CheckData;
		}
	}

    //--------------------------------------------------------------------------
    //	概要  ：保存指定されたフラグをセーブする
    //	@param：フラグが何のフラグなのか
    //	戻り値：なし
    //--------------------------------------------------------------------------
    public void SaveAdditionalTutorialStep(TUTORIAL_STEP Step)
	{
		// Loading first keeps bits saved earlier in PlayerPrefs from being dropped when the new
		// value is written back.
		LoadAdditionalTutorialStep();
		
		AdditionalTutorialStep = AdditionalTutorialStep | (uint)Step;
		
		// InvariantCulture keeps the written string in the same format that the long.Parse in
		// LoadAdditionalTutorialStep reads back.
		PlayerPrefs.SetString("AdditionalTutorialStep", AdditionalTutorialStep.ToString(System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	void Awake()
	{
		instance = this;
	}

	static void CreateNewInstance()
	{
		GameObject go = new GameObject("SINGLETON::AdditionalTutorialManager");
		instance = go.AddComponent<AdditionalTutorialManager>();
	}
}
