/*
 * Plays a boss appearance effect on a supplied UI object in two phases. Init caches the object's
 * scale tween, fills the icon and attribute sprites from the event's first monster id, and finds
 * the particle child. StartApperAnimation then grows the object to a given size, and
 * StartGoToBanner shrinks it while moving it to a target. The end of each phase sets a flag that
 * callers poll through IsFinishApperAnim and IsFinishGoToBanner. Init must run first, because both
 * phases use the fields it sets.
 */
using UnityEngine;

/// <summary>
/// ボス登場演出の管理クラス
/// </summary>
public class AnimMonster : MonoBehaviour
{
	//
	// 変数定義
	//
	
	private TweenScale			m_tweenScale				= null;		//!< 拡縮コンポーネント
	private UnityEngine.GameObject		m_GameObject				= null;		//!< ゲームオブジェクト
	private bool				m_isFinishAnim				= false;	//!< 登場アニメーションが終わったか
	public bool					IsFinishApperAnim	{ get { return m_isFinishAnim; } }
	
	private bool				m_isFinishGotoBanner		= false;	//!< バナー先に送る演出が終わったか
	public bool					IsFinishGoToBanner	{ get { return m_isFinishGotoBanner; } }
	
	private UnityEngine.GameObject		m_ApperParticleAnim			= null;		//!< 登場時パーティクルアニメーション
	
	private float 				m_MonsterSize 		= 1;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_obj">オブジェクト</param>
	/// <param name="_info">イベント情報</param>
	public void Init( UnityEngine.GameObject _obj , WorldEventInfo _info )
	{
		// With a null object nothing is cached, so neither phase has an object to animate.
		if( _obj == null ){ return; }
		
		m_GameObject	= _obj;
		
		// 拡縮コンポーネント取得
		m_tweenScale	= _obj.GetComponent<TweenScale>();
		
		// 登場アニメーションでコルーチンしてるメソッド内のイベントもあるので、そっち設定する
		EventDelegate finishApperAnim = new EventDelegate( FinishApperAnim );
		// The scale tween calls FinishApperAnim when it ends, which is what raises
		// IsFinishApperAnim.
		m_tweenScale.onFinished.Add( finishApperAnim );
		
		// モンスターアイコン取得
		UITexture monsterIcon = _obj.transform.FindChild( "MonsterIconTexture" ).GetComponent<UITexture>();
		MonsterManager.SetMonsterIconTexture( _info.MonsterId1 , monsterIcon );

		// モンスターマスターデータ取得
		monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData( _info.MonsterId1 );
		// Attributeアイコン取得
		UISprite attributeIconSprite = _obj.transform.FindChild( "ATTRIBUTE" ).GetComponent<UISprite>();
		UISprite subAttributeIconSprite = _obj.transform.FindChild( "SUBATTRIBUTE" ).GetComponent<UISprite>();
		// Attribute sprites are set only when master data exists for the monster id; otherwise
		// they keep what they showed before.
		if( masterData != null )
		{
			MonsterManager.SetAttributeSprite( masterData.Attribute , attributeIconSprite ,
					masterData.AttributeSub, subAttributeIconSprite );
		}
		
		// パーティクル取得
		m_ApperParticleAnim		 = _obj.transform.FindChild( "EventBossUnlock" ).gameObject;
	}

	/// <summary>
	/// 登場アニメーション開始
	/// </summary>
	public void StartApperAnimation(float _size)
	{
		// アクティブにする
		m_GameObject.SetActive( true );

		// オブジェクトがあったら
		if( m_tweenScale != null
		&& m_ApperParticleAnim != null )
		{
			// パーティクルをアクティブ
			m_ApperParticleAnim.SetActive( true );
			
			// 拡縮最終サイズ設定
			m_tweenScale.to = new Vector3( _size , _size , 1 );
			// Kept so the banner phase starts shrinking from the grown size. If the tween or
			// particle is missing, the else branch marks the phase finished at once and this stays
			// 1.
			m_MonsterSize = _size;
			
			// アニメーション開始
			m_tweenScale.enabled = true;
		}
		else
		{
			// アニメーション完了
			FinishApperAnim();
		}
	}

	/// <summary>
	/// 発生アニメーション終了
	/// </summary>
	void FinishApperAnim()
	{
		m_isFinishAnim	= true;
	}

	/// <summary>
	/// バナーに送る演出開始
	/// </summary>
	/// <param name="_targetPosition">移動先の座標</param>
	public void StartGoToBanner( Vector2 _targetPosition )
	{
		// The scale and move tweens share this duration, so they end together.
		const float 	TWEEN_TIME 		= 0.5f;
		
		// 拡縮させる
		if (m_GameObject != null)
		{
            UIWidget _widget = m_GameObject.GetComponent<UIWidget>();
            
            // Scale runs from m_MonsterSize down to 0.1 with easeOutBack, and each update writes
            // the value to both x and y.
            iTween.ValueTo( m_GameObject, iTween.Hash("time", TWEEN_TIME, "from", m_MonsterSize, "to", 0.1f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<float>)((float value) =>
            {
                if (m_GameObject != null)
    	    	{
    	    	    float v = value;
    	    	    m_GameObject.transform.localScale = new Vector3(v, v, 1);
    	    	}
                if (_widget != null)
    	    	{
    	    	    // Alpha trails scale by 0.1: starting at size 1 it is 0.9, and at the final
    	    	    // value 0.1 it reaches 0.
    	    	    _widget.alpha = value - 0.1f;
    	    	}
            })));
            
			// 移動を入れる
			iTween.MoveTo( m_GameObject, iTween.Hash( "y", _targetPosition.y, "x", _targetPosition.x, "islocal", true, "easetype", iTween.EaseType.easeOutQuad , "time", TWEEN_TIME , "onComplete","FinishGoToBanner","onCompleteTarget",base.gameObject) );
		}
	}
	
	/// <summary>
	/// バナー先に送る演出終了
	/// </summary>
	void FinishGoToBanner()
	{
		// iTween calls this by name, through onComplete, on this component's own game object
		// rather than on m_GameObject, once the move ends.
		m_isFinishGotoBanner	= true;
	}
}
