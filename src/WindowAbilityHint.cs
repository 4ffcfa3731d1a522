/*
 * Shows a hint popup for one ability. Initialize reads the ability id, an optional hint slot index
 * and an optional pointer placement from the data dictionary. It then spawns an up or down
 * pointer, shifts the window away from the anchor height and starts a coroutine. After an
 * end-of-frame wait, BuildUI fills the name, description and icon. A second end-of-frame wait then
 * loads up to four suggested-monster widgets into preset slot objects. The fields set in
 * Initialize are the state both coroutine steps read, so they are all assigned before the
 * coroutine starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MonsterTable;

public class WindowAbilityHint : UIWindow
{
    private const int MaxAbilityMonster = 4;

    public const int TopTriangle = 1;
    public const int DownTriangle = 2;

    public const float MaxXWorldPosition = 0.43f; 
    public const float MinXWorldPosition = -0.43f;

    [SerializeField] private GameObject UTriangle;
    [SerializeField] private GameObject DTriangle;
    [SerializeField] private GameObject UTSpawnPoint;
    [SerializeField] private GameObject DTSpawnPoint;
    [SerializeField] private UISprite BoundSprite;

    [SerializeField] private GameObject AblityDetail;
    [SerializeField] private UILabel AblityName;
    [SerializeField] private UILabel AblityDescription;
    [SerializeField] private UITexture AblityIcon;

    [SerializeField] private UILabel AbilityDescription;
    
    private int Triangle;
    private float TrianglePos;
    private float WindowPos;
    /// <summary>
    /// Stays -1 when the data has no slot index, which skips both the advice text and the
    /// suggested-monster list.
    /// </summary>
    private int AbilitySlotIndex = -1;
    [SerializeField]
    List<GameObject> m_MonsterObjectList = null;

    private int m_abilityId = 0;


    public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
    {
        base.Initialize(data, cb);
        if (data != null)
        {
            // The pointer placement is read only when both keys exist; otherwise Triangle stays 0,
            // neither pointer branch runs and the window keeps its position.
            if (data.ContainsKey("Triangle") && data.ContainsKey("TrianglePos"))
            {
                Triangle = (int)data["Triangle"];
                TrianglePos = (float)data["TrianglePos"];
                // Keeps the pointer tip within ±0.43 world units horizontally, so for example 0.6
                // becomes 0.43.
                TrianglePos = Mathf.Clamp(TrianglePos, MinXWorldPosition, MaxXWorldPosition);
                WindowPos = (float)data["WindowPos"];
            }

            if (data.ContainsKey("AbilitySlotIndex"))
            {
                AbilitySlotIndex = (int)data["AbilitySlotIndex"];
            }

            if (data.ContainsKey("AbilityId"))
            {
                m_abilityId = (int)data["AbilityId"];
            }
        }

        if (Triangle == TopTriangle)
        {
            GameObject newTriangle = NGUITools.AddChild(this.gameObject, UTriangle);
            Vector3 newTrianblePos = new Vector3(TrianglePos, UTSpawnPoint.transform.position.y, 0);
            newTriangle.transform.position = newTrianblePos;

            // A top pointer means the window hangs below the anchor. It moves down by a third of
            // the bound sprite height in world units: height 300 at lossyScale.y 0.0025 gives 100
            // × 0.0025 = 0.25. The height is an integer, so the division truncates (301 also gives
            // 100).
            this.transform.position = new Vector3(0, WindowPos - (BoundSprite.height / 3) * this.transform.lossyScale.y, 0);
        }
        else if (Triangle == DownTriangle)
        {
            GameObject newTriangle = NGUITools.AddChild(this.gameObject, DTriangle);
            Vector3 newTrianblePos = new Vector3(TrianglePos, DTSpawnPoint.transform.position.y, 0);
            newTriangle.transform.position = newTrianblePos;

            // Mirror of the top case: the window sits above the anchor by the same offset.
            this.transform.position = new Vector3(0, WindowPos + (BoundSprite.height / 3) * this.transform.lossyScale.y, 0);
        }
        StartCoroutine(_BuildUI());
    }

    private IEnumerator _BuildUI()
    {
        // Fills the UI only after the current frame has finished rendering, not inside Initialize.
        yield return new WaitForEndOfFrame();
        BuildUI();
    }

    private void BuildUI()
    {
        // Unity reports a destroyed object as equal to null, so this stops the work if the window
        // was closed during the wait.
        if (this == null)
        {
            return;
        }

        ChangePlateIconByAbility(m_abilityId);
        StartCoroutine(SetupMonstersByAbilityId());
    }
    
    private void ChangePlateIconByAbility(int _id)
    {
        AbilityTable.AbilityData AD = MasterDataAssets.GetAbilityRecord(_id);
        if (AD != null)
        {
            AblityName.text = AD.Name;
            AblityDescription.text = AD.Description;
            MonsterManager.SetAbilityIconTexture(_id, AblityIcon);
            if (AbilitySlotIndex >= 0)
            {
                // The master text stores line breaks as a literal backslash followed by n; this
                // turns them into real newlines.
                AbilityDescription.text = masterDataManager.Instance.adventhintdata.GetAdviceSkillDescription(AbilitySlotIndex).Replace("\\n", "\n");
            }
        }
    }
    
    private IEnumerator SetupMonstersByAbilityId()
    {
        yield return new WaitForEndOfFrame();

        if (AbilitySlotIndex < 0)
        {
            yield break;
        }

        int[] SuggestMonsters = masterDataManager.Instance.adventhintdata.GetSuggestMonsters(AbilitySlotIndex);

        if (SuggestMonsters == null || SuggestMonsters.Length == 0)
        {
            yield break;
        }

        // Slots map one to one onto m_MonsterObjectList. Ids that are missing or not positive
        // leave their slot empty, so {12, 0, 30} fills slots 0 and 2 only.
        for(int i = 0; i < MaxAbilityMonster; ++i)
        {
            if (SuggestMonsters != null && i < SuggestMonsters.Length && SuggestMonsters[i] > 0)
            {
                int MonsterID = SuggestMonsters[i];
                monsterMasterData MMD = masterDataManager.Instance.getMonsterMasterData(MonsterID);

                bool kaku = MonsterManager.IsAbilityGetAtUnlocked(m_abilityId, MMD);
                // True only when the hinted ability is this monster's own Ex ability.
                bool exUnlock = MMD.ExAbilityId > 0 && m_abilityId == MMD.ExAbilityId;

                Dictionary<string, object> _param = new Dictionary<string, object>();
                _param.Add("monsterId", (object)MonsterID);
                _param.Add("isArousal", (object)kaku);
                _param.Add("exUnlock",(object)exUnlock);
                _param.Add("showSkillIcon", (object)false);
                UIManager.LoadCommonWidget("WidgetSynergyMonster", _param, m_MonsterObjectList[i].transform, true);
            }
        }
    }
}
