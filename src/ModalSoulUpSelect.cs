/*
 * Lets the user pick soul seed or soul berry, returning "isUseSeed" or "isUseBerry" as true in the
 * return data before hiding. When data has "UserMonster", the berry option is checked against that
 * monster's category. If its SoulBerryGroupId is zero or less, the berry widget is dimmed to 0.4
 * alpha, its collider is disabled and an alert text replaces the title.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modal:Soul強化選択ウィンドウ.
/// </summary>
public class ModalSoulUpSelect : UIWindow
{
	#region public

    [SerializeField]
    private UIWidget widgetBerry = null;
    
    [SerializeField]
    private UIButton buttonBerry = null;
    
    [SerializeField]
    private UILabel labelBerryTitleText = null;

	/// <summary>
	/// ウィンドウが開く直前に呼ばれます
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
        
        if(data.ContainsKey("UserMonster"))
        {
            userMonsterData userMonster = (userMonsterData)data["UserMonster"];
            MonsterTable.MonsterData monsterData = MasterDataAssets.GetMonsterRecord(userMonster.MonsterId);
            // Looks up the evolution step 1 record of the same category; its berry group decides
            // the check below.
            monsterData = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep(monsterData.MonsterCategoryId, 1);
            
            if(monsterData.SoulBerryGroupId <= 0)
            {
                widgetBerry.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
                buttonBerry.collider.enabled = false;
                labelBerryTitleText.text = UIManager.LocalizeKey("SOUL_BERRY_SELECT_ALERT_TEXT");
            }
        }
	}
	
	/// <summary>
	/// ソウルシードを使用するボタンを押した際の処理.
	/// </summary>
	public void OnPress_UseSoulSeed()
	{
		// 実行フラグを返り値に加える.
		AddToReturnData("isUseSeed", true);

		// ウィンドウの破棄.
		Hide();
	}
	
	/// <summary>
	/// ソウルベリーを使用するボタンを押した際の処理.
	/// </summary>
	public void OnPress_UseSoulBerry()
	{
		// 実行フラグを返り値に加える.
		AddToReturnData("isUseBerry", true);

		// ウィンドウの破棄.
		Hide();
	}
	
	#endregion
}
