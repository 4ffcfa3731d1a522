/// <summary>
/// Parses a floor enemy's AI into four arrays (pattern, skill, danger and break) and converts them
/// into a DungeonFloorMonsterAI. The danger array is filled from the angry key. After construction
/// none of the four arrays is null: a null input or a missing section gives a zero-length array, so
/// CreateDungeonFloorMonsterAI can loop over all four directly.
/// </summary>
public class response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI : responseBase
{
	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN[] pattern;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL[] skill;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER[] danger;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK[] breakData;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI(JSONObject json)
	{
		// A null ai object returns early with all four arrays empty.
		if(json == null) 
		{
			this.pattern = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN[0];
			this.skill = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL[0];
			this.danger = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER[0];
			this.breakData = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK[0];
			
			return;
		}
				
		JSONObject patternJson = json.GetJSONObject("pattern");
		// pattern and skill are read only when they pass IsProperArray with worldEnemyAiSkillId.
		if (patternJson != null && patternJson.IsProperArray("worldEnemyAiSkillId"))
		{
			this.pattern = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN[patternJson.Count];
			for (int i = 0; i < patternJson.Count; i++)
			{
				this.pattern[i] = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN(patternJson[i]);
			}
		}
		else
		{
			this.pattern = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN[0];
		}
		JSONObject skillJson = json.GetJSONObject("skill");
		if (skillJson != null && skillJson.IsProperArray("worldEnemyAiSkillId"))
		{
			this.skill = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL[skillJson.Count];
			for (int j = 0; j < skillJson.Count; j++)
			{
				this.skill[j] = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL(skillJson[j]);
			}
		}
		else
		{
			this.skill = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL[0];
		}
		JSONObject angryJson = json.GetJSONObject("angry");
		// angry and break are read whenever the object exists, with no array check; their length
		// comes straight from Count.
		if (angryJson != null)
		{
			this.danger = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER[angryJson.Count];
			for (int k = 0; k < angryJson.Count; k++)
			{
				this.danger[k] = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER(angryJson[k]);
			}
		}
		else
		{
			this.danger = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER[0];
		}
		JSONObject breakJson = json.GetJSONObject("break");
		if (breakJson != null)
		{
			this.breakData = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK[breakJson.Count];
			for (int l = 0; l < breakJson.Count; l++)
			{
				this.breakData[l] = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK(breakJson[l]);
			}
		}
		else
		{
			this.breakData = new response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK[0];
		}
	}

	/// <summary>
	/// Converts each entry in order, and each output array has the same length as its parsed array.
	/// For example, two patterns and no skills give Patterns of length 2 and an empty Skills.
	/// </summary>
	public DungeonFloorMonsterAI CreateDungeonFloorMonsterAI()
	{
		DungeonFloorMonsterAIPattern[] patterns = new DungeonFloorMonsterAIPattern[this.pattern.Length];
		for (int i = 0; i < this.pattern.Length; i++)
		{
			patterns[i] = this.pattern[i].CreateDungeonFloorMonsterAIPattern();
		}
		DungeonFloorMonsterAISkill[] skills = new DungeonFloorMonsterAISkill[this.skill.Length];
		for (int j = 0; j < this.skill.Length; j++)
		{
			skills[j] = this.skill[j].CreateDungeonFloorMonsterAISkill();
		}
		DungeonFloorMonsterAIDanger[] dangers = new DungeonFloorMonsterAIDanger[this.danger.Length];
		for (int k = 0; k < this.danger.Length; k++)
		{
			dangers[k] = this.danger[k].CreateDungeonFloorMonsterAIDanger();
		}
		DungeonFloorMonsterAIBreak[] breaks = new DungeonFloorMonsterAIBreak[this.breakData.Length];
		for (int l = 0; l < this.breakData.Length; l++)
		{
			breaks[l] = this.breakData[l].CreateDungeonFloorMonsterAIBreak();
		}
		return new DungeonFloorMonsterAI
		{
			Patterns = patterns,
			Skills = skills,
			Dangers = dangers,
			Breaks = breaks
		};
	}
}
