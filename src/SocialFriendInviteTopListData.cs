/*
 * Holds one invite reward row. init copies every field from a
 * response_SOCIAL_FRIEND_INVITE_TOP_LIST, and the properties expose the copied values read-only.
 * Before init runs, the strings are null and the numbers are 0.
 */
using UnityEngine;

public class SocialFriendInviteTopListData
{
    /// <summary>
    /// The patterns are numbered 1 to 3.
    /// </summary>
    public enum REWARD_PATTERN
    {
        INSTALL         = 1,    //!< インストール報酬
        MULTI_PLAY_NUM  = 2,    //!< マルチプレイ回数報酬
        BROTHER_LEVEL   = 3,    //!< ブラザーレベル報酬
    };

    private string achievement;
    private int assetCategoryId;
    private int assetValue;
    private int assetNum;
    private string assetInfo;
    private int patternFlg;
    private int checkValue;
    private string title;
    private string message;

    /// <summary>
    /// Can be called again, and each call overwrites all nine fields with the new response.
    /// </summary>
    public void init( response_SOCIAL_FRIEND_INVITE_TOP_LIST data )
    {
        this.achievement = data.achievement;
        this.assetCategoryId = data.assetCategoryId;
        this.assetValue = data.assetValue;
        this.assetNum = data.assetNum;
        this.assetInfo = data.assetInfo;
        this.patternFlg = data.patternFlg;
        this.checkValue = data.checkValue;
        this.title = data.title;
        this.message = data.message;
    }

    public string Title { get { return this.title; } }
    public string Message { get { return this.message; } }
    public string Achievement { get { return this.achievement; } }
    public int AssetCategoryId { get { return this.assetCategoryId; } }
    public int AssetValue { get { return this.assetValue; } }
    public int AssetNum { get { return this.assetNum; } }
    public string AssetInfo { get { return this.assetInfo; } }
    public int PatternFlg { get { return this.patternFlg; } }
    public int CheckValue { get { return this.checkValue; } }
}
