/*
 * Plays the piece-collection animation for monster chunks listed in a stage result. Init stores
 * the result list and end callback, then InitAnimation picks the first monster that still has
 * pieces, registers them with StageResultManager, lays out a 6- or 8-slot grid and pushes flags
 * and counts into the Animator. GetFragment runs from the animation and pulls newly gained slots
 * one by one from newFragmentNumbers. DropNewFragment and the SE_ methods handle motion and sound.
 * EndAnimation either shows the soul/mana get modal or calls Restart, which runs InitAnimation
 * again for the next monster. When no item with Num > 0 is left, the end callback fires and the
 * window hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MonsterChunkTable;

public class ModalMonsterFragment : UIWindow
{
	#region public
	public bool isFirstGet;
	#endregion

	#region private
	private const float DROP_DURATION = 0.3f;

	private enum FragmentPixelSize {
		Six = 192,
		Eight = 128,
	}

	private enum FragmentType {
		SIX = 6,
		EIGHT = 8
	}

	[SerializeField] private Animator anim;

	private bool isSummon;
	private UITexture[] collectedFragments;
	[SerializeField] private UITexture[] collectedFragments_6;
	[SerializeField] private UITexture[] collectedFragments_8;
	/// <summary>
	/// Initialize sets every entry to false, so this starting pattern is never read; index = SortId
	/// - 1, and the size of 8 covers both layouts.
	/// </summary>
	private bool[] collectedFragmentsData = new bool[] { false, false, true, true, true, true, true, true };

	[SerializeField] private UILabel titleText;
	[SerializeField] private UILabel getText;

	[SerializeField] private UITexture newFragmentSprite;
	[SerializeField] private UITexture newFragmentSpriteTween;
	[SerializeField] private UITexture newMonsterTexture;
	[SerializeField] private UITexture amuletTexture;
	[SerializeField] private UITexture amuletSummonTexture;
	[SerializeField] private UITexture completeTexture;

	[SerializeField] private UITexture glowTexture;
	[SerializeField] private Texture glow_6;
	[SerializeField] private Texture glow_8;

	[SerializeField] private UITexture crackTexture;
	[SerializeField] private Texture crack_6;
	[SerializeField] private Texture crack_8;

	private int[] newFragmentNumbers;
	private Queue fragmentQueue;

	/// <summary>
	/// Zero-based slot index of the piece currently animating, taken from the queue in GetFragment.
	/// </summary>
	private int newFragmentNum = 0; 

	private System.Action EndCallback;
	private bool isInitialized = false;

	private monsterMasterData	baseMonsterMData;

	private bool isSoul = true;
	private bool isMana = true;

	private StageResultManager.MONSTER_RESULT_STATUS monsterResultStatus; 

	[SerializeField] private ParticleSystem fractureSparkle_6;
	[SerializeField] private ParticleSystem fractureSparkle_8;


	private List<ResultItem> chunkList;
	/// <summary>
	/// Soul and mana counters are not reset by InitParams, so they add up across passes until
	/// MonsterGetAnimation shows them and zeroes them.
	/// </summary>
	private int m_addSoulCount;
	/// <summary>
	/// Set by the adjacency scan in InitAnimation; a true value makes EndAnimation call Restart
	/// instead of showing the get modal.
	/// </summary>
	private bool m_isChunkEnd;
	private int m_addManaCount;
	private int m_baseMonsterId;
	#endregion

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		for (int i = 0; i < collectedFragmentsData.Length; i++)
			collectedFragmentsData [i] = false;

		StartCoroutine(SetPanelDepths());

		titleText.text = UIManager.LocalizeKey ("RESULT_GET_TITLE");
		getText.text = UIManager.LocalizeKey ("RESULT_PIECE_TITLE");
	}

	/// <summary>
	/// Waits frame by frame until the widget is attached to a panel, then raises that panel's depth
	/// once by 3.
	/// </summary>
	private IEnumerator SetPanelDepths()
	{
		var w = GetComponent<UIWidget>();
		while (w.panel == null)
			yield return new WaitForEndOfFrame();

		w.panel.depth += 3;
	}

	void Start() 
	{
		StartCoroutine(WaitForInit());
	}

	IEnumerator WaitForInit()
	{
		while (!isInitialized)
			yield return new WaitForEndOfFrame();
	}

	/**
	 * After Monster is done, rather than ending the scene, the animation restarts
	 */
	private void Restart() 
	{
		// InitAnimation runs first, so the animator restarts with the next monster's flags and
		// counts already set.
		InitAnimation();
		_callRestartTrigger();
	}

	private void ResetData()
	{
		InitAnimation();
	}

	public void SetAnimCallBack(System.Action callback)
	{
		EndCallback = callback;
	}

	#region Test
	/**
	 * Alternative way of initializing animation values for testing
	 */
	public void Test()
	{
		// Locals below shadow the fields of the same name, so only the Animator parameters change
		// and IsSummon and IsMana keep their old values.
		int fragmentNum = (int)ModalMonsterFragment.FragmentType.EIGHT;
		newFragmentNumbers = new int[] { 0, 1, 5, 3 };// 何番目をもらったか。 0~必要ピース数 ランダム
		newFragmentNum = 0;               //　配列の何番目を処理しているか　0~もらったピース数

		// Called after newFragmentNumbers is set, because it hides the slots listed there.
		SetFragmentBaseType(fragmentNum);

		bool isSummon = true;       //ガチャを回して出ているか
		bool isSoul = false;         //初めて獲得しているか
		bool isMana = false; 

		_setSummonFlg(isSummon);
		_setSoulFlg(isSoul);
		_setManaFlg(isMana);

		isInitialized = true;
	}
	#endregion

	public bool IsSummon()
	{
		return this.isSummon;
	}

	public bool IsMana()
	{
		return this.isMana;
	}

	/// <summary>
	/// Calls InitAnimation, which either ends the window at once or sets isInitialized.
	/// </summary>
	public void Init( List<ResultItem> newChunkList,System.Action callback = null) 
	{
		chunkList = newChunkList;
		EndCallback = callback;
		InitAnimation ();
	}

	private void StartAnimation()
	{
	}

	private void InitParams()
	{
		// A null queue makes GetFragment rebuild it from the new newFragmentNumbers on the next
		// pass.
		fragmentQueue = null;
		newFragmentNum = 0;

		// Both slot sets are hidden because the layout for this pass is not chosen yet.
		HideAllFragments ();
		_setSummonFlg (false);
		_setSoulFlg (false);
		_setManaFlg (false);

		m_isChunkEnd = false;
	}

	private void InitAnimation()
	{
		InitParams ();

		m_baseMonsterId = 0;
		// The base monster is the one owning the first item with a positive Num; a monster id of 0
		// means nothing is left to show.
		foreach (var data in chunkList) {
			if (data.Num > 0) {
				m_baseMonsterId = masterDataManager.Instance.monsterChunkIdToMonsterId (data.AssetId);
				break;
			}
		}

		if (m_baseMonsterId == 0) {
			// 必要パーツがなかったら終わる
			_EndAnimation();
			return;
		}

		baseMonsterMData = masterDataManager.Instance.getMonsterMasterData (m_baseMonsterId);

		var collectionList = MasterDataAssets.GetMonsterChunkCollectionData (m_baseMonsterId);

		foreach (var data in collectionList) {
			// Ownership is read before the addMonsterChunk calls below, so the slots filled there
			// still start hidden in ShowCollectedFragments.
			_setCollectedFragment (data.SortId, Singleton<StageResultManager>.Instance.haveChunk (data.MonsterChunkId));
		}

		var chunkIdList = new List<int> ();
		bool isChunk = false;
		bool isChunkEnd = true;

		for( int i = 0;i< chunkList.Count ; ++i){
			var ri = chunkList [i];
			if (m_baseMonsterId == masterDataManager.Instance.monsterChunkIdToMonsterId (ri.AssetId)) {
				
				// Duplicates of the same chunk id are handled once; ri still holds the original
				// Num for addMonsterChunk, while the list slot gets a rebuilt item with zeros in
				// its other constructor arguments.
				if (ri.Num > 0 && !chunkIdList.Contains (ri.AssetId)) {
					var chunk = new ResultItem (
						            new DungeonRewardData (
							            (int)ri.PrizeCategory, ri.PrizeId, (int)ri.AssetCategory,
							            ri.AssetId, 0, ri.RibbonType, 0, 0
						            )
					            );
					chunkList [i] = chunk;

					// ハンターズキャンプになければ
					if (Singleton<StageResultManager>.Instance.addMonsterChunk (ri.AssetId, ri.Num)) {
						isChunk = true;
						chunkIdList.Add (ri.AssetId);
					}
						
				}
			}

			// リザルト表示できるか
			if (isChunkEnd) {
				// 次のリザルトアイテムがあるか
				if ((chunkList.Count > i + 1)) {
					var monsterId = masterDataManager.Instance.monsterChunkIdToMonsterId (ri.AssetId);
					var nextMonsterId = masterDataManager.Instance.monsterChunkIdToMonsterId (chunkList [i + 1].AssetId);

					// 次のリザルトアイテムが同じモンスターの分割ならまだ表示できない
					m_isChunkEnd = monsterId == nextMonsterId;
				} else {
					m_isChunkEnd = false;
				}

				if (!m_isChunkEnd) {
					isChunkEnd = false;
				}
			}
		}


		isSummon = false;
		isSoul = false;
		isMana = false;
		// Each entry is a zero-based slot, SortId - 1; SortId 3 gives slot 2. The count becomes
		// the animator's RemainingFragments.
		newFragmentNumbers = new int[chunkIdList.Count];
		_setRemainingFragments(newFragmentNumbers.Length);

		for (int i = 0; i < chunkIdList.Count; ++i) {
			var data = MasterDataAssets.GetMonsterChunkRecord (chunkIdList [i]);
			newFragmentNumbers [i] = data.SortId - 1;
		}

		int fragmentNum = collectionList.Count;
			
		// The grid layout comes from how many chunks the monster has. Only 6 and 8 switch
		// collectedFragments; other counts leave it as it was.
		SetFragmentBaseType(fragmentNum);
		isFirstGet = false;

		// Each true return counts one completion. The current soul count is passed in, so the
		// first call sees 0. FIRST_GET raises the soul count and sets isSummon, but not isSoul.
		while (Singleton<StageResultManager>.Instance.CompleteMonsterChunk (m_baseMonsterId)) {
			monsterResultStatus = Singleton<StageResultManager>.Instance.getMonsterResultStatus (m_baseMonsterId, m_addSoulCount);
			switch (monsterResultStatus) {
			case StageResultManager.MONSTER_RESULT_STATUS.FIRST_GET:
				isSummon = true;
				++m_addSoulCount;
				isFirstGet = true;
				break;
			case StageResultManager.MONSTER_RESULT_STATUS.MANA:
				isSummon = true;
				isSoul = true;
				isMana = true;
				++m_addManaCount;
				break;
			case StageResultManager.MONSTER_RESULT_STATUS.SOUL:
				isSummon = true;
				isSoul = true;
				++m_addSoulCount;
				break;
			default:
				break;
			}
		}

		_isFirstGet(isFirstGet);
		_setSummonFlg(isSummon);
		_setSoulFlg(isSoul);
		_setManaFlg(isMana);
		// Textures are loaded only when at least one new chunk was registered.
		if (isChunk) {
			ActivateTweenFragment(false);

			ShowCollectedFragments(m_baseMonsterId);

			LoadMonsterImage();
			// Part 0 is used for both amulet textures; grid slots use parts 1 and up.
			MonsterManager.SetMonsterChunkPartTexture(m_baseMonsterId, 0, amuletTexture);
			MonsterManager.SetMonsterChunkPartTexture(m_baseMonsterId, 0, amuletSummonTexture);
			MonsterManager.SetMonsterCompleteTexture(m_baseMonsterId, completeTexture);
		} else {
			ResetData ();
		}

		isInitialized = true;
	}


	private void LoadMonsterImage()
	{
		// The id is padded to four digits, so 12 gives "Images/QuestMonster/monster_0012".
		string filePath = "Images/QuestMonster/monster_" + m_baseMonsterId.ToString("D4");

		if (AssetManager.IsImageExists(filePath))
		{
			MonsterManager.SetMonsterTexture(m_baseMonsterId, newMonsterTexture, (Material)null, true);

		} else {
			List<int> chunkIds = new List<int>();
			chunkIds.Add(m_baseMonsterId);
			APIAccessParameter param = new APIAccessParameter();
			param.m_naMonsterIdsForConsume = chunkIds.ToArray();
			// Success and Fail are passed by name as strings, so renaming them would break the
			// callback.
			APIAgent.Instance.Access( APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "Success", "Fail", param, false );
		}
	}

	/// <summary>
	/// Runs after the asset bundle request and applies the texture that LoadMonsterImage could not
	/// set earlier.
	/// </summary>
	private void Success()
	{
		MonsterManager.SetMonsterTexture(m_baseMonsterId, newMonsterTexture, (Material)null, true);
	}

	private void Fail()
	{
	}

	private void SetFragmentBaseType(int fragmentNum)
	{
		fractureSparkle_6.gameObject.SetActive (false);
		fractureSparkle_8.gameObject.SetActive (false);

		if (fragmentNum == (int)ModalMonsterFragment.FragmentType.SIX) {
			collectedFragments = collectedFragments_6;
			SetNewFragmentSpriteSize(ModalMonsterFragment.FragmentPixelSize.Six);
			fractureSparkle_6.gameObject.SetActive (true);

			glowTexture.mainTexture = glow_6;
			crackTexture.mainTexture = crack_6;
		} else if (fragmentNum == (int)ModalMonsterFragment.FragmentType.EIGHT){
			collectedFragments = collectedFragments_8;
			SetNewFragmentSpriteSize (ModalMonsterFragment.FragmentPixelSize.Eight);
			fractureSparkle_8.gameObject.SetActive (true);

			glowTexture.mainTexture = glow_8;
			crackTexture.mainTexture = crack_8;
		}

		// Shows every slot of the chosen set, then hides the newly gained ones so they can be
		// dropped in one at a time.
		foreach (UITexture fragments in collectedFragments) fragments.gameObject.SetActive(true);
		foreach (int fragments in newFragmentNumbers) collectedFragments[fragments].gameObject.SetActive(false);

	}

	/**
	 * Animation System, only executes when animation "GetFragment" is executed
	 */
	private void GetFragment() 
	{
		if (fragmentQueue == null)
		{
			// Built on the first call of each pass from newFragmentNumbers; for {0, 1, 5, 3} the
			// first call yields slot 0 and sets the remaining count to 3.
			fragmentQueue = new Queue(newFragmentNumbers);
		}


		Debug.Log(string.Format("fragmentQueue.Count: {0} animator remainingFragments: {1}",fragmentQueue.Count, anim.GetInteger("RemainingFragments")));

		// The queue throws if it is empty, so the animation must stop calling this once
		// RemainingFragments reaches 0.
		newFragmentNum = (int)fragmentQueue.Dequeue();
		_setRemainingFragments(fragmentQueue.Count);


		ActivateTweenFragment(false);
		// Both sprites show the target slot's texture: the static one as the preview, the tween
		// copy for the drop.
		newFragmentSprite.mainTexture = collectedFragments[newFragmentNum].mainTexture;
		newFragmentSpriteTween.mainTexture = collectedFragments[newFragmentNum].mainTexture;
	}

	private void _setRemainingFragments(int remaining)
	{
		anim.SetInteger("RemainingFragments", remaining);
	}

	private void _setSummonFlg(bool isSummon)
	{
		anim.SetBool("IsSummon", isSummon);
	}

	private void _setSkipTrigger()
	{
		anim.SetTrigger("Skip");
	}

	private void _isFirstGet(bool isFirstGet)
	{
		anim.SetBool("IsFirstGet",isFirstGet);
	}

	private void _setSoulFlg(bool isSoul)
	{
		anim.SetBool("isSoul", isSoul);
	}

	private void _setManaFlg(bool isMana)
	{
		anim.SetBool("isMana", isMana);
	}

	private void _callRestartTrigger()
	{
		anim.SetTrigger("Restart");
	}

	private void _setCollectedFragment (int sortId, bool isCollected)
	{
		// sortId starts at 1, so slot 0 holds SortId 1; values outside 1 to 8 fall outside the
		// array.
		collectedFragmentsData[sortId - 1] = isCollected;
	}

	private void HideAllFragments() 
	{
		foreach (UITexture fragments in collectedFragments_6) fragments.gameObject.SetActive(false);
		foreach (UITexture fragments in collectedFragments_8) fragments.gameObject.SetActive(false);
	}

	private void ShowCollectedFragments(int monsterId) 
	{
		for (int i = 0; i < collectedFragments.Length; i++)
		{
			// Visibility comes from the ownership read in InitAnimation, while part textures are
			// applied to every slot; part id i + 1 matches SortId.
			collectedFragments[i].gameObject.SetActive(collectedFragmentsData[i]);

			int chunkId = i + 1;
			MonsterManager.SetMonsterChunkPartTexture(monsterId, chunkId, collectedFragments[i]);
		}
	}

	private void DropNewFragment() 
	{
		// Resets the copy to the preview's position at 1.5 times scale before tweening.
		ActivateTweenFragment(true);

		// Moves and scales the copy onto the slot at the same time over DROP_DURATION (0.3 s) with
		// a bouncing ease.
		Vector3 newPosition = collectedFragments[newFragmentNum].transform.position;
		iTween.MoveTo(newFragmentSpriteTween.gameObject, iTween.Hash(
			"time", DROP_DURATION,
			"position", newPosition,
			"easetype", "easeOutBounce"
			)
		);

		Vector3 newscale = collectedFragments[newFragmentNum].transform.localScale;
		iTween.ScaleTo(newFragmentSpriteTween.gameObject, iTween.Hash(
			"time", DROP_DURATION,
			"scale", newscale,
			"easetype", "easeOutBounce"
			)
		);
	}

	private void ActivateTweenFragment(bool isVisible) 
	{
		newFragmentSpriteTween.gameObject.SetActive(isVisible);
		if (isVisible)
		{
			newFragmentSpriteTween.transform.position = newFragmentSprite.transform.position;
			newFragmentSpriteTween.transform.localScale = Vector3.one * 1.5f;
		}

	}

	private void ShowTweenFragment() 
	{
		ActivateTweenFragment(true);
	}

	private void HideTweenFragment() 
	{
		ActivateTweenFragment(false);
	}

	private void PlayEffect(ParticleSystem effect) {
		// Emission is turned on before Play and off after Stop, so a stopped effect emits nothing.
		effect.enableEmission = true;
		effect.Play();
	}

	private void StopEffect(ParticleSystem effect) {
		effect.Stop();
		effect.enableEmission = false;
	}

	private void ShowNewCollectedFragment() 
	{
		collectedFragments[newFragmentNum].gameObject.SetActive(true);	
	}

	private void ShowAllNewCollectedFragments() 
	{
		// Reveals all pieces from this pass at once, for example when the drop sequence is not
		// played piece by piece.
		foreach (int fragments in newFragmentNumbers)
			collectedFragments[fragments].gameObject.SetActive(true);	
	}

	private void SetNewFragmentSpriteSize(FragmentPixelSize fragmentPixelSize) 
	{
		// The same enum value sets both the width and the height: 192 for six-piece layouts, 128
		// for eight-piece layouts.
		newFragmentSprite.height = (int)fragmentPixelSize;
		newFragmentSprite.width = (int)fragmentPixelSize;
		newFragmentSpriteTween.height = (int)fragmentPixelSize;
		newFragmentSpriteTween.width = (int)fragmentPixelSize;
	}

	private void EndAnimation() 
	{
		// A modal is shown only when completions were counted and m_isChunkEnd is false; otherwise
		// the next pass starts directly.
		if (m_addSoulCount > 0 || m_addManaCount > 0) {
			if (m_isChunkEnd) {
				Restart ();
			} else {
				StartCoroutine (MonsterGetAnimation ());
			}
		} else {
			Restart();
		}
	}

	private IEnumerator MonsterGetAnimation(){
		var mbId = baseMonsterMData.MonsterId;

		// Each modal blocks this coroutine through a flag set in its close callback; the count is
		// zeroed afterwards so the next pass does not show it again.
		if (m_addSoulCount > 0) {
			Dictionary<string, object> soulAnimParam = new Dictionary<string, object> ();
			soulAnimParam.Add ("MonsterBaseId", mbId);
			soulAnimParam.Add ("SoulNum", m_addSoulCount);
			soulAnimParam.Add ("UseBackground", false);
			soulAnimParam.Add ("DefaultSounds", false);
			// IUIManagerの機能では終わるまで処理が進まないので独自に待つ
			bool isSoulAnimEnd = false;
			UIManager.ShowModalNoBgmFade ("ModalMonsterGetAnimation", soulAnimParam, (y) => {
				isSoulAnimEnd = true;
			});

			while (!isSoulAnimEnd) {
				yield return new WaitForEndOfFrame ();
			}
				
			m_addSoulCount=0;
		}

		if (m_addManaCount > 0) {
			Dictionary<string, object> soulAnimParam = new Dictionary<string, object> ();
			soulAnimParam.Add ("MonsterBaseId", mbId);
			// The mana count is sent under the same "SoulNum" key that the soul modal uses.
			soulAnimParam.Add ("SoulNum", m_addManaCount);
			soulAnimParam.Add ("UseBackground", false);
			soulAnimParam.Add ("DefaultSounds", false);
			// IUIManagerの機能では終わるまで処理が進まないので独自に待つ
			bool isSoulAnimEnd = false;
			UIManager.ShowModalNoBgmFade ("ModalMonsterGetAnimation", soulAnimParam, (y) => {
				isSoulAnimEnd = true;
			});

			while (!isSoulAnimEnd) {
				yield return new WaitForEndOfFrame ();
			}

			m_addManaCount=0;
		}
		// 現在のモンスターが終わったら
		// 全部のモンスターが終わるのを待つために
		// ボックスモーダルが閉じるときに呼ばれたらリスタートする。
		Restart();
	}

	private void _EndAnimation()
	{
		// The callback runs before Hide, so callers receive it while the window still exists.
		if (EndCallback != null) EndCallback();
		Hide();
	}

	public void OnSkip() 
	{
		// Records the skip in the data returned to the caller, then lets the animator jump ahead.
		AddToReturnData("isSkipAnim", 1);
		_setSkipTrigger();
	}

	/// <summary>
	/// Sound hooks for the animation; they differ only in clip and in the third playSE flag.
	/// </summary>
	private void SE_FadeIn() {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FADEIN, false, false, 3);
	}

	private void SE_FadeOut() {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FADEOUT, false, true, 3);
	}

	private void SE_PieceBreak() {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_BREAK, false, false, 3);
	}

	private void SE_PieceFit() {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FIT, false, true, 3);
	}

	private void SE_PieceFitFlash() {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PIECE_FIT_FLASH, false, false, 3);
	}
}
