/*
 * Keeps the player's artifact state in one persistent singleton: owned artifacts keyed by user
 * artifact id, decks keyed by deck index, the master and experience tables, and the artifact gacha
 * data. Server responses arrive through the Set methods, and the Get methods read back from these
 * collections. Deck reads and syncs go to the guild war deck store while
 * GuildWarManager.InGuildWar is true, and to the local deck dictionary otherwise. Which artifacts
 * count as new is kept in a saved JSON id list, so the flags survive a restart. The master and
 * experience tables are static fields and must be set before their lookup methods are called.
 */
using System.Collections.Generic;


public class ArtifactManager : Singleton<ArtifactManager>
{
    #region constant
    /// <summary>
    /// Name of the single array property in the saved JSON that holds the new user artifact ids;
    /// both the writer and the reader use it.
    /// </summary>
    private const string JSON_KEY_NEWLIST = "newusrafs";
    #endregion

    #region static

    /// <summary>
    /// ソート種別
    /// </summary>
    public enum AF_SORT
    {
        AFID,
    }

    /// <summary>
    /// ガチャ利用条件
    /// </summary>
    public enum GACHABLE
    {
        DENY_FORCE = 0,         //マスターステップなどでガチャ禁止
        DENY_SHORTAGE_RANK,     //ランク不足
        ALLOW,                  //ガチャ可能
    }

    /// <summary>
    /// Sorts the given list in place and returns nothing, so the caller's list is changed. A null
    /// list is ignored. AFID is the only sort kind, and an unmatched kind leaves the list as it
    /// was.
    /// </summary>
    public static void SortUserArtifactList( List<UserArtifactData> data , AF_SORT type , bool isAsc )
    {
        if ( data == null ) { return; }

        switch ( type ) {
        //------------------------------------------------------
        case AF_SORT.AFID:

            if ( isAsc == true ) {
                // List.Sort is not stable, so artifacts with the same ArtifactId may end up in any
                // order relative to each other.
                data.Sort( CompareAfId_Asc );
            } else {
                data.Sort( CompareAfId_Desc );
            }
					break;
					
				}

    }


    /// <summary>
    /// システム画面WebViewのURL構成部
    /// </summary>
    public enum WebViewId
    {
        HINT = 1,
        HINT_ARENA = 2,
    }

    #endregion // static

    #region Member
    
    /// <summary>
    /// Null until SetArtifactMaster is called; GetArtifactMaster scans this array in order.
    /// </summary>
    private static ArtifactMasterCache[] s_afMaster = null;

    /// <summary>
    /// Null until SetArtifactExperienceMaster is called; maps an experience type to its level rows
    /// in the order they were received.
    /// </summary>
    private static Dictionary<int, List<ArtifactExperienceMasterCache>> s_afExpMaster = null;

    /// <summary>
    /// Keyed by UserArtifactId, as SetUserArtifactDataList adds them.
    /// </summary>
    private Dictionary<int, UserArtifactData> m_userArtifactDataList = new Dictionary<int, UserArtifactData>();

    /// <summary>
    /// Keyed by deck index; InitEmptyDeck keeps every index from 0 up to DeckNumMax minus one
    /// present.
    /// </summary>
    private Dictionary<int, UserArtifactDeckData> m_userArtifactDeckDataList = new Dictionary<int, UserArtifactDeckData>();

   //--- ガチャ ---//
    private ArtifactGachaOverallData m_afGachaOverallData = new ArtifactGachaOverallData();

    #endregion

    #region property

    /// <summary>
    /// Builds a new dictionary on each call from the local deck list only, even during guild war,
    /// pairing each deck index with that deck's WorkDeck.
    /// </summary>
    public Dictionary<int , EditableUserArtifactDeckData > GetEditableUserArtifactDecks()
    {
        Dictionary<int , EditableUserArtifactDeckData > a = new Dictionary<int , EditableUserArtifactDeckData >();
        foreach ( var kv in m_userArtifactDeckDataList ) {
            a.Add( kv.Key , kv.Value.WorkDeck );
        }
        return a;
    }

