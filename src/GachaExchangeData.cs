/*
 * Holds one exchange entry, either zero and empty by default or read from server JSON, where each
 * missing key falls back to 0 or an empty string.
 */
using System.Text;


/// <summary>
/// 交換所の情報を定義
/// </summary>
public class GachaExchangeData
{
	public GachaExchangeData()
	{
		m_type = 0;
		m_exchangeId = 0;
		m_assetValue = 0;
		m_assetbundlePath = string.Empty;
		m_accessPath = string.Empty;
		m_slotIndex = 0;
		m_informationId = 0;
	}

	public GachaExchangeData(JSONObject json)
	{
		m_type = json.GetInt("type", 0);
		m_exchangeId = json.GetInt("exchangeId", 0);
		m_assetValue = json.GetInt("assetValue", 0);
		m_assetbundlePath = string.Empty;
		m_accessPath = string.Empty;
		m_slotIndex = 0;
		m_informationId = json.GetInt("informationId", 0);

		// The path and slot values come only from the nested assetBundle object, read here with a
		// capital B, while GachaHeader reads assetbundle. Without that object they keep the empty
		// and zero values set above.
		JSONObject assetBundle = json.GetJSONObject("assetBundle");
		if (assetBundle != null)
		{
			m_assetbundlePath = assetBundle.GetString("assetbundlePath", string.Empty);
			m_accessPath = assetBundle.GetString("accessPath", string.Empty);
			m_slotIndex = assetBundle.GetInt("slotIndex", 0);
		}
	}

	/// <summary>
	/// 交換種別
	/// </summary>
	public int m_type { get; set; }
	/// <summary>
	/// 交換ID
	/// </summary>
	public int m_exchangeId { get; set; }
	/// <summary>
	/// 交換に必要な枚数
	/// </summary>
	public int m_assetValue { get; set; }
	/// <summary>
	/// 交換ページに表示する画像が入ったアセットのパス
	/// </summary>
	public string m_assetbundlePath { get; set; }
	/// <summary>
	/// サーバ接続用のアセットのパス
	/// </summary>
	public string m_accessPath { get; set; }
	/// <summary>
	/// 交換ページに表示する画像のスロット番号
	/// </summary>
	public int m_slotIndex { get; set; }
	/// <summary>
	/// インフォメーションのID
	/// </summary>
	public int m_informationId { get; set; }
}
