/*
 * Shows the modal for getting an artifact or levelling one up, using the artifact master record
 * and the before and after level and experience values passed in. Initialize reads the data,
 * InitCommon works out the shared flags, and the get type picks either the step-by-step level-up
 * path or the skip path. In the step-by-step path, co_SetNextLevelup, ShowLevelUpUI, an iTween
 * gauge tween and OnGaugeAnimationComplete run once per gained level, and lvUpCnt counts down the
 * levels still to show. A tap while isSkipable is set jumps to the final state through InitSkipUI.
 * Once isSkipable is cleared and m_lock is released, a tap closes the window.
 */
#define CONDITION_BRANCH_DEFINE
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 獲得・LvUp演出クラス
/// </summary>
public class ModalArtifactGetAnimation : UIWindow
{
	/// <summary>獲得タイプ</summary>
	public enum GET_TYPE
	{
		PRESENT,  //プレゼント
		GACHA,    //ガチャ
		GACHA_SKIP,    //ガチャスキップ
		TRADE     //交換
	}

	#region Constants
	/// <summary>
	/// Taps cannot close the window until this many seconds after each stage is shown.
	/// </summary>
	private const float WAIT_TAP_SEC = 1f;
	#endregion

	#region SerializeField
	[HeaderAttribute("### wrap gameObject")]
	[SerializeField] private GameObject comLvTextObj;
	[SerializeField] private GameObject comGaugeObj;

	[HeaderAttribute("### setting")]
	[SerializeField] private UILabel	comMainText;
	[SerializeField] private UILabel	comBefLvNum;
	[SerializeField] private UILabel    comAftLvNum;
	[SerializeField] private UILabel	comMessage;
	[SerializeField] private UILabel	comName;
	[SerializeField] private UILabel	comRareText;
	[SerializeField] private UILabel	comGauteText;
	[SerializeField] private UITexture  comIcon;
	[SerializeField] private UIProgressBar comLifeGaugeBar;
	[SerializeField] private ParticleSystem levelupNormalAnimation;
	[SerializeField] private ParticleSystem levelupRare5Animation;
	[SerializeField] private ParticleSystem levelupEffect;
	[SerializeField] private UIPanel bgPanel;
	#endregion

	#region Member Variables
    private GET_TYPE getType;
	private int afterArtifactId;
	private int afterArtifactLv;
    private float afterArtifactExpProg;
	private int beforeArtifactLv;
    private float beforeArtifactExpProg;
	private ArtifactMasterCache artifactMstData;

	private int beforeLevel;
	private int currentLevel;
	/// <summary>
	/// Levels still to animate. It starts as the after level minus the before level, drops by one
	/// each time a gauge tween finishes, and ends at -1 once the last partial gauge completes.
	/// </summary>
	private int lvUpCnt;

	/// <summary>
	/// Handle to the screenshot overlay. Keeping it means the overlay opens at most once, and Hide
	/// can close it.
	/// </summary>
	GameObject m_ssOverlay = null;
	private bool m_lock = true;
	/// <summary>
	/// While this is true, a tap fast-forwards to the skip state instead of closing the window.
	/// InitSkipUI clears it, and so does the final gauge tween.
	/// </summary>
	private bool isSkipable;
	private bool isFirstGet;
	private bool isLevelMax;
	private bool isLevelUp;
	/// <summary>
	/// Set once a per-level stage has played, so ShowSkipUI plays the end clip instead of playing
	/// the main clip again.
	/// </summary>
	private bool isEndLvUpAnim;

    #endregion

	#region Unity lifecycle
	
	/// <summary>
	/// 初回
	/// </summary>
	new void Awake ()
	{
	}

	#endregion
	
	#region Public Interface
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

        m_lock = true;

		//情報受け取り
		getType = UIUtil.GetData<GET_TYPE>(data, "getType", GET_TYPE.PRESENT);
		// When an ExtraRewardArtifact object is present, it overrides the five separate before and
		// after keys.
		ExtraRewardArtifact extraRewardArtifact = UIUtil.GetData<ExtraRewardArtifact>(data, "extraRewardArtifact");
		if (extraRewardArtifact == null)
		{
			afterArtifactId = UIUtil.GetData<int>(data, "afterArtifactId", 0);
			afterArtifactLv = UIUtil.GetData<int>(data, "afterArtifactLv", 0);
			afterArtifactExpProg = UIUtil.GetData<float>(data, "afterArtifactExpProg", 0);
			beforeArtifactLv = UIUtil.GetData<int>(data, "beforeArtifactLv", 0);
			beforeArtifactExpProg = UIUtil.GetData<float>(data, "beforeArtifactExpProg", 0);
		}
		else
		{
			afterArtifactId = extraRewardArtifact.afterArtifactId;
			afterArtifactLv = extraRewardArtifact.afterArtifactLv;
			afterArtifactExpProg = extraRewardArtifact.afterArtifactExpProg;
			beforeArtifactLv = extraRewardArtifact.beforeArtifactLv;
			beforeArtifactExpProg = extraRewardArtifact.beforeArtifactExpProg;
		}

