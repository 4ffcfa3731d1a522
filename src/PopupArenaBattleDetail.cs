/*
 * Shows a PvP player's name, class icons, result counts and team icons, chosen by the "Mode" entry
 * in the data. SELF_BATTLE and OTHER_BATTLE read the player or opponent data held by PvPSystem.
 * BATTLE_HISTORY reads PvPSystem's history status and deck, and takes the name from a "UserName"
 * entry. Missing data, or any other mode, hides the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupArenaBattleDetail : UIWindow
{
		/// <summary>
		/// NONE, like any value without a case, makes SetupUIByMode hide the popup.
		/// </summary>
		public enum DETAIL_MODE
		{
				NONE = 0,
				SELF_BATTLE,		// ユーザ固有
				OTHER_BATTLE,
				BATTLE_HISTORY,			// バトルの履歴
		}

		[SerializeField]
		private UISprite	BestClassIcon;
		[SerializeField]
		private UISprite	ClassIcon;
		[SerializeField]
		private UILabel		UserName;
		[SerializeField]
		private UISprite	UserNamePlate;
		[SerializeField]
		private UILabel		BestResult;
		[SerializeField]
		private UILabel		TotalBattles;
		[SerializeField]
		private UILabel		TotalWins;
		[SerializeField]
		private UILabel		TotalStraightWins;
		[SerializeField]
		private List<GameObject> MonsterIcons;

		private DETAIL_MODE Mode;
		private PvPUserData UserData;


		public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
		{
				base.Initialize (data, cb);

				if ( data != null && data.ContainsKey( "Mode" ) ) {
						// The stored value must unbox as an int; a boxed long, for example, throws
						// InvalidCastException.
						this.Mode = (DETAIL_MODE)(int)data[ "Mode" ] ;

						this.SetupUIByMode();
				} else {
						Hide(); 
				}
		}

		private void SetupUIByMode()
		{
				switch (this.Mode) {
				case DETAIL_MODE.SELF_BATTLE:
						// UserData is filled only for these two modes. The history mode reads
						// PvPSystem directly.
						this.UserData = PvPSystem.Instance.PvPPlayerData;
						this.SetupUIWithBattleDetail();
						break;
				case DETAIL_MODE.OTHER_BATTLE:
						this.UserData = PvPSystem.Instance.PvPOtherPlayerData;
						this.SetupUIWithBattleDetail();
						break;
				case DETAIL_MODE.BATTLE_HISTORY:
						this.SetupUIWihtBattleHistoryDetail();
						break;
				default:
						Hide();
						break;
				}
		}

		public override void OnFinal ()
		{
				base.OnFinal ();
		}

		private void SetupUIWithBattleDetail()
		{
				this.UserName.text = this.UserData.RankingData.nickName;
				this.UserNamePlate.spriteName = UserFrame.GetNameFrameSprite( this.UserData.RankingData.frameId );
				// Each label's text comes from a localized format string with the value in its
				// placeholder.
				this.BestResult.text = string.Format( UIManager.LocalizeKey("RANKING_UNIT"), UserData.RankingData.rank );
				this.TotalBattles.text = string.Format( UIManager.LocalizeKey("RANKING_DISP_STRAIGHT_WINS"), UserData.BattleInfo.TotalBattleCnt );
				this.TotalWins.text = string.Format( UIManager.LocalizeKey("PVP_BATTLE_HISTORY_WIN_TEXT"), UserData.BattleInfo.TotalWinCnt );
				this.TotalStraightWins.text = string.Format( UIManager.LocalizeKey("RANKING_DISP_STRAIGHT_WINS"), UserData.BattleInfo.MaxStraightWinCnt );
				this.UserData.ClassInfo.SetupOwnClassIcon(this.ClassIcon);
				PvPUserClassInfo.SetupClassIcon( this.BestClassIcon , this.UserData.ClassInfo.PvpMaxClass );

				// Icons are placed by list position, so MonsterIcons needs at least as many
				// entries as monsterDetail.
				for( int _i = 0 ; _i < this.UserData.RankingData.monsterDetail.Count ; ++_i ) {
						RankingUserMonsterDetail _userDetail = UserData.RankingData.monsterDetail[_i];
						int _mid = _userDetail.MonsterID;
						UIMonsterData _mData = MonsterManager.CreateMD_FromMID( _mid );

						// Monster ID 0 is an empty slot. It shows a blank icon and skips the
						// stats.
						if( _mid == 0 ) {
								_mData.IconState = UIMonsterData.ICON_STATE.BLANK;
						} else {
								_mData.data.Level = _userDetail.Level;
								_mData.data.Souls = _userDetail.Soul;
								_mData.data.Unlock = _userDetail.Unlock;
								_mData.IconState = UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER;
						}

						GameObject _iconPrefab = MonsterManager.LoadMonsterIconPrefab( _mData , null );
						GameObject _instance = NGUITools.AddChildWithoutInstantiate( this.MonsterIcons[_i] , _iconPrefab );
						// The collider is turned off so the icons ignore taps.
						_instance.GetComponent<BoxCollider>().enabled = false;
				}
		}
	
		private void SetupUIWihtBattleHistoryDetail()
		{
				string _usrName = string.Empty;
				// The name is empty when the data has no "UserName".
				if( m_data != null && m_data.ContainsKey( "UserName" ) ) {
						_usrName = (string)m_data[ "UserName" ];
				}

				PvPHistoryEnemyStatus _enemyStatus = PvPSystem.Instance.PvPHistoryStatus;
				this.UserName.text = _usrName; 
				this.BestResult.text = string.Format( UIManager.LocalizeKey("RANKING_UNIT"), _enemyStatus.m_classId );
				this.TotalBattles.text = string.Format( UIManager.LocalizeKey("RANKING_DISP_STRAIGHT_WINS"), _enemyStatus.m_battleCnt );
				this.TotalWins.text = string.Format( UIManager.LocalizeKey("PVP_BATTLE_HISTORY_WIN_TEXT"), _enemyStatus.m_totalWinCnt );
				this.TotalStraightWins.text = string.Format( UIManager.LocalizeKey("RANKING_DISP_STRAIGHT_WINS"), _enemyStatus.m_maxStraightWinCnt );
				// The current class icon comes from m_classId, the same value shown as the best
				// result.
				PvPUserClassInfo.SetupClassIcon( this.ClassIcon , _enemyStatus.m_classId );
				PvPUserClassInfo.SetupClassIcon( this.BestClassIcon , _enemyStatus.m_maxClassId );

				foreach (PvPEnemyHistoryDeck _enemyDeck in PvPSystem.Instance.PvPHistoryDeck) {
						UIMonsterData _mData = MonsterManager.CreateMD_FromMID (_enemyDeck.m_monsterId);

						if (_enemyDeck.m_monsterId == 0) {
								_mData.IconState = UIMonsterData.ICON_STATE.BLANK;
						} else {
								_mData.data.Level = _enemyDeck.m_level;
								_mData.data.Souls = _enemyDeck.m_souls;
								// Only the flag value 1 counts as unlocked.
								_mData.data.Unlock = (_enemyDeck.m_unlockFlg == 1);
								_mData.IconState = UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER;
						}

						GameObject _iconPrefab = MonsterManager.LoadMonsterIconPrefab (_mData, null);
						// Each icon goes into the slot named by m_deckIdx, not by loop order, so
						// entries may arrive in any order but each index must exist in
						// MonsterIcons.
						GameObject _instance = NGUITools.AddChildWithoutInstantiate (this.MonsterIcons [_enemyDeck.m_deckIdx], _iconPrefab);
						_instance.GetComponent<BoxCollider> ().enabled = false;
				}
		}
}
