/*
 * Opens the ability-acquired modal for the ability id passed in data, looks up the ability's
 * master record, and fills in its name, description and icon. If no record exists, the widgets
 * keep their prefab contents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalAbilityGet : UIWindow
{
    [SerializeField] private UILabel abilityName;
    [SerializeField] private UILabel abilityText;
    [SerializeField] private UITexture abilityIcon;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Read by direct cast, so a missing "abilityId" key throws KeyNotFoundException and a
        // non-int value throws InvalidCastException.
        int abilityId = (int)data["abilityId"];

        AbilityTable.AbilityData abilityMaster = MasterDataAssets.GetAbilityRecord(abilityId);
        if (abilityMaster != null)
        {
            SetAbility(abilityMaster);
        }
    }

    private void SetAbility(AbilityTable.AbilityData abilityMaster)
    {
        abilityName.text = abilityMaster.Name;
        abilityText.text = abilityMaster.Description;
        MonsterManager.SetAbilityIconTexture(abilityMaster.AbilityId, abilityIcon);
    }
}
