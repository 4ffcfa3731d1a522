/*
 * Reuses the base stage parsing unchanged and reports Collabo as its event type.
 */
using UnityEngine;

/// <summary>
/// コラボのステージ情報
/// </summary>
public class CollaboStageInfo : AdditionalWorldStageInfo
{
	public CollaboStageInfo(JSONObject json, int stageNumber) : base(json, stageNumber) {}

	public override AdditionalWorldUtil.EventType EventType
	{
		get
		{
			return AdditionalWorldUtil.EventType.Collabo;
		}
	}
}
