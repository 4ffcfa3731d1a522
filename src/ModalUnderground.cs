/*
 * Drives the underground variant of the additional-world modal. It hands the base class the
 * underground gate, layer and stage dictionaries, the help and fade settings and the order of
 * opening steps. On init it picks a logo sprite and a logo tint from AttributeId. When the base
 * calls SetupBg, it loads shared background and mask textures into two UITextures and writes one
 * of five colour sets into their materials. Every update then moves the background root so it
 * follows the slider between two screen markers. The colour lookups are cached on first read, so
 * AttributeId must already be set when AddInit or SetupBg first runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class ModalUnderground : ModalAdditionalWorldBase<UndergroundGateInfo, UndergroundLayerInfo, UndergroundStageInfo>
{

	#region 変数

	/// <summary>
	/// Root widget whose height sets the scroll range; UpdateBgPosition rewrites its local position
	/// on every update.
	/// </summary>
	[SerializeField]
	[Header("For Underground")]
	protected UIWidget BgBase;

	[SerializeField]
	protected UITexture BgTextureTop;

	[SerializeField]
	protected UITexture BgTextureBottom;

	[SerializeField]
	private UISprite LogoSprite;

	[SerializeField]
	private UISprite LogoBaseSprite;

	/// <summary>
	/// ScreenTop and ScreenBottom are markers whose local y values bound how far the background
	/// travels (see BgLimitTop and BgLimitBottom).
	/// </summary>
	[SerializeField]
	private GameObject ScreenTop;

	[SerializeField]
	private GameObject ScreenBottom;

	/// <summary>
	/// One logo tint for each AttributeId value from 1 to 5, chosen in LogoBaseColor.
	/// </summary>
	[Header("For Logo")]
	[SerializeField]
	private Color FireLogoColor;

	[SerializeField]
	private Color WaterLogoColor;

	[SerializeField]
	private Color WoodLogoColor;

	[SerializeField]
	private Color LightLogoColor;

	[SerializeField]
	private Color DarkLogoColor;

	/// <summary>
	/// Five material colours per attribute value; the suffix _1 to _5 is the AttributeId case for
	/// which AttributeColor copies them.
	/// </summary>
	[Header("For Fire")]
	[SerializeField]
	private Color MainColor_1;

	[SerializeField]
	private Color Sub1Color_1;

	[SerializeField]
	private Color Sub2Color_1;

	[SerializeField]
	private Color SpecColor_1;

	[SerializeField]
	private Color FogColor_1;

	[Header("For Water")]
	[SerializeField]
	private Color MainColor_2;

	[SerializeField]
	private Color Sub1Color_2;

	[SerializeField]
	private Color Sub2Color_2;

	[SerializeField]
	private Color SpecColor_2;

	[SerializeField]
	private Color FogColor_2;

	[Header("For Wood")]
	[SerializeField]
	private Color MainColor_3;

	[SerializeField]
	private Color Sub1Color_3;

	[SerializeField]
	private Color Sub2Color_3;

	[SerializeField]
	private Color SpecColor_3;

	[SerializeField]
	private Color FogColor_3;

	[Header("For Light")]
	[SerializeField]
	private Color MainColor_4;

	[SerializeField]
	private Color Sub1Color_4;

	[SerializeField]
	private Color Sub2Color_4;

	[SerializeField]
	private Color SpecColor_4;

	[SerializeField]
	private Color FogColor_4;

	[Header("For Dark")]
	[SerializeField]
	private Color MainColor_5;

	[SerializeField]
	private Color Sub1Color_5;

	[SerializeField]
	private Color Sub2Color_5;

	[SerializeField]
	private Color SpecColor_5;

	[SerializeField]
	private Color FogColor_5;

	#endregion



	#region プロパティ

	/// <summary>
	/// Keys match AttributeId values; any other id has no entry, so the logo sprite name becomes
	/// empty.
	/// </summary>
	private static readonly Dictionary<int, string> LogoSpriteNameDic = new Dictionary<int, string>()
	{
		{ 1, "underground_logo_text_1" },
		{ 2, "underground_logo_text_2" },
		{ 3, "underground_logo_text_3" },
		{ 4, "underground_logo_text_4" },
		{ 5, "underground_logo_text_5" },
	};

	private string LogoSpriteName
	{
		get
		{
			if(LogoSpriteNameDic == null)
			{
				return string.Empty;
			}

			if(LogoSpriteNameDic.ContainsKey(AttributeId) == false)
			{
				return string.Empty;
			}

			return LogoSpriteNameDic[AttributeId];
		}
	}

	/// <summary>
	/// Backing cache for LogoBaseColor. It stays null when AttributeId is outside 1 to 5, so such
	/// ids re-run the switch on every read and fall back to white.
	/// </summary>
	private Color? _LogoBaseColor;
	private Color LogoBaseColor
	{
		get
		{
			// The colour is computed only once, so a later change of AttributeId does not refresh
			// the cached value.
			if(_LogoBaseColor == null)
			{
				switch(AttributeId)
				{
				case 1:
					_LogoBaseColor = FireLogoColor;
					break;

				case 2:
					_LogoBaseColor = WaterLogoColor;
					break;

				case 3:
					_LogoBaseColor = WoodLogoColor;
					break;

				case 4:
					_LogoBaseColor = LightLogoColor;
					break;

				case 5:
					_LogoBaseColor = DarkLogoColor;
					break;
				}
			}

			return _LogoBaseColor ?? Color.white;
		}
	}

	protected override Dictionary<string, Color> AttributeColor
	{
		get
		{
			// Built once into the base class cache. An AttributeId outside 1 to 5 leaves it null,
			// which SetupBg treats as "apply no colours".
			if(_AttributeColor == null)
			{
				switch(AttributeId)
				{
				case 1:
					// The keys are shader property names; SetupBg writes only those that a
					// material reports having.
					_AttributeColor = new Dictionary<string, Color>()
					{	
						{ "_MainColor", MainColor_1 },
						{ "_Sub1Color", Sub1Color_1 },
						{ "_Sub2Color", Sub2Color_1 },
						{ "_SpecColor", SpecColor_1 },
						{ "_FogColor", FogColor_1 }
					};
					break;
				case 2:
					_AttributeColor = new Dictionary<string, Color>()
					{	
						{ "_MainColor", MainColor_2 },
						{ "_Sub1Color", Sub1Color_2 },
						{ "_Sub2Color", Sub2Color_2 },
						{ "_SpecColor", SpecColor_2 },
						{ "_FogColor", FogColor_2 }
					};
					break;
				case 3:
					_AttributeColor = new Dictionary<string, Color>()
					{	
						{ "_MainColor", MainColor_3 },
						{ "_Sub1Color", Sub1Color_3 },
						{ "_Sub2Color", Sub2Color_3 },
						{ "_SpecColor", SpecColor_3 },
						{ "_FogColor", FogColor_3 }
					};
					break;
				case 4:
					_AttributeColor = new Dictionary<string, Color>()
					{	
						{ "_MainColor", MainColor_4 },
						{ "_Sub1Color", Sub1Color_4 },
						{ "_Sub2Color", Sub2Color_4 },
						{ "_SpecColor", SpecColor_4 },
						{ "_FogColor", FogColor_4 }
					};
					break;
				case 5:
					_AttributeColor = new Dictionary<string, Color>()
					{	
						{ "_MainColor", MainColor_5 },
						{ "_Sub1Color", Sub1Color_5 },
						{ "_Sub2Color", Sub2Color_5 },
						{ "_SpecColor", SpecColor_5 },
						{ "_FogColor", FogColor_5 }
					};
					break;
				}
			}

			return _AttributeColor;
		}
	}

	private int BgHeight
	{
		get
		{
			if(BgBase == null)
			{
				return 0;
			}

			return BgBase.height;
		}
	}

	private float BgLimitTop
	{
		get
		{
			if(ScreenTop == null)
			{
				return 0f;
			}

			return ScreenTop.transform.localPosition.y;
		}
	}

	private float BgLimitBottom
	{
		get
		{
			if(ScreenBottom == null)
			{
				return 0f;
			}

			// The bottom limit is the background height offset by the bottom marker's y. For
			// example, a height of 2000 with the marker at y -600 gives 1400. The top limit is
			// just the top marker's y.
			return BgHeight + ScreenBottom.transform.localPosition.y;
		}
	}

	protected override AdditionalWorldUtil.EventType EventType
	{
		get { return AdditionalWorldUtil.EventType.Underground; }
	}

	protected override int ListType
	{
		// Underground always reports list type 0, while the collabo variant reads its list type
		// from gate info.
		get { return 0; }
	}

	protected override Dictionary<int, UndergroundGateInfo> GateDic		
	{
		get
		{
			// A null WorldData yields null dictionaries instead of throwing, and the base class
			// receives that null.
			if(WorldData == null)
			{
				return null;
			}
			return WorldData.UndergroundGateDic;
		}
	}

	protected override Dictionary<int, Dictionary<int, UndergroundLayerInfo>> LayerDic	
	{
		get
		{
			if(WorldData == null)
			{
				return null;
			}
			return WorldData.UndergroundLayerDic;
		}
	}

	protected override Dictionary<int, Dictionary<int, List<UndergroundStageInfo>>> StageDic
	{
		get
		{
			if(WorldData == null)
			{
				return null;
			}
			return WorldData.UndergroundStageDic;
		}
	}

	protected override string LayerListTitle
	{
		get { return UIManager.LocalizeKey("UNDERGROUND_LIST"); }
	}

	protected override string HelpUrl
	{
		get { return APIAgent.Instance.GetUrl(APIAgent.URL.URL_UNDERGROUND_HELP); }
	}

	protected override string HelpTitle
	{
		get { return UIManager.LocalizeKey("UNDERGROUND_HELP_TITLE"); }
	}

	protected override OverlayUndergroundfade.FADETYPE FadeType
	{
		get { return OverlayUndergroundfade.FADETYPE.TOP_BOTTOM_FADE; }
	}

	protected override Color FadeColor
	{
		get { return Color.black; }
	}

	/// <summary>
	/// A new list is built on every read. Its entries give the order of opening steps, from Wait
	/// through the tutorials, help, scroll and release to Finish.
	/// </summary>
	protected override List<OpeningStatus> StatusList
	{
		get
		{
			return new List<OpeningStatus>() {
				OpeningStatus.Wait,
				OpeningStatus.FirstSubTuto,
				OpeningStatus.Help,
				OpeningStatus.FirstClearSubTuto,
				OpeningStatus.SecondSubTuto,
				OpeningStatus.Scroll,
				OpeningStatus.Release,
				OpeningStatus.Finish,
			};
		}
	}

	#endregion // プロパティ



	#region 関数

	// 追加初期化
	protected override void AddInit()
	{
		SetupLogo();
		SetupLogoBase();
	}

	// 更新
	protected override void OnUpdate()
	{
		UpdateBgPosition();
	}

	// 背景のスクロール同期
	private void UpdateBgPosition()
	{
		if(Slider == null)
		{
			return;
		}

		// Slider.value drives the easing from BgLimitTop toward BgLimitBottom, so the background
		// scrolls in step with the list slider.
		var BgPosY = UIUtil.Ease(UIUtil.Easing.Linear, BgLimitTop, BgLimitBottom, Slider.value);
		BgBase.transform.localPosition = new Vector3(0f, BgPosY, 0f);
	}

	// ロゴの初期設定
	private void SetupLogo()
	{
		if(LogoSprite == null)
		{
			return;
		}

		LogoSprite.spriteName = LogoSpriteName;
	}

	// ロゴベースの初期設定
	private void SetupLogoBase()
	{
		if(LogoBaseSprite == null)
		{
			return;
		}

		LogoBaseSprite.color = LogoBaseColor;
	}

	// 背景初期化
	protected override void SetupBg()
	{
		// Assigned before the widget checks, so the confirm background is set even when the top or
		// bottom texture widget is missing.
		m_confirmBackground = AssetManager.Underground.GetTexture("Underground_QuestConfirm_Bg");

		if(BgTextureTop == null || BgTextureBottom == null)
		{
			return;
		}

		// テクスチャの読み込み
		var BgTexture = AssetManager.Underground.GetTexture("Underground_bg");
		var MaskTexture = AssetManager.Underground.GetTexture("Underground_mask");
		if(BgTexture == null || MaskTexture == null)
		{
			return;
		}

		// Both halves share the same background and mask textures; only their materials receive
		// colours below.
		BgTextureTop.mainTexture = BgTexture;
		BgTextureTop.subTexture  = MaskTexture;
		BgTextureBottom.mainTexture = BgTexture;
		BgTextureBottom.subTexture  = MaskTexture;

		// Material
		var TopMaterial    = BgTextureTop.material;
		var BottomMaterial = BgTextureBottom.material;
		if(TopMaterial == null || BottomMaterial == null)
		{
			return;
		}

		if(AttributeColor == null)
		{
			return;
		}

		// 指定した色を適応
		foreach(var Color in AttributeColor)
		{
			// Each material is checked on its own, so a shader without one of the five properties
			// simply keeps its own value.
			if(TopMaterial.HasProperty(Color.Key) == true)
			{
				TopMaterial.SetColor(Color.Key, Color.Value);
			}

			if(BottomMaterial.HasProperty(Color.Key) == true)
			{
				BottomMaterial.SetColor(Color.Key, Color.Value);
			}
		}
	}

	#endregion // 関数
}
