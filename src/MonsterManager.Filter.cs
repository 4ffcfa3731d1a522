/*
 * Gathers monster-side helpers that read the shared masterDataManager and MonsterManager state.
 * They draw the leader icon, check and flatten deck parties, map an attribute to its weakness, and
 * sum a monster's maximum HP or attack from its base value, soul-limit rise and ability bonuses.
 * They also keep per-category "watch counts" in two dictionaries, one unsent and one already sent,
 * that are lazily loaded from and saved to a stored JSON slot, and that move from unsent to sent
 * after a successful send. The list filter ("grep") state lives in static fields: SetGrep,
 * ClearGrepData and AddAbilitySearchId set it, and GetAbiltyGrepIdsNew walks monsterDataList and
 * keeps the monsters that pass every active check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// モンスター管理
/// </summary>
public partial class MonsterManager : Singleton<MonsterManager> {

	/// <summary>
	/// 現在選択中のリーダーに設定されているモンスターのユーザデータを取得.
	/// </summary>
	/// <returns>リーダーに設定されているモンスターのユーザデータリスト.</returns>
	public static userMonsterData GetLeaderUserMonster()
	{
		// The leader is resolved in two steps: its MonsterId gives a master record, and that
		// record's category id then looks up the owned monster, so the lookup is by category
		// rather than by the exact leader id.
		int monsterId = masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId;
		monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
		userMonsterData userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory (monsterData.MonsterCategoryId);
		return userMonster;
	}

	/// <summary>
	/// リーダーモンスターのアイコンを表示する.
	/// </summary>
	/// <param name="Monster">モンスターアイコンを表示するオブジェクト.</param>
	/// <param name="Border">モンスターの枠を表示するUISprite.</param>
	public static void SetupLeaderIcon( GameObject Monster, GameObject Border, GameObject awakenObject, GameObject attributeObject = null, GameObject subAttributeObject = null,GameObject exBorderObject = null )
	{
		// Nothing is drawn when the master data manager is missing or the user owns no monster of
		// the leader's category.
		if( masterDataManager.Instance != null ){
			userMonsterData	 monsterData = GetLeaderUserMonster();
			if( monsterData == null ) return;
			
			LeaderMonsterData leaderMonsterData = masterDataManager.Instance.userDataInfo.LeaderMonster;
			int monsterid = leaderMonsterData.MonsterId;
			
			// The icon path depends on what Monster carries. With a UITexture, the UITexture
			// overloads are used for both icon and border; otherwise the GameObject overloads are
			// used, and only those receive exBorderObject and the excursion flag.
			UITexture uiTexture = Monster.GetComponent<UITexture>();
			if( uiTexture != null ){
				SetMonsterIconTexture( leaderMonsterData, uiTexture );
			}else{
				SetMonsterIconTexture( leaderMonsterData, Monster );
			}
			
			// Attribute sprites and border are set only when a master record exists for the
			// leader's MonsterId.
			monsterMasterData userMonster = masterDataManager.Instance.getMonsterMasterData( monsterid );
			if( userMonster != null ){
				// The sub-attribute sprite is optional: SubAttribute stays null when no
				// subAttributeObject is passed, and nothing is set at all when attributeObject
				// lacks a UISprite.
				if( attributeObject != null ){
					UISprite attribute = attributeObject.GetComponent<UISprite>();
					UISprite SubAttribute = null;
					
					if( subAttributeObject != null ){
						SubAttribute = subAttributeObject.GetComponent<UISprite>();
					}
					
					if( attribute != null ){
						SetAttributeSprite( userMonster.Attribute, attribute, userMonster.AttributeSub, SubAttribute );
					}
				}
				
				// The border type stays 0 unless the leader is awakened, in which case the owned
				// monster's Attribute is used, so an unawakened leader always gets border type 0
				// whatever its attribute.
				bool awakend = masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterAwakend;
				bool excursion = masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterExUnlock;
				
				int attributeType = 0;
				if(awakend){
					attributeType = monsterData.Attribute;
				}
				
				UISprite bordertexture = Border.GetComponent<UISprite>();
				// The UITexture path passes false as the last flag, so the excursion unlock only
				// affects the GameObject path.
				if( uiTexture != null ){
					UISprite awekenTexture = awakenObject.GetComponent<UISprite>();
					SetMonsterBorderTexture( attributeType, bordertexture, awekenTexture, false  );
				}else{
					SetMonsterBorderTexture( attributeType, Border, awakenObject, exBorderObject, excursion );
				}
			}
		}
	}

	/// <summary>
	/// 編成可能人数の最大数に達しているかどうか.
	/// </summary>
	/// <returns><c>true</c>, if monster max was ised, <c>false</c> otherwise.</returns>
	/// <param name="deckNum">Deck number.</param>
	public static bool IsMonsterMax(int deckNum)
	{
		// The party is read from the guild war deck while InGuildWar is set, and from
		// monsterPartyList otherwise; in that branch deckNum must be a valid index of the list.
		List<UIMonsterData>	 targetUIMonsterDataList = null;
		
		// ギルドクエスト.
		if(GuildWarManager.InGuildWar)
		{
			UIMonsterParty monsterParty = GuildWarManager.Deck.GetMonsterDeck(deckNum);
			if( monsterParty != null )
			{
				targetUIMonsterDataList = monsterParty.monsterData;
			}
		}
		// 通常クエスト.
		else
		{
			UIMonsterParty monsterParty = Singleton<MonsterManager>.Instance.monsterPartyList[deckNum];
			if( monsterParty != null )
			{
				targetUIMonsterDataList = monsterParty.monsterData;
			}
		}
		
		// A missing party is reported as not full.
		if(targetUIMonsterDataList == null) {
			return false;
		}
		
		//	全盛したユニットがいるか確認
		foreach (UIMonsterData monsterData in targetUIMonsterDataList)
		{
			// モンスターデータがNullならば空きスペースがあるとみなす.
			if(monsterData == null) {
				// Any empty slot means the deck can take another monster; for example, slots [A,
				// null, B] return false at the second slot.
				return false;
			}
			
			// モンスターIDがNullならば空きスペースがあるとみなす.
			if(monsterData.data == null) {
				return false;
			}
		}

		// Reached only when no slot is null and no slot lacks data, which also holds for an empty
		// slot list.
		return true;
	}
	
	/// <summary>
	/// MonsterPartyデータをuser_monstersの2次元リストに変換.
	/// </summary>
	/// <returns>The party list con verto list.</returns>
	public static List<List<userMonsterData>> MonsterPartyListConverToList()
	{
		// The result mirrors monsterPartyList one inner list per party, so indices line up with
		// deck numbers.
		List<List<userMonsterData>> monsterPartys = new List<List<userMonsterData>>();
		
		// A missing party list yields null rather than an empty result.
		if( Singleton<MonsterManager>.Instance.monsterPartyList == null ){
			return null;
		}
		
		for (int i = 0, max = Singleton<MonsterManager>.Instance.monsterPartyList.Count; i < max; ++i){
			List<userMonsterData> party = new List<userMonsterData>();
			
			// A null party becomes an empty inner list instead of being skipped, so later parties
			// keep their deck index.
			if( Singleton<MonsterManager>.Instance.monsterPartyList[i] != null ){
				for (int j = 0, max2 = Singleton<MonsterManager>.Instance.monsterPartyList[i].monsterData.Count; j < max2; ++j){
					if( Singleton<MonsterManager>.Instance.monsterPartyList[i].monsterData[j] != null ){
						party.Add(Singleton<MonsterManager>.Instance.monsterPartyList[i].monsterData[j].data);
					}else{
						// Null slots are kept as null so positions stay aligned; for example,
						// slots [A, null, B] give [A.data, null, B.data].
						party.Add( null );
					}
				}
			}
			monsterPartys.Add(party);
		}
		
		return monsterPartys;
	}

	/// <summary>
	/// 弱点属性取得
	/// </summary>
	/// <param name="Attr"></param>
	/// <returns></returns>
	public static int GetWeaknessAttribute(int Attr) {
		
		// NONE is the default, so any value outside the five handled attributes, NONE included,
		// maps back to NONE.
		MONSTER_ATTRIBUTE attribute = MONSTER_ATTRIBUTE.NONE;
		
		switch ((MONSTER_ATTRIBUTE)Attr) {
		
		// Fire, water and grass form a cycle (fire→water→grass→fire), while light and dark map to
		// each other; for example, passing FIRE returns the int value of WATER.
		case MONSTER_ATTRIBUTE.FIRE:
			attribute = MONSTER_ATTRIBUTE.WATER;
			break;
		
		case MONSTER_ATTRIBUTE.WATER:
			attribute = MONSTER_ATTRIBUTE.GRASS;
			break;
		
		case MONSTER_ATTRIBUTE.GRASS:
			attribute = MONSTER_ATTRIBUTE.FIRE;
			break;
		
		case MONSTER_ATTRIBUTE.LIGHT:
			attribute = MONSTER_ATTRIBUTE.DARK;
			break;
		
		case MONSTER_ATTRIBUTE.DARK:
			attribute = MONSTER_ATTRIBUTE.LIGHT;
			break;
		}
		
		return (int)attribute;
		
	}
					
	/// <summary>
	/// 指定モンスターを持っているかを確認する
	/// </summary>
	/// <param name="_monsterID">Monster I.</param>
	/// <param name="_checkCategory">Check category.</param>
	public static bool hasMonsterByMonsterID( int _monsterID, bool _checkCategory = false ) {
		// _monsterIDからモンスター情報を取得する
		monsterMasterData monsterdata = masterDataManager.Instance.getMonsterMasterData( _monsterID );
		// An id with no master record is never counted as owned.
		if( monsterdata == null ) { return false; }
		
		// With _checkCategory set, owning any monster of the same category counts; otherwise
		// GetMonsterDataByMonsterID must find that exact id.
		if( _checkCategory ) {

			// カテゴリーIDに一致するユーザーモンスターを検索する
			userMonsterData userdata = masterDataManager.Instance.userMonster.getMonsterByCategory( monsterdata.MonsterCategoryId );
			
			if( userdata != null ) { return true; }
		} else {
			UIMonsterData uidata;
			uidata = GetMonsterDataByMonsterID(_monsterID);
			
			if( uidata != null ) { return true; }
		}

		return false;
	}
	
	/// <summary>
	/// 指定モンスターIDから対象のシナジー情報一覧を取得する
	/// </summary>
	/// <param name="_monsterId"></param>
	/// <returns></returns>
	static public List<SynergyMonsterData> GetSynergyMonstersByTargetMonsterId( int _monsterId )
	{
		// A linear walk over the synergy pairs; the first pair whose key equals the id wins, and
		// null means no synergy list exists for it.
		foreach( KeyValuePair<int,List<SynergyMonsterData>> pair in m_synergyMonsterDataList )
		{
			if( pair.Key == _monsterId ){
				return pair.Value;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// モンスターの最大HPを求める。
	/// </summary>
	/// <param name="_monsterId">モンスターのMonsterID</param>
	/// <param name="isBurst">ソウルバースト状態かどうか</param>
	/// <returns>最大HP</returns>
	public static int GetMonsterMaxHp(int _monsterId, bool isBurst = false) {
		
		// The result is the sum of base HpMax, the soul-limit HP rise, and the HP bonus (condition
		// type 1) of the normal, secret, rebirth, extra and current soul abilities. An unknown id
		// gives 0. Example: HpMax 1000, rise 200 and one always-active HP ability of 50 give 1250.
		int maxHp = 0;
		
		// データ取得
		MonsterTable.MonsterData monsterData = MasterDataAssets.GetMonsterRecord(_monsterId);
		if (monsterData != null) {
			
			// Burst mode reads one soul level higher, which changes both the rise lookup and the
			// soul ability record chosen below.
			int nSoulLimit = masterDataManager.Instance.getSoulLimit(monsterData.MonsterId) + (isBurst ? 1 : 0);
			maxHp += monsterData.HpMax;
			maxHp += masterDataManager.Instance.getRiseHp(nSoulLimit, monsterData.MonsterId);
			maxHp += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.AbilityId, 1);
			maxHp += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.SecretAbilityId1, 1);
			maxHp += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.RebirthAbilityId, 1);
			maxHp += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.ExAbilityId, 1);
										
			// ソウルアビリティ
			AbilityTable.AbilityData _abilityData = MasterDataAssets.GetSoulAbilityRecord(monsterData.SoulAbilityGroupId, nSoulLimit);
			// A soul group with no ability at this level adds nothing.
			if (_abilityData != null) {
				
				maxHp += GetAbilityStetasUpValue(monsterData.MonsterId, _abilityData.AbilityId, 1);
			}
		}
		
		return maxHp;
		
	}
	
	/// <summary>
	/// モンスターの最大攻撃力を求める。
	/// </summary>
	/// <param name="_monsterId">モンスターのMonsterID</param>
	/// <param name="isBurst">ソウルバースト状態かどうか</param>
	/// <returns>最大攻撃力</returns>
	public static int GetMonsterMaxAtk(int _monsterId, bool isBurst = false) {
		
		// Built exactly like GetMonsterMaxHp, but with AttackMax, the attack rise and condition
		// type 2 for every ability bonus.
		int maxAtk = 0;
		
		// データ取得
		MonsterTable.MonsterData monsterData = MasterDataAssets.GetMonsterRecord(_monsterId);
		if (monsterData != null) {
			
			// As in the HP version, burst raises the soul level by one for both the rise and the
			// soul ability lookup.
			int nSoulLimit = masterDataManager.Instance.getSoulLimit(monsterData.MonsterId) + (isBurst ? 1 : 0);
			maxAtk += monsterData.AttackMax;
			maxAtk += masterDataManager.Instance.getRiseAttack(nSoulLimit, monsterData.MonsterId);
			maxAtk += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.AbilityId, 2);
			maxAtk += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.SecretAbilityId1, 2);
			maxAtk += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.RebirthAbilityId, 2);
			maxAtk += GetAbilityStetasUpValue(monsterData.MonsterId, monsterData.ExAbilityId, 2);
										
			// ソウルアビリティ
			AbilityTable.AbilityData _abilityData = MasterDataAssets.GetSoulAbilityRecord(monsterData.SoulAbilityGroupId, nSoulLimit);
			if (_abilityData != null) {
				
				maxAtk += GetAbilityStetasUpValue(monsterData.MonsterId, _abilityData.AbilityId, 2);
			}
		}
		
		return maxAtk;
		
	}
	
	/// <summary>
	/// 指定したモンスターのアビリティが条件を満たした場合の、パラメーターの上昇量を取得する
	/// </summary>
	/// <param name="_monsterId"></param>
	/// <param name="_abilityId"></param>
	/// <param name="_conditionType"></param>
	/// <returns></returns>
	public static int GetAbilityStetasUpValue( int _monsterId, int _abilityId, int _conditionType, bool isArena = false)
	{
		// The bonus is granted in two stages. First, whether the ability applies to this monster:
		// always-active abilities do, RENKEI abilities do when their attribute or tribe matches
		// the monster's, YOIN abilities only in arena, and any other type never. Second, whether
		// its condition type fits the requested stat.
		int _value = 0;
		bool _targetConditionFlag = false;
		monsterMasterData _monsterData = masterDataManager.Instance.getMonsterMasterData( _monsterId );
		AbilityTable.AbilityData _abilityData = MasterDataAssets.GetAbilityRecord( _abilityId );
		
		// A missing monster or ability record gives 0.
		if( _monsterData != null && _abilityData != null )
		{
			//	常時発動系アビリティの場合は条件を満たしているのでtrue
			if( _abilityData.Type == (int)AbilityManager.ABILITY_TYPE.ALWAYS_ACTION ) {
				// RENKEI needs only one match; either the attribute or the tribe test can set the
				// flag.
				_targetConditionFlag = true;
			} else if( _abilityData.Type == (int)AbilityManager.ABILITY_TYPE.RENKEI ) {
				
				//	属性、またはタイプが一致していればtrue
				if( _abilityData.Attribute == _monsterData.Attribute ) {
					 _targetConditionFlag = true;
				}
				if( _abilityData.Tribe == _monsterData.Tribe ) {
					 _targetConditionFlag = true;
				}
			} else if( _abilityData.Type == (int)AbilityManager.ABILITY_TYPE.YOIN ) {
				
				// YOIN abilities count only when isArena is true.
				_targetConditionFlag = isArena;
			}
			
			// Any ability with a trigger is excluded here, overriding every eligibility test
			// above.
			if (_abilityData.TriggerId != 0) {
				_targetConditionFlag = false;
			}
			
			// Ineligible abilities contribute 0 whatever their effect value.
			if( _targetConditionFlag ) {
				// ALWAYS-condition abilities boost every stat asked for; both checks assign the
				// same value, so a bonus is never counted twice. Arena calls read ArenaEffectValue
				// instead of EffectValue.
				if( _abilityData.ConditionType == (int)AbilityManager.ABILITY_CONDITION_TYPE.ALWAYS ) {
					_value = isArena ? _abilityData.ArenaEffectValue : _abilityData.EffectValue;
				}
				if( _abilityData.ConditionType == _conditionType ) {
					_value = isArena ? _abilityData.ArenaEffectValue : _abilityData.EffectValue;
				}	
			}
		}
		return _value;
	}
	
	/// <summary>
	/// レアリティのイメージを設定する
	/// </summary>
	/// <param name="_obj"></param>
	/// <param name="rare"></param>
	public static bool SetRarityIcon( GameObject _obj, int rare ) {
		// False only when no object is given; the sprite name pads the rarity to four digits, so
		// rare 3 gives "ReaityIcon_0003".
		if( _obj == null ) { return false; }
		UIUtil.UISprite_SetSprite( _obj, string.Format( "ReaityIcon_{0:D4}", rare ) );
		return true;
	}

	/// <summary>
	/// 要求がある進化待ちモンスｔ
	/// </summary>
	/// <returns></returns>
	public Dictionary<int, userMonsterData> GetRequirementsMonsterList()
	{
		// Collects owned monsters waiting on evolution requirements, keyed by category id.
		Dictionary<int, userMonsterData> monsterDataList = new Dictionary<int, userMonsterData>();
		
		Dictionary<int, userMonsterData> memberUserMonsterDataList = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
		using (Dictionary<int, userMonsterData>.Enumerator iter = memberUserMonsterDataList.GetEnumerator())
		{
			while (iter.MoveNext())
			{
				userMonsterData umd = iter.Current.Value;
				// Null entries and monsters in any other rebirth state are skipped.
				if (umd != null && umd.RebirthState == UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS)
				{
					monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(umd.MonsterId);
					if (md != null)
					{
						// Dictionary.Add throws on a repeated key, so two such monsters sharing a
						// category would raise an exception here.
						monsterDataList.Add(md.MonsterCategoryId, umd);
					}
				}
			}
		}
		
		return monsterDataList;
	}

	/// <summary>
	/// モンスター発見カウント
	/// </summary>
	public int GetMonsterWatchCount(int monsterCategory)
	{
		// フラグが落ちている場合は０を返す
		if (!masterDataManager.Instance.enableMonsterWatchCount) return 0;
		
		// The total is unsent plus sent counts for the category; for example, 2 unsent and 5 sent
		// give 7. It is 0 whenever the feature flag is off.
		int watchCount = 0;
		
		// 辞書が未生成ならロード
		if(m_monsterWatchCount == null || m_monsterWatchCountArchive == null) LoadMonsterWatchCount();
		
		// 未送信分
		if (m_monsterWatchCount.ContainsKey(monsterCategory))
		{
			// Categories missing from either dictionary add nothing.
			watchCount += m_monsterWatchCount[monsterCategory];
		}
		
		// 送信済み
		if (m_monsterWatchCountArchive.ContainsKey(monsterCategory))
		{
			watchCount += m_monsterWatchCountArchive[monsterCategory];
		}
		
		return watchCount;
	}

	/// <summary>
	/// Returns the live unsent dictionary, so a caller editing it changes what the next save
	/// writes. Returns null when the feature is off.
	/// </summary>
	public Dictionary<int, int> GetMonsterWatchCountDictionary()
	{
		// フラグが落ちている場合はnullを返す
		if (!masterDataManager.Instance.enableMonsterWatchCount) return null;
		
		// 辞書が未生成ならロード
		if(m_monsterWatchCount == null) LoadMonsterWatchCount();

		return m_monsterWatchCount;
	}
	
	/// <summary>
	/// モンスター発見カウントを加算する
	/// </summary>
	/// <param name="monsterCategory"></param>
	/// <param name="addCount"></param>
	public void AddMonsterWatchCount(int monsterCategory, int addCount = 1)
	{
		// フラグが落ちている場合は何もしない
		if (!masterDataManager.Instance.enableMonsterWatchCount) return;
		
		// 所持していたらなにもしない
		if( masterDataManager.Instance.userMonster.getMonsterByCategory(monsterCategory) != null ){ return; }
		
		// 辞書が未生成ならロード
		if(m_monsterWatchCount == null) LoadMonsterWatchCount();
		
		// Owned categories were already filtered out above. A new category starts at addCount, and
		// each later call adds to it; for example, two calls for category 12 give 2. Every call
		// then saves the whole state.
		if (m_monsterWatchCount.ContainsKey(monsterCategory))
		{
			m_monsterWatchCount[monsterCategory] += addCount;
		} else {
			m_monsterWatchCount[monsterCategory] = addCount;
		}
		
		// 保存する
		SaveMonsterWatchCount();
	}
	
	/// <summary>
	/// 保存
	/// </summary>
	private void SaveMonsterWatchCount()
	{
		// フラグが落ちている場合は何もしない
		if (!masterDataManager.Instance.enableMonsterWatchCount) return;
		
		// The JSON text is built by hand as two objects, unsent under JSON_KEY_MONSTER_WATCH and
		// sent under JSON_KEY_MONSTER_WATCH_ARCHIVE. Each holds quoted integer keys and bare
		// integer counts, the shape LoadMonsterWatchCount parses back. For example, unsent {12:2}
		// with an empty archive becomes { "K" : {"12":2}, "A" : {} } with the two key names in
		// place of K and A.
		try {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("{ \"");
			builder.Append(JSON_KEY_MONSTER_WATCH);
			builder.Append("\" : {");
			
			// 送信する前の物
			bool isFirst = true;
			foreach(KeyValuePair<int, int> watchPair in m_monsterWatchCount)
			{
				// The isFirst flag puts commas only between entries, never before the first one.
				if (!isFirst) builder.Append(",");
				isFirst = false;
				builder.Append("\"");
				builder.Append(watchPair.Key);
				builder.Append("\":");
				builder.Append(watchPair.Value);
			}
			
			builder.Append("}, \"");
			builder.Append(JSON_KEY_MONSTER_WATCH_ARCHIVE);
			builder.Append("\" : {");
			
			// 送信した後の物
			isFirst = true;
			foreach(KeyValuePair<int, int> watchPair in m_monsterWatchCountArchive)
			{
				if (!isFirst) builder.Append(",");
				isFirst = false;
				builder.Append("\"");
				builder.Append(watchPair.Key);
				builder.Append("\":");
				builder.Append(watchPair.Value);
			}
			
			builder.Append("} }");
			
			// JSONオブジェクト作成
			JSONObject json = new JSONObject(builder.ToString());
			
			// 保存
			TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.MONSTER_WATCH, json);
		} catch(System.Exception e) {
			// Any exception is logged and swallowed, so a failed save leaves the in-memory counts
			// unchanged and the caller is not told.
			Debug.LogError(e);
		}
	}
	
	/// <summary>
	/// ロード
	/// </summary>
	private void LoadMonsterWatchCount()
	{
		// フラグが落ちている場合は何もしない
		if (!masterDataManager.Instance.enableMonsterWatchCount) return;
		
		// Both dictionaries are replaced before reading, so any in-memory counts are dropped; a
		// missing or empty stored object leaves both empty.
		m_monsterWatchCount = new Dictionary<int, int>();
		m_monsterWatchCountArchive = new Dictionary<int, int>();
		
		JSONObject json = TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.MONSTER_WATCH);
		if (json == null || json.IsEmpty)
		{
			return;
		}
		
		// 未送信分のデータ
		JSONObject json1 = json.GetJSONObject(JSON_KEY_MONSTER_WATCH);
		// Each section is read on its own; a missing section leaves only that dictionary empty.
		if (json1 != null && !json1.IsEmpty)
		{
			List<string> keys = json1.keys;
			foreach(string key in keys)
			{
				int watchKey = -1;
				// Keys that do not parse as integers are skipped silently.
				if (int.TryParse(key, out watchKey))
				{
					// A key whose value can't be read as an int is stored as 0.
					m_monsterWatchCount[watchKey] = json1.GetInt(key, 0);
				}
			}
		}
		
		// 送信済みのデータ
		JSONObject json2 = json.GetJSONObject(JSON_KEY_MONSTER_WATCH_ARCHIVE);
		if (json2 != null && !json2.IsEmpty)
		{
			List<string> keys = json2.keys;
			foreach(string key in keys)
			{
				int watchKey = -1;
				if (int.TryParse(key, out watchKey))
				{
					m_monsterWatchCountArchive[watchKey] = json2.GetInt(key, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// クリア
	/// </summary>
	public void ClearMonsterWatchCount()
	{
		// フラグが落ちている場合は何もしない
		if (!masterDataManager.Instance.enableMonsterWatchCount) return;
		
		// Both the unsent and sent counts are discarded, and the empty state is persisted at once.
		m_monsterWatchCount = new Dictionary<int, int>();
		m_monsterWatchCountArchive = new Dictionary<int, int>();
		
		SaveMonsterWatchCount();
	}
	
	/// <summary>
	/// 送信済みにする
	/// </summary>
	public void ArchiveMonsterWatchCount()
	{
		// フラグが落ちている場合は何もしない
		if (!masterDataManager.Instance.enableMonsterWatchCount) return;
		
		// 送信済みの辞書
		if (m_monsterWatchCountArchive != null)
		{
			// 未送信分の数を送信済み辞書に加算する
			foreach(KeyValuePair<int, int> watchPair in m_monsterWatchCount)
			{
				// Each unsent count is merged into the sent totals; for example, unsent {12:2} and
				// sent {12:5} give sent {12:7}. If the sent dictionary is null, the unsent counts
				// are dropped without being merged.
				if (m_monsterWatchCountArchive.ContainsKey(watchPair.Key))
				{
					m_monsterWatchCountArchive[watchPair.Key] += watchPair.Value;
				} else {
					m_monsterWatchCountArchive[watchPair.Key] = watchPair.Value;
				}
			}
		}
		
		// 未送信分をクリア
		m_monsterWatchCount = new Dictionary<int, int>();
		
		// The unsent side is emptied after the merge and the result is saved, so a category is
		// never counted on both sides.
		SaveMonsterWatchCount();
	}
	
	/// <summary>
	/// モンスター発見カウントを送信
	/// </summary>
	public void SendMonsterWatchCount(APIRequest request, APIAccessParameter param)
	{
		// フラグが落ちている場合は何もしない
		if (!masterDataManager.Instance.enableMonsterWatchCount) return;
		
		// 辞書が未生成ならロード
		if(m_monsterWatchCount == null) LoadMonsterWatchCount();
		
		// オンラインでの送信
		APIAccessForMonster.setRequestOnline_SEND_WATCH_COUNT(request, param);
	}


	/// <summary>
	/// モンスター発見カウント送信成功
	/// </summary>
	public void SendMonsterWatchCountSuccess()
	{
		// The delete flag decides what happens after a successful send: discard all counts, or
		// move the unsent counts into the sent totals. Both flags are reset either way, even when
		// the feature is off and the called method returns early.
		if (masterDataManager.Instance.needMonsterWatchCountDelete)
		{
			// デリートフラグが立っているなら廃棄
			ClearMonsterWatchCount();
		} else {
			// なら送信済み側に移動
			ArchiveMonsterWatchCount();
		}
		masterDataManager.Instance.needMonsterWatchCountDelete = false;
		masterDataManager.Instance.needMonsterWatchCountInsert = false;
	}
	
	/// <summary>
	/// A failed send only logs; the counts stay unsent, so the next send includes them again.
	/// </summary>
	private void SendMonsterWatchCountFail()
	{
		Debug.LogWarning("SendMonsterWatchCount faild");
	}

	#region モンスター一覧絞り込み関連

	/// <summary>
	/// 何か絞込みを行っているか
	/// </summary>
	static public bool			IsAnyGrep {
		// Reports whether any filter is active; the checks are independent and the first hit
		// returns.
		get {
			
			// アビリティ
			if(IsAbilityGrep) {
				return true;
			}
			
			// 属性
			if(m_GrepAttrList != null && m_GrepAttrList.Count > 0) {
				return true;
			}
			
			// レアリティ
			if(m_GrepRarityList != null && m_GrepRarityList.Count > 0) {
				return true;
			}
			
			// スキル
			if(m_GrepSkillList != null && m_GrepSkillList.Count > 0) {
				return true;
			}
			
			// スキル相性
			if(m_GrepSkillFormList != null && m_GrepSkillFormList.Count > 0) {
				return true;
			}
			
			// 進化するか
			if(m_GrepRebirthList != null && m_GrepRebirthList.Count > 0) {
				return true;
			}
			
			// 性別
			if(m_GrepGenderList != null && m_GrepGenderList.Count > 0) {
				return true;
			}
			
			// タイプ
			if(m_GrepTribeList != null && m_GrepTribeList.Count > 0) {
				return true;
			}
			
			// ソウルバースト
			if(m_GrepSoulburstList != null && m_GrepSoulburstList.Count > 0) {
				return true;
			}
			
			// 指定のスキル相性
			if(m_GrepPerfectSkillFormList != null && m_GrepPerfectSkillFormList.Count > 0) {
				return true;
			}
						
			// フリーワード
			if(!string.IsNullOrEmpty(m_GrepFreeWord) || m_GrepDesignatedMonster > 0) {
				return true;
			}
			
			// When nothing else is active, this falls back to m_GrepNone. SetGrep sets it when it
			// was called with nothing, so an explicitly empty filter still reads as a filter in
			// use.
			return m_GrepNone;
		}

	}

	/// <summary>
	/// アビリティの絞込みを行っているか
	/// </summary>
	static public bool			IsAbilityGrep {
		get {
			
			// アビリティ
			if(m_AbilitySearchIDList.Count > 0) {
				// The ability id list is used without a null check; ClearGrepData only clears it
				// in place, so it stays allocated.
				return true;
			}
			
			return false;
		}
	}

	static public void			ClearGrepData()
	{
		// Resets every filter. The ability list is emptied rather than replaced, because
		// AddAbilitySearchId and IsAbilityGrep use it without a null check.
		m_AbilitySearchIDList.Clear();
		m_GrepSoulburstList = null;
		m_GrepTribeList = null;
		m_GrepGenderList = null;
		m_GrepRebirthList = null;
		m_GrepSkillFormList = null;
		m_GrepSkillList = null;
		m_GrepRarityList = null;
		m_GrepAttrList = null;
		m_GrepFreeWord = string.Empty;
		m_GrepPerfectSkillFormList = null;
		m_GrepDesignatedMonster = 0;
		m_GrepNone = false;
	}
				
	/// <summary>
	/// アビリティ検索IDを追加する(加算)
	/// </summary>
	/// <param name="_addId"></param>
	static public void AddAbilitySearchId( int _addId )
	{
		// Ids of 0 or below are ignored, which keeps them from matching the -1 fill of unused
		// search slots; duplicate ids are kept.
		if( _addId <= 0 ) { return; }
		m_AbilitySearchIDList.Add( _addId );
	}
	
	/// <summary>
	/// 絞込のキーワード一覧(アビリティ)
	/// </summary>
	/// <returns></returns>
	static public List<int> GetGrepAbilitySearchIdList()
	{
		// Returns the live list, so changes made through it alter the active ability filter.
		return m_AbilitySearchIDList;
	}
	
	/// <summary>
	/// 絞込み検索
	/// </summary>
	static public void 			SetGrep(
							List<int>			_attr,
							List<int>			_rarity,
							List<int>			_skill,
							List<int>			_skillform,
							List<int>			_rebirth,
							List<int>			_gender,
							List<int>			_tribe,
							List<int>			_soulburst,
							List<WeaponActionSkillMasterCache> _perfskillform = null,
							string				_freeWord = null,
							int					_designated = 0
	)
	{
		// Each filter field takes the caller's list reference as given, so later edits to those
		// lists change the filter; ability ids are left untouched.
		m_GrepAttrList = _attr;
		m_GrepRarityList = _rarity;
		m_GrepSkillList = _skill;
		m_GrepSkillFormList = _skillform;
		m_GrepRebirthList = _rebirth;
		m_GrepGenderList = _gender;
		m_GrepTribeList = _tribe;
		m_GrepSoulburstList = _soulburst;
		m_GrepPerfectSkillFormList = _perfskillform;
		
		m_GrepFreeWord = _freeWord;
		m_GrepDesignatedMonster = _designated;
		// True only when every argument is null or empty and no designated monster is set;
		// GetAbiltyGrepIdsNew then returns an empty list.
		m_GrepNone = m_GrepAttrList == null && m_GrepRarityList == null && m_GrepSkillList == null && m_GrepSkillFormList == null && m_GrepRebirthList == null && m_GrepGenderList == null && m_GrepTribeList == null && m_GrepSoulburstList == null && m_GrepPerfectSkillFormList == null && string.IsNullOrEmpty(m_GrepFreeWord) && m_GrepDesignatedMonster == 0;
			
	}
	
	static public void			SetEquipWeaponGrep( WeaponMasterCache wpnMaster, UserWeaponData userWeaponData )
	{
		//	装備タイプから、検索タイプを割り出す
		List<int>		attrList		= new List<int>();
		List<int>		tribeList		= new List<int>();
		List<WeaponActionSkillMasterCache>		perfSkillFormList		= new List<WeaponActionSkillMasterCache>();
		// The filter comes from the weapon's equip type. ATTRIBUTE filters by EquipValue as an
		// attribute; FORM uses the weapon's own attribute plus the user weapon's skill shape; RACE
		// filters by EquipValue as a tribe. Any other type leaves all three lists empty.
		switch( wpnMaster.EquipType )
		{
		case (int)WeaponMasterCache.EQUIP_TYPE.ATTRIBUTE:
			attrList.Add( wpnMaster.EquipValue );
			break;
		case (int)WeaponMasterCache.EQUIP_TYPE.FORM:
			attrList.Add( wpnMaster.Attribute );
			perfSkillFormList.Add( userWeaponData.SkillMaster );
			break;
		case (int)WeaponMasterCache.EQUIP_TYPE.RACE:
			tribeList.Add( wpnMaster.EquipValue );
			break;
		}
		
		// The lists passed are never null, so m_GrepNone ends up false, and the other filters
		// (rarity, free word and so on) are cleared.
		SetGrep( attrList, null, null, null, null, null, tribeList, null, perfSkillFormList );
	}
	
	static public void			SetEquipWeaponDesignatedGrep( int _monsterCategoryId )
	{
		// A category id of 0 or below logs an error and leaves the current filter unchanged.
		if( _monsterCategoryId <= 0 )
		{
			Debug.LogError( "SetEquipWeaponDesignatedGrep need _monsterCategoryId" );
			return;
		}
		
		int designatedMonster = _monsterCategoryId;
		
		// All other filters are cleared, so only monsters of this category pass.
		SetGrep( null, null, null, null, null, null, null, null,  null, null, designatedMonster );
	}
	
	/// <summary>
	/// 検索条件にマッチするidリストを取得
	/// </summary>
	/// <returns></returns>
	static public List<UIMonsterData>	GetAbiltyGrepIdsNew()
	{
		// Each filter's active flag is computed once before the loop. Inside it, a monster must
		// pass every active check, in this order: attribute, rarity, tribe, gender, rebirth, soul
		// burst, skill shape, ability, skill, skill form, free word, designated category. Matches
		// are returned in monsterDataList order.
		List<UIMonsterData> retMonsterDataList = new List<UIMonsterData>();
		
		//	確認頻度を減らすためにためにbool型の変数でソート情報を確認
		bool ExistAttribute = false;
		bool Rarity = false;
		bool Gender = false;
		bool Rebirthability = false;
		bool Skills = false;
		bool SkillFromsList = false;
		bool Tribe = false;
		bool Soulburst = false;
		bool PerfectSkillFromsList = false;
		bool FreeWord = false;
		bool DesignatedMonster = false;
		
		if(m_GrepAttrList != null && m_GrepAttrList.Count > 0) {
			ExistAttribute = true;
		}
		
		// レアリティ
		if(m_GrepRarityList != null && m_GrepRarityList.Count > 0) {
			Rarity = true;
		}
		
		// 性別
		if(m_GrepGenderList != null && m_GrepGenderList.Count > 0) {
			Gender = true;
		}
		
		// 進化するか
		if(m_GrepRebirthList != null && m_GrepRebirthList.Count > 0) {
			Rebirthability = true;
		}
		
		// スキル
		if(m_GrepSkillList != null && m_GrepSkillList.Count > 0) {
			Skills = true;
		}
		
		// スキル相性リスト
		if(m_GrepSkillFormList != null && m_GrepSkillFormList.Count > 0) {
			SkillFromsList = true;
		}
		
		// タイプ
		if(m_GrepTribeList != null && m_GrepTribeList.Count > 0) {
			Tribe = true;
		}
		
		// ソウルバースト
		if(m_GrepSoulburstList != null && m_GrepSoulburstList.Count > 0) {
			Soulburst = true;
		}

		// 指定のスキル相性
		if(m_GrepPerfectSkillFormList != null && m_GrepPerfectSkillFormList.Count > 0) {
			PerfectSkillFromsList = true;
		}
				
		// フリーワード
		if(!string.IsNullOrEmpty(m_GrepFreeWord)) {
			FreeWord = true;
		}
		
		if(m_GrepDesignatedMonster > 0) {
			DesignatedMonster = true;
		}
				
		// Five ability slots (normal, soul, secret, rebirth, extra) with two search groups each;
		// slot k writes searchIdList[2k] and [2k+1], giving 10 entries.
		int MaxAbilityCount = 5;
		int MaxEarchSerchCount = 2;
		int MaxMonster = Singleton<MonsterManager>.Instance.monsterDataList.Count;

		bool HitAbility = false;
		
		int AbilityCount = 0;
		if(m_AbilitySearchIDList != null && m_AbilitySearchIDList.Count > 0) {
			HitAbility = true;
			AbilityCount = m_AbilitySearchIDList.Count;
		}
		
		// With m_GrepNone set, the loop is skipped and the result is empty.
		if (!m_GrepNone)
		{
			// モンスター一覧の数だけ処理を回す
			for(int i = 0; i < MaxMonster; i++) 
			{
				//	おのおのの情報を完全一致検索する
				UIMonsterData monsterData = Singleton<MonsterManager>.Instance.monsterDataList[i];
				
				// 絞込みチェック(属性)
				if(ExistAttribute) {
					if(!m_GrepAttrList.Contains(monsterData.data.Attribute))
					{
						continue;
					}
				}
				
				// 絞込みチェック(レアリティ)
				if(Rarity) {
					if(!m_GrepRarityList.Contains(monsterData.data.Rarity))
					{
						continue;
					}
				}
				
				// 絞込みチェック(タイプ)
				if(Tribe) {
					if(!m_GrepTribeList.Contains(monsterData.data.Tribe))
					{
						continue;
					}
				}
				 
				//	絞込みチェック(性別)
				if(Gender) {
					// A monster whose master record is missing passes the gender check.
					monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(monsterData.data.MonsterId);
					if (md != null)
					{
						if(!m_GrepGenderList.Contains(md.Gender))
						{
							continue;
						}
					}
				}
				
				//	絞込みチェック(進化するか)
				if(Rebirthability) {
					
					// The rebirth list holds 0 and/or 1: 1 keeps rebirthable monsters, 0 keeps the
					// rest, and {0,1} keeps both.
					if (monsterData.data.IsRebirthable)
					{
						// 目的が進化成果あり
						if(!m_GrepRebirthList.Contains(1))
						{
							continue;
						}
					}
					else
					{
						// 目的が進化成果なし
						if(!m_GrepRebirthList.Contains(0))
						{
							continue;
						}
					}
				}
				
				//	絞込みチェック(ソウルバーストするようになるモンスターか)
				if(Soulburst) {
					
					// Same 0/1 scheme as the rebirth check, with SoulBurstStatus > 0 counting as
					// 1.
					if (monsterData.data.MonsterMaster.SoulBurstStatus > 0)
					{
						// 目的がソウルバーストあり
						if(!m_GrepSoulburstList.Contains(1))
						{
							continue;
						}
					}
					else
					{
						// 目的がソウルバーストなし
						if(!m_GrepSoulburstList.Contains(0))
						{
							continue;
						}
					}
				}

				// 絞込みチェック(スキル相性)
				if( PerfectSkillFromsList )
				{
					// Both the attribute list and the skill shape must match on one equippable
					// skill.
					if( !IsGrepPerfectSkillFormMonster( monsterData ) ) continue;
				}
				
				//	モンスターのアビリティ(パッシブorセカンドorスキル・リーダー)ID
				if(HitAbility) {
					// Fresh arrays filled with -1, so empty slots can never equal a search id,
					// since AddAbilitySearchId accepts only positive ids.
					int[] monsterAbilityCategory = new int[MaxAbilityCount];
					int[] searchIdList = new int[MaxAbilityCount * MaxEarchSerchCount];
					
					// 初期化
					for(int j = 0; j < MaxAbilityCount; j++) {
						monsterAbilityCategory[j] = -1;
					}
					
					for(int j = 0; j < searchIdList.Length; j++) {
						searchIdList[j] = -1;
					}
					
					// Ability data is computed once per monster and cached on monsterData.data;
					// later searches reuse the cached arrays.
					if(monsterData.data != null && monsterData.data.AbilityCategoryList == null) 
					{
						monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData( monsterData.data.MonsterId );
						if( monster == null ) { continue; }
						
						// Abilities are taken from the last evolution, so the search matches what
						// the monster eventually gains. A monster lacking either master record is
						// excluded from the results.
						monsterMasterData lastMonster = masterDataManager.Instance.getMonsterMasterData( monster.LastEvolutionMonsterId );
						if( lastMonster == null ) { continue; } 
						
						//	アビリティをセット
						if( lastMonster.AbilityId > 0 ){
							AbilityTable.AbilityData ability = MasterDataAssets.GetAbilityRecord( lastMonster.AbilityId );
							if( ability != null ) {
								monsterAbilityCategory[0] = ability.Type;
								
								// アビリティの検索IDリスト
								searchIdList[0] = ability.SearchGroup1;
								searchIdList[1] = ability.SearchGroup2;
							}
						}
						
						//	ソウルスキルを取得する
						AbilityGrowthTable.AbilityGrowthData growth = MasterDataAssets.GetSoulAbilityData( lastMonster.SoulAbilityGroupId);
						if( growth != null ) {
							int abilityId = growth.AbilityId;
							AbilityTable.AbilityData soulability = MasterDataAssets.GetAbilityRecord( abilityId  );
							if( soulability != null ) {
								// The type is set to -1 when the soul ability id is 0, but its
								// search groups are still copied.
								monsterAbilityCategory[1] = abilityId > 0 ? soulability.Type : -1;
								
								// アビリティの検索IDリスト
								searchIdList[2] = soulability.SearchGroup1;
								searchIdList[3] = soulability.SearchGroup2;
							}
						}
						
						//	第二スキルを取得する
						AbilityTable.AbilityData secondability = MasterDataAssets.GetAbilityRecord( lastMonster.SecretAbilityId1  );
						if( secondability != null ) {
							// The secret ability is looked up without a positive-id guard; only
							// the type falls back to -1 when the id is 0.
							monsterAbilityCategory[2] = lastMonster.SecretAbilityId1  > 0 ? secondability.Type : -1;
							
							// アビリティの検索IDリスト
							searchIdList[4] = secondability.SearchGroup1;
							searchIdList[5] = secondability.SearchGroup2;
						}
						
						//	進化時スキル取得する
						if( lastMonster.RebirthAbilityId > 0 ){
							AbilityTable.AbilityData rebirthability = MasterDataAssets.GetAbilityRecord( lastMonster.RebirthAbilityId );
							if( rebirthability != null ) {
								monsterAbilityCategory[3] = rebirthability.Type;
									
								// アビリティの検索IDリスト
								searchIdList[6] = rebirthability.SearchGroup1;
								searchIdList[7] = rebirthability.SearchGroup2;
							}
						}
						
						//	エクストラスキルを取得する
						if( lastMonster.ExAbilityId > 0 ) {
							AbilityTable.AbilityData ex = MasterDataAssets.GetAbilityRecord( lastMonster.ExAbilityId );
							if( ex != null ){
								monsterAbilityCategory[4] = ex.Type;
								
								// アビリティの検索IDリスト
								searchIdList[8] = ex.SearchGroup1;
								searchIdList[9] = ex.SearchGroup2;
							}
						}
						
						monsterData.data.AbilityCategoryList = monsterAbilityCategory;
						monsterData.data.AbiSearchIDList = searchIdList;
					}else{
						monsterAbilityCategory = monsterData.data.AbilityCategoryList;
						searchIdList = monsterData.data.AbiSearchIDList;
					}
					
					// アビリティの検索ＩＤリストをforに入れる
					bool isContainAbilityIDList = false;
					// This condition always holds at this point. The loops stop at the first hit,
					// so a monster passes when any wanted id equals any of its 10 entries; for
					// example, ids {7, 9} against a list holding 9 at index 5 pass.
					if(HitAbility && !isContainAbilityIDList) { 
						bool isNextFlg = false;
						for(int l = 0; l < AbilityCount; l++) {
							isNextFlg = false;
							for(int j = 0; j < searchIdList.Length; j++) {
								if(searchIdList[j] == m_AbilitySearchIDList[l]) {
									isContainAbilityIDList = true;
									isNextFlg = true;
									break;
								}
							}
							if(isNextFlg) { break; }
						}
					}
					// No shared id excludes the monster.
					if(!isContainAbilityIDList) { continue; }
				}
				
				//	スキルチェック
				//	ヒットしたスキルのインデックスはスキル相性チェックで使う
				int[] SkillType = null;
				// SkillType receives the indices of the matched skills for the form check below;
				// it stays null when no skill filter is set, which lets that check accept a form
				// at any slot.
				if(Skills) {
					if (!IsGrepSkillMonster( monsterData, out SkillType ) ) {
						continue;
					}
				}
				
				//	絞込みチェック(スキル相性)
				if(SkillFromsList) {
					if(!IsGrepSkillFormMonster( monsterData, SkillType )) continue;
				}
				
				// 絞込みチェック(フリーワード)
				if(FreeWord) {
					if(!IsGrepFreeWord(monsterData))
					{
						continue;
					}
				}
				
				// Compares the master's category id, not the monster id, with the designated
				// value.
				if( DesignatedMonster ) {
					if( monsterData.data.MonsterMaster.MonsterCategoryId != m_GrepDesignatedMonster )
					{
						continue;
					}
				}
				
				// 条件をクリア
				retMonsterDataList.Add(monsterData);
			}
		}
		
		return retMonsterDataList;
	}
	
	/// <summary>
	/// モンスターがスキル検索を引っ掛けるかどうか判定
	/// </summary>
	/// <param name="_uiMonster"></param>
	/// <returns>true:マッチした</returns>
	private static bool IsGrepSkillMonster( UIMonsterData _uiMonster, out int[] _hitSkillIdxList ) {
		
		// Skill search data is filled lazily by SetSkillGrepDatas; if that fails, the monster does
		// not match.
		_hitSkillIdxList = null;
				
		if(_uiMonster.data != null && _uiMonster.data.ActionSkillAllIdList == null) {
			
			// まだアクションスキル情報がなかったらスキル情報をセット
			if( ! SetSkillGrepDatas(_uiMonster) ) {
				return false;
			}
		}
		
		// UIMonsterから自身の持っているSkillTypeを取得
		int[] SkillType = _uiMonster.data.SkillSearchIDList;			
		// The shared static list is cleared on every call, and its contents are copied to a new
		// array before returning, so later calls do not change a previous result.
		s_hitSkillIdxList.Clear();

		// The search list holds two entries per skill, so j / 2 is the skill index; a match at j =
		// 3 records skill 1. An index can appear more than once.
		int MaxSkillComp = 2;
		
		// スキルのIDリストのforに入れる
		for(int i = 0; i < m_GrepSkillList.Count; i++) {
			for(int j = 0; j < SkillType.Length; j++) {
				if(SkillType[j] == m_GrepSkillList[i]) {
					s_hitSkillIdxList.Add( j / MaxSkillComp );
				}
			}
		}
				
		// An empty hit list leaves _hitSkillIdxList null and returns false.
		if( s_hitSkillIdxList.Count > 0 ){
			_hitSkillIdxList = s_hitSkillIdxList.ToArray();
			return true;
		}
		
		return false;
	}
		
	/// <summary>
	/// モンスターがスキル相性検索を引っ掛けるかどうか判定
	/// </summary>
	/// <param name="_uiMonster"></param>
	/// <returns>true:マッチした</returns>
	private static bool IsGrepSkillFormMonster( UIMonsterData _uiMonster, int[] _hitSkillIdxList ) {
		
		// Form data is filled lazily by the same loader as skill data; if that fails, the monster
		// does not match.
		if(_uiMonster.data != null && _uiMonster.data.SkillFormList == null) {
			
			// まだアクションスキル情報がなかったらスキル情報をセット
			if( ! SetSkillGrepDatas(_uiMonster) ) {
				return false;
			}
		}
		
		// UIMonsterから自身の持っているSkillFormTypeを取得
		int[] SkillFormType = _uiMonster.data.SkillFormList;
		
		// スキル相性のIDリストのforに入れる
		for(int i = 0; i < m_GrepSkillFormList.Count; i++) {
			// SkillFormList has one entry per skill, so position j is compared with the skill
			// indices found by IsGrepSkillMonster.
			for(int j = 0; j < SkillFormType.Length; j++) {
				if(SkillFormType[j] == m_GrepSkillFormList[i]) {
					
					// With skill hits, the matching form must sit at one of those skill positions;
					// for example, hits [1] with the wanted form at position 1 pass, and at
					// position 0 only do not.
					if( _hitSkillIdxList != null ){
						for( int ii = 0; ii < _hitSkillIdxList.Length; ii++ ){
							if( _hitSkillIdxList[ii] == j ) {
								
								// アクティブスキルで引っかかったインデックス番目にスキル相性専用スキルがヒットしたので
								// ここで終了
								return true;
							}
						}
					}else{
						// アクティブスキルが無いので、スキル相性のみで見て良い
						return true;
					}
				}
			}
		}
		
		// No wanted form was found at an allowed position.
		return false;
	}
	

	/// <summary>
	/// 指定のスキル相性を持っているかを調査する
	/// </summary>
	/// <param name="_uiMonster"></param>
	/// <returns></returns>
	static bool 				IsGrepPerfectSkillFormMonster( UIMonsterData _uiMonster ) {
		
		//	モンスター自身の装備可能なアクティブスキル情報を取ってくる
		IEnumerable<MonsterActionSkillTable.MonsterActionSkillData>		perfMonsterAciativeSkillList = 
			WeaponManager.GetSkillListForEquip( _uiMonster.data );
		
		// A monster with no equippable skill list never matches.
		if(perfMonsterAciativeSkillList==null){
			return false;
		}
		
		//	取れたスキルの中で、検索条件のスキル相性に一致するものを探す
		foreach( MonsterActionSkillTable.MonsterActionSkillData perfActiveSkill in perfMonsterAciativeSkillList )
		{
			
			//	検索条件の属性と一致するかどうか
			if( ! m_GrepAttrList.Contains(  perfActiveSkill.SkillAttribute )  ) { continue; }
			
			//	スキル形状のチェック
			for ( int ii = 0; ii < m_GrepPerfectSkillFormList.Count ; ++ii ){
				//	本体情報に検索範囲の本体が含まれているかどうかを確認する
				WeaponActionSkillMasterCache skillData = m_GrepPerfectSkillFormList[ii];
				// A skill matches only when its width, height and puzzle parameter are all equal
				// to one wanted shape.
				if (	perfActiveSkill.Width == skillData.Width 
					&&	perfActiveSkill.Height == skillData.Height  
					&&	perfActiveSkill.PuzzleParam == skillData.PuzzleParam )
				{
					return true;
				}
			}
		}
		
		return false;
	}
	#endregion
}
