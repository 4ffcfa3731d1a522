/*
 * Runs each enemy's break gauge. At battle start, an entry from the enemy's AI break list is
 * chosen by how many breaks have finished. Damage then drains that entry's points until the state
 * becomes break-possible, and setBreakStatus enters the break state for the entry's turn count.
 * Each turn's refresh counts that down, then loads the next entry or switches the feature off when
 * no data remains. m_breakInfo holds the shared state, m_breakGaugePercent chases
 * m_breakGaugeTargetPercent each frame to animate the fill, and updateBreakStatusObject switches
 * the label and particle effect to match the state.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 敵情報
/// </summary>
public partial class gb2Enemy {

	/// <summary>
	/// エネミーステータス
	/// </summary>
	public enum _ENEMY_STATE{
		_ENEMY_STATE_NONE = 0,	// 無効
		_ENEMY_STATE_NORMAL,	// 通常
		_ENEMY_STATE_ATTACK,	// 攻撃中
		_ENEMY_STATE_ATTACK_FORWARD,	// 攻撃のため正面へ移動
		_ENEMY_STATE_ATTACK_BACK,	// 戻る
		_ENEMY_STATE_APPEARANCE,	// 登場
		_ENEMY_STATE_APPEARANCE_HP_ANIM,	//	登場時HP減少アニメーション
		_ENEMY_STATE_APPEARANCE_DANGER_HP_ANIME,	//	登場時HP減少アニメーション(危機)
		_ENEMY_STATE_APPEARANCE_DANGER,	//	危機演出
		_ENEMY_STATE_DEAD,	// 死亡
		_ENEMY_STATE_ESCAPE,	// 逃げる
	}

	/// <summary>
	/// アニメ種別
	/// </summary>
	public enum _ENEMY_ANIME_TYPE{
		_ENEMY_ANIME_TYPE_NONE = 0,
		_ENEMY_ANIME_TYPE_IDLE,
		_ENEMY_ANIME_TYPE_APPEAR,
		_ENEMY_ANIME_TYPE_DAMAGE,
		_ENEMY_ANIME_TYPE_DAMAGE_WEAK,
		_ENEMY_ANIME_TYPE_DEFEATED,
		_ENEMY_ANIME_TYPE_ESCAPE,
		_ENEMY_ANIME_TYPE_ATTACK,
		_ENEMY_ANIME_TYPE_ATTACK_FORWARD,
		_ENEMY_ANIME_TYPE_ATTACK_BACK,
		_ENEMY_ANIME_TYPE_SKILL_NAME,
		_ENEMY_ANIME_TYPE_APPEAR_BOSS,
	}
	//	ブレイク関連 -------------------------------------------
	//	敵1体のブレイク情報
	public enum BREAK_STATE	{	NORMAL, BREAK_POSSIBLE, BREAK, }
	//	敵のブレイク情報
	public struct BREAK_INFO{
		public bool flag;			//	ブレイク対象フラグ
		public BREAK_STATE state;	//	現在のステータス
		/// <summary>
		/// Index into battleEnemyList.AiData.Breaks for the active entry; -1 means no entry, and
		/// the readers below return early on it.
		/// </summary>
		public int index;			//	今回適用されるデータの番号
			
		/// <summary>
		/// Counted down while in BREAK by checkBreakStateRefresh, after setBreakStatus loads it
		/// from the entry's Turn.
		/// </summary>
		public int turn;			//	通常に戻ってからのターン数
		public int point;			//	表示されているポイント
		public int maxPoint;		//	基準値
		/// <summary>
		/// Number of finished breaks; getBreakInfoDataIndex uses it to pick which entry applies
		/// next.
		/// </summary>
		public int count;			//	ブレイク発動した回数
			
		public bool settingPossible;	//	本当にブレイク対象かのフラグ
	}

	/// <summary>
	/// Moves to BREAK and loads the remaining turn count from the current entry, which
	/// checkBreakStateRefresh then counts down once per call.
	/// </summary>
	public void setBreakStatus()
	{
		if( !checkBreakMode()){	return;	}

		m_breakInfo.state	= BREAK_STATE.BREAK;

		if( m_breakInfo.index != -1 ){
			m_breakInfo.turn	= battleEnemyList.AiData.Breaks[ m_breakInfo.index ].Turn;	//	ターン数を再設定
		}
		//	表示状態再設定
		updateBreakStatusObject();
	}

	//	ブレイクステータス更新
	public bool checkBreakStateRefresh()
	{
		//	戻り値
		bool	returnValue = false;

		if( !checkBreakMode()){	return returnValue;	}

		if( checkBreakState( BREAK_STATE.BREAK ) ){
			// Example: with Turn 2, the first refresh leaves 1 and the second reaches 0, ending
			// the break.
			m_breakInfo.turn --;	//	ターン減らす
			if( m_breakInfo.turn <= 0 ){
				m_breakInfo.turn = 0;
				m_breakInfo.count ++;		//	1カウント増やす

				// Count was just raised, so this picks the following entry, or the last entry
				// again once the list is used up.
				int index = getBreakInfoDataIndex();
				if( index != -1 ){
					m_breakInfo.state	= BREAK_STATE.NORMAL;
					m_breakInfo.index	= index;
					m_breakInfo.turn	= 0;
					//	データがあるので再計算
					m_breakInfo.point	= battleEnemyList.AiData.Breaks[ index ].Point;
					m_breakInfo.maxPoint= battleEnemyList.AiData.Breaks[ index ].Point;
					m_breakGaugePercent	= 0.0f;
					// Point equals maxPoint here, so the target is 1 while the shown percent
					// starts at 0, letting updateBreakGauge refill the gauge visibly while the
					// sound plays.
					m_breakGaugeTargetPercent = (float)m_breakInfo.point / (float)m_breakInfo.maxPoint;
					GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, GameSoundManager._SE_CATEGORY._SE_CATEGORY_3 );

					//	表示再設定
					setBreakInfoSkillIcon();
					setBreakGaugeFillAmount();
					updateBreakStatusObject();
					returnValue = true;
				}
				else{
					//	データがないので処理を終了する
					m_breakInfo.flag	= false;

					m_breakInfo.state	= BREAK_STATE.NORMAL;
					m_breakInfo.index	= -1;
					//	非表示
					setActiveBreakInfoObject( false );
				}
			}
		}

		return returnValue;
	}

	//	ブレイクステータスによる表示更新
	private void updateBreakStatusObject()
	{
		if( !checkBreakMode()){	return;	}
		//	ステータスによるテキスト表示切替え
		UIUtil.SetActive( m_breakGaugeTextDefaultObj,	false );
		UIUtil.SetActive( m_breakGaugeTextBreakObj,		false );
		UIUtil.SetActive( m_breakGaugeTextBreakChanceObj,false);
		//	エフェクトは基本的に表示を止める
		//	※通常、発動可能は止める
		if( checkBreakState( BREAK_STATE.NORMAL ) ){
			UIUtil.SetActive( m_breakGaugeTextDefaultObj,	true );
			setActiveBreakStatusEffect( false );
		}
		else if( checkBreakState( BREAK_STATE.BREAK_POSSIBLE ) ){
			UIUtil.SetActive( m_breakGaugeTextBreakChanceObj,	true );
			setActiveBreakStatusEffect( false );
		}
		else if( checkBreakState( BREAK_STATE.BREAK ) ){
			UIUtil.SetActive( m_breakGaugeTextBreakObj,		true );
			setActiveBreakStatusEffect( true );
		}
	}

	//	現在ブレイクに使用しているインデックスを取得（データ数足らず確認済み）
	private int getBreakInfoDataIndex()
	{
		int	returnValue = -1;	//	戻り値
		
		//	ブレイクが設定されているかを確認
		if( !checkBreakInfo() ){
			return -1;
		}
		
		//	回数の数よりもデータ数が小さい場合は最後の数値を現在数値とする
		if( battleEnemyList.AiData.Breaks.Length <= m_breakInfo.count ){
			returnValue = battleEnemyList.AiData.Breaks.Length - 1;
		}
		//	通常
		else{
			returnValue = m_breakInfo.count;
		}
		return returnValue;
	}

	//	バトル開始時の初期化を行う
	public void setStartBreakInfo()
	{
		if( !checkBreakInfo() ){
			m_breakInfo.flag	= false;
			m_breakInfo.index	= -1;
			return;
		}
		
		int breakCount	= getBreakInfoDataIndex();
		//	データを確認出来たので設定する
		if( breakCount != -1 ){
			m_breakInfo.flag	= true;

			m_breakInfo.state	= BREAK_STATE.NORMAL;
			m_breakInfo.index	= breakCount;
			m_breakInfo.turn	= 0;
			m_breakInfo.point	= battleEnemyList.AiData.Breaks[ breakCount ].Point;
			m_breakInfo.maxPoint= battleEnemyList.AiData.Breaks[ breakCount ].Point;
			m_breakGaugePercent	= 0.0f;
			// The gauge starts empty and targets full, so it fills in on screen rather than
			// appearing at once.
			m_breakGaugeTargetPercent = (float)m_breakInfo.point / (float)m_breakInfo.maxPoint;
			
			setBreakInfoSkillIcon();
			setBreakGaugeFillAmount();
			//	オブジェクト表示更新
			updateBreakStatusObject();
		}
		else{	//	データが確認できなかったので処理なし、フラグ落としておく
			m_breakInfo.flag	= false;
			
			m_breakInfo.state	= BREAK_STATE.NORMAL;
			m_breakInfo.index	= -1;
			m_breakInfo.turn	= 0;
			m_breakInfo.point	= 0;
			m_breakInfo.maxPoint= 0;
			m_breakGaugePercent	= 0.0f;
			m_breakGaugeTargetPercent = 0.0f;
			//	非表示
			setActiveBreakInfoObject( false );
		}
	}

	//	ターンが終わった時の更新
	public void turnEndBreakInfo()
	{
		//	ブレイククライ適性攻撃で使用したコマのインデックスを消しておく
		clearBreakWeakSkillFormPieceIndexList();
	}

	//	現在のブレイク属性を取得
	public int getBreakWeakAttribute()
	{
		if( !checkBreakMode()){	return 0;	}

		if( m_breakInfo.index == -1 ){	return 0;	}
		// Returns the current entry's attribute, or 0 when the mode check fails or no entry is
		// set.
		return battleEnemyList.AiData.Breaks[ m_breakInfo.index ].Attribute;
	}

	//	条件一致してるかを確認
	public bool checkBreakWeakSkillForm( int _attribute, int _width, int _height, string _form )
	{
		if( !checkBreakMode()){	return false;	}

		if( m_breakInfo.index == -1 ){	return false;	}
		// All four of attribute, width, height and PuzzleParam must equal the current entry's
		// values for the skill shape to count as a match.
		if	( battleEnemyList.AiData.Breaks[ m_breakInfo.index ].Attribute	== _attribute
				&& battleEnemyList.AiData.Breaks[ m_breakInfo.index ].Width		== _width
				&& battleEnemyList.AiData.Breaks[ m_breakInfo.index ].Height	== _height
				&& battleEnemyList.AiData.Breaks[ m_breakInfo.index ].PuzzleParam== _form )
		{
			return	true;
		}
		return	false;
	}

	//	ブレイク完了後の適性攻撃に使用したコマのインデックスリストを全てクリアしておく
	public void clearBreakWeakSkillFormPieceIndexList()
	{
		m_breakWeakSkillFormPieceIndexList.Clear();
	}

	//	ブレイク完了後の適性攻撃に使用したコマのインデックスを取っておく
	public void setBreakWeakSkillFormPieceIndexList( int _index )
	{
		if( !checkBreakMode()){	return;	}

		// The Contains check keeps each piece index in the list at most once; turnEndBreakInfo
		// empties the list at turn end.
		if( !m_breakWeakSkillFormPieceIndexList.Contains( _index ) ){
			m_breakWeakSkillFormPieceIndexList.Add( _index );
		}
	}

	//	登録されたブレイク完了後の適性攻撃に使用したコマのインデックスと一致するかどうかを確認する
	public bool checkBreakWeakSkillFormPieceIndex( int _index )
	{
		if( !checkBreakMode()){	return false;	}

		return m_breakWeakSkillFormPieceIndexList.Contains( _index );
	}

	//	登録されたブレイク完了後の適性攻撃に使用したコマのインデックスを削除する
	public void removeBreakWeakSkillFormPieceIndex( int _index )
	{
		if( !checkBreakMode()){	return;	}

		m_breakWeakSkillFormPieceIndexList.Remove( _index );
	}

	//	更新値を取得する
	public bool damageBreakGauge( int _point )
	{
		//	戻り値
		bool	returnValue = false;

		if( !checkBreakMode()){	return returnValue;	}

		// Example: maxPoint 100, point 30 and a hit of 50 give -20, clamped to 0, with state
		// BREAK_POSSIBLE and a return of true; a hit of 10 instead leaves 20, target 0.2 and
		// false.
		m_breakInfo.point -= _point;
		if( m_breakInfo.point <= 0 ){
			m_breakInfo.point = 0;
			m_breakInfo.state = BREAK_STATE.BREAK_POSSIBLE;

			//	更新表示
			updateBreakStatusObject();

			returnValue = true;
		}

		// 計算を行う
		if( m_breakInfo.maxPoint > 0 ){
			m_breakGaugeTargetPercent = (float)m_breakInfo.point / (float)m_breakInfo.maxPoint;
		}

		return returnValue;
	}

	//	表示非表示切り替え
	public void setActiveBreakInfoObject( bool _active )
	{
		// When the mode check fails, the object is hidden regardless of the argument.
		if( checkBreakMode()){
			UIUtil.SetActive( m_breakObj, _active );
		}
		else{
			UIUtil.SetActive( m_breakObj, false );
		}
	}

	//	スタート時の表示
	public void startActiveBreakInfoObject( bool _active )
	{
		setActiveBreakInfoObject( _active );

		if( checkBreakMode() ){
			//	スタート
			m_breakGaugePercent = 0.0f;
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, GameSoundManager._SE_CATEGORY._SE_CATEGORY_3 );
		}
	}

	//	スキルアイコンの座標取得
	public Vector2 getBreakInfoSkillIconWorldPos()
	{
		// Returns zero when no icon object is assigned.
		if( m_breakSkillIconObj == null ){	return Vector2.zero;	}

		return m_breakSkillIconObj.transform.position;
	}

	private void setBreakInfoSkillIcon()
	{
		if( !checkBreakInfo() ){	return;	}

		if( m_breakSkillIconObj == null ){ return; }

		int index = m_breakInfo.index;
		if( index != -1 ){
			// Draws the pattern icon from the same entry fields that checkBreakWeakSkillForm
			// compares.
			MonsterManager.SetSkillPatternIconTexture( 	m_breakSkillIconObj.GetComponent<UITexture>(),
														battleEnemyList.AiData.Breaks[ index ].Width,
														battleEnemyList.AiData.Breaks[ index ].Height,
														battleEnemyList.AiData.Breaks[ index ].PuzzleParam,
														battleEnemyList.AiData.Breaks[ index ].Attribute );
		}
	}

	//	ブレイク状態の更新
	private void updateBreakGauge()
	{
		if( !checkBreakMode()){	return;	}

		if( m_breakInfo.maxPoint <= 0 ){
			return;
		}

		//	目標数値を計算しておく
		m_breakGaugeTargetPercent = (float)m_breakInfo.point / (float)m_breakInfo.maxPoint;

		//	減る
		if( m_breakGaugePercent > m_breakGaugeTargetPercent ){
			// Moves 1.5 of the full range per second, so a 1/60 s frame steps 0.025 and a drop
			// from 1 to 0 takes about 0.67 s; the clamp below stops it at the target.
			m_breakGaugePercent -= ( 1.0f * ( Time.deltaTime * 1.5f ) );	//	ゲージ変動速度

			if( m_breakGaugePercent <= m_breakGaugeTargetPercent ){
				m_breakGaugePercent = m_breakGaugeTargetPercent;
			}

			setBreakGaugeFillAmount();
		}
		//	増える
		//	※表示上には使わないが巻き戻しに使う
		else if( m_breakGaugePercent < m_breakGaugeTargetPercent ){
			m_breakGaugePercent += ( 1.0f * ( Time.deltaTime * 1.5f ) );	//	ゲージ変動速度

			if( m_breakGaugePercent >= m_breakGaugeTargetPercent ){
				m_breakGaugePercent = m_breakGaugeTargetPercent;
				// Reaching the target from below ends the rising gauge sound.
				GameSoundManager.Instance.stopLoopSe();
			}
			setBreakGaugeFillAmount();
		}
	}

	//	ゲージ長を反映させる処理
	private void setBreakGaugeFillAmount()
	{
		if		( m_breakGaugeObj == null )		{	return;	}
		if		( m_breakGaugeSprite == null )	{	return;	}

		float maxFillAmount = 0.65999997f;	//	ゲージの最大量

		// Example: percent 0.5 gives 0.33, while percent 0.01 gives 0.0066, which is raised to
		// 0.02 while any point remains so that a nearly empty gauge still shows; the result is
		// added to m_breakGaugeStartFillAmount.
		float		value		= maxFillAmount * m_breakGaugePercent;
		if( m_breakInfo.point > 0 ){
			float	minValue	= 0.02f;
			if( value <= minValue ){	value = minValue;	}
		}

		m_breakGaugeSprite.fillAmount = m_breakGaugeStartFillAmount + value;
	}

	/// <summary>
	/// ブレイクゲージオブジェクトの深度を操作する
	/// </summary>
	private void addDepthBreakObject( int _depth )
	{
		// Each widget's depth becomes its stored base depth plus _depth, so repeated calls do not
		// stack; clearDepthBreakObject restores the bases.
		if( !checkBreakMode()){	return;	}
		//	スキルアイコン
		if( m_breakSkillIconObj != null)
			m_breakSkillIconObj.GetComponent<UITexture>().depth		= m_breakSkillIconDepth	+ _depth;
		//	ゲージ
		if( m_breakGaugeObj != null)
			m_breakGaugeObj.GetComponent<UISprite>().depth			= m_breakGaugeDepth		+ _depth;
		//	カバー
		if( m_breakGaugeCoverObj != null)
			m_breakGaugeCoverObj.GetComponent<UISprite>().depth		= m_breakGaugeCoverDepth+ _depth;
		//	背景
		if( m_breakGaugeBgObj != null)
			m_breakGaugeBgObj.GetComponent<UISprite>().depth		= m_breakGaugeBgDepth	+ _depth;
		//	文字デフォ
		if( m_breakGaugeTextDefaultObj != null)
			m_breakGaugeTextDefaultObj.GetComponent<UILabel>().depth= m_brealGaugeTextDefaultDepth		+ _depth;
		//	文字発動中
		if( m_breakGaugeTextBreakObj != null)
			m_breakGaugeTextBreakObj.GetComponent<UILabel>().depth	= m_brealGaugeTextBreakDepth			+ _depth;
		//	文字発動可能
		if( m_breakGaugeTextBreakChanceObj != null)
			m_breakGaugeTextBreakChanceObj.GetComponent<UILabel>().depth= m_brealGaugeTextBreakChanceDepth	+ _depth;
	}

	/// <summary>
	/// ブレイクゲージオブジェクトの深度を戻す
	/// </summary>
	private void clearDepthBreakObject()
	{
		if( !checkBreakMode()){	return;	}
		//	スキルアイコン
		if( m_breakSkillIconObj != null)
			m_breakSkillIconObj.GetComponent<UITexture>().depth		= m_breakSkillIconDepth;
		//	ゲージ
		if( m_breakGaugeObj != null)
			m_breakGaugeObj.GetComponent<UISprite>().depth			= m_breakGaugeDepth;
		//	カバー
		if( m_breakGaugeCoverObj != null)
			m_breakGaugeCoverObj.GetComponent<UISprite>().depth		= m_breakGaugeCoverDepth;
		//	背景
		if( m_breakGaugeBgObj != null)
			m_breakGaugeBgObj.GetComponent<UISprite>().depth		= m_breakGaugeBgDepth;
		//	文字デフォ
		if( m_breakGaugeTextDefaultObj != null)
			m_breakGaugeTextDefaultObj.GetComponent<UILabel>().depth= m_brealGaugeTextDefaultDepth;
		//	文字発動中
		if( m_breakGaugeTextBreakObj != null)
			m_breakGaugeTextBreakObj.GetComponent<UILabel>().depth	= m_brealGaugeTextBreakDepth;
		//	文字発動可能
		if( m_breakGaugeTextBreakChanceObj != null)
			m_breakGaugeTextBreakChanceObj.GetComponent<UILabel>().depth= m_brealGaugeTextBreakChanceDepth;
	}

	//	ステータスエフェクト設定
	public void setBreakStatusEffect( GameObject _effectObj,GameObject _root )
	{
		m_breakStatusEffectObject = _effectObj;
		// _effectObj and _root must be non-null; the effect is parented under _root and kept
		// hidden until setActiveBreakStatusEffect turns it on.
		m_breakStatusEffectObject.transform.parent = _root.transform;
		//	初期設定は非表示にしておく
		m_breakStatusEffectObject.SetActive( false );
	}
	//	ステータスエフェクト表示非表示
	public void setActiveBreakStatusEffect( bool _active )
	{
		if( m_breakStatusEffectObject == null ){ return;	}

		if( _active ){
			// Only an inactive effect is moved to the enemy's world position and restarted; Stop
			// and Clear drop old particles before Play, and repeated calls while active leave it
			// running.
			if( !m_breakStatusEffectObject.activeSelf ){
				Util.SetX( m_breakStatusEffectObject.transform, getWorldPos().x );
				Util.SetY( m_breakStatusEffectObject.transform, getWorldPos().y );
				m_breakStatusEffectObject.SetActive( true );
				m_breakStatusEffectObject.particleSystem.Stop();
				m_breakStatusEffectObject.particleSystem.Clear();
				m_breakStatusEffectObject.particleSystem.Play();
			}
		}
		else{
			m_breakStatusEffectObject.SetActive( false );
		}
	}

	//	ゲージアニメのクリア
	private void clearBreakGaugeAnimation()
	{
		if		( m_breakWrapObj == null )		{	return;	}
		if		( m_breakGaugeAnimation == null ){	return;	}

		m_breakGaugeAnimation.Stop();
		// Stopping the hit animation can leave the wrapper moved, so its local position is reset
		// to the origin.
		m_breakWrapObj.transform.localPosition	= new Vector3( 0, 0, 0 );
	}

	//	ブレイクゲージ アニメ再生
	public enum BREAK_GAUGE_ANIME_TYPE{
		NONE = 0,
		DAMAGE,
	}
	public void setBreakGaugeAnime( BREAK_GAUGE_ANIME_TYPE _anime )
	{
		if( m_breakGaugeAnimation == null ){	return;	}

		if		( _anime == BREAK_GAUGE_ANIME_TYPE.NONE )	{
			clearBreakGaugeAnimation();

		}
		else if	( _anime == BREAK_GAUGE_ANIME_TYPE.DAMAGE )	{
			//	攻撃を受けた時のアニメーション
			clearBreakGaugeAnimation();
			// Clearing first restarts the hit animation from the origin; it plays once and then
			// stops.
			m_breakGaugeAnimation.Play( "BreakGaugeHit" );
			m_breakGaugeAnimation.wrapMode = WrapMode.Once;
		}
	}

	//	復帰時にブレイク情報を元にブレイク再構築
	public void setLoadBreakStatus()
	{
		// Rebuilds from the saved index and point, so only maxPoint is reloaded from data.
		if( !checkBreakInfo() ){ return; }
		if( !checkBreakMode()){	return;	}

		int index = m_breakInfo.index;
		if( index == -1 ){ return; }

		m_breakInfo.flag	= true;

		m_breakInfo.maxPoint= battleEnemyList.AiData.Breaks[ index ].Point;
		// The shown and target percents are set equal, so the restored gauge appears at once
		// without animating.
		m_breakGaugePercent	= (float)m_breakInfo.point / (float)m_breakInfo.maxPoint;
		m_breakGaugeTargetPercent = m_breakGaugePercent;

		setBreakInfoSkillIcon();
		setBreakGaugeFillAmount();
		//	オブジェクト表示更新
		updateBreakStatusObject();

		setAnime( _ENEMY_ANIME_TYPE.	_ENEMY_ANIME_TYPE_IDLE );
	}

	/*	攻撃関係のデータ	*/
	/// <summary>
	/// 敵の攻撃情報　受信後にご利用ください※受信前の場合は0を返します
	/// </summary>
	public enum _ENEMY_ATTACK_TYPE{
		/// <summary>
		/// NONE is the zero value, which the summary says is returned before the data is received.
		/// </summary>
		_ENEMY_ATTACK_TYPE_NONE,			// 未取得, 敵が攻撃しない
		_ENEMY_ATTACK_TYPE_ATTACK,			// 通常攻撃
		_ENEMY_ATTACK_TYPE_CONDITION_ATTACK, // 条件付き攻撃
		_ENEMY_ATTACK_TYPE_PARTY_ATTACK,		// パーティーに影響する攻撃
	}

	/// <summary>
	/// 通常攻撃
	/// </summary>
	public struct CONTINUE_DAMAGE
	{
		public int damage;	//	 継続ダメージ
		public int turn;	//	 継続ターン数
		public int animationId;	//	演出パターンデータ
		public int attribute;
		public int tribe;
		public int gender;
	};
	public struct ENEMY_PARAMUP
	{
		public int point;
		public int turn;
		public int attribute;
		public int tribe;
		public int optionValue;	//	0:通常 1:編成数分付与 2:死亡ごとに付与
	};
	public struct ENEMY_CHANGE_TRIBE
	{
		public int tribe;
		public int num;
	};

	//	状態異常関連
	public struct ENEMY_AI_PATTERN_INFO {

		public int			partyNum;				//	味方人数
		public int			enemyNum;				//	敵人数

		/// <summary>
		/// Because this is a struct, these dictionaries are null until assigned by whatever fills
		/// it.
		/// </summary>
		public Dictionary<int, int>	partyAttributeNum;		//	味方編成属性構成情報
		public Dictionary<int, int>	partyTribeNum;			//	味方編成部族構成情報
		public Dictionary<int, int>	partyGenderNum;			//	味方編成性別構成情報

		public Dictionary<int, int>	pieceTypeNum;			//	コマの数量
		public Dictionary<int, int>	pieceConditionTypeNum;	//	コマの付与されていた条件


		public Dictionary<int, int>	pieceOpenBookGimmickAttributeNum;	//	ページめくりギミック発動時のコマの数量

		public Dictionary<int, int>	enemyMonsterIdNum;			//	出現条件対象モンスターID
		public Dictionary<int, int>	enemyMonsterCategoryIdNum;	//	出現条件対象モンスターカテゴリーID
		public Dictionary<int, int>	enemyMonsterEventArousalNum;//	出現条件対象ワールドのイベント発生有無
		public Dictionary<int, int>	worldEnemyIdNum;			//	出現条件対象ワールド内モンスターID
	};
}
