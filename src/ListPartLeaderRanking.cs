/*
 * Ranking row that adds the leader monster's icon and awakening border to the shared ranking row.
 * BuildRanking lets the base class build its part first, then reads RD.LeaderMonster, looks up its
 * master record and draws the border and the icon. Initialize and OnUpdateData only defer to the
 * base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartLeaderRanking : ListPartRankingBase
{
    //モンスターアイコン
    [SerializeField]
    [Header("Leader Ranking Parts")]
    private UITexture MonsterIcon;
    //モンスターボーダー
    [SerializeField]
    private UISprite MonsterBorder;
    //覚醒周りのフレーム
    [SerializeField]
    private UISprite MonsterAwaken;

    /// <summary>
    /// 管理データ初期化
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }

    /// <summary>
    /// データ更新
    /// </summary>
    /// <param name="data">引き渡しデータ</param>
    protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.OnUpdateData(data, cb);
    }

    /// <summary>
    /// ランキング情報を作る
    /// </summary>
    protected override void BuildRanking()
    {
        base.BuildRanking();

        int monsterId = RD.LeaderMonster.MonsterId;
        MonsterTable.MonsterData md = MasterDataAssets.GetMonsterRecord(monsterId);
        // The monster's attribute is passed only when the leader is awakened; otherwise 0 is
        // passed. The record md is therefore only read in the awakened case.
        MonsterManager.SetMonsterBorderTexture(
            (RD.LeaderMonster.MonsterAwakend) ? md.Attribute : 0
            , MonsterBorder
            , MonsterAwaken
            , RD.LeaderMonster.MonsterExUnlock);
        MonsterManager.SetMonsterIconTexture(RD.LeaderMonster, this.MonsterIcon);
    }
}
