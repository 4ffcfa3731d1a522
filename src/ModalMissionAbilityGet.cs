/*
 * Shows an ability's name, description and icon for an unlocked monster skill, together with a
 * monster image when one is given. Initialize returns right after the base setup when "abilityId"
 * is missing. Each part is filled only when its data exists: an unknown ability id leaves the
 * ability fields untouched, and a monster id of 0 or less skips the image.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 専用モンスターのスキル解放時に表示するアニメーション付きのモーダルウィンドウです
/// </summary>
public class ModalMissionAbilityGet : UIWindow
{

    /// <summary>
    /// アビリティ名オブジェクト
    /// </summary>
    [SerializeField]
    UILabel abilityName;

    /// <summary>
    /// アビリティ説明欄オブジェクト
    /// </summary>
    [SerializeField]
    UILabel abilityText;

    /// <summary>
    /// アビリティアイコン画像オブジェクト
    /// </summary>
    [SerializeField]
    UITexture abilityIcon;

    /// <summary>
    /// モンスター画像オブジェクト
    /// </summary>
    [SerializeField]
    UITexture monsterTexture;


    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(
        Dictionary<string, object> data, Action<Dictionary<string, object>> callBack)
    {

        base.Initialize(data, callBack);
        // Requires a non-null data dictionary, since ContainsKey is called on it directly.
        if (!data.ContainsKey("abilityId"))
        {
            return;
        }
        int abilityId = (int)data["abilityId"];
        int currentMonsterId = 0;
        if (data.ContainsKey("monsterId"))
        {
            currentMonsterId = (int)data["monsterId"];
        }
        // A null record leaves the name, description and icon as the prefab has them.
        AbilityTable.AbilityData abilityMaster = MasterDataAssets.GetAbilityRecord(abilityId);
        if (abilityMaster != null)
        {
            SetAbility(abilityMaster);
        }
        if (currentMonsterId > 0)
        {
            SetMonsterImage(currentMonsterId);
        }
    }

    /// <summary>
    /// アビリティ情報を設定します
    /// </summary>
    /// <param name="abilityMaster">アビリティ情報</param>
    private void SetAbility(AbilityTable.AbilityData abilityMaster)
    {
        abilityName.text = abilityMaster.Name;
        abilityText.text = abilityMaster.Description;
        // The icon is looked up by the record's AbilityId.
        MonsterManager.SetAbilityIconTexture(abilityMaster.AbilityId, abilityIcon);
    }


    /// <summary>
    /// Does nothing when no monster texture is assigned in the inspector.
    /// </summary>
    private void SetMonsterImage(int _monsterId) {
        if( monsterTexture != null ) {
			MonsterManager.SetMonsterTexture( _monsterId, monsterTexture );
		}
    }
}
