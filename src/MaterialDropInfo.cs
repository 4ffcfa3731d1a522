/*
 * Keeps, per evolution-material ID, the list of ways to obtain it, parsed from a server response
 * paired with the request that asked for it. The constructor and UpdateMaterialDropInfo fill the
 * dictionary, GetDropInfoItemList reads it, and ClearData or RemoveDropInfoItem drop entries.
 */
using System.Collections.Generic;

/// <summary>
/// 進化素材の取得方法データ.素材に対し、複数の取得方法データを持つ
/// </summary>
public class MaterialDropInfo
{
	public enum EWhereCanGet
	{
		NONE = 0 ,
		IN_TRADE ,		//トレードで交換可能
	}

	/// <summary>
	/// Material ID to its acquisition entries; each ID holds one list, replaced whole on every
	/// successful update.
	/// </summary>
	private Dictionary<int, List<MaterialDropInfoItem>> m_MaterialDropDict;

	public MaterialDropInfo (JSONObject _resJson, JSONObject _reqJson)
	{
		m_MaterialDropDict = new Dictionary<int, List<MaterialDropInfoItem>> ();
		UpdateMaterialDropInfo (_resJson, _reqJson);
	}

	/// <summary>
	/// The material ID comes from the request, not the response, so both objects must belong to the
	/// same call; null inputs or a missing, non-array or empty "materialPositionList" leave any
	/// stored list untouched.
	/// </summary>
	public void UpdateMaterialDropInfo(JSONObject _resJson, JSONObject _reqJson)
	{
		if ( _resJson == null || _reqJson == null ) {
			return;
		}
		// A request without "materialId" files the list under 0.
		int materialID = _reqJson.GetInt ("materialId" , 0); //該当素材
		JSONObject jsonMaterialPositionList = _resJson.GetJSONObject ("materialPositionList");
		if ( jsonMaterialPositionList == null || ! jsonMaterialPositionList.IsArray || jsonMaterialPositionList.Count == 0) {
			return;
		}
		List<MaterialDropInfoItem> lstInfoItem = new List<MaterialDropInfoItem> ();
		for ( int i = 0 ; i < jsonMaterialPositionList.Count ; ++i ) {
			MaterialDropInfoItem materialItem = new MaterialDropInfoItem( jsonMaterialPositionList[i] );
			lstInfoItem.Add( materialItem );
		}
		if ( lstInfoItem.Count > 0 ) {
			//まだ存在していなければ放り込む。もう存在していれば上書き。
			if ( m_MaterialDropDict.ContainsKey( materialID ) ) {
				m_MaterialDropDict[materialID] = lstInfoItem;
			} else {
				m_MaterialDropDict.Add( materialID , lstInfoItem );
			}
		}

	}

	/// <summary>
	/// 素材に対する取得方法データリストを取得
	/// </summary>
	/// <param name="_materialID">Material I.</param>
	public List<MaterialDropInfoItem> GetDropInfoItemList(int _materialID)
	{
		if ( m_MaterialDropDict == null ) {
			return null;
		}

		// Returns null whenever userMonster.hasMaterial is true for the ID, even if a list is
		// stored for it.
		if( masterDataManager.Instance.userMonster.hasMaterial( _materialID ) ){
			return null;
		}

		if ( m_MaterialDropDict.ContainsKey( _materialID ) && m_MaterialDropDict[_materialID] != null ) {
			return m_MaterialDropDict[_materialID];
		} else {
			return null;
		}
	}

	public void ClearData()
	{
		if ( m_MaterialDropDict != null ) {
			m_MaterialDropDict.Clear ();
		}
	}
	/// <summary>
	/// 素材に対し、取得方法データを削除
	/// </summary>
	/// <param name="_materialID">Material I.</param>
	public void RemoveDropInfoItem(int _materialID)
	{
		if ( m_MaterialDropDict == null || ! m_MaterialDropDict.ContainsKey( _materialID ) ) {
			return;
		}
		m_MaterialDropDict.Remove ( _materialID );
	}
	
}
