/*
 * Drives one collapsible accordion entry built on NGUI. It sizes a clipping panel from sizer
 * widgets, slides a sub-item container with iTween, and turns an arrow to match the open or closed
 * state. Initialize and IncreaseSize both end in UpdateSize, which recomputes the heights and
 * re-applies the current state without animation. An AccordionHolder registers itself through
 * Setup and receives clicks forwarded by OnClickAction. Subclasses hook into the slide through
 * OnStateTweenUpdate and OnStateTweenFinish.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetAccordionObject : UICommonWidget {
	public enum AccordionState {
		CLOSED,
		OPEN
	}

	[UnityEngine.HeaderAttribute("Objects")]

	[UnityEngine.SerializeField]
	/// <summary>
	/// 閉じている状態のサイズ
	/// </summary>
	public UIWidget m_closedSizer;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// オープンしているときのサイズ
	/// </summary>
	protected UIWidget m_openSizer;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// クリッピング用のパネル
	/// </summary>
	public UIPanel m_clippingPanel;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// サブアイテム格納オブジェクト
	/// </summary>
	protected GameObject m_subItemObject;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// アローが存在するトランスフォーム
	/// </summary>
	protected Transform m_arrowTransform;
	
	[UnityEngine.HeaderAttribute("Settings")]

	[UnityEngine.SerializeField]
	/// <summary>
	/// 閉じている時の高さ
	/// </summary>
	protected float m_closedHeight = 50f;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// 開いているときの高さ
	/// </summary>
	protected float m_openHeight = 100f;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// 開く/閉じるのにかかる時間
	/// </summary>
	protected float m_openCloseTime = 1f;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// 現在指定したheightを状態
	/// </summary>
	protected AccordionState m_currentState;
	
	[UnityEngine.SerializeField]
	/// <summary>
	/// ArrowTransformが開く時ローテーション
	/// </summary>
	protected float m_arrowOpenRotation = -90f;

	[UnityEngine.SerializeField]
	/// <summary>
	/// ArrowTransformが閉じるときのローテーション
	/// </summary>
	protected float m_arrowCloseRotation;
	
	/// <summary>
	/// ローテーションに使用変数
	/// </summary>
	protected Vector3 m_arrowRotationVector = Vector3.zero;
	
	/// <summary>
	/// マネージャーの参照
	/// </summary>
	protected AccordionHolder m_holder;
	
	/// <summary>
	/// あまり使ってないようだ。
	/// </summary>
	protected bool m_canInteract = true;
	
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize (data, cb);
		UpdateSize();
	}
	
	protected void UpdateSize(){
		// Both heights start from the closed sizer, so without an open sizer the entry has the
		// same height open or closed. For example, a closed sizer of 50 and an open sizer of 200
		// give 50 and 200.
		m_closedHeight = m_openHeight = m_closedSizer.height;
		if( m_openSizer != null ){
			m_openHeight = m_openSizer.height;	
		}
		
		// The clip region is centred at -openHeight/2 and is openHeight tall, so it spans local y
		// from 0 down to -openHeight. With openHeight 200 that is offset (0,-100) and region
		// (0,0,width,200).
		m_clippingPanel.clipOffset = new Vector3(0,-m_openHeight * .5f,0);
		m_clippingPanel.baseClipRegion = new Vector4(0,0,m_clippingPanel.width,m_openHeight);
		// Re-applies the current state instantly so the container position matches the new
		// heights; no tween and no finish hook run on this path.
		ChangeState( m_currentState, true);
	}
	
	/// <summary>
	/// エンチャンとの吹き出しじ用になる
	/// </summary>
	/// <param name="addHeight">Add height.</param>
	public virtual void IncreaseSize(int addHeight){
		// Grows only the open sizer; the closed height is unchanged. Without an open sizer the
		// call just re-applies the current sizes.
		if(m_openSizer != null){
			m_openSizer.height += addHeight;		
		}
	
		UpdateSize ();
	}
	
	//--------------------------------------
	// 	MANAGER ACTIONS
	//--------------------------------------
	
	public void Setup( AccordionHolder h, float tween){
		m_holder = h;
		// The holder's tween time overrides the serialized m_openCloseTime for every later
		// animated change.
		m_openCloseTime = tween;
	}
	
	public virtual void OnClickAction(){
		if(!m_canInteract){
			return;
		}
		// Clicks are ignored while m_canInteract is false or before Setup has supplied a holder;
		// the holder handles the click, not this widget.
		if( m_holder != null ){
			m_holder.OnClickAction( this );	
		}
	}
	
	//--------------------------------------
	// 	GET / SET
	//--------------------------------------
	
	public GameObject GetSubItemContainer(){
		return m_subItemObject;
	}
	
	public AccordionState GetCurrentState(){
		return m_currentState;
	}
	
	public float GetHeaderHeight(){
		return m_closedHeight;
	}
	
	public float GetCurrentHeight(){
		switch( m_currentState ){
		case AccordionState.CLOSED : return m_closedHeight; 
		case AccordionState.OPEN : return m_openHeight;
		}
		// Fallback for any value outside the two enum members.
		return m_closedHeight;
	}
	
	public UIPanel GetPanel(){
		return m_clippingPanel;	
	}
	
	/// <summary>
	/// The arrow rotation is set immediately in every case, then the sub-item container moves. OPEN
	/// targets local y 0 and CLOSED targets y = m_openHeight, shifting the container a full open
	/// height up relative to the clip region set in UpdateSize.
	/// </summary>
	public void ChangeState( AccordionState state, bool instant = false){
		// The previous state is kept so that an animated call to the state already held starts no
		// new tween.
		AccordionState oldState = m_currentState;
		float desiredHeight = 0;
		
		switch( state ){
		case AccordionState.OPEN : 
			m_currentState = AccordionState.OPEN;
			desiredHeight = 0;
			if( m_arrowTransform != null ){
				m_arrowRotationVector.z = m_arrowOpenRotation;
				m_arrowTransform.localEulerAngles = m_arrowRotationVector;
			}
			break;
		case AccordionState.CLOSED : 
			m_currentState = AccordionState.CLOSED;
			desiredHeight = m_openHeight;
			if( m_arrowTransform != null ){
				m_arrowRotationVector.z = m_arrowCloseRotation;
				m_arrowTransform.localEulerAngles = m_arrowRotationVector;
			}
			
			break;	
		}
		
		// Without a container only the state and the arrow change.
		if( m_subItemObject == null ){
			return;	
		}
		
		if( instant ){
			Vector3 vec = m_subItemObject.transform.localPosition;
			vec.y = desiredHeight;
			m_subItemObject.transform.localPosition = vec;
		}else{
			if( oldState != m_currentState ){
				// Any running tween on the container is stopped first, so a reversal mid-slide
				// does not fight the earlier move.
				iTween.Stop(m_subItemObject);
				iTween.MoveTo(m_subItemObject, iTween.Hash(
					"name",				"OpenCloseScroll",
					"easetype",			iTween.EaseType.linear,
					"y", 				desiredHeight,
					"time", 			m_openCloseTime,
					"islocal",			true,
					"onupdate",			(System.Action<float>)( (float value) => {
						OnStateTweenUpdate( value );
					}),
					"oncomplete",		(System.Action<float>)( (float value) => {
						// Snaps to the exact target when the linear tween ends, then notifies
						// subclasses through OnStateTweenFinish.
						Vector3 vec = m_subItemObject.transform.localPosition;
						vec.y = desiredHeight;
						m_subItemObject.transform.localPosition = vec;
						OnStateTweenFinish();
					})
					) );
			}
			
		}
	}	
	
	/// <summary>
	/// Empty hooks for subclasses, called only from the animated path of ChangeState and never from
	/// instant changes.
	/// </summary>
	protected virtual void OnStateTweenFinish(){
		
	}
	
	protected virtual void OnStateTweenUpdate( float v ){
		
	}
}
