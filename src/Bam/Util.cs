namespace Bam
{
	/// <summary>
	/// Values of the battle shared with the trouble report.
	/// </summary>
	public class Util
	{
		// 核の種類（報告の CoreDamage のキー）
		public enum BACore
		{
			ATTACK,
			CHANGE,
			DEFENSE,
			HEAL,
			ROCK,
			SILENT,
			ANTI_PIECE,
		}
	}
}
