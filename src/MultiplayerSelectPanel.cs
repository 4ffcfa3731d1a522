/*
 * Rebuilds the multiplayer room list from LobbyData. It clears the "GridMulti" grid and earlier
 * rows, then creates one ListPartMultiPlayerJoin row per room that passes the brother-only filter.
 * A second pass fills each row, and the grid is repositioned sorted by PriorityPoint, highest
 * first. Both passes use the same filter, so the row index stays in step with the kept rooms.
 * updatePartyNum sends a new party choice to the lobby system and to every row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerSelectPanel : MonoBehaviour
{
    private const int MaxElementNum = 5;
    [SerializeField] private UIScrollView m_scrollView;
    SpringPanel m_springPanel;

    /// <summary>
    /// Count of the incoming list, kept rooms and skipped rooms together.
    /// </summary>
    private int lobbyListCount;
    private List<GameObject> m_itemsList = new List<GameObject>();

    /// <summary>
    /// LobbyDataのリストを受け取り並び替えをして表示
    /// 初心著OKルーム表示対応
    /// </summary>
    /// <param name="lobbyList"></param>
    /// <param name="parentObj"></param>
    /// <param name="_partyNumber"></param>
    public void LoadList(List<LobbyData> lobbyList, GameObject parentObj, int _partyNumber)
    {
      
        // A null list returns before anything is cleared, so the old rows stay on screen.
        if(lobbyList == null)
        {
            return;
        }

        lobbyListCount = lobbyList.Count;
      
        // The grid is found by name on every call; when it is missing, nothing is cleared or
        // built.
        GameObject gridObj = GameObject.Find("GridMulti");
        if (gridObj == null) { return; }

        GameObject itemPrefab;
        GameObject itemObj;
        GameObject itemName;
        GameObject hostName;
        GameObject namePlateObj;
        GameObject recruitNumTitleObj;
        GameObject memberNumTitleObj;
        GameObject tag_bonusObj;

        //グリッドオブジェクト削除
        if (gridObj != null)
        {
            Transform cc = gridObj.transform;
            // Child 0 is destroyed repeatedly until the grid has no children.
            while (cc.childCount > 0)
            {
                NGUITools.Destroy(cc.GetChild(0).gameObject);
            }

            // Reposition orders the rows with this comparer.
            gridObj.GetComponent<UIGrid>().onCustomSort = SortByPriorityPoint;
        }
      
        //リスト内オブジェクト削除
        while (m_itemsList.Count > 0)
        {
            // Tracked rows are destroyed and removed one at a time from the front.
            Destroy(m_itemsList[0]);
            m_itemsList.RemoveAt(0);
        }


        m_itemsList = new List<GameObject>();

        //LobbyDataリストの個数文だけリストにリストアイテムを格納する
        int emptyCounter = 0;
        // First pass: one row per kept room. Under IsBrotherOnly, rooms without the Brother bit
        // are skipped; for example, 5 rooms with 2 Brother rooms give 2 rows.
        while (emptyCounter < lobbyListCount)
        {
            if (MultiplayerSystem.Lobby.IsBrotherOnly)
            {
                if ((lobbyList[emptyCounter].preference & (int)Multi.LobbyData.Preference.Brother) == 0)
                {
                    emptyCounter++;
                    continue;
                }
            }

            itemPrefab = UIManager.LoadCommonWidget("ListPartMultiPlayerJoin").gameObject;
            itemObj = NGUITools.AddChildWithoutInstantiate(gridObj, itemPrefab);
            MultiplayerJoinItem tmpJoinItem = itemObj.GetComponent<MultiplayerJoinItem>();
            // The row starts with the caller's party; Button_WaitPlayer replaces it at tap time.
            tmpJoinItem.partyNumber = _partyNumber;
            m_itemsList.Add(itemObj);
            emptyCounter++;
        }
      
     
        //data_listに格納されているデータを正式に格納
        int itemIndex = 0;
        // Second pass: same filter, and itemIndex advances only for kept rooms, so room i fills
        // the row created for it.
        for (int i = 0; i < lobbyList.Count; i++)
        {
            if (MultiplayerSystem.Lobby.IsBrotherOnly)
            {
                if ((lobbyList[i].preference & (int)Multi.LobbyData.Preference.Brother) == 0)
                {
                    continue;
                }
            }

            itemPrefab = null;
            itemObj = null;
            itemName = null;
            hostName = null;
            namePlateObj = null;
            recruitNumTitleObj = null;
            memberNumTitleObj = null;
            tag_bonusObj = null;

            // These child paths must exist in the prefab, because a missing one makes .gameObject
            // throw.
            itemName = m_itemsList[itemIndex].transform.Find("wrap/StageName/StageNameText").gameObject;
            hostName = m_itemsList[itemIndex].transform.Find("wrap/UserName/UserNameText").gameObject;
            namePlateObj = m_itemsList[itemIndex].transform.Find("wrap/UserName/NamePlateSprite").gameObject;
            recruitNumTitleObj = m_itemsList[itemIndex].transform.Find("wrap/UserNum/UserNumTitleRecruit").gameObject;
            memberNumTitleObj = m_itemsList[itemIndex].transform.Find("wrap/UserNum/UserNumTitle").gameObject;
            tag_bonusObj = m_itemsList[itemIndex].transform.Find("wrap/Tag_Bonus").gameObject;

            Transform tmpTransform = tag_bonusObj.transform.FindChild("UserNameText");
            if (tmpTransform != null)
            {
                UILabel tmpLabel = tmpTransform.gameObject.GetComponent<UILabel>();
                tmpLabel.text = UIManager.LocalizeKey ("MULTI_ROOM_BEGINNER_BONUS");
            }


            GameObject manaObj = tag_bonusObj.transform.FindChild(("Mana")).gameObject;
            GameObject tmpItemBackGround = tag_bonusObj.transform.FindChild(("ItemTexture")).gameObject;
            // Game money shows the mana icon and an item shows its texture; any other category
            // leaves both as in the prefab.
            switch ( (AssetData.CATEGORY) lobbyList[i].BeginnerRewardCategory )
            {
                case AssetData.CATEGORY.GAME_MONEY:
                    UIUtil.SetActive(manaObj, true);
                    UIUtil.SetActive(tmpItemBackGround, false);
                    break;

                case AssetData.CATEGORY.ITEM:
                    UIUtil.SetActive(manaObj, false);
                    UIUtil.SetActive(tmpItemBackGround, true);
                    if (tmpItemBackGround != null)
                    {
                        UserItemData.SetItemTexture(lobbyList[i].BeginnerRewardValue, tmpItemBackGround.GetComponent<UITexture>());
                    }

                    break;
            }

            // SetQuestAttribute must run before SetLobbyInfo, which may hide the attribute icon
            // for event boss rooms.
            m_itemsList[itemIndex].GetComponent<MultiplayerJoinItem>().SetQuestAttribute(lobbyList[i].MainAttribute, lobbyList[i].preference, lobbyList[i].mood);
            hostName.GetComponent<UILabel>().text = lobbyList[i].HostName;
            namePlateObj.GetComponent<UISprite>().spriteName = UserFrame.GetNameFrameSprite(lobbyList[i].frameId);
            // Open seats are 4 minus the current users: 1 user shows 3.
            recruitNumTitleObj.GetComponent<UILabel>().text = 
                    string.Format(UIManager.LocalizeKey ("MULTI_LISTPARTS_RECRUIT"), 
                    (4 - lobbyList[i].LobbyUserNum));
            memberNumTitleObj.GetComponent<UILabel>().text = UIManager.LocalizeKey ("MULTI_MEMBER_NUM");

            if (lobbyList[i].IsBeginner)
            {
                tag_bonusObj.SetActive(true);
            }
            else
            {
                tag_bonusObj.SetActive(false);
            }

            WorldStageMasterData stageData = lobbyList[i].StageData;

            bool isEvent = false;
            // Event stages show only the stage name; other stages add the area name with a space
            // before it.
            if (stageData.Type == (int)WorldStageMasterData.BATTLE_TYPE.EVENT)
            {
                itemName.GetComponent<UILabel>().text = lobbyList[i].StageName;
                isEvent = true;
            }
            else
            {

                //イベント以外はエリア名を付け加える
                string areaName = QuestManager.Instance.GetAreaName(lobbyList[i].StageID);
                itemName.GetComponent<UILabel>().text = areaName + " " + lobbyList[i].StageName;
                isEvent = false;
            }

            m_itemsList[itemIndex].GetComponent<MultiplayerJoinItem>().SetLobbyInfo(
                lobbyList[i],
                parentObj,
                isEvent,
                stageData.difficulty);
            itemIndex++;
        }
        
        // Repositioning applies the priority sort, and the scroll view returns to its start.
        gridObj.GetComponent<UIGrid>().repositionNow = true;
        gridObj.GetComponent<UIGrid>().Reposition();

        if (m_scrollView != null)
        {
            m_scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Subtracting a from b sorts in descending order: a=10 and b=30 give 20, so b comes first.
    /// </summary>
    private int SortByPriorityPoint(Transform a, Transform b)
    {
        return b.gameObject.GetComponent<MultiplayerJoinItem>().PriorityPoint - a.gameObject.GetComponent<MultiplayerJoinItem>().PriorityPoint;
    }

    /// <summary>
    /// Sends the party to the lobby system and to each current row so later joins use it.
    /// </summary>
    public void updatePartyNum(int _num)
    {
        MultiplayerSystem.Lobby.SetDeckNum(_num);

        for (int i = 0; i < m_itemsList.Count; i++)
        {
            m_itemsList[i].GetComponent<MultiplayerJoinItem>().partyNumber = _num;
        }
    }
}
