/*
 * Holds inspector-set textures and effect objects for the workshop effect, plus a shared static
 * SkipPoint value of 4.35 that other code can read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WorkShopのエフェクトのUIコントロールクラス
/// </summary>
public class WorkshopEffectObj : MonoBehaviour
{
	public List<UITexture> MainTexList;
	public List<GameObject> MainTexEffectList;
	public UITexture RewardTex;
	public List<UITexture> NeedAssetTexList;
	public List<GameObject> NeedAssetEffectList;
	public static float SkipPoint = 4.35f;
}
