/*
 * Lists monsters that get seasonal bonuses, in one of three modes chosen by window data: killer
 * monsters from KillerParams, slayer monsters from MonsterManager for the current EventType, or
 * seasonal bonus monsters grouped by term. Each setting is a property that reads the window data
 * with a default. Each mode turns its source into header rows followed by rows of up to four
 * entries, and passes them to the scroll view as ListPartSeasonalList parts. When IsLevelUp is
 * set, every pooled row then plays a level-up effect. After the last one finishes, a one-time
 * explanation opens, tracked through TeldevoPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSeasonalList : UIWindow
{
	// Work //
	[SerializeField]
	private UITexture BannerTexture;
	[SerializeField]
	private ScrollViewSystem ViewSystem;
	[SerializeField]
	private GameObject HelpButton;
	private static Action<Dictionary<string, object>> cpo;
	
	// Property //
	//レベルアップフラグ
	private bool IsLevelUp
	{
		get { return GetData("IsLevelUp", false); }
	}
	// バナー
	private Texture Banner
	{
		get
		{
			// Data can supply its own banner; otherwise the "bnr_seasonal_list" texture comes from
			// the PvP asset bundle.
			var bnr = GetData<Texture>("Banner", null);
			if (bnr != null)
				return bnr;

		    var bundle = AssetManager.PvP;
		    return bundle.GetTexture("bnr_seasonal_list");
		}
	}
	// ヘルプボタンフラグ
	private bool IsDisplayHelpButton
	{
		get { return GetData("IsDisplayHelpButton", true); }
	}
	// 闘技場特効フラグ
	private bool IsNotArenaBonusMonster
	{
		get { return GetData("IsNotArenaBonusMonster", false); }
	}
	// キラーフラグ
	private bool IsKillerMonster
	{
		get { return GetData("IsKillerMonster", false); }
	}
	// スレイヤーフラグ
	private bool IsSlayerMonster
	{
		get { return GetData("IsSlayerMonster", false); }
	}
	// デバフラベル表示制御フラグ
	private bool ActiveEffectLabel
	{
		get { return GetData("ActiveEffectLabel", true); }
	}
	// キラーパラメータ
	private List<Dictionary<string, object>> KillerParams
	{
		get { return GetData<List<Dictionary<string, object>>>("KillerParams", null); }
	}
	private Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>> SeasonalDic
	{
		get
		{
			return Singleton<MonsterManager>.Instance.SeasonalDicByTerm;
		}
	}
	private Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>> SlayerDic
	{
		get
		{
			// Returns null when there is no entry for the event type, and SetUpSlayerMonster then
			// builds no list.
			if (Singleton<MonsterManager>.Instance.SlayerDicByTerm.ContainsKey(EventType))
			{
				return Singleton<MonsterManager>.Instance.SlayerDicByTerm[EventType];
			}
			return null;
		}
	}
	// イベントタイプ
	private EventData.EVENT_TYPE EventType
	{
		// Defaults to GUILD_RAID when the caller does not pass an event type.
		get{ return GetData("EventType", EventData.EVENT_TYPE.GUILD_RAID); }
	}
	// チュートリアル管理(梅)
	private bool IsSubTutoFinish
	{
		// The stored int marks whether the explanation has been seen. The setter writes 1 or 0 and
		// saves at once, so the flag survives a restart.
		get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.SEASONAL_MONSTER_LIST_TUTO) > 0; }
		set
		{
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.SEASONAL_MONSTER_LIST_TUTO, value ? 1 : 0);
			TeldevoPrefs.Save();
		}
	}

	// Method //
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// Setup runs before PlayLevelUp, because PlayLevelUp walks the scroll view's objects.
		base.Initialize( data, cb );
		// 画面設定
		Setup();
		// レベルアップ通知
		PlayLevelUp();
		// ヘルプボタン制御
		UIUtil.SetActive(HelpButton, IsDisplayHelpButton);
	}
	// 画面設定
	private void Setup()
	{
		SetupBanner();
		SetupScrollView();
	}
	// バナー設定
	private void SetupBanner()
	{
		if (BannerTexture == null)
			return;
		BannerTexture.mainTexture = Banner;
	}
	// スクロールビュー設定
	private void SetupScrollView()
	{
		if (ViewSystem == null)
			return;
		ViewSystem.Init();
		if (ViewSystem.ScrollView != null)
		{
			// UIパネルの深度を最前面へ
			SetPanelDepthByParent(ViewSystem.ScrollView.panel, 1);
			SetPanelDepthByParent(ViewSystem.BarContainerPanel, 1);
		}

		// When several flags are set, killer takes priority over slayer, and slayer over the
		// seasonal bonus list.
		if (IsKillerMonster)
		{
			// キラー
			SetUpKillerMonster();
		}
		else if (IsSlayerMonster)
		{
			SetUpSlayerMonster();
		}
		else
		{
			SetUpBonusMonster();
		}
	}
	// キラーモンスター情報設定
	private void SetUpKillerMonster()
	{
		if (KillerParams == null)
			return;
		// 1行4体
		var partList = new List<Dictionary<string, object>>();
		// The killer text header is added even when there are no killer entries, so the list is
		// never empty.
		var header = new Dictionary<string, object>()
		{
			{ "LayoutType", ListPartSeasonalList.LayoutType.KillerText }
		};
		partList.Add(header);
		int index = 0;
		int remainingCount = 0;
		int count = 0;
		// Advances by the previous chunk and takes up to four of what remains. With 10 entries the
		// chunks are 0-3, 4-7 and 8-9, with count 2. The next call moves index to 10 and the loop
		// stops. With none, count is 0 and the loop never runs.
		Action setupCount = () =>
		{
			index += count;
			remainingCount = KillerParams.Count - index;
			count = (remainingCount < 4) ? remainingCount : 4;
		};
		setupCount();
		while (index < KillerParams.Count)
		{
			var list = new Dictionary<string, object>()
			{
				{ "LayoutType", ListPartSeasonalList.LayoutType.KillerMonster },
				{ "KillerParams", KillerParams.GetRange(index, count) },
				{ "IsLevelUp", IsLevelUp },
				{ "IsNotArenaBonusMonster", IsNotArenaBonusMonster },
			};
			partList.Add(list);
			setupCount();
		}
		ViewSystem.SetData(typeof(ListPartSeasonalList).Name, partList);
	}
	// スレイヤーモンスター設定
	private void SetUpSlayerMonster()
	{
		if (SlayerDic == null)
			return;
		var partList = new List<Dictionary<string, object>>();
		bool isFirst = true;
		foreach(var row in SlayerDic)
		{
			// Terms with a null list get no header; isFirst is then consumed by the first term
			// that is shown.
			if (row.Value == null)
			{
				continue;
			}
			SeasonalTerm key = row.Key;
			var monsterList = row.Value;
			// ヘッダー
			var header = new Dictionary<string, object>()
			{
				{ "LayoutType", ListPartSeasonalList.LayoutType.Term },
				{ "SeasonalTerm", key },
				{ "IsFirst", isFirst },
				{ "IsSlayerMonster", IsSlayerMonster },
				{ "IsNotArenaBonusMonster", IsNotArenaBonusMonster },
			};
			partList.Add(header);
			// Only the first header shown gets IsFirst true.
			isFirst = false;
			// 1行4体
			int index = 0;
			int remainingCount = 0;
			int count = 0;
			Action setupCount = () =>
			{
				index += count;
				remainingCount = monsterList.Count - index;
				count = (remainingCount < 4) ? remainingCount : 4;
			};
			setupCount();
			while (index < monsterList.Count)
			{
				var list = new Dictionary<string, object>()
				{
					{ "LayoutType", ListPartSeasonalList.LayoutType.Monster },
					{ "MonsterList", monsterList.GetRange(index, count) },
					{ "IsLevelUp", IsLevelUp },
					{ "IsNotArenaBonusMonster", IsNotArenaBonusMonster },
				};
				partList.Add(list);
				setupCount();
			}
		}
		ViewSystem.SetData(typeof(ListPartSeasonalList).Name, partList);
	}
	// フェス或いは制限クエストボース挑戦時に表示
	private void SetUpBonusMonster()
	{
		if (SeasonalDic == null)
			return;
		var partList = new List<Dictionary<string, object>>();
		// 時期情報

		bool isFirst = true;
		// Same layout as the slayer list, but each header and row carries ActiveEffectLabel
		// instead of the slayer flag.
		foreach (var row in SeasonalDic)
		{
			if (row.Value == null)
			{
				continue;
			}
			SeasonalTerm key = row.Key;
			var monsterList = row.Value;
			// ヘッダー
			var header = new Dictionary<string, object>()
			{
				{ "LayoutType", ListPartSeasonalList.LayoutType.Term },
				{ "SeasonalTerm", key },
				{ "IsFirst", isFirst },
				{ "IsNotArenaBonusMonster", IsNotArenaBonusMonster },
				{ "ActiveEffectLabel", ActiveEffectLabel },
			};
			partList.Add(header);
			isFirst = false;
			// 1行4体
			int index = 0;
			int remainingCount = 0;
			int count = 0;
			Action setupCount = () =>
			{
				index += count;
				remainingCount = monsterList.Count - index;
				count = (remainingCount < 4) ? remainingCount : 4;
			};
			setupCount();
			while (index < monsterList.Count)
			{
				var list = new Dictionary<string, object>()
				{
					{ "LayoutType", ListPartSeasonalList.LayoutType.Monster },
					{ "MonsterList", monsterList.GetRange(index, count) },
					{ "IsLevelUp", IsLevelUp },
					{ "IsNotArenaBonusMonster", IsNotArenaBonusMonster },
					{ "ActiveEffectLabel", ActiveEffectLabel }
				};
				partList.Add(list);
				setupCount();
			}
		}
		ViewSystem.SetData(typeof(ListPartSeasonalList).Name, partList);
	}


	// レベルアップ通知処理
	private void PlayLevelUp()
	{
		if (IsLevelUp == false)
			return;
		if (ViewSystem == null)
			return;
		// Counts finished animations; the callback compares the count with the current object
		// count.
		int count = 0;
		foreach (var poolObj in ViewSystem.ObjectList)
		{
			if (poolObj == null)
				continue;
			var obj = poolObj.MyGameObject;
			if (obj == null)
				continue;
			var list = obj.GetComponent<ListPartSeasonalList>();
			list.PlayLevelUp(() =>
			{
				count++;
				if (count == ViewSystem.ObjectList.Count)
				{
					// The explanation opens only once. The flag is saved before opening, so a
					// repeat level-up will not show it again.
					if (IsSubTutoFinish == true) return;
					IsSubTutoFinish = true;
					OpenSubTuto();
				}
			});
		}
	}
	// Event //
	// ヘルプボタン処理
	public void OnTapHelp()
	{
		// In killer mode, help shows two killer slides. Closing them clears the killer banner's
		// new state by setting its key to 1.
		if (IsKillerMonster)
		{
			var dict = new Dictionary<string, object>()
			{
				{ "ParamList", SubTutoKillerParam }
			};
			Action<Dictionary<string, object>> kick = (x) =>
			{
				// 今後新規表示しないように制御(enum)
				if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.KILLER_BANNER_NEW) == 0)
				{
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.KILLER_BANNER_NEW, 1);
					TeldevoPrefs.Save();
				}
			};
			UIManager.ShowModal("PopupSlideHelp", dict, kick);
		}
		else
		{
			OpenSubTuto();
		}
	}
	// ガチャへ遷移する為のボタン
	public void OnTapGacha()
	{
		var dict = new Dictionary<string, object>()
		{
			{ "OpenSeasonal", true }
		};
		// Opens the gacha top with the seasonal view requested.
		UIManager.ChangeScreen("ScreenGachaTop", dict);
	}
	// 説明表示用処理
	public void OpenSubTuto(Action callback = null)
	{
		// Each inner list pairs a localisation key with an image file name for one slide.
		var file_names = new List<List<string>>{
			new List<string>{"SEASONAL_TUTORIAL_05", "Tutorial_seasonal_05"}
		};
		UIUtil.OpenSlideHelp(file_names, callback);
	}

	#region 細かい処理は纏めた

	// キラーモンスター説明ヘルプ表示
	private static List<Dictionary<string, object>> SubTutoKillerParam
	{
		get
		{
			// A new list is built on each read, so callers get separate copies. It holds two
			// slides that share the same widget, each with a localised title and description.
			var widgetName = "WidgetTipsSlide";
			var tips = new List<Dictionary<string, object>>();
			tips.Add(new Dictionary<string, object>
			{
				{ "WidgetName", widgetName },
				{ "Title", UIManager.LocalizeTitleKey("SEASONAL_TUTORIAL_01") },
				{ "Description", UIManager.LocalizeKey("SEASONAL_TUTORIAL_01") },
				{ "ImageFileName", "Tutorial_seasonal_01" }
			});
			tips.Add(new Dictionary<string, object>
			{
				{ "WidgetName", widgetName },
				{ "Title", UIManager.LocalizeTitleKey("SEASONAL_TUTORIAL_02") },
				{ "Description", UIManager.LocalizeKey("SEASONAL_TUTORIAL_02") },
				{ "ImageFileName", "Tutorial_seasonal_02" }
			});

			return tips;
		}
	}

	#endregion
}
