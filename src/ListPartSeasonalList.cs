/*
 * Fills one seasonal list row in one of four layouts chosen by the row's "LayoutType" data entry.
 * The constructor maps each LayoutType to a factory, and the Layout property builds the chosen
 * layout once, on first use, then caches it. Each layout's Setup first hides the term, monster and
 * term-info parents, then shows its own. The two monster layouts create one icon object per filled
 * slot, either owned or not owned, and those objects handle drawing, the level-up animation and
 * taps. PlayLevelUp and the four tap handlers forward to the cached layout and do nothing when
 * none was built.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ListPartSeasonalList : UICommonWidget
{
    /// <summary>
    /// Term layout widgets, shown only by TermLayout when the row is not an arena bonus monster
    /// row.
    /// </summary>
    [SerializeField] private GameObject TermParent;
    [SerializeField] private UILabel StartLabel;
    [SerializeField] private UILabel EndLabel;
    [SerializeField] private UILabel FirstLabel;

    /// <summary>
    /// Parent of the monster slots, shown by MonsterLayout and KillerMonsterLayout.
    /// </summary>
    [SerializeField] private GameObject MonsterParent;
    /// <summary>
    /// One slot object per icon position; the slot count bounds how many monsters a row can show.
    /// </summary>
    [SerializeField] private List<GameObject> MonsterIconList;
    /// <summary>
    /// Indexed by the same slot number as MonsterIconList, so it needs an entry for every slot that
    /// gets an owned monster.
    /// </summary>
    [SerializeField] private List<ParticleSystem> LevelUpEffectList;

    [Header("#=#=# NotArena Object")]
    [SerializeField] private GameObject TermInfoParent;
    [SerializeField] private UILabel TiStartLabel;
    [SerializeField] private UILabel TiEndLabel;
    [SerializeField] private UILabel TargetMonsterLabel;
    [SerializeField] private UILabel BonusMonsterLimitLabel;
    [SerializeField] private UILabel RatioLabel;
    /// <summary>
    /// Per-slot effect labels; the monster layouts index this by slot number for every owned
    /// monster, so it must be at least as long as the used slots.
    /// </summary>
    [SerializeField] private List<UILabel> SeasonalValueList;

    [Header("#=#=# KillerList Object")]
    [SerializeField] private GameObject KillerParent;

    /// <summary>
    /// Each value selects one factory in LayoutFactoryDic.
    /// </summary>
    public enum LayoutType
    {
        Term,
        Monster,
        KillerText,
        KillerMonster,
    }

    /// <summary>
    /// Each factory builds a new layout bound to this part; none of them runs until the Layout
    /// property is first read.
    /// </summary>
    public ListPartSeasonalList()
    {
        Dictionary<LayoutType, Func<ListPartSeasonalList, ISeasonalLayout>> dictionary = new Dictionary<LayoutType, Func<ListPartSeasonalList, ISeasonalLayout>>();
        dictionary.Add(LayoutType.Term, (ListPartSeasonalList part) => { return new TermLayout(part); });
        dictionary.Add(LayoutType.Monster, (ListPartSeasonalList part) => { return new MonsterLayout(part); });
        dictionary.Add(LayoutType.KillerText, (ListPartSeasonalList part) => { return new KillerMonsterTextLayout(part); });
        dictionary.Add(LayoutType.KillerMonster, (ListPartSeasonalList part) => { return new KillerMonsterLayout(part); });
        LayoutFactoryDic = dictionary;
    }
    
    #region Private Model

    /// <summary>
    /// Resolves and caches the layout. With no "LayoutType" entry it falls back to Term. A type
    /// with no factory leaves the field null, so the lookup runs again on every access and callers
    /// skip their work.
    /// </summary>
    private ISeasonalLayout Layout
    {
        get
        {
            if(_Layout == null)
            {
                LayoutType layoutType = GetData<LayoutType>("LayoutType", LayoutType.Term);
                if(LayoutFactoryDic.ContainsKey(layoutType))
                    _Layout = LayoutFactoryDic[layoutType].Invoke(this);
            }
            return _Layout;
        }
    }

    /// <summary>
    /// Both flags are read from the row data on each access rather than stored.
    /// </summary>
    private bool IsLevelUp { get { return GetData<bool>("IsLevelUp"); } }
    private bool IsNotArenaBonusMonster { get { return GetData<bool>("IsNotArenaBonusMonster"); } }

    private ISeasonalLayout _Layout;
    private Dictionary<LayoutType, Func<ListPartSeasonalList, ISeasonalLayout>> LayoutFactoryDic;

    #endregion

    #region Initialize

    /// <summary>
    /// The layout type is read through GetData, so it is resolved only after base.Initialize has
    /// run. It is cached after that, so a later Initialize reuses the same layout and calls Setup
    /// on it again.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        if (Layout == null) return;
        Layout.Setup(IsLevelUp, IsNotArenaBonusMonster);
    }

    #endregion

#region Play Effect

    /// <summary>
    /// With no layout the callback is never invoked, so a caller waiting on it gets no completion.
    /// </summary>
    public void PlayLevelUp(Action callback)
    {
        if (Layout == null) return;
        Layout.PlayLevelUp(callback);
    }

#endregion

#region UI Action

    /// <summary>
    /// The four handlers map icons 1 to 4 onto zero-based slot indices 0 to 3.
    /// </summary>
    public void OnTapMonsterIcon1() { if (Layout == null) return; Layout.OnTap(0); }

    public void OnTapMonsterIcon2() { if (Layout == null) return; Layout.OnTap(1); }

    public void OnTapMonsterIcon3() { if (Layout == null) return; Layout.OnTap(2); }

    public void OnTapMonsterIcon4() { if (Layout == null) return; Layout.OnTap(3); }

#endregion

#region Internal Class

    private interface ISeasonalLayout
    {
        void Setup(bool isLevelUp, bool isNotArenaBonusMonster);
        void PlayLevelUp(Action callback);
        void OnTap(int index);
    }

    /// <summary>
    /// Holds the shared hide-then-show step and data access for all layouts; subclasses supply
    /// SetupLayout and PlayLevelUp.
    /// </summary>
    private abstract class AbstractSeasonalLayout : ISeasonalLayout
    {
        protected ListPartSeasonalList m_Part;

        public AbstractSeasonalLayout(ListPartSeasonalList part)
        {
            m_Part = part;
        }

        /// <summary>
        /// Hiding all three parents first means only the parent enabled by SetupLayout stays
        /// visible, whatever a previous setup showed.
        /// </summary>
        public void Setup(bool isLevelUp, bool isNotArenaBonusMonster)
        {
            UIUtil.SetActive(m_Part.TermParent, false);
            UIUtil.SetActive(m_Part.MonsterParent, false);
            UIUtil.SetActive(m_Part.TermInfoParent, false);

            SetupLayout(isLevelUp, isNotArenaBonusMonster);
        }

        protected abstract void SetupLayout(bool isLevelUp, bool isNotArenaBonusMonster);

        public abstract void PlayLevelUp(Action callback);

        /// <summary>
        /// Reads from the owning part's m_data, so every layout sees the same row data as the outer
        /// class.
        /// </summary>
        protected T GetData<T>(string key, T defValue = default(T))
        {
            return UIUtil.GetData(m_Part.m_data, key, defValue);
        }

        /// <summary>
        /// Default ignores taps; only MonsterLayout routes them to icons.
        /// </summary>
        public virtual void OnTap(int index)
        { }
    }

    private class TermLayout : AbstractSeasonalLayout
    {
        public TermLayout(ListPartSeasonalList part) : base(part) { }

        /// <summary>
        /// Row-specific flags and the seasonal term, read from the part's data on each access.
        /// </summary>
        private bool IsFirst { get { return GetData<bool>("IsFirst"); } }
        private bool IsSlayerMonster { get { return GetData<bool>("IsSlayerMonster"); } }
        private bool ActiveEffectLabel { get { return GetData<bool>("ActiveEffectLabel"); } }
        private SeasonalTerm Term { get { return GetData<SeasonalTerm>("SeasonalTerm"); } }

        /// <summary>
        /// Two views: the term-info panel for non-arena bonus rows, otherwise the plain start and
        /// end labels. Both format the term times as month/day hour:minute.
        /// </summary>
        protected override void SetupLayout(bool isLevelUp, bool isNotArenaBonusMonster)
        {
            if (isNotArenaBonusMonster)
            {
                UIUtil.SetActive(m_Part.TermInfoParent, true);

                UIUtil.SetActive(m_Part.TargetMonsterLabel, IsFirst);
                UIUtil.SetActive(m_Part.BonusMonsterLimitLabel, IsFirst);
                // The limit label first gets the limit text with MonsterManager's LimitNum in its
                // format slot; the next branches may replace or hide it.
                UIUtil.SetText(m_Part.BonusMonsterLimitLabel, string.Format(UIManager.LocalizeKey("BONUS_MONSTER_LIMIT_TEXT"), Singleton<MonsterManager>.Instance.LimitNum));
                UIUtil.SetText(m_Part.TiStartLabel, Term.GetStartTimeString("MM/dd HH:mm"));
                UIUtil.SetText(m_Part.TiEndLabel, Term.GetEndTimeString("MM/dd HH:mm"));
                // When the effect label is inactive, the limit label is reworded to the enable
                // text and the ratio label gets the tower bonus text.
                if (!ActiveEffectLabel)
                {
                    UIUtil.SetText(m_Part.BonusMonsterLimitLabel, string.Format(UIManager.LocalizeKey("BONUS_MONSTER_ENABLE_TEXT"), Singleton<MonsterManager>.Instance.LimitNum));
                    UIUtil.SetText(m_Part.RatioLabel, UIManager.LocalizeKey("TOWER_BONUS_EFFECT_TEXT"));
                }
                // Checked last so that a slayer row hides the limit label and overrides any ratio
                // text set just above.
                if (IsSlayerMonster)
                {
                    UIUtil.SetActive(m_Part.BonusMonsterLimitLabel, false);
                    UIUtil.SetText(m_Part.RatioLabel, UIManager.LocalizeKey("SLAYER_MONSTER_EFFECT_TEXT"));
                }
            }
            else
            {
                UIUtil.SetActive(m_Part.TermParent, true);

                UIUtil.SetActive(m_Part.FirstLabel, IsFirst);
                UIUtil.SetText(m_Part.StartLabel, Term.GetStartTimeString("MM/dd HH:mm"));
                UIUtil.SetText(m_Part.EndLabel, Term.GetEndTimeString("MM/dd HH:mm"));
            }
        }

        /// <summary>
        /// Terms have nothing to animate, so completion is reported at once.
        /// </summary>
        public override void PlayLevelUp(Action callback)
        {
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// Shows one icon per SeasonalMonsterCategory in "MonsterList", choosing an owned or not-owned
    /// icon per slot.
    /// </summary>
    private class MonsterLayout : AbstractSeasonalLayout
    {
        public MonsterLayout(ListPartSeasonalList part) : base(part) { }

        private List<SeasonalMonsterCategory> MonsterList { get { return GetData<List<SeasonalMonsterCategory>>("MonsterList"); } }
        private bool ActiveEffectLabel { get { return GetData<bool>("ActiveEffectLabel"); } }

        /// <summary>
        /// Filled by SetupMonsterIcon in slot order; PlayLevelUp and OnTap work from this list.
        /// </summary>
        private List<IMonsterIcon> MonsterIconList = new List<IMonsterIcon>();

        /// <summary>
        /// Slots up to MonsterList.Count are shown and the rest hidden. For example, 4 slots and 2
        /// categories show slots 0 and 1 and hide 2 and 3. Icons are set up only after every slot
        /// has been built.
        /// </summary>
        protected override void SetupLayout(bool isLevelUp, bool isNotArenaBonusMonster)
        {
            if (MonsterList == null) return;

            UIUtil.SetActive(m_Part.MonsterParent, true);

            for (int i = 0; i < m_Part.MonsterIconList.Count; i++)
            {
                if (i < MonsterList.Count)
                {
                    UIUtil.SetActive(m_Part.MonsterIconList[i], true);
                    SetupMonsterIcon(i, isNotArenaBonusMonster);
                }
                else
                {
                    UIUtil.SetActive(m_Part.MonsterIconList[i], false);
                }
            }

            foreach (var monsterIcon in MonsterIconList)
                monsterIcon.Setup(isLevelUp, isNotArenaBonusMonster);
        }
        /// <summary>
        /// A null category entry leaves its slot visible but empty. The user's monster of that
        /// category decides the icon type.
        /// </summary>
        private void SetupMonsterIcon(int i, bool isNotArenaBonusMonster)
        {
            if (MonsterList[i] == null) return;

            userMonsterData data = masterDataManager.Instance.userMonster.getMonsterByCategory(MonsterList[i].MonsterCategoryId);
            if (data != null)
            {
                // The effect label appears only for owned monsters in non-arena bonus rows with
                // ActiveEffectLabel set, for example EffectValue 15 gives "+15%".
                if (isNotArenaBonusMonster && ActiveEffectLabel)
                {
                    UIUtil.SetActive(m_Part.SeasonalValueList[i].gameObject, true);
                    UIUtil.SetText(m_Part.SeasonalValueList[i], string.Format("+{0}%", MonsterList[i].EffectValue.ToString()));
                }
                MonsterIconList.Add(new HasMonsterIcon(m_Part, m_Part.MonsterIconList[i], m_Part.LevelUpEffectList[i], data, m_Part.SeasonalValueList[i]));
            }
            else MonsterIconList.Add(new NotHasMonsterIcon(m_Part.MonsterIconList[i], MonsterList[i].MonsterCategoryId));
        }

        /// <summary>
        /// Starts every icon at once and counts completions. The outer callback fires when the
        /// count reaches the number of icons, so with three icons it fires on the third completion.
        /// With no icons it never fires.
        /// </summary>
        public override void PlayLevelUp(Action callback)
        {
            int count = 0;
            foreach (var monsterIcon in MonsterIconList)
            {
                monsterIcon.PlayLevelUp(() =>
                {
                    count++;
                    if(count == MonsterIconList.Count && callback != null)
                    {
                        callback();
                    }
                });
            }
        }

        /// <summary>
        /// Indices past the built icons are ignored.
        /// </summary>
        public override void OnTap(int index)
        {
            if (index >= MonsterIconList.Count) return;
            MonsterIconList[index].OnTap();
        }
    }

    /// <summary>
    /// Shows only the killer text parent and reports level-up completion at once.
    /// </summary>
    private class KillerMonsterTextLayout : AbstractSeasonalLayout
    {
        public KillerMonsterTextLayout(ListPartSeasonalList part) : base(part) { }

        protected override void SetupLayout(bool isLevelUp, bool isNotArenaBonusMonster)
        {
            UIUtil.SetActive(m_Part.KillerParent, true);
        }

        public override void PlayLevelUp(Action callback)
        {
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// Same slot logic as MonsterLayout, but each slot comes from a "KillerParams" dictionary
    /// holding a "monsterMasterData" entry, and no effect label is set.
    /// </summary>
    private class KillerMonsterLayout : AbstractSeasonalLayout
    {
        public KillerMonsterLayout(ListPartSeasonalList part) : base(part) { }
        private List<Dictionary<string, object>> KillerParams { get { return GetData<List<Dictionary<string, object>>>("KillerParams"); } }

        private List<IMonsterIcon> MonsterIconList = new List<IMonsterIcon>();

        protected override void SetupLayout(bool isLevelUp, bool isNotArenaBonusMonster)
        {
            if (KillerParams == null) return;

            UIUtil.SetActive(m_Part.MonsterParent, true);

            for (int i = 0; i < m_Part.MonsterIconList.Count; i++)
            {
                if (i < KillerParams.Count)
                {
                    UIUtil.SetActive(m_Part.MonsterIconList[i], true);
                    SetupMonsterIcon(i);
                }
                else UIUtil.SetActive(m_Part.MonsterIconList[i], false);
            }

            foreach (var monsterIcon in MonsterIconList)
                monsterIcon.Setup(isLevelUp, isNotArenaBonusMonster);
        }
        private void SetupMonsterIcon(int i)
        {
            // Null params or a missing master leave the slot shown but without an icon.
            if (KillerParams[i] == null) return;
            monsterMasterData master = UIUtil.GetData<monsterMasterData>(KillerParams[i], "monsterMasterData");
            if (master == null) return;

            userMonsterData data = masterDataManager.Instance.userMonster.getMonsterByCategory(master.MonsterCategoryId);
            if (data != null)
            {
                MonsterIconList.Add(new HasMonsterIcon(m_Part, m_Part.MonsterIconList[i], m_Part.LevelUpEffectList[i], data, m_Part.SeasonalValueList[i]));
            }
            else MonsterIconList.Add(new NotHasMonsterIcon(m_Part.MonsterIconList[i], master.MonsterCategoryId));
        }

        public override void PlayLevelUp(Action callback)
        {
        }
    }

    private interface IMonsterIcon
    {
        void Setup(bool isLevelUp, bool isNotArenaBonusMonster);
        void PlayLevelUp(Action callback);
        void OnTap();
    }

    /// <summary>
    /// Icon for a monster the user owns; it can animate a level-up toward the seasonal power-up
    /// form.
    /// </summary>
    private class HasMonsterIcon : IMonsterIcon
    {
        private ListPartSeasonalList m_Part;
        private GameObject Parent;
        private ParticleSystem Effect;

        private userMonsterData MonsterData;
        private MonsterIconLight Icon;

        /// <summary>
        /// These fall back to null, 0 or false when monster data is missing, so the getters below
        /// never dereference null.
        /// </summary>
        private monsterMasterData MonsterMaster { get { return MonsterData != null ? MonsterData.MonsterMaster : null; } }
        private int MonsterCategoryId { get { return MonsterMaster != null ? MonsterMaster.MonsterCategoryId : 0; } }
        private int Level { get { return MonsterData != null ? MonsterData.Level : 0; } }
        private int Soul { get { return MonsterData != null ? MonsterData.Souls : 0; } }
        /// <summary>
        /// True when the master's first secret ability is unlocked for this monster.
        /// </summary>
        private bool Unlock
        {
            get
            {
                if (MonsterData == null || MonsterMaster == null) return false;
                else return MonsterManager.IsAbilityUnlocked(MonsterData, MonsterMaster.SecretAbilityId1);
            }
        }
        private bool ExUnlock { get { return MonsterData != null ? MonsterData.ExUnlock : false; } }

        private userMonsterData _SeasonalMonsterData;
        /// <summary>
        /// The seasonal power-up form of this monster, computed on first access and cached; null
        /// when there is no monster or master data.
        /// </summary>
        private userMonsterData SeasonalMonsterData {
            get { 
                if(MonsterData == null)
                    return null;
                if(MonsterMaster == null)
                    return null;
                if(_SeasonalMonsterData == null)
                    _SeasonalMonsterData = MonsterData.GetPowerUpData(MonsterPowerUp.GetSeasonalPowerUp(MonsterMaster.MonsterCategoryId));
                return _SeasonalMonsterData;
            }
        }

        public HasMonsterIcon(ListPartSeasonalList part, GameObject parent, ParticleSystem effect, userMonsterData monsterData, UILabel seasonalValueLabel)
        {
            m_Part = part;
            Parent = parent;
            Effect = effect;

            MonsterData = monsterData;
        }

        /// <summary>
        /// Non-arena bonus rows load a synergy widget with a fixed height of 100 and turn off the
        /// slot's BoxCollider, so the slot no longer takes NGUI touches. Other rows load a light
        /// icon with level and soul.
        /// </summary>
        public void Setup(bool isLevelUp, bool isNotArenaBonusMonster)
        {
            if (MonsterData == null) return;

            if (isNotArenaBonusMonster)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("monsterId", MonsterData.MonsterId);
                data.Add("useMI", true);
                data.Add("notHavingGrayOut", true);
                data.Add("showAbi", false);
                data.Add("setAttribute", true);
                data.Add("haveTextActive", false);
                UIBase synergyWidget = UIManager.LoadCommonWidget("WidgetSynergyMonster", data, Parent.transform);
                synergyWidget.GetComponent<UIWidget>().height = 100;
                BoxCollider collider = Parent.GetComponent<BoxCollider>();
                if(collider != null)
                {
                    collider.enabled = false;
                }
            }
            else
            {
                Icon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, Parent.transform);
                if (Icon == null) return;
                // In a level-up row the icon already shows the seasonal form and is drawn
                // unlocked, while the level and soul numbers stay at their current values for
                // LevelUpAnimation to count up.
                Icon.SetMonster(isLevelUp ? SeasonalMonsterData.MonsterId : MonsterData.MonsterId, true, isLevelUp ? true : Unlock, ExUnlock);
                Icon.SetMonsterLv(Level);
                Icon.SetMonsterSoul(Soul);
                // Yellow marks a level already at the master's max, and souls already at the soul
                // limit.
                if (Level == MonsterMaster.MaxLevel)
                    Icon.ChangeLvTextColor(new Color(1f, 1f, 0f));
                if (Soul == masterDataManager.Instance.getSoulLimit(MonsterMaster.MonsterId) && Icon.SoulNumLabel != null)
                    Icon.SoulNumLabel.color = new Color(1f, 1f, 0f);
            }
        }

        /// <summary>
        /// This class is not a MonoBehaviour, so both coroutines run on the owning part and stop if
        /// the part is disabled.
        /// </summary>
        public void PlayLevelUp(Action callback)
        {

            UIUtil.SetActive(Effect, true);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP);
            m_Part.StartCoroutine(WaitEffect());
            m_Part.StartCoroutine(LevelUpAnimation(callback));
        }

        /// <summary>
        /// Hides the particle effect 1.25 seconds after it starts.
        /// </summary>
        private IEnumerator WaitEffect()
        {
            yield return new WaitForSeconds(1.25f);
            UIUtil.SetActive(Effect, false);
        }

        /// <summary>
        /// After a 0.25 s delay, four one-second tweens run together. Level counts up to the
        /// seasonal max, for example 40 to 60 shown as whole numbers. Souls count up to the
        /// seasonal soul limit. Both labels fade from white to yellow as the blue channel goes from
        /// 1 to 0. The callback fires about 1.75 s after the start.
        /// </summary>
        private IEnumerator LevelUpAnimation(Action callback)
        {
            yield return new WaitForSeconds(0.25f);
            float time = 1f;
            iTween.ValueTo(Parent, iTween.Hash("time", time, "from", Level, "to", SeasonalMonsterData.MonsterMaster.MaxLevel, "onupdate", (Action<float>)((float value) =>
            {
                if (Icon != null && Icon.LvNumLabel != null) { Icon.LvNumLabel.text = ((int)value).ToString(); }
            })));

            iTween.ValueTo(Parent, iTween.Hash("time", time, "from", 1f, "to", 0f, "onupdate", (Action<float>)((float value) =>
            {
                if (Icon != null) { Icon.ChangeLvTextColor(new Color(1f, 1f, value)); }
            })));

            iTween.ValueTo(Parent, iTween.Hash("time", time, "from", Soul, "to", masterDataManager.Instance.getSoulLimit(SeasonalMonsterData.MonsterId), "onupdate", (Action<float>)((float value) =>
            {
                if (Icon != null && Icon.SoulNumLabel != null)
                {
                    Icon.SoulNumLabel.text = ((int)value).ToString();
                }
            })));

            iTween.ValueTo(Parent, iTween.Hash("time", time, "from", 1f, "to", 0f, "onupdate", (Action<float>)((float value) =>
            {
                if (Icon != null && Icon.SoulNumLabel != null) { Icon.SoulNumLabel.color = new Color(1f, 1f, value); }
            })));

            yield return new WaitForSeconds(time);

            yield return new WaitForSeconds(0.5f);
            if (callback != null) callback();
        }

        /// <summary>
        /// Opens the monster information modal with this user's monster data.
        /// </summary>
        public void OnTap()
        {
            UIManager.ShowModal("ModalMonsterInformation", new Dictionary<string, object>() { { "monster:userMonsterData", MonsterData } });
        }
    }

    /// <summary>
    /// Greyed icon for a monster category the user does not own; it has no animation and no tap
    /// action.
    /// </summary>
    private class NotHasMonsterIcon : IMonsterIcon
    {
        private GameObject Parent;
        private int CategoryId;

        private monsterMasterData _Master;
        /// <summary>
        /// The first master entry of the category, cached once found. It stays null and is looked
        /// up again when the category has no entries.
        /// </summary>
        private monsterMasterData Master
        {
            get
            {
                if (_Master == null)
                {
                    List<monsterMasterData> list = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(CategoryId);
                    if (list != null && list.Count > 0)
                        _Master = list[0];
                }
                return _Master;
            }
        }

        public NotHasMonsterIcon(GameObject parent, int categoryId)
        {
            Parent = parent;
            CategoryId = categoryId;
        }

        /// <summary>
        /// Without master data nothing is drawn. Non-arena rows show the evolution-1 form in a
        /// synergy widget, other rows a greyed light icon. Both turn off the slot collider.
        /// </summary>
        public void Setup(bool isLevelUp, bool isNotArenaBonusMonster)
        {

            if (Master == null) return;

            if (isNotArenaBonusMonster)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                monsterMasterData evMaster = masterDataManager.Instance.getEvolutionMonsterMasterData(Master.MonsterCategoryId, 1); // Evolution : 1
                if (evMaster == null) return;
                data.Add("monsterId", evMaster.MonsterId);
                data.Add("useMI", true);
                data.Add("notHavingGrayOut", true);
                data.Add("showAbi", false);
                data.Add("setAttribute", true);
                UIBase synergyWidget = UIManager.LoadCommonWidget("WidgetSynergyMonster", data, Parent.transform);
                synergyWidget.GetComponent<UIWidget>().height = 100;
                BoxCollider collider = Parent.GetComponent<BoxCollider>();
                if(collider != null)
                {
                    collider.enabled = false;
                }
            }
            else
            {
                MonsterIconLight widget = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, Parent.transform);
                widget.SetMonster(Master.MonsterId, true);
                widget.SetGray();
                BoxCollider collider = Parent.GetComponent<BoxCollider>();
                if(collider != null)
                {
                    collider.enabled = false;
                }
            }
        }

        /// <summary>
        /// Reports completion at once so MonsterLayout's counter still reaches the icon count.
        /// </summary>
        public void PlayLevelUp(Action callback)
        {
            if (callback != null) callback();
        }

        public void OnTap()
        {
        }
    }

    #endregion
}
