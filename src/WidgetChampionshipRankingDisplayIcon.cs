/*
 * Fills one championship ranking icon with a player's name, score, rank and monster icon. The
 * local player and other players get separate frames and rank labels, and a prize balloon lists up
 * to two rewards for that rank in the current round. SetIconObj builds all of this from a
 * ChampionshipRankingPercentData entry and the drop info held by ChampionshipDataManager.
 * SetNoEntry instead shows the player's own marker with a "-" rank and the leader monster. The
 * remaining public methods set the position, hide the player part, or fill the border-ranking and
 * cutoff labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetChampionshipRankingDisplayIcon : UICommonWidget 
{
	/// <summary>
	/// MAX is the number of reward slots SetPrizeLabel fills, which is two.
	/// </summary>
	private enum PrizeText{
		FIRST = 0,
		SECOND,
		MAX,
	}

	[SerializeField]
	private GameObject m_playerObj = null;   //!< 選手のオブジェクト;
	/// <summary>
	/// 自身用.
	/// </summary>
	[Header("SelfObject")] 
	[SerializeField]
	UILabel m_selfScoreLabel = null;  //!< 自分のスコア

	[SerializeField]
	GameObject m_selfScoreFrame = null;   //!< 自分のスコアフレーム

	[SerializeField]
	GameObject m_selfPrizeFrame = null;   //!< 自分のプライズフレーム

	[SerializeField]
	UILabel m_myRankLabel = null;   //!< 自分のランキング

	/// <summary>
	/// 他人用.
	/// </summary>
	[Header("OtherObject")]
	[SerializeField]
	UILabel m_otherScorelabel  = null;  //!< ほかの人のスコア

	[SerializeField]
	GameObject m_otherScoreFrame  = null;//!< 他人のスコアフレーム

	[SerializeField]
	GameObject m_otherPrizeFrame = null;//!< 他人のプライズフレーム

	[SerializeField]
	UILabel m_rankLabel = null;//!< ほかの人のランキング

	/// <summary>
	/// 基本情報.
	/// </summary>
	[Header("BaseData")]
	[SerializeField]
	UILabel m_nickNameLabel = null;  //!< プレイヤー名

	[SerializeField]
	GameObject m_mySelfObj = null;    //!< 自分のマーカー

	[SerializeField]
	UITexture m_monsterTexture = null;
	[SerializeField]
	UISprite m_monsterFrame = null; 

	[SerializeField]
	UnityEngine.Animation m_balloonAnimation = null; //!< 吹き出しのアニメーション;
	[SerializeField]
	GameObject m_scoreBalloon = null;   //!< スコアの吹き出し

	[SerializeField]
	GameObject m_prizeBalloon = null;   //!< 報酬の吹き出し

	/// <summary>
	/// 報酬情報.
	/// </summary>
	[Header("RewardData")]
	[SerializeField]
	UILabel[] prizeNameLabel = null;      //!< 報酬の名前

	[SerializeField]
	UILabel[] prizeNumLabel = null;       //!< 個数 

	[SerializeField]
	UILabel prizeTitleLabel = null;      //!< 報酬タイトル;
	/// <summary>
	/// スコアの情報.
	/// </summary>
	[Header("ScoreData")]
	[SerializeField]
	GameObject m_selfTopBalloon = null;  //!< 自分だけ表示させる枠
	[SerializeField]
	UILabel m_selfTopScoreLabel = null;   //!< 自分だけ表示するスコアラベル

	/// <summary>
	/// ボーダーランキング.
	/// </summary>
	[SerializeField]
	private UILabel m_borderName = null; 			//!< ボーダー相手の名前

	[SerializeField]
	private UILabel m_borderRank = null;				//!< 順位

    [SerializeField]
    private UILabel m_cutoffLimitTime = null;              //!< 締め切りの時間.

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}
	/// <summary>
	/// アイコンオブジェクトの設定.
	/// </summary>
	/// <param name="_data">Data.</param>
	/// <param name="_isMyself">If set to <c>true</c> _is myself.</param>
	public void SetIconObj( ChampionshipRankingPercentData _data , bool _isMyself, PvPInfomation.RoundType _currentRound)
	{
		// Each call starts with the score balloon shown and the prize and self-top balloons
		// hidden; the prize balloon is shown again only if rewards are found below.
		UIUtil.SetActive( m_playerObj, true );
		UIUtil.SetActive( m_scoreBalloon,true );
		UIUtil.SetActive( m_prizeBalloon ,false);
		UIUtil.SetActive( m_selfTopBalloon,false );
		UIUtil.SetText( m_nickNameLabel, _data.nickname );
		// Both score labels get the value; the self/other branch below decides which frame is
		// visible.
		UIUtil.SetText( m_selfScoreLabel, _data.score.ToString() );
		UIUtil.SetText( m_otherScorelabel, _data.score.ToString() );
		string rankText = UIUtil.Format( UIManager.LocalizeKey("RANKING_UNIT"),_data.rank);
		if (_isMyself) {
			UIUtil.SetActive( m_myRankLabel , true);
			UIUtil.SetText(m_myRankLabel , rankText );
			UIUtil.SetActive(m_rankLabel , false);
			UIUtil.SetActive(m_selfScoreFrame , true);
			UIUtil.SetActive(m_selfPrizeFrame,true);
			UIUtil.SetActive(m_otherScoreFrame , false);
			UIUtil.SetActive(m_otherPrizeFrame , false);
		} else {
			UIUtil.SetActive( m_myRankLabel , false);
			UIUtil.SetActive(m_rankLabel , true);
			UIUtil.SetText(m_rankLabel , rankText);
			UIUtil.SetActive(m_selfScoreFrame, false);
			UIUtil.SetActive(m_selfPrizeFrame,false);
			UIUtil.SetActive(m_otherScoreFrame,true);
			UIUtil.SetActive(m_otherPrizeFrame,true);
		}
		//モンスターicon
		if (m_monsterTexture != null) {
			MonsterManager.SetMonsterIconTexture(_data.monster, m_monsterTexture);
		}
		
		//モンスター枠取得;
		int attributenum = 0;
		// The attribute stays 0 for a locked monster or missing master data, and that value
		// selects the border.
		monsterMasterData masterdata = masterDataManager.Instance.getMonsterMasterData(_data.monster.MonsterID);
		//アンロック済みかを確認;
		if( _data.monster.Unlock && masterdata != null )
		{
			attributenum = masterdata.Attribute;
		}
		//モンスターの枠;
		if (m_monsterFrame != null) {
			MonsterManager.SetMonsterBorderTexture(attributenum, m_monsterFrame);
		}

		//自分のマーカー
		UIUtil.SetActive(m_mySelfObj , _isMyself);

		//報酬情報のセット
		ChampionshipDropInfo dropdata = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipDropInfo>(APIAccessForChampionship.ManagementKey.DROPINFO);
		if( dropdata != null )
		{
			// A null list returns early and leaves the prize balloon hidden; an empty list also
			// leaves it hidden, without returning.
			List<DropItem> rewardlist = dropdata.GetDropItemList( _currentRound , _data.rank );
			if( rewardlist == null )
			{
				return;
			}
			if( rewardlist.Count  > 0 )
			{
				SetPrizeLabel( rewardlist , _data );
				//報酬がある場合は、アニメーションがなっていなかったらアニメーションをする状態にする
				if( m_balloonAnimation != null)
				{
					// The prize balloon is shown only when the balloon Animation is assigned, but
					// the labels are filled either way.
					UIUtil.SetActive(m_prizeBalloon,true);
					m_balloonAnimation.Play();
					m_balloonAnimation.wrapMode = UnityEngine.WrapMode.Loop;
				}
			}
		}
	}
	/// <summary>
	/// 報酬のラベルをセット
	/// </summary>
	/// <param name="_rewardlist">Rewardlist.</param>
	/// <param name="_data">Data.</param>
	private void SetPrizeLabel(List<DropItem> _rewardlist , ChampionshipRankingPercentData _data)
	{
		//報酬のテキストに順位をセット
		if(prizeTitleLabel != null)
		{
			prizeTitleLabel.text = UIUtil.Format( UIManager.LocalizeKey("CHAMPIONSHIP_REWARD_BALLOON_TITLE"), _data.rank);
		}

		for(int i=0; i<(int)PrizeText.MAX; i++)
		{
			// Stops at whichever is shortest: the two slots or either label array.
			if(i >= prizeNameLabel.Length || i >= prizeNumLabel.Length)
			{
				break;
			}
			if(_rewardlist != null
			   && _rewardlist.Count > i
			   && _rewardlist[i] != null)
			{
				if( prizeNameLabel[i] != null )
				{
					prizeNameLabel[i].text = AssetData.GetAssetName((int)_rewardlist[i].AssetCategory, _rewardlist[i].IconID , 1);
				}
				if( prizeNumLabel[i] != null )
				{
					// The format receives an empty string and the item count as its arguments.
					prizeNumLabel[i].text = UIUtil.Format( UIManager.LocalizeKey("REWARD_ITEM"), "" , _rewardlist[i].Num );
				}
			}else
			{
				// Slots without a reward are blanked so that text from an earlier call does not
				// remain.
				if( prizeNameLabel[i] != null )
				{
					prizeNameLabel[i].text = "";
				}
				if( prizeNumLabel[i] != null )
				{
					prizeNumLabel[i].text = "";
				}
			}
		}
	}
	/// <summary>
	/// アイコンの位置設定
	/// </summary>
	/// <param name="y">The y coordinate.</param>
	public void SetIconPosition(float y)
	{
		Util.SetLocalY( this.gameObject.transform,  y);
	}

	/// <summary>
	/// 線のみを表示させる
	/// </summary>
	public void ShowOnlyLineObj()
	{
		// Only the player part is hidden; everything else on the icon stays as it was.
		if( m_playerObj != null )
		{
			m_playerObj.SetActive(false);
		}
	}

	/// <summary>
	/// 参加していない時の表示.
	/// </summary>
	public void SetNoEntry()
	{
		UIUtil.SetActive(m_scoreBalloon,false );
		UIUtil.SetActive(m_prizeBalloon, false);
		// Shows the player marker and writes a "-" rank into the self rank label; no score or
		// prize balloon appears.
		UIUtil.SetActive(m_mySelfObj , true);
		//ランキングの表示を[-位]に変更
		UIUtil.SetText(m_myRankLabel , UIUtil.Format( UIManager.LocalizeKey("RANKING_UNIT") , "-" ));
		//モンスターicon
		if (m_monsterTexture != null) {
			//モンスターidを送らなかったら自分で設定する
			MonsterManager.SetMonsterIconTexture(masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, m_monsterTexture, 0);
		}
	}
    /// <summary>
	/// 終了時間のラベルを返す.
	/// </summary>
    /// <returns>The cut off label.</returns>
    public UILabel GetCutOffLabel()
    {
        if( m_cutoffLimitTime != null )
        {
            return m_cutoffLimitTime;
        }
        return null;
    }

	/// <summary>
	/// ボーダーランキングのオブジェクトをセットする.
	/// </summary>
	/// <param name="name">Name.</param>
	public void SetBorderNameLabel(string name)
	{
		UIUtil.SetText( m_borderName, name );
	}
	/// <summary>
	/// ボーダーランキングのオブジェクトをセットする.
	/// </summary>
	public void SetBorderRankNumLabel( int _rank )
	{
		// The rank is inserted into the localized CHAMPIONSHIP_BORDER_POP_RANK text.
		UIUtil.SetText( m_borderRank, UIUtil.Format( UIManager.LocalizeKey("CHAMPIONSHIP_BORDER_POP_RANK"), _rank ));
	}
	
}
