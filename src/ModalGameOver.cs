/*
 * Shows the game-over window. It displays the mana and exp earned, the stage and world names, the
 * crystals needed to continue against the player's current star pieces, and an optional awakening
 * notice. The continue and retire buttons return "ButtonIndex" 0 or 1 to the caller and hide the
 * window. Back does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ModalGameOver : UIWindow
{
    [SerializeField]
    private UILabel comStageName;
    [SerializeField]
    private UILabel comWorldName;
    [SerializeField]
    private UILabel comMana;
    [SerializeField]
    private UILabel comExp;
    [SerializeField]
    private UILabel comNeedCrystal;
    [SerializeField]
    private UILabel comCrystalNumBefore;
    [SerializeField]
    private UILabel m_awakenNoticeLabel;

    private void Awake()
    { }

    //初期化
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // mana, exp and stageid are required and cast directly; awaken is optional and defaults to
        // false.
        int mana = (int)data["mana"];
        int exp = (int)data["exp"];
        int stageid = (int)data["stageid"];
        bool awaken = false;
        if (data != null && data.ContainsKey("awaken"))
        {
            awaken = (bool)data["awaken"];
        }

        if (m_awakenNoticeLabel != null) m_awakenNoticeLabel.gameObject.SetActive(awaken);

        // The format adds group separators and drops decimals, e.g. 12345 shows as "12,345" with
        // the separator of the current culture.
        comMana.text = string.Format("{0:#,##0}", mana);
        comExp.text = string.Format("{0:#,##0}", exp);

        WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(stageid);
        // The world name is looked up only when the stage exists, and either name is blank when
        // its data is missing.
        var worldAreaData = stageData != null ? MasterDataAssets.GetWorldArea(stageData.WorldAreaID) : null;

        if (stageData != null)
        {
            comStageName.text = stageData.Name;
        }
        else
        {
            comStageName.text = string.Empty;
        }

        if (worldAreaData != null)
        {
            comWorldName.text = worldAreaData.Name;
        }
        else
        {
            comWorldName.text = string.Empty;
        }

        int starPiece = masterDataManager.Instance.userDataInfo.StarPiece;
        int needCrystal = DataAgent.Instance.ConsumeCrystals;

        //必要欠片数表示
        comNeedCrystal.text = string.Format("{0:#,##0}", needCrystal);
        comCrystalNumBefore.text = string.Format("{0:#,##0}", starPiece);
    }

    //コンティニューボタン押下
    public void ContinueButtonPressed()
    {
        m_returnData.Clear();
        AddToReturnData("ButtonIndex", 0);
        Hide();
    }

    //リタイアボタン押下
    public void RetireButtonPressed()
    {
        m_returnData.Clear();
        AddToReturnData("ButtonIndex", 1);
        Hide();
    }

    //スライド
    public override void OnBack()
    { }

}
