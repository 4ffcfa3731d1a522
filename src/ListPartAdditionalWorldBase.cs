/*
 * Draws one row of an additional-world stage list from values the list modal puts in the widget
 * data: gate, layer and stage info, a shared button-busy flag reached through getter and setter
 * delegates, and texture delegates. Setup runs on Initialize and again on every data update. It
 * fills the labels and boss banner and toggles the open, lock, cleared, challenge and new markers.
 * Subclasses supply names, the banner index and extra display, and may override the state flags.
 * Tapping an unlocked, idle row starts that stage and holds the shared busy flag until the start
 * callback clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 追加ワールド (地下世界・コラボ) のステージ一覧の 1 行の共通部分。
/// ModalAdditionalWorldBase が渡すデータ (ゲート・レイヤー・ステージ情報、ボタン押下中フラグ、テクスチャ取得) を読み、
/// ステージ名、ボスのバナー、開放・ロック・クリアの状態を出す。タップでそのステージのクエスト確認を開く。
/// </summary>
public abstract class ListPartAdditionalWorldBase<
	G, // この追加ワールドのゲートタイプ
	L, // この追加ワールドのレイヤータイプ
	S // この追加ワールドのステージタイプ
> : UICommonWidget
	where G : AdditionalWorldGateInfo
	where L : AdditionalWorldLayerInfo
	where S : AdditionalWorldStageInfo
{
	[SerializeField] protected UILabel StageNameLabel;
	[SerializeField] protected UILabel BeforeStageNameLabel;
	[SerializeField] protected UITexture BossTexture;
	[SerializeField] protected GameObject OpenObject;
	[SerializeField] protected GameObject LockObject;
	[SerializeField] protected GameObject ClearedObject;
	[SerializeField] protected GameObject ChallengeObject;
	[SerializeField] protected GameObject NewObject;
	/// <summary>新ステージ解放の演出 (IsRelease のときに ModalAdditionalWorldBase が PlayAnimation を呼ぶ)</summary>
	[SerializeField] protected Animation ReleaseAnimation;

	#region 各追加ワールドで決めるもの
	protected abstract AdditionalWorldUtil.EventType EventType { get; }
	protected abstract string StageName { get; }
	protected abstract string BeforeStageName { get; }
	/// <summary>ボスのバナー画像名の頭 (後ろに BossTextureIndex を 2 桁で付ける)</summary>
	protected abstract string BossTextureName { get; }
	protected abstract int BossTextureIndex { get; }
	/// <summary>既定はステージ情報の開放・クリアの状態</summary>
	protected virtual bool IsOpen { get { return StageInfo.IsOpen; } }
	protected virtual bool IsLock { get { return !StageInfo.IsOpen; } }
	protected virtual bool IsCleared { get { return StageInfo.IsCleared; } }
	/// <summary>既定は、放置セーブがあるレイヤーの最後に挑戦したステージ</summary>
	protected virtual bool IsChallenge { get { return LayerInfo.HasSave && StageInfo.StageNumber == NowStageInfo.StageNumber; } }
	/// <summary>共通の表示のあとに呼ばれる、各追加ワールドだけの表示</summary>
	protected abstract void AddInit();
	#endregion

	#region データ
	protected int EventId { get { return GetData<int>("EventId", 0); } }
	protected int AttributeId { get { return GetData<int>("AttributeId", 0); } }
	protected G GateInfo { get { return GetData<G>("GateInfo", null); } }
	protected L LayerInfo { get { return GetData<L>("LayerInfo", null); } }
	protected L BeforeLayerInfo { get { return GetData<L>("BeforeLayerInfo", null); } }
	protected S StageInfo { get { return GetData<S>("StageInfo", null); } }
	protected S BeforeStageInfo { get { return GetData<S>("BeforeStageInfo", null); } }
	/// <summary>最後に挑戦したステージ</summary>
	protected S NowStageInfo { get { return GetData<S>("NowStageInfo", null); } }
	protected bool IsRelease { get { return GetData<bool>("IsRelease", false); } }
	protected MapObject MapObject { get { return GetData<MapObject>("mapObject", null); } }
	protected Texture ConfirmBackground { get { return GetData<Texture>("confirmBg", null); } }

	/// <summary>一覧のモーダルと共有する、ボタンを処理中かのフラグ</summary>
	protected bool IsButtonPressed
	{
		get
		{
			// The flag lives in the list modal and is read through this delegate, so when no
			// getter was passed the row always counts as not busy.
			Func<bool> get = GetData<Func<bool>>("IsButtonPressed", null);
			return get != null && get();
		}
		set
		{
			// Writes go through a separate delegate, and without one a write is silently dropped.
			Action<bool> set = GetData<Action<bool>>("SetButtonPressed", null);
			if (set != null)
			{
				set(value);
			}
		}
	}
	#endregion

	/// <summary>解放演出の再生中</summary>
	public bool IsPlayAnimation { get; private set; }

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
	{
		Setup();
	}

	private void Setup()
	{
		// The default state flags read all three, so a row missing any of them is left as it was
		// rather than half-drawn.
		if (StageInfo == null || NowStageInfo == null || LayerInfo == null)
		{
			return;
		}
		UIUtil.SetText(StageNameLabel, StageName);
		UIUtil.SetText(BeforeStageNameLabel, BeforeStageName);
		// The banner name is the prefix plus the index zero-padded to two digits: prefix P with
		// index 7 gives P07, while 123 stays P123.
		SetTexture(BossTexture, string.Format("{0}{1:D2}", BossTextureName, BossTextureIndex));

		// 解放演出を待つ行は、演出が済むまでロックのまま見せる
		bool release = IsRelease;
		// Example: an open stage flagged for release gets OpenObject hidden and LockObject shown,
		// and PlayReleaseAnimation later restores both from IsOpen and IsLock.
		UIUtil.SetActive(OpenObject, IsOpen && !release);
		UIUtil.SetActive(LockObject, IsLock || release);
		UIUtil.SetActive(ClearedObject, IsCleared);
		UIUtil.SetActive(ChallengeObject, IsChallenge);
		UIUtil.SetActive(NewObject, StageInfo.IsNew);

		AddInit();
	}

	/// <summary>一覧のモーダルからもらった関数でテクスチャを貼る</summary>
	protected void SetTexture(UITexture uiTexture, string name)
	{
		// Loading is handed to the modal's function, and nothing happens when either the target
		// widget or that function is missing.
		Action<UITexture, string> set = GetData<Action<UITexture, string>>("SetTexture", null);
		if (uiTexture != null && set != null)
		{
			set(uiTexture, name);
		}
	}

	protected Texture GetTexture(string name)
	{
		// Returns null when no lookup function was passed, so callers must handle a null texture.
		Func<string, Texture> get = GetData<Func<string, Texture>>("GetTexture", null);
		return get == null ? null : get(name);
	}

	/// <summary>新ステージ解放の演出。終わったら開放の表示にする。</summary>
	public void PlayAnimation()
	{
		// Skips overlapping runs and inactive objects, since Unity cannot start a coroutine on an
		// inactive object; the row then keeps whatever Setup showed.
		if (IsPlayAnimation || !gameObject.activeInHierarchy)
		{
			return;
		}
		StartCoroutine(PlayReleaseAnimation());
	}

	private IEnumerator PlayReleaseAnimation()
	{
		// Set before any waiting, so OnTap ignores taps for the whole effect.
		IsPlayAnimation = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN);
		if (ReleaseAnimation != null && ReleaseAnimation.clip != null)
		{
			ReleaseAnimation.Play();
			// Waits the clip length in scaled time; with no animation or clip, the real state is
			// restored in the same frame.
			yield return new WaitForSeconds(ReleaseAnimation.clip.length);
		}
		// Re-applies the lock and open state without the release override, while the cleared,
		// challenge and new markers keep what Setup set.
		UIUtil.SetActive(LockObject, IsLock);
		UIUtil.SetActive(OpenObject, IsOpen);
		IsPlayAnimation = false;
	}

	/// <summary>
	/// ロックされていなければ、このステージのクエスト確認 (PopupQuestConfirm) を開く。
	/// 地上のゲートのステージ (MapObject_Glotama_Underground) と同じ通常のクエストで、
	/// 期間イベントの難易度を持たないので PopupQuestPublicity ("StageMasterData") には行かない。
	/// </summary>
	public virtual void OnTap()
	{
		if (IsButtonPressed || IsPlayAnimation || StageInfo == null || IsLock)
		{
			return;
		}
		// Marked busy before the level starts, so every row sharing the flag ignores taps until
		// the StartLevel callback clears it.
		IsButtonPressed = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

		Dictionary<string, object> info = new Dictionary<string, object>();
		// Asks for the plain confirmation by stage id, and adds the background only when the modal
		// provided one.
		info.Add("Mode", "Normal");
		info.Add("DungeonID", StageInfo.StageId);
		if (ConfirmBackground != null)
		{
			info.Add("confirmBg", ConfirmBackground);
		}
		WorldMapStaticInterface.StartLevel(StageInfo.StageId, true, info, x => { IsButtonPressed = false; }, MapObject);
	}
}
