/*
 * Builds the data behind the monster filter screen from master tables. makeInstance allocates
 * every list via Init, then sorts each GenreGrepData row by its Type into the ability, skill,
 * skill-form or other sections, wrapping it in a RootGenre. Ability and skill roots get their
 * selectable entries by walking the wiki genre tables as a parent-child tree; rebirth, gender,
 * tribe and soulburst roots turn each listed ID straight into one entry with a looked-up name.
 * Callers then read the finished lists through the getters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;


/**
 * モンスターの絞り込み用データを作る
 */
public class MonsterGrepMaster
{
	// data by root-genre(ルートジャンル(全タイプ) データ)
	private List<RootGenre> skillRootGenres;
	private List<RootGenre> skillFormRootGenres;
	/// <summary>
	/// One list per GREP_ABILITY_TYPE slot, filled by Init; the length follows MAX, so a member
	/// added before MAX adds a slot.
	/// </summary>
	private List<RootGenre>[] abilityRootGenres = new List<RootGenre>[ (int) GREP_ABILITY_TYPE.MAX ]; // ability's count may be increase for exp. 可能性あり
	/// <summary>
	/// Indexed by GREP_OTHER_TYPE in the same way as the ability array.
	/// </summary>
	private List<RootGenre>[] otherRootGenres = new List<RootGenre>[ (int) GREP_OTHER_TYPE.MAX ];

	// アビリティの検索セクションタイプ
	public enum GREP_ABILITY_TYPE
	{
		ABILITY_OTHER,
		ABILITY_MAIN_1,
		ABILITY_MAIN_2,
		MAX,
	}
	// その他の検索セクションタイプ
	public enum GREP_OTHER_TYPE
	{
		REBIRTH,
		GENDER,
		TRIBE,
		SOULBURST,
		MAX,
	}
	public enum GREP_REBIRTH_GENRE_ID
	{
		NONE = 0,
		ANY = 1,
	}

	// ジャンルタイプ
	private enum GENRE_GREP_TYPE
	{
		NONE = 0,
		ABILITY_OTHER = 1, // アビリティ　アビリティジャンル　ブレイクタイプ、回復の種、他全部。
		SKILL = 2,					// スキル
		SKILLFORM = 3, // スキル形態
		ABILITY_MAIN_1 = 4, // アビリティ　メインアビリティ特殊エリア その１
		ABILITY_MAIN_2 = 5, // アビリティ　メインアビリティ特殊エリア　その２
		REBIRTH = 6, // 転生表示セクションタイプ
		GENDER = 7, // 性別表示セクションタイプ
		TRIBE = 8, // 属性表示セクションタイプ	
		SOULBURST = 9, // ソウルバースト表示セクションタイプ
	}
	public enum GREP_SOULBURST_GENRE_ID
	{
		NONE = 0,	// 選択なし
		ANY,		// 全ソウルバースト対象（選択時はこれのみ）
	}

	/// <summary>
	/// Private so instances come only from makeInstance, which calls Init before anything reads the
	/// lists.
	/// </summary>
	private MonsterGrepMaster()
	{
	}

	/// <summary>
	/// MAX or any value outside the enum throws IndexOutOfRangeException; GetOtherRootGenres
	/// behaves the same.
	/// </summary>
	public List<RootGenre> GetAbilityRootGenres( GREP_ABILITY_TYPE _grepType )
	{
		return abilityRootGenres[ (int) _grepType ];
	}
	

	public List<RootGenre> GetSkillRootGenres
	{
		get{ return skillRootGenres; }
	}
	
	public List<RootGenre> GetSkillFormRootGenres
	{
		get{return skillFormRootGenres;}
	}

	public List<RootGenre> GetOtherRootGenres(GREP_OTHER_TYPE _grepType)
	{
		return otherRootGenres[ (int) _grepType ];
	}

	/// <summary>
	/// Must run before any list is used, since every array slot and both skill lists start out
	/// null.
	/// </summary>
	private void Init()
	{
		for ( int i = 0; i < abilityRootGenres.Length; i++ ) {
			abilityRootGenres[i] = new List<RootGenre>();
		}

		skillRootGenres = new List<RootGenre> ();
		skillFormRootGenres = new List<RootGenre>();

		for ( int i=0; i < otherRootGenres.Length; i++) {
			otherRootGenres[i] = new List<RootGenre>();
		}
	}

