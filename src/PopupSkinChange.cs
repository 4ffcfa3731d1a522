/*
 * A popup that previews a monster skin (name, texture, rarity stone, soul platform and aura) and,
 * when a user monster is known, lists that monster's skins so one can be picked and applied.
 * Initialize reads "userSkin", "userMonster" or "skinId" from its data, picks one of three view
 * types, resolves the user monster, master data and skin, switches the matching object groups on,
 * then draws the preview, list or message. Clicking an icon fades the preview over to that skin,
 * and OnClickChange sends the choice to the server through the API agent. On success it sets
 * return data, notifies every MonsterIcon in the scene and closes. Awake creates the aura effect
 * and BuildEffect places and configures it once the master data is known.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupSkinChange : UIWindow
{
	/// ==========================================================
	[SerializeField]
	[Header("SkinView")]
	GameObject 		m_skinViewObj;

	[SerializeField]
	GameObject		m_skinNameObj;
	[SerializeField]
	UILabel			m_skinNameLabel;
	[SerializeField]
	UITexture		m_skinTexture;
	[SerializeField]
	UITexture		m_soulPlatform;
	[SerializeField]
	GameObject 		m_rareStone;

	/// ==========================================================
	[SerializeField]
	[Header("SkinList")]
	UIScrollView 	m_listScroll;
	[SerializeField]
	UIGrid			m_listGrid;

	/// <summary>
	/// One icon per entry of SkinListWithDefault, in list order; OnClickIcon and OnClickChange find
	/// the current choice through IsSelected on these.
	/// </summary>
	List<MonsterIconLight> m_iconList = new List<MonsterIconLight>();

	/// <summary>
	/// Shown only when the list holds more than four skins.
	/// </summary>
	[SerializeField]
	GameObject 		m_arrowObj;

	/// ==========================================================
	[SerializeField]
	[Header("SkinDescription")]
	UILabel 		m_skinDescriptionLabel;

	/// ==========================================================
	[SerializeField]
	[Header("ViewTypeObjs")]
	List<GameObject> 	m_ObjsForSkinChange;
	/// <summary>
	/// Active for both detail view types, inactive in SkinChange.
	/// </summary>
	[SerializeField]
	List<GameObject> 	m_ObjsForSkinDetail;
	/// <summary>
	/// Active only in SkinDetailWithMessage, alongside the SkinDetail group.
	/// </summary>
	[SerializeField]
	List<GameObject> 	m_ObjsForSkinDetailWithMessage;

	public enum ViewType
	{
		/// <summary>
		/// The only view that builds the skin list; it needs m_umd and m_userSkinInfo.
		/// </summary>
		SkinChange,
		/// <summary>
		/// Chosen when neither a user skin nor a user monster is passed, so the skin comes from
		/// "skinId".
		/// </summary>
		SkinDetail,
		/// <summary>
		/// Chosen when the user skin exists but no owned monster can wear it; the description label
		/// then explains why.
		/// </summary>
		SkinDetailWithMessage,
	}
	ViewType 							m_viewType;

	/// <summary>
	/// Stays null in both detail views, so the preview then uses 99 souls and the master data of
	/// the skin's max evolution step.
	/// </summary>
	userMonsterData						m_umd;
	monsterMasterData 					m_mmd;
	UserSkinInfoForMonster 				m_userSkinInfo;



	MonsterAuraCombo m_monsterAura;

	/// ==========================================================
	void Awake()
	{
		// グロー関連を生成
		GameObject obj = Instantiate(AssetManager.LoadGameObject("Effects/UI/MonsterAuraCombo")) as GameObject;
		
		m_monsterAura = obj.GetComponent<MonsterAuraCombo>();

		// Shrinks the transform and each particle system's start size, start speed and gravity by
		// the same factor so the particles stay in proportion; a start size of 2 becomes 1.6.
		float scaleValue = 0.8f;
		m_monsterAura.transform.localScale *= scaleValue;
		ParticleSystem[] pss = m_monsterAura.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in pss)
		{
			ps.startSize     *= scaleValue;
			ps.startSpeed    *= scaleValue;
			ps.gravityModifier     *= scaleValue;
		}
	}

	/// ==========================================================
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		UserMonsterSkinData 	userSkin  			= GetData<UserMonsterSkinData>("userSkin", null);
		userMonsterData			userMonster			= GetData<userMonsterData>("userMonster", null);
		int skinId = GetData<int>("skinId", 0);

		MonsterSkinData skinData = null;

		// Precedence is userSkin, then userMonster, then skinId.
		if (userSkin != null)
		{
			// Not owning the monster and owning it but being unable to equip the skin both give
			// the message view; the message is chosen later from HasMonster.
			if(!userSkin.SkinData.HasMonster)
			{
				m_viewType = ViewType.SkinDetailWithMessage;
			}
			else if(!userSkin.SkinData.HasMonsterCanEquip)
			{
				m_viewType = ViewType.SkinDetailWithMessage;
			}
			else
			{
				m_viewType = ViewType.SkinChange;
				// The monster that will wear the skin is found by the skin's monsterCategoryId.
				m_umd = masterDataManager.Instance.userMonster.getMonsterByCategory(userSkin.monsterCategoryId);
			}
		}
		else if (userMonster != null)
		{
			m_viewType = ViewType.SkinChange;
			m_umd = userMonster;
		}
		else
		{
			m_viewType = ViewType.SkinDetail;
		}

		if(m_umd != null)
		{
			m_userSkinInfo = masterDataManager.Instance.userMonster.userMonsterSkin.GetUserSkinInfoForMonster(m_umd);
			// With a user monster the preview starts on the monster's currently selected skin, not
			// on a passed userSkin.
			skinData = m_userSkinInfo.SelectedSkin.SkinData;
			m_mmd = masterDataManager.Instance.getMonsterMasterData(m_umd.MonsterId);
		}
		else
		{
			if (userSkin != null)
			{
				skinData = userSkin.SkinData;
			}
			else
			{
				skinData = MonsterSkinData.GetSkinData(skinId);
			}
			// Without a user monster the preview uses the master data of the skin's max evolution
			// step.
			m_mmd = masterDataManager.Instance.getMonsterMasterData(skinData.GetMonsterIdForMaxEvoStep());
		}

		if (m_ObjsForSkinChange != null)
		{
			foreach (GameObject g in m_ObjsForSkinChange)
			{
				UIUtil.SetActive (g, m_viewType == ViewType.SkinChange);
			}
		}

		if (m_ObjsForSkinDetail != null)
		{
			foreach (GameObject g in m_ObjsForSkinDetail)
			{
				UIUtil.SetActive (g, m_viewType != ViewType.SkinChange);
			}
		}

		if (m_ObjsForSkinDetailWithMessage != null)
		{
			foreach (GameObject g in m_ObjsForSkinDetailWithMessage)
			{
				UIUtil.SetActive (g, m_viewType == ViewType.SkinDetailWithMessage);
			}
		}

		// SetSkin reads m_mmd, so it must run after the branch above has set it.
		SetSkin(skinData);


		if(m_viewType == ViewType.SkinChange)
		{
			BuildSkinList();
		}
		else if(m_viewType == ViewType.SkinDetailWithMessage)
		{
			string message = string.Empty;

			// HasMonster is true here only when the monster is owned but cannot equip the skin, so
			// the evolve message is shown.
			if(skinData.HasMonster)
			{
				message = UIManager.LocalizeKey("SKIN_MESSAGE_NOT_EVOLVE", "モンスターを進化させるとこのスキンを使用できるようになります");
			}
			else
			{
				message = UIManager.LocalizeKey("SKIN_MESSAGE_NOT_HAVE", "モンスターを手にいれるとこのスキンを使用できるようになります");
			}

			UIUtil.SetText(m_skinDescriptionLabel, message);
		}

		StartCoroutine(SetPanelDepths());

		BuildEffect();
	}

	/// =========================================================
	void BuildSkinList()
	{
		// Hidden first so it stays off for short lists and when there is no skin info.
		m_arrowObj.SetActive(false);

		if(m_userSkinInfo != null)
		{
			List<UserMonsterSkinData> userMonsterSkinList = m_userSkinInfo.SkinListWithDefault(m_umd);

			foreach(UserMonsterSkinData userMSD in userMonsterSkinList)
			{
				MonsterIconLight icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_listGrid.transform);

				int skinId = userMSD.skinId;
				icon.SetMonster(m_umd.MonsterId, _skinID: skinId);
				icon.SetSkinView(true);

				// Unowned skins are grayed out and get no click handler, so they can never become
				// the selection.
				if(userMSD.DontHave)
				{
					icon.SetGray();
				}
				else
				{
					icon.SetUpClickedEventTriggirForSkin(OnClickIcon);
				}

				// Starts with the icon whose userMonsterId matches this monster's id selected.
				icon.SetSelectIcon(userMSD.userMonsterId == m_umd.UserMonsterId);
				m_iconList.Add(icon);
			}

			// Repositions only after every icon is added, then resets the scroll to match.
			m_listGrid.Reposition();
			m_listScroll.ResetPosition();

			if(userMonsterSkinList.Count > 4)
			{
				m_arrowObj.SetActive(true);
			}
		}
	}

	/// =========================================================
	void OnClickIcon(MonsterIconLight clickedIcon)
	{
		// Clicking the already selected icon does nothing, not even the sound.
		if(clickedIcon.IsSelected())	return;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

		UserMonsterSkinData userMonsterSkinData = m_userSkinInfo.UserSkinForSkinId(clickedIcon.MonsterSkinId);

		StartCoroutine(SetSkinCoroutine(userMonsterSkinData.SkinData));

		// Leaves exactly the clicked icon selected, which OnClickChange relies on.
		foreach(MonsterIconLight icon in m_iconList)
		{
			if(icon == clickedIcon)
			{
				icon.SetSelectIcon(true);
			}
			else
			{
				icon.SetSelectIcon(false);
			}
		}
	}

	/// =========================================================
	IEnumerator SetSkinCoroutine(MonsterSkinData skinData)
	{
		// Fades the view to 1/255 alpha over 0.1 s, waits 0.15 s so the fade has ended, swaps the
		// skin, then fades back to full alpha.
		TweenAlpha.Begin(m_skinViewObj, 0.1f, 1f / 255);
		yield return new WaitForSeconds(0.15f);
		SetSkin(skinData);
		TweenAlpha.Begin(m_skinViewObj, 0.1f, 1f);
	}

	void SetSkin(MonsterSkinData skinData)
	{
		// A null skin means the default skin: a localized default name and skin id 0 for the
		// texture.
		if(skinData == null)
		{
			m_skinNameObj.SetActive(true);
			m_skinNameLabel.text = UIManager.LocalizeKey("DEFAULT_SKIN_NAME", "デフォルト");
		}
		else
		{
			m_skinNameObj.SetActive(true);
			m_skinNameLabel.text = skinData.SkinName;
		}
		MonsterManager.SetMonsterTextureWithDL(m_mmd.MonsterId, m_skinTexture, skinId: skinData != null ? skinData.MonsterSkinId : 0);

		if(m_mmd != null)
		{
			MonsterManager.SetMonsterRockTable(m_mmd.Rare, m_rareStone.GetComponent<UITexture>());
		}

		if(m_soulPlatform != null)
		{
			// 99 souls is used for the platform when no user monster is known.
			int souls = 99;

			if(m_umd != null)
			{
				souls = m_umd.Souls;
			}

			MonsterManager.SetMonsterSoulPlatform(m_mmd.Attribute, souls, m_mmd.Rare, m_soulPlatform);
		}
	}

	/// =========================================================
	IEnumerator SetPanelDepths()
	{
		//　レイヤーの更新
		UIWidget w = gameObject.GetComponent<UIWidget>();
		
		//1フレーム以上たたないとw.panelがNullになるので待つ
		while (w.panel == null) {
			yield return new WaitForEndOfFrame ();
		}

		// Raises this window's panel by 3, then re-bases every child panel, inactive ones
		// included, on its own depth.
		w.panel.depth += 3;

		// 子パネルをずらす
		UIPanel[] childPanels = transform.GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel childPanel in childPanels)
		{
			SetPanelDepthByParent(childPanel, childPanel.depth);
		}
	}

	/// =========================================================
	public void OnClickChange()
	{
		MonsterIconLight selectedIcon = m_iconList.Find(x => x.IsSelected());

		// With nothing selected or the monster's current skin chosen, the popup just closes
		// without an API call.
		if(selectedIcon == null || selectedIcon.MonsterSkinId == m_userSkinInfo.SelectedSkinId)
		{
			OnBack();
			return;
		}

		ApiSkinChange(selectedIcon.MonsterSkinId);
	}

	/// =========================================================
	void ApiSkinChange(int skinId)
	{
		int umId = m_umd.UserMonsterId;

		UserMonsterSkinData userMonsterSkinData = m_userSkinInfo.UserSkinForSkinId(skinId);

		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();

		// One skin record paired with one user monster, each sent as a one-element array.
		param.m_parameterDictionary.Add("userMonsterSkinIds", new int[1]{userMonsterSkinData.userMonsterSkinId});
		param.m_parameterDictionary.Add("userMonsterIds", new int[1]{umId});
		param.m_parameterDictionary.Add("setType"	, 1);

		// The success and failure handlers are passed by name, so those methods must keep these
		// names.
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SKIN_CHANGE,this,"OnSuccessApiSkinChange","OnFailedApiSkinChange",param,false);
	}

	/// =========================================================
	void OnSuccessApiSkinChange()
	{
		// Tells the caller through the return data that the skin changed.
		AddToReturnData("SkinChanged", true);

		MonsterIcon[] monsterIcons = GameObject.FindObjectsOfType<MonsterIcon>();

		if (monsterIcons != null) 
		{
			foreach(MonsterIcon icon in monsterIcons)
			{
				// Each MonsterIcon in the scene receives the changed monster's id.
				icon.OnSkinChanged (m_umd.UserMonsterId);
			}
		}

		OnBack();
	}

	/// =========================================================
	void OnFailedApiSkinChange()
	{

	}

	/// =========================================================
	void BuildEffect()
	{
		// スキン表示を表示するのと同じ親にする
		m_monsterAura.transform.parent = m_skinTexture.transform;
		// Zeroing the local position under the skin texture and then reparenting keeps the aura at
		// the texture's place, because the parent setter keeps world position.
		m_monsterAura.transform.localPosition = new Vector3(0, 0, 0);
		
		m_monsterAura.transform.parent = this.transform;
		
		int layer = LayerMask.NameToLayer("2DNoBlur");
		// The layer is changed recursively only when the root's layer differs.
		if(m_monsterAura.gameObject.layer != layer)
		{
			UIUtil.RecursiveLayerChange(m_monsterAura.transform, layer);
		}
		
		// The aura is configured from both the shown monster and its last evolution's master data.
		int evolId = MonsterManager.GetLastEvolutionMonsterId(m_mmd.MonsterId);
		monsterMasterData lastMmd = masterDataManager.Instance.getMonsterMasterData(evolId);

		Singleton<MonsterManager>.Instance.ConfigureMonsterAura(m_mmd, lastMmd, m_monsterAura);
	}
	/// =========================================================
}
