/*
 * One trophy row. SetupUI fills the count, message and icon from a TrophyData entry, opens an
 * optional detail panel and grows the row height to fit it. Plain TrophyCount, TrophyMessage and
 * TrophyIcon entries then override those values. Initialize records the widget's starting height
 * before the first SetupUI, and each SetupUI resets to it, so reused rows do not keep growing.
 * PlayAnimation runs the row animation, then the detail panel's tween, then the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Random = UnityEngine.Random;

public class ListPartDivinePalaceTrophy : UICommonWidget
{
    [SerializeField] private UILabel m_trophyCount;
    [SerializeField] private UILabel m_trophyMessage;
    [SerializeField] private UITexture m_trophyIcon;
    [SerializeField] private UITexture m_trophyTexture;
    [SerializeField] private GameObject m_clearObject;
    [SerializeField] private GameObject[] m_detailObjects;
    
    [SerializeField] private GameObject m_mainWrap;
    [SerializeField] private GameObject m_totalWrap;
    [SerializeField] private UILabel m_totalTrophyCount;

    private EventCompletionMonsterTrophyItem m_trophyData;
    /// <summary>
    /// Captured once in Initialize; SetupUI restores it before adding any detail height.
    /// </summary>
    private int m_originalHeight;
    /// <summary>
    /// The detail panel chosen by the last SetupUI, or null; WaitForAnimation tweens it in.
    /// </summary>
    private GameObject m_currentDetailObject;
    
    // 合計表示の色
    private Color32 m_totalColor = new Color32(230,140,0,255);

    public ListPartDivinePalaceTrophy() : base()
    {}
    
    public override void Initialize(
	    Dictionary<string, object> data,
	    Action<Dictionary<string, object>> cb = null
    )
    {
        base.Initialize(data, cb);
        
        //トロフィー画像をセット
        UserItemData.SetItemTexture(16,m_trophyTexture);

        // The height must be read before SetupUI below, which may enlarge it.
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            m_originalHeight = widget.height;
        }
        
        if (m_data != null)
        {
            SetupUI();
        }
    }

    protected override void OnUpdateData(
        Dictionary<string, object> data,
        Action<Dictionary<string, object>> cb = null
    )
    {
        base.OnUpdateData(data, cb);

        if (m_data != null)
        {
            SetupUI();
        }
    }

    private void SetupUI()
    {
        // Turn off detail views
        for (int ii = 0; ii < m_detailObjects.Length; ii++)
        {
            if (m_detailObjects[ii] != null)
            {
                m_detailObjects[ii].SetActive(false);
            }
        }
		
        m_currentDetailObject = null;

        // Reset to original height
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.height = m_originalHeight;
        }
        if (m_data != null && m_data.ContainsKey("TrophyData"))
        {
            m_trophyData = (EventCompletionMonsterTrophyItem)m_data["TrophyData"];
            m_trophyCount.text = string.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), m_trophyData.TrophyCount);
            m_trophyMessage.text = string.Format(
                masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription(m_trophyData.Id),
                m_trophyData.StatusValue
            );
            SetIcon(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId(m_trophyData.Id), m_trophyIcon);

            // Turn on detail box for trophies that have it
            if (m_detailObjects != null && m_trophyData.DetailInfo >0 && (int) m_trophyData.DetailInfo - 1 < m_detailObjects.Length
                 && m_detailObjects[(int)m_trophyData.DetailInfo - 1] != null)
            {
                // DetailInfo is one-based, with 0 meaning no panel: DetailInfo 2 picks
                // m_detailObjects[1], and values past the array length are ignored.
                m_currentDetailObject = m_detailObjects[(int)m_trophyData.DetailInfo - 1];
                m_currentDetailObject.SetActive(true);

                UIWidget detailWidget = m_detailObjects[(int)m_trophyData.DetailInfo - 1].GetComponent<UIWidget>();
                if (widget != null && detailWidget != null)
                {
                    float scale = 1;
                    if (m_mainWrap != null)
                    {
                        scale = m_mainWrap.transform.localScale.x;
                    }
                    // Adds the panel height scaled by the main wrap's x scale, truncated to an
                    // integer: a panel 100 high at scale 0.8 adds 80.
                    widget.height += (int) (detailWidget.height * scale);
                }

                if (GetData<bool>(m_data, "isResult", false))
                {
                    if (m_trophyData.Status != EventCompletionMonsterTrophyItem.TrophyStatus.COMPLETE)
                    {
                        // In results an incomplete trophy's panel starts hidden, but it stays as
                        // m_currentDetailObject and the row keeps the added height, so
                        // WaitForAnimation can reveal it later.
                        m_currentDetailObject.SetActive(false);
                    }
                }
            }

            SetClearObject();
        }

        // These plain entries run after TrophyData and override the values it set.
        if (m_data != null && m_data.ContainsKey("TrophyCount"))
        {
            m_trophyCount.text = (string)m_data["TrophyCount"];
        }

        if (m_data != null && m_data.ContainsKey("TrophyMessage"))
        {
            m_trophyMessage.text = (string)m_data["TrophyMessage"];
        }

        if (m_data != null && m_data.ContainsKey("TrophyIcon"))
        {
            SetIcon((int)m_data["TrophyIcon"], m_trophyIcon);
        }
        
        // Only the presence of IsTotal matters, not its value. Its colour replaces the white or
        // grey that SetClearObject set.
        if (m_data != null && m_data.ContainsKey("IsTotal"))
        {
            m_trophyCount.color = m_totalColor;
            m_trophyMessage.color = m_totalColor;

            // Turn on total layout
            if (m_mainWrap != null && m_totalWrap != null)
            {
                m_mainWrap.SetActive(false);
                m_totalWrap.SetActive(true);

                if (m_data != null && m_data.ContainsKey("TrophyCount"))
                {
                    // This is set only when TrophyCount is also present; otherwise the total label
                    // keeps its previous text.
                    m_totalTrophyCount.text = (string)m_data["TrophyCount"];
                }
            }
        }
        else
        {
            // Turn on main layout
            if (m_mainWrap != null && m_totalWrap != null)
            {
                m_mainWrap.SetActive(true);
                m_totalWrap.SetActive(false);
            }
        }
    }
    
    private void SetClearObject()
    {
        if (m_clearObject != null)
        {
            // Any other status leaves the stamp and colours unchanged.
            switch (m_trophyData.Status)
            {
                case EventCompletionMonsterTrophyItem.TrophyStatus.NOT_COMPLETE :
                case EventCompletionMonsterTrophyItem.TrophyStatus.NEW :
                    m_clearObject.SetActive(false);    
                    m_trophyCount.color = Color.white;
                    m_trophyMessage.color = Color.white;
                    break;
                case EventCompletionMonsterTrophyItem.TrophyStatus.COMPLETE :
                    m_clearObject.SetActive(true);
                    m_trophyCount.color = Color.grey;
                    m_trophyMessage.color = Color.grey;
                    break;
            }
        }    
    }

    public void PlayAnimation(Action callback)
    {
        StartCoroutine(WaitForAnimation(callback));
    }

    private IEnumerator WaitForAnimation(Action callback)
    {
        animation.Play();
        // Yields once before the first isPlaying check, then polls every frame until the clip
        // ends.
        yield return new WaitForEndOfFrame();
        while (animation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
		
        if (m_currentDetailObject != null)
        {
            UITweener tween = m_currentDetailObject.GetComponent<UITweener>();
            if (tween != null)
            {
                // Activating the panel here reveals it even when SetupUI hid it for an incomplete
                // result, but only if it has a tween; the coroutine then waits for the tween's
                // duration.
                m_currentDetailObject.SetActive(true);
				tween.ResetToBeginning();
	            tween.PlayForward();
                yield return new WaitForSeconds(tween.duration);
            }
        }

        if (callback != null)
        {
            // The callback runs whether or not a detail tween played.
            callback.Invoke();
        }
    }

    public void PlaySoundEffect()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_MANA_HIT);
        // Reapplies the stamp and colours from the stored trophy status along with the sound.
        SetClearObject();
    }

    public EventCompletionMonsterTrophyItem GetTrophyData()
    {
        return m_trophyData;
    }
	
	// アイコンIDから画像名を作り、テクスチャを読み込んで表示する
    public static void SetIcon(int iconId, UITexture ut)
    {
        // An id of 0 or less, or an image that fails to load, hides the texture instead of leaving
        // the old one showing.
        if (iconId <= 0)
        {
            ut.enabled = false;
            return;
        }
        Texture tex = null;
        // D2 pads to at least two digits: icon 7 loads TrophyIcon_07 and icon 123 loads
        // TrophyIcon_123.
        string imageName = "TrophyIcon_" + iconId.ToString("D2");
        tex = AssetManager.LoadGameObject(
            "Images/GeneralIcons/GeneralIcons",
            imageName,
            typeof(Texture)
        ) as Texture;
        if (tex != null)
        {
            ut.mainTexture = tex;
            ut.enabled = true;
        }
        else
        {
            ut.enabled = false;
        }
    }
}
