/*
 * Shows one guild war defense slot in one of two layouts: a party with the owner's nickname, a CPU
 * mark and monster icons, or a button that opens party selection. Initialize reads every data key
 * whatever the layout, so the stage id, deck and callback are always available to the tap
 * handlers. SetData swaps in a new deck and rebuilds the icons. OnTapDetail turns the deck into
 * the monster, artifact and weapon lists that the party detail popup takes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGuildWarDefenseParty : UICommonWidget
{
    /// <summary>
    /// Party shows the deck; Button and DisableButton show the set-party button, and DisableButton
    /// shows it disabled.
    /// </summary>
    public enum LayoutType
    {
        Party,
        Button,
        DisableButton
    }

    [Header("Party")]
    [SerializeField] private UILabel NicknameLabel;
    [SerializeField] private GameObject CpuObj;
    [SerializeField] private GameObject WrapParty;
    [SerializeField] private List<Transform> IconPos;

    [Header("Button")]
    [SerializeField] private GameObject WrapButton;
    [SerializeField] private UIButton PartySetButton;
    [SerializeField] private UILabel ButtonLabel;

    /// <summary>
    /// The stage id and the deck-selected callback are only passed on to PopupGuildWarParty by
    /// OnTapSetDefenseParty.
    /// </summary>
    private int guildWarStageId;
    private RankingData deckData;
    private Action<int> deckSelectedCallback;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // The layout defaults to Party when the data holds no LayoutType.
        LayoutType layoutType = GetData<LayoutType>("LayoutType", LayoutType.Party);
        guildWarStageId = GetData<int>("guildWarStageId");
        deckData = GetData<RankingData>("DeckData");
        deckSelectedCallback = GetData<Action<int>>("deckSelectedCallback");
        string btnText = GetData<string>("btnText");
        if (layoutType == LayoutType.Party)
        {
            UIUtil.SetActive(WrapParty, true);
            UIUtil.SetActive(WrapButton, false);
            SetupParty();
        }
        else
        {
            UIUtil.SetActive(WrapParty, false);
            UIUtil.SetActive(WrapButton, true);
            if (layoutType == LayoutType.DisableButton)
            {
                UIUtil.SetDisableButtonWithLabel(PartySetButton.gameObject, true, true);
            }
            // An empty or missing btnText falls back to the localized default label.
            if (string.IsNullOrEmpty(btnText))
            {
                UIUtil.SetText(ButtonLabel, UIManager.LocalizeKey("GUILD_WAR_SET_PARTY_BTN"));
            }
            else
            {
                UIUtil.SetText(ButtonLabel, btnText);
            }
        }
    }

    /// <summary>
    /// Replaces the deck and removes the old icons under every slot before loading new ones.
    /// Object.Destroy takes effect at the end of the frame.
    /// </summary>
    public void SetData(RankingData data)
    {
        deckData = data;
        foreach (Transform pos in IconPos)
        {
            for (int c = pos.childCount - 1; c >= 0; --c)
            {
                UnityEngine.Object.Destroy(pos.GetChild(c).gameObject);
            }
        }
        SetupParty();
    }

    private void SetupParty()
    {
        if (deckData != null && deckData.monsterDetail != null)
        {
            for (int i = 0; i < deckData.monsterDetail.Count; ++i)
            {
                // Monsters beyond the number of slots are dropped; e.g. five monsters with four
                // IconPos entries show only the first four.
                if (IconPos.Count <= i)
                {
                    break;
                }
                RankingUserMonsterDetail monsterDetail = deckData.monsterDetail[i];
                // Each call loads new icon widgets under the slot transforms. SetData clears the
                // old ones first.
                MonsterIconLight monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, IconPos[i], true);
                monsterIconLight.SetMonster(monsterDetail.MonsterID, false, monsterDetail.Unlock, monsterDetail.ExUnlock, monsterDetail.SkinID);
            }
        }
        // Without deck data the nickname is empty and the CPU mark hidden.
        UIUtil.SetText(NicknameLabel, deckData != null ? deckData.nickName : null);
        UIUtil.SetActive(CpuObj, deckData != null && deckData.IsCpu);
    }

    private void SetupButton()
    {
    }

    public void OnTapDetail()
    {
        // Without a deck the tap does nothing.
        RankingData deckData = this.deckData;
        if (deckData == null)
        {
            return;
        }
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        foreach (RankingUserMonsterDetail rankingUserMonsterDetail in deckData.monsterDetail)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["MonsterId"] = rankingUserMonsterDetail.MonsterID;
            dictionary["MonsterLv"] = rankingUserMonsterDetail.Level;
            dictionary["Soul"] = rankingUserMonsterDetail.Soul;
            dictionary["IsArousal"] = rankingUserMonsterDetail.Unlock;
            dictionary["exUnlock"] = rankingUserMonsterDetail.ExUnlock;
            dictionary["MonsterSkinId"] = rankingUserMonsterDetail.SkinID;
            list.Add(dictionary);
        }
        List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
        // Builds exactly MAX_ARTIFACT_NUM entries. For example, with two artifact ids, two levels
        // and ArtifactSlotNum 3, slots 0 and 1 carry an artifact with viewBf 67, slot 2 gets
        // viewBf 0, and any later slot gets 16.
        for (int i = 0; i < UserArtifactData.MAX_ARTIFACT_NUM; i++)
        {
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2["index"] = i;
            dictionary2["iconType"] = WidgetArtifactIcon.TYPE.PARTY_DETAIL;
            if (i < deckData.ArtifactIds.Length && i < deckData.ArtifactLvs.Length)
            {
                dictionary2["artifactId"] = deckData.ArtifactIds[i];
                dictionary2["level"] = deckData.ArtifactLvs[i];
                dictionary2["viewBf"] = 67;
            }
            else if (i < deckData.ArtifactSlotNum)
            {
                dictionary2["viewBf"] = 0;
            }
            else
            {
                dictionary2["viewBf"] = 16;
            }
            list2.Add(dictionary2);
        }
        List<Dictionary<string, object>> list3 = new List<Dictionary<string, object>>();
        // Adds one weapon entry per monster, with a zero-id placeholder for a monster with no
        // weapon, so the weapon list lines up index by index with the monster list.
        foreach (RankingUserMonsterDetail rankingUserMonsterDetail2 in deckData.monsterDetail)
        {
            BattleWeaponData weaponData = rankingUserMonsterDetail2.weaponData;
            if (weaponData != null)
            {
                Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
                dictionary3.Add("weaponId",weaponData.WeaponId);
                dictionary3.Add("soul",weaponData.Soul);
                dictionary3.Add("iconType",WidgetWeaponIcon.TYPE.PARTY_DETAIL);
                list3.Add(dictionary3);
            }
            else
            {
                Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
                dictionary3.Add("weaponId",0);
                dictionary3.Add("soul",0);
                list3.Add(dictionary3);
            }
        }
        Dictionary<string, object> dictionary4 = new Dictionary<string, object>();
        dictionary4[PopupPartyDetail.KEY_USER_ID] = deckData.userId;
        dictionary4[PopupPartyDetail.KEY_ARTIFACT_CON] = false;
        dictionary4[PopupPartyDetail.KEY_VIEW_TYPE] = PopupPartyDetail.VIEW_TYPE.TYPE_SIREN;
        dictionary4[PopupPartyDetail.KEY_MONSTER_LIST] = list;
        dictionary4[PopupPartyDetail.KEY_ARTIFACT_LIST] = list2;
        dictionary4[PopupPartyDetail.KEY_WEAPON_LIST] = list3;
        UIManager.ShowModal("PopupPartyDetail",dictionary4);
    }

    /// <summary>
    /// Passes the stage id and callback to PopupGuildWarParty unchanged; this row never calls the
    /// callback itself.
    /// </summary>
    public void OnTapSetDefenseParty()
    {
        var args = new Dictionary<string, object>();
        args.Add("guildWarStageId", guildWarStageId);
        args.Add("deckSelectedCallback", deckSelectedCallback);
        UIManager.ShowModal("PopupGuildWarParty", args);
    }
}
