/*
 * Shows one rebirth item as an icon with a count badge, built from the "rebirthItemKvp" pair in
 * m_data, whose key is the item id and whose value is the count. Both Initialize and OnUpdateData
 * rebuild it from that pair. OnInfo opens the item detail popup with the same pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetRebirthItemIcon : DRVColumn
{
	[SerializeField] private UITexture m_IconTexture;
	[SerializeField] private UILabel m_BadgeNumLabel;

	private const int MAX_NUM = 9999;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// The pair is cast directly, so m_data must hold "rebirthItemKvp" after the base call.
		SetUp((KeyValuePair<int, int>)m_data["rebirthItemKvp"]);

		if (m_data.ContainsKey("tapEventEnable"))
		{
			bool tapEventEnable = (bool)m_data["tapEventEnable"];
			// Tapping is turned on or off only when "tapEventEnable" is supplied, and otherwise
			// the collider keeps its current state.
			this.transform.GetComponent<Collider>().enabled = tapEventEnable;
		}
	}

	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
		SetUp((KeyValuePair<int, int>)m_data["rebirthItemKvp"]);
	}

	private void SetUp(KeyValuePair<int, int> kvp)
	{
		ItemTable.ItemData rebirthItemData = MasterDataAssets.GetItemData(kvp.Key);
		if (rebirthItemData == null)
		{
			// When an unknown item id is looked up, the badge and texture keep their earlier
			// values.
			Debug.Log(" #=#=# rebirthItemData is null !!");
			return;
		}

		if (kvp.Value > MAX_NUM)
		{
			// Counts above 9999 are capped, so 10000 shows as "9999+".
			m_BadgeNumLabel.text = MAX_NUM + "+";
		}
		else
		{
			m_BadgeNumLabel.text = kvp.Value.ToString();
		}
		AssetManager.SetItemTexture(rebirthItemData.ItemId, m_IconTexture);
	}

	public void OnInfo()
	{
		Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
		if (m_data != null)
		{
			// Without m_data, the popup opens with an empty dictionary.
			data.Add("rebirthItemKvp", (KeyValuePair<int, int>)m_data["rebirthItemKvp"]);
		}
		UIManager.ShowModal("PopupItemListDetail", data, null, false);
	}
}