		artifactMstData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(afterArtifactId);
		if (artifactMstData == null)
		{
			Debug.LogError("artifact master data is null. afterArtifactId = " + afterArtifactId);
		}

		//初期設定
		InitCommon();

        // PRESENT runs the step-by-step sequence without the appear clip, GACHA and TRADE run it
        // with the clip, and GACHA_SKIP goes straight to the final state.
        if (getType == GET_TYPE.PRESENT)
		{
			InitLevelUpUI(false);
		}
		else if (getType == GET_TYPE.GACHA || getType == GET_TYPE.TRADE)
		{
			InitLevelUpUI();
		}
		else
		{
			InitSkipUI();
		}
	}

	/// <summary>
	/// Uiダイアログの初期設定
	/// </summary>
	private void InitCommon()
	{
		//画像取得
		AssetManager.SetArtifactIconTexture(artifactMstData.AfId, comIcon);

		//レア度初期設定
		comRareText.text = artifactMstData.Rarity.ToString();

		// Rarity 7 and up gets one sound, rarity 5 and 6 another, and anything lower a third.
		if (artifactMstData.Rarity >= 7)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CHAMPIONSHIP_WIN_SHINE, false, false, 3);
		}
		else if (artifactMstData.Rarity >= 5)
		{
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START, false, false, 3);
        }
		else
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER, false, false, 3);
		}

        //ゲージ部分は00なので初期値無し
        comLifeGaugeBar.gameObject.SetActive(false);

		if (getType == GET_TYPE.PRESENT)
        {
            bgPanel.gameObject.SetActive(false);
		}

        //1未満ならありえない
        if (beforeArtifactLv <= 0 && afterArtifactLv > 1)
        {
            //1レベルだったとみなす
            beforeArtifactLv = 1;
        }

        // isFirstGet is checked after the adjustment above. So before 0 and after 3 becomes before
        // 1, which is not a first get, with lvUpCnt 2. Only before 0 with after 0 or 1 counts as a
        // first get.
        isSkipable = true; //スキップ対象とする
		isFirstGet = (beforeArtifactLv <= 0); //初取得か
        isLevelMax = (afterArtifactLv >= artifactMstData.MaxLevel); //レベルMaxか
        isLevelUp = (afterArtifactLv - beforeArtifactLv > 0); //レベルアップしているか
		lvUpCnt = afterArtifactLv - beforeArtifactLv; //レベルアップした回数
        isEndLvUpAnim = false; //レベルアップアニメーションが終了していない
	}
		
	/// <summary>
	/// レベルアップ中UIの初期化(いきなり最後の1回、レア度7以上は全部帰ってくる)
	/// </summary>
	/// <param name="isAppear">獲得演出を再生するか</param>
	private void InitLevelUpUI(bool isAppear = true)
	{
		// Level the sequence starts from. With before 2 and after 5, lvUpCnt is 3 and currentLevel
		// is 2. The description uses level 1 when this is 0.
		currentLevel = afterArtifactLv - Mathf.Clamp(lvUpCnt, 0, artifactMstData.MaxLevel);

		//レベルテキスト
		int lv = currentLevel == 0 ? 1 : currentLevel;
		comMessage.text = CalcArtifact.LevelEffectValueSimpleDescription(afterArtifactId, lv);
		comAftLvNum.text = (afterArtifactLv - lvUpCnt).ToString();

		beforeLevel = beforeArtifactLv;
		comBefLvNum.text = beforeLevel.ToString();

		//名前
		comName.text = artifactMstData.Name;

		//ゲージ
		float startRatio = beforeArtifactExpProg / 100;

		//レベルアップしているならゲージは0から始める
		if (afterArtifactLv - beforeArtifactLv > lvUpCnt)
		{
			// On this first call lvUpCnt still equals after minus before, so the condition is
			// false and the gauge starts at the stored before progress.
			startRatio = 0f;
		}

		//ゲージ演出
		comGaugeObj.SetActive(true);
		SetGauge(startRatio);

        //初取得の場合は特殊表記「NEW」
        if (isFirstGet)
        {
            comMainText.text = "NEW";
            comLvTextObj.SetActive(false);
			comGaugeObj.SetActive(false);
		}

		//LvMax
		if (currentLevel >= artifactMstData.MaxLevel)
		{
			comMainText.text = "LEVEL MAX";
		}

		if (isAppear)
		{
			//獲得演出
			if (m_animation != null) {
				m_animation.Play("LevelUp_Appear");
			}
		}

		//レベルアップアニメーション再生へ
		StartCoroutine(co_SetNextLevelup());
	}
		
	/// <summary>
	/// レベルアップ中のUIの見せ方(1つずつレベルが上がっていく)
	/// </summary>
	protected void ShowLevelUpUI()
	{
		// Shows the level reached before this gauge fill. The label moves to the next level only
		// when the tween completes.
		comAftLvNum.text = (afterArtifactLv - lvUpCnt).ToString();

		beforeLevel = beforeArtifactLv;
		comBefLvNum.text = beforeLevel.ToString();

		comName.text = artifactMstData.Name;

		//次のゲージへ
		float startRatio = beforeArtifactExpProg / 100f;

		//レベルアップしているならゲージは0から始める
		if (afterArtifactLv - beforeArtifactLv > lvUpCnt)
		{
			// Once any gauge has completed, lvUpCnt is below the total level gain, so each later
			// bar refills from empty.
			startRatio = 0f;
		}

		//レベルアップの最終ゲージ量
		float endRatio = 1f;

		// Only the last fill (lvUpCnt 0, or no level gained) stops at the final progress. Earlier
		// fills run to full.
		if (lvUpCnt <= 0)
		{
			endRatio = afterArtifactExpProg / 100f;
		}

		//何倍増えるか
		float ratioPlus = endRatio - startRatio;

		//なんとなくゲージが増えると思われる時間
		float exptTime = ratioPlus * 1.5f;

		//巻き戻りするのでめまいの原因になるので短めにしてみる

		if (exptTime >= 1.0f)
		{
			// The duration is 1.5 s per full bar, clamped to between 0.2 and 1 s. A fill from 0.4
			// to 1 takes 0.9 s, a fill from 0 to 1 gives 1.5 and is clamped to 1, and a tiny
			// change gets 0.2 s.
			exptTime = 1.0f;
		}

		if (exptTime <= 0.2f)
		{
			exptTime = 0.2f;
		}

		SetGauge(startRatio);

		// The tween calls back by method name on this object: once at the start, every frame with
		// the value passed to SetGauge, and at completion, which moves on to the next level.
		iTween.ValueTo(gameObject, iTween.Hash( 
			"from", startRatio, 
			"to", endRatio, 
			"time", exptTime, 
			"delay" , 0, 
			"onstart", "OnGaugeAnimationStart",
			"onstarttarget", gameObject,
			"onupdate", "OnGaugeAnimationUpdate",
			"onupdatetarget", gameObject,
			"oncomplete", "OnGaugeAnimationComplete",
			"oncompletetarget", gameObject
			) );

		// Each stage starts the tap delay again. m_lock is set true again only in Initialize, so
		// once released it stays released.
		StartCoroutine(co_waitForTheTap());
	}

	/// <summary>
	/// スキップ中UIの初期化(レベルアップ対象が最後まで行った状態)
	/// </summary>
	private void InitSkipUI()
	{
        //ゲージ表示を初期化
        Animation animation = comGaugeObj.GetComponent<Animation>();
		// Stops any gauge pulse and restores the same scale that OnGaugeAnimationComplete resets.
		animation.Stop();
		comGaugeObj.transform.localScale = Vector3.one * 0.5f;

		GameSoundManager.Instance.stopLoopSe();

		//スキップ対象にしない
		isSkipable = false;

		//パパーッと
		iTween.Stop(gameObject);
		// Any co_LevelUpAnimation or co_SetNextLevelup already waiting checks isSkipable after the
		// clip ends, and exits because it is now false.
		StopCoroutine("co_LevelUpAnimation");
		StopCoroutine("co_SetNextLevelup");

		//初取得
		if (isFirstGet)
        {
            comMainText.text = "NEW";
            comLvTextObj.SetActive(false);
			comGaugeObj.SetActive(false);
		}

		//レベルMaxか
		if (isLevelMax)
		{
			comMainText.text = "LEVEL MAX";
		}

		//初取得、最大レベル、レベルアップならテキスト表示
		if (isFirstGet || isLevelMax || isLevelUp)
		{
			comMainText.gameObject.SetActive(true);
		}

		ShowSkipUI();
	}

	/// <summary>
	/// スキップ中UIの見せ方(レベルアップ対象が最後まで行った状態)
	/// </summary>
	protected void ShowSkipUI()
	{
		// Shows the end result in one step: both stored levels, the description for the final
		// level and the final progress.
		comAftLvNum.text = afterArtifactLv.ToString();

		comBefLvNum.text = beforeArtifactLv.ToString();

		comName.text    = artifactMstData.Name;
		comMessage.text = CalcArtifact.LevelEffectValueSimpleDescription(afterArtifactId, afterArtifactLv);

        float ratio = afterArtifactExpProg / 100;

        SetGauge(ratio);

		//アニメーション再生
		if (m_animation != null) {
			m_animation.Stop();

			// 初取得、最大レベル、レベルアップの段階を踏んでない場合は最終段階まで再生して終わらせる
			if (!isEndLvUpAnim && (isFirstGet || isLevelMax || isLevelUp)) {
				m_animation.Play("LevelUp_Main");
			}
			else {
				m_animation.Play("LevelUp_End");
			}
		}

		// lvUpCnt holds whatever levels remained when the skip happened. Above zero, the level-up
		// burst plays without the gauge effect. At zero or below, only rarity 5 and up gets an
		// effect.
		if (lvUpCnt > 0)
		{
			//レベルアップエフェクト再生
			StartCoroutine(PlayLevelUpEffect(false));
		}
		else
		{
			//レベルアップエフェクト再生
			if (artifactMstData.Rarity >= 5)
			{
				levelupRare5Animation.gameObject.SetActive(true);
				levelupRare5Animation.Play();
			}
		}

		StartCoroutine(co_waitForTheTap());
	}

	/// <summary>
	/// いきなりタップできない仕組み
	/// </summary>
	/// <returns>The for the tap.</returns>
	IEnumerator co_waitForTheTap()
	{
		yield return new WaitForSeconds(WAIT_TAP_SEC);
		m_lock = false;

		// Rarity 5 and up can get a screenshot button. It opens only once per window because
		// m_ssOverlay is kept.
		if (m_ssOverlay == null && masterDataManager.Instance.UseScreenShot && 5 <= artifactMstData.Rarity)
		{
			//ScreenShotボタンを上に表示する
			m_ssOverlay = UIManager.ShowOverlay("ScreenShotOverlay");
		}
	}

	/// <summary>
	/// Unity標準Update
	/// </summary>
	void Update ()
	{
	}

    /// <summary>
    /// 演出の早送り
    /// </summary>
    public void DialogTapped()
	{
		// During a sequence, the first tap jumps to the final state. After that, a tap closes the
		// window only once the tap delay has passed.
		if (isSkipable)
        {
			InitSkipUI();
		}
		else
        {
			if (!m_lock)
			{
				Hide();
			}
		}
	}

	/// <summary>
	/// ゲージが増える予定の時間での経験値上昇アニメーション
	/// </summary>
	public void OnGaugeAnimationStart()
	{
		// First gets have no gauge, so there is no pulse and no looping gauge sound. The
		// completion handler, InitSkipUI and Hide stop that loop.
		if (!isFirstGet)
        {
			Animation animation = comGaugeObj.GetComponent<Animation>();
			animation.Play("ExpBar");
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, 3);
		}
	}

	public void OnGaugeAnimationComplete()
	{
        // lvUpCnt is decremented first so that PlayLevelUpAnimation sees the level just reached.
        // With after 4 and lvUpCnt going from 2 to 1, it shows level 3.
        lvUpCnt--;
        PlayLevelUpAnimation();
		//ゲージ表示を初期化
		Animation animation = comGaugeObj.GetComponent<Animation>();
		animation.Stop();
		comGaugeObj.transform.localScale = Vector3.one * 0.5f;

		GameSoundManager.Instance.stopLoopSe();

		//最終レベルアップだった場合、もう早送りには入らないように設定する
		if (lvUpCnt < 0)
		{
			// lvUpCnt below zero means the final partial gauge has finished.
			isSkipable = false;
		}
    }

	/// <summary>
	/// ゲージの経験値が上に上がり始める場合の処理
	/// </summary>
	/// <param name="v">ゲージの値</param>
	public void OnGaugeAnimationUpdate(float v)
	{
		SetGauge(v);
    }

	/// <summary>
	/// レベルアップアニメーション再生
	/// </summary>
	private void PlayLevelUpAnimation()
	{
		//次レベルのステータス得ます
		int nLv = afterArtifactLv - lvUpCnt;
		if (lvUpCnt < 0)
		{
			// After the final fill lvUpCnt is -1, which would otherwise give after plus 1.
			nLv = afterArtifactLv;
		}

		//最終レベル確認
		if (lvUpCnt >= 0 || nLv >= artifactMstData.MaxLevel)
		{
			if (nLv >= artifactMstData.MaxLevel)
			{
				comMainText.text = "LEVEL MAX";
				// The displayed level is capped at the master max level.
				nLv = artifactMstData.MaxLevel;
			}

			//内容
			comAftLvNum.text = nLv.ToString();

			comMessage.text = CalcArtifact.LevelEffectValueSimpleDescription(afterArtifactId, nLv);

			//100%になる様にゲージ設定
			comLifeGaugeBar.value = 1.0f;

			//レベルアップエフェクト再生
			StartCoroutine(PlayLevelUpEffect());
			StartCoroutine(co_LevelUpAnimation());
		}
		else
		{
			comAftLvNum.gameObject.SetActive(true);
			comMessage.gameObject.SetActive(true);

			//レベルアップエフェクト再生
			if (artifactMstData.Rarity >= 5)
			{
				levelupRare5Animation.gameObject.SetActive(true);
				levelupRare5Animation.Play();
			}
		}
	}
	
	public override void Hide()
    {
		if (m_ssOverlay != null)
		{
			UIManager.CloseOverlay("ScreenShotOverlay");
			m_ssOverlay = null;
		}

		// Stops the looping gauge sound and the particle effects in case the window closes
		// mid-sequence.
		GameSoundManager.Instance.stopLoopSe();
		levelupNormalAnimation.gameObject.SetActive(false);
		levelupRare5Animation.gameObject.SetActive(false);
		base.Hide();
	}

	IEnumerator co_LevelUpAnimation()
	{
		if (m_animation != null) {
			// Records that a per-level stage happened, so ShowSkipUI picks the end clip.
			isEndLvUpAnim = true;

			// アニメが再生中の場合はチェック
			while (m_animation.isPlaying) {
				// Waits until the current clip has finished before starting the next stage.
				yield return new WaitForEndOfFrame();
			}

			if (!isSkipable) {
				yield break;
			}

			m_animation.Play("LevelUp_Main");

			// Chaining stops once the shown level (after minus lvUpCnt) has reached max.
			if (afterArtifactLv - lvUpCnt < artifactMstData.MaxLevel)
			{
				StartCoroutine(co_SetNextLevelup());
			}
		}
	}

	IEnumerator co_SetNextLevelup()
	{
		// Without an Animation component, this does nothing, so the step-by-step sequence never
		// starts.
		if (m_animation != null) {
			// アニメが再生中の場合はチェック
			while (m_animation.isPlaying) {
				yield return new WaitForEndOfFrame();
			}

			if (!isSkipable) {
				yield break;
			}

			//次レベルUi
			ShowLevelUpUI();
		}
	}

	/// <summary>
	/// levelupエフェクト再生処理
	/// </summary>
	/// <returns>The level up effect.</returns>
	IEnumerator PlayLevelUpEffect(bool _lvupGaugeEffect = true)
	{
		yield return new WaitForEndOfFrame();

		// Normal particles play below rarity 5 and rare particles otherwise, with the same sound
		// either way.
		if (artifactMstData.Rarity < 5)
		{
			levelupNormalAnimation.gameObject.SetActive(true);
			levelupNormalAnimation.Play();
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP, false, false, 3);
		}
		else
		{
			levelupRare5Animation.gameObject.SetActive(true);
			levelupRare5Animation.Play();
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP, false, false, 3);
		}

		// The gauge burst is skipped for first gets and for the skip path, which passes false.
		if(!isFirstGet && _lvupGaugeEffect){
			levelupEffect.gameObject.SetActive(true);
			levelupEffect.Play();
		}
	}

	/// <summary>
	/// ゲージ処理
	/// </summary>
	private void SetGauge(float v)
	{
		// First gets hide the gauge, so nothing is updated.
		if (isFirstGet) {
			return;
		}

		comLifeGaugeBar.value = v;

		// The bar is hidden while the rounded percentage is 0 and shown once it is above 0. The
		// label shows that percentage through the localized format.
		float score = UIUtil.Floor(v * 100, 1);
		if (score > 0 && !comLifeGaugeBar.gameObject.activeSelf)
			comLifeGaugeBar.gameObject.SetActive (true);
		else if (score == 0 && comLifeGaugeBar.gameObject.activeSelf)
			comLifeGaugeBar.gameObject.SetActive (false);
		comGauteText.text = UIUtil.Format(UIManager.LocalizeKey("ARTIFACT_GAUGE_TEXT", "{0}%"), score);
	}

	#endregion
}
