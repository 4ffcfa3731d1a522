/*
 * Shows a monster's collected pieces over its base texture, which is chunk part 0, together with a
 * "collected/total" counter, such as "3/8" for three sort ids out of eight chunks. Initialize and
 * OnUpdateData do the same work, except that OnUpdateData skips a null data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetMonsterPieceR : UICommonWidget
{
	// inspector

	[SerializeField]
	private Transform root;

	[SerializeField]
	private UITexture baseTexture;

	[SerializeField]
	private UILabel pieceNum;

	// method

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		
		// Both keys must be present, since they are read by direct indexing.
		int monsterId = (int)data["monsterId"];
		List<int> sortIdList = (List<int>)data["sortIdList"];

		int count = MasterDataAssets.getMonsterChunkCount(monsterId);
		MonsterManager.SetMonsterChunkPartTexture(monsterId, 0, baseTexture);
		pieceNum.text = sortIdList.Count + "/" + count;

		foreach (int sortId in sortIdList)
		{
			// Children are named with a two-digit id, so sortId 5 looks up MonsterPiece05 and
			// sortId 12 looks up MonsterPiece12. A missing child, or one without a UITexture, is
			// skipped.
			Transform target = root.FindChild("MonsterPiece" + sortId.ToString("D2"));

			if (target == null)
			{
				continue;
			}

			UITexture texture = target.GetComponent<UITexture>();

			if (texture == null)
			{
				continue;
			}

			MonsterManager.SetMonsterChunkPartTexture(monsterId, sortId, texture);
		}
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		base.OnUpdateData(data, callback);
		
		if (data != null)
		{
			int monsterId = (int)data["monsterId"];
			List<int> sortIdList = (List<int>)data["sortIdList"];

			int count = MasterDataAssets.getMonsterChunkCount(monsterId);
			MonsterManager.SetMonsterChunkPartTexture(monsterId, 0, baseTexture);
			pieceNum.text = sortIdList.Count + "/" + count;

			foreach (int sortId in sortIdList)
			{
				Transform target = root.FindChild("MonsterPiece" + sortId.ToString("D2"));

				if (target == null)
				{
					continue;
				}

				UITexture texture = target.GetComponent<UITexture>();

				if (texture == null)
				{
					continue;
				}

				MonsterManager.SetMonsterChunkPartTexture(monsterId, sortId, texture);
			}
		}
	}
}
