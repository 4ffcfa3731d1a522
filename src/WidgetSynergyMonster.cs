/*
 * Shows one monster tile in the synergy UI. Initialize reads "monsterId" and looks up its master
 * data; if either is missing, the whole object is deactivated. Otherwise it reads option flags
 * from the data dictionary and loads a light monster icon under the "IconWrap" child. It then
 * sets, in this order, the owned marker, the pickup marker, the skill pattern and type, and the
 * ability icon. The helpers and properties read m_data rather than their arguments. OnPush opens a
 * monster-information modal or a party-detail popup, depending on "useMI".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetSynergyMonster : UICommonWidget
{
	// 相性UIで使用するウィジェット用

	[SerializeField]
	private UILabel PickupLabel;		// ピックアップ(日本語で表示されちゃうので)

	[SerializeField]
	private UILabel HaveLavel;			// 所持の文字

	[SerializeField]
	private UILabel TypeLavel;			// 属性テキスト
	
	[SerializeField]
	private GameObject m_SkillPatternObject;	//スキル文様
	
	[SerializeField]
	private UITexture SkillPatternTex;		//スキル文様

	[SerializeField]
	private UISprite HaveSprite;		// 所持スプライト

	[SerializeField]
	private UISprite TypeSprite;		// アイコンスプライト

	[SerializeField]
	private UISprite PickupSprite;		// ピックアップスプライト

	[SerializeField]
	private UITexture m_AbilityTextrue;	// アビリティテクスチャ

	// モンスターのLight版アイコン
	private MonsterIconLight m_monsterIcon = null;
	/// <summary>
	/// Set only from init data; OnPush passes it on.
	/// </summary>
	private int m_monsterId = 0;					// モンスターId
	private bool m_isPickuped = false;				// ピックアップしているかどうか
	/// <summary>
	/// Values 1–3 pick ActionSkillId1–3 in SetSkillData; any other value, including the default 0,
	/// picks ActionSkillId.
	/// </summary>
	private int m_skillPosition = 0;
	
	/// <summary>
	/// Cached by Initialize and read by SetSkillData, so SetSkillData needs a successful Initialize
	/// first.
	/// </summary>
	monsterMasterData monsterData;	//Id関連でかなり使う

	// モンスター情報を参照するか
	private bool UseMonsterInfomation
	{
		get
		{
			// Defaults to false, and false sends OnPush to the party-detail popup.
			return UIUtil.GetData<bool>(m_data, "useMI", false);
		}
	}

	// 「所持」の表示を出すか
	private bool HaveTextActive
	{
		get
		{
			// Defaults to true. When false, an owned monster's label and sprite are hidden instead
			// of filled.
			return UIUtil.GetData<bool>(m_data, "haveTextActive", true);
		}
	}

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		if(!data.ContainsKey("monsterId"))
		{
			gameObject.SetActive(false);
			return;
		}
		
		m_monsterId = (int)data["monsterId"];

		monsterData = masterDataManager.Instance.getMonsterMasterData (m_monsterId);
		if (monsterData == null) {
			gameObject.SetActive(false);
			return;
		}

		m_isPickuped = false;

		if(data.ContainsKey("isPickuped"))
		{
			m_isPickuped = (bool)data["isPickuped"] ;
		}

		m_skillPosition = 0;
		
		if(data.ContainsKey("skillPosition"))
		{
			m_skillPosition = (int)data["skillPosition"] ;
		}
		
		//スキル文様関連
		if (data.ContainsKey ("showSkillIcon")) {
			// Provisional only: SetAbilityIcon runs later and sets this object's state again.
			m_SkillPatternObject.SetActive ((bool)data ["showSkillIcon"]);
		}
		
		// The key's presence alone turns the type sprite on; its value is ignored.
		if (data.ContainsKey ("enableType")) {
			TypeSprite.gameObject.SetActive (true);
		} else {
			TypeSprite.gameObject.SetActive (false);
		}

		// This replaces the serialized PickupSprite, so the tile needs a "PickUp" child that has a
		// UISprite.
		PickupSprite = 	transform.FindChild("PickUp").GetComponent<UISprite>();

		PickupLabel.text = UIManager.LocalizeKey("PICKUP_MONSTER_TEXT_1");
		TypeLavel.text = UIManager.LocalizeKey("TYPE_TEXT_1");

		// モンスター画像差込部
		GameObject m_MonsterIconSet = transform.FindChild("IconWrap").gameObject;

		// The icon widget is created once and reused if Initialize runs again on the same object.
		if(m_monsterIcon == null)
		{
			m_monsterIcon = (UIManager.LoadCommonWidget (
				"WidgetMonsterIconLight", null, m_MonsterIconSet.transform, true)
			                 as MonsterIconLight);
		}
		if(m_monsterIcon != null)
		{
			// These three flags default to false and pass straight to the icon.
			bool setAttribute = UIUtil.GetData<bool>(data, "setAttribute", false);
			bool isArousal = UIUtil.GetData<bool>(data, "isArousal", false);
			bool exUnlock = UIUtil.GetData<bool>(data, "exUnlock", false);
			m_monsterIcon.SetMonster(m_monsterId, setAttribute, isArousal, exUnlock);
		}

		// モンスターアイコンのグレーアウトをする
		if(UIUtil.GetData<bool>(data, "isMonsterGrayOut", false))
		{
			m_monsterIcon.SetGray();
		}
	
		// 所持表示
		if(data.ContainsKey("isHaving"))
		{
			SetHaving((bool)data["isHaving"]);
		}
		else
		{
			SetHaving();
		}

		SetPickup(m_isPickuped);
		
		SetSkillData ();

		SetAbilityIcon();
	}

	// 所持表示
	public bool SetHaving()
	{
		// A monster counts as owned if the user has any monster in the same category, not only
		// this exact ID. The result is true when owned.
		int monsterCategory = masterDataManager.Instance.getMonsterMasterData(m_monsterId).MonsterCategoryId;

		if(masterDataManager.Instance.userMonster.getMonsterByCategory(monsterCategory) != null)
		{
			if(HaveTextActive)
			{
				HaveLavel.text = UIManager.LocalizeKey("SYNERGY_HAVE_TEXT_1");
				HaveSprite.spriteName = "icon_Bg";
			}
			else
			{
				UIUtil.SetActive(HaveLavel.gameObject, false);
				UIUtil.SetActive(HaveSprite.gameObject, false);
			}
			return true;
		}

		HaveLavel.text = UIManager.LocalizeKey("SYNERGY_HAVE_TEXT_2");
		HaveSprite.spriteName = "icon_Bg2";

		// Greying here happens only on the not-owned path of this overload.
		if(UIUtil.GetData<bool>(m_data, "notHavingGrayOut", false))
		{
			m_monsterIcon.SetGray();
		}

		return false;
	}

	public void SetHaving(bool isHaving)
	{
		if(isHaving)
		{
			HaveLavel.text = UIManager.LocalizeKey("SYNERGY_HAVE_TEXT_1");
			HaveSprite.spriteName = "icon_Bg";
		}
		else
		{
			HaveLavel.text = UIManager.LocalizeKey("SYNERGY_HAVE_TEXT_2");
			HaveSprite.spriteName = "icon_Bg2";
		}
	}

	// ピックアップ表示
	public void SetPickup(bool isPickuped)
	{
		if(isPickuped)
		{
			PickupSprite.gameObject.SetActive(true);
		}
		else
		{
			PickupSprite.gameObject.SetActive(false);
		}
	}

	// アビリティアイコン
	public void SetAbilityIcon()
	{
		// The pattern shows only when there is no "showAbi" key and "showSkillIcon" is true or
		// absent. Any "showAbi" key, even false, hides it.
		UIUtil.SetActive(m_SkillPatternObject, !m_data.ContainsKey("showAbi") && UIUtil.GetData<bool>(m_data, "showSkillIcon", true));
		
		bool showAbi = UIUtil.GetData<bool>(m_data, "showAbi", false);
		
		if(!showAbi) return;

		int anbiId = 0;
		
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(m_monsterId);
		// The ability texture is shown only for an ExAbilityId above 0. With "grayOut" set, it is
		// tinted to half brightness.
		anbiId = (mmd != null) ? mmd.ExAbilityId : 0;
		
		UIUtil.SetActive(m_AbilityTextrue.gameObject, anbiId > 0);
				
		if(anbiId > 0)
		{
			MonsterManager.SetAbilityIconTexture(anbiId, m_AbilityTextrue);
			if(UIUtil.GetData<bool>(m_data, "grayOut", false))
			{
				m_AbilityTextrue.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			}
		}
	}

	/// <summary>
	/// スキル文様関連
	/// </summary>
	public void SetSkillData()
	{
		actionSkillMasterData asmd = null;
		switch (m_skillPosition) {
		case 1:
			asmd = masterDataManager.Instance.getActionSkillMasterData (monsterData.ActionSkillId1);
			break;
		case 2:
			asmd = masterDataManager.Instance.getActionSkillMasterData (monsterData.ActionSkillId2);
			break;
		case 3:
			asmd = masterDataManager.Instance.getActionSkillMasterData (monsterData.ActionSkillId3);
			break;
		default:
			asmd = masterDataManager.Instance.getActionSkillMasterData (monsterData.ActionSkillId);
			break;
		}
		
		// The sprite name is built from IconId: IconId 3 gives "icon_skill_3".
		TypeSprite.spriteName = "icon_skill_"+asmd.IconId;
		TypeLavel.text = asmd.IconText;
		MonsterManager.SetSkillPatternIconTexture (asmd.SkillID, SkillPatternTex);
	}

	// おしたら・・・	
	public void OnPush()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// UserMonsterDataを参照するか
		if(UseMonsterInfomation)
		{
			UIMonsterData muserdata = MonsterManager.GetMonsterDataByMonsterID(m_monsterId, false);
			if(muserdata != null && muserdata.data != null)
			{
				param.Add("monster:userMonsterData", muserdata.data);
			}
			else
			{
				param.Add("MonsterId", m_monsterId);
				param.Add("GachaTop", true);
			}

			UIManager.ShowModal("ModalMonsterInformation", param);
		}
		else
		{
			// Without useMI, the party-detail popup gets the ID and the pickup state.
			param.Add("monsterID", m_monsterId);
			param.Add("isPickuped", m_isPickuped);
			UIManager.ShowModal("PopupSynergyMonsterPartyDetail", param);
		}
	}
}
