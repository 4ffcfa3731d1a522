using UnityEngine;

/// <summary>
/// ソートレイヤー用属性定義クラス
/// </summary>
public class SortingLayerAttribute : PropertyAttribute
{
}
