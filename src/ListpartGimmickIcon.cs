/*
 * Shows one gimmick icon with its name and, when useFlash is set, a flashing active marker. A tap
 * opens the icon's tip, then follows each tip's NextTipsId, opening the next popup when the
 * previous one closes. If an owning PopupGimmickIcon was passed, it is locked through
 * SetTipsOpenWindowLock while the chain runs. It is unlocked when the chain ends or when the first
 * tip is missing.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class ListpartGimmickIcon : UIWindow
{
	private const float TIPS_INTERVAL = 0;
	
	[SerializeField]
	private UITexture m_gimmickIconTexture;
	
	[SerializeField]
	private UILabel m_gimmickIconName;

	[SerializeField]
	private GameObject m_flashObject;

	[SerializeField]
	private GameObject m_gimmickIconActive;

	[SerializeField]
	private UILabel m_gimmickIconActiveText;

	private int m_iconId;
	private int m_tipsId;
	private bool m_useFlash;
	/// <summary>
	/// Stays -1 until the owner assigns an index through ListIndex.
	/// </summary>
	private int m_listIndex = -1;
	
	private PopupGimmickIcon m_listWindow = null;

	public int ListIndex
	{
		get { return m_listIndex; }
		set { m_listIndex = value; }
	}

	public override void Initialize(Dictionary<string, object> data , System.Action<Dictionary<string, object>> cb)
	{
		//ギミックアイコンのデフォルト設定.
		base.Initialize(data, cb);

		m_iconId = UIUtil.GetData<int>(data, "iconId", 0);
		m_tipsId = UIUtil.GetData<int>(data, "tipsId", 0);
		m_useFlash = UIUtil.GetData<bool>(data, "useFlash", false); //この処理には反射でギミックのステータスが変わったときに通知する仕組みがない.
		m_listWindow = UIUtil.GetData<PopupGimmickIcon>(data, "PopupGimmickIcon", null);

		// The texture is set only for positive icon ids; an id of 0 keeps the prefab's texture.
		if(m_gimmickIconTexture != null && m_iconId > 0)
		{
			m_gimmickIconTexture.mainTexture = AssetManager.GetGimmickIcon(m_iconId);
		}

		UIUtil.SetText(m_gimmickIconName.gameObject, UIUtil.GetData<string>(data, "gimmickName", string.Empty));

		//アクティブかどうかの設定
		UIUtil.SetActive(m_flashObject,          m_useFlash);
		
		//アクティブ表示の場合に点滅を合わせる
		UIUtil.SetActive(m_gimmickIconActive,    m_useFlash);
		UIUtil.SetText(m_gimmickIconActiveText.gameObject, UIManager.LocalizeKey("GIMMICK_HINT_ICON_ACTIVE"));
	}
	
	//ギミックアイコン押下.
	public void OnTapIcon()
	{
		if(m_listWindow != null)
		{
			m_listWindow.SetTipsOpenWindowLock(true);
		}
		
		// The lock taken above is released by OpenPopup.
		StartCoroutine(OpenPopup(m_tipsId));
	}

	/// <summary>
	/// ポップアップを連続で開く関数.
	/// </summary>
	/// <param name="tipsId">Tips identifier.</param>
	private IEnumerator OpenPopup(int tipsId, float interval = 0)
	{
		//ポップアップデータの取得
		var tipsData = MasterDataAssets.GetTipsData(tipsId);
		if(tipsData == null){
			//エラーの場合
			Debug.LogError("TipsId " + tipsId + " is not found");
			
			if(m_listWindow != null)
			{
				m_listWindow.SetTipsOpenWindowLock(false);
			}
			
			yield break;
		}
		
		// Even with the default interval of 0 this waits at least one frame.
		yield return new WaitForSeconds(interval);
		
		var Param = new Dictionary< string , object >();
		Param.Add("TipsTitle",  UIManager.LocalizeTitleKey(tipsData.SearchKey) );
		Param.Add("TipsMessage", UIManager.LocalizeKey(tipsData.SearchKey) );
		if(!string.IsNullOrEmpty(tipsData.ImagePath)) {
			//ポップアップ画像が指定されていたら上書き.
			Param.Add("TipsImage", tipsData.ImagePath );
		}
		Param.Add("UseBackground",  false);
		// A tip that names itself as next ends the chain the same way NextTipsId 0 does. The owner
		// is unlocked only when the chain ends.
		UIManager.ShowModal( "PopupTips" , Param , (cb) => {
			
			if(tipsData.NextTipsId > 0 && tipsData.NextTipsId != tipsId) {
				//NOTE: ここを抜け出さないとIDが無限ループしてSTACKが溢れるのを防ぐ.
				StartCoroutine(OpenPopup(tipsData.NextTipsId));
			}else if(m_listWindow != null){
				m_listWindow.SetTipsOpenWindowLock(false);
			}
		} , false);
	}
}
