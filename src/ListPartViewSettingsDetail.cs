/*
 * Draws one toggleable filter entry in a view-settings detail popup, built from a genre record and
 * a part type. Initialize first shifts every child widget's depth by the parent's depth. It
 * destroys the object when the genre data or part type is missing. Otherwise it shows the
 * ability-style or skill-style layout with the genre name, sets an icon and applies the genre's
 * stored selection. SetOnOff keeps the sprite, check mark, local flag and the genre record's
 * isSelected in step. OnDetailTap flips that state and reports it to the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartViewSettingsDetail : UICommonWidget {
	public enum PART_TYPE {
		NONE,
		ABILITY,
		SKILL,
		REBIRTH,
		GENDER,
		TRIBE,
		SOULBURST,
	}

	/// <summary>
	/// Background sprite names used for the on and off states.
	/// </summary>
	const  string ON_SpriteName = "Button_Square_Alt";
	const  string OFF_SpriteName = "Button_Square_Normal";

	[SerializeField] GameObject m_skillRoot;
	[SerializeField] GameObject m_abilityRoot;
	[SerializeField] GameObject m_checkObj;
	[SerializeField] UISprite m_onoffSpr;

	[SerializeField] UITexture m_abilityIconTex;
	[SerializeField] UISprite  m_genderIconSpr;

	private PART_TYPE m_partType;
	MonsterGrepMaster.GenreData m_genreData;
	PopupViewSettingsDetail m_caller;
	bool m_isSelected;

	private int m_listIndex = -1;
	public int ListIndex { get { return m_listIndex; } set { m_listIndex = value; } }

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		// setting depth offset from parent
		OffsetDepth ();

		// A missing key gives NONE, which leads to the object destroying itself below.
		m_partType = UIUtil.GetData<PART_TYPE> (data, "partType", PART_TYPE.NONE);
		m_genreData = UIUtil.GetData<MonsterGrepMaster.GenreData>(data, "GenreData");
		if( m_genreData == null || m_partType == PART_TYPE.NONE ) {
			// Unity's Destroy takes effect after the current frame, so the return is what stops
			// the rest of the setup from using the null data.
			Destroy( gameObject );
			return;
		}
		string val = m_genreData.name;

		m_caller = UIUtil.GetData<PopupViewSettingsDetail>(data, "PopupViewSettingsDetail");
		// ABILITY, GENDER and TRIBE use the ability layout; SKILL, REBIRTH and SOULBURST use the
		// skill layout. Each layout's text goes to a child named "Label", and the lookup throws if
		// that child is absent.
		switch( m_partType ) {
		case PART_TYPE.ABILITY:
		case PART_TYPE.GENDER:
		case PART_TYPE.TRIBE:
			m_skillRoot.SetActive( false );
			m_abilityRoot.SetActive( true );
			m_abilityRoot.transform.FindChild("Label").GetComponent<UILabel>().text = val;
			break;
		case PART_TYPE.SKILL:
		case PART_TYPE.REBIRTH:
		case PART_TYPE.SOULBURST:
			m_abilityRoot.SetActive( false );
			m_skillRoot.SetActive( true );
			m_skillRoot.transform.FindChild("Label").GetComponent<UILabel>().text = val;
			break;
		}

		SetIconTex();

		SetOnOff( m_genreData.isSelected );
	}

	private void OffsetDepth()
	{
		if( transform.parent != null ) {
			// The search includes inactive objects and this object's own widgets. Example: with a
			// parent depth of 10, a child widget at depth 3 ends at 13.
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>( true );
			UIWidget parentWidget = transform.parent.GetComponent<UIWidget>();
			if( parentWidget != null && widgets != null && widgets.Length > 0 ) {
				foreach( UIWidget widget in widgets ) {
					widget.depth = widget.depth + parentWidget.depth;
				}
			}
		}
	}

	public void SetIconTex()
	{
		// Only ability, gender and tribe parts set an icon; the other types leave the icon objects
		// as they are.
		switch( m_partType ) {
		case PART_TYPE.ABILITY:
			m_abilityIconTex.gameObject.SetActive(true);
			m_genderIconSpr.gameObject.SetActive(false);
			var abilityData = MasterDataAssets.GetAbilityRecordBySearchGrpId(m_genreData.genreId);
			// When no ability record matches the genre id, the texture object stays active but
			// gets no new texture.
			if(abilityData == null) return;

			MonsterManager.SetAbilityIconTexture(abilityData.AbilityId, m_abilityIconTex);
			break;
		case PART_TYPE.GENDER:
			m_abilityIconTex.gameObject.SetActive(false);
			m_genderIconSpr.gameObject.SetActive(true);
			// The genre id is passed straight through as the gender index for the icon lookup.
			var idx = m_genreData.genreId;
			UIUtil.UISprite_SetSprite(m_genderIconSpr.gameObject, MonsterManager.GetGenderIconName(idx));
			break;
		case PART_TYPE.TRIBE:
			m_abilityIconTex.gameObject.SetActive(true);
			m_genderIconSpr.gameObject.SetActive(false);
			MonsterManager.SetTribeTexture( m_genreData.genreId, m_abilityIconTex );
			break;
		default:
			break;
		}
	}

	public void SetOnOff( bool isOn )
	{
		m_onoffSpr.spriteName = isOn ? ON_SpriteName : OFF_SpriteName;
		m_checkObj.SetActive( isOn );
		m_isSelected = isOn;
		// Writing into the genre record means a later Initialize with the same record restores
		// this state through isSelected.
		m_genreData.isSelected = m_isSelected;
	}

	public void OnDetailTap()
	{
		SetOnOff( !m_isSelected );
		// The local toggle has already happened at this point. The popup hears of it only in the
		// READY state; in other states an error is just logged.
		if( m_caller.CurrentState == UIBase.UIState.READY ) {
			m_caller.OnPartTouch( m_genreData, m_isSelected );
		}
		else {
			Debug.LogError("irregular "+m_caller.CurrentState );
		}
	}
}
