/*
 * Shows the invite-reward confirmation. Initialize hides the window when the feature is off;
 * otherwise it requests the invite top data. DataOK stores the result, starts the header image
 * download and fills the reward boxes. SetupUI chooses a large or small box by list size and fills
 * its slots in order, and SetupObject dresses each slot by reward category. The open-invite button
 * hides this window and opens the full invite popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendInviteDialogConfirm : UIWindow
{

    /// <summary>
    /// Set only in DataOK; SetupUI, DownLoadBannerImage and the download callback read it.
    /// </summary>
    private SocialFriendInviteTopData m_InviteTopData;

    [SerializeField]
    private UITexture headerBG;
    bool IsHeaderbgDrawn = false;

    [SerializeField]
    private GameObject m_smallBox;

    [SerializeField]
    private GameObject m_largeBox;

    [SerializeField]
    private GameObject[] m_smallBoxObjects;

    [SerializeField]
    private GameObject[] m_largeBoxObjects;

    /// <summary>
    /// Download callback, as in the main invite dialog. It loads the header only while
    /// IsHeaderbgDrawn is false, top data exists, the path is non-null and the file is reported
    /// present.
    /// </summary>
    private void drowBgimage()
    {
        if (IsHeaderbgDrawn == false)
        {
            if (m_InviteTopData != null)
            {
                if (m_InviteTopData.assetbundlePath != null)
                {
                    bool checkfile = AssetManager.IsImageExists(m_InviteTopData.assetbundlePath);
                    if (checkfile == true)
                    {
                        Debug.Log("headerimagedrow");
                        headerBG.mainTexture = AssetManager.LoadTexture(m_InviteTopData.assetbundlePath, 1, 1, TextureFormat.RGBA4444, false, false);

                    }
                }
            }

        }
    }

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        //設定で、機能の開閉ができる
        if (masterDataManager.Instance.isFriendInviteAvailable() == false)
        {
            // Returning here skips the request, so DataOK and SetupUI never run for this opening.
            this.Hide();
            return;
        }
        this.CallApi();
        IsHeaderbgDrawn = false;
    }


    private void SetupUI()
    {
        // A missing or empty list leaves both boxes as they are.
        if (m_InviteTopData != null && m_InviteTopData.inviteList.Count > 0)
        {
            //リストの個数に準じて大きい箱か、小さい箱を選択
            var box = m_smallBoxObjects;

            // Three or more entries use the large box and one or two use the small box. Only the
            // chosen container is activated here; the other one is not touched.
            if (m_InviteTopData.inviteList.Count > 2)
            {
                box = m_largeBoxObjects;
                m_largeBox.SetActive(true);
            }
            else
            {
                m_smallBox.SetActive(true);
            }

            var count = 0;
            //対象オブジェクトを設定する
            for (var i = 0; i < m_InviteTopData.inviteList.Count; i++)
            {

                //配列外を参照させない
                if (m_InviteTopData.inviteList[i].PatternFlg != 1 || count < 0 || count >= box.Length)
                {
                    // Entries whose PatternFlg is not 1 use no slot, and entries after the last
                    // slot is filled are dropped. For example, flags 1,0,1,1 with two slots put
                    // entry 0 in slot 0 and entry 2 in slot 1, and drop entry 3.
                    continue;
                }
                this.SetupObject(box[count], m_InviteTopData.inviteList[i]);

                count++;
            }
        }
    }

    /// <summary>
    /// Each handled category turns on one icon child and the label child, and writes AssetInfo into
    /// the label. Any other category leaves the slot untouched. The slot must have children named
    /// as used below, or FindChild returns null and the access throws.
    /// </summary>
    private void SetupObject(GameObject obj, SocialFriendInviteTopListData data)
    {
        switch (data.AssetCategoryId)
        {
            case UserData.ITEM_CATEGORY.PAID:
                obj.transform.FindChild("reward_crystal").gameObject.SetActive(true);
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                break;

            case UserData.ITEM_CATEGORY.MANA:
                obj.transform.FindChild("reward_mana").gameObject.SetActive(true);
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                break;

            case UserData.ITEM_CATEGORY.EVENT_TREASURE:
                obj.transform.FindChild("reward_texture").gameObject.SetActive(true);
                // For texture categories, AssetValue picks the image through the matching loader:
                // event item, monster icon, evolution material icon, item or chest.
                TreasureEventInfo.SetEventItemTexture(data.AssetValue, obj.transform.FindChild("reward_texture").GetComponent<UITexture>());
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                break;
                
            case UserData.ITEM_CATEGORY.MONSTER:
                obj.transform.FindChild("reward_texture").gameObject.SetActive(true);
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                MonsterManager.SetMonsterIconTexture(data.AssetValue,obj.transform.FindChild("reward_texture").GetComponent<UITexture>());
                break;
                
            case UserData.ITEM_CATEGORY.EVOLUTION_MATERIAL:
                obj.transform.FindChild("reward_texture").gameObject.SetActive(true);
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                MonsterManager.SetEvolutionMaterialIconTexture(data.AssetValue,obj.transform.FindChild("reward_texture").GetComponent<UITexture>());
                break;

            case UserData.ITEM_CATEGORY.SPECIAL_TREASURE:
                obj.transform.FindChild("reward_texture").gameObject.SetActive(true);
                UserItemData.SetItemTexture(data.AssetValue,obj.transform.FindChild("reward_texture").GetComponent<UITexture>());
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                break;

            case UserData.ITEM_CATEGORY.TREASURE_CHEST:
                obj.transform.FindChild("reward_texture").gameObject.SetActive(true);
                // Chest textures are looked up by name, chest_ followed by AssetValue; for
                // example, a value of 2 gives chest_2.
                AssetManager.ItemResources.SetTexture(obj.transform.FindChild("reward_texture").GetComponent<UITexture>().GetComponent<UITexture>(), "chest_"+data.AssetValue);
                obj.transform.FindChild("label").gameObject.SetActive(true);
                obj.transform.FindChild("label").GetComponent<UILabel>().text = data.AssetInfo;
                break;
        }
    }


    /// <summary>
    /// Checks direct children only, not deeper levels, inactive ones included, and returns the
    /// first whose name matches, or null.
    /// </summary>
    Transform FindInactiveChild(Transform t, string name)
    {
        foreach (Transform child in t)
        {
            if (child.gameObject.name == name)
            {
                return child;
            }
        }

        return null;
    }

    public void OnClick_OnOpenInviteDialog()
    {
        //基本送り返して
        this.Hide();
        //本当は、FriendInviteDialog.Showを呼びたいけど
        //CalssLoader周りの処理がつらたんなので
        //ShowModalで無理矢理呼び出す
        UIManager.ShowModal("PopupInvite");
    }

    private void CallApi()
    {
        // Sends the request without a parameter object, unlike the main dialog, which adds
        // background and type ids.
        APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_FRIEND_INVITE_TOP, this, "DataOK", "DataFail");
    }

    public void DataOK()
    {
        m_InviteTopData = masterDataManager.Instance.socialData.friendInviteTopData;
        Debug.Log("DATA OK");
        // DownLoadBannerImage and SetupUI both read the freshly stored top data, so the assignment
        // above has to come first.
        DownLoadBannerImage();
        SetupUI();
    }

    public void DataFail()
    {
    }
    private void DownLoadBannerImage()
    {
        //仮置き
        if (m_InviteTopData.assetbundlePath != null && m_InviteTopData.accessPath != null)
        {
            System.Action cb = new System.Action(drowBgimage);
            string LoadImageKey = "InviteHeaderConfirm";

            // Uses the key InviteHeaderConfirm, which differs from the main dialog's InviteHeader;
            // drowBgimage is the callback.
            DownloadManager.Instance.StartDownloadRawImage(m_InviteTopData.assetbundlePath, m_InviteTopData.accessPath, LoadImageKey, cb);
        }
        else
        {
            //無い場合も、デフォバナーを表示したいので、表示する系の処理はUIPopupInviteConfirm側で。
        }
    }
}
