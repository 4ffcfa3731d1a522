using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 通常ガチャ一覧用ウィジット
/// </summary>
public class ListPartGachaTab : UICommonWidget {

	[SerializeField] private UIPanel m_tabNewPanel;

	// ヘッダ画像
	[SerializeField] private UITexture m_headerLogo;

	// 新規
	[SerializeField] private GameObject m_newWrap;

	// Zアドレスを調整する親のObject
	[SerializeField] private Transform m_sizeWrap;

	[Header("Adjustment")]
	[SerializeField] private float m_zAdjustment = 0f;

	[SerializeField] private float m_yAdjustment = 0f;

	[SerializeField] private float m_xAdjustment = 0f;

	[SerializeField] private float m_xPosition = 0f;

	// Y座標設定（始点・終点・開始Position、終了Position）
	[SerializeField] private float m_YPositionValueStart = 0f;

	/// <summary>
	/// Determines how far the container needs to be moved for the movement effect ends.
	/// </summary>
	[Header("Z Depth (narrow)")]
	[SerializeField] private float m_DepthDistanceEnd = 1f;

	/// <summary>
	/// The Z depth modifier that the container can undergo
	/// </summary>
	[SerializeField] private float m_DepthZValue = 88f;
	/// <summary>
	/// The offset that the container will move towards. Recommended to set this value to > container's width.
	/// </summary>
	[Header("X Offset (narrow)")]
	[SerializeField] private float m_XOffsetStart = 400f;
	[SerializeField] private float m_XOffsetEnd = 1000f;
	/// <summary>
	/// The value of the X offset that the container will move towards to create the cover effect.
	/// </summary>
	[SerializeField] private float m_XOffsetValue = 130f;
	/// <summary>
	/// Determines how much the y offset will have an impact on the panel as it moves from the starting point.
	/// </summary>
	[Header("Y Position (narrow)")]
	[SerializeField] private float m_YOffsetDistanceEnd = 1.5f;
	/// <summary>
	/// The Y position that the instance will be modified by the configuration
	/// </summary>
	[SerializeField] private float m_YPositionValueEnd = 45f;

	//Easing Exponential = 2.4;
	// 1 = linear; > 1 = ease-in; < 1 = ease-out;
	[Header("Easing Exponential(narrow)")]
	[SerializeField] private float m_timeEaseing = 2.4f;

	[SerializeField] private int m_groupCount = 6;

	/// <summary>
	/// Determines whether to change the size of the background depending on
	/// whether the slider has been moved or not
	/// </summary>
	[SerializeField] private bool m_changeSizeOnMove = true;

	private Vector3 m_workingDepthVector = Vector3.zero;

	public float ChildXPosition {
		get {
			return m_xPosition;
		}
	}

	public UIPanel TabNewPanel {
		get { return m_tabNewPanel; }
	}

	// ヘッダーロゴガチャテクスチャを返す
	public UITexture HeaderLogoTexture {
		get { return this.m_headerLogo; }
	}

	private ScreenGachaTop ScreenGachaTop {
		get { return UIUtil.GetData<ScreenGachaTop>(m_data, "ScreenGachaTop", null); }
	}

	private WidgetGachaTabList WidgetGachaTabList {
		get { return UIUtil.GetData<WidgetGachaTabList>(m_data, "WidgetGachaTabList", null); }
	}

	public GachaHeader GachaHeader {
		get { return UIUtil.GetData<GachaHeader>(m_data, "GachaHeader", null); }
	}

	// メインスクロールビューのTransformを返す
	private Transform MainScrollTransform {
		get { return UIUtil.GetData<Transform>(m_data, "MainScrollTransform", null); }
	}

	// (スケーリング変動量)X座標のアイテムの間隔を返す
	private int WrapContentsItemSize {
		get { return UIUtil.GetData<int>(m_data, "WrapContentsItemSize", 0); }
	}

	[SerializeField] private UIDragScrollView m_dragScrollView = null;

	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb)
	{
		base.Initialize (data, cb);

		//新規設定
		UIUtil.SetActive( this.m_newWrap , this.GachaHeader.NewFlg == 1 );

		// ヘッダー画像設定
		if( this.GachaHeader.HeaderType == GachaHeader.HEADER_TYPE.PACK ){
			UIUtil.UITexture_SetTexture( this.m_headerLogo.gameObject , AssetManager.GachaBg.GetTexture( this.GachaHeader.BannerPath ) );
		}
		else{
			UIUtil.UITexture_SetTexture( this.m_headerLogo.gameObject , AssetManager.LoadTexture( this.GachaHeader.BannerPath , 1 , 1 , TextureFormat.RGBA4444 , false , false ) );
		}
	}
	
	#region ゲッツ画像制御

	/// <summary>
	/// Despite the name this is not a start-to-end interpolation: it returns start + end *
	/// (time/duration)^exp, so end is the amount added, not the final value. With time 0.5,
	/// duration 1, start 0, end 88 and exp 2.4, the result is about 88 * 0.19 = 16.7.
	/// </summary>
	private float easeIn(float time, float duration, float start, float end, float exp) {
		time /= duration;
		float ts = Mathf.Pow(time, exp);
		return end * ts + start;
	}

	/// <summary>
	/// Runs in LateUpdate so it reads the scroll view position after this frame's drag has been
	/// applied.
	/// </summary>
	void LateUpdate()
	{
		if (m_changeSizeOnMove && MainScrollTransform != null)
		{
			// コンテナの位置と大きさに関する処理
			float z = 0f;
			float y = 0f;
			float x = 0f;

			// BGのループ数
			var groupCount = m_groupCount * WrapContentsItemSize;

			//アイテムが移動したx座標を小数点以下切り捨てで取得
			m_xPosition = ((int)MainScrollTransform.localPosition.x + (int)transform.localPosition.x) % groupCount + transform.parent.localPosition.x;

			//Zデプスの処理！
			z = easeIn( Mathf.Abs(m_xPosition) >= WrapContentsItemSize ? WrapContentsItemSize : Mathf.Abs(m_xPosition), m_DepthDistanceEnd, 0f, m_DepthZValue, m_timeEaseing);

			// Same clamped distance as the depth, but scaled by its own divisor, so the vertical
			// shift reaches its full value at a different rate than depth.
			y = easeIn( 
				Mathf.Abs(m_xPosition) >= WrapContentsItemSize ? WrapContentsItemSize : Mathf.Abs(m_xPosition),
				m_YOffsetDistanceEnd,
				m_YPositionValueStart,
				m_YPositionValueEnd,
				m_timeEaseing);

			// The sideways cover shift only starts once the entry is m_XOffsetStart from centre.
			// The shift is signed, so it pushes outward on both sides.
			if (Math.Abs(m_xPosition) >= m_XOffsetStart) {
				x = easeIn(
					Mathf.Max(0f, (Mathf.Abs(m_xPosition) >= WrapContentsItemSize ? WrapContentsItemSize : Mathf.Abs(m_xPosition)) - m_XOffsetStart),
					m_XOffsetEnd,
					0f,
					m_XOffsetValue * Mathf.Sign (m_xPosition),
					m_timeEaseing);
			}

			// Each axis goes through its own adjustment factor, and all three default to 0. Unless
			// they are set in the inspector, the wrap does not move at all.
			m_workingDepthVector.Set( x * m_xAdjustment , y * m_yAdjustment , z * m_zAdjustment);
			m_sizeWrap.localPosition = m_workingDepthVector;			
		}
	}
	#endregion
}
