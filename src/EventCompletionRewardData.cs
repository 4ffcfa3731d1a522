/*
 * Collects reward items from a JSON object whose keys are reward ids. Each key is parsed as an int
 * and its value becomes an EventCompletionRewardItem, and the list is sorted with the highest
 * RequiredAssetNum first. The query methods return either the completed but unclaimed items,
 * lowest requirement first, or the incomplete item with the smallest requirement.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Event completion reward data class
/// A group of reward items returned from the server.
/// </summary>
public class EventCompletionRewardData {

	//----------------------------------------------------------------------
	// Inner
	//----------------------------------------------------------------------
	public enum RewardStatus
	{
		/// <summary>
		/// Item statuses are cast straight from server integers, so 0 means INCOMPLETE, 1 COMPLETE,
		/// 2 RECEIVED and 3 CONTINUE.
		/// </summary>
		INCOMPLETE,
		COMPLETE,
		RECEIVED,
		CONTINUE,
	}
	
	//----------------------------------------------------------------------
	// Properties
	//----------------------------------------------------------------------
	public List<IRewardItem> RewardList
	{
		get; private set;
	}

	//----------------------------------------------------------------------
	// Constructor
	//----------------------------------------------------------------------
	public EventCompletionRewardData()
	{
		RewardList = new List<IRewardItem>();
	}

	public EventCompletionRewardData (JSONObject rewardJson)
	{
		RewardList = new List<IRewardItem>();

		if (rewardJson != null && rewardJson.keys!= null )
		{
			foreach (string key in rewardJson.keys) 
			{
				// A key that is not an integer makes int.Parse throw; the message is logged and
				// only that key is skipped, so the remaining keys are still read.
				try{
					EventCompletionRewardItem item = new EventCompletionRewardItem(int.Parse(key), rewardJson.GetJSONObject(key), null );
					// A key with a null value gives an item whose RewardId stays 0, and it is
					// dropped here together with any id of 0 or below.
					if (item.RewardId > 0){
						RewardList.Add(item);
					}
				}catch (Exception e) {
					Debug.LogError(e.Message);
				}
			}
			SortList();
		}
	}

	//----------------------------------------------------------------------
	// Util
	//----------------------------------------------------------------------
	public void AddRewardItem(EventCompletionRewardItem item)
	{
		// EventCompletionRewardItem does not override Equals, so this only stops the same instance
		// from being added twice. The list is not re-sorted after an add.
		if (!RewardList.Contains(item))
		{
			RewardList.Add(item);
		}
	}

	public void SortList()
	{
		RewardList.Sort(CompareRewardItemsDesc);
	}

	// Higher Num First
	private static int CompareRewardItemsDesc(IRewardItem item, IRewardItem other)
	{
		// The operands are swapped to get descending order: for item 500 and other 100,
		// 100.CompareTo(500) is negative, so 500 sorts first.
		return other.RequiredAssetNum.CompareTo(item.RequiredAssetNum);
	}
	// Lower Num First
	private static int CompareRewardItemsAscend(EventCompletionRewardItem item, EventCompletionRewardItem other)
	{
		return item.RequiredAssetNum.CompareTo(other.RequiredAssetNum);
	}

	/// <summary>
	/// Returns all unclaimed completion rewards
	/// Ordered by ascending rank...
	/// </summary>
	/// <returns>The unclaimed reward item list.</returns>
	public List<EventCompletionRewardItem> GetUnclaimedRewardItemList()
	{
		List<EventCompletionRewardItem> unclaimedList = new List<EventCompletionRewardItem>();

		// The loop casts each entry to EventCompletionRewardItem, so RewardList is expected to
		// hold only that type.
		foreach(EventCompletionRewardItem item in RewardList)
		{
			if (item.Status == RewardStatus.COMPLETE)
			{
				unclaimedList.Add(item);
			}
		}


		// Sorting ascending puts the nearest claim first, for example 100 before 500, which
		// reverses the list's stored order.
		unclaimedList.Sort(CompareRewardItemsAscend);
		return unclaimedList;
	}

	public EventCompletionRewardItem GetNextIncompleteRewardItem(){

		EventCompletionRewardItem returnItem = null;
		foreach(EventCompletionRewardItem item in RewardList)
		{
			if (item.Status == RewardStatus.INCOMPLETE)
			{
				// A linear scan keeps the strictly smallest requirement, so on a tie the earlier
				// item in list order wins. The method returns null when no item is INCOMPLETE.
				if( returnItem == null ){
					returnItem = item;
				}else{
					if ( item.RequiredAssetNum < returnItem.RequiredAssetNum ){
						returnItem = item;
					}
				}
			}
		}
		return returnItem;
	}
	
	//----------------------------------------------------------------------
	// Debug
	//----------------------------------------------------------------------
	public override string ToString ()
	{
		string rewards = string.Empty;
		foreach(EventCompletionRewardItem item in RewardList)
		{
			rewards += item.ToString() + "\n";
		}
		return "Reward Data -> " + rewards;
	}
}
