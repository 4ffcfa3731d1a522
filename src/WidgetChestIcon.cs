/*
 * Shows an encounter chest icon with a "new" marker, and, when asked, a table of the chest's drop
 * items. Initialize and OnUpdateData both rebuild everything through SetUI. A tap passes the
 * stored index to TapAction. After a rebuild, Update repositions the table once more on the next
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class WidgetChestIcon : UICommonWidget
{
	/// <summary>
	/// The chest is read again from the data on every access. A missing entry gives a new empty
	/// EncounterChestInfo, so callers never get null.
	/// </summary>
	private EncounterChestInfo chestInfo
	{
		get
		{
			EncounterChestInfo data = UIUtil.GetData<EncounterChestInfo>(this.m_data, "chest", null);
			if (null == data)
			{
				data = new EncounterChestInfo();
			}
			return data;
		}
	}

	private bool UseDropInfo
	{
		get
		{
			return UIUtil.GetData<bool>(this.m_data, "useDropInfo", false);
		}
	}

	[SerializeField]
	private GameObject IconTexture;

	[SerializeField]
	private GameObject NewObject;

	[SerializeField]
	private GameObject DropInfo;

	[SerializeField]
	private UITable m_table;

	private int IconIndex = -1;

	public Action<int> TapAction;

	private bool m_needRePos;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.SetUI();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		base.OnUpdateData(data, callback);
		this.SetUI();
	}

	private void SetUI()
	{
        // The collider is turned on at each rebuild and turned off only when drop info is shown,
        // so the icon takes taps only while the drop list is hidden.
        base.gameObject.collider.enabled = true;
		this.IconIndex = UIUtil.GetData<int>(this.m_data, "index", -1);
		UIUtil.SetActive(this.NewObject, this.chestInfo.IsNew);
		UIUtil.UITexture_SetTexture(this.IconTexture, AssetManager.Instance.GetTexture(AssetManager.Bundle.Encounter, this.chestInfo.GetIconFileName(false)));
		// Destroy takes effect at the end of the frame. The Reposition below still sees the old
		// children, which is why m_needRePos repeats it in the next Update.
		foreach (Transform transform in this.m_table.transform)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		List<AssetData> dropList = this.chestInfo.DropList;
		// Drop info is hidden when the flag is off or the list is null or empty.
		if (!this.UseDropInfo || null == dropList || dropList.Count <= 0)
		{
			this.DropInfo.SetActive(false);
			return;
		}
		this.DropInfo.SetActive(true);
        base.gameObject.collider.enabled = false;
		int num = 0;
		foreach (AssetData assetData in dropList)
		{
			DropItem dropItem = new DropItem(assetData.AssetCategoryId, assetData.AssetValue, assetData.AssetName, DropItem.ITEM_STATE.NONE, 0f);
			dropItem.Num = assetData.AssetNum;
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{
					"DropItem",
					dropItem
				}
			};
			UIBase uibase = UIManager.LoadCommonWidget("DropItemObject", data, this.m_table.transform, true);
			// Zero-padded names such as "0000" and "0012" keep lexical order the same as list
			// order.
			uibase.gameObject.name = num.ToString("D4");
			num++;
		}
		this.m_table.Reposition();
		this.m_needRePos = true;
	}

	private void Update()
	{
		if (this.m_needRePos)
		{
			this.m_table.Reposition();
			this.m_needRePos = false;
		}
	}

	public void OnTapIcon()
	{
		// The default index of -1 means taps do nothing until a valid "index" is supplied.
		if (this.TapAction != null && this.IconIndex >= 0)
		{
			this.TapAction(this.IconIndex);
		}
	}

	public void SetPosition(Vector3 pos)
	{
		Util.SetLocalX(base.transform, pos.x);
		Util.SetLocalY(base.transform, pos.y);
	}

	public void SetScale(Vector3 scale)
	{
		base.transform.localScale = scale;
		TweenScale component = base.GetComponent<TweenScale>();
		if (null != component)
		{
			component.from = scale;
			// The tween now starts at the given scale, and its end is multiplied by it component
			// by component. An end of (1.2, 1.2, 1) with scale (0.5, 0.5, 0.5) becomes (0.6, 0.6,
			// 0.5), and each further call multiplies the end again.
			component.to = new Vector3(component.to.x * scale.x, component.to.y * scale.y, component.to.z * scale.z);
		}
	}

	public Vector2 GetMargin()
	{
		// This gives the full width and 70% of the height; a 100 by 80 widget returns (100, 56).
		return new Vector2(base.GetComponent<UIWidget>().localSize.x * 2f * 0.5f, base.GetComponent<UIWidget>().localSize.y * 2f * 0.35f);
	}
}
