/*
 * Groups a floor monster's AI into arrays of patterns, skills, dangers and breaks. It serialises
 * the first three into a '|'-separated string that DungeonFloorMonster embeds in its own data.
 * Each section is written as an array of child data strings, and each child builds or parses its
 * own '/'-separated string. Loading and writing both follow the order patterns, skills, dangers.
 * Breaks are not part of the string.
 */
using System;


public class DungeonFloorMonsterAI : LocalBaseData
{
    public DungeonFloorMonsterAI()
    {

        // Every array starts empty rather than null, so the Length reads in GetDataString work on
        // an AI that was never loaded.
        patterns = new DungeonFloorMonsterAIPattern[0];
        skills = new DungeonFloorMonsterAISkill[0];
        dangers = new DungeonFloorMonsterAIDanger[0];
        breaks = new DungeonFloorMonsterAIBreak[0];

        SetSepVal("|");
    }

    private DungeonFloorMonsterAIPattern[] patterns;
    public DungeonFloorMonsterAIPattern[] Patterns { get { return patterns; } set { patterns = value; } }
    private DungeonFloorMonsterAISkill[] skills;
    public DungeonFloorMonsterAISkill[] Skills { get { return skills; } set { skills = value; } }
    private DungeonFloorMonsterAIDanger[] dangers;
    public DungeonFloorMonsterAIDanger[] Dangers { get { return dangers; } set { dangers = value; } }
    private DungeonFloorMonsterAIBreak[] breaks;
    public DungeonFloorMonsterAIBreak[] Breaks { get { return breaks; } set { breaks = value; } }

    public void DumpLog()
    {

    }
    public override Boolean LoadDataString( string strData)
    {
        SetStringData(strData);
        // Each popped element is one pattern's own string. A new child object parses it, and the
        // array is sized to the element count.
        string[] pattern_array = PopStringArray();
        patterns = new DungeonFloorMonsterAIPattern[pattern_array.Length];
        for (int i = 0; i < pattern_array.Length; i++)
        {
            patterns[i] = new DungeonFloorMonsterAIPattern();
            patterns[i].LoadDataString(pattern_array[i]);
        }
        string[] skills_array = PopStringArray();
        skills = new DungeonFloorMonsterAISkill[skills_array.Length];
        for (int i = 0; i < skills_array.Length; i++)
        {
            skills[i] = new DungeonFloorMonsterAISkill();
            skills[i].LoadDataString(skills_array[i]);
        }
        string[] danger_array = PopStringArray();
        dangers = new DungeonFloorMonsterAIDanger[danger_array.Length];
        for (int i = 0; i < danger_array.Length; i++)
        {
            dangers[i] = new DungeonFloorMonsterAIDanger();
            dangers[i].LoadDataString(danger_array[i]);
        }
        // The breaks array is not touched here, so it keeps whatever contents it had before the
        // call.
        return true;
    }
    public override string GetDataString()
    {
        ResetWork();
        // num is reused for all three sections, and each section is pushed only after every child
        // in it has been converted to its string.
        int num = patterns.Length;
        string[] pattern_stirng = new string[num];
        for (int i = 0; i < num; i++)
        {
            pattern_stirng[i] = patterns[i].GetDataString();
        }
        PushData(pattern_stirng);

        num = skills.Length;
        string[] skill_stirng = new string[num];
        for (int i = 0; i < num; i++)
        {
            skill_stirng[i] = skills[i].GetDataString();
        }
        PushData(skill_stirng);

        num = dangers.Length;
        string[] danger_stirng = new string[num];
        for (int i = 0; i < num; i++)
        {
            danger_stirng[i] = dangers[i].GetDataString();
        }
        PushData(danger_stirng);

        return m_oStrData;
    }
}
