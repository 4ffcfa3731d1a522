/*
 * Popup that shows an ability's name, hint text, master description and icon, plus monster icons
 * for as many monsters as GO_MONSTER_LIST has slots. Initialize reads the "AbilityData" entry from
 * the data dictionary. Its iconId is used as the key into the ability master record, as the icon
 * key, and as the id compared against each monster's ExAbilityId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupAbilityHint : UIWindow
{
    private DungeonFloorData.AbilityData m_abilityData;
    [SerializeField]
    private UILabel L_ABILITY_NAME;
    [SerializeField]
    private UILabel L_ABILITY_DESCRIPTION;
    [SerializeField]
    private UILabel L_HINT_DESCRIPTION;
    [SerializeField]
    private UITexture TX_ABILITY_ICON;
    [SerializeField]
    private GameObject[] GO_MONSTER_LIST;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if ((data != null) && data.ContainsKey("AbilityData"))
        {
            this.m_abilityData = (DungeonFloorData.AbilityData)data["AbilityData"];
            this.L_ABILITY_NAME.text = this.m_abilityData.name;
            this.L_HINT_DESCRIPTION.text = this.m_abilityData.description;
            AbilityTable.AbilityData abilityRecord = MasterDataAssets.GetAbilityRecord(this.m_abilityData.iconId);
            this.L_ABILITY_DESCRIPTION.text = abilityRecord.Description;
            MonsterManager.SetAbilityIconTexture(this.m_abilityData.iconId, this.TX_ABILITY_ICON);
            // All slots are hidden first, so slots beyond the monster count stay hidden.
            for (int i = 0; i < this.GO_MONSTER_LIST.Length; i++)
            {
                this.GO_MONSTER_LIST[i].SetActive(false);
            }
            for (int j = 0; j < this.m_abilityData.monsterIds.Length; j++)
            {
                // Monster ids past the last slot are skipped; for example, 5 ids and 3 slots fill
                // slots 0 to 2 only. A monster with no master record leaves its slot hidden, while
                // later monsters keep their own index.
                if (j <= (this.GO_MONSTER_LIST.Length - 1))
                {
                    monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(this.m_abilityData.monsterIds[j]);
                    if (monsterMasterData != null)
                    {
                        UIBase widget = UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, this.GO_MONSTER_LIST[j].transform, true);
                        this.GO_MONSTER_LIST[j].SetActive(true);
                        bool isEnhancedByEncyclopedia = MonsterManager.IsAbilityGetAtUnlocked(this.m_abilityData.iconId, monsterMasterData);
                        // ExAbilityId 0 never counts as a match, so an ability with iconId 0 is
                        // never marked as ex.
                        bool isExAbility = (monsterMasterData.ExAbilityId != 0) && (monsterMasterData.ExAbilityId == this.m_abilityData.iconId);
                        widget.transform.GetComponent<MonsterIconLight>().SetMonster(monsterMasterData.MonsterId, false, isEnhancedByEncyclopedia, isExAbility, 0);
                    }
                }
            }
        }
    }
}
