using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モンスター図鑑レアリティ表示部分。
/// </summary>
public class WidgetMonsterRarity : UICommonWidget
{
	/// <summary>
	/// レアリティスター。
	/// </summary>
	[SerializeField]
	private List<UISprite> RarityStarList;

	/// <summary>
	/// レアリティスター穴あき。
	/// </summary>
	[SerializeField]
	private List<UISprite> RarityStarBlankList;

	/// <summary>
	/// 最小レアリティ。
	/// </summary>
	private int m_minRarity;

	/// <summary>
	/// 最大レアリティ。
	/// </summary>
	private int m_maxRarity;

	/// <summary>
	/// 初期化。
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb) {
		base.Initialize(data,cb);

		// Keys that are absent keep the earlier value, so either bound can be sent alone.
		if(data.ContainsKey("max")) {
			m_maxRarity = (int)data["max"];
		}
		if(data.ContainsKey("min")) {
			m_minRarity = (int)data["min"];
		}
		_UpdateRarity(m_minRarity,m_maxRarity);
	}

	/// <summary>
	/// データ更新を行う。
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="callback">Callback.</param>
	protected override void OnUpdateData(Dictionary<string,object> data = null, Action<Dictionary<string,object>> callback = null)
	{
		base.OnUpdateData(data,callback);

		if(data != null && data.ContainsKey("max")) {
			m_maxRarity = (int)data["max"];
		}
		if(data != null && data.ContainsKey("min")) {
			m_minRarity = (int)data["min"];
		}
		_UpdateRarity(m_minRarity,m_maxRarity);
	}

	/// <summary>
	/// レアリティ表示を更新。
	/// </summary>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	private void _UpdateRarity(int min, int max) {
		// The first min stars are filled and the ones from min up to max are shown empty. With min
		// 3 and max 5 that gives three filled and two hollow.
		for(int j=0; j<RarityStarList.Count; ++j) {
			RarityStarList[j].gameObject.SetActive(j < min);
		}

		for(int j=0; j<RarityStarBlankList.Count; ++j) {
			// Star lists shorter than max simply cap the display; if min is greater than max, no
			// hollow stars appear.
			RarityStarBlankList[j].gameObject.SetActive((j >= min) && (j < max));
		}
	}
}
