/*
 * Renders one guild menu button from a menu id and sends that id to the owner's callback when
 * tapped. The label is a localized key built from the id. Menu id 1 shows a badge with the pending
 * join request count, and ids 5 and 6 use the warning button sprite. Initialize and OnUpdateData
 * both rebuild the whole button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartGuildMenu : UICommonWidget
{
    /// <summary>
    /// Used for menu ids 5 and 6; every other id uses Normal_SpriteName.
    /// </summary>
    private const string Warning_SpriteName = "Button_Square_Alt2";
    private const string Normal_SpriteName  = "Button_Square_Normal";

    #region Serialize

    [SerializeField]
    private UILabel m_nameLabel;
    [SerializeField]
    private GameObject m_badgeTop;
    [SerializeField]
    private UILabel m_badgeCntLabel;

    /// <summary>
    /// 危険色変更用
    /// </summary>
    [SerializeField]
    private UISprite m_sprMenuBtn;

    /// <summary>
    /// 危険色変更用
    /// </summary>
    [SerializeField]
    private UIButton m_btnMenuBtn;

    #endregion Serialize


    private int m_guildMenuId;
    private Action<int> m_callbackInt;


    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        this.InterpretParam();
        this.SetUpData();
    }

    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
    {
        base.OnUpdateData(data, cb);
        this.InterpretParam();
        this.SetUpData();
    }

    private void InterpretParam()
    {
        this.m_guildMenuId = UIUtil.GetData<int>(this.m_data, "guildMenuId", 0);
        this.m_callbackInt = UIUtil.GetData<Action<int>>(this.m_data, "callbackInt", null);
    }

    private void SetUpData()
    {
        // The key pads the id to two digits, e.g. id 5 gives "GUILD_MENU_05".
        this.m_nameLabel.text = UIManager.LocalizeKey(string.Format("GUILD_MENU_{0:00}", this.m_guildMenuId));

        this.UpdateBadge();

        // 危険色変更
        if(m_guildMenuId == 6 ||
           m_guildMenuId == 5)
        {
            // Both the sprite and the button's normalSprite are set, so the button keeps the
            // chosen look when it returns to its normal state.
            m_sprMenuBtn.spriteName = Warning_SpriteName;
            m_btnMenuBtn.normalSprite = Warning_SpriteName;
        }
        else
        {
            // 通常色に戻す
            m_sprMenuBtn.spriteName = Normal_SpriteName;
            m_btnMenuBtn.normalSprite = Normal_SpriteName;
        }
    }

    /// <summary>
    /// Public so the owner can refresh only the badge. It is hidden first and shown only for menu
    /// id 1 with a count above zero.
    /// </summary>
    public void UpdateBadge()
    {
        this.m_badgeTop.SetActive(false);

        if (this.m_guildMenuId == 1)
        {
            int joinReqCnt = Singleton<GuildManager>.Instance.OtherJoinReqCntForMyGuild;

            if (joinReqCnt > 0)
            {
                this.m_badgeTop.SetActive(true);
                this.m_badgeCntLabel.text = joinReqCnt.ToString();
            }
        }
    }

    public void OnTapList()
    {
        // Does nothing when no callback was passed.
        if (this.m_callbackInt != null)
        {
            this.m_callbackInt(this.m_guildMenuId);
        }
    }
}
