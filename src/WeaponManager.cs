/*
 * Holds the weapon master tables and the player's owned weapons, and decides whether a weapon can
 * go on a monster. Each master setter clears and rebuilds its dictionary from an array, so it must
 * run before any lookup, and growth rows are sorted by Soul so lookups can scan them in order.
 * Owned weapons arrive through SetUserWeaponDataList, which merges them into one list and raises a
 * dirty flag that screens read and clear through IsDirtyUserWeaponData. During a guild war, the
 * list and equip queries defer to GuildWarManager.Deck. CheckForceUnEquipWeapon sends one request
 * that unequips everything once equipping is disabled, and two flags keep it from repeating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 伝奇武器の管理：マスタ（武器・成長・装備時スキル）とユーザーの所持武器、装備できるかの判定、表示の共通処理
public class WeaponManager : Singleton<WeaponManager>
{
	// 武器をモンスターに装備できるか
	public enum EQUIPABLE_STAT
	{
		IMPOSSIBLE,		// 装備できない
		NOW,			// 今装備できる
		SOMEDAY,		// 進化すれば装備できる
	}

	// 武器一覧の並び順
	public enum WPN_SORT
	{
		EQUIPABLE,		// 装備できるものを先に
		NEW,			// 新着を先に
	}

	Dictionary<int, WeaponMasterCache> m_weaponMaster = new Dictionary<int, WeaponMasterCache>();							// 武器ID → 武器マスタ
	/// <summary>
	/// The order of each list comes from the sort in SetWeaponGrowthMaster, and
	/// GetWeaponGrowthMaster's early break depends on it.
	/// </summary>
	Dictionary<int, List<WeaponGrowthMasterCache>> m_growthMaster = new Dictionary<int, List<WeaponGrowthMasterCache>>();	// 武器ID → ソウル順の成長マスタ
	Dictionary<int, WeaponActionSkillMasterCache> m_skillMaster = new Dictionary<int, WeaponActionSkillMasterCache>();		// スキルID → 装備時スキルマスタ

	/// <summary>
	/// Known weapons keep the same object across updates, so references held elsewhere stay
	/// current.
	/// </summary>
	List<UserWeaponData> m_userWeaponList = new List<UserWeaponData>();		// 所持武器
	bool m_dirtyUserWeaponData = false;		// 所持武器が変わったか
	/// <summary>
	/// Cleared whenever a weapon arrives after the first fill, which lets the new mark show again.
	/// </summary>
	bool m_equipNewShowed = false;			// 新着マークを見たか
	/// <summary>
	/// While true, CheckForceUnEquipWeapon returns true without sending again, and only
	/// ForceUnEquipFinished lowers it.
	/// </summary>
	bool m_forceUnEquipping = false;		// 強制装備解除の通信中
	/// <summary>
	/// Set once a check has run, and cleared only by Init.
	/// </summary>
	bool m_forceUnEquipChecked = false;		// 強制装備解除を確認したか

	// タイトルで状態を初期化します
	public void Init()
	{
		// m_equipNewShowed, the owned list and the masters are not reset here.
		m_dirtyUserWeaponData = false;
		m_forceUnEquipping = false;
		m_forceUnEquipChecked = false;
	}

	//------------------------------------------------------------------
	// マスタ
	//------------------------------------------------------------------

	public void SetWeaponMaster(WeaponMasterCache[] masterDatas)
	{
		// Clearing first makes each call a full replacement of the table.
		m_weaponMaster.Clear();
		foreach (WeaponMasterCache data in masterDatas)
		{
			// If a WpnId appears twice, the later entry wins.
			m_weaponMaster[data.WpnId] = data;
		}
	}

	// ソウルの昇順で渡されます
	public void SetWeaponGrowthMaster(WeaponGrowthMasterCache[] masterDatas)
	{
		m_growthMaster.Clear();
		foreach (WeaponGrowthMasterCache data in masterDatas)
		{
			List<WeaponGrowthMasterCache> list;
			if (!m_growthMaster.TryGetValue(data.WpnId, out list))
			{
				list = new List<WeaponGrowthMasterCache>();
				m_growthMaster[data.WpnId] = list;
			}
			list.Add(data);
		}
		// Sorting here makes the ascending order hold even if the input is not sorted. List.Sort
		// is not stable, so rows with equal Soul may swap places.
		foreach (List<WeaponGrowthMasterCache> list in m_growthMaster.Values)
		{
			list.Sort((a, b) => a.Soul.CompareTo(b.Soul));
		}
	}

	public void SetWeaponSkillMaster(WeaponActionSkillMasterCache[] masterDatas)
	{
		m_skillMaster.Clear();
		foreach (WeaponActionSkillMasterCache data in masterDatas)
		{
			// If a WpnSkillId appears twice, the later entry overwrites the earlier one.
			m_skillMaster[data.WpnSkillId] = data;
		}
	}

	public WeaponMasterCache GetWeaponMaster(int wpnId)
	{
		WeaponMasterCache data;
		// Unknown ids return null instead of throwing.
		return m_weaponMaster.TryGetValue(wpnId, out data) ? data : null;
	}

	// wpnId の soul の成長マスタ（そのソウルが無ければ、それ以下で一番大きいソウルのもの）
	public WeaponGrowthMasterCache GetWeaponGrowthMaster(int wpnId, int soul)
	{
		List<WeaponGrowthMasterCache> list;
		if (!m_growthMaster.TryGetValue(wpnId, out list) || list.Count == 0) return null;
		WeaponGrowthMasterCache found = null;
		// Walks the ascending list and keeps the last row whose Soul is at most soul. For Souls 0,
		// 2 and 5 with soul 3, it breaks at 5 and returns the row for 2; with soul 7 it returns
		// the row for 5.
		foreach (WeaponGrowthMasterCache data in list)
		{
			if (data.Soul > soul) break;
			found = data;
		}
		// When soul is below every row, for example -1 against Souls 0, 2 and 5, found stays null
		// and the lowest row is returned.
		return found ?? list[0];
	}

	public WeaponGrowthMasterCache GetWeaponGrowthMasterFirst(int wpnId)
	{
		List<WeaponGrowthMasterCache> list;
		return m_growthMaster.TryGetValue(wpnId, out list) && list.Count > 0 ? list[0] : null;
	}

	public WeaponGrowthMasterCache GetWeaponGrowthMasterLast(int wpnId)
	{
		List<WeaponGrowthMasterCache> list;
		// The highest-Soul row, or null for an unknown or empty weapon.
		return m_growthMaster.TryGetValue(wpnId, out list) && list.Count > 0 ? list[list.Count - 1] : null;
	}

	public WeaponActionSkillMasterCache GetWeaponSkillMaster(int skillId)
	{
		WeaponActionSkillMasterCache data;
		return m_skillMaster.TryGetValue(skillId, out data) ? data : null;
	}

	//------------------------------------------------------------------
	// 所持武器
	//------------------------------------------------------------------

	// サーバーから受け取った所持武器。isRefresh なら全体の置き換え、そうでなければ受け取った分の更新です。
	// 前に持っていなかった武器は新着にします（最初の受け取りを除く）。
	public void SetUserWeaponDataList(List<UserWeaponData> list, bool isRefresh)
	{
		// SetNew receives hadList, which is false on the first fill or whenever the owned list was
		// empty.
		bool hadList = m_userWeaponList.Count > 0;
		// The snapshot is taken before any clear, so a refresh can still reuse the existing
		// objects.
		Dictionary<int, UserWeaponData> old = new Dictionary<int, UserWeaponData>();
		foreach (UserWeaponData uwd in m_userWeaponList) old[uwd.UserWeaponId] = uwd;

		// On a refresh, weapons missing from list drop out because only incoming ids are added
		// back. Without a refresh nothing is removed, and matching entries are updated in place.
		if (isRefresh) m_userWeaponList.Clear();
		foreach (UserWeaponData uwd in list)
		{
			UserWeaponData before;
			// A known weapon's existing object takes in the new values. Outside a refresh it is
			// already in the list, so it is not added again.
			if (old.TryGetValue(uwd.UserWeaponId, out before))
			{
				before.UpdateData(uwd);
				if (isRefresh) m_userWeaponList.Add(before);
			}
			else
			{
				// New ids are stored as the received object itself.
				uwd.SetNew(hadList);
				m_userWeaponList.Add(uwd);
				// A weapon arriving after the first fill clears the seen flag so the new mark can
				// show again.
				if (hadList) m_equipNewShowed = false;
			}
		}
		// The flag is raised even when list is empty.
		m_dirtyUserWeaponData = true;
	}

	// 所持武器の一覧（並べ替えてよい新しいリスト。ギルド戦中はギルド戦の装備関係を反映したもの）
	public List<UserWeaponData> GetUserWeaponDatas()
	{
		// In a guild war, the view is built by GuildWarManager.Deck. Otherwise this returns a
		// shallow copy, so sorting it leaves m_userWeaponList alone while changes to its elements
		// are shared.
		if (GuildWarManager.InGuildWar) return GuildWarManager.Deck.GetUserWeaponList(m_userWeaponList);
		return new List<UserWeaponData>(m_userWeaponList);
	}

	public UserWeaponData GetUserWeaponData(int userWeaponId)
	{
		return m_userWeaponList.Find(x => x.UserWeaponId == userWeaponId);
	}

	public UserWeaponData GetUserWeaponDataByMasterId(int wpnId)
	{
		// Returns the first match only, so when several copies of one master weapon are owned,
		// list order decides which one comes back.
		return m_userWeaponList.Find(x => x.WeaponId == wpnId);
	}

	// モンスターが装備している武器（無ければ null）
	public UserWeaponData GetEquippedWeapon(int userMonsterId)
	{
		// Ids of zero or below mean no monster and return null before any guild-war lookup.
		if (userMonsterId <= 0) return null;
		if (GuildWarManager.InGuildWar) return GuildWarManager.Deck.GetEquippedWeapon(userMonsterId);
		// UserMonsterId ties a weapon to the monster wearing it.
		return m_userWeaponList.Find(x => x.UserMonsterId == userMonsterId);
	}

	// ギルド戦の防衛デッキで使っている武器のユーザー武器ID
	public List<int> GetBusyWeapons()
	{
		if (GuildWarManager.InGuildWar) return GuildWarManager.Deck.GetBusyWeapons();
		// Outside a guild war no weapon is busy, and each call returns a fresh empty list.
		return new List<int>();
	}

	// 所持武器が変わったか（clear なら確認済みにします）
	public bool IsDirtyUserWeaponData(bool clear)
	{
		// The value is read before clearing, so the caller that clears still sees true once.
		bool dirty = m_dirtyUserWeaponData;
		if (clear) m_dirtyUserWeaponData = false;
		return dirty;
	}

	public void SetDiryUserWeaponData()
	{
		// Raises the flag without touching the list.
		m_dirtyUserWeaponData = true;
	}

	// 引継ぎで所持武器を捨てます
	public void TW_Clear_WeaponDataList()
	{
		// The seen flag and the masters are left as they are.
		m_userWeaponList.Clear();
		m_dirtyUserWeaponData = true;
	}

	// 新着マークを出すか
	public bool IsShowEquipNew()
	{
		// True only if the mark has not been seen and at least one owned weapon reports IsNew.
		return !m_equipNewShowed && m_userWeaponList.Exists(x => x.IsNew);
	}

	public void ShowedEquipNew()
	{
		m_equipNewShowed = true;
	}

	public void SetUserWeaponsAlreadyRead()
	{
		// m_equipNewShowed is left unchanged here.
		foreach (UserWeaponData uwd in m_userWeaponList) uwd.SetNew(false);
	}

	//------------------------------------------------------------------
	// 装備
	//------------------------------------------------------------------

	// 武器の装備が使えるか（isForceOnlyChk でなければチュートリアル中は使えません）
	public bool IsEnableEquip(bool isForceOnlyChk)
	{
		// The master-data switch is checked first and overrides everything, while isForceOnlyChk
		// only skips the tutorial test. For example, with the switch on during the tutorial, this
		// returns true with isForceOnlyChk and false without it.
		if (!masterDataManager.Instance.isEnableWeapon(masterDataManager.CTRL_WEAPON.EQUIP)) return false;
		return isForceOnlyChk || !TutorialManager.Instance.IsTutorial;
	}

	// monster の今の姿が武器の装備条件を満たすか
	static bool MatchEquipCondition(WeaponMasterCache master, monsterMasterData monster)
	{
		// EquipType values other than RACE and ATTRIBUTE set no race or attribute condition and
		// fall through to true.
		switch (master.EquipType)
		{
		case (int)WeaponMasterCache.EQUIP_TYPE.RACE:
			return monster.Tribe == master.EquipValue;
		case (int)WeaponMasterCache.EQUIP_TYPE.ATTRIBUTE:
			return monster.Attribute == master.EquipValue;
		}
		return true;
	}

	// monster のアクティブスキルに、武器の属性で武器のスキルと同じ形 (幅・高さ・パズル値) のものがあるか
	static bool HasSkillForForm(UserWeaponData weapon, userMonsterData monster)
	{
		WeaponActionSkillMasterCache skill = weapon.SkillMaster;
		IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> list = GetSkillListForEquip(monster);
		// Returns false when the weapon has no skill master or the monster has no skill list.
		if (skill == null || list == null) return false;
		foreach (MonsterActionSkillTable.MonsterActionSkillData s in list)
		{
			// All four must match: the skill's attribute must equal the weapon's Attribute, and
			// its width, height and PuzzleParam must equal those of the weapon skill.
			if (s.SkillAttribute == weapon.Master.Attribute && s.Width == skill.Width && s.Height == skill.Height && s.PuzzleParam == skill.PuzzleParam) return true;
		}
		return false;
	}

	// 武器を monster に装備できるか：今できる・進化すればできる・できない
	public EQUIPABLE_STAT IsEquipableSomeday(UserWeaponData weapon, userMonsterData monster)
	{
		// A missing weapon, master, monster or monster master counts as impossible.
		if (weapon == null || weapon.Master == null || monster == null || monster.MonsterMaster == null) return EQUIPABLE_STAT.IMPOSSIBLE;
		WeaponMasterCache master = weapon.Master;
		monsterMasterData now = monster.MonsterMaster;
		// A positive MonsterCategoryId limits the weapon to that category, while zero or below
		// allows any category.
		if (master.MonsterCategoryId > 0 && master.MonsterCategoryId != now.MonsterCategoryId) return EQUIPABLE_STAT.IMPOSSIBLE;
		// 形状の武器は、モンスター一覧の絞り込み (MonsterManager.SetEquipWeaponGrep) と同じく、武器の属性と形状に合うアクティブスキルを持つか
		if (master.EquipType == (int)WeaponMasterCache.EQUIP_TYPE.FORM) return HasSkillForForm(weapon, monster) ? EQUIPABLE_STAT.NOW : EQUIPABLE_STAT.IMPOSSIBLE;
		// FORM weapons have already returned above, so they never reach SOMEDAY.
		if (MatchEquipCondition(master, now)) return EQUIPABLE_STAT.NOW;

		// Checks each entry returned for this MonsterCategoryId for a later EvolutionStep that
		// meets the condition. For example, a RACE weapon on a step-1 monster whose step-2 entry
		// has the matching Tribe yields SOMEDAY.
		foreach (monsterMasterData evolved in masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(now.MonsterCategoryId))
		{
			if (evolved.EvolutionStep > now.EvolutionStep && MatchEquipCondition(master, evolved)) return EQUIPABLE_STAT.SOMEDAY;
		}
		return EQUIPABLE_STAT.IMPOSSIBLE;
	}

	// list の武器に、monster に今装備できるかの印を付けます
	public static void GrepUserWeaponListForEquip(List<UserWeaponData> list, userMonsterData monster)
	{
		foreach (UserWeaponData uwd in list)
		{
			// Only NOW sets Equipable, so SOMEDAY counts as not equipable here.
			uwd.Equipable = Instance.IsEquipableSomeday(uwd, monster) == EQUIPABLE_STAT.NOW;
		}
	}

	// 装備先を決めずに一覧を出すとき、全て装備できる印にします
	public void ResetEquipableData()
	{
		// Overwrites any marks that GrepUserWeaponListForEquip left on the owned weapons.
		foreach (UserWeaponData uwd in m_userWeaponList) uwd.Equipable = true;
	}

	// 並べ替え：sort の条件、レアリティの高い順、武器IDの順（reverse で逆順）
	public static void SortUserWeaponList(List<UserWeaponData> list, WPN_SORT sort, bool reverse)
	{
		list.Sort((a, b) =>
		{
			int c = 0;
			// Comparing b to a puts true first, so new or equipable weapons lead.
			if (sort == WPN_SORT.NEW) c = b.IsNew.CompareTo(a.IsNew);
			else if (sort == WPN_SORT.EQUIPABLE) c = b.Equipable.CompareTo(a.Equipable);
			// A missing master counts as rarity 0, and higher rarity sorts first.
			if (c == 0) c = (b.Master != null ? b.Master.Rarity : 0).CompareTo(a.Master != null ? a.Master.Rarity : 0);
			// Ties then fall to ascending WeaponId and then UserWeaponId, so weapons with
			// different UserWeaponId never tie.
			if (c == 0) c = a.WeaponId.CompareTo(b.WeaponId);
			if (c == 0) c = a.UserWeaponId.CompareTo(b.UserWeaponId);
			// reverse negates the whole key chain, so rarity and ids flip too, not just the first
			// key.
			return reverse ? -c : c;
		});
	}

	// 武器の装備を使えなくなったのに装備したままの武器があれば、全て外す通信をします。通信中は true を返します。
	public bool CheckForceUnEquipWeapon()
	{
		// A request already in flight reports busy without sending again.
		if (m_forceUnEquipping) return true;
		// Skipped when already checked or when equipping is still allowed. IsEnableEquip(true)
		// ignores the tutorial, so the tutorial alone never starts this.
		if (m_forceUnEquipChecked || IsEnableEquip(true)) return false;
		// Marked as checked before the list is built, so a check that finds nothing to unequip is
		// not run again either.
		m_forceUnEquipChecked = true;

		List<int> weaponIds = new List<int>();
		List<int> monsterIds = new List<int>();
		List<APIAccessForWeapon.EQUIP_TYPE> types = new List<APIAccessForWeapon.EQUIP_TYPE>();
		// Builds three parallel arrays with one entry per equipped weapon, every type set to
		// UNEQUIP.
		foreach (UserWeaponData uwd in m_userWeaponList)
		{
			if (uwd.UserMonsterId <= 0) continue;
			weaponIds.Add(uwd.UserWeaponId);
			monsterIds.Add(uwd.UserMonsterId);
			types.Add(APIAccessForWeapon.EQUIP_TYPE.UNEQUIP);
		}
		if (weaponIds.Count == 0) return false;

		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add(APIAccessForWeapon.PKEY_EQUIP_USR_WPN_IDS, weaponIds.ToArray());
		param.m_parameterDictionary.Add(APIAccessForWeapon.PKEY_EQUIP_USR_MONS_IDS, monsterIds.ToArray());
		param.m_parameterDictionary.Add(APIAccessForWeapon.PKEY_EQUIP_TYPES, types.ToArray());
		// Both callback arguments name ForceUnEquipFinished, the only place that lowers this flag.
		m_forceUnEquipping = true;
		APIAgent.Instance.Access(APIAccessId.ID.WEAPON_EQUIP, this, "ForceUnEquipFinished", "ForceUnEquipFinished", param);
		return true;
	}

	/// <summary>
	/// Reached by the method name passed to APIAgent.Instance.Access, so renaming it needs that
	/// string changed too.
	/// </summary>
	void ForceUnEquipFinished()
	{
		m_forceUnEquipping = false;
	}

	// モンスターが武器で選べるアクティブスキル
	public static IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> GetSkillListForEquip(userMonsterData monster)
	{
		if (monster == null) return null;
		// Prefers the full id list and falls back to ActionSkillIdList only when it is null. An
		// empty full list is used as it is.
		int[] ids = monster.ActionSkillAllIdList ?? monster.ActionSkillIdList;
		if (ids == null) return null;
		List<MonsterActionSkillTable.MonsterActionSkillData> list = new List<MonsterActionSkillTable.MonsterActionSkillData>();
		foreach (int id in ids)
		{
			// Ids with no master record are skipped.
			MonsterActionSkillTable.MonsterActionSkillData data = MasterDataAssets.GetMonsterActionSkillRecord(id);
			if (data != null) list.Add(data);
		}
		// Returns null for a missing monster or missing ids, but an empty list when no id
		// resolves. HasSkillForForm treats both as no match.
		return list;
	}

	//------------------------------------------------------------------
	// 表示
	//------------------------------------------------------------------

	// 宝珠アイコン：ソウルの数だけ表示します（isBack なら背景なので全て表示します）
	public static void SetSoulIconSprite(int soul, UISprite[] icons, bool isBack)
	{
		if (icons == null) return;
		for (int i = 0; i < icons.Length; i++)
		{
			// For example, soul 2 with five icons shows icons 0 and 1 and hides 2 to 4, and null
			// slots are skipped.
			if (icons[i] != null) icons[i].gameObject.SetActive(isBack || i < soul);
		}
	}

	// 装備時スキルの種類アイコン（スキルが無ければ 1 番のアイコン）
	public static void SetSkillIconTexture(WeaponActionSkillMasterCache skill, UISprite iconSprite, UILabel iconLabel)
	{
		if (skill == null)
		{
			// Without a skill only the sprite name is reset, and the color stays as it was.
			if (iconSprite != null) iconSprite.spriteName = "icon_skill_1";
			if (iconLabel != null) iconLabel.text = string.Empty;
			return;
		}
		if (iconSprite != null)
		{
			iconSprite.spriteName = "icon_skill_" + skill.IconType;
			// IconColor is one-based into MonsterManager.skillColors, so 3 uses skillColors[2],
			// while zero or out-of-range values keep the current color.
			if (skill.IconColor > 0 && skill.IconColor <= MonsterManager.skillColors.Length) iconSprite.color = MonsterManager.skillColors[skill.IconColor - 1];
		}
		// The label is emptied in both branches.
		if (iconLabel != null) iconLabel.text = string.Empty;
	}

	// レアリティのアイコン（モンスターと同じ絵）
	public static bool SetRarityIcon(GameObject obj, int rare)
	{
		return MonsterManager.SetRarityIcon(obj, rare);
	}

	// トースト表示（ギルドと同じもの）
	public static void ShowToast(string message, Action cb = null)
	{
		GuildManager.ShowToast(message, cb);
	}
}
