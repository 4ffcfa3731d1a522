/*
 * Restores a gacha result that was saved to local files and shows it when the player confirms.
 * Initialize checks for the saved "GachaResult" and "GachaThemeId" entries. It either asks the
 * server to replay the draw or parses the saved JSON directly; both paths end in LoadResult.
 * LoadResult fills gachaData, builds gachaMonsterList through LoadMonsterData and AddData, then
 * deletes the saved files. OnConfirmation opens a list or detail modal from gachaMonsterList.
 * Callback may then show a prize overview. The isLock flag is shared by the buttons and callbacks
 * so only one modal chain runs at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModalGachaResume : UIWindow
{
    //ガチャリスト
    private List<GachaMonster> gachaMonsterList = new List<GachaMonster>();
    /// <summary>
    /// Running hit total per monsterId across all results. A Mana result only seeds a missing key
    /// with 1, while any other result adds its soul count.
    /// </summary>
    private Dictionary<int, int> hitCount = new Dictionary<int, int>();

    /// <summary>
    /// Assets shown in the prize overview after a detail modal closes; filled only when exactly one
    /// result was loaded.
    /// </summary>
    private List<AssetData> m_totalSoulOverItems;

    private bool isLock = false; 

    //履歴ボタン
    public void OnHistory()
    {
        if (isLock) return;
        isLock = true;

        UIManager.ShowModal("PopupHistory", null, (returnValue) =>
        {
            isLock = false;
        });
    }

    //確認ボタン
    public void OnConfirmation()
    {
        if (isLock) return;
        isLock = true;

        // More than one result opens the result list. Exactly one opens a detail view chosen by
        // category. Zero results only release the lock, because no modal will call Callback.
        if (1 < gachaMonsterList.Count)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("playNum", gachaMonsterList.Count);
            param.Add("animationCount", gachaMonsterList.Count);
            param.Add("fromResume", true);
            UIManager.ShowModal("ModalGachaResultList", param, new Action<Dictionary<string, object>>(Callback));
        }
        else if (1 == gachaMonsterList.Count)
        {
            Dictionary<string, object> param;
            switch (gachaMonsterList[0].assetCategory)
            {
                case AssetData.CATEGORY.MONSTER:
                case AssetData.CATEGORY.SKIN_MONSTER:
                    int monsterId = 0;
                    int monsterSkinId = 0;
                    // A plain monster shows its own id with no skin override. A skin result looks
                    // up its skin data and shows the max-evolution monster with that skin, leaving
                    // both ids at 0 if no skin data is found.
                    if (gachaMonsterList[0].assetCategory == AssetData.CATEGORY.MONSTER)
                    {
                        monsterId = gachaMonsterList[0].monsterId;
                    }
                    else
                    {
                        var skinData = MonsterSkinData.GetSkinData(gachaMonsterList[0].monsterId);
                        if (null != skinData)
                        {
                            monsterId = skinData.GetMonsterIdForMaxEvoStep();
                            monsterSkinId = skinData.MonsterSkinId;
                        }
                    }

                    monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
                    param = new Dictionary<string, object>();
                    // The user's monster is looked up by the master data's category id, not by the
                    // hit id.
                    param.Add("monster:userMonsterData", masterDataManager.Instance.userMonster.getMonsterByCategory(monsterData.MonsterCategoryId));
                    param.Add("OverrideSkinId", monsterSkinId);
                    UIManager.ShowModal("ModalMonsterInformation", param, new Action<Dictionary<string, object>>(Callback));
                    break;
                case AssetData.CATEGORY.WEAPON:
                    param = new Dictionary<string, object>();
                    param.Add("userWeaponData", Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId(gachaMonsterList[0].monsterId));
                    UIManager.ShowModal("ModalWeaponInformation", param, new Action<Dictionary<string, object>>(Callback));
                    break;
                default:
                    // Items and other categories show as a DropItem whose Num is the cumulative
                    // hit count stored on the entry.
                    var dropItem = new DropItem(gachaMonsterList[0].assetCategory, gachaMonsterList[0].monsterId) { Num = gachaMonsterList[0].hitCount };
                    param = new Dictionary<string, object>();
                    param.Add("DropItem", dropItem);
                    if (gachaMonsterList[0].assetCategory != AssetData.CATEGORY.MONSTER_SKIN)
                    {
                        param.Add("resumeNum", dropItem.Num);
                    }
                    UIManager.ShowModal("PopupItemListDetail", param, new Action<Dictionary<string, object>>(Callback));
                    break;
            }
        }
        else
        {
            isLock = false;
        }
    }

    //window初期化
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Any missing saved entry sends the window to Error, which clears the files and hides it.
        if (false == LocalQuestMgr.isExistOtherDataFile() || null == LocalQuestMgr.Load_OtherFileData("GachaResult") || null == LocalQuestMgr.Load_OtherFileData("GachaThemeId"))
        {
            Error();
        }
        else
        {
            string response = (string)LocalQuestMgr.Load_OtherFileData("GachaResult");
            // The stored value "Resume" marks a draw whose result must be fetched again. The API
            // gets a resume flag and calls back LoadResult or Error by method name, so renaming
            // either method breaks this path.
            if ("Resume" == response)
            {
                APIAccessParameter accessParam = new APIAccessParameter();
                accessParam.m_bResume = true;

                APIAgent.Instance.Access(APIAccessId.ID.GACHA_PLAY, this,
                        "LoadResult", "Error",
                        accessParam);
            }
            else
            {
                LoadResult();
            }
        }
    }

    private void LoadResult()
    {
        // Both Initialize paths end here and read the result from the same saved "GachaResult"
        // entry.
        string response = (string)LocalQuestMgr.Load_OtherFileData("GachaResult");
        var jsonData = new JSONObject(response);
        var res = new response_GACHA_PLAY(jsonData);

        masterDataManager.Instance.gachaData.m_gachaResultList = res.m_gachaResultList;
        masterDataManager.Instance.gachaData.m_gachaBonusList = res.m_gachaBonusList;
        masterDataManager.Instance.gachaData.ExchangeData = res.ExchangeData;
        LoadMonsterData(res.m_gachaResultList);

        //全アイテム取得を前リザルトから遷移時に表示する
        m_totalSoulOverItems = new List<AssetData>();
        // Overview items are only collected for a single result. They are the soul-over items plus
        // every bonus asset that is not a monster.
        if (gachaMonsterList.Count == 1)
        {
            var totalSoulOverItems = masterDataManager.Instance.gachaData.GetTotalSoulOverItems();
            if (totalSoulOverItems != null && totalSoulOverItems.Count > 0)
            {
                m_totalSoulOverItems = totalSoulOverItems;
            }

            foreach (GachaBonus gachaBonus in masterDataManager.Instance.gachaData.m_gachaBonusList)
            {
                var assetData = gachaBonus.m_assetData;
                if (assetData.AssetCategoryId != AssetData.CATEGORY.MONSTER) { m_totalSoulOverItems.Add(assetData); }
            }
        }

        // The saved entries are removed once copied into gachaData.
        LocalQuestMgr.DeleteOtherDataFile();
        LocalQuestMgr.DeleteFileByName("GachaResult");
    }

    private void Error()
    {
        LocalQuestMgr.DeleteOtherDataFile();
        LocalQuestMgr.DeleteFileByName("GachaResult");

        Hide();
    }

    //モンスターデータ読み込み
    private void LoadMonsterData(List<GachaResult> gachaResult)
    {
        // The first pass builds one entry per result. Soul entries can only be checked after every
        // hit is counted, because the check needs the final total per monster.
        foreach (var data in gachaResult)
        {
            AddData(data.m_hitAssetCategory, data.m_hitMonsterId, (GachaData.ResultType)data.m_actionType, data.m_hitMonsterSoul, data.m_userMonsterId);
        }

        //モンスター指定の場合、SoulMaxかどうかの判定を行う
        for (int i = 0; i < gachaMonsterList.Count; ++i)
        {
            GachaMonster gachaMonster = gachaMonsterList[i];

            if (GachaData.ResultType.Soul != gachaMonster.resultType) continue;

            monsterMasterData monsterMasterData =
                masterDataManager.Instance.getMonsterMasterData(gachaMonster.monsterId);

            userMonsterData userMonsterData =
                masterDataManager.Instance.userMonster.getMonsterByCategory(monsterMasterData.MonsterCategoryId);

            if (userMonsterData == null) continue;

            // differ is the number of souls for this monster that come after this entry. For
            // example, with three single hits and Souls 101, the first entry has hitCount 1 and
            // differ 2, so totalSouls is 99 and the entry becomes SoulMax.
            var differ = hitCount[gachaMonster.monsterId] - gachaMonster.hitCount;
            var totalSouls = userMonsterData.Souls - differ;
            if (totalSouls == 99)
            {
                gachaMonster.resultType = GachaData.ResultType.SoulMax;
                // Writing the modified copy back is what stores the change when the element is a
                // value type.
                gachaMonsterList[i] = gachaMonster;
            }
        }

    }

    //モンスターデータ追加
    //add souls > 1 は guaranteed max になった時
    private void AddData(AssetData.CATEGORY assetCategory, int monsterId, GachaData.ResultType resultType, int addSouls = 1, int userMonsterId = 0)
    {
        GachaMonster data = new GachaMonster();
        data.assetCategory = assetCategory;
        data.monsterId = monsterId;
        data.isCollection = true;
        data.resultType = resultType;

        // data.hitCount becomes the running total at this point in the results, e.g. 1, 2, 3 for
        // three single hits of one monster. Mana entries keep the default hitCount.
        if (resultType != GachaData.ResultType.Mana)
        {
            if (hitCount.ContainsKey(monsterId))
            {
                hitCount[monsterId] += addSouls;
            }
            else
            {
                hitCount[monsterId] = addSouls;
            }
            data.hitCount = hitCount[monsterId];
        }
        else
        {
            if (!hitCount.ContainsKey(monsterId))
            {
                hitCount[monsterId] = 1;
            }
        }

        gachaMonsterList.Add(data);
    }

    //コールバック
    private void Callback(Dictionary<string, object> x)
    {
        // The lock is released first and taken again only while the overview is open.
        // m_totalSoulOverItems is never cleared, so each later close of a detail modal shows the
        // overview again.
        isLock = false;

        if (m_totalSoulOverItems != null && m_totalSoulOverItems.Count > 0)
        {
            isLock = true;
            Dictionary<string, object> prm = new Dictionary<string, object>()
            {
                { "DataList", m_totalSoulOverItems },
                { "DispType", ModalPrizeOverview.DISP_TYPE.SHORT_TOTAL }
            };
            UIManager.ShowModalNoBgmFade("ModalPrizeOverview", prm, ((returnValue) => {
                isLock = false;
            }));
        }
    }
}
