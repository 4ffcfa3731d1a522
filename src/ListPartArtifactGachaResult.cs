/*
 * Drives one artifact gacha result row: Initialize reads the result and a starting Status from the
 * widget data, builds two strategy objects (one keyed by Status, one by the result's action type),
 * and SetUpAll fills the icon, type icon and rarity label, then starts the animation for the
 * current status. BallOpen opens the ball, either through the action-type strategy's Reveal or,
 * when skipping, straight into EndReveal. Reveal sets the IsRevealRare and IsRevealLvMax flags,
 * and EndReveal consumes them. EndReveal either plays the level-max step or switches to Revealed,
 * redoes the setup and asks the host to advance through its "GoToNext" delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartArtifactGachaResult : UICommonWidget
{
    /// <summary>
    /// Stages of the row's presentation; each value selects which Animator setup InitAnimation
    /// runs.
    /// </summary>
    public enum Status
    {
        FallBall,
        BallStatic,
        Revealed,
    }

    #region SerializeField

    [SerializeField]
    public List<GameObject> IconList;
    [SerializeField]
    public GameObject AbilityIcon;
    [SerializeField]
    public UITexture MonsterIcon;
    [SerializeField]
    public UILabel RarityLevel;
    [SerializeField]
    public UILabel SoulBefore;
    [SerializeField]
    public UILabel SoulAfter;
    [SerializeField]
    public UILabel AbilityName;
    [SerializeField]
    UITexture GachaBallTop;
    [SerializeField]
    UITexture GachaBallBottom;
    [SerializeField]
    public Animator GachaAnimator;
    [SerializeField]
    public ParticleSystem ShakeParticle;
    [SerializeField]
    public ParticleSystem RevealParticle;
    [SerializeField]
    public ParticleSystem Rarity5Roop;
    [SerializeField]
    GameObject Rarity5Text;
    [SerializeField]
    GameObject LvMaxText1;
    [SerializeField]
    GameObject LvMaxText2;
    [SerializeField]
    ParticleSystem LvMaxParticle;
    [SerializeField]
    GameObject FixedBadge;
    [SerializeField]
    GameObject FixedThunder;

    #endregion

    #region Fields

    /// <summary>
    /// Null until the first assignment, so the getter reports Revealed before Initialize sets a
    /// status.
    /// </summary>
    private Status? _CurrentStatus;
    /// <summary>
    /// Every assignment also rebuilds StatusStrategy, so setting the status is the only way to
    /// change which animation SetUpAnimation starts.
    /// </summary>
    private Status CurrentStatus
    {
        get
        {
            return _CurrentStatus ?? Status.Revealed;
        }
        set
        {
            _CurrentStatus = value;
            StatusStrategy = CreateStatusStrategy(value);
        }
    }

    private IStatusStrategy StatusStrategy;

    private ArtifactGachaResultData _Result;
    /// <summary>
    /// Assigning a result replaces ActionTypeStrategy, chosen by casting the result's integer
    /// actionType to the enum.
    /// </summary>
    private ArtifactGachaResultData Results
    {
        get { return _Result; }
        set
        {
            _Result = value;
            ActionTypeStrategy = CreateActionTypeStrategy((ExtraRewardArtifact.ActionType)value.actionType);
        }
    }

    private IActionTypeStrategy ActionTypeStrategy;

    private ArtifactMasterCache afMasterData;

    private bool IsRevealRare;
    private bool IsRevealLvMax;
    private bool IsLock;
    private Func<bool> _IsFinish;
    /// <summary>
    /// Resolved once from m_data["IsFinish"] and cached, so replacing that entry later has no
    /// effect. A missing key or a stored null both become a delegate returning false, which keeps
    /// OnInfo disabled.
    /// </summary>
    private bool IsFinish
    {
        get
        {
			if (_IsFinish == null)
			{
            	Func<bool> dummy = () => false;
				_IsFinish = m_data.ContainsKey("IsFinish") ? (Func<bool>)m_data["IsFinish"] ?? dummy : dummy; 
			}
            return _IsFinish();
        }
    }
    /// <summary>
    /// Cached the same way as IsFinish from m_data["IsSkip"]. It defaults to false, which means the
    /// full reveal animation plays.
    /// </summary>
    private Func<bool> _IsSkip;
    private bool IsSkip
    {
        get
        {
			if (_IsSkip == null)
			{
            	Func<bool> dummy = () => false;
				_IsSkip = m_data.ContainsKey("IsSkip") ? (Func<bool>)m_data["IsSkip"] ?? dummy : dummy; 
			}
            return _IsSkip();
		}
    }
    /// <summary>
    /// Optional owning list whose IsListPartsLock is shared by all rows, so only one detail popup
    /// opens at a time.
    /// </summary>
    private ModalArtifactGachaResultList m_parent;

    #endregion

    #region NewMethods

    interface IStatusStrategy
    {
        Action InitAnimation { get; }
    }

    /// <summary>
    /// Maps each of the three Status values to a strategy bound to this row. Only an out-of-range
    /// value cast to Status misses the table.
    /// </summary>
    private static readonly IDictionary<Status, Func<ListPartArtifactGachaResult, IStatusStrategy>> StatusStrategyFactoryDic =
    new Dictionary<Status, Func<ListPartArtifactGachaResult, IStatusStrategy>>()
    {
        {Status.FallBall, (part) => new FallBallStrategy(part) },
        {Status.BallStatic, (part) => new BallStaticStrategy(part) },
        {Status.Revealed, (part) => new RevealedStrategy(part) },
    };

    abstract class AbstractStatusStrategy : IStatusStrategy
    {
        protected ListPartArtifactGachaResult Part;
        public abstract Action InitAnimation { get; }
        public AbstractStatusStrategy(ListPartArtifactGachaResult part)
        {
            Part = part;
        }
    }

    class FallBallStrategy : AbstractStatusStrategy
    {
        public FallBallStrategy(ListPartArtifactGachaResult part) : base(part) { }
        public override Action InitAnimation { get { return Part.FallBall; } }
    }

    class BallStaticStrategy : AbstractStatusStrategy
    {
        public BallStaticStrategy(ListPartArtifactGachaResult part) : base(part) { }
        public override Action InitAnimation { get { return Part.ShowBall; } }
    }

    class RevealedStrategy : AbstractStatusStrategy
    {
        public RevealedStrategy(ListPartArtifactGachaResult part) : base(part) { }
        public override Action InitAnimation { get { return Part.Revealed; } }
    }

    /// <summary>
    /// Fallback for unmapped statuses whose InitAnimation does nothing, so SetUpAnimation can call
    /// it without a null check.
    /// </summary>
    class NullStatusStrategy : IStatusStrategy
    {
        public Action InitAnimation { get { return () => { }; } }
    }

    #region 現在の報酬演出別

    private IStatusStrategy CreateStatusStrategy(Status status)
    {
        if (!StatusStrategyFactoryDic.ContainsKey(status))
        {
            return new NullStatusStrategy();
        }
        return StatusStrategyFactoryDic[status](this);
    }

    #endregion

    /// <summary>
    /// Per-action-type hooks. SetUpAdditional runs at the end of SetUpAll, BallOpen runs when the
    /// ball opens without skipping, and AfterReveal runs after EndReveal switches to Revealed.
    /// </summary>
    interface IActionTypeStrategy
    {
        Action SetUpAdditional { get; }
        Action BallOpen { get; }
        Action AfterReveal { get; }
        bool IsPlaySoulEffect { get; }
    }

    /// <summary>
    /// All five mapped types currently route BallOpen to Reveal and AfterReveal to GoToNext, and
    /// none plays the soul effect.
    /// </summary>
    private static readonly IDictionary<ExtraRewardArtifact.ActionType, Func<ListPartArtifactGachaResult, IActionTypeStrategy>> ActionTypeStrategyFactoryDic =
    new Dictionary<ExtraRewardArtifact.ActionType, Func<ListPartArtifactGachaResult, IActionTypeStrategy>>()
    {
        {ExtraRewardArtifact.ActionType.NEW, (part) => new NewStrategy(part) },
        {ExtraRewardArtifact.ActionType.EXPUP, (part) => new ExpUpStrategy(part) },
        {ExtraRewardArtifact.ActionType.LVUP, (part) => new LvUpStrategy(part) },
        {ExtraRewardArtifact.ActionType.LVMAX, (part) => new LvMaxStrategy(part) },
        {ExtraRewardArtifact.ActionType.LVMAXOVER, (part) => new LvMaxOverStrategy(part) },
    };

    abstract class AbstractActionTypeStrategy : IActionTypeStrategy
    {
        protected ListPartArtifactGachaResult Part;
        protected abstract ExtraRewardArtifact.ActionType ActionType { get; }
        public abstract Action BallOpen { get; }
        public abstract Action AfterReveal { get; }
        public abstract bool IsPlaySoulEffect { get; }

        public AbstractActionTypeStrategy(ListPartArtifactGachaResult part)
        {
            Part = part;
        }
        /// <summary>
        /// Defaults to a no-op. None of the five concrete strategies overrides it.
        /// </summary>
        public virtual Action SetUpAdditional { get { return () => { }; } }
    }

    class NewStrategy : AbstractActionTypeStrategy
    {
        public NewStrategy(ListPartArtifactGachaResult part) : base(part) { }
        protected override ExtraRewardArtifact.ActionType ActionType { get { return ExtraRewardArtifact.ActionType.NEW; } }

        public override Action BallOpen { get { return Part.Reveal; } }
        public override Action AfterReveal { get { return Part.GoToNext; } }
        public override bool IsPlaySoulEffect { get { return false; } }
    }

    class ExpUpStrategy : AbstractActionTypeStrategy
    {
        public ExpUpStrategy(ListPartArtifactGachaResult part) : base(part) { }
        protected override ExtraRewardArtifact.ActionType ActionType { get { return ExtraRewardArtifact.ActionType.EXPUP; } }

        public override Action BallOpen { get { return Part.Reveal; } }
        public override Action AfterReveal { get { return Part.GoToNext; } }
        public override bool IsPlaySoulEffect { get { return false; } }
    }

    class LvUpStrategy : AbstractActionTypeStrategy
    {
        public LvUpStrategy(ListPartArtifactGachaResult part) : base(part) { }
        protected override ExtraRewardArtifact.ActionType ActionType { get { return ExtraRewardArtifact.ActionType.LVUP; } }

        public override Action BallOpen { get { return Part.Reveal; } }
        public override Action AfterReveal { get { return Part.GoToNext; } }
        public override bool IsPlaySoulEffect { get { return false; } }
    }

    class LvMaxStrategy : AbstractActionTypeStrategy
    {
        public LvMaxStrategy(ListPartArtifactGachaResult part) : base(part) { }
        protected override ExtraRewardArtifact.ActionType ActionType { get { return ExtraRewardArtifact.ActionType.LVMAX; } }

        public override Action BallOpen { get { return Part.Reveal; } }
        public override Action AfterReveal { get { return Part.GoToNext; } }
        public override bool IsPlaySoulEffect { get { return false; } }
    }

    class LvMaxOverStrategy : AbstractActionTypeStrategy
    {
        public LvMaxOverStrategy(ListPartArtifactGachaResult part) : base(part) { }
        protected override ExtraRewardArtifact.ActionType ActionType { get { return ExtraRewardArtifact.ActionType.LVMAXOVER; } }

        public override Action BallOpen { get { return Part.Reveal; } }
        public override Action AfterReveal { get { return Part.GoToNext; } }
        public override bool IsPlaySoulEffect { get { return false; } }
    }

    /// <summary>
    /// Used when actionType is not among the five mapped values. Its BallOpen and AfterReveal do
    /// nothing, so without skipping such a row neither reveals nor calls GoToNext.
    /// </summary>
    class NullActionStrategy : IActionTypeStrategy
    {
        public Action SetUpAdditional { get { return () => { }; } }
        public Action BallOpen { get { return () => { }; } }
        public Action AfterReveal { get { return () => { }; } }
        public bool IsPlaySoulEffect { get { return false; } }
    }

    #region 獲得演出タイプ別

    private IActionTypeStrategy CreateActionTypeStrategy(ExtraRewardArtifact.ActionType actionType)
    {
        if (!ActionTypeStrategyFactoryDic.ContainsKey(actionType))
        {
            return new NullActionStrategy();
        }
        return ActionTypeStrategyFactoryDic[actionType](this);
    }

    #endregion

    #endregion

    /// <summary>
    /// Leaves the row unconfigured unless both "result" and "status" are present.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        if (!m_data.ContainsKey("result") || !m_data.ContainsKey("status"))
        {
            return;
        }
        IsLock = false;
        // Results must be assigned before SetUpAll so that ActionTypeStrategy exists, and before
        // the master lookup, which uses afterArtifactId.
        Results = (ArtifactGachaResultData)m_data["result"];
        CurrentStatus = (Status)m_data["status"];
        afMasterData = Singleton<ArtifactManager>.Instance.GetArtifactMaster(this.Results.afterArtifactId);
        m_parent = UIUtil.GetData<ModalArtifactGachaResultList>(data, "parent");
        SetUpAll();
    }

    /// <summary>
    /// Runs in this order at Initialize and again in EndReveal once the status becomes Revealed, so
    /// every step must be safe to repeat.
    /// </summary>
    private void SetUpAll()
    {
        SetUpArtifactIcon();
        SetUpTypeIcon();
        SetUpInfo();
        SetUpGachaBall();
        SetUpAnimation();
        ActionTypeStrategy.SetUpAdditional();
    }

    private void SetUpArtifactIcon()
    {
        AssetManager.SetArtifactIconTexture(Results.afterArtifactId, MonsterIcon);
    }

    /// <summary>
    /// Activates only the icon whose index equals actionType and hides the others, but index 2 is
    /// never touched. For example, actionType 1 shows IconList[1] and hides [0], [3] and the rest,
    /// leaving [2] in whatever state it already had. Null entries are skipped.
    /// </summary>
    private void SetUpTypeIcon()
    {
        for (int i = 0; i < this.IconList.Count; i++)
        {
            if (i == 2)
            {
                continue;
            }
            if (this.IconList[i] != null)
            {
                this.IconList[i].SetActive(i == Results.actionType);
            }
        }
    }

    private void SetUpInfo()
    {
        this.RarityLevel.text = this.afMasterData.Rarity.ToString();
    }

    private void SetUpGachaBall()
    {
    }

    private void SetUpAnimation()
    {
        StatusStrategy.InitAnimation();
    }

    #region OnClick

    /// <summary>
    /// Opens the artifact detail popup only after the host reports it is finished and when neither
    /// this row nor the parent list is locked. The parent lock is set before the popup opens and
    /// released in its close callback, so taps on other rows are ignored meanwhile.
    /// </summary>
    public void OnInfo()
    {
        if (!IsFinish) { return; }
        if (IsLock) { return; }
        if (m_parent != null && m_parent.IsListPartsLock) { return; }
        if (m_parent != null)
        {
            m_parent.IsListPartsLock = true;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("artifactId", Results.afterArtifactId);
		data.Add("userArtifactId", Results.userArtifactId);
        UIManager.ShowModal(Modal.type.PopupItemListDetail, data, (Dictionary<string, object> x) => { if (m_parent != null) { m_parent.IsListPartsLock = false; } });
    }

    #endregion

    #region Animation

    private void FallBall()
    {
        this.GachaAnimator.SetTrigger("isAppear");
    }

    private void ShowBall()
    {
        GachaAnimator.SetBool("IsShowGachaBox", false);
        GachaAnimator.SetBool("IsRevealGacha", false);
        GachaAnimator.SetBool("IsRevealedGacha", true);
    }

    /// <summary>
    /// When skipping, this sets the rare flag itself and calls EndReveal directly. The level-max
    /// flag is never set on this path, so EndReveal always takes the Revealed branch.
    /// </summary>
    public void BallOpen()
    {
		if (IsSkip)
		{
			if (afMasterData.Rarity >= 5)
			{
				IsRevealRare = true;
			}
			EndReveal();
		}
		else
		{
        	ActionTypeStrategy.BallOpen();
		}
    }

    public void SetLock(bool _isLock)
    {
        IsLock = _isLock;
    }

    private void Shake()
    {
        GachaAnimator.SetBool("IsShowGachaBox", true);
        GachaAnimator.SetBool("IsRevealGacha", false);
    }

    /// <summary>
    /// Starts the reveal animation and records what EndReveal must play afterwards. Rarity 5 or
    /// higher sets IsRevealRare, and an action type of LVMAX or LVMAXOVER sets IsRevealLvMax.
    /// </summary>
    private void Reveal()
    {
        GachaAnimator.SetBool("IsShowGachaBox", true);
        GachaAnimator.SetBool("IsRevealGacha", true);

        if (this.afMasterData.Rarity >= 5)
        {
            IsRevealRare = true;
        }
        if (this.Results.actionType == (int)ExtraRewardArtifact.ActionType.LVMAX ||
            this.Results.actionType == (int)ExtraRewardArtifact.ActionType.LVMAXOVER)
        {
            IsRevealLvMax = true;
        }
    }

    private void LevelMax()
    {
        GachaAnimator.SetBool("IsShowGachaBox", false);
        GachaAnimator.SetBool("isLevelMax", true);
        GachaAnimator.SetBool("IsRevealGacha", false);
    }

    private void Revealed()
    {
        GachaAnimator.SetBool("IsRevealedGacha", true);
    }

    #endregion

    #region SerializedField Methods

    void SetRareEffect()
    {
        if (Rarity5Roop != null)
        {
            Rarity5Roop.gameObject.SetActive(true);
            Rarity5Roop.Play();
        }
    }

    void ShakeEffect()
    {
    }

    void RevealEffect()
    {
    }

    void SoulEffect()
    {
    }

    /// <summary>
    /// The sound effect plays only when the particle exists, together with it.
    /// </summary>
    void LvMaxEffect()
    {
        if (LvMaxParticle != null)
        {
            LvMaxParticle.gameObject.SetActive(true);
            LvMaxParticle.Play();
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET, false, false, 3);
        }
    }

    void FixedEffect()
    {
    }

    #endregion

    #region SE

    void SE_BallOpen()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_STOP, false, false, 3);
    }

    void SE_MonsterGet()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET_SHORT, false, false, 3);
    }

    #endregion

    #region LateEvent

    /// <summary>
    /// Clears the reveal bools, then consumes the flags. A set IsRevealRare starts the rare loop
    /// and is reset.
    /// </summary>
    void EndReveal()
    {
        GachaAnimator.SetBool("IsShowGachaBox", false);
        GachaAnimator.SetBool("IsRevealGacha", false);
        if (IsRevealRare)
        {
            this.SetRareEffect();
            IsRevealRare = false;
        }
        // With the level-max flag set, this call only switches the Animator to the level-max state
        // and clears the flag. A later EndReveal call then finds it cleared and takes the Revealed
        // branch.
        if (IsRevealLvMax)
        {
            LevelMax();
            IsRevealLvMax = false;
        }
        else
        {
            // Setting the status rebuilds StatusStrategy, so the SetUpAll that follows starts the
            // Revealed animation instead of the initial one.
            CurrentStatus = Status.Revealed;
            SetUpAll();
            Revealed();
            if (IsSkip)
            {
                GoToNext();
            }
            else
            {
                ActionTypeStrategy.AfterReveal();
            }
        }
    }

    /// <summary>
    /// Waits one frame before showing FixedBadge.
    /// </summary>
    IEnumerator WaitAndSetBadge()
    {
        yield return null;
        FixedBadge.SetActive(true);
    }

    /// <summary>
    /// Reads the entry with the indexer, so "GoToNext" must be present in m_data, because
    /// Dictionary throws KeyNotFoundException otherwise. A stored null is tolerated and does
    /// nothing.
    /// </summary>
    void GoToNext()
    {
        Action act = (Action)m_data["GoToNext"];
        if (act != null)
        {
            act();
        }
    }

    void ShowLvUpAnim()
    {
    }
    #endregion
}
