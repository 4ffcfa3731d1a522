/// <summary>
/// Holds one monster entry of a ranked user, built either from a server JSON object or from
/// separate values. The JSON path takes the ID from "monsterId", or from "mosnterId" when the first
/// key is absent. It treats awaken equal to 1 and exAbility above 0 as the two unlock flags, and
/// leaves weapon data to BattleWeaponData.CreateByJson. A null object gives zeros, false and no
/// weapon. The value path builds weapon data only from an array of at least two elements, using the
/// first two and ignoring the rest.
/// </summary>
public class RankingUserMonsterDetail
{
    public int MonsterID;
    public int SkinID;
    public int Level;
    public int Soul;
    public bool Unlock;
    public bool ExUnlock;
    public BattleWeaponData weaponData;

    public RankingUserMonsterDetail(JSONObject json)
    {
        if (json != null)
        {
            if(json.HasField("monsterId"))
            { 
                MonsterID = json.GetInt("monsterId", 0);
            }else
            { 
                MonsterID = json.GetInt("mosnterId", 0); //커리 오류로 인해서 2자 한자빠진거 가드처리...
            }

            SkinID = json.GetInt("skinId", 0);
            Level = json.GetInt("level", 0);
            Soul = json.GetInt("soul", 0);
            Unlock = (json.GetInt("awaken", 0) == 1);
             ExUnlock = (json.GetInt("exAbility", 0) > 0);
            weaponData = BattleWeaponData.CreateByJson(json, false);
        }
        else
        {
            MonsterID = 0;
            Level = 0;
            Soul = 0;
            Unlock = false;
            weaponData = null;
        }
    }

    public RankingUserMonsterDetail(int monsterId, int level, int soul, bool unlock, bool exUnlock, int skinId, int[] weapon)
    {
        MonsterID = monsterId;
        Level = level;
        Soul = soul;
        Unlock = unlock;
        ExUnlock = exUnlock;
        SkinID = skinId;
        if (weapon != null && weapon.Length > 1)
        {
            weaponData = BattleWeaponData.CreateByParam(weapon[0], weapon[1]);
        }
            
    }
}