    /// <summary>おすすめガチャのバナー</summary>
    public string RecBannerName { get { return masterDataManager.Instance.gachaData.AirtifactBanner; } }

    /// <summary>アーティファクトガチャ無料の判定</summary>
    public bool FreeAvailable {
        get {
            if ( CheckGachable() != GACHABLE.ALLOW ) {
                // 無料アーティファクトガチャができない
                return false;
            }
            // Free play also needs the gacha to be allowed; with AirtifactFree at 0 or below it
            // stays false.
            return masterDataManager.Instance.gachaData.AirtifactFree > 0;
        }
    }

    #endregion


    //=========================================================================
    public int GetSlotOpenUserRank( int _slotIdx )
    {
        // Converts the zero-based index to the one-based slot number used as the constant key, so
        // index 0 reads key "1".
        int slotNum = _slotIdx + 1;
        if ( UserArtifactDeckData.MAX_SLOT < slotNum || slotNum < 1 ) {
            // An out-of-range slot is only logged, and the lookup still runs with that number.
            UnityEngine.Debug.LogError("GetSlotOpenUserRank irregular slotNum=" + slotNum);
        }
        return masterDataManager.Instance.GetConstNumber( masterDataManager.CONST_ID.ARTIFACT_OPEN_LV_SLOT , slotNum.ToString() );
    }

    /// <summary>編集デッキ用データ</summary>
    public EditableUserArtifactDeckData GetEditableUserArtifactDeck( int _deckIdx )
    {
        // Goes through GetUserArtifactDeck, so during guild war this is the guild war deck's
        // WorkDeck.
        UserArtifactDeckData uadd = GetUserArtifactDeck( _deckIdx );
        if (uadd == null) {
            return null;
        }
        return uadd.WorkDeck;
    }

    /// <summary>保存用データ（デッキ編集を適用させないフラグを立てておくこと）</summary>
    public UserArtifactDeckData GetUserArtifactDeck( int _deckIdx )
    {
        UserArtifactDeckData retDeckData = null;
        // During guild war the deck comes from the guild war deck store and the local dictionary
        // is not read.
        if ( GuildWarManager.InGuildWar ) {
            retDeckData = GuildWarManager.Deck.GetArtifactDeck( _deckIdx );
        } else {
            // An index that is not present gives null rather than throwing.
            if ( m_userArtifactDeckDataList != null && m_userArtifactDeckDataList.ContainsKey( _deckIdx ) ) {
                retDeckData = m_userArtifactDeckDataList[_deckIdx];
            }
        }
        return retDeckData;
    }


    public List<UserArtifactData> GetExceptArtifactForDeck( int _deckIdx )
    {
        List<UserArtifactData> temp = null;
        
        // Returns the guild war deck store's list for the deck, or null when not in guild war.
        if ( GuildWarManager.InGuildWar )
        {
            temp = GuildWarManager.Deck.GetExceptArtifactForDeck( _deckIdx );
        }
        else
        {
        }

        return temp;
    }



    //=========================================================================
    public List< UserArtifactData > GetUserArtifactDatas()
    {
        //合成などの処理でソートが適用され、UserIdで引っ張るGetの挙動に影響を及ぼさないよう
        //新規リストを作成して返却している.
        List< UserArtifactData> uadList = new List< UserArtifactData >( m_userArtifactDataList.Values );
        return uadList;
    }

    /// <summary>ユーザ所持アーティファクトデータ取得</summary>
    public UserArtifactData GetUserArtifactData( int _userAfId )
    {
        if ( m_userArtifactDataList == null ) { return null; }

        // Ids of zero or below return null without a lookup.
        if ( _userAfId <= 0 ) { return null; }

        if ( m_userArtifactDataList.ContainsKey( _userAfId ) ) {
            return m_userArtifactDataList[ _userAfId ];
        }
        return null;
    }

