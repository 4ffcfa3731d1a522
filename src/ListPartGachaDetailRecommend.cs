/*
 * Drives a gacha detail panel that shows the gacha's featured monsters and weapons as a looping
 * carousel of three recycled slot widgets. Once the screen reports a fixed position, SetupAll
 * clones the three slots and fills them with the current, next and previous entries of
 * m_gachaTopMonsterList. It also fills the status panel from the centred entry. A swipe, or a left
 * move after three idle seconds, goes through MoveParty and Move, which tween two slots and pass
 * the new centre's rarity to the scroll animation; finish then moves and refills the slot that
 * went off screen. The shared m_screenGachaTop.IsBtnLock flag blocks moves and buttons while a
 * modal opened here is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailRecommend : ListPartGachaDetailBase
{
		//=================================================================
		// SerializeField
		//–-----------------------------------------------------------------
		[SerializeField] private GameObject m_monsterStatusObject;
		/// <summary>
		/// Parent that the three cloned slot widgets are added under; hidden together with
		/// m_monsterStatusObject when there are no entries.
		/// </summary>
		[SerializeField] private GameObject Centainer;
		/// <summary>
		/// Registered as the swipe target in SetSwipe; Move sets its x to 0 before each pair of
		/// tweens.
		/// </summary>
		[SerializeField] private GameObject HolderObject;
		/// <summary>
		/// Position passed to the page indicator's AdjustPosition after the indicator is built.
		/// </summary>
		[SerializeField] private Vector2 PartyIndicatorPosition;
		[SerializeField] private GameObject m_seasonalButton;
		[SerializeField] private GameObject m_movieButton;
		[SerializeField] private GameObject m_helpButton;

		[SerializeField] private UISprite m_seasonalIconImage;		// イベントモンスターレジェンドガシャのロゴ
		[SerializeField] private GameObject m_seasonalIconDouble;
		[SerializeField] private UILabel V_MONSTERNAME;				// モンスター名前
		[SerializeField] private GameObject rarityNumSprite;		// レア度
		[SerializeField] private GameObject m_wrapMonster;			// モンスター用アイコンまとめ
		[SerializeField] private UISprite attribut;
		[SerializeField] private UISprite m_subAttribute;
		[SerializeField] private UITexture m_monsterTribe;
		[SerializeField] private GameObject m_monsterGender;
		[SerializeField] private GameObject m_wrapWeapon;			// ★用アイコンまとめ
		[SerializeField] private UISprite attributWeapon;
		[SerializeField] private UISprite m_subAttributeWeapon;
		[SerializeField] private GameObject m_skillPatternLocator;	// スキルパターンオブジェクト
		[SerializeField] private UISprite m_skillIcon;				// スキルアイコン
		[SerializeField] private UILabel m_skillIconText;				// スキル効果説明
		// ★装備条件対応
		[SerializeField] private UITexture  m_weaponConditionTribe;	// 部族条件アイコン
		[SerializeField] private UISprite   m_weaponConditionAttr;	// 属性条件アイコン
		[SerializeField] private GameObject m_weaponConditionMonster;	// モンスター条件アイコン
		[SerializeField] private UITexture  m_weaponConditionMonsterIcon;	// モンスター条件アイコン
		[SerializeField] private UILabel    m_weaponConditionText;	// 部族条件テキスト
		[SerializeField] private GameObject m_crystalMonster;		// クリスタルガチャモンスター用クリスタルアイコン
		/// <summary>
		/// Element 0 shows for PICKUP_ON and element 1 for PICKUP_OFF, so the array needs at least
		/// two entries.
		/// </summary>
		[SerializeField] private GameObject[] m_pickUpIcon;			// ピックアップアイコン
		[SerializeField] private GameObject m_newMonster;			//	NEWアイコン

		// モンスター・★共通用ガチャボール
		[SerializeField] private GameObject m_gachaBall;
		[SerializeField] private GameObject m_gachaBallFront;
		[SerializeField] private GameObject m_gachaBallBack;

		// ★用　ガチャ宝箱
		[SerializeField] private GameObject m_gachaBox;
		[SerializeField] private GameObject m_gachaBoxTop;
		[SerializeField] private GameObject m_gachaBoxRight;
		[SerializeField] private GameObject m_gachaBoxLeft;

		/// <summary>
		/// These five lists are indexed by rarity minus one in SetupTopItem, so each needs an entry
		/// for every rarity that can appear; rarity 6, for example, reads index 5.
		/// </summary>
		[SerializeField] private List<Texture> gachaBallSpritesFront;	// ガチャ玉ライン画像リスト
		[SerializeField] private List<Texture> gachaBallSpritesBack;	// ガチャ玉画像リスト
		[SerializeField] private List<Texture> gachaBoxSpritesTop;		// ガチャ箱上画像リスト
		[SerializeField] private List<Texture> gachaBoxSpritesRight;	// ガチャ箱右画像リスト
		[SerializeField] private List<Texture> gachaBoxSpritesLeft;		// ガチャ箱左画像リスト

		[SerializeField] private GameObject m_pickUpJobText1Object;		// PICK UP情報ボックス１
		[SerializeField] private GameObject m_pickUpJobText2Object;		// PICK UP情報ボックス２
		/// <summary>
		/// Each Label1/Label2 pair receives the same skill description, and its box is hidden when
		/// that description is null.
		/// </summary>
		[SerializeField] private UILabel m_pickUpJobText1Label1;		// PICK UP情報テキスト１影付き表示用
		[SerializeField] private UILabel m_pickUpJobText1Label2;		// PICK UP情報テキスト１
		[SerializeField] private UILabel m_pickUpJobText2Label1;		// PICK UP情報テキスト２影付き表示用
		[SerializeField] private UILabel m_pickUpJobText2Label2;		// PICK UP情報テキスト２

		//
		private enum DIRECTION
		{
			LEFT  = -1,
			RIGHT =  1,
		}

		/// <summary>
		/// Horizontal spacing between slots: the centred slot sits at local x 0 and its neighbours
		/// at +1200 and -1200.
		/// </summary>
		const float PARTYSIZE = 1200.0f;		// パーティの大きさ
		const float autoSlideTime = 3.0f;		// 何秒後にオートスワイプするか
		const DIRECTION autoDirection = DIRECTION.LEFT;		// automaticDirection
		const float TweenTime = 0.5f;		// iTween

		/// <summary>
		/// A rarity at or above this value selects the rare-rainbow scroll clips and lets
		/// PlayDisableRareRainbowMonsterAnim hide the slot image.
		/// </summary>
		private const int RARITY_RARE_RAINBOW = 6;	// レア度：レアレインボー
		//=================================================================
		// class変数
		//–-----------------------------------------------------------------
		private int CurrentIndex;		// 現在のパーティ
		/// <summary>
		/// Index into m_gachaTopMonsterList of the centred entry. CurrentIndex is instead the
		/// index, 0 to 2, of the centred slot in picupMonsterList; Move advances the two together.
		/// </summary>
		private int PageIndex;
		private PageIndicator partyIndicator; 		//	pagerenator
		/// <summary>
		/// Holds the three slots added by LoadPicupMonster; they are reused as the carousel turns
		/// rather than recreated.
		/// </summary>
		private List<WidgetGachaTopMonster> picupMonsterList = new List<WidgetGachaTopMonster>(); 	// *今表示してるpicupMonster

		/// <summary>
		/// Position in the user's information list whose id matches the gacha's help id, or -1 when
		/// nothing matches, which hides the help button.
		/// </summary>
		private int m_helpIndex = -1;
		private WidgetSkillPattern m_skillPattern;

		private GameObject m_gachaEffect;						// ガチャ上部エフェクト
		private GameObject m_gachaEffectRareRainbow;			// ガチャ上部エフェクトのレアレインボー
		/// <summary>
		/// Rarity of the previously centred entry. It is 0 after the first setup and is then taken
		/// from the outgoing entry in Move; it is passed with m_nowMonsterRare to the disco light
		/// and background effects.
		/// </summary>
		private int m_prevMonsterRare;							// 前モンスターのレア度
		private int m_nowMonsterRare;							// 今のモンスターのレア度
		private GachaTopMonster m_nowGachaTopMonster;			// 現在のGachaTopMonsterを保持

		/// <summary>
		/// Seconds since the last swipe or automatic move, counted only while the button lock is
		/// off.
		/// </summary>
		float time;

		/// <summary>
		/// False from the start of Move's tweens until finish has seen both of them complete;
		/// PlayScrollAnimation waits on it before playing the open clip.
		/// </summary>
		bool m_isTweenFinish = true;
		/// <summary>
		/// Cycles 0, 1, 2, 0 for each move: MoveParty raises it to 1 and each of the two tween
		/// callbacks adds one modulo 3, so a new move is accepted only at 0.
		/// </summary>
		int m_sTweenCount;										// Tween状態
		/// <summary>
		/// Direction of the move in progress, read by finish to decide which slot to refill.
		/// </summary>
		DIRECTION m_tmpDirection;								// マウス状態

		ListPartGachaDetailList.VIEW_TYPE m_TW_viewType;
		//=================================================================

		//=================================================================
		// 初期化
		// @param data 受け取ったデータ
		//–-----------------------------------------------------------------
		public override void Initialize(Dictionary<string , object> data , System.Action<Dictionary<string,object>> cb)
		{
			base.Initialize(data, cb);
			m_TW_viewType = GetData<ListPartGachaDetailList.VIEW_TYPE>("ViewType", ListPartGachaDetailList.VIEW_TYPE.FOR_RECOMMEND);
			TW_SetupButton();
		}
		//=================================================================

		//=================================================================
		// データを受け取って、初期化用
		// @param data 受け取ったデータ
		//–-----------------------------------------------------------------
		protected override void InitData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
		{
			// Real setup runs in the SetupAll coroutine, because it has to wait until the screen's
			// position has settled.
			partyIndicator = null;
			StartCoroutine(SetupAll());
		}
		//=================================================================
		protected override void UpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
		{
		}
		//=================================================================

		//=================================================================
		// Update
		//–-----------------------------------------------------------------
		void Update()
		{
			// There is nothing to slide until the gacha data and its entry list exist.
			if (m_gachaList == null || m_gachaTopMonsterList == null)
			{
				return;
			}
			// A swipe in progress restarts the idle countdown, so the automatic move doesn't fire
			// right after a manual one.
			if (GestureManager.Instance.IsSwiping)
			{
				time = 0;
			}

			if (!m_screenGachaTop.IsBtnLock)
			{
				time += Time.deltaTime;
			}
			// After three idle seconds the carousel moves left. The timer resets even when an open
			// modal blocks the move, so the next attempt is another three seconds away.
			if (time > autoSlideTime && GestureManager.Instance.CanSwipe)
			{
				time = 0;
				{
					if (UIManager.GetModalCount() <= 0)
						MoveParty(DIRECTION.LEFT);
				}
			}
		}
		//=================================================================

		void TW_SetupButton()
		{
			switch(m_TW_viewType){
			case ListPartGachaDetailList.VIEW_TYPE.FOR_TW_Darts_LIST:
				break;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		IEnumerator SetupAll()
		{
			// Waits one frame, then keeps waiting until the screen reports a fixed position,
			// before building the slots and effects.
			yield return new WaitForEndOfFrame();
			while(!m_screenGachaTop.isFixedPosition)
			{
				yield return new WaitForEndOfFrame();
			}

			// The order matters. Slots must exist before SetUpPicupMonster fills them, and the
			// skill pattern widget must be loaded first or the panel skips its pattern.
			// SetUpPicupMonster also sets the rarity pair that the effect calls below read.
			LoadPicupMonster();
			// スキルパターン情報設定
			SetupSkillPattern();
			// ガチャ開始時と終了時のレア度を判定するのに必要
			SetUpPicupMonster();
			//ページインデックスの初期化
			LoadPartyIndicator();
			// Swipe情報
			SetSwipe();

			// ディスコライト表示開始
			m_screenGachaTop.ShowDiscoLights(m_nowMonsterRare, m_prevMonsterRare);
			// ガチャ後方発光開始
			m_screenGachaTop.SetGachaRareBg(m_nowMonsterRare);
			//  モンスター演出用のズブのエフェクト表示
			m_screenGachaTop.ShowHaloEffect(m_nowMonsterRare);

			// Linear search of the information list for the gacha's help id. A HelpInfoId of 0 or
			// less, or no match, leaves -1, and the help button is hidden.
			m_helpIndex = -1;
			if (m_gachaList.HelpInfoId > 0)
			{
				for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
				{
					if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == m_gachaList.HelpInfoId)
					{
						m_helpIndex = i;
						break;
					}
				}
			}
			UIUtil.SetActive(m_helpButton, m_helpIndex >= 0);
		}

		/// <summary>
		/// スキルパターン復元
		/// </summary>
		void SetupSkillPattern()
		{
			// Loads the shared skill pattern widget and places its existing object under the
			// locator without cloning it.
			m_skillPattern = (WidgetSkillPattern)UIManager.LoadCommonWidget("WidgetSkillPattern");
			NGUITools.AddChildWithoutInstantiate(m_skillPatternLocator, m_skillPattern.gameObject);
		}

		/// <summary>
		/// ページインデックスの初期化
		/// </summary>
		void LoadPartyIndicator()
		{
			int iPage = 0;
			UIBase tmpUIBase = UIManager.LoadCommonWidget("PartyIndicator");
			partyIndicator = tmpUIBase.GetComponent<PageIndicator>();
			// With at least one entry, builds one indicator per entry, moves it to the blur layer,
			// attaches it under this object and highlights page 0.
			if(m_gachaTopMonsterList.Count > 0)
			{
				partyIndicator.BuildIndicator(m_gachaTopMonsterList.Count, 3, true, null);
				UIUtil.RecursiveLayerChange(tmpUIBase.gameObject.transform,UIManager.LayerBlur);
				NGUITools.AddChildWithoutInstantiate(gameObject, tmpUIBase.gameObject);
				partyIndicator.AdjustPosition(PartyIndicatorPosition.x, PartyIndicatorPosition.y, 0);
				partyIndicator.UpdateIndicator(iPage,true);
			}
		}

		/// <summary>
		/// スワイプ情報登録
		/// </summary>
		void SetSwipe()
		{
			// The first action moves the carousel left and the second moves it right.
			List<System.Action> SwipeActionList = new List<System.Action>();
			SwipeActionList.Add(() =>	{
				MoveParty(DIRECTION.LEFT);
			});
			SwipeActionList.Add(() =>	{
				MoveParty(DIRECTION.RIGHT);
			});
			GestureManager.Instance.SetSwipeInfo(HolderObject, SwipeActionList);
		}

		/// <summary>
		/// スワイプ用ムーブができます
		/// </summary>
		/// <param name="direction"></param>
		void MoveParty(DIRECTION direction)
		{
			// A single entry, or fewer than two slots, leaves nothing to rotate to.
			if (m_gachaTopMonsterList.Count <= 1)
			{
				return;
			}

			if(picupMonsterList.Count <= 1)
			{
				return;
			}

			// アズブ中は動かないようにする
			if (m_screenGachaTop.IsBtnLock)
			{
				// While the lock is on, the move is dropped, but swiping is re-enabled so the
				// gesture isn't left blocked.
				GestureManager.Instance.CanSwipe = true;
				return;
			}

			// Starts a move only when none is in flight; CanSwipe stays off until finish sees both
			// tweens end.
			if(m_sTweenCount == 0)
			{
				GestureManager.Instance.CanSwipe = false;
				m_sTweenCount++;

				// 次表示するページのインデックス
				int nextPageIndex = 0;

				switch(direction)
				{
				case DIRECTION.LEFT:
					m_tmpDirection = DIRECTION.LEFT;
					
					int LeftMoveIndex = 0;
					
					// Example: with slot 0 centred on page 4 of 5, a left move goes to slot 1 and
					// page (4+1)%5 = 0, wrapping to the first entry.
					LeftMoveIndex = Mathf.Abs((CurrentIndex +1) % picupMonsterList.Count);
					
					// ページインデックス 次
					nextPageIndex = Mathf.Abs((PageIndex +1) % m_gachaTopMonsterList.Count);
					
					// OBJを動かす
					// 反転アニメーション
					picupMonsterList[LeftMoveIndex].SetUpMonsterData(m_gachaList.GachaType != GachaData.GachaCategory.Collaboration);
					Move(LeftMoveIndex, direction, nextPageIndex);
					break;
				case DIRECTION.RIGHT:
					m_tmpDirection = DIRECTION.RIGHT;
					
					int rightMoveIndex = 0;
					
					// Adding count minus one steps back without going negative: with three slots,
					// slot 0 steps to (0+2)%3 = 2, and page 0 of 5 steps to (0+4)%5 = 4.
					rightMoveIndex = Mathf.Abs((CurrentIndex + (picupMonsterList.Count - 1)) % picupMonsterList.Count);
					
					// ページインデックス 前
					nextPageIndex = Mathf.Abs((PageIndex + (m_gachaTopMonsterList.Count - 1)) % m_gachaTopMonsterList.Count);
					
					// OBJを動かす
					// 反転アニメーション
					picupMonsterList[rightMoveIndex].SetUpMonsterData(m_gachaList.GachaType != GachaData.GachaCategory.Collaboration);
					Move(rightMoveIndex, direction, nextPageIndex);
					break;
				}
				
				
				// パーティ状態更新
				partyIndicator.UpdateIndicator(PageIndex,true);
			}
		}

		/// <summary>
		/// 移動スピード設定
		/// </summary>
		/// <param name="NextOrBack">Next or Back</param>
		/// <param name="direction">Direction.</param>
		void Move(int NextOrBack, DIRECTION direction, int nextIndex)
		{
			// The two slot positions are read before the holder's x is reset and written back
			// afterwards, so the tweened slots keep the position values they had.
			Vector3 pos = picupMonsterList[Mathf.Abs(CurrentIndex)].position;
			Vector3 prevPos = picupMonsterList[NextOrBack].position;
			
			Util.SetX(HolderObject.transform, 0);

			picupMonsterList[Mathf.Abs(CurrentIndex)].position = pos;
			// 動かしてるところは前の位置と同じなるように
			picupMonsterList[NextOrBack].position = prevPos;

			// Cleared here; finish sets it back once both tweens have reported completion.
			m_isTweenFinish = false;

			// 移動アニメ
			iTween.MoveTo(picupMonsterList[Mathf.Abs(CurrentIndex)].gameObject, iTween.Hash
				("x", (int)direction * PARTYSIZE, "islocal", true,
				 "time", TweenTime, "easetype", iTween.EaseType.linear,
				 "onComplete", "finish", "onCompleteparams", NextOrBack,
				 "onCompleteTarget", this.gameObject));
			// 追加したキャラを移動させる
			iTween.MoveTo(picupMonsterList[NextOrBack].gameObject, iTween.Hash
				("x", 0, "islocal", true, "easetype", iTween.EaseType.linear,
				 "time", TweenTime,
				 "onComplete", "finish", "onCompleteparams", NextOrBack,
				 "onCompleteTarget", this.gameObject));

			// The outgoing slot tweens to x -1200 on a left move and to +1200 on a right one,
			// while the incoming slot goes to 0, and both tweens call finish with the incoming
			// slot index. CurrentIndex and PageIndex switch right away, while the tweens still
			// run, and finish reads the new CurrentIndex.
			CurrentIndex = NextOrBack;
			PageIndex = nextIndex;

			if (m_nowGachaTopMonster != null)
			{
				// The outgoing entry's rarity becomes the previous one and the incoming entry's
				// becomes the current one. The status panel is not refreshed here;
				// UpdateMonsterUIData does that from these fields.
				m_prevMonsterRare = m_nowGachaTopMonster.GetRarity();
			}
			m_nowGachaTopMonster = picupMonsterList[NextOrBack].gachaTopMonster;
			if (m_nowGachaTopMonster != null)
			{
				m_nowMonsterRare = m_nowGachaTopMonster.GetRarity();
			}
			// Plays the close clip now and the open clip after the tweens end.
			StartCoroutine(PlayScrollAnimation(true, true));
		}

		/// <summary>
		/// tween終わり判定（onCompleteparams、onCompleteTarget)
		/// </summary>
		/// <param name="nextOrBack">Next or Back</param>
		void finish(int nextOrBack)
		{
			// Called once by each of the two tweens started in Move; only the second call, which
			// takes the counter from 2 to 0, refills a slot and re-enables swiping.
			m_sTweenCount++;
			m_sTweenCount = m_sTweenCount % 3;

			if(m_sTweenCount < 1)
			{
				m_isTweenFinish = true;
				GestureManager.Instance.CanSwipe = true;
				// Slot indices on either side of the new centre; for example, centre slot 1 gives
				// next 2 and back 0.
				int MoveNextIndex = Mathf.Abs((CurrentIndex + 1) % picupMonsterList.Count);
				int MoveBackIndex = Mathf.Abs((CurrentIndex + (picupMonsterList.Count - 1)) % picupMonsterList.Count);
				
				// New pages are derived from the page shown by the slot that just became the
				// centre.
				int currentPageNumber = picupMonsterList[nextOrBack].PageNumber;
				int pageCount = m_gachaTopMonsterList.Count;

				if(m_tmpDirection == DIRECTION.LEFT)
				{
					// After a left move, the slot that was at -1200 becomes the next slot. It is
					// placed at +1200 and given the page after the centre, wrapped by the modulo.
					picupMonsterList[MoveNextIndex].SetActive(true);
					picupMonsterList[MoveNextIndex].localPosition = new Vector3(PARTYSIZE, 0, 0);
					int numTop = Mathf.Abs((currentPageNumber + 1) % pageCount);
					picupMonsterList[MoveNextIndex].MonsterNumber = m_gachaTopMonsterList[numTop].monsterId;
					picupMonsterList[MoveNextIndex].gachaTopMonster = m_gachaTopMonsterList[numTop];
					picupMonsterList[MoveNextIndex].PageNumber = numTop;
					picupMonsterList[MoveNextIndex].SetUpMonsterData(m_gachaList.GachaType != GachaData.GachaCategory.Collaboration);
				}
				else if(m_tmpDirection == DIRECTION.RIGHT)
				{
					// After a right move, the slot that was at +1200 becomes the previous slot. It
					// is placed at -1200 and given the page before the centre.
					picupMonsterList[MoveBackIndex].SetActive(true);
					picupMonsterList[MoveBackIndex].localPosition = new Vector3(-PARTYSIZE, 0, 0);
					int numTop = currentPageNumber - 1;
					if(numTop < 0)
					{
						// Adds pageCount until the value is non-negative; for example, page 0 of 5
						// gives -1 and then 4.
						do{
							numTop = pageCount + numTop;
						}while(numTop < 0);
					}
					numTop = numTop % pageCount;
					picupMonsterList[MoveBackIndex].MonsterNumber = m_gachaTopMonsterList[numTop].monsterId;
					picupMonsterList[MoveBackIndex].gachaTopMonster = m_gachaTopMonsterList[numTop];
					picupMonsterList[MoveBackIndex].PageNumber = numTop;
					picupMonsterList[MoveBackIndex].SetUpMonsterData(m_gachaList.GachaType != GachaData.GachaCategory.Collaboration);
				}
			}
		}

		/// <summary>
		/// スクロールアニメ再生
		/// </summary>
		/// <param name="needClose">クローズアニメ再生フラグ</param>
		/// <param name="needOpen">オープンアニメ再生フラグ</param>
		/// <returns></returns>
		IEnumerator PlayScrollAnimation(bool needClose, bool needOpen)
		{
			// There is nothing to animate without a centred entry.
			if (m_nowGachaTopMonster == null)
			{
				yield break;
			}
			
			// Rarity is read once, so both the close and open clips follow the entry that was
			// centred when the coroutine started.
			int rarity = m_nowGachaTopMonster.GetRarity();
			// Waits out any screen transition before playing clips on the Animation component.
			while (UIManager.Internal.TransitionManager.GetTransitionState() != UITransitionManager.TransitionState.NONE)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// 閉じるアニメーション
			if (needClose)
			{
				if (rarity >= RARITY_RARE_RAINBOW)
				{
					animation.Play("Gacha_scroll_rareRainbow_close");
				}
				else
				{
					animation.Play("Gacha_scroll_close");
				}
				
				// Waits a frame so the clip has started, then until it stops playing, then one
				// more frame.
				yield return new WaitForEndOfFrame();
				while (animation.isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
			}

			// 開けるアニメーション
			if (needOpen)
			{
				// The open clip waits for both slot tweens to end, so it plays on the settled
				// carousel.
				while (!m_isTweenFinish)
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
				
				if (rarity >= RARITY_RARE_RAINBOW)
				{
					animation.Play("Gacha_scroll_rareRainbow_open");
				}
				else
				{
					animation.Play("Gacha_scroll_open");
				}
			}
		}
		
		/// <summary>
		/// ピックアップモンスター用オブジェクトロードしてリストに入れる
		/// </summary>
		void LoadPicupMonster()
		{
			// A template widget is loaded once, cloned three times under Centainer and then
			// destroyed, so only the clones remain.
			UIBase tmpUIBase = UIManager.LoadCommonWidget("WidgetGachaTopMonster");

			GameObject obj = tmpUIBase.gameObject;
			
			if(obj!= null)
			{
				for (int i = 0; i < 3; i++)
				{
					GameObject tmp = NGUITools.AddChild(Centainer, obj);
					tmp.name = "PicupMonster" + (i + 1);
					// Clones 1 and 2 go to x 0 and +1200, and clone 3 goes to -1200. This matches
					// slot 0 centred, slot 1 next and slot 2 previous.
					if (i + 1 < 3)
					{
						Util.SetLocalX(tmp.transform, PARTYSIZE * i);
					}
					else
					{
						Util.SetLocalX(tmp.transform, -1200);
					}
					
					WidgetGachaTopMonster tmpPicupMonster = tmp.GetComponent<WidgetGachaTopMonster>();
					
					picupMonsterList.Add(tmpPicupMonster);
					// 詳細ボタン押下時のコールバック情報を登録
					tmpPicupMonster.SetUp(InfoCallback);
				}
				
				Destroy(obj);
			}
		}
		
		/// <summary>
		/// ピックアップモンスター用オブジェクトにデータ入れる
		/// </summary>
		void SetUpPicupMonster()
		{
			// With no entries, the status panel and the slot container are hidden and nothing else
			// is set up.
			if(m_gachaTopMonsterList.Count <= 0)
			{
				m_monsterStatusObject.SetActive(false);
				Centainer.SetActive(false);
				return;
			}
			
			m_monsterStatusObject.SetActive(true);
			Centainer.SetActive(true);

			int currentIndex = CurrentIndex;
			int currentPageIndex = PageIndex;
			int pageCount = m_gachaTopMonsterList.Count;
			
			// 3 つ生成する
			for (int i = 0; i < picupMonsterList.Count; i++)
			{
				// Each slot gets the page that matches its role: the centre keeps PageIndex, next
				// gets +1 and previous gets -1, both wrapped. For example, page 0 of 5 puts pages
				// 0, 1 and 4 in the centre, next and previous slots; with one entry, every slot
				// shows page 0.
				int pageNumber = currentPageIndex;
				if(i == currentIndex)
				{
					picupMonsterList[i].localPosition = new Vector3(0, 0, 0);
				}
				else if(i == ((currentIndex + 1) % picupMonsterList.Count))
				{
					picupMonsterList[i].localPosition = new Vector3(PARTYSIZE, 0, 0);
					pageNumber = Mathf.Abs((currentPageIndex + 1) % pageCount);
				}
				else if(i == ((currentIndex + 2) % picupMonsterList.Count))
				{
					picupMonsterList[i].localPosition = new Vector3(-PARTYSIZE, 0, 0);
					pageNumber = currentPageIndex - 1;
					if(pageNumber < 0)
					{
						do{
							pageNumber = pageCount + pageNumber;
						}while(pageNumber < 0);
					}
				}
				pageNumber = pageNumber % pageCount;
				picupMonsterList[i].MonsterNumber = m_gachaTopMonsterList[pageNumber].monsterId;
				picupMonsterList[i].gachaTopMonster = m_gachaTopMonsterList[pageNumber];
				picupMonsterList[i].PageNumber = pageNumber;
				// Only slot 0 has its display set up here; MoveParty and finish call
				// SetUpMonsterData on the other slots as they come into view.
				if(i == 0)
				{
					picupMonsterList[i].SetUpMonsterData(m_gachaList.GachaType != GachaData.GachaCategory.Collaboration);
				}
			}

			// ガチャ開始時と終了時のレア度を判定しておく
			m_prevMonsterRare = 0;
			// Because the previous rarity is 0, the first effects are shown as if there were no
			// prior entry.
			m_nowGachaTopMonster = picupMonsterList[CurrentIndex].gachaTopMonster;
			m_nowMonsterRare = m_nowGachaTopMonster.GetRarity();

			// 現在と以前のモンスター情報でUIデータ更新
			UpdateMonsterUIData();
		}
		
		/// <summary>
		/// 詳細押下判定
		/// </summary>
		void InfoCallback()
		{
			// Ignored during the tutorial and while the lock is set. Otherwise it takes the lock,
			// which UnlockButton releases when the modal closes.
			if (masterDataManager.Instance.tutorialData.IsTutorial)
			{
				return;
			}
			// 連打防止
			if (m_screenGachaTop.IsBtnLock)
			{
				return;
			}
			m_screenGachaTop.IsBtnLock = true;
			
			Dictionary<string, object> into = new Dictionary<string, object>();
			
			// The modal is chosen by the centred entry's asset category, and the slot's
			// MonsterNumber is passed as the monster id or weapon id.
			if (picupMonsterList[CurrentIndex].gachaTopMonster.assetCategory == AssetData.CATEGORY.MONSTER)
			{
				into.Add("MonsterId", picupMonsterList[CurrentIndex].MonsterNumber);
				into.Add("GachaTop", true);
				into.Add("IsRebirthTab", true);
				UIManager.ShowModal("ModalMonsterInformation", into, UnlockButton);
			}
			else if (picupMonsterList[CurrentIndex].gachaTopMonster.assetCategory == AssetData.CATEGORY.WEAPON)
			{
				into.Add("WeaponId", picupMonsterList[CurrentIndex].MonsterNumber);
				into.Add("GachaTop", true);
				into.Add("IsRebirthTab", true);
				UIManager.ShowModal("ModalWeaponInformation", into, UnlockButton);
			}
		}
		
		/// <summary>
		/// UIにデータ表示する
		/// </summary>
		/// <param name="topMonster"></param>
		void SetupTopItem(GachaTopMonster topMonster)
		{
			if (topMonster == null)
			{
				return;
			}
			// The sprite name is built from the rarity; for example, rarity 5 gives
			// gacha_rarity_5.
			UIUtil.UISprite_SetSprite(rarityNumSprite, "gacha_rarity_" + topMonster.GetRarity());
			UIUtil.SetActive(m_crystalMonster, topMonster.limitType == 2);
			UIUtil.SetActive(m_pickUpIcon[0], topMonster.pickup == GachaMonster.PICKUP_STATUS.PICKUP_ON);
			UIUtil.SetActive(m_pickUpIcon[1], topMonster.pickup == GachaMonster.PICKUP_STATUS.PICKUP_OFF);
			UIUtil.SetActive(m_newMonster, topMonster.IsSetting(GachaTopMonster.Settings.IS_NEW));
			if (topMonster.skillDescription1 != null)
			{
				UIUtil.SetText(m_pickUpJobText1Label1, topMonster.skillDescription1);
				UIUtil.SetText(m_pickUpJobText1Label2, topMonster.skillDescription1);
				UIUtil.SetActive(m_pickUpJobText1Object, true);
			}
			else
			{
				UIUtil.SetActive(m_pickUpJobText1Object, false);
			}
			if (topMonster.skillDescription2 != null)
			{
				UIUtil.SetText(m_pickUpJobText2Label1, topMonster.skillDescription2);
				UIUtil.SetText(m_pickUpJobText2Label2, topMonster.skillDescription2);
				UIUtil.SetActive(m_pickUpJobText2Object, true);
			}
			else
			{
				UIUtil.SetActive(m_pickUpJobText2Object, false);
			}
			bool movieFlag = false;
			// The movie button shows only for a non-empty movie URL, which is the same test that
			// OnPushPlayMovie makes.
			if (topMonster.movieUrl != null && topMonster.movieUrl.Length > 0)
			{
				movieFlag = true;
			}
			UIUtil.SetActive(m_movieButton, movieFlag);
			
			switch (topMonster.assetCategory)
			{
			case AssetData.CATEGORY.MONSTER:
				UIUtil.SetActive(m_gachaBall, true);
				UIUtil.SetActive(m_gachaBox, false);
				
				UIUtil.SetActive(m_wrapMonster, true);
				UIUtil.SetActive(m_wrapWeapon, false);
				// Rarity 1 reads index 0 of each texture list.
				UIUtil.UITexture_SetTexture(m_gachaBallFront, gachaBallSpritesFront[topMonster.GetRarity() - 1]);
				UIUtil.UITexture_SetTexture(m_gachaBallBack, gachaBallSpritesBack[topMonster.GetRarity() - 1]);
				// Name, attributes, tribe, gender and skill are set only when master data exists
				// for the id; otherwise the previous entry's values stay on screen.
				monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(topMonster.monsterId);
				
				if (monsterMaster != null)
				{
					UIUtil.SetText(V_MONSTERNAME, monsterMaster.MonsterName);
					MonsterManager.SetAttributeSprite(monsterMaster.Attribute , attribut , monsterMaster.AttributeSub , m_subAttribute);
					MonsterManager.SetTribeTexture(monsterMaster.Tribe , m_monsterTribe);
					UIUtil.UISprite_SetSprite(m_monsterGender, MonsterManager.GetGenderIconName(monsterMaster.Gender));
					
					actionSkillMasterData skillMasterData = masterDataManager.Instance.getActionSkillMasterData(monsterMaster.ActionSkillId);
					MonsterManager.SetSkillIconTexture(monsterMaster.ActionSkillId, m_skillIcon, m_skillIconText);
					if (m_skillPattern != null)
					{
						m_skillPattern.SetSkillPattern(monsterMaster.ActionSkillId);
					}
				}
				UIUtil.SetActive(m_seasonalButton, false);
				break;
			case AssetData.CATEGORY.WEAPON:
				UIUtil.SetActive(m_gachaBox, true);
				UIUtil.SetActive(m_gachaBall, false);
				
				UIUtil.SetActive(m_wrapMonster, false);
				UIUtil.SetActive(m_wrapWeapon, true);
				
				UIUtil.UITexture_SetTexture(m_gachaBoxLeft,  gachaBoxSpritesLeft [topMonster.GetRarity() - 1]);
				UIUtil.UITexture_SetTexture(m_gachaBoxRight, gachaBoxSpritesRight[topMonster.GetRarity() - 1]);
				UIUtil.UITexture_SetTexture(m_gachaBoxTop,   gachaBoxSpritesTop  [topMonster.GetRarity() - 1]);
				
				UIUtil.SetActive(m_seasonalButton, false);
				UIUtil.SetActive(m_seasonalIconDouble, false);
				
				// The weapon's name and skill both come from its last growth record, and its
				// attribute sprite is set with 0 as the sub-attribute.
				WeaponMasterCache weaponMaster = WeaponManager.Instance.GetWeaponMaster(topMonster.monsterId);
				WeaponGrowthMasterCache tmpWeaponGrouth = weaponMaster != null ? WeaponManager.Instance.GetWeaponGrowthMasterLast(weaponMaster.WpnId) : null;
				if (weaponMaster != null && tmpWeaponGrouth != null)
				{
					UIUtil.SetText(V_MONSTERNAME, tmpWeaponGrouth.WpnName);
					MonsterManager.SetAttributeSprite(weaponMaster.Attribute , attributWeapon , 0 , m_subAttributeWeapon);
				}
				
				if (tmpWeaponGrouth != null)
				{
					WeaponActionSkillMasterCache weaponActionSkillMaster = tmpWeaponGrouth.SkillMaster;
					WeaponManager.SetSkillIconTexture(weaponActionSkillMaster, m_skillIcon, m_skillIconText);
					if (m_skillPattern != null)
					{
						m_skillPattern.SetSkillPatternForWeapon(weaponActionSkillMaster);
					}
				}

				//-- 2015014追加 ★装備条件の対応
				// 部族・属性だけ条件IDが異なるのでここで表示を調整する
				UIUtil.SetActive (m_weaponConditionTribe, false);
				// All condition icons start hidden, so a previous weapon's condition doesn't
				// linger; without weapon master data, none is shown.
				UIUtil.SetActive (m_weaponConditionAttr, false);
				UIUtil.SetActive (m_weaponConditionMonster, false);
				if (weaponMaster == null)
				{
					break;
				}
				// A positive monster category ties the weapon to one monster line. The icon shows
				// the user's own monster of that category; otherwise it shows the master entry
				// with the highest evolution step, and the first such entry wins a tie.
				if (weaponMaster.MonsterCategoryId > 0) {
					UIUtil.SetActive (m_weaponConditionMonster, true);
					MonsterManager.SetTribeTexture (weaponMaster.EquipValue, m_weaponConditionTribe);
					userMonsterData userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(weaponMaster.MonsterCategoryId);
					int monsterId = 0;
					if (userMonster == null) {
						List<monsterMasterData> monsterMasterList = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(weaponMaster.MonsterCategoryId);
						int step = 0;
						foreach (monsterMasterData categoryMaster in monsterMasterList) {
							if (step < categoryMaster.EvolutionStep) {
								step = categoryMaster.EvolutionStep;
								monsterId = categoryMaster.MonsterId;
							}
						}
					} else {
						monsterId = userMonster.MonsterId;
					}
					// The icon and label are set only when a monster id was found.
					if (monsterId > 0)
					{
						MonsterManager.SetMonsterIconTexture (monsterId, m_weaponConditionMonsterIcon);
						UIUtil.LocalizeLabel (m_weaponConditionText, "WEAPON_DESIGNATED");
					}
				} else {
					// Otherwise, equip type 3 shows a tribe icon and type 4 an attribute sprite
					// named from EquipValue. The label key is built from the type, for example
					// WEAPON_EQUIP_TYPE_3.
					switch (weaponMaster.EquipType) {
					case 3:
						UIUtil.SetActive (m_weaponConditionTribe, true);
						MonsterManager.SetTribeTexture (weaponMaster.EquipValue, m_weaponConditionTribe);
						break;
					case 4:
						UIUtil.SetActive (m_weaponConditionAttr, true);
						UIUtil.SetSprite (m_weaponConditionAttr, "MonsterAttribute_" + weaponMaster.EquipValue);
						break;
					}
					UIUtil.LocalizeLabel (m_weaponConditionText, string.Format ("WEAPON_EQUIP_TYPE_{0}", weaponMaster.EquipType));
				}
				break;
			}
		}
		
		/// <summary>
		/// 詳細押下可能
		/// </summary>
		/// <param name="p"></param>
		void UnlockButton(Dictionary<string, object> p)
		{
			// Close callback for every modal opened from this panel; it releases the lock taken
			// before the modal opened.
			if (m_screenGachaTop != null)
			{
				m_screenGachaTop.IsBtnLock = false;
			}
		}
		
		/// <summary>
		/// シーズナル
		/// </summary>
		public void OnPushSeasonalInfo()
		{
			// Does nothing without master data for the centred entry, or while the lock is set.
			// The page URL is the seasonal info base with the monster's category id appended.
			monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(m_nowGachaTopMonster.monsterId);
			if (monsterMaster == null)
			{
				return;
			}
			
			if (m_screenGachaTop.IsBtnLock)
			{
				return;
			}
			
			m_screenGachaTop.IsBtnLock = true;
			
			Dictionary<string , object> modalInfo = new Dictionary<string , object>();
			modalInfo.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_SEASONAL_INFO) + monsterMaster.MonsterCategoryId);
			modalInfo.Add("title", UIManager.LocalizeKey("SEASONAL_EVENT_NOTICE"));
			UIManager.ShowModal("ModalWebWindow" , modalInfo , UnlockButton);
		}
		
		/// <summary>
		/// ★セット情報
		/// </summary>
		public void OnPushWeaponSet()
		{
			if (m_screenGachaTop.IsBtnLock)
			{
				return;
			}
			m_screenGachaTop.IsBtnLock = true;
			
			Dictionary<string, object> modalMap = new Dictionary<string, object>();
			// Passes the centred entry and the gacha theme id to the set list popup.
			modalMap.Add("gachaMonster", m_nowGachaTopMonster);
			modalMap.Add("gachaIndex", m_gachaThemeId);
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false);
			UIManager.ShowModal("PopupGachaSetList", modalMap, UnlockButton);
		}
		
		/// <summary>
		/// 動画再生
		/// </summary>
		public void OnPushPlayMovie()
		{
			if (m_screenGachaTop.IsBtnLock)
			{
				return;
			}
			string movieUrl = m_nowGachaTopMonster.movieUrl;
			if (movieUrl == null)
			{
				return;
			}
			if (movieUrl.Length <= 0)
			{
				return;
			}
			m_screenGachaTop.IsBtnLock = true;
			
			// Addresses containing .mp4 play in the full-screen in-app player, and any other
			// address goes to Application.OpenURL. The lock is released as soon as either call
			// returns.
			if (movieUrl.Contains(".mp4"))
			{
				MoviePlayer.PlayMovie("http", movieUrl, null, null, null, MoviePlayer.SCREEN_MODE.FULL);
			}
			else
			{
				Application.OpenURL(movieUrl);
			}
			m_screenGachaTop.IsBtnLock = false;
		}
		
		/// <summary>
		/// ガチャヘルプ画面へ
		/// </summary>
		public void OnPushHelp()
		{
			if (m_screenGachaTop.IsBtnLock)
			{
				return;
			}
			m_screenGachaTop.IsBtnLock = true;
			
			Dictionary<string, object> modalInfo = new Dictionary<string, object>();
			// m_helpIndex is the position found in SetupAll; the help button is active only when
			// it is 0 or more.
			modalInfo.Add("index", m_helpIndex);
			modalInfo.Add("noDelay", true);
			modalInfo.Add("fromGacha", true);
			
			UIManager.ShowModal("PopupNewsInfo", modalInfo, UnlockButton);
			masterDataManager.Instance.loginBonus = 0;
		}
		
		//=================================================================
		// 各処理への入口
		//–-----------------------------------------------------------------

		/// <summary>
		/// モンスター演出用のズブをON
		/// </summary>
		public void PlayMonsterHaloEffect()
		{
			// Shows the centred slot's image again, which PlayDisableRareRainbowMonsterAnim hides
			// for rare-rainbow entries.
			UIUtil.SetActive(picupMonsterList[CurrentIndex].Image, true);
		}
		
		/// <summary>
		/// モンスター演出用のズブをOFF
		/// </summary>
		public void StopMonsterHaloEffect()
		{
			// Uses the rarity pair set by Move or SetUpPicupMonster.
			m_screenGachaTop.FadeOutGachaRareBg(m_nowMonsterRare, m_prevMonsterRare);
			m_screenGachaTop.ShowHaloEffect(m_nowMonsterRare);
		}

		/// <summary>
		///  UIに表示するデータを現在と以前のモンスター情報で更新
		/// </summary>
		public void UpdateMonsterUIData()
		{
				// Refreshes the status panel from m_nowGachaTopMonster, which Move changes without
				// refreshing. It then restarts the disco lights and fades in the background for
				// the new rarity pair.
				SetupTopItem(m_nowGachaTopMonster);
				// ディスコライト表示開始
			m_screenGachaTop.ShowDiscoLights(m_nowMonsterRare, m_prevMonsterRare);
			m_screenGachaTop.FadeInGachaRareBg(m_nowMonsterRare, m_prevMonsterRare);
		}

		/// <summary>
		/// レアレインボー1枚目のスクロール中のSE再生
		/// </summary>
		public void PlaySE_RareRainbowMonsterMove()
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_MOVE_RARE_RAINBOW);
		}
		
		/// <summary>
		/// レアレインボー1枚目のスクロール着地時のSE再生
		/// </summary>
		public void PlaySE_RareRainbowMonsterArrival()
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_ARRIVAL_RARE_RAINBOW);
		}

		/// <summary>
		/// モンスターをレアレインボー演出再生
		/// </summary>
		public void PlayMonsterRareRainbowAnim()
		{
			// Returns when the list doesn't yet hold the centred slot, for example before
			// LoadPicupMonster has run.
			if (picupMonsterList == null || picupMonsterList.Count <= CurrentIndex)
			{
				return;
			}
			picupMonsterList[CurrentIndex].PlayMonsterRareRainbowAnim();
		}
		
		/// <summary>
		/// スクロールアニメ再生中にレア6にだけ存在するモンスター画像を無効化
		/// </summary>
		public void PlayDisableRareRainbowMonsterAnim()
		{
			// Below rarity 6 the image stays visible. At 6 or more it is made transparent and
			// hidden until PlayMonsterHaloEffect shows it again.
			int rarity = m_nowGachaTopMonster.GetRarity();
			if (rarity >= RARITY_RARE_RAINBOW)
			{
				picupMonsterList[CurrentIndex].Image.alpha = 0;
				UIUtil.SetActive(picupMonsterList[CurrentIndex].Image, false);
			}
		}
		//=================================================================

		public void UpdateMonsterData()
		{
			// Refreshes all three slots, passing true where the other callers pass whether the
			// gacha is not a collaboration.
			for (int i = 0; i < picupMonsterList.Count; i++)
			{
				picupMonsterList[i].SetUpMonsterData(true);
			}
		}
}
