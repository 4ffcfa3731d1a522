/*
 * Fills one row of the grade list, which covers a category of three consecutive frame ids.
 * Initialize works out the category's first frame id and dims the category icon and label when the
 * user is still short of it. It then sets each holder's icon, complete mark, lock and next-goal
 * balloon by comparing the frame id with the user's current FrameId. OnClick_FrameDetails maps a
 * holder index back to a frame id and asks the parent list to open its details.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//=============================================================================
/**
 * 段位リストの枠1つ分のクラス
 */
//=============================================================================
public class ListPartGradeList : UICommonWidget
{
	[SerializeField] UITexture m_categoryTexture = null;
	[SerializeField] UILabel m_categoryLabel = null;

	// ３つ分のウィジットホルダ
	[SerializeField] GameObject[] m_frameHolders = null;

	[SerializeField] GameObject[] m_frameNextBalloon = null;
	[SerializeField] UILabel[] m_frameNextLabel = null;
	[SerializeField] GameObject[] m_frameCurrentArrow = null;

	[SerializeField] GameObject[] m_frameComplete = null;
	[SerializeField] GameObject[] m_frameLocked = null;
	
	[SerializeField] UITexture[] m_frameTexture = null;
	
	
	int m_frameCategory = 0;
	int m_startFrameIndex = 0;
	
	//=========================================================================
	// 親のリスト
	PopupGradeList m_parentList = null;
	
	//=========================================================================
	// 初期化
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize( data, cb );


		m_parentList = UIUtil.GetData<PopupGradeList>( data, "ParentList", null );
		m_frameCategory = UIUtil.GetData<int>(data, "Category", 1);
		// Categories are 1-based with three frames each: category 1 starts at id 1, and category 3
		// at (3 - 1) * 3 + 1 = 7. A missing "Category" entry counts as 1.
		m_startFrameIndex = (m_frameCategory - 1) * 3 + 1;
		
		
		AssetManager.SetGeneralIcon( UserFrame.GetFrameCategoryImage(m_startFrameIndex) , m_categoryTexture );


		// 現在の階級状況を取得
		int currentFrameIndex = masterDataManager.Instance.userDataInfo.FrameId;
		
		// カテゴリを達成しているかどうかでアイコンを暗くする
		if( currentFrameIndex + 1 < m_startFrameIndex )
		{
			// Dimmed when the category's first frame is more than one step past the current
			// FrameId, for example FrameId 5 with start 7.
			m_categoryTexture.color = new Color(0.5f,0.5f,0.5f,1.0f);
			m_categoryLabel.color = new Color(0.5f,0.5f,0.5f,1.0f);
		}
		else
		{
			m_categoryTexture.color = new Color(1f,1f,1f,1f);
			m_categoryLabel.color = new Color(1f,1f,1f,1f);
		}	

		// The other per-frame arrays use the same index i, so each must be at least as long as
		// m_frameHolders.
		for( int i=0 ; i<m_frameHolders.Length ; i++ )
		{
			int frameIndex = m_startFrameIndex + i;


			// フレーム情報を取得
			FrameTable.FrameData frameData = MasterDataAssets.GetFrameById( frameIndex );
			
			// フレーム情報が存在しない場合は領域を非表示に
			if( frameData == null )
			{
				// A frame id with no master data hides its holder and skips all the marks below.
				m_frameHolders[i].SetActive(false);
				continue;
			}


			// カテゴリ名を設定
			m_categoryLabel.text = frameData.FrameGradeName;
			
			// 対象フレーム情報を受信できた場合、画像にセットしてウィジットを表示
			m_frameHolders[i].SetActive(true);
			// The category label set just above is overwritten by each frame found, so it ends up
			// with the grade name of the last existing frame.
			AssetManager.SetGeneralIcon( UserFrame.GetFrameIconImage(frameIndex) , m_frameTexture[i] );


			// 達成済みチェック
			if( currentFrameIndex >= frameIndex )
			{
				// 達成済みの場合は印ウィジットをアクティブに
				m_frameComplete[i].SetActive(true);
			}
			else
			{
				// 未達成の場合は印ウィジットを非アクティブに
				m_frameComplete[i].SetActive(false);
			}
			
			m_frameCurrentArrow[i].SetActive(false);
			
			// 未達成チェック
			if( currentFrameIndex + 1 < frameIndex )
			{
				// 現在の段位ではさらに先の場合はロックウィジットを表示
				m_frameLocked[i].SetActive(true);
			}
			else
			{
				// それ以外であれば非表示に
				m_frameLocked[i].SetActive(false);
			}
			
			// With FrameId 4, frames up to 4 are complete, frame 5 alone gets the balloon, and
			// frames 6 and above are locked.
			if (currentFrameIndex + 1 == frameIndex)
			{
				// 現在の下準備状況を調べて表示する
				m_frameNextBalloon[i].SetActive(true);
						
				// 進捗情報をセットする
				int[] conditionCount = UserFrame.GetClearAndMaxCount(frameIndex);
				// The label needs both the clear count and the max count; otherwise it is emptied.
				if( conditionCount != null && conditionCount.Length >= 2 )
				{
					m_frameNextLabel[i].text = string.Format( UIManager.LocalizeKey("DEVIDE_2_VALUES") , conditionCount[0] , conditionCount[1] );
				}
				else
				{
					// とれなかった場合は空欄に
					m_frameNextLabel[i].text = string.Empty;
				}
			}
			else
			{
				m_frameNextBalloon[i].SetActive(false);
			}
		}
	}
	
	//=========================================================================
	// イベントシステム
	//=========================================================================
	//-----------------------------------------------------------------
	// 段位詳細ボタンをクリック
	public void OnClick_FrameDetails(int i)
	{
		// i is the holder index, so in category 2 (start id 4) holder 1 opens frame 5. Nothing
		// happens without a parent list.
		int frameIndex = m_startFrameIndex + i;
		
		if( m_parentList != null )
		{
			m_parentList.OpenFrameDetails( frameIndex );
		}
	}
}
