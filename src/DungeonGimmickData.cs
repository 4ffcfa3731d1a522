/*
 * Plain holder for one dungeon gimmick: a type, a count, a point value and a turn count, all zero
 * until set. It has no serialisation of its own and only stores what callers assign through the
 * properties.
 */
using System;


public class DungeonGimmickData
{
    public DungeonGimmickData()
    {
        type = 0;
        num = 0;
        point = 0;
        turn = 0;
    }

    private int type;
    public int Type { get { return type; } set { type = value; } }
    private int num;
    public int Num { get { return num; } set { num = value; } }
    private int point;
    public int Point { get { return point; } set { point = value; } }
    private int turn;
    public int Turn { get { return turn; } set { turn = value; } }

    public void DumpLog()
    {

    }
}
