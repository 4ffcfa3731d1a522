/*
 * Shows one championship battle history entry. Initialize reads the ChampionshipBattleHistory
 * under "histInfo", and SetHistData fills the opponent name, lead monster, title, name frame,
 * match time, win or lose markers with the coin change, class icon and coin image. OnPush opens
 * the opponent's party detail, or an error message when the stored party has no monsters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ListPartChampionshipHistory : UICommonWidget
{
	[SerializeField] private MonsterIconLight	m_iconLight		= null;		// モンスターのアイコン.
	[SerializeField] private UILabel			m_UserNameLabel	= null;		// 汎用ラベルパーツ.
	[SerializeField] private UILabel			m_TitleNameLabel= null;        // 称号
	[SerializeField] private UILabel            m_DateLabel     = null;		//  日付詳細
	[SerializeField] private GameObject         m_WinObj        = null;     // 勝ち
	[SerializeField] private GameObject         m_LoseObj       = null;     // 負け
	[SerializeField] private UILabel			m_CoinNumWin	= null;		//  勝ったときのコインの数
	[SerializeField] private UILabel			m_CoinNumLose	= null;		//  負けた時のコインの数
	[SerializeField] private UISprite           m_TitleSprite   = null;		//  称号画像
	[SerializeField] private UITexture m_EventTitleTexture	= null;
	[SerializeField] private UITexture m_MonsterTitleTexture = null;
	[SerializeField] private UITexture m_FreeTitleTexture	= null;
	[SerializeField] private UISprite			ArenaClassSprite = null;	// バトルクラス.
	[SerializeField] private UISprite			m_FrameSprite	= null; // フレーム
	[SerializeField] private UITexture           m_coin          = null;     // コイン

	private ChampionshipBattleHistory		m_battleHist	= null; // 表示しているデータ(世冒仕様).


	//-----------------------------------------------.
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// With no history the row keeps its prefab content and SetHistData is skipped.
		m_battleHist = UIUtil.GetData<ChampionshipBattleHistory>(data, "histInfo", null);

		if (m_battleHist == null)
		{
			// やばい
			return;
		}

		SetHistData();
	}

	private void SetHistData()
	{
		// 名前 コイン差分 称号, 自分のレベル, ジョブアイコン, コスト
		m_UserNameLabel.text = m_battleHist.m_targetName;
		m_iconLight.SetMonster(m_battleHist.m_targetMonster);

		// ユーザの称号区分取得
		UserTitle.SetupTitle(m_TitleNameLabel, m_TitleSprite, m_MonsterTitleTexture, m_battleHist.m_titleId, false, m_EventTitleTexture, m_FreeTitleTexture);

		// ユーザーのフレーム画像を設定する
		m_FrameSprite.spriteName = UserFrame.GetNameFrameSprite(m_battleHist.m_frameId);

		// 試合日時を設定.
		m_DateLabel.text = GlobalTime.GetLocalDateFromUnixTimestamp(m_battleHist.m_createUxTime).ToString("MM/dd HH:mm");

		// 勝ち負け
		SetWinLoseObj(m_battleHist.m_result == 1);

		// ジョブ
		PvPUserClassInfo.SetupClassIcon(ArenaClassSprite, m_battleHist.m_targetArenaClassId);
		
		// A coin id that is 0 or negative falls back to item id 3.
		int coinId = 3;
		if (m_battleHist.m_CoinId > 0)
		{
			coinId = m_battleHist.m_CoinId;
		}
		AssetManager.SetItemTexture(coinId, m_coin);
	}

	private void SetWinLoseObj(bool _isWin)
	{
		UIUtil.SetActive(m_WinObj, _isWin);
		UIUtil.SetActive(m_LoseObj, !_isWin);
		UIUtil.SetActive(m_CoinNumWin.gameObject, _isWin);
		UIUtil.SetActive(m_CoinNumLose.gameObject, !_isWin);

		if (_isWin)
		{
			// A win prefixes "+" (AddPt 5 shows "+5"), while a loss shows AddPt as stored, with no
			// sign added.
			m_CoinNumWin.text  = "+" + m_battleHist.AddPt.ToString();
		}
		else
		{
			m_CoinNumLose.text = m_battleHist.AddPt.ToString();
		}
	}

	public void OnPush()
	{
		// Reads m_battleHist directly, so it relies on Initialize having received history data.
		if (m_battleHist.MonsterList == null || m_battleHist.MonsterList.Count == 0)
		{
			// ダメ
			Dictionary<string, object> errorData = new Dictionary<string, object>
			{
				{"Title", 	UIManager.LocalizeTitleKey("ERROR_ENEMY_PARTY")				},
				{"Message",	UIManager.LocalizeKey("ERROR_ENEMY_PARTY")					}
			};
			UIManager.ShowModal("ModalMessage", errorData);

			return;
		}

		// モンスターのパーティーを表示する
		Dictionary<string,object> partyDetailData = new Dictionary<string, object>
		{
			{"userId", 				m_battleHist.m_userId},
			{"MonsterDataList", 	m_battleHist.MonsterList },
			{"ArtifactDataList",	m_battleHist.ArtifactList },
			{"WeaponDataList",		m_battleHist.WeaponList },
			{"RoundType", 			(PvPInfomation.RoundType) m_battleHist.RoundType },
			{PopupPartyDetail.KEY_ARTIFACT_CON, true }
		};

		// The stored RoundType is cast to the enum for the popup, and KEY_ARTIFACT_CON is always
		// set to true.
		UIManager.ShowModal("PopupPartyDetail", partyDetailData);
	}
}
