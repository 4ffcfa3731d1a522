/*
 * Caches life cost entries per stage, one for each multiplay type and each with its own time
 * limit, keyed by stage ID in a lazily created dictionary alongside an optional banner message.
 * Each Stage looks up its master data once when built. It uses the master stamina cost as the
 * ceiling when choosing the cheapest entry for single or multi play, and IsDoubleType compares
 * those two choices.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldStageLifeInfo
{
	public class Stage
	{
		public class StageLifeInfo
		{
			int m_MultiPlayType;
			int m_remainingSecond = 0;
			/// <summary>
			/// Seconds since 1970-01-01 at construction; IsValid measures elapsed time from this
			/// value.
			/// </summary>
			int m_creationTimeStam = 0;
			string m_reasonMessage = string.Empty;
			int m_needLife = -1;

			public StageLifeInfo( int _lifeType )
			{
				m_MultiPlayType = _lifeType;
				
				//生成した（取得した）日時をUNIXTIMEを変換して保持
				System.TimeSpan ts = (System.DateTime.Now - new System.DateTime(1970, 1, 1));
				m_creationTimeStam = (int)ts.TotalSeconds;
			}

			public int MultiPlayType															{ get { return m_MultiPlayType; } }

			/// <summary>
			/// Write-only; it stays 0 until set, and IsValid is false while it is 0.
			/// </summary>
			public int RemainingSecond														{ set { m_remainingSecond = value; } }

			public string ReasonMessage														{ get { return m_reasonMessage; } set{ m_reasonMessage = value; } }

			public int NeedLife																{ get{ return m_needLife; } set { m_needLife = value; } }

			/// <summary>
			/// 生成した（取得した）データが有効か判定
			/// </summary>
			public bool IsValid
			{
				get
				{
					System.TimeSpan ts = (System.DateTime.Now - new System.DateTime(1970, 1, 1));
					int _uniTime = (int)ts.TotalSeconds;
					
					int _tmpTime = _uniTime - m_creationTimeStam;
					if (_tmpTime < m_remainingSecond) //JSONで取得した残り秒数となるまで　
					{
						return true;
					}
					return false;
				}
			}


		}
		
		List<StageLifeInfo> m_StageLifeInfoList;

		WorldStageMasterData m_stageMasterData;

		public Stage( int _stageID )
		{
			m_StageLifeInfoList = new List<StageLifeInfo>();
			
			m_stageID = _stageID;
			// Master data is fetched once here; the cost ceiling in both Get methods reads it.
			m_stageMasterData = masterDataManager.Instance.getWorldStageMasterData( m_stageID );
		}

		public List<StageLifeInfo> StageLifeInfoList									{ get	{ return m_StageLifeInfoList; } 
																						  set	{ m_StageLifeInfoList = value; } }

		public void SortStageLifeInfoList()
		{
			m_StageLifeInfoList.Sort( ( StageLifeInfo x, StageLifeInfo y ) => 
			{
				// Sorts in ascending order of MultiPlayType.
				return x.MultiPlayType - y.MultiPlayType;
			});
		}

		public StageLifeInfo GetSingleLifeInfo()
		{
			// Starts at the master stamina cost, so an entry costing more than the stage's normal
			// stamina is never picked; the <= test lets a later entry with an equal cost replace
			// an earlier one. Example: a master cost of 10 with entries costing 8, 5, 5 picks the
			// third entry, while entries costing only 12 give null.
			int _minLine = m_stageMasterData.NeedStamina;
			int _minIndex = -1;

			for( int i = 0 ; i < m_StageLifeInfoList.Count ; ++i )
			{
				if( QuestManager.Instance.CheckMultiPlayParsonType ( m_StageLifeInfoList[i].MultiPlayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.NONE )
				|| QuestManager.Instance.CheckMultiPlayParsonType ( m_StageLifeInfoList[i].MultiPlayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.SINGLE_ONLY ) )
				{
					if( m_StageLifeInfoList[i].NeedLife <= _minLine )
					{
						_minIndex = i;
						_minLine = m_StageLifeInfoList[i].NeedLife;
					}
				}
			}
			
			if( _minIndex > -1 ) { return m_StageLifeInfoList[ _minIndex ];	}
			else				 { return null; }
		}

		public StageLifeInfo GetMultiLifeInfo()
		{
			// Considers NONE entries, which serve single and multi play alike, and MULTI_ONLY
			// entries; a NONE entry can be the one that GetSingleLifeInfo returns too.
			int _minLine = m_stageMasterData.NeedStamina;
			int _minIndex = -1;
			
			for( int i = 0 ; i < m_StageLifeInfoList.Count ; ++i )
			{
				if( QuestManager.Instance.CheckMultiPlayParsonType ( m_StageLifeInfoList[i].MultiPlayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.NONE )
				|| QuestManager.Instance.CheckMultiPlayParsonType ( m_StageLifeInfoList[i].MultiPlayType, WorldStageMasterData.MULTIPLAY_PERSON_TYPE.MULTI_ONLY ) )
				{
					if( m_StageLifeInfoList[i].NeedLife <= _minLine )
					{
						_minIndex = i;
						_minLine = m_StageLifeInfoList[i].NeedLife;
					}
				}
			}
			
			if( _minIndex > -1 ) { return m_StageLifeInfoList[ _minIndex ];	}
			else				 { return null; }
		}

		public bool IsDoubleType()
		{
			StageLifeInfo _singleLifeInfo = GetSingleLifeInfo();
			StageLifeInfo _multiLifeInfo = GetMultiLifeInfo();

			// Different entries chosen for single and multi play count as two types.
			if( _singleLifeInfo != null && _multiLifeInfo != null && _singleLifeInfo.MultiPlayType != _multiLifeInfo.MultiPlayType )
			{
				return true;
			}

			// Having exactly one side available also counts. Both sides null, or one NONE entry
			// serving both, gives false.
			if( (_singleLifeInfo == null && _multiLifeInfo != null) || (_singleLifeInfo != null && _multiLifeInfo == null) )
			{
				return true;
			}

			return false;
		}

		int m_stageID = -1;
		public int StageID
		{
			get{ return m_stageID; }
			set { m_stageID = value; }
		}
	}


	Dictionary<int, Stage> m_StageLifeInfoDict;
	/// <summary>
	/// Created on first read, so the getter returns null only if null was assigned through the
	/// setter.
	/// </summary>
	public Dictionary<int, Stage> StageLifeInfoDict						{ get	{ if( m_StageLifeInfoDict != null ) { return m_StageLifeInfoDict; } 
																				      m_StageLifeInfoDict = new Dictionary<int, Stage>();
																				  	  return m_StageLifeInfoDict; }	
																			  set	{ m_StageLifeInfoDict = value; } }


	string m_BannerMessage;
	public string BannerMessage
	{
		get
		{
			// Null becomes an empty string.
			if(string.IsNullOrEmpty(m_BannerMessage))
			{
				return string.Empty;
			}
			return m_BannerMessage;
		}
		set {
			m_BannerMessage = value;
		}
	}

	bool m_HasBannerInfo = false;
	public bool HasBannerInfo
    {
		get {
			return m_HasBannerInfo;
		}
		set {
			m_HasBannerInfo = value;
		}
	}
}
