/*
 * A selectable reward icon in a choice list. Initialize reads the reward id, unique id and
 * category, and hides the whole object if any of them is missing. It then draws the icon by
 * category: textures for monsters and items, or a loaded child widget scaled to 0.86 for chunk and
 * berry rewards. OnPressed records the press time, and OnTapped compares it with LongTapTime. A
 * short tap selects the icon, greying it and calling the callback set by SetCallbackSelector. A
 * long tap opens a detail modal.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetMissionRewardSelectIcon : UICommonWidget {

	public delegate void CallbackSelector (WidgetMissionRewardSelectIcon selectedIcon);
	[SerializeField] private GameObject m_selectedObject;
	[SerializeField] private GameObject GO_wrap;
	[SerializeField] private UITexture TX_borderIcon;
	[SerializeField] private UITexture TX_commonIcon;
	[SerializeField] private GameObject GO_rarity;
	[SerializeField] private UILabel T_rarityNum;
	/// <summary>
	/// The inspector value is overwritten with 0.5 on every Initialize.
	/// </summary>
	[SerializeField] private float LongTapTime = 0.5f;

	private bool m_isSelected = false;
	private int m_rewardId;
	private AssetData.CATEGORY m_rewardCategory;
	private int m_rewardUniqueId;
	/// <summary>
	/// Set only by OnPressed. Until the first press it is zero, so OnTapped then measures from app
	/// start.
	/// </summary>
	private float m_TouchStartTime;
	private CallbackSelector callbackSelector;

	public int RewardUniqueId {
		get { return m_rewardUniqueId; }
	}

	public override void Initialize(Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb){
		
		base.Initialize(data, cb);
		
		if(!data.ContainsKey("rewardId") || !data.ContainsKey("rewardUniqueId") || !data.ContainsKey("rewardCategory"))
        {               
            gameObject.SetActive(false);
            return ;
        }        
		
        m_rewardId = (int)data["rewardId"];
        m_rewardUniqueId = (int)data["rewardUniqueId"];
		// The category must be stored as a boxed int; it is unboxed to int and then cast to the
		// enum.
		m_rewardCategory = (AssetData.CATEGORY)(int)data["rewardCategory"];
		
		LongTapTime = 0.5f;
		
		// IconWrap is looked up for every category but is used only as the parent of the widgets
		// loaded for chunk and berry rewards.
		GameObject go_icon = transform.FindChild("IconWrap").gameObject;
		Dictionary<string, object> info = new Dictionary<string, object>();

		switch (m_rewardCategory) {

		// モンスター
		case AssetData.CATEGORY.MONSTER:
			TX_borderIcon.gameObject.SetActive (true);
			TX_commonIcon.gameObject.SetActive (true);
			GO_rarity.SetActive (true);
			T_rarityNum.text = masterDataManager.Instance.getMonsterMasterData (m_rewardId).Rare.ToString ();
			MonsterManager.SetMonsterIconTexture (m_rewardId, TX_commonIcon);
			break;

		// アイテム
		case AssetData.CATEGORY.ITEM:
			TX_borderIcon.gameObject.SetActive (true);
			TX_commonIcon.gameObject.SetActive (true);
			GO_rarity.SetActive (false);
			UserItemData.SetItemTexture(m_rewardId, TX_commonIcon);
			break;

		// 進化素材のかけら
		case AssetData.CATEGORY.MATERIAL_CHUNK:
			// The chunk and berry branches leave TX_borderIcon and TX_commonIcon in whatever state
			// they already had. Each loaded widget is parented under IconWrap and scaled to 86%.
			GO_rarity.SetActive (false);
			MonsterEvolutionPieceTable.MonsterEvolutionPieceData stoneMaster = MasterDataAssets.GetMonsterStone(m_rewardId);
			info.Add ("StoneMaster", stoneMaster);
			var stoneIcon = UIManager.LoadCommonWidget("WidgetStoneIcon", info, go_icon.transform, true);
			stoneIcon.transform.localScale = Vector3.one * 0.86f;
			break;

		// 魂のかけら
		case AssetData.CATEGORY.SOUL_CHUNK:
			GO_rarity.SetActive (false);
			MonsterSoulPieceTable.MonsterSoulPieceData seedMaster = MasterDataAssets.GetMonsterSeed(m_rewardId);
			info.Add("SeedMaster", seedMaster); 
			var seedIcon = UIManager.LoadCommonWidget("WidgetSeedIcon", info, go_icon.transform, true);	
			seedIcon.transform.localScale = Vector3.one * 0.86f;
			break;

		// 魂の実
		case AssetData.CATEGORY.SOUL_BERRY:
			GO_rarity.SetActive (false);
			MonsterSoulBerryTable.MonsterSoulBerryData berryData = MasterDataAssets.GetMonsterBerry(m_rewardId);
			info.Add("berryData", berryData); 
			// Berries reuse the seed icon widget but pass their data under "berryData".
			var berryIcon = UIManager.LoadCommonWidget("WidgetSeedIcon", info, go_icon.transform, true);	
			berryIcon.transform.localScale = Vector3.one * 0.86f;
			break;
		}
	}

	public void SetCallbackSelector(CallbackSelector callback) {
		callbackSelector = callback;
	}
	public void SetSelect(bool isSelected) {
		// Setting the same state again does nothing. As a result, the callback fires only on a
		// change to selected, and a second short tap does not deselect.
		if (m_isSelected == isSelected) {
			return;
		}
		m_isSelected = isSelected;	
		m_selectedObject.SetActive(m_isSelected);	

		Color spriteColor = Color.white;
		Color bgColor = Color.white;

		if (m_isSelected) {
			// A callback must be registered before the first selection; deselecting never calls
			// it.
			callbackSelector(this);
			spriteColor = new Color (0.5f, 0.5f, 0.5f, 1f);
			bgColor = new Color (0.5f, 0.5f, 0.5f, 1f);
		}

		// Half grey (0.5) marks selection. Only active children under GO_wrap are recolored,
		// because GetComponentsInChildren skips inactive objects by default.
		var treTexList = GO_wrap.GetComponentsInChildren<UITexture>();
        foreach (UITexture tempTex in treTexList) {
        	tempTex.color = spriteColor;
        }
        var treSprList = GO_wrap.GetComponentsInChildren<UISprite>();
        foreach (UISprite tempSpr in treSprList) {
        	tempSpr.color = bgColor;
        }
	}

	public void OnTapped() {

		// Example: pressed at 10.0 s and tapped at 10.7 s gives 0.7 > 0.5, a long tap. Tapped at
		// 10.3 s, it is a short tap and the icon is selected.
		bool isLongTap = Time.realtimeSinceStartup - m_TouchStartTime > LongTapTime;

		if (isLongTap) {

			Dictionary<string, object> param = new Dictionary<string, object>();
			DropItem dropItem = new DropItem ();

			switch(m_rewardCategory) {
			
			// モンスター
			case AssetData.CATEGORY.MONSTER:
				// The info modal shows the reward monster's last evolution, not the reward id
				// itself.
				int monsterID = MonsterManager.GetLastEvolutionMonsterId(m_rewardId);
				param.Add ("MonsterId", monsterID);
				param.Add ("auraOff", false);
				param.Add ("IsRebirthTab", true);
        		UIManager.ShowModal ("ModalMonsterInformation", param);
        		break;

        	// アイテム
        	case AssetData.CATEGORY.ITEM:
        		dropItem.AssetCategory = AssetData.CATEGORY.ITEM;
				// Every non-monster category, including the chunk and berry types, takes its
				// display name from the item master by the same reward id.
				dropItem.Info = MasterDataAssets.GetItemData(m_rewardId).Name;
				dropItem.IconID = m_rewardId;
				param.Add ("DropItem", dropItem);
				UIManager.ShowModal ("PopupItemListDetail", param);
        		break;

        	// 進化素材のかけら
        	case AssetData.CATEGORY.MATERIAL_CHUNK:
        		dropItem.AssetCategory = AssetData.CATEGORY.MATERIAL_CHUNK;
				dropItem.Info = MasterDataAssets.GetItemData(m_rewardId).Name;
				dropItem.IconID = m_rewardId;
				param.Add ("DropItem", dropItem);
				UIManager.ShowModal ("PopupItemListDetail", param);
        		break;

        	// 魂のかけら
        	case AssetData.CATEGORY.SOUL_CHUNK:
        		dropItem.AssetCategory = AssetData.CATEGORY.SOUL_CHUNK;
				dropItem.Info = MasterDataAssets.GetItemData(m_rewardId).Name;
				dropItem.IconID = m_rewardId;
				param.Add ("DropItem", dropItem);
				UIManager.ShowModal ("PopupItemListDetail", param);
        		break;

        	// 魂の実
			case AssetData.CATEGORY.SOUL_BERRY:
				dropItem.AssetCategory = AssetData.CATEGORY.SOUL_BERRY;
				dropItem.Info = MasterDataAssets.GetItemData(m_rewardId).Name;
				dropItem.IconID = m_rewardId;
				param.Add ("DropItem", dropItem);
				UIManager.ShowModal ("PopupItemListDetail", param);
				break;
        	}
		} else {
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_OK);
			SetSelect (true);
		}
	}

	public void OnPressed() {
		m_TouchStartTime = Time.realtimeSinceStartup;
	}

}
