/*
 * Hosts the astral map inside a ModalAstralMapSelect: it marks new map points, scales itself to
 * fit the modal and forwards point taps back to the modal. Initialize needs the modal under the
 * ModalAstralMapSelect option, plus UIWidget components on both the modal and this object. Without
 * them it returns before any setup, and IsInit stays true. The scaling coroutine clears the init
 * flag only when it finishes, so callers can poll IsInit to know when the layout is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetAstralMapSelect : UICommonWidget
{
	[SerializeField]
	public GameObject MapObjectWrap;
	[SerializeField]
	public GameObject WrapDay;
	[SerializeField]
	public GameObject WrapNight;
	[SerializeField]
	private ParticleSystem BeamParticle;
	
	private ModalAstralMapSelect m_modalAstralMapSelect = null;

	/// <summary>
	/// True from Initialize until SetWidgetScale completes.
	/// </summary>
	private bool	m_isInit	= true;
	public bool IsInit() { return m_isInit; }

	[SerializeField]private GameObject TutorialHand;
	
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		m_isInit = true;
		m_modalAstralMapSelect = GetData<ModalAstralMapSelect>( "ModalAstralMapSelect", null );
		if( m_modalAstralMapSelect == null ||
			m_modalAstralMapSelect.transform.GetComponent<UIWidget>() == null ||
			this.GetComponent<UIWidget>() == null )
		{
			return;
		}

		SetupUI();
		StartCoroutine( SetWidgetScale() );
	}
	
	
	/// <summary>
	/// The tutorial hand follows the isUnlock option, and the beam starts hidden. For each map
	/// point that has a NEW_icon child, the badge is hidden when SubId is 0 or DIVINE_PALACE. Other
	/// points show it when the stored ASTRAL_MAP_TUTO_ key for their astral type reads 0 and the
	/// point is not locked.
	/// </summary>
	private void SetupUI()
	{
		UIUtil.SetActive( TutorialHand, GetData<bool>( "isUnlock", false ) );
		UIUtil.SetActive( BeamParticle, false );
		
		AstralMapObjectParams[] objectParams = MapObjectWrap.GetComponentsInChildren<AstralMapObjectParams>();
		for(int nOParams=0;nOParams<objectParams.Length;nOParams++){
			Transform tNEW = objectParams[nOParams].transform.FindChild("NEW_icon");
			if( tNEW == null ) { continue; }
			if( (int)objectParams[nOParams].SubId == 0 || objectParams[nOParams].SubId == AstralMapDataManager.ASTRAL_SELECT_TYPE.DIVINE_PALACE )
			{
				UIUtil.SetActive( tNEW, false );	// 拡散スター以外 
			}
			else
			{
				bool isNew = false;
				// 「NEW」チェック 
				AstralMapDataManager.ASTRAL_TYPE astralType = AstralMapDataManager.GetAstralTypeBySubId( objectParams[nOParams].SubId );
				string keyStr = UIUtil.Format( "ASTRAL_MAP_TUTO_{0}", astralType );
				if( TeldevoPrefs.GetInt( keyStr ) == 0 )
				{
					isNew = true;
				}
				
				// 未解放のものに「NEW」を出さない 
				if(objectParams[nOParams].IsLocked)
				{
					isNew = false;
				}

				UIUtil.SetActive( tNEW, isNew );
			}
		}
	}
	
	/// <summary>
	/// Waits two end-of-frame steps before reading the heights. It then sets the x and y scale to
	/// parent height over own height and multiplies by the optional WidgetScale. For example, a
	/// parent of 1280 and a widget of 1600 with WidgetScale 1 give 0.8. The multiply also scales z.
	/// </summary>
	private IEnumerator SetWidgetScale()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		float parentHeight = m_modalAstralMapSelect.transform.GetComponent<UIWidget>().height;
		float widgetHeight = this.GetComponent<UIWidget>().height;

		Vector3 widgetScale = transform.localScale;
		float newScale = parentHeight / widgetHeight;
		widgetScale.x = newScale;
		widgetScale.y = newScale;

		transform.localScale = widgetScale * GetData<float>( "WidgetScale", 1.0f );

		m_isInit = false;
	}
	
	
	/// <summary>
	/// Depends on Initialize having found the modal, and passes the tapped point straight to it.
	/// </summary>
	public void OnTapPoint( AstralMapObjectParams mapObjectParams )
	{
		m_modalAstralMapSelect.OnWidgetPointTap( mapObjectParams );
	}
	
	/// <summary>
	/// Shows and restarts the beam particle; does nothing when the particle isn't assigned.
	/// </summary>
	public void EnableBeam()
	{
		if (this.BeamParticle == null)
		{
			return;
		}

		UIUtil.SetActive(this.BeamParticle, true);
		this.BeamParticle.Play();
	}
}
