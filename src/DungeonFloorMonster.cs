/*
 * Holds one floor monster's stats, drop list and AI, and converts them to and from a '$'-separated
 * data string through the Pop and Push helpers of LocalBaseData. LoadDataString reads the fields
 * in a fixed order. It hands each drop string to a new AssetData and the AI string to a new
 * DungeonFloorMonsterAI, and each of these parses itself. GetDataString writes the same fields in
 * the same order. The two methods must stay in step, because adding, removing or reordering a
 * field in only one of them shifts every value after it.
 */
using System;

public class DungeonFloorMonster : LocalBaseData
{
    public DungeonFloorMonster()
    {
		wolrd_enemy_id = 0;
		monster_id = 0;
		monster_type = 0;
        hp = 0;
        attack = 0;
        defense = 0;
		attackTargetType = 0;
		init_attack_interval = 0;
		attack_interval = 0;
		size = 0;
		floor_no = 0;
        // Drops starts as an empty array rather than null, so the drops.Length read in
        // GetDataString works on a monster that was never loaded.
        drops = new AssetData[0];
        // The AI is created up front for the same reason: GetDataString calls ai.GetDataString
        // without a null check.
        ai = new DungeonFloorMonsterAI();
        escape_trun = 0;
        escape = 0;
        // '$' separates this object's own fields. The AI string embedded here uses '|' and its
        // entries use '/', and each sets its separator in its own constructor.
        SetSepVal("$");
    }

    private int wolrd_enemy_id;
    public int WorldEnemyId { get { return wolrd_enemy_id; } set { wolrd_enemy_id = value; } }
    private int monster_id;
    public int MonsterId{get{return monster_id;}set{monster_id=value;}}
    private int monster_type;
    public int MonsterType{get{return monster_type;}set{monster_type=value;}}

    private int hp;
    public int Hp { get { return hp; } set { hp = value; } }
    private int attack;
    public int Attack { get { return attack; } set { attack = value; } }
    private int defense;
    public int Defense { get { return defense; } set { defense = value; } }
	private int attackTargetType;
    public int AttackTargetType { get { return attackTargetType; } set { attackTargetType = value; } }
	private int init_attack_interval;
    public int InitAttackInterval { get { return init_attack_interval; } set { init_attack_interval = value; } }
	private int attack_interval;
    public int AttackInterval { get { return attack_interval; } set { attack_interval = value; } }
	private int size;
    public int Size { get { return size; } set { size = value; } }
	private int floor_no;
    public int FloorNo { get { return floor_no; } set { floor_no = value; } }
	private AssetData[] drops;
    public AssetData[] Drops { get { return drops; } set { drops = value; } }
	private DungeonFloorMonsterAI ai;
    public DungeonFloorMonsterAI AI { get { return ai; } set { ai = value; } }
    private int escape_trun;
    public int Escape_trun { get { return escape_trun; } set { escape_trun = value; } }
    private int escape;
    public int Escape { get { return escape; } set { escape = value; } }
    /// <summary>
    /// isBoss is neither read nor written by the data-string methods, so it does not survive a
    /// round trip and must be set separately after LoadDataString.
    /// </summary>
    public bool isBoss { get; set; }

    public void DumpLog(int id)
    {

    }
    public override Boolean LoadDataString( string strData)
	{
        SetStringData(strData);
        wolrd_enemy_id =PopInt();
		monster_id =PopInt();
		monster_type =PopInt();
		hp =PopInt();
		attack =PopInt();
		defense =PopInt();
		attackTargetType =PopInt();
		init_attack_interval =PopInt();
		attack_interval =PopInt();
		size =PopInt();
		floor_no =PopInt();
        // Each element of the popped array is one drop's own data string, and the new array is
        // sized to match that element count.
        string[] drops_array = PopStringArray();
        drops = new AssetData[drops_array.Length];
        for (int i = 0; i < drops_array.Length; i++)
        {
            drops[i] = new AssetData();
            drops[i].LoadDataString(drops_array[i]);
        }
        // A fresh AI object is built, so any AI assigned through the property before loading is
        // replaced, including its breaks array.
        ai = new DungeonFloorMonsterAI();
        ai.LoadDataString(PopString());
        escape_trun = PopInt();
        escape = PopInt();
		return true;
	}
	public override string GetDataString()
	{
		ResetWork();
		
		PushData(wolrd_enemy_id);
		PushData(monster_id);
		PushData(monster_type);
		PushData(hp);
		PushData(attack);
		PushData(defense);
		PushData(attackTargetType);
		PushData(init_attack_interval);
		PushData(attack_interval);
		PushData(size);
		PushData(floor_no);
        // Each drop becomes its own string, and the whole set is pushed as one array, which is the
        // shape LoadDataString reads back with PopStringArray.
        int num = drops.Length;
        string[] drops_datas = new string[num];
        for (int i = 0; i < num; i++)
        {
            drops_datas[i] = drops[i].GetDataString();
        }
        PushData(drops_datas);
        PushData(ai.GetDataString());
        PushData(escape_trun);
        PushData(escape);
		
		return m_oStrData;
	}
}