	/* データを渡して絞り込みヘルパーを作る */
	public static MonsterGrepMaster makeInstance (
		IEnumerable<GenreGrepTable.GenreGrepData> genreGrepRaws,
		IEnumerable<WikiAbilityGenreTable.WikiAbilityGenreData> wikiAbiGenreRaws,
		IEnumerable<WikiSkillGenreTable.WikiSkillGenreData> wikiSkillGenreRaws
	){
		MonsterGrepMaster ret = new MonsterGrepMaster();
		ret.Init();

		// 最初の大項目をリスト化
		foreach (GenreGrepTable.GenreGrepData d in genreGrepRaws) {
			// Type holds GENRE_GREP_TYPE values, which differ from the GREP_ABILITY_TYPE and
			// GREP_OTHER_TYPE slot indexes, so each case picks its slot explicitly; Type 4
			// (ABILITY_MAIN_1) goes to slot 1.
			switch( d.Type ){
			case (int) GENRE_GREP_TYPE.ABILITY_OTHER: // アビリティ　その他
			case (int) GENRE_GREP_TYPE.ABILITY_MAIN_1 : // アビリティ　メインアビリティ 特殊その１
			case (int) GENRE_GREP_TYPE.ABILITY_MAIN_2 : // アビリティ　メインアビリティ 特殊その２
				RootGenre addRootAbility = new RootGenre (d);
				List<GenreData> addAbiListGd = new List<GenreData> ();
				// All children of all listed root IDs go into one flat list, in the order the IDs
				// appear.
				foreach (int rootGenreId in addRootAbility.genreIds) {
					GetChildrenGenreAbility (rootGenreId, wikiAbiGenreRaws, addAbiListGd , (GENRE_GREP_TYPE)d.Type );
				}
				addRootAbility.genreDatas = addAbiListGd;
				if ( d.Type == (int)GENRE_GREP_TYPE.ABILITY_OTHER ) {
					ret.abilityRootGenres [(int)GREP_ABILITY_TYPE.ABILITY_OTHER].Add (addRootAbility);
				} else if (d.Type == (int)GENRE_GREP_TYPE.ABILITY_MAIN_1 ){
					ret.abilityRootGenres[ (int) GREP_ABILITY_TYPE.ABILITY_MAIN_1 ].Add( addRootAbility );
				}else if (d.Type == (int)GENRE_GREP_TYPE.ABILITY_MAIN_2 ){
					ret.abilityRootGenres[ (int) GREP_ABILITY_TYPE.ABILITY_MAIN_2 ].Add( addRootAbility );
				}
				break;
				
			case (int) GENRE_GREP_TYPE.SKILL: // Skill
				RootGenre addRootSkill = new RootGenre (d);
				List<GenreData> addSkillListGd = new List<GenreData> ();
				foreach (int rootGenreId in addRootSkill.genreIds) {
					GetChildrenGenreSkill (rootGenreId, wikiSkillGenreRaws, addSkillListGd );
				}
				addRootSkill.genreDatas = addSkillListGd;
				ret.skillRootGenres.Add (addRootSkill);
				
				break;
				
			case (int) GENRE_GREP_TYPE.SKILLFORM: // スキル形態
				// Skill-form roots get no child entries, so their genreDatas stays null.
				RootGenre rootSkillForm = new RootGenre( d );
				ret.skillFormRootGenres.Add( rootSkillForm );
				break;
				
			case ( int ) GENRE_GREP_TYPE.REBIRTH: // 転生
				//存在しない特殊ジャンル
				RootGenre rootRebirth = new RootGenre( d );
				List<GenreData> rebirthTypeListGd = new List<GenreData>();
				foreach ( int rootGenreId in rootRebirth.genreIds ) {
					GetChildrenRebirth( rootGenreId , rebirthTypeListGd );
				}
				rootRebirth.genreDatas = rebirthTypeListGd;
				ret.otherRootGenres[ (int) GREP_OTHER_TYPE.REBIRTH ].Add( rootRebirth );
				break;
				
			case ( int ) GENRE_GREP_TYPE.GENDER: // 性別
				RootGenre rootGender = new RootGenre (d);
				List<GenreData> sexListGd = new List<GenreData> ();
				foreach (int rootGenreId in rootGender.genreIds) {
					GetChildrenGender (rootGenreId,sexListGd );
				}
				rootGender.genreDatas = sexListGd;
				ret.otherRootGenres[ (int) GREP_OTHER_TYPE.GENDER ].Add( rootGender );
				break;
				
			case (int) GENRE_GREP_TYPE.TRIBE: // 属性
				RootGenre rootTribe = new RootGenre (d);
				List<GenreData> tribeTypeListGd = new List<GenreData> ();
				foreach (int rootGenreId in rootTribe.genreIds) {
					GetChildrenTribe (rootGenreId, tribeTypeListGd);
				}
				rootTribe.genreDatas = tribeTypeListGd;
				ret.otherRootGenres[ (int) GREP_OTHER_TYPE.TRIBE ].Add( rootTribe );
				break;
				
			case ( int ) GENRE_GREP_TYPE.SOULBURST: // ソウルバースト
				RootGenre rootSoulBurstType = new RootGenre( d );
				List<GenreData> soulBurstTypeListGd = new List<GenreData>();
				foreach ( int rootGenreId in rootSoulBurstType.genreIds ) {
					GetChildrenSoulburst( rootGenreId , soulBurstTypeListGd );
				}
				rootSoulBurstType.genreDatas = soulBurstTypeListGd;
				ret.otherRootGenres[ (int) GREP_OTHER_TYPE.SOULBURST ].Add( rootSoulBurstType );
				break;
				
			default:
				// Rows with an unlisted Type are logged and skipped while building carries on.
				UnityEngine.Debug.LogError( "unknown GENRE_GREP_TYPE=" + d.Type );
				break;
			}
		}

		return ret;
	}


