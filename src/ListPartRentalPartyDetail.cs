/*
 * Fills a rental party detail row for one monster, artifact or weapon taken from the widget data.
 * Initialize checks "monster", then "artifact", then "weapon", and sets up only the first non-null
 * one. Each path loads an icon widget under its own anchor and fills title, level, soul, rarity
 * and description through the shared setters. The monster path may show a gacha button in place of
 * the description, and OnTapGachaBtn opens the gacha screen for a monster id. SetDescription and
 * SetButton each hide the other's object, so the last one called decides which is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartRentalPartyDetail : UICommonWidget
{
    [Header("Icon")]
    [SerializeField] private Transform m_iconPosMonster;
    [SerializeField] private Transform m_iconPosArtifact;
    [SerializeField] private Transform m_iconPosWeapon;
    /// <summary>
    /// Ownership text; only the monster path shows it.
    /// </summary>
    [SerializeField] private UILabel m_ownLabel;

    [Header("Title")]
    [SerializeField] private UILabel m_titleLabel;

    [Header("Rare")]
    [SerializeField] private GameObject m_rareWrap;
    /// <summary>
    /// Artifacts show rarity as a number under this wrap, while monsters and weapons use m_rareWrap
    /// with stars.
    /// </summary>
    [SerializeField] private GameObject m_rareWrapArtifact;
    [SerializeField] private UISprite m_rareIcon;
    [SerializeField] private List<GameObject> m_rareStars;
    [SerializeField] private UILabel m_rareLabel;

    [Header("Level")]
    [SerializeField] private GameObject m_levelObj;
    [SerializeField] private UILabel m_levelLabel;

    [Header("Soul")]
    [SerializeField] private GameObject m_soulObj;
    [SerializeField] private GameObject m_soulMasterObj;
    [SerializeField] private UILabel m_soulLabel;

    [SerializeField] [Header("Discription")] private GameObject m_descriptionObj;
    [SerializeField] private UILabel m_descriptionLabel;
    
    [SerializeField] [Header("Btn")] private GameObject m_btnObj;
    [SerializeField] private UILabel m_btnLabel;
    [SerializeField] private GameObject m_pickupObj;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        
        // If all three are null, no setup runs and the row keeps its current state.
        var uiMonster = GetData<UIMonsterData>("monster");
        var artifact = GetData<UserArtifactData>("artifact");
        var weapon = GetData<BattleWeaponData>("weapon");

        if(uiMonster != null) {
            SetupTypeMonster(uiMonster);
        }
        else if (artifact != null) {
            SetupTypeArtifact(artifact);
        }
        else if (weapon != null) {
            SetupTypeWeapon(weapon);
        }
    }
    
    // モンスター
    private void SetupTypeMonster(UIMonsterData uiMonster) {
        Debug.LogWarning("SetupTypeMonster(" + uiMonster + ")");
        var userMaster = uiMonster.data;
        monsterMasterData monster = userMaster.MonsterMaster;

        // アイコン
        uiMonster.IconState = UIMonsterData.ICON_STATE.SIMPLE;
        // A direct cast, so a widget of another type at this path throws InvalidCastException; the
        // artifact and weapon paths use as and get null instead.
        MonsterIconLight monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_iconPosMonster, true);
        monsterIcon.SetMonster(uiMonster, false);
        monsterIcon.SetUpDefaultEventTrigger(); //Double Tap Input Disable

        // タイトル
        SetTitle(monster.MonsterName);

        // レベル
        SetLevel(userMaster.Level);

        // ソウル
        SetSoul(userMaster.Souls);

        // レア
        SetRare(monster.Rare, AssetData.CATEGORY.MONSTER);

        // 説明
        MonsterDropInfoItem info = masterDataManager.Instance.monsterDropInfo.GetDropInfoItem(monster.MonsterId);
        // With a gacha jump available, the button replaces the description and stores the monster
        // id as its ButtonValue; the pickup marker follows info.pickup.
        if (info != null && info.CanJumpToGacha) {
            SetButton(string.Format(UIManager.LocalizeKey("GACHA_POS_LONG", "{0}でGET"), info.gachaName));
            UIUtil.SetActive(m_pickupObj, info.pickup);
            m_btnObj.GetComponent<UIButton>().ButtonValue = monster.MonsterId;
        }
        else {
            // Without a gacha jump, the description shows the drop position, or is hidden when
            // there is no drop info or no position text.
            if (info == null || string.IsNullOrEmpty(info.DropPosStr)) {
                SetDescription(null);
            }
            else {
                SetDescription(string.Format(UIManager.LocalizeKey("GACHA_POS_LONG", "{0}でGET"), info.DropPosStr));
            }
        }

        //所持チェック
        bool have = masterDataManager.Instance.userMonster.HaveMonster(monster.MonsterId);
        // The localized key is chosen by whether the user owns this monster.
        var key = have ? "SYNERGY_HAVE_TEXT_1" : "SYNERGY_HAVE_TEXT_2";
        UIUtil.SetActive(m_ownLabel, true);
        UIUtil.SetText(m_ownLabel, UIManager.LocalizeKey(key));
    }

    // アーティファクト
    private void SetupTypeArtifact(UserArtifactData artifact) {
        Debug.LogWarning("SetupTypeArtifact(" + artifact + ")");
        var artifactMaster = artifact.Master;

        // アイコン
        var param = new Dictionary<string, object>();
        // The icon widget reads the artifact and the PARTY_DETAIL icon type from this dictionary.
        param.Add("UserArtifactData", artifact);
        param.Add("iconType", WidgetArtifactIcon.TYPE.PARTY_DETAIL);
        WidgetArtifactIcon w = UIManager.LoadCommonWidget("UIWidgets/WidgetArtifactIcon", param, m_iconPosArtifact, true) as WidgetArtifactIcon;

        // タイトル
        SetTitle(artifactMaster.Name);
        
        // レベル
        SetLevel(artifact.Level);
        
        // ソウル
        SetSoul(0);

        // レア
        SetRare(artifactMaster.Rarity, AssetData.CATEGORY.ARTIFACT);

        // 説明
        SetDescription(CalcArtifact.LevelEffectValueDescription(artifact.ArtifactId, artifact.Level));

        // Ownership text applies only to monsters, so it is hidden here.
        UIUtil.SetActive(m_ownLabel, false);
    }

    // 武器
    private void SetupTypeWeapon(BattleWeaponData weapon) {
        Debug.LogWarning("SetupTypeWeapon(" + weapon + ")");

        var weaponMaster = weapon.Master;
        // Name and skill description come from the growth master for this weapon id and soul
        // value; weapon.Master supplies only the rarity, and level and soul are passed as 0 so
        // both rows are hidden.
        var wegm = WeaponManager.Instance.GetWeaponGrowthMaster(weapon.WeaponId, weapon.Soul);

        // アイコン
        var param = new Dictionary<string, object>();
        param.Add("BattleWeaponData", weapon);
        param.Add("iconType", WidgetWeaponIcon.TYPE.PARTY_DETAIL);
        param.Add("viewBf", 0);
        WidgetWeaponIcon w = UIManager.LoadCommonWidget("UIWidgets/WidgetWeaponIcon", param, m_iconPosWeapon, true) as WidgetWeaponIcon;

        // タイトル
        SetTitle(wegm.WpnName);
        
        // レベル
        SetLevel(0);

        // ソウル
        SetSoul(0);
        
        // レア
        SetRare(weaponMaster.Rarity, AssetData.CATEGORY.WEAPON);

        // 説明
        SetDescription(wegm.SkillMaster.Description);

        // Hidden for the same reason as in the artifact path.
        UIUtil.SetActive(m_ownLabel, false);
    }

    // タイトル
    private void SetTitle(string title) {
        UIUtil.SetText(m_titleLabel, title);
    }

    // Lv.
    private void SetLevel(int level) {
        // Zero or negative levels hide the level row.
        if (level <= 0) {
            UIUtil.SetActive(m_levelObj.gameObject, false);
        }
        else {
            UIUtil.SetActive(m_levelObj.gameObject, true);
            UIUtil.SetText(m_levelLabel, level.ToString());
        }
    }

    // Soul
    private void SetSoul(int soul) {
        // Zero or less hides both soul objects, 1 to 99 shows the number, and anything above 99
        // shows the master object instead, so 100 shows no number.
        if (soul <= 0) {
            UIUtil.SetActive(m_soulObj.gameObject, false);
            UIUtil.SetActive(m_soulMasterObj, false);
        }
        else if (soul > 99) {
            UIUtil.SetActive(m_soulObj.gameObject, false);
            UIUtil.SetActive(m_soulMasterObj, true);
        }
        else {
            UIUtil.SetActive(m_soulObj.gameObject, true);
            UIUtil.SetActive(m_soulMasterObj, false);
            UIUtil.SetText(m_soulLabel, soul.ToString());
        }
    }

    // Rare
    private void SetRare(int rare, AssetData.CATEGORY assetCategory) {
        // Zero or negative rarity hides both rarity wraps and skips the rest.
        if (rare <= 0) {
            UIUtil.SetActive(m_rareWrapArtifact, false);
            UIUtil.SetActive(m_rareWrap, false);
            return;
        }

        if (assetCategory == AssetData.CATEGORY.ARTIFACT) {
            UIUtil.SetActive(m_rareWrapArtifact, true);
            UIUtil.SetActive(m_rareWrap, false);
            UIUtil.SetText(m_rareLabel, rare.ToString());
        }
        else {
            UIUtil.SetActive(m_rareWrap, true);
            UIUtil.SetActive(m_rareWrapArtifact, false);
            for (int i = 0; i < m_rareStars.Count; i++) {
                // The first rare stars are shown: rare 3 with five stars shows indices 0 to 2, and
                // a rarity above the star count shows them all.
                UIUtil.SetActive(m_rareStars[i], (i <= rare - 1));
            }

            // Only monsters and weapons get a rarity icon, each from its own manager.
            if (assetCategory == AssetData.CATEGORY.MONSTER) {
                UIUtil.SetActive(m_rareIcon.gameObject, true);
                MonsterManager.SetRarityIcon(m_rareIcon.gameObject, rare);
            }
            else if (assetCategory == AssetData.CATEGORY.WEAPON) {
                UIUtil.SetActive(m_rareIcon.gameObject, true);
                WeaponManager.SetRarityIcon(m_rareIcon.gameObject, rare);
            }
            else {
                UIUtil.SetActive(m_rareIcon.gameObject, false);
            }
        }
    }

    // 説明
    private void SetDescription(string description) {
        // Hides the button on every call, so a later SetDescription replaces an earlier SetButton.
        UIUtil.SetActive(m_btnObj, false);

        if (string.IsNullOrEmpty(description)) {
            UIUtil.SetActive(m_descriptionObj, false);
        }
        else {
            UIUtil.SetActive(m_descriptionObj, true);
            UIUtil.SetText(m_descriptionLabel, description);
        }
    }

    // ボタン
    private void SetButton(string btnLabel) {
        // The mirror of SetDescription: the description object is hidden whenever the button is
        // shown.
        UIUtil.SetActive(m_descriptionObj, false);
        UIUtil.SetActive(m_btnObj, true);
        UIUtil.SetText(m_btnLabel, btnLabel);
    }

    /// <summary>
    /// ガチャ導線
    /// </summary>
    public void OnTapGachaBtn(int monsterId) {
        // Ids stay 0 without drop info, and only positive ids are added, so ScreenGachaTop may get
        // an empty dictionary.
        int themaId = 0;
        int gachaHeaderId = 0;
        MonsterDropInfoItem info = masterDataManager.Instance.monsterDropInfo.GetDropInfoItem(monsterId);
        if (info != null) {
            themaId = info.gachaThemeId;
            gachaHeaderId = info.gachaHeaderId;
        }

        var param = new Dictionary<string, object>();
        if (gachaHeaderId > 0) {
            param["GachaHeaderId"] = gachaHeaderId;
        }
        if(themaId > 0) {
            // The theme id is passed under the GachaIndex key.
            param["GachaIndex"] = themaId;
        }
        UIManager.ChangeScreen("ScreenGachaTop", param);
    }
}
