/*
 * Plays the monster evolution sequence. Initialize reads the before and after monster IDs from the
 * screen data and fills the textures. Start prepares the end tween, the attribute colors and a
 * stopped burst effect. The public step methods then drive the animator, effects and sounds.
 * Update turns the two countdown timers started by StartEvolveLoop and FillMana into a mana gauge
 * fill and an animator strength value. EndEvolve starts a coroutine that shows a monster
 * information modal, may show a rating prompt, and then switches to the monster management screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ScreenEvolveクラス.
/// ScreenEvolve実装
/// </summary>
public class ScreenEvolve : UIScreen
{
	// 光のエフェクトの種類
	public enum EffectColor
	{
    /// <summary>
    /// The numeric values are used as indexes into manaColors and effectColors, so both inspector
    /// arrays must list colors in this order (Red 0, Yellow 1, Green 2, Blue 3, Purple 4) and hold
    /// at least five entries.
    /// </summary>
    Red = 0,
    Yellow,
    Green,
    Blue,
    Purple
	};

	/** 演出ループの時間 */
	private const float evolveDuration = 2f;
	/** マナゲージ表示の時間 */
	private const float manaDuration = 1.8f;

	/** 進化時のモンスター表示 */
	public UITexture monsterTexture;
	/** 進化演出の進化先モンスター表示 */
	public UITexture evolvedMonsterTexture;
	/** 必要素材表示 */
	public UITexture itemTexture;

  /** 魔方陣表示 */
  public GameObject m_rock;

  /** ダンジョン外サークル */
  [SerializeField] private UITexture m_soulPlatform;

	/** 演出に使うアニメーター */
	[SerializeField]
	private Animator anim;

	/** マナゲージ用スプライトの配列 */
	[SerializeField]
	private UISprite[] manaSprites;

	/** 光のエフェクト再生用オブジェクト */
	[SerializeField]
	private ParticleColorChange evolveEffectColorChange;
	/** 光のエフェクトの色 */
	[SerializeField]
	private Color[] effectColors;

	/** マナゲージの色 属性毎に用意する */
	[SerializeField]
	private Color[] manaColors;

	/** 進化演出のバーストエフェクトのprefab */
	[SerializeField]
	private GameObject burstEffectPrefab;

  /** バーストエフェクトの親とするオブジェクト */
	[SerializeField]
	private Transform burstEffectParent;

	/** 星表示のprefab */
	[SerializeField]
	private GameObject rarityStarsPrefab;


	/**
	 * 表示するモンスターのID
	 */
	private int monsterID;
	/**
	 * 進化後のモンスターのID
	 */
	private int evolveMonsterID;

	/**
	 * 演出ループ中の時間変数
	 */
	private float evolveTimer;
	/**
	 * マナゲージ表示中の時間変数
	 */
	private float manaTimer;


	/**
	 * 演出の最後に進化後のモンスターに切り替えつつ点滅させる際に使用するTween
	 */
	private TweenColor endFadeTween;

	/**
	 * 進化時に発生するエフェクトのオブジェクト
	 */
	private GameObject burstEffect;


	/**
	 * 真の進化を表示するかどうか
	 */
	private bool isShowEvolved = false;

  /** 終着進化先のID. */
  int evolutionId = 0;

	/// <summary>
	/// The RarityStars component on the object instantiated in Awake; ShowStars and ShowStarsEnd
	/// drive it.
	/// </summary>
	private RarityStars rareStars;

  // 画面を表示した際に呼ばれます。
  void Awake()
	{
    // 星演出の準備
		GameObject rarityStars = Instantiate(rarityStarsPrefab);
		// The stars object is parented under this screen so it lives and is destroyed with it.
		rarityStars.transform.parent = transform;
		rareStars = rarityStars.gameObject.GetComponent<RarityStars>();
		Debug.Log ("rarityStars "+rareStars);
	}


	/**
	 * 渡された引数の表示形式でUIを表示する.
	 * @param data		画面部品の変更に必要なデータ
	 * @param cb		終了時に引数データを返す場合に使用するコールバック関数
	 */
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary <string, object>> cb)
	{
		// Both keys must be present and hold boxed ints; a missing key throws KeyNotFoundException
		// and any other type throws InvalidCastException.
		monsterID = (int)data["MonsterID"];
		evolveMonsterID = (int)data["EvolveMonsterID"];
		monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(monsterID);
		MonsterManager.SetMonsterTexture(monsterID,monsterTexture,null,true, false);
		MonsterManager.SetEvolutionMaterialIconTexture(monsterMaster.MaterialId,itemTexture);

    // The rock table starts with the pre-evolution rarity; ChangeMonster later switches it to the
    // evolved monster's rarity.
    int monsterRartity = masterDataManager.Instance.getMonsterMasterData(monsterID).Rare; //エボルブ元のモンスターのレア度を取得
		MonsterManager.SetMonsterRockTable (monsterRartity, m_rock.GetComponent<UITexture>());

    // 演出背景
    userMonsterData mData = masterDataManager.Instance.userMonster.GetUserMonsterData( evolveMonsterID );
    if( mData != null )
    { // nullがないように念の為 if で
      // The background circle is built from the evolved monster's user data (attribute, souls,
      // rarity), not the pre-evolution monster's.
      MonsterManager.SetMonsterSoulPlatform( mData.Attribute, mData.Souls, mData.Rarity, m_soulPlatform );
    }

    base.Initialize(data, cb);

		// 真の進化にあたるかを調べる
		int lastEvolutionMonsterId = MonsterManager.GetLastEvolutionMonsterId(monsterMaster.MonsterId);
		// A true evolution is shown only when the final form is neither the direct next form nor
		// this monster itself. For example, in a chain A→B→C starting at A, the last ID is C and
		// EvolutionAfterID is B, so C is shown; in A→B the last ID equals B and nothing extra is
		// shown.
		if (lastEvolutionMonsterId != monsterMaster.EvolutionAfterID && lastEvolutionMonsterId != monsterMaster.MonsterId)
		{
			this.isShowEvolved = true;
			this.evolutionId = lastEvolutionMonsterId;
			ShowEvolvedMonster();
		}
	}


	/**
	 * 初期化.
	 * 属性によってマナゲージ、光エフェクトの色変更．
	 */
	void Start()
	{
		// The fade tween stays disabled until ChangeMonster swaps in the evolved texture and
		// enables it.
		this.endFadeTween = monsterTexture.gameObject.GetComponent<TweenColor>();
		this.endFadeTween.enabled = false;


		SetEffectColor();


		// The burst effect is created once and stopped right away so it waits in place until
		// EvolveFlash plays it.
		this.burstEffect = Instantiate(this.burstEffectPrefab);
		this.burstEffect.transform.parent = burstEffectParent.transform;
		this.burstEffect.transform.localPosition = Vector3.zero;
		this.burstEffect.transform.localScale =Vector3.one;
		this.burstEffect.particleSystem.Stop();



		// The animator only gets isShowEvolved here, so the true-evolution branch plays only if
		// Initialize set the flag before Start ran.
		anim.SetBool("IsShowEvolved", this.isShowEvolved);
	}
	
	/**
	 * 更新.
	 * マナゲージと演出ループの経過時間を更新．
	 */
	void Update () {
		if (this.manaTimer > 0f) {
			this.manaTimer -= Time.deltaTime;
			// Fill rises from 0 to 1 as the timer counts down. For example, 0.9 seconds after
			// FillMana the timer is 0.9 and the fill is 1 − 0.9/1.8 = 0.5.
			float fillAmount = 1f - (this.manaTimer / manaDuration);
			foreach (UISprite manaS in manaSprites) {
				manaS.fillAmount = fillAmount;
			}
		}

		if (this.evolveTimer > 0f){
			this.evolveTimer -= Time.deltaTime;
			// Strength ramps from 0 to 1 over evolveDuration; 0.5 seconds in, the timer is 1.5 and
			// the strength is 0.25.
			float strength = 1f - (this.evolveTimer / evolveDuration);
			anim.SetFloat("EvolveLoopStrength", strength);
		}
	}



	/**
	 * 光のエフェクトの色とManaGageの色を変更する	 *
	 * Yellow(光,聖)→Yellow(4)
	 * Blue(水)→Blue(2)
	 * Red(炎)→Red(1)
	 * Green(風)→Green(3)
	 */
	public void SetEffectColor()
	{
		// Blue is the fallback for any attribute outside 1 to 5. For example, attribute 3 maps to
		// Green, index 2, so manaColors[2] and effectColors[2] are used.
		ScreenEvolve.EffectColor colorType = ScreenEvolve.EffectColor.Blue;
		switch (masterDataManager.Instance.getMonsterMasterData(monsterID).Attribute){
		case 1:
			colorType = ScreenEvolve.EffectColor.Red;
			break;
		case 2:
			colorType = ScreenEvolve.EffectColor.Blue;
			break;
		case 3:
			colorType = ScreenEvolve.EffectColor.Green;
			break;
		case 4:
			colorType = ScreenEvolve.EffectColor.Yellow;
			break;
		case 5:
			colorType = ScreenEvolve.EffectColor.Purple;
			break;
		}

		// The enum value becomes the shared index into both color arrays.
		int pColor = (int)colorType;
		foreach (UISprite manaS in manaSprites) {
			manaS.color = manaColors[pColor];
		}
		this.evolveEffectColorChange.changeColor(effectColors[pColor]);
	}



	/**
	 * 演出ループを始める.
	 * 経過時間タイマーを始める
	 */
	public void StartEvolveLoop()
	{
		// Restarting sets the timer back to the full duration, so Update ramps the strength from 0
		// again.
		this.evolveTimer = evolveDuration;
	}

	/**
	 * マナゲージの表示を始める
	 * 経過時間タイマーを始める
	 */
	public void FillMana()
	{
		this.manaTimer = manaDuration;
	}

	/**
	 * 演出終了時の画面繊維  MonsterInformationを表示する.
	 */
	public void EndEvolve()
	{
		// The transition runs as a coroutine because it must wait frame by frame for the modal to
		// close.
		StartCoroutine(ChangeScreen());
	}

	/**
	 * Monster情報画面の表示
	 *
	 * animation<br>
	 * GrowGetAnimation<br>
	 * ->GrowGetAnimation_End<br>
	 * ->"infoWaitEnd"
	 *
	 * animation<br>
	 * EvolveEnd<br>
	 * ->EvolveEnd_End<br>
	 * ->"infoWaitEnd"
	 */
	IEnumerator ChangeScreen() {

		System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object> ();

		UIMonsterData uiMonsterData = MonsterManager.GetMonsterDataByMonsterID (evolveMonsterID, false);
		// If the evolved monster's data cannot be found, the coroutine goes straight to the
		// management screen without the modal.
		if (uiMonsterData == null || uiMonsterData.data == null) {
			Debug.LogError ("uiMonsterData is " + (uiMonsterData != null) + ": mid=" + monsterID + " emid=" + evolveMonsterID);
			UIManager.ChangeScreen ("ScreenMonsterManage", null);
			yield break;
		}
		userMonsterData newUserMonster = uiMonsterData.data;
		int rarity = newUserMonster.Rarity;
		int monsterId = newUserMonster.MonsterId;
		param.Add ("monster:userMonsterData", newUserMonster);
		param.Add ("ScreenEvolve", true);
		param.Add ("MonsterBaseId", monsterId);

		bool ShowSoulAnim = false;

		// 進化か魂の器か
		if (this.m_data != null && this.m_data.ContainsKey ("OldUserMonster")) {
			userMonsterData oldUserMonster = (userMonsterData)this.m_data ["OldUserMonster"];
			param.Add ("OldUserMonster", oldUserMonster);

			// ShowSoulAnim and the SOULEVO mode both rest on the soul count having increased; for
			// example, 2 souls before and 3 after gives SoulNum 1.
			int souls = newUserMonster.Souls - oldUserMonster.Souls;
			ShowSoulAnim = (souls > 0);

			if (oldUserMonster.Souls < newUserMonster.Souls) {
				param.Add ("AnimationMode", ModalMonsterInformation.MIAnimationMode.SOULEVO);
				param.Add ("SoulNum", souls);
			} else {
				param.Add ("AnimationMode", ModalMonsterInformation.MIAnimationMode.EVO);
			}

			if (oldUserMonster.Level < newUserMonster.Level) {
				// レベルアップしていた場合
				int diff = newUserMonster.Level - oldUserMonster.Level;
				param.Add ("EvolveLevelUp", diff);
			}

		} else {
			param.Add ("AnimationMode", ModalMonsterInformation.MIAnimationMode.EVO);
		}

		// モンスター情報画面をモーダルで出す
		bool isInfoEnd = false;
		// A soul gain shows the get-animation modal without a BGM fade; otherwise the information
		// modal is shown. Both callbacks only set isInfoEnd.
		if (ShowSoulAnim) {
			UIManager.ShowModalNoBgmFade ("ModalMonsterGetAnimation", param, (Dictionary<string,object> x) => {
				isInfoEnd = true;
			});
		} else {
			UIManager.ShowModal ("ModalMonsterInformation", param, (Dictionary<string,object> x) => {
				isInfoEnd = true;
			});
		}

		// Polls once per frame until the modal's callback fires, so nothing below runs while the
		// modal is open.
		while(! isInfoEnd){
			yield return new WaitForEndOfFrame();
		}

		// When no world map is loaded, a positive progress value under key 4 in the quest map data
		// counts as tutorial completion.
		bool isFinishedTutorial = false;
		WorldMap map = WorldMapManager.GetNowWorldMap ();
		if (map != null) {
			isFinishedTutorial = map.IsAlreadyOpenAttributeIslands ();
		} else {
			// ここに来る場合はイレギュラーだが一応用意する
			WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
			if (worldQuestData != null) {
				Dictionary<int, int> progress = worldQuestData.mapDataInfo;
				if (progress != null) {
					int earthKey = 4;
					if (progress.ContainsKey (earthKey) && progress [earthKey] > 0) {
						// 地属性のトゥルースを開いたのであればチュートリアル終了
						isFinishedTutorial = true;
					}
				}
			}
		}

		// The rating prompt appears only when every condition holds: the prompt is active on the
		// device, rarity is at least 5, the monster ID is neither 108 nor 129, the tutorial is
		// finished, the master data value is nonzero, and the requested flag is not yet set.
		if (DeviceBridge.IsReviewActive
			&& rarity >= 5
			&& monsterId != 108
			&& monsterId != 129
			&& isFinishedTutorial
			&& masterDataManager.Instance.reviewRequest != 0
			&& !ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.REVIEW_REQUESTED)
			) {
			Dictionary<string, object> reviewMessageParam = new Dictionary<string, object> ();
			reviewMessageParam.Add ("Title", UIManager.LocalizeTitleKey ("REVIEW_REQUEST"));
			reviewMessageParam.Add ("Message", UIManager.LocalizeKey ("REVIEW_REQUEST"));
			reviewMessageParam.Add ("Layout", ModalMessage.Layout.TWO_BUTTON);
			reviewMessageParam.Add ("ConfirmText", UIManager.LocalizeKey ("REVIEW_BUTTON", "Review"));
			UIManager.ShowModal ("ModalMessage", reviewMessageParam, (Dictionary<string, object> x) => {
				// Accepting stores 2 and opens the store page; any other response stores 1. Both
				// paths save the client data before changing screens.
				if (x.ContainsKey ("Response") && (string)x ["Response"] == "success") {
					ClientDataMgr.SetClientData (ClientDataMgr.DATA_ID.REVIEW_REQUESTED, 2);
					ClientDataMgr.SaveAll ();

					// レビュー導線を表示する
					NpURLController.OpenReviewPageInAppStore("YOUR_APP_ID");

				} else {
					// レビューを行わなかったフラグを立てる
					ClientDataMgr.SetClientData (ClientDataMgr.DATA_ID.REVIEW_REQUESTED, 1);
					ClientDataMgr.SaveAll ();
				}
				param.Add ("userMonsterData", MonsterManager.GetMonsterDataByMonsterID (evolveMonsterID, false).data);
				UIManager.ChangeScreen ("ScreenMonsterManage", param);
			});
			// In the prompt path the screen change happens inside the modal callback, so the
			// coroutine stops here rather than changing screens twice.
			yield break;
		}

		param.Add ("userMonsterData", MonsterManager.GetMonsterDataByMonsterID (evolveMonsterID, false).data);
		UIManager.ChangeScreen ("ScreenMonsterManage", param);
	}


	/**
	 * 演出の終了直前にMonsterTextureが切り替わる
	 */
	public void ChangeMonster()
	{
		// Swaps to the evolved monster's texture and rock table, then enables the end tween so the
		// switch is shown with the fade.
		MonsterManager.SetMonsterTexture(evolveMonsterID,monsterTexture,null,true, false);

		int monsterRare = masterDataManager.Instance.getMonsterMasterData(evolveMonsterID).Rare; //エボルブ後のモンスターのレア度を取得
		MonsterManager.SetMonsterRockTable (monsterRare , m_rock.GetComponent<UITexture>());
		this.endFadeTween.enabled = true;
	}

	/**
	 * 進化が完了した瞬間の白い光を出すエフェクトを配置する
	 */
	public void EvolveFlash()
	{
		// Plays the burst effect that Start created and stopped, together with the flash sound.
		this.burstEffect.particleSystem.Play();
		SE_Flash();
	}

	/**
	 * 画面をタッチ時にPressパラメータを切り替える.
	 */
	public void OnPress()
	{
		anim.SetTrigger("Press");
	}


	/**
	 * 真の進化モンスターを表示する.
	 */
	private void ShowEvolvedMonster()
	{
		// Called only from Initialize, once the final evolution ID has been stored in evolutionId.
		MonsterManager.SetMonsterTexture(this.evolutionId, this.evolvedMonsterTexture, null, true, false);
	}

	/**
	 * 星を表示および星を消すアニメーションを入れる
	 */
	public void ShowStars()
	{
		int monsterRare = masterDataManager.Instance.getMonsterMasterData(evolveMonsterID).Rare;
		// The star count comes from the evolved monster's rarity, not the final form's.
		anim.SetInteger("Stars", monsterRare);
		anim.SetBool("ShowStars", true);
		// Clears any Press trigger left from an earlier tap so it cannot advance the animator once
		// the stars appear.
		anim.ResetTrigger("Press");

		// 終着進化先のモンスターのレア度を取る
		int monsterId = MonsterManager.GetLastEvolutionMonsterId(evolveMonsterID);
		monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
		int evolutionRare = monsterMasterData.Rare;

		// レアリティ表現を変える為に必要な最大値を渡しています
		rareStars.ShowStarsNumMaxNew(monsterRare, evolutionRare);
	}

	/// <summary>
	/// Ends the stars state set by ShowStars and hides the RarityStars object.
	/// </summary>
	public void ShowStarsEnd()
	{
		anim.SetBool("ShowStars", false);
		rareStars.Hide();
	}

	private void SE_Move()
	{
		// Each evolution sound uses the same playSE arguments except the star sound, which passes
		// true as its second flag.
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_MOVE, false, false, 3 );
	}

	private void SE_Stop()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_STOP, false, false, 3 );
	}

	private void SE_Fit()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_FIT, false, false, 3 );
	}

	private void SE_Aura()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_AURA, false, false, 3 );
	}

	private void SE_Flash()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_FLASH, false, false, 3 );
	}

	private void SE_Over()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_EVO_OVER, false, false, 3 );
	}

	private void SE_ShowStar()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_GACHA_STAR_FLY, false, true, 3 );
	}

	// 戻るボタンを押した時の処理
	public override void OnBack()
	{
		// 何もしない
	}
}
