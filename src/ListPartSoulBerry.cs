/*
 * Displays one soul berry as a selectable list entry. Initialize reads the berry record from the
 * data dictionary, looks up the user's owned copy, places an icon widget under the anchor widget
 * and attaches an optional click delegate. Entries whose berry the user lacks or holds at zero are
 * dimmed and made unclickable. The selection sprite starts hidden, and SelectObj shows or hides
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartSoulBerry : UICommonWidget
{
	public UIButton buttonSelect				= null;
	public MonsterSoulBerryTable.MonsterSoulBerryData berryData = null;
	public userBerryData userBerry = null;
	[SerializeField] UISprite spriteSelect		= null;
	[SerializeField] UILabel labelObjText       = null;
	[SerializeField] UIWidget WidgetBerryIconPos = null;
	private bool _selectObj = false;

	/// <summary>
	/// White at 40 percent alpha, applied to the icon to dim berries the user cannot pick.
	/// </summary>
	private Color m_offColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);

	public override void Initialize(Dictionary<string, System.Object> data, Action<Dictionary<string, System.Object>> cb)
	{
		base.Initialize(data, cb);

		if (data.ContainsKey("berryData")) berryData = (MonsterSoulBerryTable.MonsterSoulBerryData)data["berryData"];

		if (berryData != null)
		{
			userBerry = masterDataManager.Instance.userMonster.GetBerryData(berryData.MonsterSoulBerryId);
			var icondata = new Dictionary<string, object>();
			icondata.Add("userBerryData", userBerry);
			icondata.Add("berryData", berryData);
			EventDelegate eventDelegate = UIUtil.GetData<EventDelegate>(data, "clickEvent");
			if (eventDelegate != null)
			{
				// Fills the delegate's first parameter with this entry so the click handler
				// receives the clicked item, which requires the delegate to carry at least one
				// parameter.
				EventDelegate.Parameter parameter = eventDelegate.parameters[0];
				parameter.obj = this;
				buttonSelect.onClick.Add(eventDelegate);
			}
			var obj = UIManager.LoadCommonWidget("WidgetSeedIcon", icondata, WidgetBerryIconPos.gameObject.transform).gameObject;
			if (userBerry == null || (userBerry != null && userBerry.BerryCount <= 0))
			{
				obj.GetComponent<UIWidget>().color = m_offColor;
				// Disabling the collider stops the button from receiving clicks, so unowned
				// berries cannot be selected.
				buttonSelect.collider.enabled = false;
			}
			labelObjText.text = string.Format("{0}", berryData.Name);
		}

		if (spriteSelect)
		{
			spriteSelect.gameObject.SetActive(false);
		}
	}

	public bool SelectObj
	{
		get { return _selectObj; }
		set
		{
			_selectObj = value;
			if (spriteSelect)
			{
				spriteSelect.gameObject.SetActive(_selectObj);
			}
		}
	}

}
