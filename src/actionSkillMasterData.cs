/*
 * Holds one monster action skill's master record and builds it from one of three sources: a
 * JSONObject, a string-keyed dictionary, or a MonsterActionSkillTable row. Each makeInstance
 * overload copies the source values into the private fields. The two keyed overloads pick
 * camelCase or snake_case key names from isFromServer. Every overload then passes the description
 * through Misc.AdjustReturnKeyWord and calls LoadSkillPattern last. LoadSkillPattern turns the
 * underscore-separated puzzle string into a flat int array and a width-by-height grid, so width,
 * height and the puzzle string must all be set before it runs. Public setters change single values
 * afterwards but do not rebuild the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Plain data holder built through the makeInstance overloads, because many values, such as rate
/// and the option and arena values, have private setters and are filled only there.
/// </summary>
public class actionSkillMasterData
{
	/// <summary>
	/// Read from the monster action skill id key or table column; no overload checks it, so an
	/// absent key leaves 0.
	/// </summary>
	private int skillID;
	private string skillName;
	private string skillDescription;
	private int skillGroupID;
	/// <summary>
	/// Starts at 1, and only the dictionary overload can leave it there, when its icon key is
	/// absent; the JSON overload passes 0 as the default for that key, and the table overload
	/// always copies the row's value.
	/// </summary>
	private int iconId = 1;
	/// <summary>
	/// Filled only by the table overload; the JSON and dictionary overloads leave it null.
	/// </summary>
	private string iconText;
	/// <summary>
	/// search_group1 and search_group2 are likewise copied only from the table row and stay 0
	/// otherwise.
	/// </summary>
	private int search_group1;
	private int search_group2;
	private int animationId;
	private int animationLevel;
	private int type;
	private int skillAttribute;
	/// <summary>
	/// No factory assigns this; it stays 0 until the Effect setter writes it.
	/// </summary>
	private int effect;
	private int point;
	private int num;
	private int targetType;
	private int targetAttribute;
	private int subTargetAttribute;
	private int targetTribe;
	private int resultAttribute;
	private int resultDetail;
	private int turn;
	private int specialConditionType;
	private int specialConditionValue;
	private int chargeTurn;
	private int cutinType;
	private int limitNum;
	/// <summary>
	/// puzzleWidth and puzzleHeight size the grid built by LoadSkillPattern: the width is the outer
	/// array length and the height is each inner array's length.
	/// </summary>
	private int puzzleWidth;
	private int puzzleHeight;
	/// <summary>
	/// Underscore-separated numbers that LoadSkillPattern parses; it must be non-null whenever that
	/// method runs.
	/// </summary>
	private string puzzleParam;

    public int SkillID
    {
        get
        {
            return skillID;
        }
    }

    /// <summary>
    /// The only text value with a public setter; description and icon text can be set only inside
    /// the factories.
    /// </summary>
    public string SkillName
    {
        get
        {
            return skillName;
        }
        set
        {
            skillName = value;
        }
    }

    /// <summary>
    /// Returns the text after the factory's AdjustReturnKeyWord pass, not the raw source text.
    /// </summary>
    public string SkillDescription
    {
        get
        {
            return skillDescription;
        }
    }

    public int SkillGroupID
    {
        get
        {
            return skillGroupID;
        }
    }

    public int IconId
    {
        get
        {
            return iconId;
        }
    }

    public string IconText
    {
        get
        {
            return iconText;
        }
    }

    public int SearchGroup1
    {
        get
        {
            return search_group1;
        }
    }

    public int SearchGroup2
    {
        get
        {
            return search_group2;
        }
    }

    public int AnimationId
    {
        get
        {
            return animationId;
        }
    }

    public int AnimationLevel
    {
        get
        {
            return animationLevel;
        }
    }

    public int Type
    {
        get
        {
            return type;
        }
    }

    public int SkillAttribute
    {
        get
        {
            return skillAttribute;
        }
    }

    public int Effect
    {
        get
        {
            return effect;
        }

        set
        {
            effect = value;
        }
    }
    
    /// <summary>
    /// Read-only outside this class; the three factories set it, using the key rate in both key
    /// styles.
    /// </summary>
    public int rate { get; private set; }

    /// <summary>
    /// Point and the other properties with public setters can be changed after creation, but none
    /// of them feeds LoadSkillPattern except the three puzzle ones.
    /// </summary>
    public int Point
    {
        get
        {
            return point;
        }

        set
        {
            point = value;
        }
    }

    public int Num
    {
        get
        {
            return num;
        }

        set
        {
            num = value;
        }
    }

    public int Target_type
    {
        get
        {
            return targetType;
        }

        set
        {
            targetType = value;
        }
    }

    public int Target_attribute
    {
        get
        {
            return targetAttribute;
        }

        set
        {
            targetAttribute = value;
        }
    }

    public int SubTargetAttribute
    {
        get
        {
            return subTargetAttribute;
        }

        set
        {
            subTargetAttribute = value;
        }
    }

    public int TargetTribe
    {
        get
        {
            return targetTribe;
        }

        set
        {
            targetTribe = value;
        }
    }

    public int Result_attribute
    {
        get
        {
            return resultAttribute;
        }

        set
        {
            resultAttribute = value;
        }
    }

    public int ResultDetail
    {
        get
        {
            return resultDetail;
        }

        set
        {
            resultDetail = value;
        }
    }

    public int Turn
    {
        get
        {
            return turn;
        }

        set
        {
            turn = value;
        }
    }

    /// <summary>
    /// Filled from the chainAddPoint or chain_add_point key; the private setter means only the
    /// factories write it.
    /// </summary>
    public int chainAddPoint { get; private set; }

    public int SpecialConditionType
    {
        get
        {
            return specialConditionType;
        }

        set
        {
            specialConditionType = value;
        }
    }

    public int SpecialConditionValue
    {
        get
        {
            return specialConditionValue;
        }

        set
        {
            specialConditionValue = value;
        }
    }

    public int ChargeTurn
    {
        get
        {
            return chargeTurn;
        }

        set
        {
            chargeTurn = value;
        }
    }

    public int CutinType
    {
        get
        {
            return cutinType;
        }

        set
        {
            cutinType = value;
        }
    }

    /// <summary>
    /// The option values and the arena values below are a second group read from keys prefixed
    /// option or arena. Like rate, only the factories fill them. The JSON overload passes 0 as each
    /// default, and the dictionary overload leaves them at 0 when a key is absent.
    /// </summary>
    public int optionTargetType { get; private set; }
    public int optionTargetAttribute { get; private set; }
    public int optionTargetTribe { get; private set; }
    public int optionResultAttribute { get; private set; }
    public int optionTurn { get; private set; }
    public int optionRate { get; private set; }
    public int optionPoint { get; private set; }
    public int optionChainAddPoint { get; private set; }
    public int arenaPoint { get; private set; }
    public int arenaChainAddPoint { get; private set; }
    public int arenaOptionPoint { get; private set; }
    public int arenaOptionChainAddPoint { get; private set; }

	public int LimitNum
    {
        get
        {
            return limitNum;
        }

        set
        {
            limitNum = value;
        }
    }

    /// <summary>
    /// Changing width, height or PuzzleParam through these setters does not touch
    /// Puzzle_param_Array or the grid; call LoadSkillPattern again afterwards, or the grid keeps
    /// its old shape and values.
    /// </summary>
    public int Puzzle_width
    {
        get
        {
            return puzzleWidth;
        }

        set
        {
            puzzleWidth = value;
        }
    }

    public int Puzzle_height
    {
        get
        {
            return puzzleHeight;
        }

        set
        {
            puzzleHeight = value;
        }
    }

    /// <summary>
    /// Setting null here makes the next LoadSkillPattern call throw on its Length check, while an
    /// empty string clears the pattern.
    /// </summary>
    public string PuzzleParam
    {
        get
        {
            return puzzleParam;
        }

        set
        {
            puzzleParam = value;
        }
    }

    /// <summary>
    /// Flat list of the parsed puzzle numbers in string order, one entry per underscore-separated
    /// piece, rebuilt on each LoadSkillPattern call.
    /// </summary>
    public int[] Puzzle_param_Array { get; private set; }
    /// <summary>
    /// Indexed [column][row], column first: the outer length is Puzzle_width and each inner length
    /// is Puzzle_height.
    /// </summary>
    public int[][] Puzzle_param_Array_Two_Dimension { get; private set; }
	
    /// <summary>
    /// Splits PuzzleParam on '_' into ints and lays them into the width-by-height grid, filling
    /// each row left to right. For example, with width 3, height 2 and "1_0_2_0_3_0", cell [2][0]
    /// is 2 and cell [1][1] is 3. A null PuzzleParam throws here. An empty string gives no cells.
    /// </summary>
    public void LoadSkillPattern()
    {
        // The length check matters because Split on an empty string yields one empty piece. That
        // piece would parse to a single 0 and land in cell [0][0], where width 0 would also divide
        // by zero.
        string[] splitStr = puzzleParam.Length > 0 ? puzzleParam.Split('_') : new string[0];

        //convert the string array to int array
        int[] arrayInt = new int[splitStr.Length];

        for (int i = 0; i < splitStr.Length; i++)
        {
            int outVal;
            // A piece that does not parse becomes 0 rather than being dropped, so "1__2" yields 1,
            // 0, 2 and later values keep their positions in the grid.
            if (Int32.TryParse(splitStr[i], out outVal))
            {
                arrayInt[i] = outVal;
            }
            else
            {
                arrayInt[i] = 0;
            }
        }
        // Stored before the grid is built because the placement loop below reads from this
        // property.
        this.Puzzle_param_Array = arrayInt;

        // A fresh grid replaces any earlier one, so a repeated call keeps no values from a
        // previous pattern.
        this.Puzzle_param_Array_Two_Dimension = new int[this.Puzzle_width][];
        for (int i = 0; i < this.Puzzle_param_Array_Two_Dimension.Length; i++)
        {
            // Every column gets its own array of Puzzle_height zeros, so the grid is rectangular
            // even though the type is int[][].
            this.Puzzle_param_Array_Two_Dimension[i] = new int[this.Puzzle_height];
        }

        {
            int currWidth, currHeight;
            // Precondition: the value count must not exceed width times height, and width must be
            // non-zero whenever any value exists, since each index is taken modulo and divided by
            // the width and then written into the fixed-size grid.
            for (int i = 0; i < this.Puzzle_param_Array.Length; i++)
            {
                // Row-major order: i modulo width gives the column and i divided by width gives
                // the row, so with width 4 the value at index 6 goes to column 2, row 1.
                currWidth = i % this.Puzzle_width;
                currHeight = i / this.Puzzle_width;
                // Cells past the last value keep 0. For example, width 2, height 2 and "5_6_7"
                // give [0][0]=5, [1][0]=6, [0][1]=7 and [1][1]=0.
                this.Puzzle_param_Array_Two_Dimension[currWidth][currHeight] = this.Puzzle_param_Array[i];
            }
        }

    }

    /// <summary>
    /// Builds from a JSONObject. The two branches differ only in key names and fill the same
    /// fields; name, description, type, num, turn, rate, point, width and height use the same key
    /// in both. The parameter i is not read, and iconText and the search groups are not set here.
    /// </summary>
    public static actionSkillMasterData makeInstance(JSONObject json, bool isFromServer , int i)
    {
        actionSkillMasterData newData = new actionSkillMasterData();

        if (isFromServer)
        {
            // Server camelCase key names, including targetType as in the dictionary factory.
            newData.skillID = json.GetInt("monsterActionSkillId", 0);
            newData.skillName = json.GetString("name", string.Empty);
            newData.skillDescription = json.GetString("description", string.Empty);
            newData.skillGroupID = json.GetInt("skillGroupId", 0);
            newData.iconId = json.GetInt("iconId", 0);
            newData.animationId = json.GetInt("animationId", 0);
            newData.animationLevel = json.GetInt("animationLevel", 0);
            newData.type = json.GetInt("type", 0);
            newData.skillAttribute = json.GetInt("skillAttribute", 0);
            newData.targetType = json.GetInt("targetType", 0);
            // width and height have no camelCase or snake_case variant and must agree with the
            // number of values in puzzleParam for LoadSkillPattern to place them all.
            newData.puzzleWidth = json.GetInt("width", 0);
            newData.puzzleHeight = json.GetInt("height", 0);
            // The default passed is string.Empty rather than null, and LoadSkillPattern treats
            // that value as an empty pattern.
            newData.puzzleParam = json.GetString("puzzleParam", string.Empty);
            newData.num = json.GetInt("num", 0);
            newData.targetAttribute = json.GetInt("targetAttribute", 0);
            newData.subTargetAttribute = json.GetInt("subTargetAttribute", 0);
            newData.targetTribe = json.GetInt("targetTribe", 0);
            newData.resultAttribute = json.GetInt("resultAttribute", 0);
            newData.resultDetail = json.GetInt("resultDetail", 0);
            newData.turn = json.GetInt("turn", 0);
            newData.rate = json.GetInt("rate", 0);
            newData.point = json.GetInt("point", 0);
            newData.chainAddPoint = json.GetInt("chainAddPoint", 0);
            newData.specialConditionType = json.GetInt("specialConditionType", 0);
            newData.specialConditionValue = json.GetInt("specialConditionValue", 0);
            newData.optionTargetType = json.GetInt("optionTargetType", 0);
            newData.optionTargetAttribute = json.GetInt("optionTargetAttribute", 0);
            newData.optionTargetTribe = json.GetInt("optionTargetTribe", 0);
            newData.optionResultAttribute = json.GetInt("optionResultAttribute", 0);
            newData.optionTurn = json.GetInt("optionTurn", 0);
            newData.optionRate = json.GetInt("optionRate", 0);
            newData.optionPoint = json.GetInt("optionPoint", 0);
            newData.optionChainAddPoint = json.GetInt("optionChainAddPoint", 0);
            newData.arenaPoint = json.GetInt("arenaPoint", 0);
            newData.arenaChainAddPoint = json.GetInt("arenaChainAddPoint", 0);
            newData.arenaOptionPoint = json.GetInt("arenaOptionPoint", 0);
            newData.arenaOptionChainAddPoint = json.GetInt("arenaOptionChainAddPoint", 0);
            newData.limitNum = json.GetInt("limitNum", 0);
            newData.chargeTurn = json.GetInt("chargeTurn", 0);
            newData.cutinType = json.GetInt("cutinType", 0);
        }
        else
        {
            // snake_case key names; each key here has a counterpart in the dictionary overload's
            // else branch, and a change to one should be matched in the other.
            newData.skillID = json.GetInt("monster_action_skill_id", 0);
            newData.skillName = json.GetString("name", string.Empty);
            newData.skillDescription = json.GetString("description", string.Empty);
            newData.skillGroupID = json.GetInt("skill_group_id", 0);
            newData.iconId = json.GetInt("icon_id", 0);
            newData.animationId = json.GetInt("animation_id", 0);
            newData.animationLevel = json.GetInt("animation_level", 0);
            newData.type = json.GetInt("type", 0);
            newData.skillAttribute = json.GetInt("skill_attribute", 0);
            newData.targetType = json.GetInt("target_type", 0);
            newData.puzzleWidth = json.GetInt("width", 0);
            newData.puzzleHeight = json.GetInt("height", 0);
            newData.puzzleParam = json.GetString("puzzle_param", string.Empty);
            newData.num = json.GetInt("num", 0);
            newData.targetAttribute = json.GetInt("target_attribute", 0);
            newData.subTargetAttribute = json.GetInt("sub_target_attribute", 0);
            newData.targetTribe = json.GetInt("target_tribe", 0);
            newData.resultAttribute = json.GetInt("result_attribute", 0);
            newData.resultDetail = json.GetInt("result_detail", 0);
            newData.turn = json.GetInt("turn", 0);
            newData.rate = json.GetInt("rate", 0);
            newData.point = json.GetInt("point", 0);
            newData.chainAddPoint = json.GetInt("chain_add_point", 0);
            newData.specialConditionType = json.GetInt("special_condition_type", 0);
            newData.specialConditionValue = json.GetInt("special_condition_value", 0);
            newData.optionTargetType = json.GetInt("option_target_type", 0);
            newData.optionTargetAttribute = json.GetInt("option_target_attribute", 0);
            newData.optionTargetTribe = json.GetInt("option_target_tribe", 0);
            newData.optionResultAttribute = json.GetInt("option_result_attribute", 0);
            newData.optionTurn = json.GetInt("option_turn", 0);
            newData.optionRate = json.GetInt("option_rate", 0);
            newData.optionPoint = json.GetInt("option_point", 0);
            newData.optionChainAddPoint = json.GetInt("option_chain_add_point", 0);
            newData.arenaPoint = json.GetInt("arena_point", 0);
            newData.arenaChainAddPoint = json.GetInt("arena_chain_add_point", 0);
            newData.arenaOptionPoint = json.GetInt("arena_option_point", 0);
            newData.arenaOptionChainAddPoint = json.GetInt("arena_option_chain_add_point", 0);
            newData.limitNum = json.GetInt("limit_num", 0);
            newData.chargeTurn = json.GetInt("charge_turn", 0);
            newData.cutinType = json.GetInt("cutin_type", 0);
        }

        // Runs after both branches so either key style gets the same description treatment, and
        // its result replaces the stored description.
        newData.skillDescription = Misc.AdjustReturnKeyWord(newData.skillDescription);

		// Must stay last because it reads puzzleWidth, puzzleHeight and puzzleParam, which are set
		// only in the branches above.
		newData.LoadSkillPattern();

        return newData;
    }

    /// <summary>
    /// Dictionary version of the JSON factory with the same key sets, including targetType /
    /// target_type. A missing key leaves the field at its default, so
    /// puzzleParam stays null and LoadSkillPattern throws unless the puzzle param key is present.
    /// Convert.ToInt32 throws on values it cannot convert. The parameter i is not read.
    /// </summary>
    public static actionSkillMasterData makeInstance(System.Collections.Generic.Dictionary<string , object> json, bool isFromServer , int i)
    {
        actionSkillMasterData newData = new actionSkillMasterData();
        
        if (isFromServer)
        {
            {
                // Each block scopes its own objVal. TryGetValue guards the read, so only a present
                // key overwrites the field.
                object objVal;
                // Convert.ToInt32 also accepts numeric strings and floating values: "12" loads as
                // 12, and 2.5 rounds to the nearest even integer, giving 2.
                if (json.TryGetValue("monsterActionSkillId", out objVal))
                    newData.skillID = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("name", out objVal))
                    newData.skillName = Convert.ToString(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("description", out objVal))
                    newData.skillDescription = Convert.ToString(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("skillGroupId", out objVal))
                    newData.skillGroupID = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("iconId", out objVal))
                    newData.iconId = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("animationId", out objVal))
                    newData.animationId = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("animationLevel", out objVal))
                    newData.animationLevel = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("type", out objVal))
                    newData.type = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("skillAttribute", out objVal))
                    newData.skillAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("targetType", out objVal))
                    newData.targetType = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("width", out objVal))
                    newData.puzzleWidth = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("height", out objVal))
                    newData.puzzleHeight = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                // A present key whose value is null gives an empty string through
                // Convert.ToString, so LoadSkillPattern then sees an empty pattern rather than
                // null.
                if (json.TryGetValue("puzzleParam", out objVal))
                    newData.puzzleParam = Convert.ToString(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("num", out objVal))
                    newData.num = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("targetAttribute", out objVal))
                    newData.targetAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("subTargetAttribute", out objVal))
                    newData.subTargetAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("targetTribe", out objVal))
                    newData.targetTribe = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("resultAttribute", out objVal))
                    newData.resultAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("resultDetail", out objVal))
                    newData.resultDetail = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("turn", out objVal))
                    newData.turn = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("rate", out objVal))
                    newData.rate = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("point", out objVal))
                    newData.point = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("chainAddPoint", out objVal))
                    newData.chainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("specialConditionType", out objVal))
                    newData.specialConditionType = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("specialConditionValue", out objVal))
                    newData.specialConditionValue = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionTargetType", out objVal))
                    newData.optionTargetType = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionTargetAttribute", out objVal))
                    newData.optionTargetAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionTargetTribe", out objVal))
                    newData.optionTargetTribe = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionResultAttribute", out objVal))
                    newData.optionResultAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionTurn", out objVal))
                    newData.optionTurn = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionRate", out objVal))
                    newData.optionRate = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionPoint", out objVal))
                    newData.optionPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("optionChainAddPoint", out objVal))
                    newData.optionChainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arenaPoint", out objVal))
                    newData.arenaPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arenaChainAddPoint", out objVal))
                    newData.arenaChainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arenaOptionPoint", out objVal))
                    newData.arenaOptionPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arenaOptionChainAddPoint", out objVal))
                    newData.arenaOptionChainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if ( json.TryGetValue("limitNum", out objVal) )
                    newData.limitNum = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("chargeTurn", out objVal))
                    newData.chargeTurn = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("cutinType", out objVal))
                    newData.cutinType = Convert.ToInt32(objVal);
            }
        }
        else
        {
            {
                // The snake_case branch mirrors the camelCase one key for key; a key added to one
                // branch needs its counterpart in the other and in the JSON overload.
                object objVal;
                if (json.TryGetValue("monster_action_skill_id", out objVal))
                    newData.skillID = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("name", out objVal))
                    newData.skillName = Convert.ToString(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("description", out objVal))
                    newData.skillDescription = Convert.ToString(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("skill_group_id", out objVal))
                    newData.skillGroupID = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("icon_id", out objVal))
                    newData.iconId = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("animation_id", out objVal))
                    newData.animationId = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("animation_level", out objVal))
                    newData.animationLevel = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("type", out objVal))
                    newData.type = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("skill_attribute", out objVal))
                    newData.skillAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("target_type", out objVal))
                    newData.targetType = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("width", out objVal))
                    newData.puzzleWidth = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("height", out objVal))
                    newData.puzzleHeight = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("puzzle_param", out objVal))
                    newData.puzzleParam = Convert.ToString(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("num", out objVal))
                    newData.num = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("target_attribute", out objVal))
                    newData.targetAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("sub_target_attribute", out objVal))
                    newData.subTargetAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("target_tribe", out objVal))
                    newData.targetTribe = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("result_attribute", out objVal))
                    newData.resultAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("result_detail", out objVal))
                    newData.resultDetail = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("turn", out objVal))
                    newData.turn = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("rate", out objVal))
                    newData.rate = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("point", out objVal))
                    newData.point = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("chain_add_point", out objVal))
                    newData.chainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("special_condition_type", out objVal))
                    newData.specialConditionType = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("special_condition_value", out objVal))
                    newData.specialConditionValue = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_target_type", out objVal))
                    newData.optionTargetType = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_target_attribute", out objVal))
                    newData.optionTargetAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_target_tribe", out objVal))
                    newData.optionTargetTribe = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_result_attribute", out objVal))
                    newData.optionResultAttribute = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_turn", out objVal))
                    newData.optionTurn = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_rate", out objVal))
                    newData.optionRate = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_point", out objVal))
                    newData.optionPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("option_chain_add_point", out objVal))
                    newData.optionChainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arena_point", out objVal))
                    newData.arenaPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arena_chain_add_point", out objVal))
                    newData.arenaChainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arena_option_point", out objVal))
                    newData.arenaOptionPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("arena_option_chain_add_point", out objVal))
                    newData.arenaOptionChainAddPoint = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if ( json.TryGetValue("limit_num", out objVal) )
                    newData.limitNum = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("charge_turn", out objVal))
                    newData.chargeTurn = Convert.ToInt32(objVal);
            }
            {
                object objVal;
                if (json.TryGetValue("cutin_type", out objVal))
                    newData.cutinType = Convert.ToInt32(objVal);
            }
        }
        
		// If neither description key was present, skillDescription is still null at this point,
		// unlike the JSON overload's empty-string default.
		newData.skillDescription = Misc.AdjustReturnKeyWord(newData.skillDescription);

		// Last step, after width, height and the puzzle param have had their chance to be set.
		// Width and height stay 0 when their keys are absent, which works only with an empty
		// pattern.
		newData.LoadSkillPattern();

        return newData;
    }

    /// <summary>
    /// Copies a MonsterActionSkillTable row property by property, with no key lookup and no
    /// isFromServer choice; it is the only overload that fills iconText and both search groups.
    /// </summary>
    public static actionSkillMasterData makeInstance(MonsterActionSkillTable.MonsterActionSkillData data)
    {
        // There is no null check on data, so a null row throws at the first property read.
        actionSkillMasterData newData = new actionSkillMasterData();

        newData.skillID = data.MonsterActionSkillId;
        newData.skillName = data.Name;
        newData.skillDescription = data.Description;
        newData.skillGroupID = data.SkillGroupId;
        newData.iconId = data.IconId;
        newData.iconText = data.IconText;
        newData.search_group1 = data.search_group1_;
        newData.search_group2 = data.search_group2_;
        newData.animationId = data.AnimationId;
        newData.animationLevel = data.AnimationLevel;
        newData.type = data.Type;
        newData.skillAttribute = data.SkillAttribute;
        newData.targetType = data.TargetType;
        newData.puzzleWidth = data.Width;
        newData.puzzleHeight = data.Height;
        // Copied as given: a null value here makes LoadSkillPattern below throw, while an empty
        // string gives an empty grid.
        newData.puzzleParam = data.PuzzleParam;
        newData.num = data.Num;
        newData.targetAttribute = data.TargetAttribute;
        newData.subTargetAttribute = data.SubTargetAttribute;
        newData.targetTribe = data.TargetTribe;
        newData.resultAttribute = data.ResultAttribute;
        newData.resultDetail = data.ResultDetail;
        newData.turn = data.Turn;
        newData.rate = data.Rate;
        newData.point = data.Point;
        newData.chainAddPoint = data.ChainAddPoint;
        newData.specialConditionType = data.SpecialConditionType;
        newData.specialConditionValue = data.SpecialConditionValue;
        newData.optionTargetType = data.OptionTargetType;
        newData.optionTargetAttribute = data.OptionTargetAttribute;
        newData.optionTargetTribe = data.OptionTargetTribe;
        newData.optionResultAttribute = data.OptionResultAttribute;
        newData.optionTurn = data.OptionTurn;
        newData.optionRate = data.OptionRate;
        newData.optionPoint = data.OptionPoint;
        newData.optionChainAddPoint = data.OptionChainAddPoint;
        newData.arenaPoint = data.ArenaPoint;
        newData.arenaChainAddPoint = data.ArenaChainAddPoint;
        newData.arenaOptionPoint = data.ArenaOptionPoint;
        newData.arenaOptionChainAddPoint = data.ArenaOptionChainAddPoint;
        newData.limitNum = data.LimitNum;
        newData.chargeTurn = data.ChargeTurn;
        newData.cutinType = data.CutinType;

        // Same description step as the other overloads, applied to the copied row text.
        newData.skillDescription = Misc.AdjustReturnKeyWord(newData.skillDescription);

		// Builds the pattern from the copied width, height and PuzzleParam; the row object itself
		// is not kept.
		newData.LoadSkillPattern();

        return newData;
    }

    public void DumpLog( int i )
    {
    }
}
