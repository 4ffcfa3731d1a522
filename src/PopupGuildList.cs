/*
 * Shows a guild menu popup with up to five banner buttons, each driven by a nested strategy object
 * that implements IButtonType. The lazily built ButtonTypeDic maps each enum value to its
 * strategy. Initialize lays out every button once, and Update lays out again only the buttons
 * whose IsUpdate reports a change. Each button's enum value is also its index into six parallel
 * serialized lists of scene objects. Taps go through the private OnTap, which uses the shared
 * IsButtonPressed flag to block further taps until the strategy invokes the completion callback it
 * is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildList : UIWindow
{
    /// <summary>
    /// Set to true by OnTap and set back to false only when a strategy invokes the callback it
    /// receives.
    /// </summary>
    public bool IsButtonPressed;

    /// <summary>
    /// Six parallel lists indexed by (int)ButtonType, so inspector element order must follow the
    /// enum order: GuildWar at 0 through Help at 4.
    /// </summary>
    [SerializeField]
    private List<GameObject> ButtonList;
    [SerializeField]
    private List<GameObject> LockList;
    [SerializeField]
    private List<UILabel> LockMessageList;
    [SerializeField]
    private List<GameObject> MessageObjList;
    [SerializeField]
    private List<UILabel> MessageLabelList;
    [SerializeField]
    private List<UITexture> TextureList;

    /// <summary>
    /// Backing field for ButtonTypeDic, filled on the first access of that property.
    /// </summary>
    private Dictionary<ButtonType, IButtonType> _ButtonTypeDic;

    #region Override Methods

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        Setup();
    }

    /// <summary>
    /// Polls every strategy each frame; IsUpdate is read exactly once per button here because
    /// GuildWarButton stores the new state as a side effect of reading it.
    /// </summary>
    private void Update()
    {
        foreach (var item in ButtonTypeDic)
        {
            if (item.Value.IsUpdate)
            {
                Setup(item.Value);
            }
        }
    }

    #endregion

    #region Setup Methods

    private void Setup()
    {
        foreach (var item in ButtonTypeDic)
        {
            Setup(item.Value);
        }
    }

    /// <summary>
    /// The enum value is the list index, e.g. GuildJoin gives 3, so every list needs at least 4
    /// entries; if any list is shorter, the button is left untouched without an error.
    /// </summary>
    private void Setup(IButtonType buttonType)
    {
        var index = (int)buttonType.Type;
        if (ButtonList.Count <= index)
        {
            return;
        }
        if (LockList.Count <= index)
        {
            return;
        }
        if (LockMessageList.Count <= index)
        {
            return;
        }
        if (MessageObjList.Count <= index)
        {
            return;
        }
        if (MessageLabelList.Count <= index)
        {
            return;
        }
        if (TextureList.Count <= index)
        {
            return;
        }

        // A hidden button returns early, so its lock overlay, message and banner keep whatever
        // state they had before.
        if (!buttonType.IsDisplay)
        {
            UIUtil.SetActive(ButtonList[index], false);
            return;
        }

        // A displayed but inactive button stays visible, is disabled, and shows its lock overlay.
        UIUtil.SetActive(ButtonList[index], true);
        UIUtil.SetDisableButtonWithLabel(ButtonList[index], !buttonType.IsActive, false, 0.6f, false);
        UIUtil.SetActive(LockList[index], !buttonType.IsActive);
        // The lock message is written even when the button is active; most strategies return null
        // for it.
        UIUtil.SetText(LockMessageList[index], buttonType.LockMessage);

        var message = buttonType.Message;
        // A null or empty message hides the whole message object instead of showing an empty
        // label.
        if (!string.IsNullOrEmpty(message))
        {
            UIUtil.SetActive(MessageObjList[index], true);
            UIUtil.SetText(MessageLabelList[index], message);
        }
        else
        {
            UIUtil.SetActive(MessageObjList[index], false);
        }

        var bannerTexture = buttonType.BannerTexture;
        // The banner is assigned only when both the texture slot and the texture exist; otherwise
        // the previous texture stays.
        if (TextureList[index] != null && bannerTexture != null)
        {
            TextureList[index].mainTexture = bannerTexture;
        }
    }

    #endregion

    #region OnTap Methods

    public void OnTapGuildWar()
    {
        OnTap(ButtonType.GuildWar);
    }

    public void OnTapGuildTop()
    {
        OnTap(ButtonType.GuildTop);
    }

    public void OnTapGuildMake()
    {
        OnTap(ButtonType.GuildMake);
    }

    public void OnTapGuildJoin()
    {
        OnTap(ButtonType.GuildJoin);
    }

    public void OnTapHelp()
    {
        OnTap(ButtonType.Help);
    }

    /// <summary>
    /// Ignores types missing from the dictionary and ignores any tap while an earlier tap is still
    /// pending.
    /// </summary>
    private void OnTap(ButtonType buttonType)
    {
        if (!ButtonTypeDic.ContainsKey(buttonType))
        {
            return;
        }

        if (IsButtonPressed)
        {
            return;
        }
        IsButtonPressed = true;

        // The lambda clears the flag; GuildMake, GuildJoin and Help call it when their modal
        // closes.
        ButtonTypeDic[buttonType].OnTap(() => IsButtonPressed = false);
    }

    #endregion

    #region ButtonType

    /// <summary>
    /// Values 0 to 4 double as indexes into the serialized lists.
    /// </summary>
    private enum ButtonType
    {
        GuildWar,
        GuildTop,
        GuildMake,
        GuildJoin,
        Help
    }

    /// <summary>
    /// Each strategy receives this popup so its OnTap can hide it.
    /// </summary>
    private Dictionary<ButtonType, IButtonType> ButtonTypeDic
    {
        get
        {
            if (_ButtonTypeDic == null)
            {
                _ButtonTypeDic = new Dictionary<ButtonType, IButtonType>()
                {
                    { ButtonType.GuildWar, new GuildWarButton(this) },
                    { ButtonType.GuildTop, new GuildTopButton(this) },
                    { ButtonType.GuildMake, new GuildMakeButton(this) },
                    { ButtonType.GuildJoin, new GuildJoinButton(this) },
                    { ButtonType.Help, new HelpButton(this) },
                };
            }
            return _ButtonTypeDic;
        }
    }

    private interface IButtonType
    {
        ButtonType Type { get; }

        Texture BannerTexture { get; }
        bool IsDisplay { get; }
        bool IsActive { get; }

        /// <summary>
        /// Asks whether this button's layout must be refreshed in the current frame.
        /// </summary>
        bool IsUpdate { get; }

        string Message { get; }
        string LockMessage { get; }

        void OnTap(Action callback = null);
    }

    /// <summary>
    /// Defaults for every strategy: no banner, displayed, active, never needing a refresh, and no
    /// message or lock message.
    /// </summary>
    private abstract class AbstractButtonType : IButtonType
    {
        public AbstractButtonType(PopupGuildList popup)
        {
            Popup = popup;
        }

        protected PopupGuildList Popup { get; private set; }

        public abstract ButtonType Type
        {
            get;
        }

        public virtual Texture BannerTexture
        {
            get
            {
                return null;
            }
        }

        public virtual bool IsDisplay
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsActive
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsUpdate
        {
            get
            {
                return false;
            }
        }

        public virtual string Message
        {
            get
            {
                return null;
            }
        }

        public virtual string LockMessage
        {
            get
            {
                return null;
            }
        }

        public abstract void OnTap(Action callback = null);
    }

    private class GuildWarButton : AbstractButtonType
    {
        /// <summary>
        /// Holds the last IsActive value seen, so IsUpdate can detect a change.
        /// </summary>
        private bool CurrentActive = false;

        public GuildWarButton(PopupGuildList popup) : base(popup)
        {
            CurrentActive = IsActive;
        }

        public override ButtonType Type
        {
            get
            {
                return ButtonType.GuildWar;
            }
        }

        public override Texture BannerTexture
        {
            get
            {
                return AssetManager.EventBanners.GetTexture("bnr_Guild_list_01");
            }
        }

        /// <summary>
        /// Active only when the player is in a guild, event info exists, the event is not closed
        /// and CanEntry is true.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                if (!GuildManager.Instance.IsInGuild())
                {
                    return false;
                }
                if (GuildWarManager.EventInfo == null)
                {
                    return false;
                }
                if (GuildWarManager.EventInfo.IsClose)
                {
                    return false;
                }
                return GuildWarManager.EventInfo.CanEntry;
            }
        }

        /// <summary>
        /// Returns true once per change and records the new value. For example, an event opening
        /// flips false to true, which triggers exactly one Setup call.
        /// </summary>
        public override bool IsUpdate
        {
            get
            {
                if (CurrentActive == IsActive)
                {
                    return false;
                }
                CurrentActive = IsActive;
                return true;
            }
        }

        /// <summary>
        /// The message is shown even while the button is locked: closed text when there is no event
        /// info or the event is closed, otherwise the event's banner message.
        /// </summary>
        public override string Message
        {
            get
            {
                if (GuildWarManager.EventInfo == null)
                {
                    return UIManager.LocalizeKey("GUILD_WAR_CLOSE");
                }
                if (GuildWarManager.EventInfo.IsClose)
                {
                    return UIManager.LocalizeKey("GUILD_WAR_CLOSE");
                }
                return GuildWarManager.EventInfo.BannerMessage;
            }
        }

        /// <summary>
        /// Switches screens without invoking the callback.
        /// </summary>
        public override void OnTap(Action callback = null)
        {
            UIManager.ChangeScreen("ScreenGuildWar");
        }
    }

    private class GuildTopButton : AbstractButtonType
    {
        public GuildTopButton(PopupGuildList popup) : base(popup)
        {
        }

        public override ButtonType Type
        {
            get
            {
                return ButtonType.GuildTop;
            }
        }

        public override Texture BannerTexture
        {
            get
            {
                return AssetManager.EventBanners.GetTexture("bnr_Guild_list_02");
            }
        }

        /// <summary>
        /// GuildTop shows only inside a guild, while GuildMake, GuildJoin and Help show only
        /// outside one; GuildWar keeps the default and is always displayed.
        /// </summary>
        public override bool IsDisplay
        {
            get
            {
                return GuildManager.Instance.IsInGuild();
            }
        }

        /// <summary>
        /// Opens the current guild's top view, then hides this popup.
        /// </summary>
        public override void OnTap(Action callback = null)
        {
            GuildManager.Instance.ShowCurrentGuildTop();
            Popup.Hide();
        }
    }

    private class GuildMakeButton : AbstractButtonType
    {
        public GuildMakeButton(PopupGuildList popup) : base(popup)
        {
        }

        private int UserRank
        {
            get
            {
                return masterDataManager.Instance.userDataInfo.Lv;
            }
        }

        private int NeedMana
        {
            get
            {
                return GuildManager.Instance.GetNeedManaGuildMake();
            }
        }

        private int NeedRank
        {
            get
            {
                return GuildManager.Instance.GetNeedRankGuildMake();
            }
        }

        public override ButtonType Type
        {
            get
            {
                return ButtonType.GuildMake;
            }
        }

        public override bool IsDisplay
        {
            get
            {
                return !GuildManager.Instance.IsInGuild();
            }
        }

        /// <summary>
        /// Compares the user's level with the required rank. For example, level 20 against a
        /// requirement of 15 is active.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                return UserRank >= NeedRank;
            }
        }

        public override string Message
        {
            get
            {
                // When unlocked, the mana cost formatted with the n0 pattern, which groups digits
                // and drops decimals; when locked, null, so the message object is hidden.
                return IsActive ? UIUtil.Format("{0:n0}", NeedMana) : null;
            }
        }

        public override string LockMessage
        {
            get
            {
                // Fills the localized lock template with the required rank.
                return UIUtil.Format(UIManager.LocalizeKey("GUILD_LOCK_TEXT"), NeedRank);
            }
        }

        /// <summary>
        /// Opens the guild edit slide modal. On close it releases the tap lock, and if the player
        /// now belongs to a guild, it hides this popup and opens the guild top.
        /// </summary>
        public override void OnTap(Action callback = null)
        {
            var param = new Dictionary<string, object>();
            param.Add("ParamList", WidgetGuildEditStep.GetSlideHelpParam(WidgetGuildEditStep.SLIDE_TYPE.GUILD_MAKE));
            UIManager.ShowModal("PopupSlideGuildEdit", param, delegate (Dictionary<string, object> x) {
                if (callback != null)
                {
                    callback();
                }
                if (GuildManager.Instance.IsInGuild())
                {
                    Popup.Hide();
                    GuildManager.ShowGuildTop(null, false);
                }
            });
        }
    }

    private class GuildJoinButton : AbstractButtonType
    {
        public GuildJoinButton(PopupGuildList popup) : base(popup)
        {
        }

        public override ButtonType Type
        {
            get
            {
                return ButtonType.GuildJoin;
            }
        }

        public override bool IsDisplay
        {
            get
            {
                return !GuildManager.Instance.IsInGuild();
            }
        }

        /// <summary>
        /// Opens the guild search modal and releases the tap lock when the modal closes.
        /// </summary>
        public override void OnTap(Action callback = null)
        {
            var param = new Dictionary<string, object>();
            UIManager.ShowModal("PopupGuildSearchResult", param, delegate (Dictionary<string, object> result) {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    private class HelpButton : AbstractButtonType
    {
        public HelpButton(PopupGuildList popup) : base(popup)
        {
        }

        public override ButtonType Type
        {
            get
            {
                return ButtonType.Help;
            }
        }

        public override bool IsDisplay
        {
            get
            {
                return !GuildManager.Instance.IsInGuild();
            }
        }

        /// <summary>
        /// Opens the guild help slides and releases the tap lock when they close.
        /// </summary>
        public override void OnTap(Action callback = null)
        {
            var param = new Dictionary<string, object>();
            param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.GUILD_MAIN_HELP));
            UIManager.ShowModal("PopupSlideHelp", param, delegate (Dictionary<string, object> result) {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    #endregion
}
