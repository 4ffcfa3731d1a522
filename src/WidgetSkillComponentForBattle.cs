/*
 * Shows a battle-time detail panel for one monster: its portrait, status widget, three action
 * skills, five ability boxes and an optional weapon. Awake caches child objects, their starting Y
 * positions and the hidden weapon widgets. Initialize or UpdateMonster then stores the data
 * dictionary, restores those positions and calls ShowUI. ShowUI reads the dictionary and resolves
 * master data. It walks the evolution chain to find each skill slot's final skill, locks slots not
 * yet gained, fills the ability boxes, and then shifts the layout when the weapon or the fourth
 * ability is absent. Closing plays a sound or runs a close callback taken from the data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WidgetSkillComponentForBattle : UIWindow
{
	private const int MaxSkillNum = 3;
	private const int MaxAbilityNum = 5;
	[HeaderAttribute("### Const float Adjust Y ")]
	[SerializeField]
	private float notWeaponAdjustY = 250;
	/// <summary>
	/// Added to the fifth ability box's default Y when the fourth box is hidden.
	/// </summary>
	private float notAbility4AdjustY = 58f;
	//master
	private int evolNum;
	[SerializeField]
	private GameObject TutorialGlow;

	[SerializeField]
	GameObject m_rootWidgetMonsterStatus;
	//ステータスwidget
	//  Wrap
	//     Border / Title  / LvLabel / Attribute / HPValue / HPGauge
	[SerializeField]
	UITexture MonsterIconTexture;
	[SerializeField]
	UISprite MonsterIconFrameTexture;
	[SerializeField]
	UISprite MonsterIconAwakenTexture;

	[SerializeField]
	GameObject SkinMarkObj;
	const int MaxBrotherAbilityNum = 2;
	//スキル
	//  Wrap
	//    SkillPattern0 / SkillPattern1 / SkillPattern2
	[SerializeField]
	private GameObject[] LockChainObj = new GameObject[2];

	[HeaderAttribute("### Weapon Attach Pos ")]			// 武器情報
	[SerializeField]
	private GameObject m_rootDetailWeaponIcon;
	[SerializeField]
	private GameObject m_rootDetailWeaponSkillComponent;

	//スキル・アビリティ
	//  Wrap
	//    Weapon / AbilityGroup / NewSkill / SkillGroup
	private GameObject ParentObject;
	private GameObject WeaponObject;
	private GameObject AbilityGroupObject;
	private GameObject BrotherAbilityObject;

	private WidgetWeaponIcon m_detailWidgetWeaponIcon;
	private WidgetWeaponSkillComponent m_detailWidgetWeaponSkillComponent;

	private BoxAbility[] Abilitys = new BoxAbility[MaxAbilityNum];
	private SkillPattern[] SkillPatterns = new SkillPattern[MaxSkillNum];

	//新スキルパッケージ
	private string[] SkillNumStr = new string[MaxSkillNum];

	/// <summary>
	/// These four are captured once in Awake and written back before every ShowUI, because the
	/// weapon layout shift moves objects relative to where they currently are.
	/// </summary>
	float ParentDefaultPosY;		// 親のY座標初期値
	float WeaponDefaultPosY;		// Weaponの親のY座標初期値
	float AbilityGroupDefaultPosY;	// アビリティの親のY座標初期値
	float ExAbilityDefaultPosY;		// 4つ目のアビリティY座標初期値

	//ステータス表示 
	private WidgetMonsterStatus m_widgetMonsterStatus;

	/// <summary>
	/// Children are looked up by fixed path under wrap, so the prefab must contain wrap/Weapon,
	/// wrap/AbilityGroup, NewSkill/SkillPattern0-2 and AbilityGroup/Box_Ablity0-4 for the
	/// .gameObject accesses to succeed.
	/// </summary>
	void Awake()
	{
		//各オブジェクト取得

		//wrapをひとつ用意したので coding時は注意
		Transform Wrap = base.transform.FindChild("wrap");
		ParentObject = Wrap.gameObject;
		WeaponObject = Wrap.FindChild("Weapon").gameObject;
		AbilityGroupObject = Wrap.FindChild("AbilityGroup").gameObject;
		for(int i = 0; i < MaxSkillNum; i++)
		{
			SkillPatterns[i] = new SkillPattern(Wrap.FindChild("NewSkill/SkillPattern" + i).gameObject);
		}
		//アビリティ
		for(int i = 0; i < MaxAbilityNum; i++)
		{
			Abilitys[i] = new BoxAbility(Wrap.FindChild("AbilityGroup/Box_Ablity" + i).gameObject);
		}

		//武器アビリティ配置Y座標の計算 	
		if(null != ParentObject)
			ParentDefaultPosY = ParentObject.transform.localPosition.y;
		if(null != WeaponObject)
			WeaponDefaultPosY = WeaponObject.transform.localPosition.y;
		if(null != AbilityGroupObject)
			AbilityGroupDefaultPosY = AbilityGroupObject.transform.localPosition.y;
		// The fifth box's own Y is kept so SetLayoutAdjustForRebirthAbility can place it at an
		// absolute position rather than adding to a value that was already shifted.
		if(Abilitys[4] != null)
			ExAbilityDefaultPosY = Abilitys[4].box.transform.localPosition.y;

		//WeaponIcon
		m_detailWidgetWeaponIcon = (WidgetWeaponIcon)UIManager.LoadCommonWidget("WidgetWeaponIcon", null, m_rootDetailWeaponIcon.transform, true);
		if(m_detailWidgetWeaponIcon != null)
		{
			m_detailWidgetWeaponIcon.gameObject.SetActive(false);
		}

		//SkillComponentForWeapon
		m_detailWidgetWeaponSkillComponent = (WidgetWeaponSkillComponent)UIManager.LoadCommonWidget("WidgetWeaponSkillComponent", null, m_rootDetailWeaponSkillComponent.transform, true);
		if(m_detailWidgetWeaponSkillComponent != null)
		{
			m_detailWidgetWeaponSkillComponent.gameObject.SetActive(false);
		}

		SkillNumStr[0] = UIManager.LocalizeKey("SKILLCOMPONENT_SKILL1");
		SkillNumStr[1] = UIManager.LocalizeKey("SKILLCOMPONENT_SKILL2");
		SkillNumStr[2] = UIManager.LocalizeKey("SKILLCOMPONENT_SKILL3");
	}

	//レイアウト再構築 今のところ武器アビリティを非表示にしたので上にずらす
	private void SetLayoutAdjustForWeapon(bool _isShowWeapon)
	{
		// The shift is relative to the current Y, so callers must first restore
		// AbilityGroupDefaultPosY. Initialize and UpdateMonster do so; otherwise each call without
		// a weapon would move the group up another 250 by default.
		if(null != WeaponObject)
			WeaponObject.SetActive(_isShowWeapon);

		//武器が無かったらAbilityGroupを上へ
		if(false == _isShowWeapon)
		{
			if(null != AbilityGroupObject)
				Util.SetLocalY(AbilityGroupObject.transform, AbilityGroupObject.transform.localPosition.y + notWeaponAdjustY);
		}
	}

	/// <summary>
	/// Shows or hides the fourth box and places the fifth. With the default 58, the fifth box sits
	/// at ExAbilityDefaultPosY + 58 when the fourth is hidden and at its default otherwise. The
	/// position is absolute, so repeated calls don't accumulate.
	/// </summary>
	private void SetLayoutAdjustForRebirthAbility(bool _isShowAbility4)
	{
		Abilitys[3].SetActive(_isShowAbility4);

		// ４枠目の位置を調整
		if(!_isShowAbility4)
		{
			// ４枠目が表示されていない時は
			Util.SetLocalY(Abilitys[4].box.transform, ExAbilityDefaultPosY + notAbility4AdjustY);
		}
		else
		{
			Util.SetLocalY(Abilitys[4].box.transform, ExAbilityDefaultPosY);
		}
	}

	/// <summary>
	/// First entry: clears the lock chains, creates the status widget only once, restores default
	/// positions and draws. Unlike UpdateMonster, it does not black out the skills beforehand.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		//Lockチェーンをすべて消す
		for(int i = 0; i < LockChainObj.Length; i++)
		{
			LockChainObj[i].SetActive(false);
		}

		// ステータス表示 生成
		if(m_widgetMonsterStatus == null)
		{
			Dictionary<string, object> statusdata = new Dictionary<string, object>();
			statusdata.Add("HintHide", false);
			// HintHide is passed as false, and the widget made here is reused on every later call.
			UIBase ma = UIManager.LoadCommonWidget("WidgetMonsterStatus", statusdata, m_rootWidgetMonsterStatus.transform);
			m_widgetMonsterStatus = ma.transform.GetComponent<WidgetMonsterStatus>();
		}
		//武器アビリティ配置Y座標の初期化
		if(null != ParentObject)
		{
			Util.SetLocalY(ParentObject.transform, ParentDefaultPosY);
		}
		if(null != WeaponObject)
		{
			Util.SetLocalY(WeaponObject.transform, WeaponDefaultPosY);
		}
		if(null != AbilityGroupObject)
		{
			Util.SetLocalY(AbilityGroupObject.transform, AbilityGroupDefaultPosY);
		}

		ShowUI();
	}

	/// <summary>
	/// Re-shows the panel for new data, reusing the callback stored by the earlier Initialize.
	/// Skills are blacked out first, so any slot that ShowUI leaves untouched stays black instead
	/// of showing the previous monster. This covers a slot whose skill has no master data and an
	/// early return.
	/// </summary>
	public void UpdateMonster(Dictionary<string, object> data)
	{
		gameObject.SetActive(true);

		base.Initialize(data, m_callback);
		//効果音再生
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN);

		//Lockチェーンをすべて消す
		for(int i = 0; i < LockChainObj.Length; i++)
		{
			LockChainObj[i].SetActive(false);
		}

		//左のスキルを黒塗り
		for(int i = 0; i < MaxSkillNum; i++)
		{
			SkillPatterns[i].BlackOut();
		}

		//レイアウト再構築をするので初期座標に戻す
		if(null != ParentObject)
			Util.SetLocalY(ParentObject.transform, ParentDefaultPosY);
		if(null != WeaponObject)
			Util.SetLocalY(WeaponObject.transform, WeaponDefaultPosY);
		if(null != AbilityGroupObject)
			Util.SetLocalY(AbilityGroupObject.transform, AbilityGroupDefaultPosY);

		ShowUI();
		return;
	}

	/// <summary>
	/// Classifies an ability for a monster: 0 when it is the monster's AbilityId, 2 when it is
	/// SecretAbilityId1, and 1 when it matches the soul ability for the given soul value. It
	/// returns -1 otherwise, or when the monster has no master data. The checks run in that order,
	/// so an ID that matches several gets the first result.
	/// </summary>
	private int kindOfSkill(int _abilityID, int _monsterID, int _soulValue)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(_monsterID);
		if(mmd == null)
			return -1;
		if(mmd.AbilityId == _abilityID)
		{
			return 0;
		}
		if(mmd.SecretAbilityId1 == _abilityID)
		{
			return 2;
		}
		AbilityTable.AbilityData ad = masterDataManager.Instance.getSoulAbilityMasterData(mmd.SoulAbilityGroupId, _soulValue);
		if(ad != null && ad.AbilityId == _abilityID)
		{
			return 1;
		}
		return -1;
	}

	/// <summary>
	/// Follows EvolutionAfterID recursively until an ID of 0 or below, filling only slots that are
	/// still 0 or below; slots already set keep their value. Example: current {101, 0, 0}, next
	/// form {101, 202, 0} and last form {101, 202, 303} give {101, 202, 303}. Each step adds one to
	/// evolNum.
	/// </summary>
	private void GetFinalSkillList(int monsterID, ref int[] _finalSkill)
	{
		if(monsterID <= 0)
			return;
		evolNum += 1;
		monsterMasterData cmmd = masterDataManager.Instance.getMonsterMasterData(monsterID);
		if(_finalSkill[0] <= 0)
		{
			_finalSkill[0] = cmmd.ActionSkillId1;
		}
		if(_finalSkill[1] <= 0)
		{
			_finalSkill[1] = cmmd.ActionSkillId2;
		}
		if(_finalSkill[2] <= 0)
		{
			_finalSkill[2] = cmmd.ActionSkillId3;
		}
		GetFinalSkillList(cmmd.EvolutionAfterID, ref _finalSkill);
	}

	/// <summary>
	/// Draws everything from m_data. monsterID, soul, hp with maxHp, lv and attack are required; if
	/// any is missing, the method returns and leaves the panel partly or wholly as it was. Other
	/// keys are optional, with defaults of 0 for skinId and -1 for the two change IDs and
	/// changeTribe.
	/// </summary>
	void ShowUI()
	{
		int monsterID;
		if(m_data.ContainsKey("monsterID"))
		{
			monsterID = (int)m_data["monsterID"];
		}
		else
		{
			return;
		}
		int skinId = 0;
		if(m_data.ContainsKey("skinId"))
		{
			skinId = (int)m_data["skinId"];
		}

		//変身モンスターID
		int metamorphoseMonsterID = -1;
		if(m_data.ContainsKey("metamorphoseMonsterID"))
		{
			metamorphoseMonsterID = (int)m_data["metamorphoseMonsterID"];
		}

		//蘇生変身モンスターID
		int changeMonsterID = -1;
		if(m_data.ContainsKey("changeMonsterID"))
		{
			changeMonsterID = (int)m_data["changeMonsterID"];
		}

		//蘇生変身タイプ
		int changeTribe = -1;
		if(m_data.ContainsKey("changeTribe"))
		{
			changeTribe = (int)m_data["changeTribe"];
		}

		//魂
		int soul = 1;
		if(m_data.ContainsKey("soul"))
		{
			soul = (int)m_data["soul"];
		}
		else
		{
			return;
		}
		int hp;
		int maxHp;

		if(m_data.ContainsKey("hp") && m_data.ContainsKey("maxHp"))
		{
			//HPGauge
			hp = (int)m_data["hp"];
			maxHp = (int)m_data["maxHp"];
		}
		else
		{
			return;
		}
		//レベル
		int level = 0;
		if(m_data.ContainsKey("lv"))
		{
			level = (int)m_data["lv"];
		}
		else
		{
			return;
		}

		int attack = 0;
		if(m_data.ContainsKey("attack"))
		{
			attack = (int)m_data["attack"];
		}
		else
		{
			return;
		}

		// チュートリアルの表示
		if(m_data.ContainsKey("tutorial"))
		{
			TutorialGlow.SetActive(true);
		}
		else
		{
			TutorialGlow.SetActive(false);
		}

		//元のモンスターマスターデータ
		monsterMasterData originalMmd = masterDataManager.Instance.getMonsterMasterData(monsterID);
		if(originalMmd == null)
			return;

		//変身モンスターマスターデータ
		monsterMasterData metamorphoseMmd = null;
		if(metamorphoseMonsterID > 0)
		{
			metamorphoseMmd = masterDataManager.Instance.getMonsterMasterData(metamorphoseMonsterID);
		}

		int mID;
		monsterMasterData mmd;

		//変身していたら変身後モンスターの情報、無ければ現状のモンスター情報を表示
		if(null == metamorphoseMmd)
		{
			mID = monsterID;
			mmd = originalMmd;
		}
		else
		{
			mID = metamorphoseMonsterID;
			mmd = metamorphoseMmd;
		}

		// モンスターステータスウィジェット表示データ
		Dictionary<string, object> statusdata = new Dictionary<string, object>();

		//UserMonsterData
		userMonsterData umd = userMonsterData.CreateUserMonsterData(mID, level, soul, false, false, null, false);
		statusdata.Add("UserMonsterData", umd);

		//CustomMonsterData
		CustomMonsterData cmd = new CustomMonsterData(changeTribe > 0 ? changeTribe : mmd.Tribe, hp, maxHp, attack);
		statusdata.Add("CustomMD", cmd);

		// ステータス表示更新
		if(m_widgetMonsterStatus != null)
			m_widgetMonsterStatus.UpdateData(statusdata, null);

		//モンスター画像
		MonsterManager.SetMonsterIconTexture(changeMonsterID > 0 ? changeMonsterID : mID, MonsterIconTexture, skinId);
		if(SkinMarkObj)
		{
			SkinMarkObj.SetActive(skinId > 0);
		}

		//スキル配列　
		// 0-1-2: アイコン
		int[] skills = new int[MaxSkillNum];
		int[] originalSkill = new int[MaxSkillNum];

		// originalSkill starts as a copy of the current skills, and GetFinalSkillList fills only
		// its empty slots. The two arrays therefore differ only where the current slot is 0 or
		// below.
		skills[0] = originalSkill[0] = mmd.ActionSkillId1;
		skills[1] = originalSkill[1] = mmd.ActionSkillId2;
		skills[2] = originalSkill[2] = mmd.ActionSkillId3;

		//最終形態スキル配列取得
		evolNum = 0;
		GetFinalSkillList(mmd.EvolutionAfterID, ref originalSkill);
		//スキルを開放しているかは、現在のアクティブスキル配列と最終進化の常設スキルを比較し、合致していれば解放済み
		bool[] SkillLocks = new bool[MaxSkillNum];

		//SkillRestNoの獲得
		int[] ActiveSkillRestNo = new int[MaxSkillNum];
		// skillLimitNum0 to skillLimitNum2 give each slot's remaining uses; -1 is passed when a
		// key is missing.
		for(int i = 0; i < ActiveSkillRestNo.Length; i++)
		{
			string skillName = "skillLimitNum" + i;
			ActiveSkillRestNo[i] = -1;
			if(m_data.ContainsKey(skillName))
			{
				ActiveSkillRestNo[i] = (int)m_data[skillName];
			}
		}

		// A slot counts as gained (true) when its final skill exists and equals the current one.
		// Example: skills {101, 0, 0} with final {101, 202, 303} give {true, false, false}, so
		// chains 0 and 1 show and the second and third slots get lockFlag true.
		for(int i = 0; i < MaxSkillNum; i++)
		{
			bool tmpLock = true;
			if(null != originalSkill)
			{
				if(originalSkill[i] != 0)
				{
					if(skills[i] != originalSkill[i])
						tmpLock = false;
				}
				if(originalSkill[i] == 0)
					tmpLock = false;
			}
			SkillLocks[i] = tmpLock;
		}


		// Final skill表示
		for(int i = 0; i < MaxSkillNum; i++)
		{
			int tmpID = 0;
			if(null != originalSkill)
				tmpID = originalSkill[i];
			// A slot with no skill anywhere along the chain is drawn black, and its chain stays as
			// it was cleared earlier.
			if(0 == tmpID)
			{
				SkillPatterns[i].BlackOut();				// 真っ黒
			}
			else
			{
				//2,3番スキルのロックマーク表示
				if(i > 0 && SkillLocks[i] == false)
				{
					LockChainObj[i - 1].SetActive(true);
				}
				else if(i > 0 && SkillLocks[i] == true)
				{
					LockChainObj[i - 1].SetActive(false);
				}

				// If the skill has no master data, the pattern is not updated and keeps whatever
				// state it had.
				actionSkillMasterData asmd = masterDataManager.Instance.getActionSkillMasterData(tmpID);
				if(null != asmd)
				{
					SkillPatterns[i].SetData(asmd, SkillNumStr[i], ActiveSkillRestNo[i]);

					SkillPatterns[i].lockFlag = !SkillLocks[i] ? true : false;
					SkillPatterns[i].ActiveTrue();								// 表示
				}
			}
		}

		//アビリティ
		//アビリティ一旦全消し
		iTween.StopByName(gameObject, "aaa");
		bool[] Ability_Bool = new bool[MaxAbilityNum];
		for(int i = 0; i < MaxAbilityNum; i++)
		{
			Ability_Bool[i] = false;
		}

		bool secretStatusUnlocked = false;
		bool secretStatusSealed = false;
		if(m_data.ContainsKey("secretAbilitySealed"))
		{
			secretStatusSealed = (bool)m_data["secretAbilitySealed"];
		}

		//出ているアビリティはアビリティIDが数字で返ってくる
		if(m_data.ContainsKey("abilitys"))
		{
			List<int> abilityData = m_data["abilitys"] as List<int>;
			if(null != abilityData)
			{
				//0.モンスター（必殺スキル）
				if(abilityData[0] > 0)
				{
					Ability_Bool[0] = true;
					Abilitys[0].SetEvolAbility(abilityData[0], originalMmd.EvolutionAfterID);
				}
				//1.プレイヤー(魂アビリティ)
				if(abilityData[1] > 0)
				{
					Ability_Bool[1] = true;
					Abilitys[1].SetSoulAbility(originalMmd, soul);
				}
				//2.特殊アビリティ
				if(abilityData[2] > 0)
				{
					Ability_Bool[2] = true;
					Abilitys[2].SetArousalAbility(monsterID, abilityData[2], secretStatusSealed);
					// Only this result decides whether the border below gets the monster's
					// attribute.
					secretStatusUnlocked = masterDataManager.Instance.IsSecretAbilityUnlocked(monsterID, abilityData[2]);
				}
				//3.通常アビリティ
				Ability_Bool[3] = true;
				Abilitys[3].SetRebirthAbility(originalMmd);
				//4.AbilityEv
				if(abilityData[4] > 0)
				{
					Ability_Bool[4] = true;
					Abilitys[4].SetExAbility(originalMmd, abilityData[4]);
				}
			}
		}
		//表示しないアビリティであぼーん
		if(!Ability_Bool[0])
		{
			Abilitys[0].SetEvolAbility(-1, originalMmd.EvolutionAfterID);
		}
		if(!Ability_Bool[1])
		{
			Abilitys[1].SetSoulAbility(originalMmd, 1);
		}
		if(!Ability_Bool[2])
		{
			Abilitys[2].SetArousalAbility(monsterID, -1, false);
		}
		if(!Ability_Bool[3])
		{
			Abilitys[3].SetRebirthAbility(originalMmd);
		}
		if(!Ability_Bool[4])
		{
			Abilitys[4].SetExAbility(originalMmd, -1);
		}

		if(m_data.ContainsKey("weaponId"))
		{
			int weaponId = UIUtil.GetData<int>(m_data, "weaponId");
			int weaponSoul = UIUtil.GetData<int>(m_data, "weaponSoul");
			int skillRestNum = UIUtil.GetData<int>(m_data, "wpSkillRestNum");
			int skillChargeTurn = UIUtil.GetData<int>(m_data, "wpSkillChargeTurn");
			bool skillEquip = UIUtil.GetData<bool>(m_data, "wpSkillEquip");

			// The widgets are filled and shown only for a positive weaponId; other weapon keys are
			// read even when that ID is 0.
			if(weaponId > 0)
			{
				// WidgetWeaponIcon配置
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict.Add("weaponId", weaponId);
				dict.Add("soul", weaponSoul);
				dict.Add("limitNum", skillRestNum);
				dict.Add("chargeTurn", skillChargeTurn);
				dict.Add("skillEquip", skillEquip);
				dict.Add("viewType", WidgetWeaponSkillComponent.TYPE.BATTLE); // 戦闘バトルから呼び出した場合に、武器スキルリストの更新を助ける

				m_detailWidgetWeaponIcon.UpdateData(dict);
				m_detailWidgetWeaponSkillComponent.UpdateData(dict);
				m_detailWidgetWeaponIcon.gameObject.SetActive(true);
				m_detailWidgetWeaponSkillComponent.gameObject.SetActive(true);
			}
		}
		//レイアウト再構築
		SetLayoutAdjustForWeapon(IsShowWeapon());
		SetLayoutAdjustForRebirthAbility(IsShowRebirthAbility(originalMmd));

		//モンスターボーダー
		MonsterManager.SetMonsterBorderTexture(secretStatusUnlocked ? mmd.Attribute : 0,
			MonsterIconFrameTexture, MonsterIconAwakenTexture, Ability_Bool[4]);
	}

	//レイアウト再構築する為に必要
	public bool IsShowWeapon()
	{
		//武器入ってるか
		int tmpID = UIUtil.GetData<int>(m_data, "weaponId", 0);
		// weaponId defaults to 0, so a missing key counts as no weapon.
		if(tmpID > 0)
		{
			return true;
		}
		return false;
	}

	//超所以持ちでなければアビリティ４を消す
	public bool IsShowRebirthAbility(monsterMasterData mmd)
	{
		// Returns true when this monster has a rebirth ability or, failing that, when any monster
		// in its category has one; the state is only compared with NONE.
		UserMonster.REBIRTH_STATE rebirthState = UserMonster.REBIRTH_STATE.NONE;

		// 超所以解放済みかの取得
		if(mmd.RebirthAbilityId > 0)
		{
			// 解放済み
			rebirthState = UserMonster.REBIRTH_STATE.COMPLETE;
		}
		else
		{
			// 未解放
			// １体でも超所以持ちが含まれるならここを通過してください
			List<MonsterTable.MonsterData> monsterList = MasterDataAssets.GetMonsterRecordsByCategory(mmd.MonsterCategoryId);
			foreach(MonsterTable.MonsterData data in monsterList)
			{
				if(data.RebirthAbilityId > 0)
				{
					rebirthState = UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS;
					break;
				}
			}
		}

		// 超所以持ちだったら
		if(rebirthState != UserMonster.REBIRTH_STATE.NONE)
		{
			return true;
		}
		return false;
	}

	//背景非表示させる為に稼働させる
	public override void HideImmediately()
	{
		// Runs the caller's closeCallback, if one was supplied, before deactivating, and does not
		// play the close sound that Hide plays.
		if(m_data.ContainsKey("closeCallback"))
		{
			System.Action close = (System.Action)m_data["closeCallback"];
			close();
		}
		gameObject.SetActive(false);
	}

	//効果音for消すモーション
	public override void Hide()
	{
		//効果音再生
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_CLOSE);
		base.Hide();
	}

	public override void OnBack()
	{
		// Empty override: the back action does nothing for this panel, and the base handling is
		// not run.
		return;
	}
}
