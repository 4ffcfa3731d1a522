/*
 * Shows a series-completion banner and name for the "SeriesId" in the data, and offers sound
 * effects and navigation to the divine palace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalDivinePalaceComplete : UIWindow
{
	[SerializeField]
	private UILabel m_seriesName;

	[SerializeField]
	private UITexture m_seriesBanner;

	private int m_seriesId;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// data must not be null, because ContainsKey is called on it directly.
		if (data.ContainsKey("SeriesId"))
		{
			m_seriesId = (int)data["SeriesId"];
			// Series come in groups of three that share one texture. For example, id 5 gives (4 /
			// 3) * 3 + 1 = 4.
			int firstSeriesId = (m_seriesId - 1) / 3 * 3 + 1;
			Texture seriesTexture = EventCompletion.LoadSeriesTexture(firstSeriesId);
			if (seriesTexture != null)
			{
				m_seriesBanner.mainTexture = seriesTexture;
				// Each texture stacks three rows, and UV y counts from the bottom. Id 4 (index 0)
				// gives y ≈ 0.667 for the top row, and id 5 (index 1) gives 1 − 0.333 − 0.333 ≈
				// 0.333. The Floor term keeps only the fractional part of the offset.
				float rowHeight = 0.33333334f;
				float rowOffset = rowHeight * (float)((m_seriesId - 1) % 3);
				rowOffset = 1f - rowHeight - (rowOffset - Mathf.Floor(rowOffset));
				m_seriesBanner.uvRect = new Rect(0f, rowOffset, 1f, rowHeight);
			}
			else
			{
				AssetManager.GeneralImages.SetTexture(m_seriesBanner, "Bnr_OrdealSeries_000", null);
			}
			EventCompletionSeriesData seriesData = masterDataManager.Instance.userCompletionData.GetSeriesData();
			if (seriesData != null)
			{
				EventCompletionSeriesItem seriesItem = seriesData.GetSeriesItem(m_seriesId);
				if (seriesItem != null)
				{
					m_seriesName.text = seriesItem.Description;
				}
			}
		}
	}

	public void OnClick_GoToDivinePalace()
	{
		EventCompletion.GoToDivinePalace();
	}

	public void PlaySoundEffect(int id)
	{
		// Only ids 0 and 1 play a sound, and any other id is silent.
		switch (id)
		{
		case 0:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENCOUNT_BOSS);
			break;
		case 1:
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_MISSION_CLEAR);
			break;
		}
	}
}
