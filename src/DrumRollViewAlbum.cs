/*
 * Fills a drum-roll list with every released monster in collection-ID order and marks the ones the
 * player counts as owning. A held monster counts as owned, and so does each earlier evolution step
 * of a held monster. Start builds the owned-ID list first, so IsOwnMonster has data whenever
 * LoadMonsterData runs. It then gives rows the shared Data list through PassingParameter,
 * registers LoadMonsterData as LoadData and calls the base Start. The loader also writes an
 * owned/total count into a label.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DrumRollViewAlbum : DrumRollView
{
    [SerializeField]
    private UILabel monsterCount;
    /// <summary>
    /// IDs treated as owned: each held monster's own ID plus the IDs of its earlier evolution
    /// steps. Duplicates are possible and harmless, because IsOwnMonster only looks for any match.
    /// </summary>
    private List<int> m_ownMonsterList = new List<int>();

    protected override void Start()
    {
        InitOwnMonsterList();

        // Rows read the list through the "Data" key, so they index the same list instance that
        // LoadMonsterData fills.
        PassingParameter = new Dictionary<string, object>();
        PassingParameter.Add("Data", Data);
        LoadData = LoadMonsterData;

        base.Start();
    }

    /// <summary>
    /// モンスター図鑑用のデータロードメソッド
    /// </summary>
    private void LoadMonsterData()
    {
        int ownMonsterCount = 0;
        monsterMasterData[] monsterdata = masterDataManager.Instance.monsterMasterDataList.Values.ToArray();
        // Only entries with ReleaseFlg set are listed, sorted by MonsterCollectionId; the ordered
        // query is evaluated lazily by the foreach below.
        IOrderedEnumerable<monsterMasterData> monsterorderbycoll = monsterdata.Where(x => x.ReleaseFlg == true).OrderBy(x => x.MonsterCollectionId);

        int totalMonsterCount = 0;
        foreach (monsterMasterData md in monsterorderbycoll)
        {
            // Counted once per released monster, so the total is the released count, not the size
            // of the master list.
            totalMonsterCount++;

            UIMonsterData mdd = MonsterManager.CreateMD_FromMID(md.MonsterId);

            // IsOwnMonster scans the whole owned list, so each check costs time in proportion to
            // the number of owned IDs.
            if (IsOwnMonster(md.MonsterId))
            {
                mdd.IconState = UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER;
                ownMonsterCount++;
            }
            else
            {
                mdd.IconState = UIMonsterData.ICON_STATE.ALBUM;
            }
            Data.Add(mdd);
        }

        // Example: 3 owned out of 10 released monsters shows as "3/10".
        monsterCount.text = UIUtil.Format("{0:n0}", ownMonsterCount) + "/" + UIUtil.Format("{0:n0}", totalMonsterCount);
    }

    /// <summary>
    /// モンスター図鑑用の、所持モンスターリスト初期化
    /// </summary>
    private void InitOwnMonsterList()
    {
        // Cleared first so that a repeated call rebuilds the list instead of appending to old IDs.
        m_ownMonsterList.Clear();
        //モンスター図鑑に表示するモンスター表示判定用データの作成
        Dictionary<int, userMonsterData>　_ownMonsterData = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
        foreach (KeyValuePair<int, userMonsterData> ownMonster in _ownMonsterData)
        {
            userMonsterData ownUserMonster = ownMonster.Value;
            //進化モンスター所持したら、モンスターデータ取得にいく
            if (ownUserMonster.EvolutionStep > 1)
            {
                // Only monsters above evolution step 1 need their master record, because its
                // MonsterCategoryId is what locates their earlier forms.
                monsterMasterData ownMonsterData = masterDataManager.Instance.getMonsterMasterData(ownUserMonster.MonsterId);
                //モンスターマスターデータが無い場合は、そのモンスターが無いはず
                if (ownMonsterData != null)
                {
                    //１進化より前
                    int _evoStep = ownUserMonster.EvolutionStep;
                    // The loop walks steps from EvolutionStep-1 down to 1. A step-3 monster looks
                    // up steps 2 and 1, adding three IDs in all with its own.
                    _evoStep--;

                    //今進化したモンスターのIDリストに追加
                    m_ownMonsterList.Add(ownMonsterData.MonsterId);

                    //一つ前の進化モンスターまで、IDリストに追加していく
                    for (; _evoStep > 0; _evoStep--)
                    {
                        //進化前モンスターのデータ取得
                        monsterMasterData _befEvolutionMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(ownMonsterData.MonsterCategoryId, _evoStep);
                        //取得できたらOwnモンスターのIDリストに追加
                        if(_befEvolutionMonsterMasterData != null)
                        {
                            m_ownMonsterList.Add(_befEvolutionMonsterMasterData.MonsterId);
                        }
                        //取得できなかった場合エラー
                        else
                        {
                            // A missing earlier step is logged and skipped; the lower steps are
                            // still tried.
                            Debug.LogError("A monster not found monsterCategoryId=" + ownMonsterData.MonsterCategoryId + ", evoStep=" + _evoStep);
                        }
                    }
                }
                else
                {
                    // Without a master record the held monster is logged and left out entirely,
                    // its current form included.
                    Debug.LogError("B monster not found ID=" + ownUserMonster.MonsterId);
                }
            }
            else
            {
                // Monsters at step 1 or below have no earlier forms, so only their own ID is
                // added.
                m_ownMonsterList.Add(ownUserMonster.MonsterId);
            }
        }
    }

	/// <summary>
	/// Returns true on the first match; with an empty owned list every monster shows as unowned.
	/// </summary>
	private bool IsOwnMonster(int monsterId)
	{
		for (var i = 0; i < m_ownMonsterList.Count; ++i)
			if (m_ownMonsterList[i] == monsterId)
				return true;

		return false;
	}
}
