/*
 * Plays a scripted story sequence in which each entry (a "comma") of worldStoryInfo can set an
 * image, a monster movement, a particle effect and a typed message. Initialize takes the list and
 * its count, OnOpening starts playback, and Update then calls PlayAnimation once per entry and
 * moves on when WaitingCount drops to zero. Every move, effect or message that must finish first
 * adds one to WaitingCount, and its completion callback, or a tap once a message is fully shown,
 * takes one away. After the last entry FinishAnimation clears the visuals and reverses the black
 * bars, and the next OnOpening call waits one second and hides the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Storyアニメーションを表現するためのコントローラクラスです。
/// </summary>
public class WindowStoryAnimation : UIWindow
{
	// 特殊演出種別.
	private enum EffectType
	{
		EFFECT_NONE 					= 0,		// 特になし.
		EFFECT_SMOKE_IN					= 1,		// クエストImageがけむりin(4秒).
		EFFECT_SMOKE_IN_FAST			= 2,		// クエストImageがけむりin_高速(1秒).
		EFFECT_SMOKE_OUT				= 3,		// クエストImageがけむりout(2秒はっきり見え始め).
		EFFECT_SMOKE_OUT_FAST			= 4,		// クエストImageがけむりout_高速(1秒はっきり見え始め).
		EFFECT_SMOKE_STAY				= 5,		// 左記を処理負荷の都合上削除.
		EFFECT_EVO_FLASH				= 6,		// アーロ進化演出.
		EFFECT_ARO_FLASH				= 7,		// アーロ進化前溜め演出.
		EFFECT_JAN_FLASH				= 8,		// ジャンぬるぬる進化演出.
	}

	// モンスター演出種別.
	private enum MonsterEffectType
	{
		MONEFFECT_NONE 					= 0,		// 特になし.
		MONEFFECT_STAY					= 1,		// 固定で表示.
		MONEFFECT_IN					= 2,		// moveInする.
		MONEFFECT_OUT					= 3,		// moveOutする.
		MONEFFECT_DEAD					= 4,		// 死亡演出.
	}

	// StoryImages演出種別.
	private enum StoryImageType
	{
		IMAGE_MONSTER						= 0,		// モンスターIMAGE使用時.
		IMAGE_STORY							= 1,		// StoryIMAGE使用時.
		IAMGE_MATERIAL						= 2,		// 進化マテリアルIMAGE使用時.
		IMAGE_STORY_LARGE					= 3,		// 三人img使用時.
	}

	[SerializeField] private List<ParticleSystem>		Effects;			// エフェクト関係.
	[SerializeField] private TweenPosition				BlackSheetUp;		// 上部黒幕.
	[SerializeField] private TweenPosition				BlackSheetDown;		// 下部黒幕.
	[SerializeField] private MonsterAuraCombo			myMonsterAura;		// モンスターアーロコンボ.

	// key:演出順番.
	// type:演出種別.
	// image_id:モンスターこのIDの種族名でリソースを探す.
	// effect_type:演出IDのタイプ.演出の種類により演出等も決めていく(演出種別に記載のID).

	private bool		 					IsMessageComplete;	// 会話終了確認.
	private bool							IsStoryEnd;			// 会話強制終了.
	/// <summary>
	/// Number of moves, effects and messages in the current entry that have not finished; Update
	/// advances only once it is zero or less.
	/// </summary>
	private int 							WaitingCount;		// 待ちアニメーション数.
	private List<WorldStoryInfo> 			AnimationData; 		// 底にDBから取得したデータのリストを入れる.
	/// <summary>
	/// Set to AnimationData.Count; CurrentComma is the index into AnimationData, and playback ends
	/// when it reaches this value.
	/// </summary>
	private int 							CommaCount;			// カンマの数.
	private int 							CurrentComma;		// 進行度合.
	/// <summary>
	/// Gates Update: set by the first OnOpening call and cleared once the last entry has been
	/// passed.
	/// </summary>
	private bool 							StartAnimation;		// Animation取得元.
	/// <summary>
	/// Makes PlayAnimation run exactly once per entry; Update sets it when the index advances and
	/// clears it after the call.
	/// </summary>
	private bool 							IsCommaChanged;		// カンマが変わる時.
	/// <summary>
	/// Holds SkipMessage while a message is typing so that a tap jumps to the full text;
	/// CompleteMessage and OnTouch clear it.
	/// </summary>
	private Action							CallBackOnTouch;	// タップ時のコールバック.

	[SerializeField] private GameObject		Message;			// 会話文オブジェクト.
	[SerializeField] private UILabel		MessageText;		// 会話文Text格納用.
	[SerializeField] private UISprite		MessageArrow;		// 会話文クリックしてねマーク.
	[SerializeField] private GameObject		MonsterIcon;		// 演出に使われるモンスター画像. メソッドによってUITextureにしたりする.
	/// <summary>
	/// Scaled by 0.3 in ShowTextAnimation, so a 100-character message types out in 100 × 0.01 × 0.3
	/// = 0.3 seconds by default.
	/// </summary>
	public float secondsPerCharacter = 0.01f;					// 会話表示に必要な秒数.
	/// <summary>
	/// Compared with CurrentComma by UpdateComma; Update keeps it equal after each advance.
	/// </summary>
	private int LastComma = -1;							// カンマの後のカンマ.
	private string StoryMessage = string.Empty;					// 会話文格納用.

	// 戻るキー.
	public override void OnBack() { return;	}

	//データセットアップ-----------------------------------------.
	/// <summary>
	/// 初期化処理です。
	/// </summary>
	/// <param name="data">データ</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data != null) {

		}

		// モデル情報をモデルから取得しにゃいと.
		AnimationData = masterDataManager.Instance.worldQuestData.worldStoryInfo; // 取得だけでは、参照は渡ってきていない.
		// With an empty list CommaCount is 0, so the first Update after OnOpening goes straight to
		// FinishAnimation.
		SetAnimationData(); // コンマ数設定とデータセフティ.
		PlayBarSE();
		masterDataManager.Instance.worldQuestData.worldStoryFlg = 0; // 使い終わったら戻す.
	}
	//---------------------------------------------------------.

	/// <summary>
	/// データ設定
	/// </summary>
	private void SetAnimationData()
	{
		CommaCount = AnimationData.Count;

	}

	/// <summary>
	/// 位罠表時 or タップ後1回(飛ばし可能、初回カンマ=0から始める)
	/// </summary>
	public void OnOpening()
	{
		// The first call starts playback, later calls during playback do nothing, and calls after
		// FinishAnimation start the closing wait.
		if (IsStoryEnd)
		{
			// The coroutine is started by its string name, so renaming EndWait requires changing
			// this argument.
			StartCoroutine("EndWait");

		}else if (!StartAnimation) { // 初めてリストを操作したら.

			StartAnimation = true;
			IsCommaChanged = true;
		}
	}


	/// <summary>
	/// アニメーション終了後に入る処理です。
	/// </summary>
	private IEnumerator EndWait()
	{
		// 演出終了後の待機時間.共通処理.
		yield return new WaitForSeconds(1);
		CloseWindow();
	}

	// 毎フレーム処理
	void Update()
	{
		if (StartAnimation) {

			// With three entries, indices 0, 1 and 2 are played and the sequence finishes when
			// CurrentComma reaches 3.
			if (CurrentComma >= CommaCount) { // カンマが越えたら.

				PlayBarSE();
				FinishAnimation(); // 終わったら枠なしで持つようにしよう.
				StartAnimation = false;
			}
			else {
				// PlayAnimation runs before the wait check in the same frame, so an entry with
				// nothing to wait on advances at once and the next entry plays on the following
				// frame.
				if (IsCommaChanged) {
					PlayAnimation(); // 最初の処理.
					IsCommaChanged = false;
				}
				if (WaitingCount <= 0) {
					CurrentComma++; // カンマからだし.
					IsCommaChanged = true; // 一旦はさむ.
					// Keeping LastComma equal to the new index means UpdateComma sees no change
					// and does not flag it again.
					LastComma = CurrentComma; // 変わった時にすぐ取れるようにする.
				}

			}
		}
	}

	/// <summary>
	/// カンマの更新
	/// </summary>
	private void UpdateComma()
	{
		if (LastComma != CurrentComma) { // カンマが違ったら.

			IsCommaChanged = true; // 変わったことの通知.
			LastComma = CurrentComma;
			Debug.Log("[Animation]:: CurrentComma" + CurrentComma);
			Debug.Log("[Animation]:: CommaCount" + CommaCount);
		}
	}
	/// <summary>
	/// アニメーション
	/// </summary>
	private void PlayAnimation()
	{
		// Each entry counts its waits from zero; the branches below add one for each move, effect
		// or message that must finish before the next entry.
		WaitingCount = 0; // 一旦Waitingはゼロにする.
		StopEvoSELoop(); // 一旦SEを止める.
		
		// 同時に処理されるものはReboot系と同じく並列処理にする.
		// CurrentCommaは0以降カンマから.

		if (AnimationData[CurrentComma].imgId != 0) { // Image ID に 0 以外が入っていたら.

			// モンスター画像を表示する必要がある.
			if (AnimationData[CurrentComma].imgCategoryId == (int)StoryImageType.IMAGE_MONSTER) { // 今のコンマのカテゴリがモンスター画像の時.

				// The category picks the loader and scale: monster images at 1.0, material icons
				// at 0.5, large story images at 1.0, and any other category, including
				// IMAGE_STORY, as a story image at 0.5. An imgId of 0 hides the icon instead.
				ChangeMonsterIcon(AnimationData[CurrentComma].imgId);

			}else if (AnimationData[CurrentComma].imgCategoryId == (int)StoryImageType.IAMGE_MATERIAL) { // 素材画像が使われる時.

				ChangeMaterialIcon(AnimationData[CurrentComma].imgId);

			}else if (AnimationData[CurrentComma].imgCategoryId == (int)StoryImageType.IMAGE_STORY_LARGE) { // 三人img使用.

				ChangeStoryIconLarge(AnimationData[CurrentComma].imgId);

			}else { // それ以外(1)

				ChangeStoryIcon(AnimationData[CurrentComma].imgId);
			
			}
		}
		else { // imgId がゼロ不表示.
			
			MonsterIcon.SetActive(false);
			
		}

		// STAY only centres the icon, while IN, OUT and DEAD each add one wait that is released by
		// CompleteAnimation or the death animation's callback.
		if (AnimationData[CurrentComma].monsterEffectType != 0) { // モンスター表示形式のタイプが0以外なら.
			
			Debug.Log("[Animation]:: Monster Effect Exists !");

			// モンスター演出処理の実施.
			MonsterEffectType eff = (MonsterEffectType)AnimationData[CurrentComma].monsterEffectType;
			switch (eff)
			{
			case MonsterEffectType.MONEFFECT_NONE: // 特に何もしない.
				
				MonsterIcon.SetActive(false);
				break;
				
			case MonsterEffectType.MONEFFECT_STAY: // 中央に固定.
				
				MonsterIcon.SetActive(true);
				ResetMonsterIconPosition();
				break;
				
			case MonsterEffectType.MONEFFECT_IN: // 画面外から中央におしごと.
				WaitingCount ++ ;
				MoveMonsterIcon (MonsterEffectType.MONEFFECT_IN);
				break;
				
			case MonsterEffectType.MONEFFECT_OUT: // 中央から画面外におしごと.
				WaitingCount ++ ;
				MoveMonsterIcon (MonsterEffectType.MONEFFECT_OUT);
				break;
				
			case MonsterEffectType.MONEFFECT_DEAD: // モンスター死亡演出.
				WaitingCount ++ ;
				MoveMonsterIcon (MonsterEffectType.MONEFFECT_DEAD); // 多分コンポーネントのチェックあるはず.
				break;
				
			}

		}
		// モンスターエフェクトに挿入してみた.
		if (AnimationData[CurrentComma].effectType != 0) { // 特殊演出IDが0以外ならエフェクト実施.
			
			// A nonzero effectType is cast straight to EffectType; values outside the enum match
			// no case in PlayEffect and change nothing.
			Debug.Log("[Animation]:: Effect Exists !");
			
			// 特殊演出処理の実施.
			EffectType eff = (EffectType)AnimationData[CurrentComma].effectType;
			// スワッチでまわしてみる.
			PlayEffect(eff);
		}else {
			
			// An entry without an effect still calls PlayEffect with EFFECT_NONE, which hides
			// every effect object and the aura left by the previous entry.
			PlayEffect(EffectType.EFFECT_NONE);
		}

		// The message adds a wait that only OnTouch releases, so an entry with text always waits
		// for the reader's tap.
		if (!AnimationData[CurrentComma].messageKey.Equals(string.Empty)) { // メッセージKeyが空じゃなかったら.
			WaitingCount ++;
			
			Debug.Log("[Animation]:: Message Exists !");
			Message.SetActive (true);
			MessageText.text = string.Empty; // 一旦消しましょう.
			MessageArrow.gameObject.SetActive (false);
			
			StoryMessage = GetMessageByKey (AnimationData [CurrentComma].messageKey);

			// Set before typing starts so that a tap during typing runs SkipMessage;
			// CompleteMessage clears it when typing ends.
			CallBackOnTouch = SkipMessage;
			// セリフの場合は終わり時に.
			ShowTextAnimation (this.MessageText, StoryMessage, CompleteMessage);
		}
		else {
			MessageText.text = string.Empty; // 一旦消しましょう.
			Message.SetActive (false);
			
		}
		
		Debug.Log ("WAITCOUNT" + "   :" + WaitingCount + "        " + "CURRENTCOMMA" + "  :" + CurrentComma);
	}

	/// <summary>
	/// クリック時　Message出力中のものがあるか確認。
	/// でなければ、顔アイコンの帰還等を確認し、実行していく.
	/// </summary>
	public void OnTouch()
	{
		// This check runs before CallBackOnTouch, so the tap that skips the typing (which sets
		// IsMessageComplete through CompleteMessage) does not also close the message. A message
		// that is skipped needs two taps to close, and one that finished typing needs one.
		if (IsMessageComplete) { // 文章を出力中かどうかを確認しつつ.
			WaitingCount --;  // アニメーションを一つ飛ばす.
						
			// セリフを読み終わったSE
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_CLOSE, false, false, 3);
			
			IsMessageComplete = false;
			if (WaitingCount > 1) { // それじゃなければ.
				
				MessageArrow.gameObject.SetActive (false); // じゃないと消す.それ以外で会話が被らなければ.
			}
			
			MessageText.text = string.Empty;
			Message.SetActive (false);
		}

		// The callback runs at most once per assignment because it is cleared right after.
		if (CallBackOnTouch != null) { // 戻り値がなかったら.
			CallBackOnTouch ();
			CallBackOnTouch = null;
			// 一旦Nullに.
		}
	}

	/// <summary>
	/// 文章を表示します。
	/// </summary>
	/// <param name="label">ラベル</param>
	/// <param name="msg">文章</param>
	/// <param name="cb">アニメーション終了時コールバック</param>
	void ShowTextAnimation(UILabel label, string msg, Action cb = null)
	{
		IsMessageComplete = false;
		// The tween is named "StoryMess" so that SkipMessage can stop it; it drives a value from 0
		// to the message length, and each update shows that many characters.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"name", "StoryMess",
			"from", 0,
			"to", msg.Length,
			"time", msg.Length * secondsPerCharacter * 0.3, // 文字送りが十分じゃなかったら値([0.3])を大きくする.
			"onupdate", (Action<float>)((float value) => {
				// A sound plays only when the shown length grows, so frames where the value stays
				// under the next whole number stay silent.
				if (label.text.Length < (int)value) { // 文字列の長さが指定の長さより小さかったら効果音をここに挿入.

					// tm is the index of the last newly shown character: a value of 3.7 shows the
					// first 3 characters and checks index 2; when several characters appear in one
					// frame, only the last is checked.
					int tm = (int)value - 1;
					if (tm < 0) {
						tm = 0;
					}
					Debug.Log("   " + "tm:" + tm + "     " +"intval" + (int)value);
					string moji = msg.Substring(tm, 1); // MSG.Substringで表示文字列をとってきて文字列表示.
					if (moji != "\n") { // 改行だったら出さない.
						
						GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_STORY_MESSAGE, false, true, 3);
					}
				}
				// UIラベル.textに文字列を送り、スワッチで判定.現在の表示数文字.から一文字拡張.
				label.text = msg.Substring(0, (int)value); // 文字列を指定のサイズに.
		}),
			"onupdatetarget", this.gameObject,
			"oncomplete", (Action<float>)((float value) => {
				// On completion the full text is set even if the last update was short of the
				// length, and then the callback (CompleteMessage in PlayAnimation) runs.
				label.text = msg; // 文字列をMSGにする.値.
				if (cb != null) {
					cb(); // AnimationEnd.
				}
		}),
			"oncompletetarget", this.gameObject
			));
		return;
	}

	/// <summary>
	/// モンスターIconの動きをセットする LTCOシートのMOVEIN MOVEOUT 挿入のMONEFFECT_***系統.
	/// </summary>
	/// <param name="order">移動方向.</param>
	void MoveMonsterIcon(MonsterEffectType order)
	{
		// スワッチで対象を選択する.
		Hashtable ht = new Hashtable();

		// IN and OUT place the icon at a start x and tween it horizontally in local space over 1.5
		// seconds; iTween calls CompleteAnimation on this object by name when the move ends,
		// releasing the wait that PlayAnimation added.
		switch (order) {

		case MonsterEffectType.MONEFFECT_IN: // 中央まで移動
				// IN starts off screen at x -700 and ends at the centre x 0; OUT goes from 0 to
				// 700.
				Util.SetLocalX(MonsterIcon.transform, -700f); // 画面外.
				
				ht.Add("x", 0);
				ht.Add("time", 1.5f);
				ht.Add("islocal", true); // 相対指定.
				ht.Add("oncompletetarget", this.gameObject); // コールバック呼び出し対象.
				ht.Add("oncomplete", "CompleteAnimation"); // 上記に当てはめれば.
				iTween.MoveTo(this.MonsterIcon, ht);
			
			break;

			case MonsterEffectType.MONEFFECT_OUT:
			
				Util.SetLocalX(MonsterIcon.transform, 0); // 中央.
				ht.Add("x", 700); // もっと出ていってOK.
				ht.Add("time", 1.5f);
				ht.Add("islocal", true); // 相対指定.
				ht.Add("oncompletetarget", this.gameObject); // コールバック呼び出し対象.
				ht.Add("oncomplete", "CompleteAnimation"); // 上記に当てはめれば.
				iTween.MoveTo(this.MonsterIcon, ht);

			break;

			case MonsterEffectType.MONEFFECT_STAY: // その場に留まる.

				Util.SetLocalX(MonsterIcon.transform, 0); // 画面外→中央.

			break;
		
			case MonsterEffectType.MONEFFECT_DEAD: // 本GameObjectと入れ替わるような処理を入れたいので.Play前にステート入れちゃうと変なことになります.

			// モンスター死亡演出SE.
			if (AnimationData[CurrentComma].monsterEffectSoundFlg) {
				
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_DEAD, false, false, 3);
				
			}
			// The icon is recentred and the aura hidden before the death clip plays in place.
			ResetMonsterIconPosition(); // 同じ位置でアニメ再生.
			myMonsterAura.gameObject.SetActive(false);
			// The callback is assigned before the clip starts, so it is in place when the death
			// animation ends and releases this entry's wait.
			MonsterIcon.GetComponent<CharaDeadController>().CallBackDeadAnime = () => WaitingCount --; // アニメが終了したらコンマ。

			// MonsterIcon needs an Animation component with a "Dead" clip and a
			// CharaDeadController for this case.
			MonsterIcon.GetComponent<Animation>().Play("Dead");

			break;
		
		}
	}
	/// <summary>
	/// モンスターアニメーションコントローラログデバッグ入力用
	/// </summary>
	void CompleteAnimation()
	{
		// Each IN or OUT move calls this once on completion, releasing the one wait that
		// PlayAnimation added for it.
		WaitingCount --;	
	}

	/// <summary>
	/// メッセージ表示完了時
	/// </summary>
	private void CompleteMessage()
	{
		// After this, the next tap in OnTouch closes the message and releases its wait.
		IsMessageComplete = true; // 会話が出終わったら.
		// Clearing the callback stops a later tap from running SkipMessage on text that is already
		// fully shown.
		CallBackOnTouch = null;
		MessageArrow.gameObject.SetActive (true);
	}
	/// <summary>
	/// 会話飛ばし.
	/// </summary>
	private void SkipMessage()
	{
		// Stopping the named tween keeps its onupdate from overwriting the full text with a
		// shorter substring.
		iTween.StopByName(this.gameObject, "StoryMess"); // もう動かないようにして.
		
		// 会話そのものは飛ばせる.
		MessageText.text = StoryMessage; // SrotMessは、外から取る.
		CompleteMessage ();
	}

	// 演出系.---------------------------------------

	/// <summary>
	/// 光が差す演出.進化に使われる.色は、扱ったモンスターによる.
	/// </summary>
	private void PlayLightEffect()
	{
		// For monster images the icon first shows the pre-evolution id, and the flash's
		// CallBackOnFlash later swaps it back to imgId, giving a before, flash, after sequence.
		Effects[1].Play (); // Meshすげ替え.
		
		// 進化前のモンスターに差し替える.DBから取った進化前の画像を使う.
		if (AnimationData[CurrentComma].imgCategoryId == (int)StoryImageType.IMAGE_MONSTER) { // 今のコンマのカテゴリがモンスター画像の時.

				// アーロ元画像に変更する.
				ChangeMonsterIcon(GetBeforeEvoMonsterId(AnimationData[CurrentComma].imgId));
		}



		
	}

	/// <summary>
	/// ジャンが溶けてなくなる演出.ワープ演出処理を加えれば進化もいけるかも.
	/// </summary>
	private void PlayJanEffect()
	{
		
		Effects[1].Play (); // Meshすげ替え.
		
	}
	
	/// <summary>
	/// 雷演出.アーロのような最終進化の時や、特定モンスターの進化前溜め演出に使われる.色は.
	/// </summary>
	private void PlayThunderEffect(bool NotMessage)
	{

		// アーロクラスのAuraを再利用、雷が落ちる演出終了でwaitを終わらせる.
		
		// 演出音.
		if (AnimationData[CurrentComma].effectSoundFlg) {
			
			// The sound plays only when the entry's effectSoundFlg is set.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_AROUSAL_TREMBLE, true, false, 3);
			
		}

		// The aura colour comes from GetAuraColor: red for non-monster images, otherwise set by
		// the monster's attribute.
		myMonsterAura.gameObject.SetActive(true);
		int _rand = 50;
		int _randTime = 50;
		myMonsterAura.SetAura(MonsterAuraCombo.AuraSize.Big, MonsterAuraCombo.AuraLevel.Strongest, MonsterAuraCombo.AwakenLevel.Hyper,GetAuraColor(AnimationData[CurrentComma].imgId), _rand, _randTime);

		// With a message the entry is released by the reader's tap and the aura stays until a
		// later PlayEffect hides it; without one the entry waits for the thunder animation, whose
		// callback also hides the aura.
		if (NotMessage) { // セリフが無かったら.
			
			WaitingCount ++;
			// MyMonsterAuraコンポーネントから特定の情報をとってきて、アニメーションが終わったらCallbackをWaitCountで回収する.
			myMonsterAura.gameObject.GetComponent<ThunderController>().CallBackAfterThunder = () => {WaitingCount --; myMonsterAura.gameObject.SetActive(false);};
			
			myMonsterAura.gameObject.GetComponent<Animation>().Play("ThunderPlay");
			
		}

		// コールバックが始動すると、WaitCountが起動する.
	}

	/// <summary>
	/// モンスター画像の位置情報をリセット.
	/// </summary>
	private void ResetMonsterIconPosition()
	{
			// モンスター画像位置リセット.
			Util.SetLocalX(MonsterIcon.transform, 0); // 画面外→中央. z軸は係数`1`で送りが生まれてz軸でスケーリングかかるから何もしない.
	}

	/// <summary>
	/// Effectを使用する.
	/// </summary>
	/// <param name="type">演出種別.</param>
	private void PlayEffect(EffectType type)
	{
		// Effects[0] is used as the smoke system (SmokeController) and Effects[1] as the flash
		// system (FlashController), so the list needs at least two entries for any effect other
		// than NONE.
		switch (type) {

		  case EffectType.EFFECT_NONE:

			// 特にParticleがいる処理も必要ない.
			for (int i = 0; i < Effects.Count; i++) {

				Effects[i].gameObject.SetActive(false); // 非表示にしちゃお.
				
			}
			// モンスターコンポーネントをリセットしなきゃならんらしい.
			myMonsterAura.gameObject.SetActive(false);

		break;

		// The smoke object is enabled in every case, but the wait and the SmokeInKeep clip are
		// used only when the entry has no message.
		case EffectType.EFFECT_SMOKE_STAY:

			// モンスターコンポーネント解除.
			myMonsterAura.gameObject.SetActive(false);

			// 煙表示.
			Effects[0].gameObject.SetActive(true); // とりあえずアクティブにしちゃう.

			// 会話が無かったらアニメ停止.
			if (AnimationData[CurrentComma].messageKey.Equals(string.Empty)) {

				{ // アニメーションを止める場合
					WaitingCount++;
					Effects[0].GetComponent<SmokeController>().CallBackAfterSmokeGone = () => { WaitingCount --; }; // CallBackAfterSmokeGoneを起動する.Effectに用意してあげる.
					Effects [0].Play ();
					Effects [0].GetComponent<Animation> ().Play ("SmokeInKeep");
					// Appearからコールバック起動、アニメが終了→WaitCount-. それでもアニメワールドは走る.
				}

			}
		break;

		case EffectType.EFFECT_SMOKE_IN:

			WaitingCount++;
			// The smoke lifetime is set before Play: 3.0 seconds for SMOKE_IN and SMOKE_OUT, 1.0
			// for the two fast variants.
			Effects[0].startLifetime = 3.0f;

			// モンスターコンポーネント解除.
			myMonsterAura.gameObject.SetActive(false);

			Effects[0].gameObject.SetActive(true);
				
			Effects [0].GetComponent<SmokeController>().CallBackAfterSmokeGone = () => {WaitingCount --;};
			Effects [0].Play ();
			Effects [0].GetComponent<Animation>().Play("SmokeIn");

		break;

		case EffectType.EFFECT_SMOKE_OUT:
			
			WaitingCount++;
			Effects[0].startLifetime = 3.0f;
			
			// 煙SE.
			if (AnimationData[CurrentComma].effectSoundFlg) {
				
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_FLASH, false, false, 120);
				
			}

			// モンスターコンポーネント解除.
			myMonsterAura.gameObject.SetActive(false);
			
			Effects[0].gameObject.SetActive(true);
				
			Effects [0].GetComponent<SmokeController>().CallBackAfterSmokeGone = () => {WaitingCount --;};
			Effects [0].Play ();
			Effects [0].GetComponent<Animation>().Play("SmokeOut");
		break;

	    case EffectType.EFFECT_SMOKE_OUT_FAST:

			WaitingCount++;

			// モンスターコンポーネント解除.
			myMonsterAura.gameObject.SetActive(false);
			
			Effects[0].startLifetime = 1.0f;
			Effects[0].gameObject.SetActive(true);

			Effects [0].GetComponent<SmokeController>().CallBackAfterSmokeGone = () => {WaitingCount --;};
			Effects [0].Play ();
			Effects [0].GetComponent<Animation>().Play("SmokeOutFast");
		break;
			
			case EffectType.EFFECT_SMOKE_IN_FAST:
			WaitingCount++;
				// モンスターコンポーネント解除.
				myMonsterAura.gameObject.SetActive(false);
				
				Effects[0].startLifetime = 1.0f;
				Effects[0].gameObject.SetActive(true);
				
				Effects [0].GetComponent<SmokeController>().CallBackAfterSmokeGone = () => {WaitingCount --;};
				Effects [0].Play ();
				Effects [0].GetComponent<Animation>().Play("SmokeInFast");
		break;
			
		case EffectType.EFFECT_EVO_FLASH:

			WaitingCount ++; // あろとはそのまま続いてもOK? とりあえず物理的に対処しよう.

			// モンスターコンポーネント解除.
			myMonsterAura.gameObject.SetActive(false);

			// 音源取得.
				if (AnimationData[CurrentComma].effectSoundFlg) { // たまに進化しないときがある(UI?）
					
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_FLASH, false, false, 3);
					
				}
				Effects [1].gameObject.SetActive(true);
				// Both flash callbacks are set before the timeline plays: CallBackOnFlash swaps a
				// monster image to the evolved imgId, and CallBackFlashEnd releases the wait.
				Effects [1].GetComponent<FlashController>().CallBackOnFlash = () => {  // スワッチタグが分岐してくれるからスワッチタグに処理入れちゃうよ.
					
					// 画像の変更は多分斜めにはしれる.
					// 次のコンマを取得する時にあらかじめ進化先の画像を表示しておくとか.
					if (AnimationData[CurrentComma].imgCategoryId == (int)StoryImageType.IMAGE_MONSTER) { // 今のコンマのカテゴリがモンスター画像の時.
						
						ChangeMonsterIcon(AnimationData[CurrentComma].imgId);
					}
					Debug.Log ("MonsterChangeTime!!!!");
				
				};
				Effects [1].GetComponent<FlashController>().CallBackFlashEnd = () => {WaitingCount --;};

				// PlayLightEffect runs after the callbacks are set and first shows the
				// pre-evolution image.
				PlayLightEffect();
				// ここで光エフェクトを入れる.
				Debug.Log ("Getting animation component from " + Effects[1].gameObject.name);
				Effects [1].gameObject.GetComponent<Animation>().Play("FlashTimeline");

			break;
			
			case EffectType.EFFECT_JAN_FLASH:
				WaitingCount ++;
				// モンスターコンポーネント解除.
				myMonsterAura.gameObject.SetActive(false);
				
				// 音源取得.
				
				if (AnimationData[CurrentComma].effectSoundFlg) {
					
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_FLASH, false, false, 3);
					
				}
				Effects [1].gameObject.SetActive(true);
				// Unlike EVO_FLASH, no image swap is attached, so the icon keeps its image through
				// the flash.
				Effects [1].GetComponent<FlashController>().CallBackFlashEnd = () => {WaitingCount --;};
				
				PlayJanEffect();
				// ここで光エフェクトを入れる.

				Effects [1].gameObject.GetComponent<Animation>().Play("FlashTimeline");
				
					
			break;

			case EffectType.EFFECT_ARO_FLASH:
				
				// いろんなエフェクト処理を止める.
				for (int i = 0; i < Effects.Count; i++) {
				
						Effects[i].gameObject.SetActive(false); // 非表示にしちゃお.
				}

			// 真の進化処理などに使ういわゆるアーロクラスの強さのマル
			if (!AnimationData[CurrentComma].messageKey.Equals(string.Empty)) { // セリフがあったら.
				// No wait is added here; PlayThunderEffect adds one only when the entry has no
				// message.
				PlayThunderEffect(false);
			}else {
				PlayThunderEffect(true);
				
			}

			break;

		}
	}

	//-------------------------------------------------------------.

	/// <summary>
	/// 文章を取得して、発言する文字列として返します。
	/// </summary>
	/// <param name="Key">テーブルに登録されているキー</param>
	/// <returns>発言する文字列</returns>
	private string GetMessageByKey(string Key)
	{	
		// A key with no localized entry shows "..." instead of failing.
		return UIManager.LocalizeKey(Key, "..."); // とりあえず値が入ってたら返すよ..null入ってたら.
	} // CSVに記載されている言式を取得して、StringにActionで送る.

	/// <summary>
	/// モンスターIDからイメージ切替.
	/// </summary>
	/// <param name="MonsterId">モンスターID Int型. </param>
	private void ChangeMonsterIcon(int MonsterId)
	{
		MonsterIcon.SetActive(true);

		// MonsterIcon must carry a UITexture, which every icon loader in this class reuses.
		UITexture targetIcon = MonsterIcon.GetComponent<UITexture>();
		targetIcon.alpha = 255.0f;

        MonsterManager.SetMonsterTexture(MonsterId, targetIcon);

		
		float scale = 1.0f;
		MonsterIcon.transform.localScale = new Vector3(scale, scale , 1);
	}

	/// <summary>
	/// (エボリューションマテリアルのImageID)
	/// </summary>
	/// <param name="imageId">画像ID</param>
	private void ChangeMaterialIcon(int imageId)
	{
		Debug.LogWarning("SEKIBAAAANN");

		MonsterIcon.SetActive(true);
	
		UITexture targetIcon = MonsterIcon.GetComponent<UITexture>();
		targetIcon.alpha = 255.0f;
		MonsterManager.SetEvolutionMaterialIconTexture(imageId, targetIcon);

		// Material icons are drawn at half the scale of monster images.
		float scale = 0.5f;
		MonsterIcon.transform.localScale = new Vector3(scale, scale , 1);
	}

	/// <summary>
	/// StoryイメージのImageID
	/// </summary>
	/// <param name="imageId">画像ID</param>
	private void ChangeStoryIcon(int imageId)
	{
		MonsterIcon.SetActive(true);
		
		UITexture targetIcon = MonsterIcon.GetComponent<UITexture>();
		targetIcon.alpha = 255.0f;

		// Small story images use scale 0.5, while ChangeStoryIconLarge loads the same textures at
		// 1.0.
		SetStoryTexture (imageId, targetIcon);

		float scale = 0.5f;
		// サイズ調整いるかも. イリジウムのサイズが違ってくる.
		MonsterIcon.transform.localScale = new Vector3(scale, scale , 1);
	
	}

	/// <summary>
	/// 拡大表示用 StoryImage.ImageID
	/// </summary>
	/// <param name="imageId">画像ID</param>
	private void ChangeStoryIconLarge(int imageId)
	{
		MonsterIcon.SetActive(true);

		UITexture targetIcon = MonsterIcon.GetComponent<UITexture>();
		targetIcon.alpha = 255.0f;
		
		SetStoryTexture (imageId, targetIcon);
		
		float scale = 1.0f;
		// サイズ調整いるかも. イリジウムのサイズが違ってくる.
		MonsterIcon.transform.localScale = new Vector3(scale, scale , 1);
	}

	/// <summary>
	/// リセットメソッド.
	/// </summary>
	private void Reset()
	{
		// 会話とか、画像とか.
		StopEvoSELoop();
		// Clears what entries may have left on screen before the closing transition.
		MonsterIcon.SetActive(false);
		Message.SetActive(false);
		
		// エフェクトをクリア.
		for (int i = 1; i < Effects.Count; i++) {
			
			Effects[i].gameObject.SetActive(false); // 非表示にしちゃお.
		}
		myMonsterAura.gameObject.SetActive(false);
	}

	/// <summary>
	/// 演出終了BAR.
	/// </summary>
	private void PlayBarSE()
	{

	}

	/// <summary>
	/// 演出が終わった時に呼ばれるもの
	/// </summary>
	private void FinishAnimation()
	{
		// エフェクト.
		IsStoryEnd = true;
		Reset();

		// Playing the bar tweens in reverse moves both black bars back to their start positions.
		BlackSheetUp.PlayReverse();	
		BlackSheetDown.PlayReverse();
		
	} // 終わった時は処理を.

	/// <summary>
	/// ウィンドウを閉じる処理です。
	/// </summary>
	private void CloseWindow()
	{
		
		Hide();
	}

	// 使う機材.---------------------------------

	// 音源機材.
	
	// アーロ音源
	private void StopEvoSELoop() {
		
		Debug.Log ("STOP ARO LOOP SE!!!!");
		// PlayAnimation calls this at the start of every entry, and Reset calls it at the end, so
		// sound effects started by the previous entry do not carry over.
		GameSoundManager.Instance.stopLoopSe();
	}

	// 進化前のMonster Id を返す処理を入れている,AROとかが来ると多分起きるかもしれない.First取らないとだめかも. イリジウムは初めの画像がないとダメ.
	private int GetBeforeEvoMonsterId(int bMonsterId) {
		
		//進化元があるかチェック機能を入れる.
		
		int getMId = AnimationData[CurrentComma].subMonsterId;
		// A subMonsterId of 0 falls back to the id passed in: with subMonsterId 0 and imgId 120
		// the result is 120, and with subMonsterId 45 it is 45.
		if (getMId == 0)
		{
			return bMonsterId;
		}
		return getMId;
		
	}

	// Auraの色を決定するもの.Storyに於いては基本的な色で決まる.(属性に写って属性ごとに演出関係)
	private MonsterAuraCombo.AuraColor GetAuraColor(int cMonsterId) {
		

		// EvolutionMaterical IMG ならRED 返してる.
		MonsterAuraCombo.AuraColor auraColor;
		// Any image category other than monster always gets red.
		if (AnimationData [CurrentComma].imgCategoryId != (int)StoryImageType.IMAGE_MONSTER) { // そもそもモンスターIMGじゃなかったら.他の色はどうも駄目そうなんでとりあえずRED.
			
			auraColor = MonsterAuraCombo.AuraColor.Red; // 色大丈夫?
		}
		else { // モンスター画像だったら.
			
			var mMaster = masterDataManager.Instance.getMonsterMasterData(cMonsterId);
			// A monster id with no master data also gets red.
			if (mMaster == null) { // モンスターIDが指定されてないえらー処理.
				
				return MonsterAuraCombo.AuraColor.Red;
			} else {
				
				var targetMonsterAttributeId = mMaster.Attribute;
				
				Debug.Log("ATTRIBUTE FLASH:" + targetMonsterAttributeId);
				// Attributes 1 to 5 map to red, blue, green, yellow and purple; any other value
				// gets red.
				switch (targetMonsterAttributeId) { // 属性を取ってきたい.
					
				case 1:
					auraColor = MonsterAuraCombo.AuraColor.Red;
					break;
				case 2:
					auraColor = MonsterAuraCombo.AuraColor.Blue;
					break;
				case 3:
					auraColor = MonsterAuraCombo.AuraColor.Green;
					break;
				case 4:
					auraColor = MonsterAuraCombo.AuraColor.Yellow;
					break;
				case 5:
					auraColor = MonsterAuraCombo.AuraColor.Purple;
					break;
				default:
					auraColor = MonsterAuraCombo.AuraColor.Red;
					break;
				}
			}
			
		}
		return auraColor;
	}

	/// <summary>
	/// Static Class 用処理--------------------------------
	/// </summary>

	// StoryテクスチャのImgIdにより指定.
	private void SetStoryTexture (int imageId, UITexture ut)
	{
		// The id is zero-padded to at least five digits, so 42 loads "story_00042"; longer ids
		// keep all their digits.
		var fileName = "story_" + string.Format("{0:D5}", imageId);
		
		
		var tex = AssetManager.LoadGameObject("Images/StoryImages/StoryImages", fileName, typeof(Texture), false, false, false, false, null) as Texture;
		if (tex != null) {
			
			ut.mainTexture = tex;
		} else {
			
			// When the load fails, the shared default monster texture is shown instead.
			ut.mainTexture = MonsterManager.comDefaultMonsterTexture;
		}
		
		// Releases assets that are no longer referenced, such as the texture this icon used
		// before.
		Resources.UnloadUnusedAssets();
	}
}
