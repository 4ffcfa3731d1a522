/*
 * Popup that lists world layers and reports the one the player taps. Initialize reads the title,
 * current layer id, layer dictionary and SetLayerId callback from data, then picks the normal or
 * collaboration background. It then starts BuildList as a coroutine. BuildList makes one parameter
 * dictionary per layer, creates a list part for each under the UIWrapContent, and hooks
 * UpdateSeriesListPart so recycled parts are refilled from m_paramList. A tap in a list part
 * reaches m_cbListAction, which forwards the layer id and hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PopupUndergroundList : UIWindow
{
    const int ROW_NUM_MAX = 7;

    [Header("For scroll")]

    /// <summary>
    /// ScrollViewのパス
    /// </summary>
    [SerializeField]
    UIPanel ScrollViewPanel;

    /// <summary>
    /// ScrollBarのパス
    /// </summary>
    [SerializeField]
    UIPanel ScrollBarContainer;

    /// <summary>
    /// wrapContentのパス
    /// </summary>
    [SerializeField]
    UIWrapContent m_wrapContent;

	[Header("For view")]
	
	/// <summary>
    /// タイトルのパス
    /// </summary>
    [SerializeField]
    GameObject m_title;

    /// <summary>
    /// listBGのパス
    /// </summary>
    [SerializeField]
    UISprite m_bgSprite;

    /// <summary>
    /// listBGのパス
    /// </summary>
    [SerializeField]
    [Header("For Collabo")]
    UITexture m_collaboSpBg;

    /// <summary>
    /// レイヤー情報の辞書
    /// </summary>
    Dictionary<int, AdditionalWorldLayerInfo> m_layerList;


	
    /// <summary>
    /// Layer shown as selected; 1 when data lacks "LayerId".
    /// </summary>
    int m_layerId = 1;

    /// <summary>
    /// リストに渡す引数
    /// </summary>
    List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();

    System.Action<int> m_cbAction;
    System.Action<Dictionary<string, object>> m_cbListAction;

    /// <summary>
    /// スペル記号コラボ背景を表示するか
    /// </summary>
    bool IsCollaboSp
    {
        get { return GetData<bool>("IsCollaboSp", false); }
    }

    /// <summary>
    /// テクスチャセットアクション
    /// </summary>
    protected System.Action<UITexture, string> SetTexture
    {
        get { return GetData<System.Action<UITexture, string>>("SetTexture", null); }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name='data'>Data.</param>
    /// <param name='cb'>Cb.</param>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        UIUtil.UILabel_SetText(m_title, UIUtil.GetData<string>(data, "Title", string.Empty));
        m_layerId = UIUtil.GetData<int>(data, "LayerId", 1);
        m_layerList = UIUtil.GetData<Dictionary<int, AdditionalWorldLayerInfo>>(data, "LayerDic", new Dictionary<int, AdditionalWorldLayerInfo>());
        m_cbAction = UIUtil.GetData<System.Action<int>>(data, "SetLayerId", null);
        // With IsCollaboSp set, data must also supply "SetTexture", which is invoked here to load
        // the collaboration background.
        if (IsCollaboSp)
        {
            UIUtil.SetActive(m_bgSprite, false);
            UIUtil.SetActive(m_collaboSpBg, true);
            SetTexture.Invoke(m_collaboSpBg, "Collabo_sp_big_bg");
        }
        else
        {
            UIUtil.SetActive(m_bgSprite, true);
            UIUtil.SetActive(m_collaboSpBg, false);
        }
        
        SetPanelDepthByParent(ScrollViewPanel, 1);
        SetPanelDepthByParent(ScrollBarContainer, 1);

        StartCoroutine("BuildList");
    }
	
	
	
	IEnumerator BuildList()
	{
		//リスト背景
		if (m_layerList.Count < 4)
		{
			// With fewer than four layers, both backgrounds shrink by 200 and the list moves down
			// by 100, half that amount; one frame passes before the parts are built.
			m_bgSprite.height -= 200;
			m_collaboSpBg.height -= 200;
            Util.SetLocalY(m_wrapContent.transform, m_wrapContent.transform.localPosition.y - 100f);
			yield return null;
		}
		
		// レイヤーごとにパラメーターを組み立てていきます
		foreach (KeyValuePair<int, AdditionalWorldLayerInfo> d in m_layerList)
        {
            var prm = new Dictionary<string, object>();
            prm.Add("layerInfo", d.Value);
            // Only the entry whose key equals m_layerId gets "select"; if no key matches, no row
            // is marked.
            if (d.Key == m_layerId)
            {
                prm.Add("select", true);
            }
            m_paramList.Add(prm);
        }

        // Shared by all list parts. A result with "SetLayerId" goes to the caller's callback, and
        // the window closes even when no id is given.
        m_cbListAction = delegate (Dictionary<string, object> res)
        {
			if(res.ContainsKey("SetLayerId") && m_cbAction != null){
				m_cbAction((int)res["SetLayerId"]);
			}
            Hide();
        };
		
        // 作組みたてたパラメーターを使って、
        // それぞれレイヤーパーツ生成し、
        // ラベル名およびボタン押下時、先程登録したイベント辞書へのキーを埋め込みます

        int index = 0;
        foreach (var param in m_paramList)
        {
            UIBase w = UIManager.LoadCommonWidget("UIWidgets/ListPartUndergroundList", param, m_wrapContent.transform);
			
			GameObject target = w.gameObject;
			// Parts are stacked downward, e.g. with itemSize 100 the third part (index 2) sits at
			// y = -200.
			float itemPosY = m_wrapContent.itemSize * -index;

            target.transform.localPosition = new Vector3(target.transform.localPosition.x, itemPosY, 0);

            UpdateSeriesListPart(target, index, index);
            ++index;
        }
		
		m_wrapContent.ResetFirstTime();
        // UI要素のセットアップ
        m_wrapContent.onInitializeItem = UpdateSeriesListPart;
        // Real indexes run downward from 0, so with 5 layers minIndex is -4 and the indexes span 0
        // to -4.
        m_wrapContent.minIndex = -(m_layerList.Count - 1);
        m_wrapContent.InitialSetup();
	}

    /// <summary>
    /// 内容更新イベント
    /// </summary>
    void UpdateSeriesListPart(GameObject gobj, int index, int realIndex)
    {
        // Negative real indexes are mirrored to list positions, e.g. -3 becomes 3; an out-of-range
        // position leaves the recycled part unchanged.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if (realIndex < 0 || realIndex >= m_paramList.Count)
        {
            return;
        }

        Dictionary<string, object> param = m_paramList[realIndex];

        ListPartUndergroundList s = gobj.GetComponent<ListPartUndergroundList>();
        if (s != null)
        {
            s.UpdateData(param, m_cbListAction);
        }
    }

	public override void OnFinal()
    {
        base.OnFinal();
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public override void Hide()
    {
        base.Hide();
    }
}
