/*
 * Either confirms a crystal purchase or, when opened with result data, shows a ShopResult widget
 * straight away. In purchase mode, Confirm passes success and fail actions to the caller's API
 * callback and blocks closing until one of them runs. Success swaps the confirm UI for the result,
 * and failure closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupPurchaseConfirm : UIWindow {
	[SerializeField] List<UILabel> Details;
	[SerializeField] GameObject ConfirmUI;
	[SerializeField] UISprite CrystalSprite;
	[SerializeField] GameObject m_ShopResultContainer;
	[SerializeField] BoxCollider m_BorderCollider;
	int CrystalAmount;
	string Price;
	Action<Dictionary<string, object>> APICallBack;

	bool IsDummy;
	bool WaitAPI;
	int baseTotalCrystal;

	ShopResult Result;

	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb) {
		base.Initialize (data, cb);
		
		if( data.ContainsKey("CrystalResult") )
		{
		    // The starting total is the current StarPiece count unless the caller passes
		    // "BaseTotalCrystal".
		    baseTotalCrystal = masterDataManager.Instance.userDataInfo.StarPiece;
		    
		    if( data.ContainsKey( "BaseTotalCrystal" ) )
            {
		        baseTotalCrystal = (int)data["BaseTotalCrystal"];
		    }
			ConfirmUI.SetActive(false);

			WaitAPI = false;

			LoadShopResult();

			Result.ShowResult(
				ShopResult.RESULTTYPE.CRYSTAL,
				(int)data["CrystalResult"],
				baseTotalCrystal,
				EnableClose,
				true
				);
			return;
		}
		else if( data.ContainsKey("CrystalTopazResult") )
		{
			LoadShopResult();
			Result.ShowResult(
				UIUtil.GetData<ShopResult.ResultNum>(data, "crystalData"),
				UIUtil.GetData<ShopResult.ResultNum>(data, "topazData"),
				EnableClose
			);
			return;
		}

		// These keys are required in purchase mode; the direct casts throw if a key is missing or
		// has another type.
		CrystalAmount = (int)data["GetNow"];
		IsDummy = (bool)data["IsDummy"];
		Price = (string)data["Price"];
		APICallBack = (Action<Dictionary<string, object>>)data["APICB"];
		
		ShowPurchaseDetail();
	}

	void LoadShopResult()
	{
		// The result widget is loaded without a parent and then attached under the container; its
		// done action closes this popup.
		GameObject temp = UIManager.LoadCommonWidget("ShopResult", null, null).gameObject;
		Result = temp.GetComponent<ShopResult>();
		NGUITools.AddChildWithoutInstantiate(m_ShopResultContainer, temp);
		Result.OffsetDepth(10);
		Result.SetBoxCollider(m_BorderCollider);
		Result.RegisterDoneAction(Hide);
	}
	
	public override void OnFinal() {
		base.OnFinal ();
	}

	void ShowPurchaseDetail()
	{
		Details[0].text = CrystalAmount.ToString();
		Details[1].text = Price;
		// Three sprite tiers: 25 or less, 26 to 100, and above 100, so 60 uses the second sprite.
		if( CrystalAmount <= 25 ) CrystalSprite.spriteName = "Shop_crystal_001";
		else if( CrystalAmount <= 100 ) CrystalSprite.spriteName = "Shop_crystal_002";
		else CrystalSprite.spriteName = "Shop_crystal_003";
	}

	public void Confirm()
	{
		// Ignored while a purchase request is pending, so a double tap sends only one request.
		if( WaitAPI ) return;

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("IsDummy", IsDummy);
		param.Add("IsCrystal", true);
		Action SuccessIt = SuccessCB;
		param.Add("Success", SuccessIt);
		Action FailIt = FailCB;
		param.Add("Fail", FailIt);

		WaitAPI = true;
		APICallBack.Invoke(param);
	}

	void SuccessCB()
	{
		ConfirmUI.SetActive(false);
		WaitAPI = false;
		LoadShopResult();
		Result.ShowResult(
			ShopResult.RESULTTYPE.CRYSTAL,
			CrystalAmount,
			DataAgent.Instance.Crystal,
			EnableClose
			);
	}
	
	void FailCB()
	{
		WaitAPI = false;
		Hide();
	}

	/// <summary>
	/// Does nothing while the request is pending. Otherwise it enables outside-touch closing and,
	/// when PopupShop.AllDone is set, puts the shop back to DEACTIVE.
	/// </summary>
	public override void Hide() {
		if( WaitAPI )
			return;

		CloseOnOutsideTouch = true;
		if( PopupShop.AllDone )
		{
			PopupShop.STATE = PopupShop.SHOPSTATE.DEACTIVE;
			PopupShop.AllDone = false;
		}
		base.Hide ();
	}

	/// <summary>
	/// Passed to ShowResult as a callback, so outside taps can close the popup once the result has
	/// been shown.
	/// </summary>
	void EnableClose()
	{
		CloseOnOutsideTouch = true;
	}
}
