/*
 * Shows one information entry in a modal web window. Initialize takes an info item from
 * data["info"], turns its view path into the page URL, and gives URL and title to the base window.
 * It then keeps the original data and fills the title and date labels. Without an info item, none
 * of this, including base setup, runs.
 */
using System;  
using System.Collections.Generic;  
using System.Security.Cryptography;  
using UnityEngine;

public class WebViewInfo : ModalWebWindow {
    
     [SerializeField] protected UILabel dialogDate;                    // ダイアログ日付
		
	//--------------------------------------------------------------
	/** 初期化 */
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{	
        informationListItem view = UIUtil.GetData<informationListItem>(data, "info"); 
        if(view!=null)
        {
            m_url = APIAgent.Instance.FixPath(view.InfoViewPath);

            DebugEx.LogLime(m_url);

            Dictionary<string, object> winData = new Dictionary<string, object>();
            winData.Add("url", m_url);
            winData.Add("title", view.Title);
            base.Initialize( winData, cb );

            m_data = data;

            UIUtil.SetText(dialogTitle, view.Title);

            // OpenTime is a Unix timestamp held as a string; it is converted to local time and
            // shown as month/day hour:minute.
            DateTime time = GlobalTime.GetLocalDateFromUnixTimestamp((long.Parse(view.OpenTime)));
            UIUtil.SetText(dialogDate,  time.ToString("MM/dd HH:mm"));
        }
    }
}