	/**
	 * genId 以下で、リストに入れる値を加える
	 * @param rootGenreId 
	 */
	private static void GetChildrenGenreAbility( int rootGenreId,
	                                            IEnumerable<WikiAbilityGenreTable.WikiAbilityGenreData> wikiAbiGenreRaws,
	                                            List<GenreData> listToAdd, GENRE_GREP_TYPE _grepType )
	{
		// Pre-order walk that scans the whole table on every call: a direct child of rootGenreId
		// is added, and if its RelationFlg is 0 its own children follow right after it. The root
		// row itself is added only when its RelationFlg is non-zero, that is, when it is an end
		// node. Example: root 10, row 11 (parent 10, flag 0), row 12 (parent 11, flag 1) gives
		// [11, 12]. Parent links must not form a cycle, or the recursion never ends.
		foreach (WikiAbilityGenreTable.WikiAbilityGenreData awd in wikiAbiGenreRaws) {
			// 指定されたジャンルの直属の子 → なら、期待されているのと一致。
			if (awd.ParentId == rootGenreId) {
				listToAdd.Add (new GenreData (awd.WikiAbilityGenreId, GetMainAbilityGenreName( awd.Name , _grepType, awd.WikiAbilityGenreId ) ));

				// RelationFlg が 1 ならこれは末端。そうでなければ下の階層の読み込み再帰
				if ( awd.RelationFlg == 0 ) {
					GetChildrenGenreAbility( awd.WikiAbilityGenreId, wikiAbiGenreRaws, listToAdd , _grepType );
				}

				// 指定されたジャンル
			} else if (awd.WikiAbilityGenreId == rootGenreId && awd.RelationFlg != 0) {
				listToAdd.Add (new GenreData (awd.WikiAbilityGenreId, GetMainAbilityGenreName( awd.Name , _grepType, awd.WikiAbilityGenreId ) ));
			}

			// それ以外の関係ないジャンル。何もしない
		}
	}

	/// <summary>
	/// Only ABILITY_MAIN_1 and ABILITY_MAIN_2 names are shortened; other types get the name
	/// unchanged, and _genreId is not read.
	/// </summary>
	private static string GetMainAbilityGenreName( string _genreDataName, GENRE_GREP_TYPE _grepType, int _genreId ){
		if ( _grepType == GENRE_GREP_TYPE.ABILITY_MAIN_1 ) {
			return _genreDataName.Replace( "耐性", string.Empty );
		} else if ( _grepType == GENRE_GREP_TYPE.ABILITY_MAIN_2 ){
			// "コアブレイカー" is removed first because it contains "ブレイカー"; the reverse order would
			// leave "コア" behind.
			string resultName = _genreDataName.Replace( "コアブレイカー", string.Empty );
			return resultName.Replace( "ブレイカー", string.Empty );
		}

		return _genreDataName;
	}


