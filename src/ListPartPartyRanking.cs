/*
 * Ranking row for party rankings. After the base row is built, it either hides the monster strip
 * and moves the name to the no-monster position, or fills one icon, border and awaken sprite per
 * slot. The slot data comes from RD's deck monster ids and monster details, read by the same slot
 * index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// パーティランキングのリストパーツ
public class ListPartPartyRanking : ListPartRankingBase
{
  [SerializeField, Header("Party Ranking Parts")]
  Transform m_noMonsterNameLocator;
  [SerializeField]
  Transform m_nameHolder;
  [SerializeField]
  GameObject m_monsterHolder;
  [SerializeField]
  List<UITexture> MonsterIcons;
  [SerializeField]
  List<UISprite> MonsterBorders;
  [SerializeField]
  List<UISprite> MonsterAwakens;

  public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
  {
    base.Initialize(data, cb);
  }

  protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
  {
    base.OnUpdateData(data, cb);
  }

  protected override void BuildRanking()
  {
    base.BuildRanking();

    // Rows with no deck, or with a rank or score of zero or less, show no monsters at all.
    if(!RD.HasDeck() || RD.rank <= 0 || RD.score <= 0)
    {
      m_monsterHolder.SetActive(false);
      m_nameHolder.localPosition = m_noMonsterNameLocator.localPosition;
      return;
    }

    // The loop runs over MonsterIcons.Count. MonsterBorders, MonsterAwakens and RD.deckMonsterIds
    // are indexed with the same i, so they must be at least as long.
    for (int i = 0; i < MonsterIcons.Count; ++i)
    {
      // AttributeId stays 0 unless the slot has a positive id, a detail that is unlocked, and a
      // master record. ExUnlock is copied from the detail even when it is locked.
      var AttributeId = 0;
      var ExUnlock = false;
      var monsterDetail = RD.monsterDetail;
      if (monsterDetail != null &&
          i >= 0 && i < monsterDetail.Count && RD.deckMonsterIds[i] > 0)
      {
        var detail = monsterDetail[i];
        if (detail != null)
        {
          ExUnlock = detail.ExUnlock;
          if (detail.Unlock)
          {
            var masterMonsterData = MasterDataAssets.GetMonsterRecord(RD.deckMonsterIds[i]);
            if (masterMonsterData != null)
            {
              AttributeId = masterMonsterData.Attribute;
            }
          }
        }
      }
      MonsterManager.SetMonsterBorderTexture(AttributeId, MonsterBorders[i], MonsterAwakens[i], ExUnlock);
      // A slot without a detail entry falls back to skin 0.
      var skinDetail = (monsterDetail != null && i < monsterDetail.Count) ? monsterDetail[i] : null;
      MonsterManager.SetMonsterIconTexture(RD.deckMonsterIds[i], MonsterIcons[i], skinDetail != null ? skinDetail.SkinID : 0);
    }
  }
}
