/*
 * Displays monster piece icons in one of two layouts, an R6 group or an R8 group. Initialize and
 * OnUpdateData both read the same keys from the data dictionary into the private fields and then
 * call ShowPieces. ShowPieces picks the group from PieceType, activates it, lets SetTexture fill
 * its icons and label, and then sets the group's empty texture. Every PieceType other than R6,
 * CHUNK included, takes the R8 path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetMonsterPiece : UICommonWidget
{
	// inspector

	[SerializeField]
	private GameObject                  R6;
	[SerializeField]
	private GameObject                  R8;
	[SerializeField]
	private UITexture                   R6Empty;
	[SerializeField]
	private UITexture                   R8Empty;
	[SerializeField]
	private List<GameObject>            R6Icons;
	[SerializeField]
	private List<GameObject>			R8Icons;
	[SerializeField]
	private UILabel						R6Label;
	[SerializeField]
	private UILabel						R8Label;

	// private

	private PIECETYPE                   PieceType;
	private int                         UniqueID;
	private bool                        Unique;
	private int                         MonsterID;
	/// <summary>
	/// Zero-based icon indexes shown when Unique is false; a missing key gives an empty list, so no
	/// icons are shown.
	/// </summary>
	private List<int>                   SortID;

	// method

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		if (data != null)
		{
			this.PieceType = (PIECETYPE) (data.ContainsKey("Type") ? (int) data["Type"] : 0);
			this.UniqueID = data.ContainsKey("UniqueID") ? (int) data["UniqueID"] : 0;
            this.Unique = data.ContainsKey("Unique") ? (bool)data["Unique"] : false;
			this.MonsterID = data.ContainsKey("MonsterID") ? (int) data["MonsterID"] : 0;
			this.SortID = data.ContainsKey("SortID") ? (List<int>) data["SortID"] : new List<int>();

			this.ShowPieces();
		}
	}

	private void ShowPieces()
	{
		if (this.PieceType == PIECETYPE.R6)
		{
			this.R6.SetActive(true);
			this.SetTexture(this.R6Icons, this.R6Label);

			// When Unique, the empty texture gets chunk part 0, otherwise the complete monster
			// texture; the R8 branch below does the same.
			if (this.Unique)
			{
				MonsterManager.SetMonsterChunkPartTexture(this.MonsterID, 0, this.R6Empty);
			}
			else
			{
				MonsterManager.SetMonsterCompleteTexture(this.MonsterID, this.R6Empty);
			}
		}
		else
		{
			this.R8.SetActive(true);
			this.SetTexture(this.R8Icons, this.R8Label);

			if (this.Unique)
			{
				MonsterManager.SetMonsterChunkPartTexture(this.MonsterID, 0, this.R8Empty);
			}
			else
			{
				MonsterManager.SetMonsterCompleteTexture(this.MonsterID, this.R8Empty);
			}
		}
	}

	private void SetTexture(List<GameObject> Icons, UILabel Label)
	{
		if (this.Unique)
		{
			// UniqueID is one-based here: UniqueID 3 activates Icons[2], and the label becomes the
			// localized title followed by the text for key MONSTER_PIECE_NUMBER_NAME_3.
			Icons[this.UniqueID - 1].SetActive(true);

			var title = UIManager.LocalizeKey("ITEM_MONSTER_PIECE", "かけら");
			var number = UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + this.UniqueID, string.Empty);
			Label.text = title + number;

			MonsterManager.SetMonsterChunkPartTexture(this.MonsterID, this.UniqueID, Icons[this.UniqueID - 1].GetComponent<UITexture>());
		}
		else
		{
            Label.text = string.Empty;

			// Every icon is hidden first so that only the SortID entries stay visible; for
			// example, SortID {0, 2} leaves icons 0 and 2 on.
			for (int i = 0; i < Icons.Count; i++)
			{
				Icons[i].SetActive(false);
			}
				
			for (int i = 0; i < this.SortID.Count; i++)
			{
				Icons[this.SortID[i]].SetActive(true);
				MonsterManager.SetMonsterChunkPartTexture(this.MonsterID, this.SortID[i], Icons[this.SortID[i]].GetComponent<UITexture>());
			} 
		}
	}

    /// <summary>
    /// Parses the same keys as Initialize; a null data leaves the fields and the display unchanged.
    /// </summary>
    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		base.OnUpdateData(data, callback);

		if (data != null)
		{
			this.PieceType = (PIECETYPE) (data.ContainsKey("Type") ? (int) data["Type"] : 0);
			this.UniqueID = data.ContainsKey("UniqueID") ? (int) data["UniqueID"] : 0;
            this.Unique = data.ContainsKey("Unique") ? (bool)data["Unique"] : false;
			this.MonsterID = data.ContainsKey("MonsterID") ? (int) data["MonsterID"] : 0;
			this.SortID = data.ContainsKey("SortID") ? (List<int>) data["SortID"] : new List<int>();

			this.ShowPieces();
		}
	}

	// class, enum

	public enum PIECETYPE
	{
		R6,
		R8,
		CHUNK,
		/// <summary>
		/// These aliases share values: PLATE and Six equal R6 (0), and Twelve equals CHUNK (2).
		/// </summary>
		PLATE = R6,
		Six = PLATE,
		Twelve = CHUNK,
	}
}
