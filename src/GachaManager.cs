/*
 * Runs the gacha (random draw) flow as one persistent singleton. ConfirmGacha works out the
 * player's balance for the chosen gacha, skips straight to RunGacha when the cost is zero, and
 * shows a shortage or shop dialog when the balance is too low; otherwise it opens a confirmation
 * dialog. RunGacha saves a resume marker, keeps the gacha, count and cost in fields, and sends the
 * play request. gachaPlaySuccess or gachaPlayError then reads and clears those fields, because the
 * API callbacks take no arguments. The caller's callback lives in m_cb and is reached from the
 * dialogs, the shop and the master-data reload handlers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static helpers here reach the live object through Singleton&lt;GachaManager&gt;.Instance, so
/// they depend on the instance set up in Awake.
/// </summary>
public class GachaManager : Singleton<GachaManager>
{
	//--------ここから定数---------------

	// チョイスレア抽選の風船演出時間
	public const float BALLOON_FADE_SPAN = 3.2f;
	public const float BALLOON_FADE_TIME = 0.2f;

	//--------ここから変数---------------

	// ガチャ実行時一時保存
	private GachaList m_playingGachaList;
	/// <summary>
	/// Hold the request between RunGacha and its result handlers, so only one play can be in flight
	/// at a time.
	/// </summary>
	private int m_playingCount;
	private int m_playingCost;

	// 課金ダイアログ用
	private System.Action<Dictionary<string, object>> m_cb;

	// Use this for initialization
	private void Awake() {
		// A second copy removes only this component, not its GameObject, and skips initialisation.
		if( this != Instance ) {
			Debug.LogError( "GachaManager Awake DoubleInstance" );
			Destroy( this );
			return;
		}
		// Keeps the manager across scene loads, so m_cb and the in-flight fields survive the
		// screen change in gachaPlaySuccess.
		DontDestroyOnLoad( gameObject );

		Init();
	}

	/// <summary>
	/// 初期化。
	/// </summary>
	public void Init() {
		m_cb = null;
	}

	/// <summary>
	/// ガチャ実行確認
	/// </summary>
	public void ConfirmGacha( int gachaThemeId, int playCount, int runTotalCost, System.Action<Dictionary<string, object>> cb ) {
		System.Action ErrorCB;

		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_OK );
		int gameMoney = masterDataManager.Instance.userDataInfo.Gamemoney;
		int starPiece = masterDataManager.Instance.userDataInfo.StarPiece;
		GachaList gachaList = null;
		// Each call replaces the stored callback, and the dialog lambdas below read the field when
		// they fire, so a newer ConfirmGacha call also redirects dialogs that are still open.
		m_cb = cb;

		// 回数ガチャとフレンドガチャのチェック
		bool isShortCoin = false;
		bool isShortCrystal = false;
		// The silver-card bonus sets isShortCoin and the gold-card bonus sets isShortCrystal, each
		// only when the bonus is active for this gacha id.
		UserBonusItem bonus = masterDataManager.Instance.userEtcData.GetBonusItem( UserBonusItem.BONUS_ITEM.SILVER_CARD );
		if( bonus != null ) {
			isShortCoin = bonus.isActiveGacha( gachaThemeId );
		}
		bonus = masterDataManager.Instance.userEtcData.GetBonusItem( UserBonusItem.BONUS_ITEM.GOLD_CARD );
		if( bonus != null ) {
			isShortCrystal = bonus.isActiveGacha( gachaThemeId );
		}

		if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( gachaThemeId ) ) {
			gachaList = masterDataManager.Instance.gachaData.gachaLists[ gachaThemeId ];
		} else {
			// 無いケースはないはず
			if( m_cb != null ) {
				// An unknown gacha id ends the flow at once with a null result.
				m_cb( null );
			}
			return;
		}

		switch( gachaList.GachaType ) {
		case GachaData.GachaCategory.Ticket:	// チケット化している
			// For ticket gachas the balance is the count of the item whose id is PriceType, not a
			// currency.
			gameMoney = masterDataManager.Instance.userDataInfo.GetItemCount( gachaList.PriceType );
			break;
		default:	// 支払にスターピースが使えるタイプ
			if( gachaList.PriceType == 1 ) {
				gameMoney = starPiece;
			}
			break;
		}

		// フレンドガチャ確認
		if( ( gachaList.GachaType != GachaData.GachaCategory.Ticket ) && ( gachaList.PriceType == 1 ) && ( playCount <= 1 ) && isShortCoin ) {
			// フレンドガチャでコインの単発ガチャは0ルビー
			runTotalCost = 0;
		}

		// 0ルビー確認
		if( runTotalCost == 0 ) {
			// 0ルビーガチャは不足判定はせずにガチャ実行
			RunGacha( gachaThemeId, playCount, runTotalCost );
			return;
		}

		// 不足判定
		if( gameMoney < runTotalCost ) {
			// ゲーム内通貨の種類毎で分岐
			if( gachaList.GachaType == GachaData.GachaCategory.Ticket ) {
				// チケットガチャはクリスタリカバリーに遷移できない
				ItemTable.ItemData item = MasterDataAssets.GetItemData( gachaList.PriceType );
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add( "Title", UIUtil.Format( UIManager.LocalizeTitleKey( "GACHA_TICKET_SHORTAGE" ), item.Name ) );
				dic.Add( "Message", UIUtil.Format( UIManager.LocalizeKey( "GACHA_TICKET_SHORTAGE" ), item.Name ) );
				UIManager.ShowModal( "ModalMessage", dic, delegate( Dictionary<string, object> ret ) {
					if( m_cb != null ) {
						m_cb( ret );
					}
				}, false );
			} else {
				switch( gachaList.PriceType ) {
				case 1:	// クリスタル
					// フレンドガチャで不足しているなら通常ガチャ確認へ
					if( ( ( playCount > 1 ) && masterDataManager.Instance.gachaData.GoldCardPopup && !isShortCrystal )
						|| ( ( playCount <= 1 ) && masterDataManager.Instance.gachaData.SilverCardPopup && !isShortCoin ) ) {
						// 通常の10連ガチャはスターピース優先消費使用で不足表示
						ErrorCB = delegate() {
							// ダイアログ側の処理完了後のコールバック
							if( m_cb != null ) {
								m_cb( null );
							}
						};
						Dictionary<string, object> args = new Dictionary<string, object>();
						args.Add( "s_GachaId", gachaThemeId );
						args.Add( "ErrorCB", ErrorCB );
						args.Add( "playNum", playCount );
						args.Add( "goldCard", isShortCrystal );
						args.Add( "silverCard", isShortCoin );
						args.Add( "isShortCrystal", true );
						if( TutorialManager.NeedCmGacha() ) {
							args.Add( "cmGacha", true );	// チュートリアル用
						}
						// Passes the callback value stored at this moment, not a lambda, so this
						// dialog keeps it even if m_cb is later replaced.
						UIManager.ShowModal( "PopupGachaConfirm", args, m_cb, false );
					} else {
						// クリスタルガチャ以外は通常ガチャ確認ダイアログで不足表示
						Dictionary<string, object> dic = new Dictionary<string, object>();
						dic.Add( "Title", UIManager.LocalizeKey("ERROR_CRYSTAL") );
						
						dic.Add( "Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1") );
						dic.Add( "Layout", ModalMessage.Layout.TWO_BUTTON );
						System.Action cbAction = delegate(){
							// ダイアログ側の処理完了後のコールバック
							if( m_cb != null ) {
								m_cb( null );
							}
						};
						UIManager.ShowModal( "ModalMessage", dic, delegate( Dictionary<string, object> param ) {
							string response = (string)param[ "Response" ];
							if( response.Equals( "success" ) ) {
								int nRuby = runTotalCost;
								// The full runTotalCost is handed to the shop as the amount, and
								// cbAction is passed for both of the shop's callbacks so either
								// one ends in m_cb(null).
								ShopManager.OpenShop( PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, cbAction, cbAction, null, false, true, ShopManager.FromWhrere.NONE, nRuby );
							} else {
								// ダイアログ側の処理完了後のコールバック
								if( m_cb != null ) {
									m_cb( null );
								}
							}
						}, false );
					}
					break;
				case 2:	// マナ
					// クリスタルガチャ以外はAPポップアップ
					{
						Dictionary<string, object> dic = new Dictionary<string, object>();
						dic.Add( "Title", UIManager.LocalizeKey( "REQUIRE_MANA_TITLE", "マナが不足しています" ) );
						dic.Add( "Message", UIManager.LocalizeKey( "QUEST_ITEM_EMPTY_GOTO_SHOP", "SHOPへ移動しますか？" ) );
						dic.Add( "Layout", ModalMessage.Layout.TWO_BUTTON );
						System.Action cbAction = delegate(){
							// ダイアログ側の処理完了後のコールバック
							if( m_cb != null ) {
								m_cb( null );
							}
						};
						UIManager.ShowModal( "ModalMessage", dic, delegate( Dictionary<string, object> param ) {
							if ( param.ContainsKey( "Response" ) && (string)param[ "Response" ] == "success" ) {
								// The total cost is passed as is; the balance is not subtracted.
								int recover = runTotalCost;		// 足りない分の数をこちらで計算
								ShopManager.OpenShop( PopupShop.SHOP_LIST_TYPE.MANASHOP, false, cbAction, cbAction, null, false, false, ShopManager.FromWhrere.NONE, recover );
							}
							// Unlike the branch above, m_cb receives the dialog result whichever
							// button was pressed, and this happens even when the shop is opened.
							if( m_cb != null ) {
								m_cb( param );
							}
						}, false );
					}
					break;
				// Any other price type shows no dialog and never calls m_cb.
				default:
					break;
				}
			}
			return;			// 問い合わせ終了
		}

		// チュートリアル会話進行
		if( TutorialManager.Instance.IsTutorial ) {
			// Moves the tutorial to its next step before the confirmation dialog opens.
			TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_GACHA_4;
			TutorialManager.Instance.StopIdle();
		}

		if( gachaList.GachaType == GachaData.GachaCategory.Ticket ) {
			// チケット利用確認画面へ
			Dictionary<string, object> args = new Dictionary<string, object>();
			List<WorldStageRequirementItem> itemReqList = new List<WorldStageRequirementItem>();
			// Describes the ticket as a required item: the item id from PriceType, with
			// runTotalCost as the quantity.
			itemReqList.Add( new WorldStageRequirementItem( 1, 11, gachaList.PriceType, runTotalCost,0 ) );
			args.Add( "UseItemList", itemReqList );
			args.Add( "Title", gachaList.GachaName );
			args.Add( "UseItemName", true );
			string msg = string.Empty;
			// Picks one of three message templates; the anything-gacha template takes only the
			// play count, while the other two take MinRare, MaxRare and the play count, in that
			// order.
			if( gachaList.IsSetting( GachaList.GachaSettings.IS_ANYTHING_GACHA ) == true ) {
				msg = UIManager.LocalizeKey( "GACHA_POPUPMESSAGE_ANITHING" );
				msg = string.Format( msg, playCount );
			} else if ( gachaList.IsSetting(GachaList.GachaSettings.IS_WEAPON_ONLY_GACHA) == true) {

				msg = UIManager.LocalizeKey("GACHA_POPUPMESSAGE_WEAPON_ONLY");
				msg = string.Format(msg, gachaList.MinRare, gachaList.MaxRare, playCount);
				
			} else {

				msg = UIManager.LocalizeKey( "GACHA_POPUPMESSAGE" );
				msg = string.Format( msg, gachaList.MinRare, gachaList.MaxRare, playCount );
			}
			// Removes the newlines from the localised text so the subtitle fits on a single line.
			msg = msg.Replace( "\n", string.Empty );
			args.Add( "TitleSub", msg );
			args.Add( "s_GachaId", gachaThemeId );
			args.Add( "playNum", playCount );
			UIManager.ShowModal( "PopupUseTicketConfirm", args, delegate(Dictionary<string, object> x) {
				// ダイアログ側の処理完了後のコールバック
				if( m_cb != null ) {
					m_cb( x );
				}
			}, false );
		} else {
			ErrorCB = delegate() {
				// ダイアログ側の処理完了後のコールバック
				if( m_cb != null ) {
					m_cb( null );
				}
			};
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add( "s_GachaId", gachaThemeId );
			args.Add( "ErrorCB", ErrorCB );
			args.Add( "playNum", playCount );
			if( TutorialManager.NeedCmGacha() ) {
				args.Add( "cmGacha", true );	// チュートリアル用
			}
			// Exactly one of silverCard and goldCard is sent, chosen by whether this is a single
			// play or a multi-play.
			if( playCount <= 1 ) {
				args.Add( "silverCard", isShortCoin );
			}
			if( playCount > 1 ) {
				args.Add( "goldCard", isShortCrystal );
			}
			UIManager.ShowModal( "PopupGachaConfirm", args, delegate(Dictionary<string, object> x) {
				// ダイアログ側の処理完了後のコールバック
				if( m_cb != null ) {
					m_cb( x );
				}
			}, false );
		}
	}

	/// <summary>
	/// ガチャ実行（ガチャ演出画面へ遷移する）
	/// </summary>
	/// <param name="gachaThemeId">ガチャID</param>
	/// <param name="playCount">実行数</param>
	/// <param name="runTotalCost">総消費数</param>
	public void RunGacha( int gachaThemeId, int playCount, int runTotalCost ) {
		GachaList gachaList = null;

		if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( gachaThemeId ) ) {
			gachaList = masterDataManager.Instance.gachaData.gachaLists[ gachaThemeId ];
		} else {
			// An unknown id returns silently, and m_cb is not called.
			return;
		}
			
		APIAccessParameter param = new APIAccessParameter();
		param.m_nGachaId = gachaThemeId;
		param.m_nGachaPlayNum = playCount;
		param.m_naCampaignList = gachaList.campaignIds;
		param.m_cost = runTotalCost;

		param.m_parameterDictionary = new Dictionary<string, object>();

		// Movie and step-up settings add their own request parameters; a gacha with neither
		// setting sends an empty dictionary.
		if( gachaList.IsSetting( GachaList.GachaSettings.IS_MOVIE_GACHA ) == true ) {
			param.m_parameterDictionary.Add( "termId", gachaList.TermId );
			param.m_parameterDictionary.Add( "movieType", 1 );
		}

		if( gachaList.IsSetting( GachaList.GachaSettings.IS_STEPUP_GACHA ) == true ) {
			param.m_parameterDictionary.Add( "isStepupGacha", true );
		}

		// The theme id and a Resume marker are written to disk before the request is sent.
		LocalQuestMgr.Add_OtherSaveData( "GachaThemeId",gachaThemeId );
		LocalQuestMgr.Add_OtherSaveData( "GachaResult", "Resume", true );
		LocalQuestMgr.Save_OhterFileData();
		
		m_playingGachaList = gachaList;
		m_playingCount = playCount;
		m_playingCost = runTotalCost;
		
		// The result handlers are named by string and looked up on this object, which is why they
		// can stay private.
		APIAgent.Instance.Access( APIAccessId.ID.GACHA_PLAY, this, "gachaPlaySuccess", "gachaPlayError", param );
	}
	
	/// <summary>
	/// ガチャ成功時の処理
	/// </summary>
	private void gachaPlaySuccess() {
		// A success without a recorded play is logged and ignored.
		if( m_playingGachaList == null ) {
			Debug.LogError( "gachaList is null" );
			return;
		}

		if( m_playingGachaList != null ) {
			// Applies to gachas whose price type is not 1 and that are not tickets; the cost is
			// subtracted from the client's pending mana.
			if( ( m_playingGachaList.PriceType != 1 ) && ( m_playingGachaList.GachaType != GachaData.GachaCategory.Ticket ) ) {
				// ここでクライアント側のコイン状態をプレーン表示と合わせる。レスポンスにマナ自体は帰ってこない
				Singleton<StageResultManager>.Instance.AddPreMana( -m_playingCost );
			}
		}

		if ( TutorialManager.NeedCmGacha() ) {
			// チュートリアル用レアガチャ実行済みメッセージ送信
			TutorialManager.Instance.SetDoneGacha20Balloon();

			TutorialManager.Instance.SetGachaSubStatus();
		}

		Dictionary<string, object> transitionData = new Dictionary<string, object>();
		transitionData.Add( "GachaIndex", m_playingGachaList.GachaThemeId );
		transitionData.Add( "GachaHeaderId", m_playingGachaList.GachaHeaderId );
		transitionData.Add( "playNum", m_playingCount );
		// The rarity range is sent only when both bounds are positive.
		if( m_playingGachaList.MinRare > 0 && m_playingGachaList.MaxRare > 0 ) {
			// ピックアップガチャ演出のレア度取得用
			transitionData.Add( "MinRare", m_playingGachaList.MinRare );
			transitionData.Add( "MaxRare", m_playingGachaList.MaxRare );
		}
		transitionData.Add( "CallBy", "GACHATOP" );
		transitionData.Add( "GachaList", m_playingGachaList );
		// Example: three plays with OriginalPrice 50 give a Price of 150, while exactly 10 plays
		// use the separate OriginalPrice10 value.
		if( m_playingCount == 10 ) {
			// １０連だったらバラ売り価格から計算
			transitionData.Add( "Price", m_playingGachaList.OriginalPrice10 );
		} else {
			// 単発～数回分だったらそのままかける
			transitionData.Add( "Price", m_playingGachaList.OriginalPrice * m_playingCount );
		}
		
		UIManager.ChangeScreen( "ScreenGachaMachine", transitionData, null, false );
		// Clears the stored play only after the screen change, because the transition data above
		// reads it.
		m_playingGachaList = null;
		m_playingCount = 0;
		m_playingCost = 0;
	}

	/// <summary>
	/// ガチャ失敗時の処理
	/// </summary>
	private void gachaPlayError() {
		// ガチャで再データ格納のときは、ガチャショップ消す
		GameObject obj = GameObject.Find( "ShopResult" );
		// If a shop result window is open, it is set to close on an outside touch again.
		if( obj != null ) {
			UIWindow win = obj.GetComponent<ShopResult>().Parent;
			if( win != null ) {
				win.CloseOnOutsideTouch = true;
			}
		}

		// Only when the gacha data is flagged for reload are both save files removed and the
		// information list fetched again; otherwise this handler just clears state and does not
		// call m_cb.
		if ( masterDataManager.Instance.gachaData.isDataReload) {
			// マスタバージョンチェックしてなんかおかしかったら
			LocalQuestMgr.DeleteOtherDataFile();		// プレー中だったらよろしくないのでセーブがあっても破棄する
			LocalQuestMgr.DeleteFileByName("GachaResult");	// プレー中だったらよろしくないのでセーブがあっても破棄する

			UIManager.ShowOverlay("SpinnerBottomLeft");
			APIAgent.Instance.Access( APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "ReloadSuccess", "ReloadError" );
		}
		m_playingGachaList = null;
		m_playingCount = 0;
		m_playingCost = 0;
	}

	/// <summary>
	/// マスタリロード後のアクセス
	/// </summary>
	private void ReloadSuccess() {
		// Both reload outcomes close the spinner and end the flow with a null result.
		UIManager.CloseOverlay( "SpinnerBottomLeft" );
		if( m_cb != null ) {
			m_cb( null );
		}
	}

	/// <summary>
	/// マスタリロード失敗時の処理
	/// </summary>
	private void ReloadError() {
		UIManager.CloseOverlay( "SpinnerBottomLeft" );
		if( m_cb != null ) {
			m_cb( null );
		}
	}

	/// <summary>
	/// 初回ガチャかどうかチェック
	/// </summary>
	/// <returns><c>true</c>, if newbie ticket gacha, <c>false</c> otherwise.</returns>
	/// <param name="gachaList">Gacha list.</param>
	public static bool CheckNewbieTicketGacha( GachaList gachaList ) {
		if ( gachaList.GachaType == GachaData.GachaCategory.NewbieTicket ) {
			return true;
		}
		// Besides the newbie category, a ticket gacha paid with item id 62 also counts as true.
		if( gachaList.GachaType == GachaData.GachaCategory.Ticket && gachaList.PriceType == 62 ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// ガチャ画面更新
	/// </summary>
	public static void ReloadScreen() {
		// Uses the singleton as the target object so the private handlers below receive the
		// result.
		APIAgent.Instance.Access( APIAccessId.ID.GACHA_GET_LIST, Singleton<GachaManager>.Instance, "ReloadScreenSuccess", "ReloadScreenFail" );
	}

	private void ReloadScreenSuccess() {
		UIManager.ChangeScreen( "ScreenGachaTop", null, null, true );
	}
	/// <summary>
	/// On failure it asks again straight away, with no delay and no limit on retries.
	/// </summary>
	private void ReloadScreenFail() {
		// もっかい送る
		ReloadScreen();
	}

	/// <summary>
	/// チケットガチャが存在するかするならヘッダーIDを取得
	/// </summary>
	public static int GetTickerGachaHeaderId() {
		// Returns -1 when the gacha data or its list is missing.
		if( Singleton<masterDataManager>.Instance.gachaData == null || Singleton<masterDataManager>.Instance.gachaData.gachaLists == null ) {
			// データ自体がない
			return -1;
		}
		// Returns the header id of the first ticket gacha in dictionary order, or -1 if there is
		// no ticket gacha.
		foreach( var gachaList in Singleton<masterDataManager>.Instance.gachaData.gachaLists ) {
			if( gachaList.Value.GachaType == GachaData.GachaCategory.Ticket ) {
				return gachaList.Value.GachaHeaderId;
			}
		}
		return -1;
	}
}
