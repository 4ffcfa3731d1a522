/*
 * Keeps a pool of row widgets under the GridHistory grid and fills them with one of three kinds of
 * history: summon results, received presents, or artifact summons. Each LoadListItems overload
 * first resizes the pool to the data count. It creates rows when the pool is short and deactivates
 * surplus rows rather than destroying them. It then looks up the same child objects in every row,
 * writes date, rarity, name and notice text, and asks the grid to reposition. Rows persist in
 * m_itemsList across calls, so a later load reuses rows an earlier one created. SetNotice
 * positions and fills the name label, and ContentText builds that label for presents.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class HistoryScrollView : MonoBehaviour {

    private const int MAX_ITEMS = 200; 

    /// <summary>
    /// Rows created so far, in grid order; the list only grows, and row i always shows data item i.
    /// </summary>
    private List<GameObject> m_itemsList = new List<GameObject>();
	
    void Start() {
    }
	

    void Update()
    {
    }

    public void LoadListItems(GachaHistoryListItem[] gacha)
    {
        int newDataSize = gacha.Length;
        int srcDataSize = m_itemsList.Count;

        // display all
        foreach (GameObject item in m_itemsList)
        {
            item.SetActive(true);
        }

        GameObject BaseObj = GameObject.Find("GridHistory");

        // Example: with 3 pooled rows and 5 items, two rows are loaded from the
        // ListPartGachaHistory widget; with 10 rows and 4 items, rows 4 to 9 are deactivated and
        // kept for later loads.
        if (srcDataSize < newDataSize)
        {
            while (srcDataSize < newDataSize)
            {
                var item = UIManager.LoadCommonWidget("ListPartGachaHistory", null, BaseObj.transform);
                m_itemsList.Add(item.gameObject);
                srcDataSize = m_itemsList.Count;
            }
        }
        else if (srcDataSize > newDataSize)
        {
            for (int i = srcDataSize - 1; i >= newDataSize; i--)
            {
                m_itemsList[i].SetActive(false);
            }
        }

        for (int i = 0; i < newDataSize; i++)
        {
            // These child paths must exist in the ListPartGachaHistory row; Transform.Find returns
            // null for a missing path, and reading .gameObject from it then throws.
            GameObject date_obj = m_itemsList[i].transform.Find("wrap/PresentParts/DateBg/T_Date").gameObject;

            GameObject star_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/star").gameObject;
            GameObject rare_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/T_Rarity").gameObject;
            GameObject rare_icon_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/RareTex").gameObject;

            GameObject notice_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_02/ContentsBg1/T_notice").gameObject;

            // Summon rows always pass true, so their name label uses the monster position.
            SetNotice(i, gacha[i].ItemName, true);

            // Rarity text and star are switched on for every row because a pooled row may have had
            // them hidden by an earlier load.
            rare_obj.SetActive(true);
            star_obj.SetActive(true);

            date_obj.GetComponent<UILabel>().text = CalcTimeString.GetLocalTime(gacha[i].GachaTime);
            rare_obj.GetComponent<UILabel>().text = "" + gacha[i].Rarity;
            notice_obj.GetComponent<UILabel>().text = "" + gacha[i].GachaName;

            // Every summon row shows a rarity icon; the category only decides which manager sets
            // it.
            UIUtil.SetActive(rare_icon_obj, true);
            switch (gacha[i].AssetCategory)
            {
                case AssetData.CATEGORY.MONSTER:
                    MonsterManager.SetRarityIcon(rare_icon_obj, gacha[i].Rarity);
                    break;
                case AssetData.CATEGORY.WEAPON:
                    WeaponManager.SetRarityIcon(rare_icon_obj, gacha[i].Rarity);
                    break;
                // Artifact rows take their rarity from the artifact master looked up by MasterId,
                // replacing the value written above when the master is found.
                case AssetData.CATEGORY.ARTIFACT:
                    ArtifactMasterCache mData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(gacha[i].MasterId);
                    if (mData != null)
                    {
                        rare_obj.GetComponent<UILabel>().text = "" + mData.Rarity;
                        MonsterManager.SetRarityIcon(rare_icon_obj, mData.Rarity);
                    }
                    break;
                // For these categories the numeric rarity and star are hidden, but the icon is
                // still set from Rarity using MonsterManager.
                case AssetData.CATEGORY.STAR_PIECE:
                case AssetData.CATEGORY.MONSTER_EXP:
                case AssetData.CATEGORY.GAME_MONEY:
                case AssetData.CATEGORY.USER_EXP:
                case AssetData.CATEGORY.ABILITY:
                case AssetData.CATEGORY.MONSTER_CHUNK:
                case AssetData.CATEGORY.MANA_LEVELUP:
                case AssetData.CATEGORY.TREASURE_EVENT:
                case AssetData.CATEGORY.MAX_STAMINA:
                case AssetData.CATEGORY.ITEM:
                case AssetData.CATEGORY.MATERIAL:
                case AssetData.CATEGORY.MATERIAL_CHUNK:
                case AssetData.CATEGORY.SOUL_CHUNK:
                case AssetData.CATEGORY.SOUL_BERRY:
                case AssetData.CATEGORY.TITLE:
                    rare_obj.SetActive(false);
                    star_obj.SetActive(false);
                    MonsterManager.SetRarityIcon(rare_icon_obj, gacha[i].Rarity);
                    break;
                default:
                    rare_obj.SetActive(false);
                    star_obj.SetActive(false);
                    MonsterManager.SetRarityIcon(rare_icon_obj, gacha[i].Rarity);
                    break;
            }
        }

        // Setting repositionNow and calling Reposition lays the grid out again after rows changed
        // in count or visibility.
        BaseObj.GetComponent<UIGrid>().repositionNow = true;
        BaseObj.GetComponent<UIGrid>().Reposition();
    }

    public void LoadListItems(PresentListItem[] presentList)
    {
        int newDataSize = presentList.Length;
        int srcDataSize = m_itemsList.Count;

        // display all
        foreach (GameObject item in m_itemsList)
        {
            item.SetActive(true);
        }

        GameObject BaseObj = GameObject.Find("GridHistory");


        if (srcDataSize < newDataSize)
        {
            while (srcDataSize < newDataSize)
            {
                var item = UIManager.LoadCommonWidget("ListPartGachaHistory", null, BaseObj.transform);
                m_itemsList.Add(item.gameObject);
                srcDataSize = m_itemsList.Count;
            }
        }
        else if (srcDataSize > newDataSize)
        {
            for (int i = srcDataSize - 1; i >= newDataSize; i--)
            {
                m_itemsList[i].SetActive(false);
            }
        }

        for (int i = 0; i < newDataSize; i++)
        {
            GameObject date_obj = m_itemsList[i].transform.Find("wrap/PresentParts/DateBg/T_Date").gameObject;

            GameObject star_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/star").gameObject;
            GameObject rare_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/T_Rarity").gameObject;

            GameObject notice_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_02/ContentsBg1/T_notice").gameObject;

            GameObject rare_icon_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/RareTex").gameObject;

            // AssetCategory is stored as a number and is cast to the enum for the switch below and
            // for ContentText.
            AssetData.CATEGORY category = (AssetData.CATEGORY)presentList[i].AssetCategory;

            // The icon starts hidden on every present row; only the monster case turns it back on.
            UIUtil.SetActive(rare_icon_obj, false);
            // Rarity text and star start shown; the categories below that hide them turn them off.
            rare_obj.SetActive(true);
            star_obj.SetActive(true);
            // Only monster presents set this flag, which moves the name label to the monster
            // position in SetNotice.
            bool isMonster = false;
            switch (category)
            {
                case AssetData.CATEGORY.MONSTER: 
                    // AssetValue holds the monster master id in this case; in the chunk case it is
                    // a chunk record id that is resolved to its monster first.
                    monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(presentList[i].AssetValue);
                    rare_obj.GetComponent<UILabel>().text = "" + monsterMaster.Rare;

                    // icon
                    UIUtil.SetActive(rare_icon_obj, true);
                    MonsterManager.SetRarityIcon(rare_icon_obj, monsterMaster.Rare);

                    isMonster = true;
                    break;
                case AssetData.CATEGORY.STAR_PIECE:
                case AssetData.CATEGORY.GAME_MONEY:
                case AssetData.CATEGORY.MATERIAL:
                case AssetData.CATEGORY.MATERIAL_CHUNK:
                case AssetData.CATEGORY.SOUL_CHUNK:
                case AssetData.CATEGORY.SOUL_BERRY:
                    // These categories hide the rarity text and star.
                    rare_obj.SetActive(false);
                    star_obj.SetActive(false);
                    break;
                case AssetData.CATEGORY.MONSTER_CHUNK:
                    // A chunk shows the rarity of the monster it belongs to, without an icon.
                    MonsterChunkTable.MonsterChunkData chunkData = MasterDataAssets.GetMonsterChunkRecord(presentList[i].AssetValue);
                    monsterMasterData chunkmonsterMaster = masterDataManager.Instance.getMonsterMasterData(chunkData.MonsterId);
                    rare_obj.GetComponent<UILabel>().text = "" + chunkmonsterMaster.Rare;
                    break;
                case AssetData.CATEGORY.MONSTER_EXP:
                case AssetData.CATEGORY.USER_EXP:
                case AssetData.CATEGORY.ABILITY:
                case AssetData.CATEGORY.MANA_LEVELUP:
                case AssetData.CATEGORY.TREASURE_EVENT:
                case AssetData.CATEGORY.MAX_STAMINA:
                case AssetData.CATEGORY.ITEM:
                case AssetData.CATEGORY.TITLE:
                    rare_obj.SetActive(false);
                    star_obj.SetActive(false);
                    break;
                case AssetData.CATEGORY.ARTIFACT:
                    // Artifact and weapon rarities come from their manager's master cache keyed by
                    // AssetValue; the label is written only when a master is found.
                    ArtifactMasterCache artifactMaster = Singleton<ArtifactManager>.Instance.GetArtifactMaster(presentList[i].AssetValue);
                    if (artifactMaster != null)
                    {
                        rare_obj.GetComponent<UILabel>().text = "" + artifactMaster.Rarity;
                    }
                    break;
                case AssetData.CATEGORY.WEAPON:
                    WeaponMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponMaster(presentList[i].AssetValue);
                    if (weaponMaster != null)
                    {
                        rare_obj.GetComponent<UILabel>().text = "" + weaponMaster.Rarity;
                    }
                    break;
                default:
                    rare_obj.SetActive(false);
                    star_obj.SetActive(false);
                    break;
            }

            // The name text comes from ContentText, the date from UpdateTime, and the notice line
            // shows the present's message.
            SetNotice(i, ContentText(presentList[i]), isMonster);

            date_obj.GetComponent<UILabel>().text = CalcTimeString.GetLocalTime(presentList[i].UpdateTime);
            notice_obj.GetComponent<UILabel>().text = "" + presentList[i].Message;
        }

        BaseObj.GetComponent<UIGrid>().repositionNow = true;
        BaseObj.GetComponent<UIGrid>().Reposition();
    }

    public void LoadListItems(List<ArtifactGachaHistoryData> af_list)
    {
        int newDataSize = af_list.Count;
        int srcDataSize = m_itemsList.Count;

        // display all
        foreach (GameObject item in m_itemsList)
        {
            item.SetActive(true);
        }

        GameObject BaseObj = GameObject.Find("GridHistory");

        if (srcDataSize < newDataSize)
        {
            while (srcDataSize < newDataSize)
            {
                var item = UIManager.LoadCommonWidget("ListPartGachaHistory", null, BaseObj.transform);
                m_itemsList.Add(item.gameObject);
                srcDataSize = m_itemsList.Count;
            }
        }
        else if (srcDataSize > newDataSize)
        {
            for (int i = srcDataSize - 1; i >= newDataSize; i--)
            {
                m_itemsList[i].SetActive(false);
            }
        }

        for (int i = 0; i < newDataSize; i++)
        {
            GameObject date_obj = m_itemsList[i].transform.Find("wrap/PresentParts/DateBg/T_Date").gameObject;

            GameObject star_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/star").gameObject;
            GameObject rare_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/T_Rarity").gameObject;

            GameObject notice_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_02/ContentsBg1/T_notice").gameObject;

            GameObject rare_icon_obj = m_itemsList[i].transform.Find("wrap/PresentParts/info_01/ContentsBg1/RareTex").gameObject;

            // Artifact rows never show the rarity icon, while rarity text and star always stay
            // visible.
            UIUtil.SetActive(rare_icon_obj, false);

            rare_obj.SetActive(true);
            star_obj.SetActive(true);

            // Replace removes literal backslash-n pairs (a backslash followed by n, two
            // characters) from the theme name and the time string before display.
            UIUtil.SetText(notice_obj, af_list[i].gachaThemeName.Replace("\\n", string.Empty));
            UIUtil.SetText(date_obj, CalcTimeString.GetLocalTime(af_list[i].createUnixTime.Replace("\\n", string.Empty)));
            // Name and rarity come from the artifact master looked up by artifactId; when it is
            // not found, SetNotice is not called for this row.
            ArtifactMasterCache mData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(af_list[i].artifactId);
            if (mData != null)
            {
                SetNotice(i, mData.Name, false);
                UIUtil.SetText(rare_obj, mData.Rarity.ToString());
            }
        }

        BaseObj.GetComponent<UIGrid>().repositionNow = true;
        BaseObj.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Builds a present's name text by category. Example: a MATERIAL present titled Stone with
    /// AssetNum 12000 gives "Stone x 12,000". USER_EXP, ABILITY, MANA_LEVELUP, TREASURE_EVENT and
    /// MAX_STAMINA give an empty string. The first group uses Title, while ITEM, the chunk and
    /// berry group, TITLE and the default use AssetTitle.
    /// </summary>
    private string ContentText(PresentListItem result)
    {
        string msg = string.Empty;
        switch ((AssetData.CATEGORY)result.AssetCategory)
        {
            case AssetData.CATEGORY.MONSTER:
            case AssetData.CATEGORY.STAR_PIECE:
            case AssetData.CATEGORY.GAME_MONEY:
            case AssetData.CATEGORY.MATERIAL:
            case AssetData.CATEGORY.WEAPON:
                msg = string.Format("{0} x {1:#,##0}", result.Title, result.AssetNum);
                break;
            case AssetData.CATEGORY.USER_EXP:
            case AssetData.CATEGORY.ABILITY:
                break;
            case AssetData.CATEGORY.MONSTER_CHUNK:
                MonsterChunkTable.MonsterChunkData chunkData = MasterDataAssets.GetMonsterChunkRecord(result.AssetValue);
                // The localized format takes the chunk name, a piece label keyed by SortId that
                // falls back to the SortId digits, and the count.
                string foramt = UIManager.LocalizeKey("PRESENT_ASSET_CATEGORY_CHUNK", "{0} {1} x {2}");
                msg = string.Format(foramt, chunkData.Name, UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + chunkData.SortId, "" + chunkData.SortId), result.AssetNum);
                break;
            case AssetData.CATEGORY.MANA_LEVELUP:
            case AssetData.CATEGORY.TREASURE_EVENT:
            case AssetData.CATEGORY.MAX_STAMINA:
                break;
            case AssetData.CATEGORY.ITEM:
            case AssetData.CATEGORY.MATERIAL_CHUNK:
            case AssetData.CATEGORY.SOUL_CHUNK:
            case AssetData.CATEGORY.SOUL_BERRY:
			case AssetData.CATEGORY.TITLE:
				msg = string.Format("{0} x {1:#,##0}", result.AssetTitle, result.AssetNum);
                break;
            case AssetData.CATEGORY.ARTIFACT:
                // Localized format with a fallback; the fallback's {1:n0} groups thousands in the
                // count just as #,##0 does elsewhere.
                string message = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ARTIFACT", "アビリティカード「{0}」 x {1:n0}");
                msg = string.Format(message, result.Title, result.AssetNum);
                break;
            default:
                msg = string.Format("{0} x {1:#,##0}", result.AssetTitle, result.AssetNum);
                break;
        }

        return msg;
    }

    /// <summary>
    /// Places and fills the T_Notice label under info_01 of the row at index; this is a different
    /// object from the T_notice label under info_02 that the loaders fill. The local x is 170 for
    /// monster rows and 60 for the others. The row must already exist in m_itemsList.
    /// </summary>
    private void SetNotice(int index, string text, bool isMonster)
    {
        // 数値は紐つけられているモンスター接頭辞にあまり引っ張られないようにprefebに突っ込んでる

        float NorPos = 170;
        float NotPos = 60;

        GameObject NoticeObj = m_itemsList[index].transform.Find("wrap/PresentParts/info_01/ContentsBg1/T_Notice").gameObject;
        Transform target = NoticeObj.transform;

        if(isMonster) {
            Util.SetLocalX(target, NorPos);
        } else {
            Util.SetLocalX(target, NotPos);
        }
        
        UIUtil.SetText(NoticeObj, text);
    }

}
