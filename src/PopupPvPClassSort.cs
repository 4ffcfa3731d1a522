/*
 * Builds a popup with one button per PvP class ID in ascending order and returns the tapped ID to
 * the caller. Initialize creates the buttons, and each button's click delegate calls ClassSelect
 * with that button's ID. ClassSelect plays a sound, stores the ID under "SelectClass" in the
 * return data and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupPvPClassSort : UIWindow
{
	#region UnityEditor fields

	[SerializeField]
	private GameObject TableView;
	[SerializeField]
	private GameObject ListPartClassSort;

	#endregion

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		LoadClassButtons();
	}

	public override void Hide()
	{
		base.Hide();
	}
	public void ClassSelect(int Class)
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		AddToReturnData("SelectClass", Class);
		base.Hide();
	}
	private void LoadClassButtons()
	{
		int[] classList = PvPSystem.Instance.ClassList;

		if (classList == null)
		{
			return;
		}

		// Sorts the array returned by ClassList in place, so the buttons are added in ascending ID
		// order; for example {5, 1, 3} gives buttons 1, 3, 5.
		Array.Sort(classList);
		foreach (var id in classList)
		{
			GameObject button = NGUITools.AddChild(TableView, ListPartClassSort);
			button.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			button.GetComponent<UIButton>().ButtonValue = id;
			List<global::EventDelegate> callback = new List<global::EventDelegate>();
			EventDelegate ClassSelectDelegate = new EventDelegate();
			ClassSelectDelegate.Set(this, "ClassSelect");
			// Binds the ID as the delegate's only argument, so the shared ClassSelect handler
			// receives the value of the button that was tapped.
			ClassSelectDelegate.parameters[0] = new EventDelegate.Parameter(button.GetComponent<UIButton>().ButtonValue);
			callback.Add(ClassSelectDelegate);
			button.GetComponent<UIButton>().onClick = callback;
			SetClassButton(id , button);
		}
		TableView.GetComponent<UITable>().Reposition();
	}

	private void SetClassButton(int index ,GameObject button)
	{
		// Walks every descendant depth-first, not just the direct children, so a RankIcon nested
		// at any depth gets the class icon.
		foreach (Transform n in button.transform)
		{
			if (n.name == "RankIcon")
			{
				UISprite _icon = n.GetComponent<UISprite>();
				if (_icon != null)
				{
					PvPUserClassInfo.SetupClassIcon(_icon, index);
				}
			}
			SetClassButton(index, n.gameObject);
		}
	}
}
