/*
 * Holds one AI skill's settings, plus a puzzle board layout kept both as a '_'-joined string and
 * as a parsed int array. Its '/'-separated data string carries eight values in the order id, type,
 * attribute, tribe, range_type, num, turn, point. The name, target enemy, hp, name display flag,
 * option values, animation id and board layout are set only through properties.
 */
using System;


public class DungeonFloorMonsterAISkill : LocalBaseData
{

    public DungeonFloorMonsterAISkill()
    {
        worldEnemyAiSkillId = 0;
        name = string.Empty;
        type = 0;
        attribute = 0;
        tribe = 0;
		range_type = 0;
        target_EnemyId = 0;
        num = 0;
        turn = 0;
        point = 0;
        hp = 0;
        skillNameViewFlg = 0;
        optionValue1 = 0;
        optionValue2 = 0;
        animationId = 0;
        // The constructor writes the field directly and bypasses the property setter. As a result,
        // PuzzleBoardFormArray stays null until PuzzleBoardForm is assigned through the property.
        puzzleBoardForm = "0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0";
        SetSepVal("/");
    }
    private int worldEnemyAiSkillId;
    public int WorldEnemyAiSkillId { get { return worldEnemyAiSkillId; } set { worldEnemyAiSkillId = value; } }
    private string name;
    public string Name { get { return name; } set { name = value; } }
    private int type;
    public int Type { get { return type; } set { type = value; } }
    private int attribute;
    public int Attribute { get { return attribute; } set { attribute = value; } }
    private int tribe;
    public int Tribe { get { return tribe; } set { tribe = value; } }
	private int range_type;
    public int Range_type { get { return range_type; } set { range_type = value; } }
    private int target_EnemyId;
    public int Target_EnemyId { get { return target_EnemyId; } set { target_EnemyId = value; } }
    private int num;
    public int Num { get { return num; } set { num=value; } }
    private int turn;
    public int Turn { get { return turn; } set { turn = value; } }
    private int point;
    public int Point { get { return point; } set { point = value; } }
    private int hp;
    public int Hp { get { return hp; } set { hp = value; } }
    private int skillNameViewFlg;
    public int SkillNameViewFlg { get { return skillNameViewFlg; } set { skillNameViewFlg = value; } }
    private int optionValue1;
    public int OptionValue1 { get { return optionValue1; } set { optionValue1 = value; } }
    private int optionValue2;
    public int OptionValue2 { get { return optionValue2; } set { optionValue2 = value; } }
    private int animationId;
    public int AnimationId { get { return animationId; } set { animationId = value; } }
    private string puzzleBoardForm;
    /// <summary>
    /// Assigning the string rebuilds the parsed array at once, so the string and the array agree
    /// after any set made through this property.
    /// </summary>
    public string PuzzleBoardForm { get { return puzzleBoardForm; } set { puzzleBoardForm = value; puzzleBoardFormArray = getPuzzleBoardFormArray(); } }
    private int[] puzzleBoardFormArray;
    public int[] PuzzleBoardFormArray { get { return puzzleBoardFormArray; } }
    /// <summary>
    /// Splits the layout on '_' and parses each piece as an int, and a piece that does not parse
    /// becomes 0. For example, "3_x_5" gives [3, 0, 5], and an empty string gives a single-element
    /// array [0]. A null layout makes Split throw.
    /// </summary>
    private int[] getPuzzleBoardFormArray()
    {
        char[] separator = new Char[] { '_' };
        string[] arrayStr = puzzleBoardForm.Split(separator);
        int[] array = new int[arrayStr.Length];
        for (int i = 0; i < arrayStr.Length; i++)
        {
            int num;
            if (int.TryParse(arrayStr[i], out num))
            {
                array[i] = num;
            }
            else
            {
                array[i] = 0;
            }
        }
        return array;
    }


    public void DumpLog(int id)
    {
        
    }
    /// <summary>
    /// Loading does not touch the name, hp, options or board layout, so PuzzleBoardForm and its
    /// array keep their current values.
    /// </summary>
    public override Boolean LoadDataString(string strData)
    {
        SetStringData(strData);
        worldEnemyAiSkillId = PopInt();
        type=PopInt();
        attribute = PopInt();
        tribe= PopInt();
		range_type= PopInt();
		num= PopInt();
        turn=PopInt();
		point=PopInt();
        return true;
    }
    public override string GetDataString()
    {
        ResetWork();
        PushData(worldEnemyAiSkillId);
        PushData(type);
        PushData(attribute);
        PushData(tribe);
		PushData(range_type);
		PushData(num);
        PushData(turn);
		PushData(point);
        return m_oStrData;
    }
}
