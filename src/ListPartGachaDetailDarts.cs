/*
 * Fills a fixed set of drop-item slots for a darts gacha detail from the gacha's bonus items and
 * writes the round number into the drop title. It can also pop in a scale tween on the slot that
 * matches the newest bonus count. Initialize resolves the items and BuildUI lays them out. Two
 * static fields, shared by every instance, decide whether the tween plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailDarts : ListPartGachaDetailBase
{
	public List<AssetData> TW_bonusItems = new List<AssetData>();

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UIGrid DropGridView;

	[SerializeField]
	private UIPanel DropPanel;

	[SerializeField]
	private List<DropItemObject> m_DropItemObjects;

	[SerializeField]
	private List<UILabel> m_DropItemLabels;

	[SerializeField]
	private UILabel m_DropTitleLabel;

	[SerializeField]
	private List<GameObject> m_TweenTargets;

	[SerializeField]
	private List<GameObject> m_StarEffects;

	private List<DropItem> Items;

	private bool m_isMulti;

	/// <summary>
	/// Set elsewhere to request the tween. Initialize clears it after reading it, so it applies to
	/// one build only.
	/// </summary>
	public static bool IsShowAnimation = false;

	/// <summary>
	/// Bonus item count from the last build, shared across instances. The tween plays only when the
	/// current count differs from it.
	/// </summary>
	public static int OldCount = 0;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data != null)
		{
			if (m_gachaList != null && m_gachaList.TW_Darts_bonusItems != null)
			{
				TW_bonusItems = m_gachaList.TW_Darts_bonusItems;
			}
			Items = PvPSystem.Instance.PvPStageDataObject.TWGetDropItemList(TW_bonusItems);
			m_isMulti = false;
		}
		BuildUI();
		if (IsShowAnimation)
		{
			// Example: with OldCount 2 and three bonus items now, m_TweenTargets[2] is tweened and
			// OldCount becomes 3.
			if (TW_bonusItems != null && TW_bonusItems.Count > 0 && OldCount != TW_bonusItems.Count)
			{
				OldCount = TW_bonusItems.Count;
				SetActiveTween(m_TweenTargets[TW_bonusItems.Count - 1].gameObject);
			}
			IsShowAnimation = false;
		}
		else if (TW_bonusItems != null)
		{
			OldCount = TW_bonusItems.Count;
		}
	}

	public void SetActiveTween(GameObject obj)
	{
		obj.SetActive(true);
		TweenScale tweenScale = obj.AddComponent<TweenScale>();
		tweenScale.duration = 1f;
		tweenScale.delay = 0.5f;
		tweenScale.from = Vector3.zero;
		tweenScale.to = Vector3.one;
		tweenScale.enabled = true;
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
		// The tween component destroys itself when it finishes, so a later call adds a fresh one
		// instead of stacking on an old one.
		EventDelegate.Set(tweenScale.onFinished, delegate
		{
			UnityEngine.Object.Destroy(tweenScale);
		});
	}

	private void BuildUI()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("DropItem", Items[i]);
			dictionary.Add("IsMulti", m_isMulti);
			// The slot, label and star-effect lists are indexed in step with Items, so each needs
			// at least Items.Count entries.
			m_DropItemObjects[i].Initialize(dictionary, null);
			m_DropItemObjects[i].setTouchenabled(true);
			m_DropItemObjects[i].UpdateData(dictionary, null);
			UIUtil.SetActive(m_DropItemLabels[i].gameObject, false);
			if (Items[i].AssetCategory == AssetData.CATEGORY.MONSTER_CHUNK)
			{
				StartCoroutine(DisplayAfterTransition(m_StarEffects[i]));
			}
		}
		SetPanelDepthByParent(DropPanel, 1);
		if (m_gachaList != null)
		{
			m_DropTitleLabel.text = $"第{m_gachaList.TW_Darts_round}輪";
		}
	}

	private IEnumerator DisplayAfterTransition(GameObject gameObject)
	{
		if (gameObject == null)
		{
			yield break;
		}
		while (UIManager.Internal.TransitionManager.IsTransitioning)
		{
			yield return null;
		}
		// Checked again after the wait because the object may have been destroyed while the
		// transition ran.
		if (gameObject == null)
		{
			yield break;
		}
		UIUtil.SetActive(gameObject, true);
	}
}
