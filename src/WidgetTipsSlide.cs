/*
 * Shows one page of a slide-style help widget and supplies the page data for each help topic.
 * Initialize passes a data dictionary to the base class, and Setup then reads the page's title,
 * image name, description, movie URL and callbacks back through GetData. Setup fills the labels
 * and texture and chooses which of the four buttons to show from the HasNext, HasPrev and
 * CustomAction values. Each tap handler runs its button's callback once, guarded by the shared
 * IsButtonPressed latch. The static GetSlideHelpParam turns a SLIDE_TYPE into a freshly built list
 * of per-page dictionaries carrying the same keys that the instance properties read.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetTipsSlide : UICommonWidget
{
	/// <summary>
	/// Stored under the "WidgetName" key of every page dictionary built by the static properties
	/// below.
	/// </summary>
	public const string SELFNAME = "WidgetTipsSlide";

	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UITexture ImageTexture;
	[SerializeField]
	private UILabel DescriptionLabel;
	[SerializeField]
	private GameObject CenterNegaButton;
	[SerializeField]
	private UILabel CenterNegaButtonLabel;
	[SerializeField]
	private GameObject RightButton;
	[SerializeField]
	private UILabel RightButtonLabel;
	[SerializeField]
	private GameObject LeftButton;
	[SerializeField]
	private UILabel LeftButtonLabel;
	[SerializeField]
	private GameObject RightNegaButton;
	[SerializeField]
	private UILabel RightNegaButtonLabel;
	[SerializeField]
	private GameObject MovieButton;
	
	/// <summary>
	/// Latch shared by all tap handlers, so only the first tap that finds a non-null action runs
	/// it. Only the movie path clears it again, so after any other button's callback runs, later
	/// taps on this instance are ignored.
	/// </summary>
	private bool IsButtonPressed;

	/// <summary>
	/// Each value maps in GetSlideHelpParam to one static property that builds that topic's pages.
	/// </summary>
	public enum SLIDE_TYPE
	{
		PARTY_GRP_TUTO,
		ARTIFACT_GACHA_TIPS,
		WEAPON_SUB_TUTO,
		CHAMPIONSHIP_ROOKIE,
		CHAMPIONSHIP_VETERAN,
		GUILD_MAIN_HELP,
		GUILD_FIRST_CREATE,
		GUILD_UNLOCK_CREATE,
		GUILD_FIRST_JOIN,
		DIVINE_TUTO,
		ASTRAL_TUTO,
		ASTRAL_WEAPON_TUTO,
		WORKSHOP_TUTO,
	};

	/// <summary>
	/// These properties read the Initialize data on every access through GetData, using the second
	/// argument as the default when a key is absent. Only the keys the static builders below fill
	/// in, plus "CustomAction" and "CustomActionText" on the artifact page, come from this file;
	/// HasNext, HasPrev, NextAction, PrevAction and MovieUrl fall back to false or null unless the
	/// caller's data supplies them.
	/// </summary>
	private string Title { get { return GetData<string>("Title", null); } }
	private string ImageFileName { get { return GetData<string>("ImageFileName", null); } }
	private string Description { get { return GetData<string>("Description", null); } }
	private string MovieUrl { get { return GetData<string>("MovieUrl", null); } }
	private bool HasNext { get { return GetData<bool>("HasNext", false); } }
	private System.Action NextAction { get { return GetData<System.Action>("NextAction", null); } }
	private string NextActionText { get { return UIManager.LocalizeKey("NEXT_BUTTON", null); } }
	/// <summary>
	/// Closing reuses the NextAction callback, so every close button runs whatever was supplied as
	/// "NextAction". When none was supplied, the close handlers return at their null check and do
	/// nothing.
	/// </summary>
	private System.Action CloseAction { get { return NextAction; } }
	private string CloseActionText { get { return UIManager.LocalizeKey("NEWS_CLOSE", null); } }
	private bool HasPrev { get { return GetData<bool>("HasPrev", false); } }
	private System.Action PrevAction { get { return GetData<System.Action>("PrevAction", null); } }
	private string PrevActionText { get { return UIManager.LocalizeKey("RESULT_DROPS_BACK_BUTTON", null); } }
	private bool HasCustomAction { get { return CustomAction != null; } }
	private System.Action CustomAction { get { return GetData<System.Action>("CustomAction", null); } }
	private string CustomActionText { get { return GetData<string>("CustomActionText", null); } }
    
    /// <summary>
    /// Button layout rules: the centre close button appears only on a page with no custom action,
    /// no next and no previous page, such as a single plain page.
    /// </summary>
    private bool IsCenterNegaButtonDisplay
    {
        get { return !HasCustomAction && !HasNext && !HasPrev; }
    }
    private System.Action CenterNegaButtonAction
    {
        get { return CloseAction; }
    }
    private string CenterNegaButtonText
    {
        get { return CloseActionText; }
    }

    /// <summary>
    /// Shown when the centre button is hidden and there is a custom action or a next page. The
    /// custom action takes this slot over Next, so a page with both shows the custom button here.
    /// </summary>
    private bool IsRightButtonDisplay
    {
        get { return !IsCenterNegaButtonDisplay && (HasCustomAction || HasNext); }
    }
    private System.Action RightButtonAction
    {
        get { return HasCustomAction ? CustomAction : NextAction; }
    }
    private string RightButtonText
    {
        get { return HasCustomAction ? CustomActionText : NextActionText; }
    }
    
    /// <summary>
    /// Left over from the two cases above: shown only when there is no custom action, no next page
    /// and a previous page exists. On a last page with HasPrev this gives a right-side close button
    /// plus a left Back button.
    /// </summary>
    private bool IsRightNegaButtonDisplay
    {
        get { return !IsCenterNegaButtonDisplay && !IsRightButtonDisplay; }
    }
    private System.Action RightNegaButtonAction
    {
        get { return CloseAction; }
    }
    private string RightNegaButtonText
    {
        get { return CloseActionText; }
    }

    /// <summary>
    /// Shown with a custom action or a previous page. A first page with only HasNext shows just the
    /// right Next button.
    /// </summary>
    private bool IsLeftButtonDisplay
    {
        get { return HasCustomAction || HasPrev; }
    }
    private System.Action LeftButtonAction
    {
        // Without a custom action the left button goes back. With one, the right slot is taken, so
        // the left button becomes Next when HasNext is set and Close otherwise. For example, the
        // artifact page below has a custom action and no HasNext, so it shows the summon button on
        // the right and Close on the left.
        get { return !HasCustomAction ? PrevAction : (HasNext ? NextAction : CloseAction); }
    }
    private string LeftButtonText
    {
        get { return !HasCustomAction ? PrevActionText : (HasNext ? NextActionText : CloseActionText); }
    }

    /// <summary>
    /// Falls back to AssetManager.Tutorial when the data has no "assetBundle" entry, which is the
    /// case for every page built in this file.
    /// </summary>
    private IAssetBundle AssetBundleFile
    {
        get { return GetData<IAssetBundle>("assetBundle", AssetManager.Tutorial); }
    }

	#region Public methods

	/// <summary>
	/// Setup must run after base.Initialize, because every value Setup uses is read through
	/// GetData.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		Setup();
	}

	#endregion




	#region Private methods

    /// <summary>
    /// Button labels are written even for hidden buttons, so the text is already in place when
    /// visibility is set. The movie button appears only when MovieUrl is non-empty.
    /// </summary>
    private void Setup()
    {
        UIUtil.SetText(TitleLabel, Title);
        SetTexture(ImageTexture, ImageFileName);
        UIUtil.SetText(DescriptionLabel, Description);

        UIUtil.SetActive(CenterNegaButton, IsCenterNegaButtonDisplay);
        UIUtil.SetText(CenterNegaButtonLabel, CenterNegaButtonText);

        UIUtil.SetActive(RightButton, IsRightButtonDisplay);
        UIUtil.SetText(RightButtonLabel, RightButtonText);

        UIUtil.SetActive(RightNegaButton, IsRightNegaButtonDisplay);
        UIUtil.SetText(RightNegaButtonLabel, RightNegaButtonText);

        UIUtil.SetActive(LeftButton, IsLeftButtonDisplay);
        UIUtil.SetText(LeftButtonLabel, LeftButtonText);

        UIUtil.SetActive(MovieButton, !string.IsNullOrEmpty(MovieUrl));
    }
    /// <summary>
    /// Leaves the texture's current image unchanged when the widget is null, the file name is
    /// empty, or the asset bundle returns no texture under that name.
    /// </summary>
    public void SetTexture(UITexture uiTexture, string fileName)
    {
        if (uiTexture == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }

		DebugEx.LogLime("fileName : " + fileName);

		Texture tex = AssetBundleFile.GetTexture(fileName);
        if (tex == null)
        {
            return;
        }

        uiTexture.mainTexture = tex;
    }
	#endregion
	#region Public event methods

    /// <summary>
    /// A null action returns before the latch is set, so a tap that does nothing does not block the
    /// other buttons. Otherwise the latch is set before the callback runs and stays set afterwards.
    /// </summary>
    public void OnTapCenterNegaButton()
    {
        if (CenterNegaButtonAction == null)
        {
            return;
        }
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;

        CenterNegaButtonAction.Invoke();
    }
    /// <summary>
    /// Runs CustomAction when present, otherwise NextAction, under the same null check and latch as
    /// the other handlers.
    /// </summary>
    public void OnTapRightButton()
	{
        if (RightButtonAction == null)
        {
            return;
        }
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;

        RightButtonAction.Invoke();
    }
    /// <summary>
    /// Runs the close callback, which is the NextAction value, and is guarded the same way.
    /// </summary>
    public void OnTapRightNegaButton()
    {
        if (RightNegaButtonAction == null)
        {
            return;
        }
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;

        RightNegaButtonAction.Invoke();
    }
    /// <summary>
    /// Runs Back, Next or Close as chosen by LeftButtonAction, and is guarded the same way.
    /// </summary>
    public void OnTapLeftButton()
	{
        if (LeftButtonAction == null)
        {
            return;
        }
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;

        LeftButtonAction.Invoke();
    }
    /// <summary>
    /// Unlike the other handlers, this one sets the latch before checking anything and clears it
    /// again, so the buttons work once the movie path is done.
    /// </summary>
    public void OnTapPlayMovie()
    {
        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;

        // A URL containing ".mp4" is played full-screen through MoviePlayer, and the callback
        // passed as the fifth argument clears the latch. Any other URL goes to
        // Application.OpenURL, and the latch is cleared right after that call.
        if ( MovieUrl.Contains(".mp4") )
        {
            MoviePlayer.PlayMovie(
                "http",
                MovieUrl,
                null,
                null,
                () => { IsButtonPressed = false; },
                MoviePlayer.SCREEN_MODE.FULL
            );
        }
        else
        {
            Application.OpenURL(MovieUrl);
            IsButtonPressed = false;
        }
    }
	#endregion

	#region 静的変数

    #region ゲーム解説メソッド

	/// <summary>
	/// Each call returns a new list, because every case reads a property that rebuilds its pages
	/// and re-localizes the text. An unlisted enum value logs an error and returns null, so callers
	/// must handle a null result.
	/// </summary>
	public static List<Dictionary<string, object>> GetSlideHelpParam(SLIDE_TYPE slideType)
	{
		switch (slideType)
		{
		case WidgetTipsSlide.SLIDE_TYPE.PARTY_GRP_TUTO:
			return PartyGrpTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.ARTIFACT_GACHA_TIPS:
			return AvicaParam;
		case WidgetTipsSlide.SLIDE_TYPE.WEAPON_SUB_TUTO:
			return WeaponSubTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.CHAMPIONSHIP_ROOKIE:
			return RookieTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.CHAMPIONSHIP_VETERAN:
			return VeteranTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.GUILD_MAIN_HELP:
			return GuildMainHelpTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.GUILD_FIRST_CREATE:
			return GuildFirstCreateTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.GUILD_UNLOCK_CREATE:
			return GuildUnlockCreateTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.GUILD_FIRST_JOIN:
			return GuildFirstJoinTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.DIVINE_TUTO:
			return DivineTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.ASTRAL_TUTO:
			return AstralTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.ASTRAL_WEAPON_TUTO:
			return AstralWeaponTutoParam;
		case WidgetTipsSlide.SLIDE_TYPE.WORKSHOP_TUTO:
			return WorkshopTutoParam;
		default:
			Debug.LogError("GetSlideHelpParam unknown " + slideType);
			return null;
		}

	}

    /// <summary>
    /// Two fixed pages. Each page uses the same localization key for its title, through
    /// LocalizeTitleKey, and for its description, through LocalizeKey.
    /// </summary>
    private static List<Dictionary<string, object>> PartyGrpTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();
            result.Add(new Dictionary<string, object>() {
                {"WidgetName"       , SELFNAME},
                {"Title"            , UIManager.LocalizeTitleKey("TUTORIAL_PARTY_GROUP_1", null)},
                {"Description"      , UIManager.LocalizeKey("TUTORIAL_PARTY_GROUP_1", null)},
                {"ImageFileName"    , "Sub_Tutorial_PartyGroupeEdit_001"}
            });
            result.Add(new Dictionary<string, object>() {
                {"WidgetName"       , SELFNAME},
                {"Title"            , UIManager.LocalizeTitleKey("TUTORIAL_PARTY_GROUP_2", null)},
                {"Description"      , UIManager.LocalizeKey("TUTORIAL_PARTY_GROUP_2", null)},
                {"ImageFileName"    , "Sub_Tutorial_PartyGroupeEdit_002"}
            });

            return result;
        }
    }
    /// <summary>
    /// A single page whose custom action switches to the gacha top screen with the artifact header.
    /// Because of this entry, the page shows the summon button on the right and Close on the left.
    /// </summary>
    private static List<Dictionary<string, object>> AvicaParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();
            result.Add(new Dictionary<string, object>() {
                {"WidgetName", SELFNAME},
                {"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_ARTIFACT_TUTORIAL_02", null)},
                {"Description", UIManager.LocalizeKey("CHAMPIONSHIP_ARTIFACT_TUTORIAL_02", null)},
                {"ImageFileName", "ArtifactTutorial02"},
                {"CustomAction", new System.Action(() => { UIManager.ChangeScreenScreenGachaTop(GachaHeader.HEADER_TYPE.ARTIFACT); })},
                {"CustomActionText", UIManager.LocalizeKey("TOPPAGE_SUMMON", null)},
            });
            return result;
        }
    }
    private static List<Dictionary<string, object>> WeaponSubTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // The loop runs for i from 1 to 5, so there are five pages. The key and image both use
            // two-digit numbers, for example i = 3 gives WEAPON_TUTORIAL_TEXT_03 and
            // Weapon_Tutorial_03.
            for (var i = 1; i < 6; i++)
            {
                var titleKey = UIUtil.Format("WEAPON_TUTORIAL_TEXT_{0:D2}", i);
                var imageFileName = UIUtil.Format("Weapon_Tutorial_{0:D2}", i);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageFileName },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> RookieTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // Three pages. The key uses two digits and the image three, so i = 1 gives
            // CHAMPIONSHIP_TUTORIAL_ROOKIE_01 and Tutorial_Championship_Rookie_001.
            for (var i = 1; i < 4; i++)
            {
                var titleKey = UIUtil.Format("CHAMPIONSHIP_TUTORIAL_ROOKIE_{0:D2}", i);
                var imageFileName = UIUtil.Format("Tutorial_Championship_Rookie_{0:D3}", i);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageFileName },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> VeteranTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // Four pages, numbered the same way as the rookie set, for example i = 4 gives
            // CHAMPIONSHIP_TUTORIAL_VETERAN_04 and Tutorial_Championship_Veteran_004.
            for (var i = 1; i < 5; i++)
            {
                var titleKey = UIUtil.Format("CHAMPIONSHIP_TUTORIAL_VETERAN_{0:D2}", i);
                var imageFileName = UIUtil.Format("Tutorial_Championship_Veteran_{0:D3}", i);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageFileName },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> GuildMainHelpTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            for (var i = 1; i < 4; i++)
            {
                var titleKey = UIUtil.Format("GUILD_TUTO_MAIN_HELP_{0:D2}", i);
                var imageFileName = UIUtil.Format("Guild_Tuto_Main_Help_{0:D3}", i);

                // The first page is dropped when guild chat is off, so the list holds pages 2 and
                // 3 instead of all three. The strings are formatted before this check, so a
                // skipped page still costs its formatting.
                if(!ChatManager.Instance.Settings.GuildChatOn && i == 1) continue;
                
                result.Add(new Dictionary<string, object>()
                {
                    {"WidgetName", SELFNAME},
                    {"Title", UIManager.LocalizeTitleKey(titleKey, null)},
                    {"Description", UIManager.LocalizeKey(titleKey, null)},
                    {"ImageFileName", imageFileName},
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> GuildFirstCreateTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // A single page with a fixed key and image name.
            var titleKey = "GUILD_TUTO_FIRST_CREATE";
            var imageFileName = "Guild_Tuto_First_Create_001";

            result.Add(new Dictionary<string, object>()
            {
                {"WidgetName", SELFNAME},
                {"Title", UIManager.LocalizeTitleKey(titleKey, null)},
                {"Description", UIManager.LocalizeKey(titleKey, null)},
                {"ImageFileName", imageFileName},
            });

            return result;
        }
    }

    private static List<Dictionary<string, object>> GuildFirstJoinTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // Two candidate pages: page 1 uses Guild_Tuto_First_Join_001, and page 2 replaces it
            // with Guild_Tuto_Main_Help_003. With guild chat off, page 1 is skipped and only that
            // second page remains.
            for (var i = 1; i < 3; i++)
            {
                var titleKey = UIUtil.Format("GUILD_TUTO_FIRST_JOIN_{0:D2}", i);
                var imageFileName = "Guild_Tuto_First_Join_001";
                
                if(!ChatManager.Instance.Settings.GuildChatOn && i == 1) continue;
                if (i == 2) imageFileName = "Guild_Tuto_Main_Help_003";

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageFileName },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> GuildUnlockCreateTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            for (int i = 1; i < 4; i++)
            {
                string titleKey, imageFileName;

                // Page 1 comes from the unlock-create keys. Pages 2 and 3 reuse the main-help keys
                // and images, for example i = 2 gives GUILD_TUTO_MAIN_HELP_02 and
                // Guild_Tuto_Main_Help_002, so they match pages 2 and 3 of GuildMainHelpTutoParam.
                if (i > 1)
                {
                    titleKey = UIUtil.Format("GUILD_TUTO_MAIN_HELP_{0:D2}", i);
                    imageFileName = UIUtil.Format("Guild_Tuto_Main_Help_{0:D3}", i);
                }
                else
                {
                    titleKey = UIUtil.Format("GUILD_TUTO_UNLOCK_CREATE_{0:D2}", i);
                    imageFileName = UIUtil.Format("Guild_Tuto_Unlock_Create_{0:D3}", i);
                }

                // As in the main-help list, guild chat being off removes page 1, which leaves the
                // two shared main-help pages.
                if(!ChatManager.Instance.Settings.GuildChatOn && i == 1) continue;
                
                result.Add(new Dictionary<string, object>()
                {
                    {"WidgetName", SELFNAME},
                    {"Title", UIManager.LocalizeTitleKey(titleKey, null)},
                    {"Description", UIManager.LocalizeKey(titleKey, null)},
                    {"ImageFileName", imageFileName},
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> DivineTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // Two pages whose images come from the Tutorial_Astral_World_ series, numbered 001 and
            // 002.
            for (var i = 1; i <= 2; i++)
            {
                var titleKey = UIUtil.Format("DIVINE_SUBTUTO_{0:D2}", i);
                var imageFileName = UIUtil.Format("Tutorial_Astral_World_{0:D3}", i);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageFileName },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> AstralTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // Two pages using Tutorial_AstralMap_Release_001 and _002.
            for (var i = 1; i <= 2; i++)
            {
                var titleKey = UIUtil.Format("ASTRAL_SUBTUTO_{0:D2}", i);
                var imageKey = UIUtil.Format("Tutorial_AstralMap_Release_{0:D3}", i);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageKey },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> AstralWeaponTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // One iteration only. The image number is offset by two, so it resolves to
            // Tutorial_AstralMap_Release_003, the image after the two used by AstralTutoParam.
            for (var i = 1; i <= 1; i++)
            {
                var titleKey = UIUtil.Format("ASTRAL_WEAPON_SUBTUTO_{0:D2}", i);
                var imageKey = UIUtil.Format("Tutorial_AstralMap_Release_{0:D3}", i + 2);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageKey },
                });
            }

            return result;
        }
    }

    private static List<Dictionary<string, object>> WorkshopTutoParam
    {
        get
        {
            var result = new List<Dictionary<string, object>>();

            // Two pages: WORKSHOP_SUBTUTO_01 and _02 with Tutorial_Workshop_001 and _002.
            for (var i = 1; i <= 2; i++)
            {
                var titleKey = UIUtil.Format("WORKSHOP_SUBTUTO_{0:D2}", i);
                var imageKey = UIUtil.Format("Tutorial_Workshop_{0:D3}", i);

                result.Add(new Dictionary<string, object>()
                {
                    { "WidgetName"      , SELFNAME },
                    { "Title"           , UIManager.LocalizeTitleKey(titleKey, null) },
                    { "Description"     , UIManager.LocalizeKey(titleKey, null) },
                    { "ImageFileName"   , imageKey },
                });
            }

            return result;
        }
    }

    #endregion

	/// <summary>
	/// Makes the same screen change as the artifact page's custom action lambda.
	/// </summary>
	private static void ChangeScreen()
	{
		UIManager.ChangeScreenScreenGachaTop(GachaHeader.HEADER_TYPE.ARTIFACT);
	}
	#endregion
}
