/*
 * Shows one user material as a column icon and redraws its texture whenever the material changes.
 * Initialize and OnUpdateData both read the "MaterialData" entry and then call ShowUI. OnInfo
 * opens a popup for the current material's id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MaterialIcon : DRVColumn
{
	[SerializeField] UITexture materialTexture = null;
	private userMaterialData	m_materialData = null;

	public userMaterialData MaterialData
	{
		get { return m_materialData; }
	}

	public override void Initialize(System.Collections.Generic.Dictionary<string, System.Object> data, Action<Dictionary<string, System.Object>> cb)
	{
		base.Initialize(data, cb);

		if (data.ContainsKey("MaterialData")) m_materialData = data["MaterialData"] as userMaterialData;

		ShowUI();
	}

	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);

		// Reads from the stored m_data rather than the data argument. A missing key keeps the
		// previous material.
		if (m_data.ContainsKey("MaterialData")) m_materialData = m_data["MaterialData"] as userMaterialData;

		ShowUI();
	}

	private void ShowUI()
	{
		// Assumes a material has been set, since a null m_materialData would fail here.
		MonsterManager.SetEvolutionMaterialIconTexture(m_materialData.MaterialId, materialTexture);
	}

	public void OnInfo()
	{
		var data = new Dictionary<string, object>();
		data.Add("materialId", m_materialData.MaterialId);

		var ui = UIManager.ShowModal("PopupEvolveInfo", data, (_data) =>
			{
			}, false);
	}
}
