using UnityEngine;

/// <summary>
/// プレハブオブジェクトにアタッチすることで、Windows クラスには存在するアニメーション関連のコンポーネントを提供します。
/// </summary>
public class PieceAnimationManager : MonoBehaviour {

	#region メンバ

	[SerializeField]
	PieceAnimation pieceAnimations;
	AnimationState playingAnimationState;
	float pausedTime;

	#endregion


	#region Unity のメソッド

	void Awake () {
		playingAnimationState = null;
		pausedTime = 0.0f;

		AddAnimationComponent();
		AddAllClips();

	}

	#endregion


	#region メソッド

	#region コンポーネントの追加

	void AddAnimationComponent() {
		if(animation == null) {
			gameObject.AddComponent<Animation>();
		}
		// Clips are started only through Play, never on load.
		animation.playAutomatically = false;
	}

	/// <summary>
	/// アニメーション用の AnimationClip を一括で Animation コンポーネントに追加します。
	/// </summary>
	void AddAllClips() {
		AddClip(pieceAnimations.idle);
		AddClip(pieceAnimations.advance);
		AddClip(pieceAnimations.collapse);
		AddClip(pieceAnimations.appear);
		AddClip(pieceAnimations.disappear);
		AddClip(pieceAnimations.damage);
	}

	/// <summary>
	/// clip を animation に登録します。 clip が Inspector 上で未指定の場合は無視されます。
	/// </summary>
	/// <param name="clip">AnimationClip.</param>
	void AddClip(AnimationClip clip) {
		if(clip == null) {
			return;
		}
		animation.AddClip(clip, clip.name);
	}

	#endregion

	#region 各アニメーションの再生メソッド

	/// <summary>
	/// Looping clips get a random speed; one-shot clips run at normal speed.
	/// </summary>
	public void Idle() {
		Play(pieceAnimations.idle, new Range { min = 0.8f, max = 1.0f }, WrapMode.Loop);
	}
	public void Advance() {
		Play(pieceAnimations.advance, new Range { min = 0.6f, max = 1.0f }, WrapMode.Loop);
	}
	public void Collapse() {
		Play(pieceAnimations.collapse, new Range { min = 0.8f, max = 1.0f }, WrapMode.Loop);
	}
	public void Appear() {
		Play(pieceAnimations.appear, 1.0f, WrapMode.Once);
	}
	public void Disappear() {
		Play(pieceAnimations.disappear, 1.0f, WrapMode.Once);
	}
	public void Damage() {
		Play(pieceAnimations.damage, 1.0f, WrapMode.Once);
	}

	#endregion

	#region Play メソッド

	/// <summary>
	/// clip の再生を開始します。
	/// </summary>
	void Play(AnimationClip clip, float speed, WrapMode wrapMode = WrapMode.Default) {
		if(clip == null) {
			return;
		}

		// The clip is registered under its own name in AddClip, so the same name looks up its
		// state here.
		string clipName = clip.name;
		AnimationState state = animation[clipName];

		state.speed = speed;
		state.wrapMode = wrapMode;

		animation.Play(clipName);

		playingAnimationState = state;

	}

	/// <summary>
	/// clip の再生を開始します。
	/// 再生速度は Range の範囲でランダムに設定されます。
	/// </summary>
	void Play(AnimationClip clip, Range speed, WrapMode wrapMode = WrapMode.Default) {

		// Random.Range on floats includes both ends, so idle speed lies anywhere in 0.8 to 1.0 and
		// pieces drift out of step with one another.
		Play(clip, Random.Range(speed.min, speed.max), wrapMode);

	}

	#endregion

	#region Stop, Pause, Unpause

	/// <summary>
	/// 再生中のアニメーションを停止します。
	/// </summary>
	public void Stop() {
		// Nothing was started through Play, so there is no state to stop.
		if(playingAnimationState == null) {
			return;
		}
		animation.Stop();
		playingAnimationState = null;
	}

	/// <summary>
	/// 再生中のアニメーションが再生可能な状態であれば、アニメーションの再生を一時停止します。
	/// </summary>
	public void Pause() {
		if(playingAnimationState == null) {
			return;
		}
		// The time is kept before Stop because stopping rewinds the state; Unpause writes it back.
		pausedTime = playingAnimationState.time;
		animation.Stop();
	}

	/// <summary>
	/// 一時中断したアニメーションの再生を再開します。
	/// </summary>
	public void Unpause() {
		if(playingAnimationState == null) {
			return;
		}
		// The paused clip is played again by its own name, then its kept time is written back.
		animation.Play(playingAnimationState.name);
		playingAnimationState.time = pausedTime;
		pausedTime = 0.0f;
	}

	#endregion

	#endregion

}
