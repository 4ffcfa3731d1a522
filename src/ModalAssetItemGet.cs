/*
 * Shows a dialog announcing one or two received assets, filling two titles, a message and, for
 * each slot, a name, a count and an icon. Initialize takes one of two inputs. With an "asset_1"
 * key the caller supplies ready AssetData objects plus the titles and message. Otherwise a single
 * asset is built from a category id and a value. It then sets the notShowCnt and notShowName
 * flags, enables the one-slot or two-slot box, and hands each slot to SetupObject. SetupObject
 * reads those flags, so they must be set before it runs, and it enables the child icon that
 * matches the asset's category.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 素材 or Crystal or Mana 獲得ダイアログ.
/// </summary>
public class ModalAssetItemGet : UIWindow
{

	//--------------------------------------------
	// Enum
	//--------------------------------------------
	public enum RIBBON_COL
	{
		/// <summary>
		/// Values run from 0 to 4 in declaration order, so RAINBOW through RED line up with the
		/// integer cases 1 to 4 in getRibbonSprite.
		/// </summary>
		NONE,
        RAINBOW,
        GOLD,
        SILVER,
        RED,
	}

	//--------------------------------------------
	// UI参照Fieldデータ(SerializeField)
	//--------------------------------------------
	// Title1
    [SerializeField]
	private UILabel m_title1;
	// Title2
    [SerializeField]
	private UILabel m_title2;
	// Message
    [SerializeField]
	private UILabel m_message;
    // BOX
    [SerializeField]
    private GameObject m_oneBox;
    /// <summary>
    /// Enabled instead of m_oneBox when itemCnt is 2. Initialize only ever turns a box on and never
    /// turns one off.
    /// </summary>
    [SerializeField]
    private GameObject m_twoBox;
    // Objects
    [SerializeField]
    private GameObject[] m_oneBoxObjects;
    /// <summary>
    /// Must hold at least two entries: index 0 receives asset1 and index 1 receives asset2.
    /// m_oneBoxObjects needs at least one entry.
    /// </summary>
    [SerializeField]
    private GameObject[] m_twoBoxObjects;

	//--------------------------------------------
	// 非UI Fieldデータ
	//--------------------------------------------
    private int itemCnt = 0;
    private AssetData asset1 = null;
    /// <summary>
    /// Read only in the two-slot case, and stays null when the data has no "asset_2" key.
    /// </summary>
    private AssetData asset2 = null;
    /// <summary>
    /// Both flags are true on the category/value path, so SetupObject leaves the name and count
    /// labels as the prefab has them and the name appears through m_message instead.
    /// </summary>
    private bool notShowCnt = false;
    private bool notShowName = false;


	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

        // The presence of "asset_1" chooses the path. The other path builds exactly one asset from
        // "asset_category_id" and "asset_value".
        if (data.ContainsKey("asset_1"))
        {
            if (data.ContainsKey("asset_1"))
            {
                asset1 = (AssetData)data["asset_1"];
            }
            if (data.ContainsKey("asset_2"))
            {
                asset2 = (AssetData)data["asset_2"];
            }
            if (data.ContainsKey("itemCnt"))
            {
                // Without this key itemCnt keeps its previous value, 0 on a fresh window, and then
                // nothing is displayed below.
                itemCnt = (int)data["itemCnt"];
            }
            if (data.ContainsKey("title_1"))
            {
                m_title1.text = (string)data["title_1"];
            }
            if (data.ContainsKey("title_2"))
            {
                m_title2.text = (string)data["title_2"];
            }
            if (data.ContainsKey("message"))
            {
                m_message.text = (string)data["message"];
            }

            // Reset to false on this path, so a window reused after the single-asset path shows
            // names and counts again.
            notShowCnt = false;
            notShowName = false;
        }
        else
        {
            AssetData.CATEGORY assetCategoryId = AssetData.CATEGORY.NONE;
            int assetValue = 0;
            if (data.ContainsKey("asset_category_id"))
            {
                // The boxed value must be an int, since unboxing a boxed long, for example, throws
                // InvalidCastException; only after that is it cast to the category.
                assetCategoryId = (AssetData.CATEGORY)(int)data["asset_category_id"];
            }
            if (data.ContainsKey("asset_value"))
            {
                assetValue = (int)data["asset_value"];
            }
            // Missing keys leave category NONE and value 0. NONE matches no case in SetupObject,
            // so the slot then shows no image.
            asset1 = new AssetData(assetCategoryId, assetValue, 1);
            m_title1.text = string.Empty;
            m_title2.text = UIManager.LocalizeKey("RESULT_GET_TITLE");
            // The asset name goes into the message, taking the place of the per-slot name label
            // that notShowName suppresses.
            m_message.text = asset1.AssetName;
            itemCnt = 1;
            notShowCnt = true;
            notShowName = true;
        }

        // 個数
        if (itemCnt == 1)
        {
            //１個のBOXを有効
            m_oneBox.SetActive(true);
            // The single-asset path always reaches this branch because it sets itemCnt to 1.
            SetupObject(m_oneBoxObjects[0], asset1);

        }
        else if (itemCnt == 2)
        {
            //２個のボックスを有効
            m_twoBox.SetActive(true);
            SetupObject(m_twoBoxObjects[0], asset1);
            SetupObject(m_twoBoxObjects[1], asset2);
        }
        else
        {
            //異常
            return;
        }

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE);

	}

    /// <summary>
    /// Finds the slot's children by fixed names. Reward_name and Reward_number/Reward_X are shown
    /// only when their flag is false. The category then picks which image child to enable, and for
    /// monsters the border as well. Categories not listed leave every image child as it was.
    /// Reward_crystal, Reward_mana and Reward_border may be absent, but the name, number and
    /// Reward_obj children must exist on a path that uses them, or a NullReferenceException
    /// results.
    /// </summary>
    private void SetupObject(GameObject obj, AssetData assetData)
    {
        // 名前
        if (notShowName == false)
        {
            obj.transform.FindChild("Reward_name").gameObject.SetActive(true);
            obj.transform.FindChild("Reward_name").GetComponent<UILabel>().text = assetData.AssetName;
        }
        // 個数
        if (notShowCnt == false)
        {
            // Format "n0" adds group separators and no decimals; under an English culture 12345
            // becomes "12,345".
            obj.transform.FindChild("Reward_number").GetComponent<UILabel>().text = assetData.AssetNum.ToString("n0");
            obj.transform.FindChild("Reward_number").gameObject.SetActive(true);
            obj.transform.FindChild("Reward_X").gameObject.SetActive(true);
        }

        // 画像
        switch (assetData.AssetCategoryId)
        {
            // 魔石
            case AssetData.CATEGORY.STAR_PIECE:
                // Optional child: when it is missing the slot simply shows no crystal image.
                Transform objStarPiece = obj.transform.FindChild("Reward_crystal");
                if (objStarPiece != null)
                {
                    objStarPiece.gameObject.SetActive(true);
                }
                break;

            // マナ
            case AssetData.CATEGORY.GAME_MONEY:
                Transform objGameMoney = obj.transform.FindChild("Reward_mana");
                if (objGameMoney != null)
                {
                    objGameMoney.gameObject.SetActive(true);
                }
                break;

            // トレジャー宝玉
            case AssetData.CATEGORY.TREASURE_EVENT:
                obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
                // AssetValue is passed as the identifier for each category's texture lookup; here
                // it selects the event item texture.
                TreasureEventInfo.SetEventItemTexture(assetData.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
                break;

            // モンスター
            case AssetData.CATEGORY.MONSTER:
                // Monsters also get the border child when it exists, in addition to the icon on
                // Reward_obj.
                Transform objMonRare = obj.transform.FindChild("Reward_border");
                if (objMonRare != null)
                {
                    objMonRare.gameObject.SetActive(true);
                }
                obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
                MonsterManager.SetMonsterIconTexture(assetData.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
                break;

            // 進化素材
            case AssetData.CATEGORY.MATERIAL:
                obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
                MonsterManager.SetEvolutionMaterialIconTexture(assetData.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
                break;

            // アイテム
            case AssetData.CATEGORY.ITEM:
                obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
                UserItemData.SetItemTexture(assetData.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
                break;

            // 宝箱
            case AssetData.CATEGORY.TREASURE_CHEST:
                obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
                // The texture name is built from the value; a value of 3 gives "chest_3".
                AssetManager.ItemResources.SetTexture(obj.transform.FindChild("Reward_obj").GetComponent<UITexture>(), "chest_" + assetData.AssetValue);
                break;

        }

    }

    /// <summary>
    ///  戻るボタンが押された時の処理をここに記述
    /// </summary>
    public override void OnBack()
    {
    }

    /// <summary>
    /// Maps 1 to 4 onto sprite names in the same order as RIBBON_COL. Case 4 returns a title sprite
    /// rather than a ribbon. 0 and every other value return an empty string.
    /// </summary>
    private string getRibbonSprite( int _col ) {
		string spriteName = string.Empty;
		switch( _col ) {
			case 1:
				spriteName = "rainbow_ribbon";
				break;
			case 2:
				spriteName = "gold_ribbon";
				break;
			case 3:
				spriteName = "silver_ribbon";
				break;
			case 4:
				spriteName = "Event_Title_001";
				break;
		}

		return spriteName;
		
	}
}
