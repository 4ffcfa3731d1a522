/*
 * Shows an evolution material icon on the advent ordeal screen, with a ribbon when the player
 * holds the monster; the object hides itself when there is no material to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 秘境の新たなる試練展開画面のオブジェクトウィジェット
/// </summary>
public class WindowAdventNewOrdealObject : UICommonWidget
{
	[SerializeField]
	private UITexture m_materialTexture = null;
	[SerializeField]
	private GameObject m_ribbonObj = null;

	private int m_MaterialId = 0;
	private bool m_hasMonsterFlg = false;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		// Hidden first, so the ribbon appears only when SetMaterialData finds the flag set.
		m_ribbonObj.SetActive(false);
		// Both keys are optional; when a key is absent, its field keeps its previous value.
		if(data.ContainsKey("MaterialId")) {
			m_MaterialId = (int)data["MaterialId"];
		}
		if(data.ContainsKey("HasMonster")) {
			m_hasMonsterFlg = (bool)data["HasMonster"];
		}
		SetMaterialData();
	}

	/// <summary>
	/// ウィジェット内容の変更.
	/// </summary>
	/// <param name="data">表示内容パラメータ</param>
	/// <param name="cb">コールバック関数</param>
	protected override void OnUpdateData (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb){
		base.OnUpdateData (data, cb);
	}

	/// <summary>
	/// マテリアルデータの設定
	/// </summary>
	private void SetMaterialData () {
		// A missing texture, or a material id of zero or less, hides the whole object.
		if(m_materialTexture != null && m_MaterialId > 0) {
			// マテリアルアイコンの設定
			MonsterManager.SetEvolutionMaterialIconTexture(m_MaterialId, m_materialTexture);
			// モンスター所持フラグの設定
			if(m_hasMonsterFlg) {
				m_ribbonObj.SetActive(true);
			}
		} else {
			gameObject.SetActive(false);
		}
	}
}
