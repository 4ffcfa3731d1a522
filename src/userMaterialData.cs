/*
 * Pairs an evolution material id with an owned count and builds the "WidgetMaterialObject" UI
 * widget for it, merging any extra parameters the caller gives.
 */
using UnityEngine;
using System.Collections.Generic;
/**
 * ユーザーマテリアル（進化素材）
 */
public class userMaterialData
{
    protected 	int		material_id;
    protected 	int		material_num;

    public userMaterialData(){

    }
    public userMaterialData(userMaterialData data){
        material_id = data.MaterialId;
        material_num = data.MaterialNum;

    }
    public	int		MaterialId{get{return material_id;} set{ material_id = value;}}
    public	int 	MaterialNum{get{return material_num;} set{ material_num = value;}}

    public void DumpLog(int i)
    {
    }

    public GameObject CreatePrefab(Dictionary<string,object> _param = null)
    {
        Dictionary<string,object> param = new Dictionary<string, object>();
        // This key is added first, so a caller dictionary that also holds "MaterialData" makes
        // Dictionary.Add throw ArgumentException.
        param.Add( "MaterialData", this);
        if( _param != null )
        {
            foreach( KeyValuePair<string,object> param_kvp in _param )
            {
                // Caller keys are added one by one; duplicates among them cannot occur, but a
                // clash with "MaterialData" throws.
                param.Add( param_kvp.Key, param_kvp.Value );
            }
        }

        GameObject go = UIManager.LoadCommonWidget( "WidgetMaterialObject", param, null).gameObject;
        
        return go;
    }
}
