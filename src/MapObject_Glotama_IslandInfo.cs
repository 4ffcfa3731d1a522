/*
 * Shows an island hint signboard on a map path and opens the matching hint, popup or treasure
 * window when it is tapped. OnProgressionChange chooses its look by comparing progress with the
 * unlock progress, and compares branch progress with TIPS_BOARD_PROGRESS. Refresh works out the
 * path, check index and area again, marks treasure event islands and reapplies the campaign
 * banner. SetupBorgBanner switches image and text prefab according to whether a METAL_PARADISE
 * campaign is running, and while it runs a coroutine checks every 5 seconds for its end. OnTouch
 * uses the values from the most recent Refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MapObject_Glotama_IslandInfo : MapObjectAction
{
    /// <summary>
    /// UsePath, CheckIndex and AreaID are set by PrepareIndex on each Refresh.
    /// </summary>
    int UsePath = 0;
    int CheckIndex = 0;
    int AreaID = 0;
    /// <summary>
    /// A branch progress of exactly 3 matches neither the "&lt; 3" nor the "&gt; 3" checks.
    /// OnProgressionChange then shows ACTIVE, and OnTouch with index 6 falls through to the plain
    /// hint board.
    /// </summary>
    const int TIPS_BOARD_PROGRESS = 3;
    GameObject borgText;
    bool isBorgCampaign;
    
    public MapObject_Glotama_IslandInfo( string[] data, WorldMap world )
        : base(data, world)
    {
        m_Type = MapObject.MapObjectType.ACTION;
    }

    public override GameObject CreateGameObject()
    {
        m_gameObject = base.CreateGameObject();
        // The path line for this object is not drawn.
        this.GetPathObject().SetDrawPath(false);

        m_world.AddObjectToRefreshList(this);

        return m_gameObject;
    }

    // 進捗状態が変更された時の処理
    public override bool OnProgressionChange(int progress)
    {
        if (m_world == null)
        {
            return false;
        }
        // Before unlock the sign is unrevealed and cannot be tapped.
        if (progress < this.GetUnlockProgress())
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
            m_gameObject.collider2D.enabled = false;
        }
        else if( progress >= this.GetUnlockProgress() )
        {
            m_gameObject.collider2D.enabled = true;
            MapPath path = this.GetPathObject();
            IsProgressOK = true;

            // At exactly the unlock progress the path is advanced and true is returned, which
            // skips the Refresh below.
            if( progress == this.GetUnlockProgress() )
            {
                m_world.AdvancePathProgress(GetPath(), false, true);
                return true;
            }
                //2球/8球チュートリアル終了前につかず離れず進んだとき
            else if( path.GetBranchFromPath() == 0 && path.GetBranchFromProgress() < TIPS_BOARD_PROGRESS )
            {
                m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE); 
            }
                //2球/8球チュートリアル終了後の真の演出に進んだとき
            else if (path.GetBranchFromPath() == 0 && path.GetBranchFromProgress() > TIPS_BOARD_PROGRESS)
            {
                SetupBorgBanner();
            }
            else
            {
                m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE); 
            }
            //また入って出たとき
            this.Refresh();
        }
        return false;
    }
	
	/// <summary>
    /// 2球/8球チュートリアル終了後の真の演出
    /// 仕様:
    /// キャンペーン=期間内 --> 8球画像 + 8球演出パーツ
    /// キャンペーン=期間終了 --> 2球画像 + 2球演出パーツ
	/// </summary>
	private void SetupBorgBanner()
	{
		//チュートリアル中は出さない
		if (masterDataManager.Instance != null && masterDataManager.Instance.worldQuestData.borgRibbonFlg) 
		{
			// The banner appears only while borgRibbonFlg is set; otherwise the whole object is
			// hidden.
			m_gameObject.SetActive (true);		

			//まずはキャンペーンチェック
			bool isAvailable = false;
			// A campaign counts as running when GetCampaignOfType returns an item. A running
			// campaign uses custom image 2, and its absence uses image 1.
			CampaignListItem campaign = masterDataManager.Instance.userEtcData.GetCampaignOfType (CampaignListItem.CAMPAIGN_TYPE.METAL_PARADISE);
			if (campaign != null) {
				isAvailable = true;
			}
			
			if (isAvailable) {
				m_drawable.SetCurrentDrawable (MapDrawable.DrawableType.CUSTOM, 2); 
			} else {				
				m_drawable.SetCurrentDrawable (MapDrawable.DrawableType.CUSTOM, 1); 
			}

			//キャンペーン状態が変わったら文字を作り直す
			if (isBorgCampaign != isAvailable)
			{
				// When availability flips, the old text is destroyed and ExtraObjectCreated is
				// cleared so the block below builds the matching prefab. Because isBorgCampaign
				// starts false, the first call during a campaign counts as a flip.
				if (borgText != null)
				{
					Object.Destroy(borgText);
					borgText = null;
				}
				ExtraObjectCreated = false;
			}
			isBorgCampaign = isAvailable;
			
            //当たり判定
            BoxCollider2D collider = m_gameObject.GetComponent<BoxCollider2D>();
            // The collider is reset to a 2.5 by 1 box at the centre each time the banner is
            // applied.
            collider.enabled = true;
            collider.center = Vector2.zero;
            collider.size = new Vector2(2.5f, 1f);

			//演出パーツ
			if (!ExtraObjectCreated)
			{
				ExtraObjectCreated = true;
				if (isAvailable)
				{
					borgText = (GameObject)Object.Instantiate(Resources.Load("UIWidgets/BorgIslandInviteTextCampaign"));
					m_drawable.StopCoroutine(campaignUpdateCheck());
					// Polling runs only with the campaign text, since only that text must be
					// replaced when the campaign ends.
					m_drawable.StartCoroutine(campaignUpdateCheck());
				}
				else
				{
					borgText = (GameObject)Object.Instantiate(Resources.Load("UIWidgets/BorgIslandInviteText"));
				}
				if (borgText != null)
				{
					// The prefab's own local scale is saved before reparenting and restored
					// afterwards.
					Vector3 scale = borgText.transform.localScale;
					borgText.transform.parent = m_gameObject.transform;
					borgText.transform.localPosition = Vector3.zero;
					borgText.transform.localScale = scale;
					UIUtil.LocalizeObject(borgText, false);
				}
			}
		} 
		else 
		{
			m_gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// キャンペーン終了の監視
	/// </summary>
	private IEnumerator campaignUpdateCheck()
	{
		// The loop runs while the campaign flag is set and checks every 5 seconds. When the
		// campaign is gone, SetupBorgBanner switches to the normal text and the loop stops.
		while (isBorgCampaign)
		{
			yield return new WaitForSeconds(5f);
			CampaignListItem campaign = masterDataManager.Instance.userEtcData.GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.METAL_PARADISE);
			if (campaign == null)
			{
				SetupBorgBanner();
				yield break;
			}
		}
	}

    // 表示を更新
    public override void Refresh()
    {
        // Refresh does nothing when there is no APIAgent.
        if( APIAgent.Instance == null )
        { //コレは前から入ってた通過条件
            return;
        }
        PrepareIndex();
        IsEventIsland = false;
        // The first treasure event whose area matches this island marks it as an event island, and
        // that info is kept for OnTouch.
        List<TreasureEventInfo> listInfo = masterDataManager.Instance.worldQuestData.treasureEventInfo;
        if (listInfo != null)
        {
            foreach (TreasureEventInfo info in listInfo)
            {
                if (info.eventAreaId == AreaID)
                {
                    IsEventIsland = true;
                    _TreasureEventInfo = info;
                    break;
                }
            }
        }
        // Custom image 0 is used for event islands only once the path has reached the unlock
        // progress.
        if ( IsEventIsland && this.GetPathObject().GetProgress() >= this.GetUnlockProgress() )
        {
            m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, 0);
        }

        // IsProgressOK is set once OnProgressionChange sees the island unlocked.
        if (IsProgressOK)
        {
            MapPath path = this.GetPathObject();
            if (path.GetBranchFromPath() == 0 && path.GetBranchFromProgress() > TIPS_BOARD_PROGRESS)
            {
                SetupBorgBanner();
            }
        }
    }
    TreasureEventInfo _TreasureEventInfo = null;
    bool IsEventIsland = false;
    bool IsMultiButtonShowable = false;
    bool IsFriendButtonOK = false;
    bool IsDrowTwitterButton = false;
    bool ExtraObjectCreated;
    bool IsProgressOK = false;
    // タッチ時の処理 「各島ヒント! ここに島名タイトルが入る」
    protected override void OnTouch()
    {
        Debug.Log("IslandInfo OnTouch() " + CheckIndex);
        string Message ;
        // The message key is "ISLAND_HINT_" plus CheckIndex, with a fixed fallback text.
        Message = UIManager.LocalizeKey("ISLAND_HINT_" + CheckIndex, "各島ヒント!");
        string HintImage = string.Empty;
        MapPath UsePathObj = this.GetPathObject();

        // Index 5 uses the multiplayer hint image, and index 6 opens a popup chosen by branch
        // progress. Any other index uses "tutorial_island_" plus the index, so index 2 gives
        // "tutorial_island_2".
        if( CheckIndex == 5 )
        {
            HintImage = "tutorial_multi_after";
        }  
        else if (CheckIndex == 6 && UsePathObj.GetBranchFromProgress() < TIPS_BOARD_PROGRESS)
        {
            UIManager.ShowModal("PopupTipsList", null, null, false);
            return;
        }
        else if (CheckIndex == 6 && UsePathObj.GetBranchFromProgress() > TIPS_BOARD_PROGRESS)
        {
            UIManager.ShowModal("PopupInvite", null, null, false);
            return;
        }
        else
        {
            HintImage = "tutorial_island_" + CheckIndex;
        }
        if (IsEventIsland)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("Message", Message);//説明文 
            dicParam.Add("HintImage", HintImage); //ヒント画像ファイル名 
            // The banner path loses its extension, so "a/b/c.png" becomes "a/b/c".
            string filePath = string.Format("{0}/{1}", Path.GetDirectoryName(_TreasureEventInfo.EventListBannerData.filePath), Path.GetFileNameWithoutExtension(_TreasureEventInfo.EventListBannerData.filePath));
            dicParam.Add("BannerImage", filePath + "");//インフォメーションバナー画像ファイル名 
            dicParam.Add("InfoID", _TreasureEventInfo.informationId); //Information.csvのIndex
            int DungeonId = -1;
            // Objects on the path are scanned from index 0 until GetObjectAt returns null or a
            // DUNGEON is found. DungeonId stays -1 when there is none.
            MapPath path = m_world.GetPathByNumber(UsePath);
            if (path != null)
            {
                int index = 0;
                MapObject obj = path.GetObjectAt(index);
                while (obj != null)
                {
                    if (obj.GetType() == MapObject.MapObjectType.DUNGEON)
                    {
                        break;
                    }
                    index += 1;
                    obj = path.GetObjectAt(index);
                }
                if (obj != null && obj.GetType() == MapObject.MapObjectType.DUNGEON)
                {
                    DungeonId = obj.GetID();
                }
            }
            dicParam.Add("DungeonId", DungeonId); //クリックしたアイコンから遷移するワールドダンジョンのQuestId
            UIManager.ShowCommonWindow("WindowTreasureIsland", dicParam);
        }
        else
        {
            // マルチプレイ解放前だったら動画+起動ボタンは出さなくて良し
            if (CheckIndex == 5)
            {
                // Only index 5 can show the multiplayer and friend invite buttons.
                IsMultiButtonShowable = !MultiplayerSystem.Instance.IsUnavailable();
                IsFriendButtonOK = masterDataManager.Instance.isFriendInviteAvailable();
            }
            else
            {
                IsMultiButtonShowable = false;
                IsFriendButtonOK = false;
                IsDrowTwitterButton = false;
                //神の扉
                if (CheckIndex == 7)
                {
                    // Index 7 opens the gate popup and passes "tutorial_island_7" as the image
                    // name.
                    Dictionary<string, object> dicParam = new Dictionary<string, object>();
                    dicParam.Add("imageName", HintImage + "");//インフォメーションバナー画像ファイル名 
                    UIManager.ShowModal("PopupSoulGateInfo", dicParam);
                    return;
                }
            }
        
            TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
        
            // 引きタップ禁止チェック
            TOM.GachaTappedOnTutorial = false;    
            
            TOM.ShowCommonBoardSmall(HintImage, Message, true, IsMultiButtonShowable, IsFriendButtonOK, true, true, IsDrowTwitterButton);
            TOM.OnTap = () =>
            {
                // A tap on the index 5 board hides it. On other boards the first tap requests
                // merchant info for the path's first dungeon, and TOM receives the named
                // callbacks.
                if (CheckIndex == 5)
                {
                    TOM.HideBoard(true);
                }
                else if (!TOM.GachaTappedOnTutorial)
                {
                    TOM.GachaTappedOnTutorial = true;

                    //引きの説明タップ時のみゲート情報取得
                    //@ワールドダンジョンIDを取得する
                    APIAccessParameter accessParam = new APIAccessParameter();

                    accessParam.m_nWorldDungeonId = -1;

                    MapPath path = m_world.GetPathByNumber(UsePath);
                    if (path != null)
                    {
                        int index = 0;
                        MapObject obj = path.GetObjectAt(index);
                        while (obj != null)
                        {
                            if (obj.GetType() == MapObject.MapObjectType.DUNGEON)
                            {
                                break;
                            }
                            index += 1;
                            obj = path.GetObjectAt(index);
                        }
                        if (obj != null && obj.GetType() == MapObject.MapObjectType.DUNGEON)
                        {
                            accessParam.m_nWorldDungeonId = obj.GetID();
                        }
                    }
                    APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_GACHA_MERCHANT_INFO,
                        TOM, "GachaMerchantSuccess", "GachaMerchantFail", accessParam, false);
                }
            };
            

        }
    }
    void PrepareIndex()
    {
        // The check index and area are both derived from the branch path number.
        UsePath = this.GetPathObject().GetBranchFromPath();
        CheckIndex = DataAgent.Instance.ConvertCheckPathToFlag(UsePath);
        AreaID = (int)WorldMapDataManager.GetAreaByPath(UsePath);

    }
}
