/*
 * Tool for tuning each monster's aura size and focus point against the loaded MonsterTable, saving
 * overrides to a CSV data file. Awake reads the saved CSV rows. The StartUp coroutine then waits
 * for the table to load, lists every monster and shows the first. SetMonsterData fills the public
 * aura fields from a CSV row or the table row, and SetAura pushes them to MonsterAuraCombo and
 * refreshes the UI; the m_ fields remember what was last applied so Update can catch Inspector
 * edits. Navigation saves changed size and focus through UpdateData before moving, and each UI
 * handler edits one field and then calls SetAura.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

public class MonsterAuraSetup : MonoBehaviour
{
    [SerializeField] private MonsterAuraCombo monsterAuraCombo;

    /// <summary>
    /// Requested aura values, set by SetMonsterData, the UI handlers or the Inspector; they take
    /// effect only when SetAura passes them to MonsterAuraCombo.
    /// </summary>
    public MonsterAuraCombo.AuraColor auraColor = MonsterAuraCombo.AuraColor.Blue;
    public MonsterAuraCombo.AuraSize auraSize = MonsterAuraCombo.AuraSize.Med;
    public MonsterAuraCombo.AuraLevel auraLevel = MonsterAuraCombo.AuraLevel.Strongest;
    public MonsterAuraCombo.AwakenLevel awakenLevel;

    /// <summary>
    /// Values last applied by SetAura; Update compares them with the public fields every frame, so
    /// an Inspector edit triggers one SetAura call.
    /// </summary>
    private MonsterAuraCombo.AuraSize m_auraSize;
    private MonsterAuraCombo.AuraLevel m_auraLevel;
    private MonsterAuraCombo.AwakenLevel m_awakenLevel;
    private MonsterAuraCombo.AuraColor m_auraColor = MonsterAuraCombo.AuraColor.Blue;

    /// <summary>
    /// Aura focus point on a 0 to 100 scale; the step buttons keep it in that range, and 50 is the
    /// reset and fallback value.
    /// </summary>
    public int focusX = 50;
    public int focusY = 50;
    private int m_focusX = 50;
    private int m_focusY = 50;

    [SerializeField] private UITexture monsterTexture;
    [SerializeField] private UITexture[] rockTextures;
    [SerializeField] private Toggle awakenToggle;
    [SerializeField] private Slider sizeSlider;
    [SerializeField] private Slider levelSlider;
    [SerializeField] private Text nameText;
    [SerializeField] private Text auraSizeText;
    [SerializeField] private Text auraLevelText;
    [SerializeField] private Slider positionAuraXSlider;
    [SerializeField] private Text auraPositionXText;
    [SerializeField] private Slider positionAuraYSlider;
    [SerializeField] private Text auraPositionYText;
    [SerializeField] private Button clearMonsterCSVDataButton;

    /// <summary>
    /// Pieces of the image asset path that SetMonsterTexture joins with the padded monster id.
    /// </summary>
    private string imagePrefix = "monster_";
    private string imageExtension = ".png";
    private string imagePath = "Assets/Resources/Images/QuestMonster/";
    private string monsterFileName;
    /// <summary>
    /// Name passed to CSVReadWite both for reading in Awake and for writing in SaveCSVData.
    /// </summary>
    private string dataFileName = "monsterAuraData";

    private MonsterTable monsterTable;
    /// <summary>
    /// Table rows in table order; navigation indexes into this list with monsterListIndex, and
    /// ClearCurrentMonsterCSVData replaces entries in place.
    /// </summary>
    private List<MonsterTable.MonsterData> allMonsters;
    private int monsterListIndex;
    /// <summary>
    /// One dictionary per overridden monster, keyed monsterId, size, focusPointX and focusPointY;
    /// the values must be boxed ints for the casts in the lookup and compare methods to succeed.
    /// </summary>
    private List<Dictionary<string, object>> allMonsterCSVData;
    private MonsterTable.MonsterData currentMonsterData;
    private Dictionary<string, object> currentMonsterCSVData;
    private int currentMonsterCSVDataIndex;

    void Awake()
    {
        allMonsterCSVData = CSVReadWite.Read(dataFileName);
    }

    void Start()
    {
        StartCoroutine(StartUp());
    }

    IEnumerator StartUp()
    {
        // GetTable is only usable once the table has loaded, so the coroutine yields until the
        // load completes.
        yield return StartCoroutine(DataAssetManager.Instance.LoadTable_Async("MonsterTable", string.Empty, false, true));
        monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
        allMonsters = new List<MonsterTable.MonsterData>();
        allMonsters.AddRange(GetAllMonsterIDs());
        monsterListIndex = 0;

        // The table must hold at least one monster, otherwise indexing element 0 throws.
        SetMonsterData(allMonsters[monsterListIndex]);
    }

    private List<MonsterTable.MonsterData> GetAllMonsterIDs()
    {
        IEnumerable<MonsterTable.MonsterData> allMonsters = from x in monsterTable.GetAllData
            select x;
        return allMonsters.ToList();
    }

    /// <summary>
    /// Returns null unless exactly one table row has the id, so a duplicated id counts as not
    /// found.
    /// </summary>
    private MonsterTable.MonsterData GetMonsterByID(int id){
        IEnumerable<MonsterTable.MonsterData> thisMonster = from x in monsterTable.GetAllData
            where x.MonsterId == id
            select x;
        if (thisMonster.ToList().Count == 1){
            return thisMonster.First();
        }
        return null;
    }

    private void UpdateUI()
    {
        // The toggle is on for any nonzero awaken level.
        awakenToggle.isOn = (m_awakenLevel == 0) ? false : true;
        sizeSlider.value = (int)m_auraSize;
        // The slider holds the 0-based enum index and the label shows the 1-based size used by the
        // table and CSV; for example, index 2 shows 3.
        auraSizeText.text = (sizeSlider.value + 1).ToString();

        levelSlider.value = (int)m_auraLevel;
        auraLevelText.text = levelSlider.value.ToString();

        positionAuraXSlider.value = m_focusX;
        auraPositionXText.text = m_focusX.ToString();

        positionAuraYSlider.value = m_focusY;
        auraPositionYText.text = m_focusY.ToString();
    }

    void Update()
    {
        if (auraLevel != m_auraLevel || awakenLevel != m_awakenLevel || auraSize != m_auraSize || auraColor != m_auraColor || focusX != m_focusX || focusY != m_focusY)
        {
            SetAura();
        }
    }

    private void SetAura()
    {
        monsterAuraCombo.SetAura(auraSize, auraLevel, awakenLevel, auraColor, focusX, focusY);
        m_auraColor = auraColor;
        m_auraSize = auraSize;
        m_auraLevel = auraLevel;
        m_awakenLevel = awakenLevel;
        m_focusX = focusX;
        m_focusY = focusY;
        UpdateUI();
    }

    /*
    * SET MONSTER LIST
    */
    public void NextMonster()
    {
        if (monsterListIndex < allMonsters.Count - 1)
        {
            // Saves the current monster's edits before the index moves, because UpdateData reads
            // currentMonsterData.
            UpdateData(monsterListIndex);
            monsterListIndex++;
            SetMonsterData(allMonsters[monsterListIndex]);
        }
    }

    public void PrevMonster()
    {
        if (monsterListIndex > 0)
        {
            UpdateData(monsterListIndex);
            monsterListIndex--;
            SetMonsterData(allMonsters[monsterListIndex]);
        }
    }

    public void NextMonster10()
    {
        // Jumps ten only when that lands before the last entry, and otherwise goes to the last
        // one; with 25 monsters, index 12 moves to 22 but index 14 moves to 24.
        if (monsterListIndex + 10 < allMonsters.Count - 1)
        {
            UpdateData(monsterListIndex);
            monsterListIndex += 10;
            SetMonsterData(allMonsters[monsterListIndex]);
        }
        else
        {
            UpdateData(monsterListIndex);
            monsterListIndex = allMonsters.Count - 1;
            SetMonsterData(allMonsters.Last());
        }
    }

    public void PrevMonster10()
    {
        // Falls back to the first monster when going ten back would reach index 0 or below; for
        // example, index 10 goes to 0.
        if (monsterListIndex - 10 > 0)
        {
            UpdateData(monsterListIndex);
            monsterListIndex -= 10;
            SetMonsterData(allMonsters[monsterListIndex]);
        }
        else
        {
            UpdateData(monsterListIndex);
            monsterListIndex = 0;
            SetMonsterData(allMonsters.First());
        }
    }

    private void UpdateData(int monsterListIndex)
    {
        bool dataHasChanged = false;
        // Only size and focus are compared with the table row, so a change to color, level or
        // awaken alone is never written.
        if (currentMonsterData.Size != (int)auraSize + 1 || currentMonsterData.FocusPointX != focusX || currentMonsterData.FocusPointY != focusY)
        {
            dataHasChanged = true;
        }

        if (!dataHasChanged)
        {
            return;
        }

        Dictionary<string,object> csvData = new Dictionary<string,object>();
        csvData.Add("monsterId", currentMonsterData.MonsterId);
        // Written back as the 1-based size; for example, AuraSize index 2 is stored as 3.
        csvData.Add("size", (int)auraSize + 1);
        csvData.Add("focusPointX", focusX);
        csvData.Add("focusPointY", focusY);

        int monsterIndex = GetMonsterCSVIndexById(currentMonsterData.MonsterId);
        // An existing row is replaced in place and a new monster's row is appended; either way the
        // whole list is then sorted and written.
        if (monsterIndex != -1)
        {
            currentMonsterCSVData = csvData;
            allMonsterCSVData[monsterIndex] = csvData;
        }
        else
        {
            allMonsterCSVData.Add(csvData);
        }
        SaveCSVData();
    }

    private void SaveCSVData()
    {
        // Sorting by monsterId keeps the file in id order even after rows are appended.
        allMonsterCSVData = (from x in allMonsterCSVData
            orderby x["monsterId"]
            select x).ToList();
        CSVReadWite.Write(dataFileName, allMonsterCSVData);
    }

    public void ClearCurrentMonsterCSVData()
    {
        // Uses the list entry at the current index, so that entry must be the monster currently
        // shown.
        MonsterTable.MonsterData currentMsonsterData = allMonsters[monsterListIndex];
        int monsterIndex = GetMonsterCSVIndexById(currentMsonsterData.MonsterId);
        if (monsterIndex == -1)
        {
            return;
        }
        allMonsterCSVData.RemoveAt(monsterIndex);
        SaveCSVData();
        // Re-reads the table row so that the list entry and the display fall back to table values;
        // SetMonsterData then finds no CSV row and disables the clear button.
        currentMsonsterData = GetMonsterByID(currentMsonsterData.MonsterId);
        allMonsters[monsterListIndex] = currentMsonsterData;
        SetMonsterData(allMonsters[monsterListIndex]);
    }


    private bool SetMonsterData(MonsterTable.MonsterData data)
    {
        if (data == null)
        {
            return false;
        }

        currentMonsterData = data;
        int monsterIndex = GetMonsterCSVIndexById(data.MonsterId);
        bool csvExists = false;
        if (monsterIndex != -1)
        {
            // A row that equals the table data adds nothing, so it is deleted;
            // ClearCurrentMonsterCSVData re-enters SetMonsterData for the same monster before this
            // call continues with table values.
            currentMonsterCSVData = allMonsterCSVData[monsterIndex];
            if (!IsCSVDataChanged(currentMonsterCSVData, currentMonsterData))
            {
                Debug.Log("csv data matched existing data");
                //clear this row
                ClearCurrentMonsterCSVData();
                csvExists = false;
            }
            else{
                csvExists = true;
            }
        }
        // The clear button is usable only while a differing CSV row is in effect.
        clearMonsterCSVDataButton.interactable = csvExists;

        nameText.text = string.Format("{0} {1} {2}", currentMonsterData.MonsterId, currentMonsterData.MonsterName, currentMonsterData.evolution_step_);
        SetMonsterTexture(currentMonsterData.MonsterId);
        // Attribute is 1-based and AuraColor is 0-based; for example, Attribute 1 maps to enum
        // value 0.
        auraColor = (MonsterAuraCombo.AuraColor)(currentMonsterData.Attribute - 1);

        auraSize = (MonsterAuraCombo.AuraSize)(csvExists ? ((int)currentMonsterCSVData["size"] - 1) : (currentMonsterData.Size - 1));

        // A CSV row takes priority; otherwise a table focus of 0 is treated as unset and centred
        // at 50.
        focusX = csvExists ? (int)currentMonsterCSVData["focusPointX"] : (currentMonsterData.FocusPointX == 0) ? 50 : currentMonsterData.FocusPointX;
        focusY = csvExists ? (int)currentMonsterCSVData["focusPointY"] : (currentMonsterData.FocusPointY == 0) ? 50 : currentMonsterData.FocusPointY;

        //calculate the aura level
        int lastEvoId = MonsterManager.GetLastEvolutionMonsterId(currentMonsterData.MonsterId);
        // Needs exactly one table row for the last-evolution id, otherwise lastEvoMonsterData is
        // null and the next line throws.
        MonsterTable.MonsterData lastEvoMonsterData = GetMonsterByID(lastEvoId);
        // Ratio of this form's max level to the final form's. For example, 30 of 100 gives 0.3,
        // which fails the 0.3 test and lands in Strong, while an equal max level gives 1 and
        // Strongest.
        float pctMaxLevel = (float)currentMonsterData.MaxLevel / (float)lastEvoMonsterData.MaxLevel;
        if (pctMaxLevel < .1)
        {
            auraLevel = MonsterAuraCombo.AuraLevel.None;
        }
        else if (pctMaxLevel < .3)
        {
            auraLevel = MonsterAuraCombo.AuraLevel.Normal;
        }
        else if (pctMaxLevel < .6)
        {
            auraLevel = MonsterAuraCombo.AuraLevel.Strong;
        }
        else if (pctMaxLevel < 1f)
        {
            auraLevel = MonsterAuraCombo.AuraLevel.Stronger;
        }
        else
        {
            auraLevel = MonsterAuraCombo.AuraLevel.Strongest;
        }
        // Applies every field set above in a single call and refreshes the UI.
        SetAura();
        SetRock(currentMonsterData.Rare);

        return true;
    }

    private bool SetMonsterTexture(int newId)
    {
        // Ids are zero-padded to four digits; for example, 42 becomes monster_0042.png.
        monsterFileName = imagePrefix + newId.ToString("0000") + imageExtension;
        Texture2D pictureTexture = (Texture2D)Resources.LoadAssetAtPath (imagePath + monsterFileName, typeof(Texture2D));
        // A missing image leaves the previous texture showing and returns false.
        if (pictureTexture != null)
        {
            monsterTexture.mainTexture = pictureTexture;
            return true;
        }
        return false;
    }

    private void SetRock(int rockId)
    {
        // Rock ids are 1-based: Rare 3 shows only element 2, and 0 or any id above the array
        // length hides every rock.
        for (int i = 1; i <= rockTextures.Length; i++)
        {
            GameObject rockObject = rockTextures[i - 1].gameObject;
            rockObject.SetActive(i == rockId);
        }
    }

    private bool IsCSVDataChanged(Dictionary<string, object> csvData, MonsterTable.MonsterData monsterData)
    {
        bool dataHasChanged = false;
        // Any difference in size or in either focus coordinate counts as a change; subtracting one
        // on both sides gives the same result as comparing the raw sizes.
        if ((int)csvData["size"] - 1 != monsterData.Size - 1)
        {
            dataHasChanged = true;
        }
        else if ((int)csvData["focusPointX"] != monsterData.FocusPointX)
        {
            dataHasChanged = true;
        }
        else if ((int)csvData["focusPointY"] != monsterData.FocusPointY)
        {
            dataHasChanged = true;
        }
        return dataHasChanged;
    }

    //MANUALLY CONTROLED
    public void OnColorButton(int colorId)
    {
        // An undefined id leaves the color unchanged, but SetAura still runs and refreshes the UI.
        if (Enum.IsDefined(typeof(MonsterAuraCombo.AuraColor), colorId))
        {
            auraColor = (MonsterAuraCombo.AuraColor)colorId;
        }
        SetAura();
    }

    public void OnSizeSlider()
    {
        int newSize = (int)sizeSlider.value;
        if (Enum.IsDefined(typeof(MonsterAuraCombo.AuraSize), newSize))
        {
            auraSize = (MonsterAuraCombo.AuraSize)newSize;
        }
        SetAura();
    }

    public void OnChangeSize(bool increment)
    {
        // Steps one enum value and stops at either end, because an undefined result is skipped
        // without calling SetAura.
        int incrementInt = increment ? (int)auraSize + 1 : (int)auraSize - 1;
        if (Enum.IsDefined(typeof(MonsterAuraCombo.AuraSize), incrementInt))
        {
            auraSize = (MonsterAuraCombo.AuraSize)incrementInt;
            SetAura();
        }
    }

    public void OnLevelSlider()
    {
        int newLevel = (int)levelSlider.value;
        if (Enum.IsDefined(typeof(MonsterAuraCombo.AuraLevel), newLevel))
        {
            auraLevel = (MonsterAuraCombo.AuraLevel)newLevel;
        }
        SetAura();
    }

    public void OnChangeLevel(bool increment)
    {
        int incrementInt = increment ? (int)auraLevel + 1 : (int)auraLevel - 1;
        if (Enum.IsDefined(typeof(MonsterAuraCombo.AuraLevel), incrementInt))
        {
            auraLevel = (MonsterAuraCombo.AuraLevel)incrementInt;
            SetAura();
        }
    }

    public void OnAwakenToggle()
    {

        // The toggle state maps only to awaken level 0 or 1.
        awakenLevel = (MonsterAuraCombo.AwakenLevel)(awakenToggle.isOn ? 1 : 0);
        SetAura();
    }

    public void OnPositionAuraX()
    {
        focusX = (int)positionAuraXSlider.value;
        SetAura();
    }

    public void OnPositionAuraY()
    {
        focusY = (int)positionAuraYSlider.value;
        SetAura();
    }

    public void OnPositionAuraXButton(bool increase)
    {
        // Each press steps focus by one and keeps it within 0 to 100.
        if (increase && focusX < 100)
        {
            focusX += 1;
        }
        else if (!increase && focusX > 0)
        {
            focusX -= 1;
        }
        SetAura();
    }

    public void OnPositionAuraYButton(bool increase)
    {
        if (increase && focusY < 100)
        {
            focusY += 1;
        }
        else if (!increase && focusY > 0)
        {
            focusY -= 1;
        }
        SetAura();

    }

    public void OnPositionAuraResetX()
    {
        focusX = 50;
        SetAura();
    }

    public void OnPositionAuraResetY()
    {
        focusY = 50;
        SetAura();
    }

    private int GetMonsterCSVIndexById(int searchId)
    {
        // Linear scan that returns the first row whose monsterId equals the id, or -1 when no row
        // matches.
        for (int i = 0; i < allMonsterCSVData.Count; i++)
        {
            foreach (KeyValuePair<string, object> kv in allMonsterCSVData[i])
            {
                if (kv.Key.ToString() == "monsterId" && (int)kv.Value == searchId)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public void OnAuraPositioner()
    {
    }
}