	/**
	 * genId 以下で、リストに入れる値を加える
	 */
	private static void GetChildrenGenreSkill(int rootGenreId,IEnumerable<WikiSkillGenreTable.WikiSkillGenreData> wikiSkillGenreRaws,
	                                          List<GenreData> listToAdd )
	{
		// Same walk as GetChildrenGenreAbility over the skill table, keeping names unchanged.
		foreach (WikiSkillGenreTable.WikiSkillGenreData awd in wikiSkillGenreRaws) {
			
			// 指定されたジャンルの直属の子 → なら、期待されているのと一致。
			if (awd.ParentId == rootGenreId) {
				listToAdd.Add (new GenreData (awd.WikiSkillGenreId, awd.Name));
				
				// RelationFlg が 1 ならこれは末端。そうでなければ下の階層の読み込み再帰
				if ( awd.RelationFlg == 0 ) {
					GetChildrenGenreSkill ( awd.WikiSkillGenreId, wikiSkillGenreRaws, listToAdd );
				}
				
				// 指定されたジャンル
			} else if (awd.WikiSkillGenreId == rootGenreId && awd.RelationFlg != 0) {
				listToAdd.Add (new GenreData (awd.WikiSkillGenreId, awd.Name));
			}
			
			// それ以外の関係ないジャンル。何もしない
		}
	}


	/* GenreDataとして取得 */
	private static void GetChildrenRebirth(int genreId, List<GenreData>listToAdd)
	{
		// The name comes from localization key "GENRE_NAME_REBIRTH_" plus the ID, so ANY (1) reads
		// "GENRE_NAME_REBIRTH_1".
		string rebirthTypeName = UIManager.LocalizeKey( "GENRE_NAME_REBIRTH_" + genreId  , null);
		listToAdd.Add (new GenreData (genreId, rebirthTypeName));
	}

	private static void GetChildrenGender(int genreId, List<GenreData>listToAdd)
	{
		// Gender and tribe names come from MonsterManager rather than the localization table.
		string sexTypeName = MonsterManager.GetGenderName(genreId);
		listToAdd.Add (new GenreData (genreId, sexTypeName));
	}

	private static void GetChildrenTribe(int genreId, List<GenreData>listToAdd)
	{
		string tribeTypeName = MonsterManager.GetTribeName(genreId);
		listToAdd.Add (new GenreData (genreId, tribeTypeName));
	}

	//存在しない特殊ジャンル
	private static void GetChildrenSoulburst( int genreId , List<GenreData> listToAdd ){
		// Key is "GENRE_NAME_SOULBURST_" plus the ID, the same scheme as rebirth.
		string soulBurstTypeName = UIManager.LocalizeKey( "GENRE_NAME_SOULBURST_" + genreId , null);
		listToAdd.Add (new GenreData (genreId, soulBurstTypeName));
	}

	/// <summary>
	/// Because of Conditional, calls to this method are removed from builds that do not define
	/// DEBUG_MONSTER_GREP_MASTER.
	/// </summary>
	[Conditional("DEBUG_MONSTER_GREP_MASTER")]
	static void _DebugLog( object message )
	{
		UnityEngine.Debug.Log( "<color=lime>[MonsterGrepM]" + message + "</color>" );
	}

	/// ============================================================
	/// 分類「大」項目の情報のエンコードデータ
	/// ============================================================

	/* 表示用*/
	public class RootGenre{
		public int[] genreIds; // 全ての addGenreIds を含む。提示専用。
		public string name;
		public List<GenreData> genreDatas; // genreIds の定義に当てはまる大項目 (PickupUI内で)

		public RootGenre(GenreGrepTable.GenreGrepData d){
			// ArvalBytype is split at '_' into the root IDs that makeInstance expands into
			// genreDatas.
			genreIds = UIUtil.StringToIntArray( d.ArvalBytype , '_');
			name = UIUtil.ReplaceLine( d.Name );
			// Stays null until makeInstance assigns the collected entries, and stays null for
			// skill-form roots.
			genreDatas = null;
		}
	}

	public class GenreData {
		public int genreId;
		public string name;

		/// <summary>
		/// viewSettingKeyId and isSelected are not set by the constructor and start at 0 and false.
		/// </summary>
		public int viewSettingKeyId;
		public bool isSelected ;

		public GenreData( int _genreId , string _name ){
			genreId = _genreId;
			name = UIUtil.ReplaceLine( _name );
		}
	}
}
