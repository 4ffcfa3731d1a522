/*
 * Shows one monster from a lobby deck as a tappable icon in the multiplayer team screen and turns
 * taps on it into selections or an information modal. Update reads the press and release flags
 * each frame: a short tap calls UserSelect, and a press held past 0.5 seconds opens the monster
 * information modal. A selection is first approved by the MultiplayerTeam on the shared parent,
 * then sent onward. In the new lobby it also greys the icon and places or removes the monster in
 * the PartyParentPlayerMonsters slots. When the modal closes, the gesture flags and the waiting
 * dialog are restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class MultiTeamItem : MonoBehaviour
{
 private static GameObject s_parentTop;
 /// <summary>
 /// Every instance shares this. The first SetItem call that finds it null stores its parentTop, and
 /// later calls keep that one. Its MultiplayerTeam component receives the selection and dialog
 /// calls from every item.
 /// </summary>
 [SerializeField]
 private int m_monsterId;
 [SerializeField]
 private LobbyUser m_lobbyUser;
 /// <summary>
 /// Cleared while the information modal is open and set again by SetItem or the reset methods.
 /// UserSelect does nothing while it is false.
 /// </summary>
 [SerializeField]
 private bool m_isClickable;
 private float m_clickTimeStamp;
 public bool IsSelected;
 private int m_rowIndex;
 /// <summary>
 /// Realtime timestamp of the latest press, or -1 before the first press.
 /// </summary>
 private float StartPressTime = -1;
 /// <summary>
 /// A release that comes later than this after the press opens the information modal instead of
 /// selecting.
 /// </summary>
 private float ShowInfoTime = 0.5f;
 /// <summary>
 /// A press held this long without a release opens the modal from Update while the finger is still
 /// down.
 /// </summary>
 private float MaxWaitTime = 0.5f;
 private UIEventTrigger m_EventTrigger;
 /// <summary>
 /// Together with the release and show flags, this forms the gesture state that Update reads.
 /// ShowMonsterInfo, UserSelect and both reset methods clear all three at once.
 /// </summary>
 private bool OnPressFlag = false;
 private bool OnReleaseFlag = false;
 private bool ShowInfoFlag = false;
 /// <summary>
 /// Owner of the deck shown here, or -1 until SetUserID is called. With -1, a long press opens
 /// nothing.
 /// </summary>
 private int userID = -1;
 private PartyParentPlayerMonsters pppm;
 private MonsterIconLight m_monsterIcon;
 /// <summary>
 /// Debounce: UserSelect sets this lock and m_waitTime to 0.5, Update counts the time down, and
 /// short taps are not selected while the lock is on.
 /// </summary>
 private bool m_isLock;
 private float m_waitTime = 0;
 private bool m_isExUnlocked;
 /// <summary>
 /// Called by resetShowFlag after the information modal closes.
 /// </summary>
 private Action reset_callback;
 
 public int MonsterId
 {
  get
  {
   return m_monsterId;
  }
 }
 
 public int RowIndex
 {
  get
  {
   return m_rowIndex;
  }
 }
 
 private void Awake()
 {
  // The icon widget is loaded as a child. If this object has its own UITexture, that texture is
  // cleared and the select mark is hidden. Otherwise the icon's monster texture and border are
  // hidden.
  m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, this.transform, true);
  UITexture mTexture = this.gameObject.GetComponent<UITexture>();
  if(mTexture != null)
  {
   mTexture.mainTexture = (Texture)null;
  }
  
  if(m_monsterIcon != null)
  {
   if(mTexture != null)
   {
    m_monsterIcon.SetSelectIcon(false);
   }
   else
   {
    m_monsterIcon.MonsterTexture.gameObject.SetActive(false);
    m_monsterIcon.MonsterBorder.gameObject.SetActive(false);
   }
  }
 }
 
 private void Start()
 {
  if(m_monsterIcon != null)
  {
   m_monsterIcon.SetSelectIcon(false);
  }
  
  // Without a UIEventTrigger, this item reacts only to direct calls such as
  // UserSelectFromPlayerMonster.
  m_EventTrigger = this.gameObject.GetComponent<UIEventTrigger> ();
  
  EventDelegate d_press = new EventDelegate(OnPressStart);
  EventDelegate d_release = new EventDelegate(OnRelease);
  
  if(m_EventTrigger != null)
  {
   m_EventTrigger.onPress.Add(d_press);
   m_EventTrigger.onRelease.Add(d_release);
  }
  
  this.BackColor();
 }
 
 private void Update()
 {
  // The lock is cleared only on the first frame that finds m_waitTime not above 0, so it lasts
  // slightly longer than 0.5 seconds.
  if(m_waitTime > 0)
  {
   m_waitTime -= Time.deltaTime;
  }
  else
  {
   m_waitTime = 0;
   if (m_isLock)
    m_isLock = false;
  }
  
  // Still held: once 0.5 seconds pass, the modal opens. ShowMonsterInfo clears the press flags, so
  // the later release does nothing.
  if (OnPressFlag && !OnReleaseFlag)
  {
   if (!ShowInfoFlag)
   {
    if (Time.realtimeSinceStartup - StartPressTime > MaxWaitTime)
    {
     ShowMonsterInfo();
    }
   }
  }
  
  // Released: with a press at 10.0 and a release at 10.3, 0.3 is not above 0.5, so UserSelect runs
  // unless the lock is on. With a release at 10.7, the information modal opens instead.
  if (OnPressFlag && OnReleaseFlag)
  {
   if (!ShowInfoFlag)
   {
    if (Time.realtimeSinceStartup - StartPressTime > ShowInfoTime)
    {
     ShowMonsterInfo();
    }
    else
    {
     if (!m_isLock)
      UserSelect();
    }
   }
  }
 }
 
 public void SetPPPM(PartyParentPlayerMonsters _pppm)
 {
  pppm = _pppm;
 }
 
 /// <summary>
 /// Look of a selected icon. The border becomes (0.3,0,0) when Ex is unlocked and (0.3,1,1)
 /// otherwise. Weapon and attribute parts are tinted only if they exist.
 /// </summary>
 public void GrayOut()
 {
  if(m_monsterIcon != null)
  {
   m_monsterIcon.MonsterTexture.color = Color.gray;
   m_monsterIcon.MonsterBorder.color = m_isExUnlocked ? new Color(0.3f, 0.0f, 0.0f, 1.0f) : new Color(0.3f, 1.0f, 1.0f, 1.0f);
   m_monsterIcon.MonsterKakusei.color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
   if (m_monsterIcon.WeaponTexture != null)
    m_monsterIcon.WeaponTexture.color = Color.gray;
   if (m_monsterIcon.WeaponFrame != null)
    m_monsterIcon.WeaponFrame.color = new Color(0.3f, 0.3f, 0.3f, 0.8f);
   if (m_monsterIcon.attributeSprite != null)
    m_monsterIcon.attributeSprite.color = new Color(0.3f, 0.3f, 0.3f, 0.8f);
   if (m_monsterIcon.subAttributeSprite != null)
    m_monsterIcon.subAttributeSprite.color = new Color(0.3f, 0.3f, 0.3f, 0.8f);
  }
 }
 
 /// <summary>
 /// Reverses GrayOut. An Ex-unlocked border goes back to pure red (1,0,0), not white.
 /// </summary>
 public void BackColor()
 {
  if(m_monsterIcon != null)
  {
   m_monsterIcon.MonsterTexture.color = Color.white;
   m_monsterIcon.MonsterBorder.color = m_isExUnlocked ? new Color(1.0f, 0.0f, 0.0f, 1.0f) : Color.white;
   m_monsterIcon.MonsterKakusei.color = Color.white;
   if (m_monsterIcon.WeaponTexture != null)
    m_monsterIcon.WeaponTexture.color = Color.white;
   if (m_monsterIcon.WeaponFrame != null)
    m_monsterIcon.WeaponFrame.color = Color.white;
   if (m_monsterIcon.attributeSprite != null)
    m_monsterIcon.attributeSprite.color = Color.white;
   if (m_monsterIcon.subAttributeSprite != null)
    m_monsterIcon.subAttributeSprite.color = Color.white;
  }
 }
 
 /// <summary>
 /// The index is the deck row. It is used again later to fetch the same row's data for the modal
 /// and for slot placement. A weapon id of 0 is passed when there is no weapon or its id is not
 /// positive.
 /// </summary>
 public void SetItem(LobbyUser lu, int index, GameObject parentTop)
 {
  m_rowIndex = index;
  m_lobbyUser = lu;
  m_monsterId = m_lobbyUser.deckData[index].userMonserData.monsterId;
  
  userMonsterData monsterData = userMonsterData.CreateUserMonsterData(m_lobbyUser.deckData[index].userMonserData);
  m_monsterIcon.SetupMultiplayerMonster(monsterData, true);
  m_isExUnlocked = monsterData.ExUnlock;
  
  BattleWeaponData weaponData = m_lobbyUser.deckData[index].userMonserData.weaponData;
  int equip_weaponID = 0;
  if (weaponData != null && weaponData.WeaponId > 0)
   equip_weaponID = weaponData.WeaponId;
  m_monsterIcon.SetActiveWeaponEquip(equip_weaponID);
  
  if (s_parentTop == null)
   s_parentTop = parentTop;
  
  m_isClickable = true;
 }
 
 /// <summary>
 /// For every user other than the local player, the level and soul containers are shrunk to 80% and
 /// moved to x -40 and x 40. This happens only when both containers exist.
 /// </summary>
 public void SetUserID(int _userID)
 {
  userID = _userID;
  if (userID != MultiplayerBridgeCode.GetUserIDFromGame())
  {
   if (m_monsterIcon.LvContainer != null && m_monsterIcon.SoulContainer != null)
   {
    Vector3 scale = new Vector3(0.8f, 0.8f, 1.0f);
    m_monsterIcon.LvContainer.transform.localScale = scale;
    m_monsterIcon.SoulContainer.transform.localScale = scale;
    
    Vector3 p1 = m_monsterIcon.LvContainer.transform.localPosition;
    p1.x = -40.0f;
    m_monsterIcon.LvContainer.transform.localPosition = p1;
    
    Vector3 p2 = m_monsterIcon.SoulContainer.transform.localPosition;
    p2.x = 40.0f;
    m_monsterIcon.SoulContainer.transform.localPosition = p2;
   }
  }
 }
 
 /// <summary>
 /// The row's asset bundle info is stored on userTemporary before the download starts. The modal
 /// opens from the completion callback.
 /// </summary>
 private void StartDownloadMonsterTexture()
 {
  if(m_lobbyUser != null)
  {
   masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo = m_lobbyUser.deckData [m_rowIndex].userMonserData.assetData;
   DownloadManager.Instance.StartDownload(() =>
   {
    ShowOtherMonsterInfo(null);
   }, true);
  }
 }
 
 /// <summary>
 /// The dictionary argument is ignored. Closing the modal runs resetShowFlag.
 /// </summary>
 private void ShowOtherMonsterInfo(Dictionary<string,object> dict)
 {
  MultiUserMonsterData data = m_lobbyUser.deckData[m_rowIndex].userMonserData;
  
  {
   var args = new Dictionary<string, object>();
   args.Add("MultiUserMonsterData", data);
   
   OFF_waitingDialog();
   
   UIManager.ShowModal("ModalMonsterInformation", args, (temp) =>
   {
    resetShowFlag();
   }, false);
  }
 }
 
 /// <summary>
 /// The show flag is set and clicks are disabled first, so Update cannot fire again while the modal
 /// is pending. The local player's deck uses local party data at GetDeckNum with NoEquip, and a
 /// negative deck number opens nothing. Other users' monsters go through the download path.
 /// </summary>
 private void ShowMonsterInfo()
 {
  ShowInfoFlag = true;
  OnPressFlag = false;
  OnReleaseFlag = false;
  
  m_isClickable = false;
  
  if(userID == MultiplayerBridgeCode.GetUserIDFromGame() )
  {
   int party_num = MultiplayerSystem.Lobby.GetDeckNum();
   if(party_num >= 0)
   {
    var args = new Dictionary<string, object>();
    args.Add("monster:userMonsterData", Singleton<MonsterManager>.Instance.monsterPartyList[party_num].monsterData[m_rowIndex].data);
    args.Add("MultiUserMonsterData", null);
    args.Add("NoEquip", true);
    
    OFF_waitingDialog();
    
    UIManager.ShowModal("ModalMonsterInformation", args, (temp) =>
    {
     resetShowFlag();
    }, false);
   }
  }
  else if(userID != -1)
  {
   StartDownloadMonsterTexture();
  }
 }
 
 /// <summary>
 /// Hidden before each modal opens and shown again by resetShowFlag.
 /// </summary>
 public void OFF_waitingDialog()
 {
  if(s_parentTop != null)
   s_parentTop.GetComponent<MultiplayerTeam>().OFF_waitingDialog(false);
 }
 
 public void ON_waitingDialog()
 {
  if(s_parentTop != null)
   s_parentTop.GetComponent<MultiplayerTeam>().ON_waitingDialog();
 }
 
 public void RegisterResetCallBack(Action _reset)
 {
  reset_callback = _reset;
 }
 
 /// <summary>
 /// Clears the same state as resetShowFlag but runs no callback and does not touch the waiting
 /// dialog.
 /// </summary>
 public void resetshowFlag_byPlayerHolder()
 {
  ShowInfoFlag = false;
  m_isClickable = true;
  OnReleaseFlag = false;
  OnPressFlag = false;
 }
 
 private void resetShowFlag()
 {
  ShowInfoFlag = false;
  m_isClickable = true;
  OnReleaseFlag = false;
  OnPressFlag = false;
  if(reset_callback != null)
  {
   reset_callback();
  }
  ON_waitingDialog();
 }
 
 /// <summary>
 /// Starts a new gesture and drops any release left over from the last one.
 /// </summary>
 private void OnPressStart ()
 {
  Debug.Log("onPress!!!!!!!!!!!");
  OnPressFlag = true;
  OnReleaseFlag = false;
  StartPressTime = Time.realtimeSinceStartup;
 }
 
 private void OnRelease ()
 {
  Debug.Log("on OnRelease!!!");
  
  OnReleaseFlag = true;
 }
 
 /// <summary>
 /// Overload for the local party. m_lobbyUser is left as it is, so if it is null, UserSelect uses
 /// the local account id.
 /// </summary>
 public void SetItem(UIMonsterParty party, int index, GameObject parentTop)
 {
  m_rowIndex = index;
  m_monsterId = party.monsterData[index].data.MonsterId;
  m_isExUnlocked = party.monsterData[index].data.ExUnlock;
  m_monsterIcon.SetupMultiplayerMonster(party.monsterData[index].data, true);
  
  UserWeaponData weaponData = Singleton<WeaponManager>.Instance.GetEquippedWeapon(party.monsterData[index].data.UserMonsterId);
  m_monsterIcon.SetActiveWeaponEquip(weaponData != null ? weaponData.WeaponId : 0);
  
  if (s_parentTop == null)
   s_parentTop = parentTop;
  
  m_isClickable = true;
 }
 
 public void UserSelectFromPlayerMonster()
 {
  UserSelect();
 }
 
 public void UserSelect()
 {
  // The flags are cleared before the checks, so each tap is handled once even when the item cannot
  // be clicked.
  OnPressFlag = false;
  OnReleaseFlag = false;
  ShowInfoFlag = false;
  
  if (!m_isClickable)
   return;
  
  if (ShowInfoFlag)
   return;
  
  m_isLock = true;
  m_waitTime = 0.5f;
  
  Debug.Log("CLICKED -- user select  --------- IsSelected = " + IsSelected);
  
  int user_id = 0;
  if(m_lobbyUser == null)
  {
   user_id = masterDataManager.Instance.userDataInfo.UserId;
  }
  else
  {
   user_id = m_lobbyUser.UserID;
  }
  
  // The parent decides whether the selection is allowed. The icon toggles, and the data is sent,
  // only when it returns true.
  if (s_parentTop.GetComponent<MultiplayerTeam>().SetUserSelection(user_id, m_monsterId))
  {
   m_clickTimeStamp = Time.realtimeSinceStartup;
   IsSelected = !IsSelected;
   m_monsterIcon.SetSelectIcon(IsSelected);
   if(MultiplayerSystem.Instance.NewLobby)
   {
    s_parentTop.GetComponent<MultiplayerTeam>().ChangeSelectColor();
    if(IsSelected)
    {
     this.GrayOut();//change gray
     
     GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
     
     SetPlayerMonster();
    }
    else
    {
     this.BackColor();//gray off,color on.
     
     GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
     
     unSetPlayerMonster(user_id);//remove from player_monster
    }
   }
   
   // Runs after the local state and slots are updated.
   s_parentTop.GetComponent<MultiplayerTeam>().SendMonsterSelectionData(user_id);
  }
 }
 
 /// <summary>
 /// Fills the first empty slot of the pair unless the other slot already holds this monster id.
 /// Example: slot 0 empty, slot 1 holding id 12, and this icon is id 12, so neither branch runs.
 /// With slot 0 holding 7 and slot 1 empty, slot 1 gets it.
 /// </summary>
 private void SetTwoMonsters(int playerID, int _first, int _second, MultiUserMonsterData _data)
 {
  MultiPlayerMonsters first = pppm.PlayerMonsters[_first];
  MultiPlayerMonsters second = pppm.PlayerMonsters[_second];
  if (!first.isSetPlayerMonster()
      && second.GetContainMonsterID() != m_monsterId)
  {
   first.SetTexture(playerID, m_monsterId, _data, this.gameObject);
   return;
  }
  if (!second.isSetPlayerMonster()
      && first.GetContainMonsterID() != m_monsterId)
  {
   second.SetTexture(playerID, m_monsterId, _data, this.gameObject);
   return;
  }
 }
 
 /// <summary>
 /// Same placement for the local player's userMonsterData.
 /// </summary>
 private void SetTwoMonsters(int playerID, int _first, int _second, userMonsterData _data)
 {
  MultiPlayerMonsters first = pppm.PlayerMonsters[_first];
  MultiPlayerMonsters second = pppm.PlayerMonsters[_second];
  if (!first.isSetPlayerMonster()
      && second.GetContainMonsterID() != m_monsterId)
  {
   first.SetTexture(playerID, m_monsterId, _data, this.gameObject);
   return;
  }
  if (!second.isSetPlayerMonster()
      && first.GetContainMonsterID() != m_monsterId)
  {
   second.SetTexture(playerID, m_monsterId, _data, this.gameObject);
   return;
  }
 }
 
 
 /// <summary>
 /// Acts only for the local player's icon, and only when the lobby reports a brother.
 /// </summary>
 public void EnableBrotherExistPowerUp()
 {
  if(userID == MultiplayerBridgeCode.GetUserIDFromGame())
  {
   if(MultiplayerSystem.Lobby.HasMyBrother())
   {
    s_parentTop.GetComponent<MultiplayerTeam>().EnableBrotherExistPowerUp();
   }
  }
 }
 
 /// <summary>
 /// Slot choice: a host in a 4-user lobby uses slot 0, otherwise the pair 0/1. A guest in a 2-user
 /// lobby uses the pair 2/3. With 3 users, player 1 gets slot 2 and players 2 and 3 get slot 3.
 /// With 4 users, player n gets slot n. Any other combination places nothing.
 /// </summary>
 private void SetPlayerMonster()
 {
  var player_num = MultiplayerSystem.Lobby.GetPlayerNum();
  var lobby_user_num = MultiplayerSystem.Lobby.GetLobbyUserNum();
  var user_id = MultiplayerBridgeCode.GetUserIDFromGame();
  
  if(MultiplayerSystem.Instance.userType == UserType.HOST)
  {
   var dn = MultiplayerSystem.Lobby.GetDeckNum();
   var user_data = Singleton<MonsterManager>.Instance.monsterPartyList[dn].monsterData[m_rowIndex].data;
   
   if(lobby_user_num == 4)
   {
    MultiPlayerMonsters monsters = pppm.PlayerMonsters[0];
    monsters.SetTexture(user_id, m_monsterId, user_data, this.gameObject);
   }
   else
   {
    SetTwoMonsters(user_id, 0, 1, user_data);
   }
  }
  else if(MultiplayerSystem.Instance.userType == UserType.GUEST)
  {
   var user_data = m_lobbyUser.deckData[m_rowIndex].userMonserData;
   if(lobby_user_num == 2)
   {
    SetTwoMonsters(user_id, 2, 3, user_data);
   }
   else
   {
    if(player_num == 1)
    {
     if(lobby_user_num == 3)
     {
      pppm.PlayerMonsters[2].SetTexture(user_id, m_monsterId, user_data, this.gameObject);
     }
     else if(lobby_user_num == 4)
     {
      pppm.PlayerMonsters[1].SetTexture(user_id, m_monsterId, user_data, this.gameObject);
     }
    }
    else if(player_num == 2)
    {
     if(lobby_user_num == 3)
     {
      pppm.PlayerMonsters[3].SetTexture(user_id, m_monsterId, user_data, this.gameObject);
     }
     else if(lobby_user_num == 4)
     {
      pppm.PlayerMonsters[2].SetTexture(user_id, m_monsterId, user_data, this.gameObject);
     }
    }
    else if(player_num == 3)
    {
     if(lobby_user_num == 3 || lobby_user_num == 4)
     {
      pppm.PlayerMonsters[3].SetTexture(user_id, m_monsterId, user_data, this.gameObject);
     }
    }
   }
  }
 }
 
 /// <summary>
 /// Clears every slot owned by this user that holds this monster id. If none of the user's
 /// remaining slots is a power-up monster and the user is the local player, the brother power-up is
 /// switched off.
 /// </summary>
 private void unSetPlayerMonster(int _userID)
 {
  for(var i = 0 ; i < pppm.PlayerMonsters.Length ; ++i)
  {
   if(pppm.PlayerMonsters[i].GetOwnerUserID() == _userID &&
      pppm.PlayerMonsters[i].GetContainMonsterID() == m_monsterId)
   {
    pppm.PlayerMonsters[i].unSetMonster();
   }
  }
  
  var have_brother = false;
  for(var i = 0 ; i < pppm.PlayerMonsters.Length ; ++i)
  {
   if(pppm.PlayerMonsters[i].GetOwnerUserID() == _userID && pppm.PlayerMonsters[i].IsPowerUpMonster)
    have_brother = true;
  }
  if(!have_brother)
  {
   if(_userID == MultiplayerBridgeCode.GetUserIDFromGame())//my data
   {
    s_parentTop.GetComponent<MultiplayerTeam>().DisableBrotherExistPowerUp();
   }
  }
 }
 
 /// <summary>
 /// Clears only the mark and IsSelected. Colors and slots are left untouched, unlike ResetIcon.
 /// </summary>
 public void DeselectMonster()
 {
  if(!MultiplayerSystem.Instance.NewLobby)
  {
   m_monsterIcon.SetSelectIcon(false);
  }
  else
  {
   if(m_monsterIcon != null)
    m_monsterIcon.SetSelectIcon(false);
  }
  
  IsSelected = false;
 }
 
 /// <summary>
 /// Realtime of the last toggle the parent accepted, or 0 before any.
 /// </summary>
 public float GetClickTime()
 {
  return m_clickTimeStamp;
 }
 
 /// <summary>
 /// Applies a selection decided elsewhere, with _position as the slot index. In the new lobby, a
 /// monster is placed only when _position &gt; -1 and the data is the player's own or belongs to
 /// another user. A deselect unsets the slots in those same cases. In the old lobby, a missing icon
 /// returns before IsSelected changes.
 /// </summary>
 public void SetMonsterSelected(bool selected, int _userID, int _position = -1, bool _ownData = false)
 {
  if(!MultiplayerSystem.Instance.NewLobby)
  {
   if (m_monsterIcon == null)
    return;
   m_monsterIcon.SetSelectIcon(selected);
  }
  else
  {
   if(m_monsterIcon != null)
   {
    m_monsterIcon.SetSelectIcon(selected);
   }
   if(selected)
   {
    bool _set_flag = false;
    if(_ownData && _position > -1)
     _set_flag = true;
    if(_userID != MultiplayerBridgeCode.GetUserIDFromGame() && _position > -1)
     _set_flag = true;
    
    if(_set_flag)
    {
     pppm.PlayerMonsters[_position].SetTexture(_userID, m_monsterId, MultiplayerSystem.Lobby.GetMultiMonsterData(m_rowIndex, _userID), this.gameObject);
    }
   }
   else
   {
    bool _set_flag = false;
    if(_ownData)
     _set_flag = true;
    if(_userID != MultiplayerBridgeCode.GetUserIDFromGame())
     _set_flag = true;
    
    if(_set_flag)
    {
     unSetPlayerMonster(_userID);
    }
   }
  }
  
  IsSelected = selected;
 }
 
 /// <summary>
 /// Full visual reset: clears the mark, restores colors and clears IsSelected. Slots are not
 /// touched.
 /// </summary>
 public void ResetIcon()
 {
  if(m_monsterIcon != null)
  {
   m_monsterIcon.SetSelectIcon(false);
  }
  this.BackColor();//gray off,color on.
  IsSelected = false;
 }
}
