using UnityEngine;

/// <summary>
/// Reply for an ability unlocked on multi-dungeon start; the method below builds unlock data.
/// </summary>
public class response_WORLD_START_MULTI_DUNGEON_UNLOCK_ABILITY : responseBase
{

    private int abilityId;
    private int rate;

    public response_WORLD_START_MULTI_DUNGEON_UNLOCK_ABILITY(JSONObject json) : base()
    {
        abilityId = json.GetInt("abilityId");
        rate = json.GetInt("rate");
    }

    public DungeonUnlockAbilityData CreateDungeonUnlockAbilityData()
    {
        return new DungeonUnlockAbilityData(this.abilityId, this.rate);
    }
}
