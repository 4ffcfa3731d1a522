/*
 * Shows a caller-supplied set of monster IDs in a drum-roll view and marks each released one as
 * owned or not owned. Start is empty, so nothing is set up until a caller invokes LoadMonsterData
 * with a list. That call stores the list, rebuilds the owned-ID list, wires Data and the
 * parameterless loader into PassingParameter and LoadData, and then runs the base Start. A held
 * monster counts as owned, and so does each of its earlier evolution steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrumRollViewEventMonster : DrumRollView
{
    private List<int> m_monsterList = new List<int>();
    private List<int> m_ownMonsterList = new List<int>();

    /// <summary>
    /// Left empty so that the base setup does not run by itself; it waits for the list-taking
    /// LoadMonsterData.
    /// </summary>
    protected override void Start()
    {
    }

    public void LoadMonsterData(List<int> monsterList)
    {
        // The caller's list is kept by reference, not copied, so later changes to it show up in
        // the next load.
        m_monsterList = monsterList;
        InitOwnMonsterList();

        PassingParameter = new Dictionary<string, object>();
        PassingParameter.Add("Data", Data);
        // Assigns the parameterless LoadMonsterData overload, matching the no-argument loaders
        // used with LoadData elsewhere.
        LoadData = LoadMonsterData;

        base.Start();
    }

    /// <summary>
    /// イベントのモンスター表示用のデータロードメソッド
    /// </summary>
    public void LoadMonsterData()
    {
        // Keeps the caller's order; a duplicate ID in the input gives a duplicate row.
        for (int i = 0; i < m_monsterList.Count; ++i)
        {
            // md is used without a null check, so each ID in the list is expected to have a master
            // entry. Entries without ReleaseFlg produce no row.
            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(m_monsterList[i]);
            if (md.ReleaseFlg)
            {
                UIMonsterData mdd = MonsterManager.CreateMD_FromMID(m_monsterList[i]);
                if (IsOwnMonster(m_monsterList[i]))
                {
                    mdd.IconState = UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER;
                }
                else
                {
                    mdd.IconState = UIMonsterData.ICON_STATE.ALBUM;
                }
                Data.Add(mdd);
            }
        }
    }

    /// <summary>
    /// モンスター図鑑用の、所持モンスターリスト初期化
    /// </summary>
    private void InitOwnMonsterList()
    {
        // Cleared so that each LoadMonsterData call starts from the current user data.
        m_ownMonsterList.Clear();
        //モンスター図鑑に表示するモンスター表示判定用データの作成
        Dictionary<int, userMonsterData> ownMonsterData = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
        foreach (KeyValuePair<int, userMonsterData> ownMonster in ownMonsterData)
        {
            userMonsterData ownUserMonster = ownMonster.Value;
            //進化モンスター所持したら、モンスターデータ取得にいく
            if (ownUserMonster.EvolutionStep > 1)
            {
                // As in the album version, a missing master entry or evolution step is logged
                // and skipped.
                monsterMasterData ownMonsterData2 = masterDataManager.Instance.getMonsterMasterData(ownUserMonster.MonsterId);
                if (ownMonsterData2 == null)
                {
                    Debug.LogError("Monster master data not found: " + ownUserMonster.MonsterId);
                    // A held monster with no master record is dropped entirely, its own ID
                    // included.
                    continue;
                }
                //１進化より前
                int _evoStep = ownUserMonster.EvolutionStep;
                // Steps from EvolutionStep-1 down to 1 are looked up by category. For example, a
                // step-2 monster adds its own ID and the step-1 ID.
                _evoStep--;

                //今進化したモンスターのIDリストに追加
                m_ownMonsterList.Add(ownMonsterData2.MonsterId);

                //一つ前の進化モンスターまで、IDリストに追加していく
                for (; _evoStep > 0; _evoStep--)
                {
                    //進化前モンスターのデータ取得
                    monsterMasterData _befEvolutionMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(ownMonsterData2.MonsterCategoryId, _evoStep);
                    if (_befEvolutionMonsterMasterData == null)
                    {
                        Debug.LogError("Evolution monster master data not found: " + ownMonsterData2.MonsterCategoryId + " step " + _evoStep);
                        // Skips only this step; the lower steps are still tried.
                        continue;
                    }
                    //Ownモンスターのリストに追加
                    m_ownMonsterList.Add(_befEvolutionMonsterMasterData.MonsterId);
                }
            }
            else
            {
                // Monsters at step 1 or below add only their own ID.
                m_ownMonsterList.Add(ownUserMonster.MonsterId);
            }
        }
    }

	/// <summary>
	/// Linear search that returns true on the first match and false when the owned list is empty.
	/// </summary>
	private bool IsOwnMonster(int monsterId)
	{
		for (var i = 0; i < m_ownMonsterList.Count; ++i)
			if (m_ownMonsterList[i] == monsterId)
				return true;

		return false;
	}
}
