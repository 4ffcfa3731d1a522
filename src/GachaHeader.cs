/*
 * Holds one gacha header banner read from server JSON. CreateGachaHeader makes a member-by-member
 * copy, and PrintLog dumps its values for debugging. Numeric keys missing from the JSON fall back
 * to 0.
 */
using UnityEngine;

/// <summary>ガチャ告知バナーのデータ</summary>
public class GachaHeader
{
	/// <summary>
	/// Leaves every property at its default, 0 or null. CreateGachaHeader fills it through an
	/// object initializer.
	/// </summary>
	public GachaHeader() {}

	public GachaHeader(int gachaHeaderId, JSONObject json)
	{
		GachaHeaderId = gachaHeaderId;
		ThemeId       = json.GetInt("gachaThemeId", 0);
		// The cast does not check the value, so 0 from a missing key, or any unlisted number,
		// gives a HeaderType outside the named members.
		HeaderType    = (HEADER_TYPE)json.GetInt("headerType", 0);
		NewFlg        = json.GetInt("newFlg", 0);
		Priority      = json.GetInt("priority", 0);
		EndDateTime   = json.GetInt("endDateTime", 0);
		BgId          = json.GetInt("bgId", 0);
		GachaVersion  = json.GetInt("gachaVersion", 0);

		// Without the nested assetbundle object, the three banner properties stay at their
		// defaults: null strings and 0, not empty strings.
		JSONObject assetBundle = json.GetJSONObject("assetbundle");
		if (assetBundle != null)
		{
			BannerPath    = assetBundle.GetString("assetbundlePath", string.Empty);
			BannerUrlPath = assetBundle.GetString("accessPath", string.Empty);
			SlotIndex     = assetBundle.GetInt("slotIndex", 0);
		}
	}

	/// <summary>ガチャヘッダーID</summary>
	public int GachaHeaderId { get; set; }
	/// <summary>ガチャテーマID</summary>
	public int ThemeId       { get; set; }
	/// <summary>ヘッダータイプ</summary>
	public HEADER_TYPE HeaderType {
		get;
		set;
	}
	/// <summary>ヘッダータイプ</summary>
	public enum HEADER_TYPE {
		NORMAL = 1,
		ARTIFACT = 2,
		TICKET = 3,
		PACK = 5,
		LIST_LARGE = 6,
		LIST_MIX = 7,
		TW_Darts = 101,
	}
	/// <summary>NEWフラグ</summary>
	public int NewFlg        { get; set; }
	/// <summary>表示順</summary>
	public int Priority      { get; set; }
	/// <summary>告知終了時間</summary>
	public int EndDateTime   { get; set; }
	/// <summary>背景画像ID</summary>
	public int BgId          { get; set; }
	/// <summary>ガチャ告知バナー画像が更新された際にインクリした番号</summary>
	public int GachaVersion  { get; set; }
	/// <summary>ガチャ告知バナー画像パス</summary>
	public string BannerPath     { get; set; }
	/// <summary>ガチャ告知バナー画像URLパス</summary>
	public string BannerUrlPath  { get; set; }
	/// <summary>ガチャ告知バナー画像スロット番号</summary>
	public int SlotIndex         { get; set; }

	/// <summary>
	/// コピーを作成して返す
	/// </summary>
	/// <returns></returns>
	public GachaHeader CreateGachaHeader()
	{
		// Copies every property into a new instance. The string references are shared, and since
		// strings are immutable, changing the copy's properties leaves this instance untouched.
		return new GachaHeader {
			GachaHeaderId = this.GachaHeaderId,
			ThemeId       = this.ThemeId,
			HeaderType    = this.HeaderType,
			NewFlg        = this.NewFlg,
			Priority      = this.Priority,
			EndDateTime   = this.EndDateTime,
			BgId          = this.BgId,
			GachaVersion  = this.GachaVersion,
			BannerPath    = this.BannerPath,
			BannerUrlPath = this.BannerUrlPath,
			SlotIndex     = this.SlotIndex,
		};
	}

	/// <summary>
	/// ログ出力
	/// </summary>
	public void PrintLog()
	{
		// Logs every property except GachaVersion.
		Debug.Log(string.Format("#=#=# GachaHeader : GachaHeaderId={0}, ThemeId={1}, HeaderType={2}, NewFlg={3}, Priority={4}, EndDateTime={5}, BgId={6}, BannerPath={7}, BannerUrlPath={8}, SlotIndex={9}",
			GachaHeaderId, ThemeId, HeaderType, NewFlg, Priority, EndDateTime, BgId, BannerPath, BannerUrlPath, SlotIndex));
	}
}
