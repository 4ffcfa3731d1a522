/*
 * Shows one mission reward. It reads Type and the optional Num and Value from the data, hides
 * every icon variant, and writes the count. setItem then shows a single variant chosen by asset
 * category and fills its title and image from Value. A missing Type, an unhandled category or a
 * missing evolution material record closes the window through Hide. The sound plays after setup
 * even when setItem has hidden the window, but not when Type is missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 任務結果リザルト獲得アイテム表示 扱い
/// </summary>
public class ModalMissionClearItemGet : UIWindow
{
    //--------------------------------------------
	// UI参照Fieldデータ(SerializeField)
	//--------------------------------------------
    // 演出後タイトル
    [SerializeField]
    private UILabel rewardTitle;
    // 演出後個数
    [SerializeField]
    private UILabel rewardNum;
    // 進化素材アイコン
    [SerializeField]
    private UITexture evoIcon;
    // マナalができるまでの偽造オブジェクト
    [SerializeField]
    private GameObject manaObj;
    // 魔石ができるまでの偽造オブジェクト
    [SerializeField]
    private GameObject crystalObj;

    // mr upgrade事情
    [SerializeField]
    private UITexture eventRewardIcon;      //stamp用

    // 魂系事情
    [SerializeField]
    private GameObject iconStone;           //魂石
    [SerializeField]
    private UITexture speciesSprite;        //種のタイプ
    [SerializeField]
    private UISprite stoneSprite;           //魂石の色
    [SerializeField]
    private UISprite seedSprite;           //魂石の色
    

	//--------------------------------------------
	// 非UI Fieldデータ
	//--------------------------------------------
    // 進化素材獲得時のスプライト名描きかけ
    private string m_SoulBerrySpriteName = "soul_berry_";
    /// <summary>
    /// The stone prefix is joined with the stone rank, so rank 3 gives "evolve_stone_3". The berry
    /// prefix is joined with a two-digit rank instead.
    /// </summary>
    private string m_MaterialStoneSpriteName = "evolve_stone_";

    // 最初は使っていなかった数値
    private int m_value = 0;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
        base.Initialize(data, cb);

        if(!data.ContainsKey("Type"))
        {
            Hide();
            return;
        }
        // The category decides which single icon variant setItem enables below.
        int type = (int)data["Type"];
        int num = 0;
        if (data.ContainsKey("Num"))
        {
            num = (int)data["Num"];
        }

        // Reset on each call. An absent Value leaves 0, which the lookups below then receive as
        // the id.
        m_value = 0;
        if (data.ContainsKey("Value"))
        {
            m_value = (int)data["Value"];
        }
        
        // Every variant starts hidden so that only the one chosen by setItem is visible; rewardNum
        // is handled separately by setNum.
        this.evoIcon.gameObject.SetActive(false);
        this.manaObj.SetActive(false);
        this.crystalObj.SetActive(false);
        this.seedSprite.gameObject.SetActive(false);
        this.iconStone.gameObject.SetActive(false);
        this.eventRewardIcon.gameObject.SetActive(false);
        
		// The count is set before setItem because setMaterialImage overwrites rewardNum with a
		// blank.
		this.setNum(num);
        this.setItem(type);

        this.SE_MonsterGet();
	}

    // アイテム
    private void setItem(int type)
    {
        //魔石.
        if (type == (int)MasterDataTable.ASSET_CATEGORY.STAR)
        {
            setCrystalImage();
        }
        //MANA
        else if (type == (int)MasterDataTable.ASSET_CATEGORY.GAME_MONEY)
        {
            setManaImage();
        }
        //進化素材
        else if (type == (int)(MasterDataTable.ASSET_CATEGORY.EVOLUTION_MATERIAL))
        {
            setMaterialImage();
        }
        //魂石
        else if (type == (int)MasterDataTable.ASSET_CATEGORY.SOUL_STONE)
        {
            setStoneImage();
        }
        //魂(種）
        else if (type == (int)MasterDataTable.ASSET_CATEGORY.SOUL_SEED)
        {
            setSeedImage();
        }
        //宝玉（きのみぽから用)
        else if (type == (int)MasterDataTable.ASSET_CATEGORY.SOUL_BELL)
        {
            setBerryImage();
        }
        //宝箱
        else if (type == (int)MasterDataTable.ASSET_CATEGORY.ITEM)
        {
            setOtherImage();
        }
        //イベント報酬
        else if (type == (int)MasterDataTable.ASSET_CATEGORY.TREASURE_EVENT_GET_STAMP)
        {
            setEventImage();
        }
        else
        {
            Hide();
        }
    }

    private void setEventImage()
    {
        // EVOLUTION
        eventRewardIcon.gameObject.SetActive(true);
        rewardTitle.text = UIManager.LocalizeKey("TREASURE_EVENT_ITEM");
        // Uses the event item texture lookup, the same one the asset dialog uses for event
        // rewards.
        TreasureEventInfo.SetEventItemTexture(m_value, eventRewardIcon);
    }

    private void setOtherImage()
    {
        // EVOLUTION
        eventRewardIcon.gameObject.SetActive(true);
        // The name is looked up by the type in m_data, which equals ITEM on this path.
        rewardTitle.text = AssetData.GetAssetName((int)m_data["Type"], m_value);
        UserItemData.SetItemTexture(m_value, eventRewardIcon);
    }

    /// <summary>
    /// 魔石描画
    /// </summary>
    private void setCrystalImage()
    {
        // 魔石.
        crystalObj.SetActive(true);

        // 金魔石.
        rewardTitle.text = UIManager.LocalizeKey("SHOP_CRYSTAL");
    }

    private void setManaImage()
    {
        // マナ.
        manaObj.SetActive(true);

        rewardTitle.text = UIManager.LocalizeKey("SHOP_MANA");
    }

    // 進化素材
    private void setMaterialImage()
    {
        // 進化素材.
        evoIcon.gameObject.SetActive(true);

        // A missing record closes the window, even though the icon has already been switched on.
        MaterialTable.MaterialData materialData = MasterDataAssets.GetEvolutionMaterialRecord(m_value);
        if (materialData != null)
        {
			MonsterManager.SetEvolutionMaterialIconTexture(materialData.MaterialId, evoIcon);

            rewardTitle.text = materialData.Name;
			// Blanks the count text written by setNum but keeps the visibility that setNum chose.
			rewardNum.text = " ";
        }
        else
        {
            Hide();
        }
    }

    // 魂石
    private void setStoneImage()
    {
        //EVOLUTION
        iconStone.SetActive(true);

        // The stone's rank selects the sprite and its tribe selects the species texture.
        MonsterEvolutionPieceTable.MonsterEvolutionPieceData evoPiece = MasterDataAssets.GetMonsterStone(m_value);

        stoneSprite.spriteName = m_MaterialStoneSpriteName + evoPiece.Rank.ToString();
        MonsterManager.SetTribeTexture(evoPiece.Tribe, speciesSprite);

        rewardTitle.text = evoPiece.Name.ToString();
        
    }

    // 魂（種）
    private void setSeedImage()
    {
        // EVOLUTION
        seedSprite.gameObject.SetActive(true);

        MonsterSoulPieceTable.MonsterSoulPieceData seedPiece = MasterDataAssets.GetMonsterSeed(m_value);
        // An unknown seed id leaves the sprite shown but sets neither its image nor the title.
        if (seedPiece != null)
        {
            MonsterManager.SetSeedImage(seedPiece.Rank, seedPiece.Attribute, seedPiece.Tribe, seedSprite);
            rewardTitle.text = seedPiece.Name.ToString();
        }
    }

    // 魂(木の実)
    private void setBerryImage()
    {
        // EVOLUTION
        seedSprite.gameObject.SetActive(true);

        MonsterSoulBerryTable.MonsterSoulBerryData soulBerry = MasterDataAssets.GetMonsterBerry(m_value);

        // The berry is drawn on seedSprite. "D2" pads the rank to two digits, so rank 5 gives
        // "soul_berry_05".
        seedSprite.spriteName = m_SoulBerrySpriteName + soulBerry.Rank.ToString("D2");

        rewardTitle.text = soulBerry.Name.ToString();
    }

    // 個数
    private void setNum(int num)
    {
        // Zero or negative counts hide the label. Otherwise "n0" grouping applies, so 1500 shows
        // as "x1,500".
        if (num > 0)
        {
            rewardNum.gameObject.SetActive(true);
            rewardNum.text = "x" + string.Format("{0:n0}", num);
        }
        else
        {
            rewardNum.gameObject.SetActive(false);
        }
    }

	private void SE_MonsterGet()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET);
	}
}
