/*
 * Shows one slide of a championship tutorial: a title, a tutorial image, a description, and either
 * a next or a close button. The static GetSlideHelpParam maps a ChampionshipMatchConfirm help
 * popup type to a list of per-slide data dictionaries, and each dictionary names this widget.
 * Initialize hands the dictionary to the base class, and Setup then reads the slide's fields by
 * key from m_data. What the next button does is not fixed here: it runs whatever Action the data
 * carries under "NextAction".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Enum = System.Enum;
using Random = System.Random;
using Math = System.Math;

using HelpPopupType = ChampionshipMatchConfirm.HelpPopupType;

public class WidgetChampionshipNextLeague : UICommonWidget
{		
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UITexture ImageTexture;
	[SerializeField]
	private UILabel DescriptionLabel;
	[SerializeField]
	private GameObject NextButton;
	[SerializeField]
	private GameObject CloseButton;
	
	private TweenPosition EnterTween;
	private TweenPosition LeaveTween;
	
	/// <summary>
	/// These getters look up m_data on every access, so they always reflect the dictionary
	/// currently held rather than a cached copy.
	/// </summary>
	private string Title{ get {return UIUtil.GetData<string>(m_data, "Title"); } }
	private string ImageFileName{ get {return UIUtil.GetData<string>(m_data, "ImageFileName"); } }
	private string Description{ get {return UIUtil.GetData<string>(m_data, "Description"); } }
	
	/// <summary>
	/// Passes false as the fallback, so a slide without a "HasNext" entry is treated as the last
	/// one. The slide lists built below set no "HasNext" or "NextAction" key, so unless a caller
	/// adds them, those slides show the close button.
	/// </summary>
	private bool HasNext{ get {return UIUtil.GetData<bool>(m_data, "HasNext", false); } }
	private Action NextAction { get { return UIUtil.GetData<Action>(m_data, "NextAction"); } }
	
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// Setup must run after the base call, because the properties it reads go through m_data.
		base.Initialize(data, cb);
		Setup();
	}
	
	/// <summary>
	/// Exactly one of NextButton and CloseButton ends up active. For example, HasNext true shows
	/// Next and hides Close, while a missing key (false) shows Close only.
	/// </summary>
	private void Setup()
	{
		UIUtil.SetText(TitleLabel, Title);
		SetTexture(ImageTexture, ImageFileName);
		UIUtil.SetText(DescriptionLabel, Description);
		
		UIUtil.SetActive(NextButton, HasNext);
		UIUtil.SetActive(CloseButton, !HasNext);
	}

	/// <summary>
	/// Loads the named texture from the tutorial asset set. If the widget or the texture is
	/// missing, it returns without changing anything, so the previous image stays visible rather
	/// than being cleared.
	/// </summary>
	public void SetTexture(UITexture uiTexture, string fileName)
	{
		if (uiTexture == null)
		{
			return;
		}

		Texture texture = AssetManager.Tutorial.GetTexture(fileName);
		if (texture == null)
		{
			return;
		}

		uiTexture.mainTexture = texture;
	}
	
	/// <summary>
	/// Reads NextAction from the data at tap time. A slide without one makes the tap do nothing,
	/// instead of throwing on a null delegate.
	/// </summary>
	public void OnTapButton()
	{
		if(NextAction == null)
		{
			return;
		}
		
		NextAction();
	}

	/// <summary>
	/// Only the four listed popup types have slides, and any other value returns null, so callers
	/// must check for it. Each call builds new lists and localizes the text again, because the
	/// properties below allocate on every get.
	/// </summary>
	public static  List<Dictionary<string, object>> GetSlideHelpParam(HelpPopupType popupType)
	{
		switch(popupType)
		{
			case HelpPopupType.QualifyingFirstWin:
				return QualifyingNextLeagueParam;
			case HelpPopupType.SemifinalFirstWin:
				return SemifinalNextLeagueParam;
			case HelpPopupType.QualifyingLose:
				return QualifyingSubTutoParam;
			case HelpPopupType.SemifinalLose:
				return SemifinalSubTutoParam;
		}
		
		return null;
	}
	
	/// <summary>
	/// Each slide uses one message key for both its title (via LocalizeTitleKey) and its
	/// description (via LocalizeKey). The image name repeats the same number with three digits,
	/// e.g. key suffix 01 goes with image 001. List order is slide order.
	/// </summary>
	private static List<Dictionary<string, object>> QualifyingNextLeagueParam
	{
		get
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_01")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_01")},
				{"ImageFileName", "Tutorial_Championship_0_0_001"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_02")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_02")},
				{"ImageFileName", "Tutorial_Championship_0_0_002"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_03")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_03")},
				{"ImageFileName", "Tutorial_Championship_0_0_003"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_04")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_0_04")},
				{"ImageFileName", "Tutorial_Championship_0_0_004"}
			});
			
			return list;
		}
	}
	
	/// <summary>
	/// Follows the same four-slide pattern as the qualifying list, with its own message keys and
	/// images.
	/// </summary>
	private static List<Dictionary<string, object>> SemifinalNextLeagueParam
	{
		get
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_01")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_01")},
				{"ImageFileName", "Tutorial_Championship_1_0_001"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_02")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_02")},
				{"ImageFileName", "Tutorial_Championship_1_0_002"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_03")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_03")},
				{"ImageFileName", "Tutorial_Championship_1_0_003"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_04")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_0_04")},
				{"ImageFileName", "Tutorial_Championship_1_0_004"}
			});
			
			return list;
		}
	}
	
	/// <summary>
	/// Holds three slides, one fewer than the other lists, so a slide count should not be assumed
	/// from the other lists.
	/// </summary>
	private static List<Dictionary<string, object>> QualifyingSubTutoParam
	{
		get
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_1_01")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_1_01")},
				{"ImageFileName", "Tutorial_Championship_0_1_001"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_1_02")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_1_02")},
				{"ImageFileName", "Tutorial_Championship_0_1_002"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_1_03")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_0_1_03")},
				{"ImageFileName", "Tutorial_Championship_0_1_003"}
			});
			
			return list;
		}
	}
	
	/// <summary>
	/// Holds four slides in the same key and image pattern, returned for SemifinalLose.
	/// </summary>
	private static List<Dictionary<string, object>> SemifinalSubTutoParam
	{
		get
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_01")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_01")},
				{"ImageFileName", "Tutorial_Championship_1_1_001"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_02")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_02")},
				{"ImageFileName", "Tutorial_Championship_1_1_002"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_03")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_03")},
				{"ImageFileName", "Tutorial_Championship_1_1_003"}
			});
			
			list.Add(new Dictionary<string, object>()
			{
				{"WidgetName", "WidgetChampionshipNextLeague"},
				{"Title", UIManager.LocalizeTitleKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_04")},
				{"Description", UIManager.LocalizeKey("CHAMPIONSHIP_SUBTUTO_MESSAGE_1_1_04")},
				{"ImageFileName", "Tutorial_Championship_1_1_004"}
			});
			
			return list;
		}
	}
}