    public UserArtifactData GetUserArtifactDataByMasterId( int _artifactId )
    {
        if ( m_userArtifactDataList == null ) { return null; }

        if ( _artifactId <= 0 ) { return null; }

        // Linear scan over the owned artifacts that returns the first entry with the matching
        // master id.
        foreach ( KeyValuePair<int , UserArtifactData> kv in m_userArtifactDataList ) {
            if ( kv.Value.ArtifactId == _artifactId ) {
                return kv.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 全てのユーザアーティファクトを既読にする
    /// </summary>
    public void SetUserArtifactsAlreadyRead()
    {
        // Clears the flag in memory and deletes the saved id list, so a later initial load flags
        // nothing as new.
        foreach ( KeyValuePair<int , UserArtifactData> kv in m_userArtifactDataList ) {
            kv.Value.SetNew( false );
        }
        TeldevoPrefs.DeleteJson( TeldevoPrefs.JsonId.ARTIFACT_NEW_LIST );
    }

    //---------------------------------------------------------------------
    public void ResyncArtifactDeckToEditable()
    {
        // Calls ClearWorkDeck on every deck in the active set, guild war or local.
        SyncUserArtifactDeckData();
    }
    
    //---------------------------------------------------------------------
    /// <summary>アーティファクトデッキ構成を編集しているか、フラグ確認</summary>
    public bool IsDirtyEditableDeck()
    {
        // During guild war only the guild war deck's flag is checked; otherwise any single dirty
        // local deck makes this true.
        if ( GuildWarManager.InGuildWar ) {
            return GuildWarManager.Deck.IsDirtyArtifactData;
        }
        foreach ( KeyValuePair<int , UserArtifactDeckData> kv in m_userArtifactDeckDataList ) {
            if ( kv.Value.IsDirty ) {
                return true;
            }
        }
        return false;
    }

	//========================================================
	//▽アーティファクトガチャ
	public List< ArtifactGachaData > GetArtifactGachaDatas( int gachaVer )
	{
		return m_afGachaOverallData.GetArtifactGachaDatas(gachaVer);
	}

	public ArtifactGachaData GetArtifactGachaDataByThemeId(int _afGachaThemeId)
	{
		if (_afGachaThemeId <= 0) {
			return null;
		}

		return m_afGachaOverallData.GetArtifactGachaData(_afGachaThemeId);
	}

	public List<ArtifactGachaResultData> GetArtifactGachaResultDatas()
	{
		return m_afGachaOverallData.GetArtifactGachaResultDatas();
	}

	public List<ArtifactGachaHistoryData> GetArtifactGachaHistoryDatas()
	{
		return m_afGachaOverallData.GetArtifactGachaHistoryDatas();
	}

	/// <summary>
	/// 日付が変わったぜ、アーティファクトガチャのデータを再読み込み。
	/// </summary>
	public void ResetDayStraddleArtifactGachaData()
	{
		// Resets the gacha data only when the overall data reports a day change; otherwise this
		// call does nothing.
		if (m_afGachaOverallData.IsGachaDataDayStraddle) {
			m_afGachaOverallData.ResetArtifactGachaData();
		}
	}

	//確定演出
	public Dictionary<int, List<ArtifactGachaGetableData>> GetArtifactGachaGetableDatas()
	{
		return m_afGachaOverallData.GetArtifactGachaGetableDatas();
	}

	//アーティファクトガチャのプレイ情報
	public ArtifactGachaOverallData.PlayedData GetArtifactGachaPlayedData()
	{
		ArtifactGachaOverallData.PlayedData ret = m_afGachaOverallData.m_playedData;
		// An invalid played record is logged but still returned, so callers get it either way.
		if (!ret.IsValid()) {
			UnityEngine.Debug.LogError("invalid PlayedData themeId=" + ret.gachaPlayedThemeId
				+ " effect=" + ret.effect + " heraldBf=" + ret.heraldBf);
		}
		return ret;
	}

    //▽アーティファクトガチャ
	//========================================================


    /// <summary>ガチャ利用判断</summary>
    public ArtifactManager.GACHABLE CheckGachable()
    {
        // The master switch is checked first, so a disabled gacha gives DENY_FORCE even when the
        // rank is too low.
        if ( !masterDataManager.Instance.isEnableArtifact( masterDataManager.CTRL_ARTIFACT.GACHA ) ) {
            return GACHABLE.DENY_FORCE;
        }

        int checkRank = masterDataManager.Instance.GetConstNumber( masterDataManager.CONST_ID.ARTIFACT_GACHA_OPEN_LV , string.Empty );
        // With an open level of 10, a user at level 9 gets DENY_SHORTAGE_RANK and a user at level
        // 10 gets ALLOW.
        if ( masterDataManager.Instance.userDataInfo.Lv < checkRank ) {
            return GACHABLE.DENY_SHORTAGE_RANK;
        }

        return GACHABLE.ALLOW;
    }

    /// <summary>
    /// デッキ編集出来るか判定（強制OFFの判定を挟む）
    /// </summary>
    public bool IsEnableDeck()
    {
        //まずはマスターOFFされていないか見る
        if ( !masterDataManager.Instance.isEnableArtifact( masterDataManager.CTRL_ARTIFACT.DECK ) ) {
            return false;
        }

        // The deck needs two or more slots or at least one owned artifact, and in both cases
        // tutorial progress above 11.
        if ( masterDataManager.Instance.userDataInfo.ArtifactSlotNum >= 2 || m_userArtifactDataList.Count > 0 ) {
            //チュートリアルが最終ステージをクリアしていれば表示OK
            if ( WorldMapDataManager.Instance.GetProgress( WorldMapDataManager.PathType.TUTORIAL ) > 11 ) {
                return true;
            }
        }
        return false;
    }


    #region アーティファクトマスター関数
    
    /// <summary>
    /// アーティファクトマスターキャッシュを取得
    /// </summary>
    public ArtifactMasterCache GetArtifactMaster( int _artifactId )
    {
        // Returns the first entry in the array whose AfId matches, or null when none does.
        foreach ( ArtifactMasterCache afMaster in s_afMaster ) {

            if ( afMaster.AfId != _artifactId ) { continue; }

            return afMaster;
        }

        return null;
    }


    #endregion

    #region アーティファクト経験値マスター関数

    /// <summary>
    /// 現在のアーティファクト経験値マスターと、次のマスターを取得
    /// 複数存在した場合、同じ値のマスターを上書きしてしまうので、ダメ
    /// </summary>
    public void GetArtifactExpMasterAndNext( int _expType, int _level , out ArtifactExperienceMasterCache target, out ArtifactExperienceMasterCache next )
    {
		// Counts down the two rows still to find, the current level and the next one, so the loop
		// stops as soon as both have been seen.
		int putNum = 2;

		target = null;
		next = null;

		// An unknown experience type is logged and both outputs stay null.
		if (!s_afExpMaster.ContainsKey(_expType)) {
			UnityEngine.Debug.LogError("ExpMaster not found expType=" + _expType);
			return;
		}

		foreach (ArtifactExperienceMasterCache expMaster in s_afExpMaster[_expType]) {
            //サーバー側で次レベルに移るデータが無いと、そもそもサーバー処理がエラーやから
            //一旦上限値に達した時に、経験値が0埋まってるパターンのマスターは存在しない。

            if (expMaster.Level == _level) {
                target = expMaster;
                // For level 5, the rows for levels 5 and 6 each bring the count down by one, and
                // the method returns after the second of them in list order. If a row is missing,
                // its output stays null and the whole list is scanned.
                if (--putNum <= 0) {
                    return;
                }
            }
            else if (expMaster.Level == (_level + 1)) {
                next = expMaster;
                if (--putNum <= 0) {
                    return;
                }
            }
		}
    }

    #endregion




    void Awake()
    {
        // A second instance logs an error and destroys only this component, leaving the GameObject
        // in place, so the first instance stays the only one.
        if ( this != Singleton<ArtifactManager>.Instance ) {
            Debug.LogError("ArtifactManager Awake DoubleInstance");
            Destroy( this );
            return;
        }
        // Keeps the manager across scene loads, so its collections live for the whole session.
        DontDestroyOnLoad( this.gameObject );
    }

    public void Init()
    {
    }



    /// <summary>アーティファクトHPで使うURLの組み立て</summary>
    public string GetWebViewURL(WebViewId _wbId)
    {
        // Appends the numeric enum value to the help base URL, so HINT_ARENA gives the base URL
        // followed by "2".
        string ret = APIAgent.Instance.GetUrl(APIAgent.URL.URL_ARTIFACT_HELP)
                      + ((int)_wbId).ToString();

        return ret;
    }


    #region ユーザアーティファクトデータ GameWebAPI
    //===============================================================================

    /// <summary>
    /// サーバから取得したユーザアーティファクト一覧を全て設定
    /// </summary>
    public void SetUserArtifactDataList( List< UserArtifactData > _uadList , bool isInitialSet )
    {
        // Recreates the dictionary if it is null, so the merge below can still run.
        if ( m_userArtifactDataList == null ) {
            m_userArtifactDataList = new Dictionary<int , UserArtifactData>();
            UnityEngine.Debug.LogError("m_userArtifactDataList is null");
        }

        //------------------------------
        List<UserArtifactData > tempUnknownAfs = new List<UserArtifactData >();
        
        // Artifacts already held are updated in place through UpdateData; unseen ids are added and
        // collected as new. Held artifacts missing from the input are kept.
        foreach ( UserArtifactData update in _uadList ) {
            if ( m_userArtifactDataList.ContainsKey( update.UserArtifactId ) ) {
                m_userArtifactDataList[ update.UserArtifactId ].UpdateData( update );
            } else {
                m_userArtifactDataList.Add( update.UserArtifactId , update );
                tempUnknownAfs.Add( update );
            }
        }

        //------------------------------
        if ( tempUnknownAfs.Count <= 0 ) { return; }

        // On the initial load, only artifacts whose ids were saved as new get the flag back. On
        // later updates, every unseen artifact is flagged and saved.
        if ( isInitialSet ) {
            CheckByNewList( tempUnknownAfs );
        } else {
            AddToNewList( tempUnknownAfs );
        }
    }


    //------------------------------
    /// <summary>
    /// 新規追加されたのでリストに加える
    /// </summary>
    private void AddToNewList( List< UserArtifactData > addedUserAfs )
    {
        //▽セーブからもらう
        int[] rets = LoadNewUserAfIds();
        // Starts from the saved ids so that earlier new artifacts keep their place in the list.
        List<int> temp;
        if ( rets == null ) {
            temp = new List<int>();
        } else {
            temp = new List<int>( rets );
        }

        //▽新規を加える
        foreach ( UserArtifactData load in addedUserAfs ) {
            // The flag is set before saving, so the in-memory state stays new even if saving
            // fails.
            load.SetNew( true );
            temp.Add( load.UserArtifactId );
        }

        //▽セーブ
        try {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Writes the JSON text by hand: saved ids 3 and 7 plus a new 12 give { "newusrafs" :
            // [3,7,12] }.
            sb.Append("{ \"");
            sb.Append( JSON_KEY_NEWLIST );
            sb.Append("\" : [");
            int max = temp.Count;
            for ( int i = 0 ; i < max ; i++ ) {
                if ( i > 0 ) { sb.Append(","); }
                sb.Append( temp[i] );
            }
            sb.Append("] }");

            JSONObject json = new JSONObject( sb.ToString() );
            TeldevoPrefs.SaveJson( TeldevoPrefs.JsonId.ARTIFACT_NEW_LIST , json );
        } 
        catch ( System.Exception e ) {
            // A failed save is logged and not rethrown.
            Debug.LogError( e );
        }
    }

    /// <summary>
    /// 新規追加されたものを要チェック
    /// </summary>
    private void CheckByNewList( List< UserArtifactData > addedUserAfs )
    {
        // Without a saved list, nothing is flagged new on the initial load.
        int[] rets = LoadNewUserAfIds();
        if ( rets == null ) { return; }

        // Matches each saved id against the added artifacts and stops at the first hit. The saved
        // list itself is not changed here.
        foreach ( int usrAfId in rets ) {
            foreach ( UserArtifactData uad in addedUserAfs ) {
                if ( uad.UserArtifactId == usrAfId ) {
                    uad.SetNew( true );
                    break;
                }
            }
        }
    }


    /// <summary>ユーザアーティファクトIDリストを取得</summary>
    private int[] LoadNewUserAfIds()
    {
        JSONObject json = TeldevoPrefs.GetJson( TeldevoPrefs.JsonId.ARTIFACT_NEW_LIST );

        // Both a missing and an empty saved object give null, which both callers treat as no saved
        // ids.
        if ( json == null || json.IsEmpty ) {
            return null;
        }
        int[] ret = json.GetIntArray( JSON_KEY_NEWLIST );
        return ret;
    }



    //===============================================================================
    /// <summary>
    /// サーバから取得したユーザアーティファクトデッキ一覧を全て設定
    /// </summary>
    public void SetUserArtifactDeckDataList( List< UserArtifactDeckData > _uaddList )
    {
        // Replaces the whole local deck set. Dictionary.Add throws if two decks in the input share
        // a DeckIdx.
        m_userArtifactDeckDataList.Clear();

        foreach ( UserArtifactDeckData load in _uaddList ) {
            m_userArtifactDeckDataList.Add( load.DeckIdx , load );
        }

        // Fills in gaps after loading: with DeckNumMax 3 and server decks 0 and 2, an empty deck 1
        // is created.
        InitEmptyDeck();
    }

    /// <summary>
    /// アーティファクトデッキ増設のコール場所が特定できないので、このクラスの監視
    /// </summary>
    public void ExtendedDeckNum()
    {
        // Run after the deck limit grows, so the new indices get empty decks.
        InitEmptyDeck();
    }


    /// <summary>
    /// 存在しない法則のデッキ初期化
    /// </summary>
    private void InitEmptyDeck()
    {
        int maxExtendIdx = masterDataManager.Instance.userDataInfo.DeckNumMax;
        // Only indices that are missing are added, so existing decks are never replaced and the
        // call can be repeated.
        for ( int idx = 0 ; idx < maxExtendIdx ; idx++ ) {
            if ( !m_userArtifactDeckDataList.ContainsKey( idx ) ) {
                UserArtifactDeckData addEmpty = new UserArtifactDeckData( idx );
                m_userArtifactDeckDataList.Add( idx ,  addEmpty );
            }
        }
    }


    //---------------------------------------------------------------
    /// <summary>編集掛けれるデッキデータの同期処理</summary>
    public void SyncEditableUserArtifactDeckData()
    {
        // Calls SyncFromWork on every deck in the active set: guild war decks during guild war,
        // local decks otherwise.
        if ( GuildWarManager.InGuildWar ) {
            Dictionary<int , UserArtifactDeckData> tempDict = GuildWarManager.Deck.ArtifactDeckDict;
            foreach (KeyValuePair<int , UserArtifactDeckData> kv in tempDict){
                kv.Value.SyncFromWork();
            }
        } else {
            foreach ( KeyValuePair<int , UserArtifactDeckData> kv in m_userArtifactDeckDataList ) {
                kv.Value.SyncFromWork();
            }
        }
    }

    /// <summary>
    /// Calls ClearWorkDeck on every deck in the active set, chosen the same way as in
    /// SyncEditableUserArtifactDeckData.
    /// </summary>
    private void SyncUserArtifactDeckData()
    {
        if ( GuildWarManager.InGuildWar ) {
            Dictionary<int , UserArtifactDeckData> tempDict = GuildWarManager.Deck.ArtifactDeckDict;
            foreach ( KeyValuePair<int , UserArtifactDeckData> kv in tempDict ) {
                kv.Value.ClearWorkDeck();
            }
        } else {
            foreach ( KeyValuePair<int , UserArtifactDeckData> kv in m_userArtifactDeckDataList ) {
                kv.Value.ClearWorkDeck();
            }
        }
    }
    //===============================================================================
    #endregion



    #region ユーザアーティファクトデータ Comparison Delegate Func
    private static int CompareAfId_Asc( UserArtifactData afd , UserArtifactData other )
    {
        return afd.ArtifactId.CompareTo( other.ArtifactId );
    }
    private static int CompareAfId_Desc( UserArtifactData afd , UserArtifactData other )
    {
        // Swapping the operands reverses the ascending order without a second pass.
        return other.ArtifactId.CompareTo( afd.ArtifactId);
    }
    #endregion

    #region アーティファクトマスターデータ GameWebAPI
    /// <summary>
    /// サーバから取得したアーティファクトマスターを全て設定
    /// </summary>
    public void SetArtifactMaster( ArtifactMasterCache[] afMaster )
    {
        // Stores the array as given; it is shared through the static field by every instance.
        s_afMaster = afMaster;
    }
    #endregion

    #region アーティファクト経験値マスターデータ GameWebAPI
    /// <summary>
    /// サーバから取得したアーティファクト経験値を全て設定
    /// </summary>
    public void SetArtifactExperienceMaster( ArtifactExperienceMasterCache[] expMaster )
    {
        // Replaces the whole table, grouping rows by ExpType and keeping their input order within
        // each group.
        s_afExpMaster = new Dictionary< int , List<ArtifactExperienceMasterCache> >();
        foreach ( ArtifactExperienceMasterCache afExpMaster in expMaster ) {
            if ( !s_afExpMaster.ContainsKey( afExpMaster.ExpType ) ) {
                s_afExpMaster.Add( afExpMaster.ExpType , new List<ArtifactExperienceMasterCache>() );
            }
            s_afExpMaster[ afExpMaster.ExpType ].Add( afExpMaster );
        }
    }
    #endregion

    #region '15/11/18 アーティファクトガチャ GameWebAPI

    public void SetAfGachaListByJson(JSONObject json, int gachaVer)
    {
        // Each gacha setter passes the response straight to the shared overall gacha data, which
        // the gacha getters above read from.
        m_afGachaOverallData.CreateArtifactGachaDatasByJson(json, gachaVer);
    }

    public void SetAfGachaResultByJson(JSONObject json)
    {
        m_afGachaOverallData.CreateArtifactGachaResultDatasByJson(json);
    }

    public void SetAfGachaPlayed(int _playThemeId)
    {
        m_afGachaOverallData.SetPlayedThemeId(_playThemeId);
    }

	public void SetAfGachaHistoryByJson(JSONObject json)
	{
		m_afGachaOverallData.CreateArtifactGachaHistoryDatasByJson(json);
	}

	public void SetAfGachaGetableByJson(JSONObject json)
	{
		m_afGachaOverallData.CreateArtifactGachaGetableDatasByJson(json);
	}

    #endregion '15/11/18 アーティファクトガチャ GameWebAPI

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_ARTIFACT_MANAGER is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_ARTIFACT_MANAGER")]
    private void _DebugLog(object message)
    {
        Debug.Log("<color=lightblue>[ArtifactMng]" + message +"</color>");
    }
}
