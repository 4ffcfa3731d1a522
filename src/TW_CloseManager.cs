/*
 * A lazily created singleton. It holds one false entry per DisableSwitchEnum value and the first
 * route's stage progress, which decides whether the menu button is disabled.
 */
using System.Collections.Generic;

/// <summary>
/// 台湾版で閉じる (使えなくする) 機能のスイッチ。初期値はすべて false (閉じない)。
/// </summary>
public class TW_CloseManager
{
	public enum DisableSwitchEnum
	{
		IsDisableFramInfo,
		IsDisableBuyEvelution,
		IsDisableEVOLVE,
		IsDisableShop,
		IsDisableCHALLENGE_STARInfo,
		IsDisableAwkae,
		IsDisableAnniversary,
		IsDisableGateCompain,
		IsDisableOldBrother,
		IsDisableAutoBattleSelect,
	}

	private static TW_CloseManager s_instance;
	public static TW_CloseManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new TW_CloseManager();
			}
			return s_instance;
		}
	}

	public Dictionary<DisableSwitchEnum, bool> DisableSwitchDic { get; private set; }

	/// <summary>最初のルート (ルーキーのステージ) の進み具合。-1 はまだ開いていない。</summary>
	public int RukiStageNum { get; set; }

	/// <summary>最初のルートが開くまではメニューボタンを使えない</summary>
	public bool IsDisableMenuButton { get { return RukiStageNum < 0; } }

	private TW_CloseManager()
	{
		// RukiStageNum is not set here, so it starts at 0 and the menu button counts as usable
		// until a negative value is stored.
		DisableSwitchDic = new Dictionary<DisableSwitchEnum, bool>();
		// Every enum value gets an entry, so a lookup by any value finds its key, including values
		// added to the enum later.
		foreach (DisableSwitchEnum e in System.Enum.GetValues(typeof(DisableSwitchEnum)))
		{
			DisableSwitchDic[e] = false;
		}
	}
}
