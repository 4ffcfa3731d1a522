/*
 * Holds one AI action pattern: a first flag, a type, an HP range, priority and rate, a target
 * type, option and count fields, and the AI skill ids it refers to. Only nine fields travel in the
 * '/'-separated data string. Both methods use the order firstFlg, type, minHpRange, maxHpRange,
 * priority, rate, attackTargetType, worldEnemyAiSkillId, actionUsed. The option, party, enemy,
 * target monster and continue-action fields are not in the string, so they keep their set values,
 * zero by default, across a load.
 */
using System;

public class DungeonFloorMonsterAIPattern : LocalBaseData
{
    public DungeonFloorMonsterAIPattern()
    {
        firstFlg = 0;
        type = 0;
        minHpRange = 0;
        maxHpRange = 0;
        priority = 0;
        rate = 0;
		attackTargetType = 0;
        optionType = 0;
        optionNum = 0;
        partyNum = 0;
        enemyNum = 0;
        targetMonsterId = 0;
        worldEnemyAiSkillId = 0;
        actionUsed = 0;
        SetSepVal("/");
    }

    private int firstFlg;
    public int FirstFlg { get { return firstFlg; } set { firstFlg = value; } }
    private int type;
    public int Type { get { return type; } set { type = value; } }
    private int minHpRange;
    public int MinHpRange { get { return minHpRange; } set { minHpRange = value; } }
    private int maxHpRange;
    public int MaxHpRange { get { return maxHpRange; } set { maxHpRange = value; } }
    private int priority;
    public int Priority { get { return priority; } set { priority = value; } }
    private int rate;
    public int Rate { get { return rate; } set { rate = value; } }
	private int attackTargetType;
    public int AttackTargetType { get { return attackTargetType; } set { attackTargetType = value; } }
    private int optionType;
    public int OptionType { get { return optionType; } set { optionType = value; } }
    private int optionNum;
    public int OptionNum { get { return optionNum; } set { optionNum = value; } }
    private int partyNum;
    public int PartyNum { get { return partyNum; } set { partyNum = value; } }
    private int enemyNum;
    public int EnemyNum { get { return enemyNum; } set { enemyNum = value; } }
    private int targetMonsterId;
    public int TargetMonsterId { get { return targetMonsterId; } set { targetMonsterId = value; } }
    private int worldEnemyAiSkillId;
    public int WorldEnemyAiSkillId { get { return worldEnemyAiSkillId; } set { worldEnemyAiSkillId = value; } }
    /// <summary>
    /// continueActAiSkillId1 and continueActAiSkillId2 are not assigned in the constructor, so they
    /// start at the int default of zero.
    /// </summary>
    private int continueActAiSkillId1;
    public int ContinueActAiSkillId1 { get { return continueActAiSkillId1; } set { continueActAiSkillId1 = value; } }
    private int continueActAiSkillId2;
    public int ContinueActAiSkillId2 { get { return continueActAiSkillId2; } set { continueActAiSkillId2 = value; } }
    private int actionUsed;
    public int ActionUsed { get { return actionUsed; } set { actionUsed = value; } }

    public void DumpLog(int id)
    {

    }
    public override Boolean LoadDataString(string strData)
    {
        SetStringData(strData);
        firstFlg = PopInt();
        type=PopInt();
        minHpRange=PopInt();
		maxHpRange=PopInt();
        priority=PopInt();
        rate=PopInt();
        attackTargetType = PopInt();
        // worldEnemyAiSkillId is read straight after attackTargetType. Fields from optionType
        // through targetMonsterId have no slot in the string.
        worldEnemyAiSkillId = PopInt();
        actionUsed = PopInt();

        return true;
    }
    /// <summary>
    /// This must mirror LoadDataString's order exactly. A value pushed out of place is read back
    /// into the wrong field, and every value after it shifts as well.
    /// </summary>
    public override string GetDataString()
    {
        ResetWork();
        PushData(firstFlg);
        PushData(type);
        PushData(minHpRange);
        PushData(maxHpRange);
        PushData(priority);
        PushData(rate);
        PushData(attackTargetType);
        PushData(worldEnemyAiSkillId);
        PushData(actionUsed);
        return m_oStrData;
    }
}
