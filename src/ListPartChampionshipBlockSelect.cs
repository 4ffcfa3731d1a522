/*
 * Builds a numbered button for the championship block selection list. Initialize reads the block
 * number, the selected number and two callbacks, and highlights the button when its number equals
 * the selection. BlockOnTap sends the number to the parent under "block_num" and then runs the
 * hide callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartChampionshipBlockSelect : UICommonWidget
{

	//=========================================================================================================================================================
	// SetText
	[SerializeField] private UILabel number_label_;

	// SetIcon
	[SerializeField] private UISprite button_sprite_;
	[SerializeField] private UIButton button_;

	// member 
	private int block_num_;

	// コールバック関連
	private System.Action<Dictionary<string, object>> call_back_ = null; // 親の処理内でブロック番号に対する処理を行う
	private System.Action hide_call_back_ = null; // モーダルを閉じる処理

	// 選択時/非選択時のスプライト
	private const string active_button_sprite_ = "Button_Square_Alt";
	private const string non_button_sprite_ = "Button_Square_Normal";

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data == null)
		{
			return;
		}

		// A missing "number" defaults to 0, and a missing "select" also defaults to 0, so block 0
		// would show as selected.
		this.block_num_ = UIUtil.GetData<int>(data, "number", 0);
		this.call_back_ = UIUtil.GetData<System.Action<Dictionary<string, object>>>(data, "block_call_back", null);
		this.hide_call_back_ = UIUtil.GetData<System.Action>(data, "hide_call_back", null);

		// 選択状態の設定
		int select = UIUtil.GetData<int>(data, "select", 0);
		this.number_label_.text = this.block_num_.ToString();
		// For example, number 3 with select 3 gets the Alt sprite, while number 2 with select 3
		// gets the Normal sprite.
		if (this.block_num_ == select)
		{
			this.button_sprite_.spriteName = active_button_sprite_;
		}
		else
		{
			this.button_sprite_.spriteName = non_button_sprite_;
		}

		// ボタンにブロック番号を設定
		this.button_.ButtonValue = this.block_num_;
	}

	// ブロックが押された際の処理
	public void BlockOnTap()
	{
		// 親にブロックの通知
		var param = new Dictionary<string, object>();
		param.Add("block_num", block_num_);
		// Both callbacks are invoked directly, so Initialize must have received them before any
		// tap; the parent is notified before the modal closes.
		this.call_back_(param);

		// モーダルを閉じる
		this.hide_call_back_();
	}
}
