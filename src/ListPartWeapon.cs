/*
 * Shows one weapon row in a column list: the name, the skill description, an equipable marker, a
 * weapon icon widget, the icon of the monster holding it and an icon of a monster tied to the
 * weapon's monster category. Initialize and OnUpdateData both run SetUp. SetUp reads the weapon
 * and an optional wish-to-equip monster from the data. It creates the WidgetWeaponIcon on first
 * use and updates the same widget afterwards. A tap opens an equip-confirm modal or a
 * weapon-information modal, decided by the wish monster, whether the weapon is already held and
 * WeaponManager's verdict.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class ListPartWeapon : DRVColumn {

	[SerializeField] UILabel m_wpnName;
	[SerializeField] UILabel m_description;
	[SerializeField] GameObject m_rootWidgetWeaponIcon;
	[SerializeField] GameObject m_equipable;
	[SerializeField] GameObject m_monsterIconTop;
	[SerializeField] UITexture m_monsterIconTexture;
	[SerializeField] GameObject m_monsterIconDesignated;
	[SerializeField] UITexture m_monsterIconDesignatedTexture;
	[SerializeField] UILabel m_monsterIconDesignatedText;

	private UserWeaponData m_userWeaponData;
	private userMonsterData m_wishEquipMonster;
	/// <summary>
	/// Created once under m_rootWidgetWeaponIcon and reused, so later updates feed new data to the
	/// same widget.
	/// </summary>
	private WidgetWeaponIcon m_widgetWeaponIcon;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		SetUp( data );
	}

	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData (data, cb);
		SetUp (data);
	}

	private void SetUp( Dictionary<string, object> data ) {
		// With a null dictionary the row keeps whatever it showed before.
		if( data == null ) return;

		m_userWeaponData = UIUtil.GetData<UserWeaponData>( data, "userWeaponData" );
		m_wishEquipMonster = UIUtil.GetData<userMonsterData>( data, "WishEquipMonster" );
		if( m_userWeaponData == null ) {
			UnityEngine.Debug.LogError( "userWeaponData is null" );
			return;
		}

		var wpnData = new Dictionary<string, object>();
		wpnData.Add( "UserWeaponData", m_userWeaponData );

		// Picks the viewBf value passed to the icon widget: 103 when the weapon is not equipable
		// and a wish monster is given, 39 in all other cases.
		if( m_userWeaponData.Equipable == false &&
			m_wishEquipMonster != null ) {
			wpnData.Add( "viewBf", 103 );
		}
		else {
			wpnData.Add( "viewBf", 39 );
		} 

		// If loading returns null, the field stays null and the next SetUp tries loading again.
		if( m_widgetWeaponIcon == null ) {
			var widget = UIManager.LoadCommonWidget( "WidgetWeaponIcon", wpnData, m_rootWidgetWeaponIcon.transform, true );
			if( widget != null ) {
				m_widgetWeaponIcon = (WidgetWeaponIcon) widget;
			}
		}
		else {
			m_widgetWeaponIcon.UpdateData( wpnData );
		}

		m_wpnName.text = m_userWeaponData.GrowthMaster.WpnName;
		m_description.text = m_userWeaponData.SkillMaster.Description;
		m_equipable.SetActive( m_userWeaponData.Equipable );

		// 装備中モンスターアイコン
		m_monsterIconTop.SetActive( false );
		// A UserMonsterId above 0 marks the weapon as held. The icon was hidden just before this
		// check, so on an update a row whose weapon is no longer held, or whose holder is not
		// found, does not keep the old icon.
		if( m_userWeaponData.UserMonsterId > 0 ) {
			var monster = MonsterManager.GetMonsterDataByUniqueID( m_userWeaponData.UserMonsterId );
			if( monster != null ) {
				m_monsterIconTop.SetActive( true );
				MonsterManager.SetMonsterIconTexture(monster.data.MonsterId, m_monsterIconTexture, 0);
			}
		}

		// 想定アイコン
		m_monsterIconDesignated.SetActive( false );
		var monsterCategoryId = m_userWeaponData.Master.MonsterCategoryId;
		if(monsterCategoryId > 0)
		{
			// Prefers a monster of this category that the user owns; its id is used directly.
			userMonsterData monsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterCategoryId);

			int designatedMonsterId = 0;
			if(monsterData == null)
			{
				// Otherwise it picks the master entry with the highest evolution step. Ties keep
				// the earliest entry, and step-0 entries are never chosen. Example: steps 1, 3, 3
				// pick the first entry with step 3. An empty list leaves the id at 0, so the icon
				// stays hidden.
				List<monsterMasterData> ownMonsterSettingList = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(monsterCategoryId);
				int evolutionStep = 0;
				foreach (monsterMasterData singleMonsterMaster in ownMonsterSettingList)
				{
					if(evolutionStep < singleMonsterMaster.EvolutionStep)
					{
						evolutionStep = singleMonsterMaster.EvolutionStep;
						designatedMonsterId = singleMonsterMaster.MonsterId;
					}
				}
			}
			else
			{
				designatedMonsterId = monsterData.MonsterId;
			}

			if(designatedMonsterId > 0)
			{
				m_monsterIconDesignated.SetActive( true );
				MonsterManager.SetMonsterIconTexture(designatedMonsterId, m_monsterIconDesignatedTexture, 0);
			}
		}
	}

	// 装備可能かどうか判定するため、情報を参照して、
	// ModalWeaponInformation か ModalWeaponEquipConfirm を表示する
	public override void OnTap ()
	{
		// The confirm modal needs all three conditions: a wish monster, a weapon held by no
		// monster, and a WeaponManager result other than IMPOSSIBLE. Otherwise the information
		// modal receives the weapon and the wish monster, which may be null.
		if( m_wishEquipMonster != null &&
			m_userWeaponData.UserMonsterId == 0 &&
			Singleton<WeaponManager>.Instance.IsEquipableSomeday( m_userWeaponData, m_wishEquipMonster ) != WeaponManager.EQUIPABLE_STAT.IMPOSSIBLE ) {
			var data = new Dictionary<string, object>();
			data.Add( "userMonsterData", m_wishEquipMonster );
			data.Add( "EquipWeaponId", m_userWeaponData.WeaponId );
			UIManager.ShowModal( "ModalWeaponEquipConfirm", data );
		}
		else {
			var data = new Dictionary<string, object>();
			data.Add( "userWeaponData", m_userWeaponData );
			data.Add( "WishEquipMonster", m_wishEquipMonster );
			UIManager.ShowModal( "ModalWeaponInformation", data );
		}
	}

	/// <summary>
	/// Calls to this method are compiled away unless DEBUG_LIST_PART_WEAPON is defined. The color
	/// tags tint the message in Unity's console.
	/// </summary>
	[Conditional("DEBUG_LIST_PART_WEAPON")]
	private void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=#e6add8ff>[PartWpn] " + message + "</color>");
	}
}
