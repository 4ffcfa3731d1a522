/*
 * Shows a mana purchase result, with the mode chosen in Initialize from the data keys. Tutorial
 * mode (TutorialCallBack) and quick mode (QuickMode) go straight to the result. The normal mode
 * displays the crystal cost and mana amount, and Confirm passes success and failure actions to the
 * caller's APICB callback. WaitAPI blocks both Confirm and Hide while a request or the tutorial
 * result is pending. The ShopResult widget is created on first use under the container and hides
 * this window when it finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupShopExchange : UIWindow
{
	//表示
	[SerializeField]
	private List<UILabel> Details;
	[SerializeField]
	private GameObject ConfirmUI;

	//リザルト
	private ShopResult Result;
	[SerializeField]
	private GameObject m_ShopResultContainer;

	//引数
	[SerializeField]
	private UISprite ManaSprite;
	
	[SerializeField]
	private UILabel ResultTitle;
	/// <summary>
	/// Set only in tutorial mode. When non-empty, it replaces the ShopResult title at the moment
	/// the widget is created.
	/// </summary>
	private string m_shopResultTitle = string.Empty;
	
	private int ManaAmount;
	private int CrystalAmount;
	private Action<Dictionary<string, object>> APICallBack;
	/// <summary>
	/// Passed through unchanged to APICallBack as "IsDummy".
	/// </summary>
	private bool IsDummy;
	private bool WaitAPI;

    //コールバック
	private Action TutorialCallBack;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb){
        base.Initialize(data, cb);
		// Tutorial mode is checked first, so data holding both keys uses it, and it returns before
		// Crystal, Mana or APICB are read.
		if(data.ContainsKey("TutorialCallBack")){
			TutorialCallBack = (Action)data["TutorialCallBack"];
			m_shopResultTitle = UIUtil.GetData<string>(data, "ShopResultTitle", string.Empty);
			TutorialManaGetMode();
			return;
		}
        if (data.ContainsKey("QuickMode"))
        {
            // Quick mode needs only the "Mana" key and never sets APICallBack, so Confirm is not
            // usable in this mode.
            ManaAmount = (int)data["Mana"];
            ManaQuickBuyMode();
            return;
        }
		CrystalAmount = (int)data["Crystal"];
		ManaAmount = (int)data["Mana"];
		
		Details[0].text = CrystalAmount.ToString();
		// The n0 format groups thousands, so 120000 is shown as "120,000" under an English
		// culture.
		Details[1].text = string.Format("{0:n0}",ManaAmount);
        
		//マナピック
		if(ManaAmount <= 30000){
			// Up to 30000 uses the small sprite, up to 100000 the middle one, and anything larger
			// the large one. For example, 50000 picks mana_middle.
			ManaSprite.spriteName = "mana_small";
		}else if(ManaAmount <= 100000){
			ManaSprite.spriteName = "mana_middle";
		}else{
			ManaSprite.spriteName = "mana_large";
		}
		
		// Normal mode requires "IsDummy" and "APICB" in the data, because these casts do not check
		// whether the keys exist.
		IsDummy = (bool)data["IsDummy"];
		APICallBack = (Action<Dictionary<string, object>>)data["APICB"];
    }

	private void LoadShopResult(){
		// The widget is created only once, so the title is applied only on this first call. The
		// tutorial path sets m_shopResultTitle before reaching here.
		if(Result == null){
			GameObject Instance = UIManager.LoadCommonWidget("ShopResult", null).gameObject;
			Result = Instance.GetComponent<ShopResult>();
			
			//子供にする
			NGUITools.AddChildWithoutInstantiate(m_ShopResultContainer, Instance);
			// Depth is offset so the result draws above the window's own widgets.
			Result.OffsetDepth(10);
			
			
			//見えなくするアクション登録
			Result.RegisterDoneAction(Hide);
			if(m_shopResultTitle.Equals(string.Empty) == false){
				Result.SetTitle(m_shopResultTitle);
			}
		}
	}

    public override void OnFinal()
    {
        base.OnFinal();
    }
	
	public void Confirm(){
		// Repeated taps are ignored until SuccessCB or FailCB clears the flag.
		if(WaitAPI){
			return;
		}
		//通常処理
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("IsDummy", IsDummy);
		args.Add("IsCrystal", false);
		Action SuccessAction = SuccessCB;
		args.Add("Success", SuccessAction);
		Action FailAction = FailCB;
		args.Add("Fail", FailAction);
		
		// The flag is set before the call, so a callback that runs SuccessCB or FailCB
		// synchronously still ends with WaitAPI false.
		WaitAPI = true;
		//通信へ
		APICallBack(args);
		
		return;
	}
	
	private void SuccessCB(){
		ConfirmUI.SetActive(false);
		WaitAPI = false;
		LoadShopResult();
		
		// Shows ManaAmount beside the current Gamemoney, and closing by outside touch is allowed
		// only after the result finishes.
		Result.ShowResult(ShopResult.RESULTTYPE.MANA, ManaAmount, masterDataManager.Instance.userDataInfo.Gamemoney, EnableClose);
	}
	
	private void EnableClose(){
		//タッチで閉じれるようにする
		CloseOnOutsideTouch = true;
	}
	
	private void FailCB(){
		WaitAPI = false;
		Hide();
	}
	
	public override void Hide(){
		// Hide is refused while waiting. FailCB clears WaitAPI before calling Hide so that it goes
		// through.
		if(WaitAPI){
			return;
		}
		GameSoundManager.Instance.stopLoopSe();
		// The tutorial callback runs on every Hide that gets past the wait check.
		if(TutorialCallBack != null){
	        TutorialCallBack();
	    }
		base.Hide();
	}
	
	private void TutorialManaGetMode(){
		string ManaTitleMessage = string.Empty;
		
		ConfirmUI.SetActive(false);
		// The title comes from the window data if present, otherwise from a localized key.
		if(m_data.ContainsKey("ManaTitleMessage")){
			ManaTitleMessage = (string)m_data["ManaTitleMessage"];
		}else{
			ManaTitleMessage = UIManager.LocalizeKey("MANYAN_MANA_GET");
		}
		ResultTitle.text = ManaTitleMessage;
		TutorialManager.Instance.IsTutorialMana = false;
		// WaitAPI stays true while the tutorial result plays, blocking Hide until the completion
		// delegate clears it.
		WaitAPI = true;
		int n_manaGetNum = 0;
		// The amount shown is ManaGetNum when given, otherwise the "money" constant from master
		// data.
		if(m_data.ContainsKey("ManaGetNum") == true){
			n_manaGetNum = (int)m_data["ManaGetNum"];
		}else{
			n_manaGetNum = MasterDataAssets.GetConstantNumber("money").Value;
		}
		
		LoadShopResult();
		Result.ShowResult(ShopResult.RESULTTYPE.MANA, n_manaGetNum, masterDataManager.Instance.userDataInfo.Gamemoney, delegate {WaitAPI = false;});
	}

    /// <summary>
    /// マナのクイック購入モード
    /// </summary>
    private void ManaQuickBuyMode()
    {
        ConfirmUI.SetActive(false);
        LoadShopResult();

        Result.ShowResult(ShopResult.RESULTTYPE.MANA, ManaAmount, masterDataManager.Instance.userDataInfo.Gamemoney, EnableClose);
    }
}
