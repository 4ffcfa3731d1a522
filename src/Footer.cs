/*
 * Shows the footer's buttons and routes their taps to screens, modals and managers. Two private
 * flags are combined so that either one keeps the multiplayer button disabled: m_halted, set by
 * TutorialHalt, and m_multiDisabled, set by DisableMultiButton. m_halted also hides each tab's
 * event mark through UpdateFrame. Every tap handler checks CanTap or CanTapTab first, reading the
 * button's active state and UIButton.isEnabled, so a tap that arrives on a disabled button does
 * nothing. ToggleBlur counts the windows stacked above the footer and moves the panel depth to
 * match.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面下のフッター: メニューのタブ、戻るボタン (とそのヒント)、チャット欄、各タブのイベント表示と NEW 表示。
/// WindowIndicator が持つ。
/// </summary>
public sealed class Footer : UIWindow
{
	/// <summary>アイコンと文言を差し替えられるタブ (m_tabIcons / m_tabTexts の添字)</summary>
	public enum ICON_IDX
	{
		GACHA,
	}

	[SerializeField] private GameObject m_tabRoot;
	[SerializeField] private List<GameObject> m_tabButtons;
	[SerializeField] private List<UISprite> m_tabIcons;
	[SerializeField] private List<UILabel> m_tabTexts;

	[SerializeField] private GameObject m_backButton;
	[SerializeField] private GameObject m_backButtonHint;
	[SerializeField] private UILabel m_backButtonHintLabel;

	[SerializeField] private GameObject m_chatBox;
	[SerializeField] private GameObject m_chatButton;

	[SerializeField] private GameObject m_multiButton;
	[SerializeField] private GameObject m_guildButton;

	[HeaderAttribute("Event / New")]
	[SerializeField] private GameObject m_itemEventTab;
	[SerializeField] private GameObject m_gachaEventTab;
	[SerializeField] private GameObject m_shopEventTab;
	[SerializeField] private GameObject m_monsterEventTab;
	[SerializeField] private GameObject m_guildEventTab;
	[SerializeField] private GameObject m_shopNewItemBanner;
	[SerializeField] private GameObject m_itemNewBalloon;
	[SerializeField] private GameObject m_twBorg;

	[SerializeField] private UIPanel m_panel;
	[SerializeField] private int m_blurDepth = 2;

	/// <summary>
	/// A value of -1 means the panel's own depth has not been captured yet; ToggleBlur captures it
	/// on its first call.
	/// </summary>
	private int m_defaultDepth = -1;
	/// <summary>
	/// The number of windows currently over the footer; ToggleBlur never lets it fall below 0.
	/// </summary>
	private int m_blurCount = 0;
	private bool m_halted = false;
	private bool m_multiDisabled = false;

	public void SwitchFooterTab(bool flag)
	{
		UIUtil.SetActive(m_tabRoot, flag);
	}

	public void SwitchBackButton(bool flag)
	{
		UIUtil.SetActive(m_backButton, flag);
	}

	/// <summary>戻るボタンを押せるか</summary>
	public void ActivateBackButton(bool active)
	{
		UIUtil.SetDisableButton(m_backButton, !active);
	}

	/// <summary>戻るボタンをグレーにする (押せるかは ActivateBackButton)</summary>
	public void DisableBackButton(bool disable)
	{
		UIUtil.SetGray(m_backButton, disable, false);
	}

	public void ShowBackButtonHint(string message)
	{
		UIUtil.SetText(m_backButtonHintLabel, message);
		UIUtil.SetActive(m_backButtonHint, true);
	}

	public void HideBackButtonHint()
	{
		UIUtil.SetActive(m_backButtonHint, false);
	}

	/// <summary>チュートリアル中はタブを押せなくする</summary>
	public void TutorialHalt(bool halt)
	{
		if (TW_CloseManager.Instance.IsDisableMenuButton)
		{
			// When TW_CloseManager has closed the menu buttons, the halt is forced on whatever the
			// argument is, so TutorialHalt(false) does not re-enable the tabs while that holds.
			halt = true;
		}
		m_halted = halt;
		if (m_tabButtons != null)
		{
			foreach (GameObject button in m_tabButtons)
			{
				UIUtil.SetDisableButton(button, halt);
			}
		}
		// The button stays disabled while either flag is set, so clearing one of them does not
		// undo the other.
		UIUtil.SetDisableButton(m_multiButton, halt || m_multiDisabled);
		// The event marks all depend on m_halted, so they are refreshed right after it changes.
		UpdateFrame();
	}

	/// <summary>マルチプレイのボタンを無効にする (メンテナンス中など)</summary>
	public void DisableMultiButton(bool disable)
	{
		m_multiDisabled = disable;
		// The same combination as in TutorialHalt, seen from the other flag.
		UIUtil.SetDisableButtonWithLabel(m_multiButton, disable || m_halted);
	}

	/// <summary>各タブのイベント表示を今の状態に合わせる</summary>
	public void UpdateFrame()
	{
		ToggleItemEventTab();
		ToogleGachaEventTab();
		ToogleShopEventTab();
		ToggleMonsterEventTab();
		ToggleGuild();
	}

	// タブのイベント表示は、タブが押せるときだけ出す (チュートリアルで止めている間は隠す)

	public void ToggleItemEventTab()
	{
		UIUtil.SetActive(m_itemEventTab, !m_halted);
	}

	public void ToogleGachaEventTab()
	{
		UIUtil.SetActive(m_gachaEventTab, !m_halted);
	}

	public void ToogleShopEventTab()
	{
		// The dictionary is indexed directly, so it must already hold the IsDisableShop key.
		bool closed = TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableShop];
		UIUtil.SetActive(m_shopEventTab, !m_halted && !closed);
	}

	public void ToggleMonsterEventTab()
	{
		UIUtil.SetActive(m_monsterEventTab, !m_halted);
	}

	public void ToggleGuild()
	{
		UIUtil.SetActive(m_guildEventTab, !m_halted);
		// The guild button is disabled along with its mark, which also makes ChangeToGuildTop
		// refuse while halted.
		UIUtil.SetDisableButton(m_guildButton, m_halted);
	}

	public void SwitchShopNewItemBanner(bool flag)
	{
		UIUtil.SetActive(m_shopNewItemBanner, flag);
	}

	public void SwitchItemNewBalloon(bool flag)
	{
		UIUtil.SetActive(m_itemNewBalloon, flag);
	}

	/// <summary>台湾版のボーグ (マナの泉の案内) 表示</summary>
	public void ToggleTW_Borg(bool flag)
	{
		UIUtil.SetActive(m_twBorg, flag);
	}

	public void ChangeIcon(ICON_IDX idx, string spriteName)
	{
		// A null list or an index past the list's end is ignored instead of throwing.
		if (m_tabIcons != null && (int)idx < m_tabIcons.Count)
		{
			UIUtil.SetSprite(m_tabIcons[(int)idx], spriteName);
		}
	}

	public void ChangeText(ICON_IDX idx, string text)
	{
		if (m_tabTexts != null && (int)idx < m_tabTexts.Count)
		{
			UIUtil.SetText(m_tabTexts[(int)idx], text);
		}
	}

	/// <summary>チャットのオーバーレイに、フッターに合わせたボタン表示をさせる</summary>
	public void SetChatUI()
	{
		GameObject overlay = UIManager.Internal.GetOverlay("OverlayChat", false);
		if (overlay == null)
		{
			return;
		}
		OverlayChat chat = overlay.GetComponent<OverlayChat>();
		if (chat != null)
		{
			chat.SetFooterUI();
		}
	}

	public void SetActiveChatBox(bool flag)
	{
		UIUtil.SetActive(m_chatBox, flag);
	}

	public void DisableChatBox(bool disable)
	{
		UIUtil.SetDisableButton(m_chatButton, disable);
	}

	// ギルドが使えてこの画面で出せるときだけ：ギルドの入口 (ギルド一覧：対抗戦とギルドTOP、未加入なら結成・加入)
	public void ChangeToGuildTop()
	{
		// Reuses the button's own tap check, so this entry point is blocked in exactly the cases
		// where the guild button itself is.
		if (!CanTap(m_guildButton))
		{
			return;
		}
		Singleton<GuildManager>.Instance.ShowCurrentGuildTop(null, false, true);
	}

	// 各ボタンの onClick (プレハブのボタンが呼ぶ)

	/// <summary>アイテムメニュー (交換所・工房・アイテム一覧)</summary>
	public void OnTapItem()
	{
		if (CanTapTab())
		{
			UIManager.ShowModal("PopupItemSelect");
		}
	}

	public void OnTapGacha()
	{
		if (CanTapTab())
		{
			UIManager.ChangeScreen("ScreenGachaTop");
		}
	}

	public void OnTapShop()
	{
		if (CanTapTab())
		{
			ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.RECOMMEND, false, null, null, null, false, false, ShopManager.FromWhrere.FROM_FOOTER);
		}
	}

	public void OnTapMonster()
	{
		if (CanTapTab())
		{
			UIManager.ChangeScreen("ScreenMonsterManage");
		}
	}

	/// <summary>その他メニュー (OtherScreenController)</summary>
	public void OnTapOther()
	{
		if (CanTapTab())
		{
			UIManager.ShowModal("ModalOther");
		}
	}

	/// <summary>マルチプレイの部屋探し</summary>
	public void OnTapMulti()
	{
		if (CanTap(m_multiButton))
		{
			UIManager.ShowModal("PopupMultiplayerJoin");
		}
	}

	/// <summary>チャット欄を開く</summary>
	public void OnTapChat()
	{
		GameObject overlay = UIManager.Internal.GetOverlay("OverlayChat", false);
		// The overlay is looked up on every tap. If it is absent, or the chat button is hidden or
		// disabled, the tap is dropped.
		if (overlay == null || !CanTap(m_chatButton))
		{
			return;
		}
		OverlayChat chat = overlay.GetComponent<OverlayChat>();
		if (chat != null)
		{
			chat.TapChatBtn(OverlayChat.BUTTON_ON);
		}
	}

	/// <summary>戻るボタン: 今の画面の戻る</summary>
	public void OnTapBack()
	{
		UIBase screen = UIManager.CurrentScreen();
		// The back press goes to whichever screen is current, and only while the back button is
		// shown and enabled through ActivateBackButton.
		if (screen != null && CanTap(m_backButton))
		{
			screen.OnBack();
		}
	}

	/// <summary>タブはチュートリアルで止めておらず、出ている (SwitchFooterTab) ときだけ押せる</summary>
	private bool CanTapTab()
	{
		// All tabs sit under one root, so hiding that root blocks every tab tap even when the tab
		// buttons themselves are enabled.
		return !m_halted && CanTap(m_tabRoot);
	}

	/// <summary>ボタンが出ていて、無効にされていない (TutorialHalt, DisableMultiButton, ActivateBackButton) ときだけ押せる</summary>
	private bool CanTap(GameObject button)
	{
		// activeInHierarchy treats a button under an inactive parent as hidden.
		if (button == null || !button.activeInHierarchy)
		{
			return false;
		}
		UIButton uiButton = button.GetComponent<UIButton>();
		// A button without a UIButton component counts as tappable once it is active.
		return uiButton == null || uiButton.isEnabled;
	}

	/// <summary>
	/// false で上にウィンドウが 1 枚重なった (暗くして奥に下げる)、true で 1 枚外れた。
	/// 重なりがなくなると元の depth に戻る。
	/// </summary>
	public void ToggleBlur(bool blur)
	{
		if (m_panel == null)
		{
			return;
		}
		// Captured on first use, so the depth the panel has at that moment becomes the value that
		// is restored later.
		if (m_defaultDepth < 0)
		{
			m_defaultDepth = m_panel.depth;
		}
		// With two windows opened (false twice), the count is 2 and the depth is m_blurDepth.
		// Closing one gives 1 and the depth stays at m_blurDepth; closing the second gives 0 and
		// restores the saved depth. Extra true calls at 0 keep the count at 0.
		m_blurCount = blur ? System.Math.Max(0, m_blurCount - 1) : m_blurCount + 1;
		m_panel.depth = m_blurCount > 0 ? m_blurDepth : m_defaultDepth;
	}
}
