/*
 * Reads a skill puzzle pattern from JSON: its size, attribute, point and a number string separated
 * by underscores. LoadSkillPattern turns that string into a flat array and a Width by Height grid.
 * With null JSON it logs an error and keeps zero sizes, an empty string and null arrays.
 */
using UnityEngine;

public class EventSkillPatternData 
{	
	public EventSkillPatternData( JSONObject json )
	{
		Width = 0;
		Height = 0;
		Attribute = 0;
		PatternStr = string.Empty;

		if( json != null ) {
			Width = json.GetInt( "width", 0 );
			Height = json.GetInt( "height", 0 );
			PatternStr = json.GetString( "puzzleParam", string.Empty );
			this.Point = json.GetInt( "point", 0 );
			Attribute = json.GetInt( "attribute", 0 );

			this.LoadSkillPattern();
		}
		else {
			Debug.LogError( "invalid json" );
		}
	}

	//--------------------------------------
	// public
	//--------------------------------------
	public int Width { get; private set; }	
	public int Height { get; private set; }

	public int Attribute { get; private set; }

	public string PatternStr { get; private set; }

	public int[] Puzzle_Array { get; private set; }
	public int[][] Puzzle_Array_Two_Dimension { get; private set; }

	//--------------------------------------
	// private
	//--------------------------------------
	private void LoadSkillPattern()
	{
		char[] sep = { '_' };
		string[] str_array = PatternStr.Split( sep );

		int[] int_array = new int[str_array.Length];
		for( int cnt = 0; cnt < str_array.Length; ++cnt ) {
			int value;
			// A token that is not an integer becomes 0, including empty tokens from doubled or
			// trailing underscores.
			if( int.TryParse( str_array[cnt], out value ) ) {
				int_array[cnt] = value;
			}
			else {
				int_array[cnt] = 0;
			}
		}

		this.Puzzle_Array = int_array;

		Puzzle_Array_Two_Dimension = new int[Width][];
		for( int cnt = 0; cnt < Puzzle_Array_Two_Dimension.Length; ++cnt ) {
			Puzzle_Array_Two_Dimension[cnt] = new int[Height];
		}

		// Cells fill row by row, with the outer array index as the column. For example, with Width
		// 3, index 4 lands at x 1, y 1.
		for( int cnt = 0; cnt < Puzzle_Array.Length; ++cnt ) {
			int x = cnt % Width;
			int y = cnt / Width;

			Puzzle_Array_Two_Dimension[x][y] = Puzzle_Array[cnt];
		}
	}

	public int Point { get; private set; }
}
