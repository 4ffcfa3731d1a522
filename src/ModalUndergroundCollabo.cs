/*
 * Drives the collaboration variant of the additional-world modal. It gives the base class the
 * collabo gate, layer and stage data, a white normal fade, one fixed colour set and its own
 * opening steps. AddInit sets the logo, the trade button and the list icon, then chooses a special
 * or a default layout from GateInfo.ModalType. LayerId starts from the gate's current layer when
 * the layer data contains that layer. The trade button opens a coin exchange popup keyed by the
 * gate's exchange type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalUndergroundCollabo : ModalAdditionalWorldBase<CollaboGateInfo, CollaboLayerInfo, CollaboStageInfo>
{
	#region 変数

	[SerializeField]
	[Header("For Collabo")]
	protected UITexture LogoTexture;
	
	[SerializeField]
	protected UITexture BgTexture;
	
	[SerializeField]
	protected GameObject TradeButton;
	
	[SerializeField]
	protected UITexture TradeTexture;
	
	[SerializeField]
	protected UILabel TradeLabel;
	
	[SerializeField]
	protected UITexture ListTexture;

	[SerializeField]
	[Header("For Sp")]
	protected List<GameObject> DefaultButtonBgList;

	[SerializeField]
	protected List<UITexture> ButtonTextureList;

	[SerializeField]
	protected UITexture CollaboSpPlate;

	#endregion

	#region プロパティ

	protected override AdditionalWorldUtil.EventType EventType
	{
		get { return AdditionalWorldUtil.EventType.Collabo; }
	}	
	
	protected override int ListType
	{
		// The list layout comes from gate data, so GateInfo must be set before the base reads this
		// value.
		get { return GateInfo.ListPartType; }
	}	
	
	protected override Dictionary<int, CollaboGateInfo> GateDic
	{
		get
		{
			if(WorldData == null)
			{
				return null;
			}
			
			return WorldData.CollaboGateDic;
		}
	}
	
	protected override Dictionary<int, Dictionary<int, CollaboLayerInfo>> LayerDic
	{
		get
		{
			if(WorldData == null)
			{
				return null;
			}

			return WorldData.CollaboLayerDic;
		}
	}	
	
	protected override Dictionary<int, Dictionary<int, List<CollaboStageInfo>>> StageDic
	{
		get
		{
			if(WorldData == null)
			{
				return null;
			}
			
			return WorldData.CollaboStageDic;
		}
	}
	
	protected override string LayerListTitle
	{
		get { return UIManager.LocalizeKey("COLLABO_LAYER_LIST"); }
	}

	/// <summary>
	/// Cache behind LayerId; the setter overwrites it directly.
	/// </summary>
	private int? _LayerId = null;
	protected override int LayerId
	{
		get
		{
			if(_LayerId == null)
			{
				if(GateInfo != null)
				{
					var Id = GateInfo.NowLayerId;
					// Caches the gate's NowLayerId only when LayerDic holds it under EventId. For
					// example, if NowLayerId 3 is present, the getter returns 3. Otherwise it
					// returns 1 without caching and checks again on the next read.
					if(LayerDic.ContainsKey(EventId) && LayerDic[EventId].ContainsKey(Id))
					{
						_LayerId = Id;
					}
				}
			}

			return _LayerId ?? 1;
		}

		set
		{
			_LayerId = value;
		}
	}

	protected override string HelpUrl
	{
		get { return APIAgent.Instance.GetUrl(APIAgent.URL.URL_UNDERGROUND_COLLABO_HELP); }
	}		
	
	protected override string HelpTitle
	{
		get { return UIManager.LocalizeKey("COLLABO_QUEST_TEXT"); }
	}	
	
	protected override OverlayUndergroundfade.FADETYPE FadeType
	{
		get { return OverlayUndergroundfade.FADETYPE.NORMAL_FADE; }
	}
	
	protected override Color FadeColor
	{
		get { return Color.white; }
	}
	
	protected override Dictionary<string, Color> AttributeColor
	{
		get
		{
			if(_AttributeColor == null)
			{
				// The same colours are used for every gate, whatever AttributeId holds.
				_AttributeColor = new Dictionary<string, Color>()
				{	
					{ "_MainColor", new Color(0f, 0f, 0.5f, 1f) },
					{ "_Sub1Color", new Color(0f, 0.5f, 0f, 1f) },
					{ "_Sub2Color", new Color(0.5f, 0f, 0f, 1f) },
					{ "_SpecColor", Color.black },
					{ "_FogColor", Color.black }
				};
			}

			return _AttributeColor;
		}
	}

	protected override List<OpeningStatus> StatusList
	{
		get
		{
			return new List<OpeningStatus>() {
				OpeningStatus.Wait,
				OpeningStatus.CollaboFirstSubTuto,
				OpeningStatus.CollaboHelp,
				OpeningStatus.CollaboSecondSubTuto,
				OpeningStatus.Scroll,
				OpeningStatus.Release,
				OpeningStatus.Finish
			};
		}
	}

	#endregion // プロパティ
	
	#region 関数
	
	// 追加初期化
	protected override void AddInit()
	{
		SetupLogo();
		SetupTrade();
		SetupListButton();
		var ModalType = GateInfo.ModalType;
		// ModalType 1 selects the special layout; every other value gets the default one.
		if (ModalType == 1) {
			SetupSpObject ();
		} else {
			SetupDefault ();
		}
	}

	// 背景初期化
	protected override void SetupBg()
	{
		m_confirmBackground = AssetManager.Underground.GetTexture("Underground_QuestConfirm_Bg_Collabo");

		if(BgTexture == null)
		{
			return;
		}
		
		AssetManager.Underground.SetTexture(BgTexture, "Underground_bg_Collabo");
	}
	
	// ロゴの初期設定
	private void SetupLogo()
	{
		AssetManager.Underground.SetTexture(LogoTexture, "underground_collabo_logo_1");
	}		
	
	// トレード関連オブジェクトの初期設定
	private void SetupTrade()
	{
		// The trade button appears only when both the coin item id and the exchange type are
		// positive. For example, a CoinItemId of 0 hides it whatever ExchangeType holds.
		if(GateInfo.CoinItemId > 0 && GateInfo.ExchangeType > 0)
		{
			UIUtil.SetActive(TradeButton, true);			
			AssetManager.SetItemTexture(GateInfo.CoinItemId, TradeTexture);
			UIUtil.SetText(TradeLabel, UIUtil.ReplaceLine(GateInfo.ExchangeName));
		}
		else
		{
			UIUtil.SetActive(TradeButton, false);			
		}
	}		
	
	// リストボタンの初期設定
	private void SetupListButton()
	{
		AssetManager.Underground.SetTexture(ListTexture, "underground_icon_collabo1");
	}
	/// <summary>
	/// Special layout: hides the default button backgrounds and shows the texture buttons with the
	/// special image. When the layer can change, it also swaps the layer object for the special
	/// plate.
	/// </summary>
	private void SetupSpObject()
	{
		foreach (GameObject btn in DefaultButtonBgList) {
			UIUtil.SetActive (btn, false);
		}
		foreach (UITexture tex in ButtonTextureList) {
			UIUtil.SetActive (tex, true);
			SetTexture (tex , "Collabo_sp_btn");
		}
		if (CanLayerChange) {
			UIUtil.SetActive ( this.LayerObject, false );
			UIUtil.SetActive (CollaboSpPlate, true);
			SetTexture (CollaboSpPlate, "Collabo_sp_stage_plate");
		}
	}
	/// <summary>
	/// Default layout: does the reverse of SetupSpObject, so whichever branch AddInit takes, both
	/// sets of objects end up in a defined state.
	/// </summary>
	private void SetupDefault()
	{
		foreach (GameObject btn in DefaultButtonBgList) {
			UIUtil.SetActive (btn, true);
		}
		foreach (UITexture tex in ButtonTextureList) {
			UIUtil.SetActive (tex, false);
		}
		UIUtil.SetActive (CollaboSpPlate, false);
	}

	// コイン交換を開く
	public void OnTapCoinExchange()
	{
		var Dict = new Dictionary<string, object>();
		// The exchange type is passed to PopupTrade under the "Type" key.
		Dict.Add("Type", GateInfo.ExchangeType);
		UIManager.ShowModal("PopupTrade", Dict);
	}
	
	#endregion // 関数
}
