/*
 * Plain holder for one AI break entry: an attribute, a width and height, a puzzle parameter
 * string, a point value and a turn count. It has no data-string methods, and
 * DungeonFloorMonsterAI's serialisation never reads or writes it, so its values come only from the
 * property setters. puzzleParam starts as an empty string, not null.
 */
using System;

public class DungeonFloorMonsterAIBreak
{
    public DungeonFloorMonsterAIBreak()
    {
        attribute = 0;
        width = 0;
		height = 0;
        puzzleParam = string.Empty;
        point = 0;
		turn = 0;
    }

    private int attribute;
    public int Attribute { get { return attribute; } set { attribute = value; } }
    private int width;
    public int Width{get{return width;}set{width=value;}}
    private int height;
    public int Height{get{return height;}set{height=value;}}
    private string puzzleParam;
    public string PuzzleParam{get{return puzzleParam;}set{puzzleParam=value;}}
    private int point;
    public int Point{get{return point;}set{point=value;}}
	private int turn;
	public int Turn{get{return turn;}set{turn=value;}}
}
