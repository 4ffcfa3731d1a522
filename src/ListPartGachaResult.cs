/*
 * Shows one gacha result slot and plays its reveal. Initialize reads a GachaResult and a starting
 * Status from the data dictionary, and SetUpAll then sets the icons, rarity labels, ball or box
 * textures, fixed-flag effects and Animator flags. Two strategy families share this state. The
 * Status strategy chooses the Animator setup for the current stage. The action-type strategy,
 * built from the result's icon type, supplies the open action, the post-reveal handler, the
 * soul-effect and blink flags, and the blink tweens. BallOpen starts the reveal, EndReveal moves
 * the status to Revealed and may start the Blink cycle, and the finish is handed to callbacks
 * stored in m_data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The widget reads these m_data keys: result, status, the GetGachaTexture and GetGachaBoxTexture
/// providers, IsFinish, IsSkip, EndAnimation, GoToNext and ModalHide. IsFinish, IsSkip and
/// EndAnimation are checked with ContainsKey first. The texture providers, GoToNext and ModalHide
/// are read with the indexer, so those keys must be present when their paths run, or the lookup
/// throws.
/// </summary>
public class ListPartGachaResult : UICommonWidget {

	//Monster
	[SerializeField] public List<GameObject> IconListMonster;
	//Weapon
	[SerializeField] public List<GameObject> IconListWeapon;
	/// <summary>
	/// The TweenAlpha components on this object are read in order: index 0 is the first-appear
	/// tween and index 1 is the blink tween for the ability states.
	/// </summary>
	[SerializeField] public GameObject AbilityIcon;
	/// <summary>
	/// Active only for monster results, or for other drop categories, where SetResultIcon
	/// re-enables it. Its TweenAlpha drives the wrap blink for set results.
	/// </summary>
	[SerializeField] public GameObject MonsterWrap;
	/// <summary>
	/// Active only for weapon results. BlinkWrap forces it on at near-zero alpha, and its
	/// TweenAlpha is the weapon side of the wrap blink.
	/// </summary>
	[SerializeField] public GameObject WeaponWrap;
	/// <summary>
	/// Also switched on for drops that are neither monster nor weapon; the DropItemObject is then
	/// loaded under m_etcIconPos.
	/// </summary>
	[SerializeField] public UITexture m_monsterIcon;
	[SerializeField] public UITexture m_weaponIcon;
	/// <summary>
	/// Parent transform for the DropItemObject that SetResultIcon creates for other drop
	/// categories.
	/// </summary>
	[SerializeField] public Transform m_etcIconPos;
	/// <summary>
	/// Hidden for other drop categories; monster and weapon results leave it as it is.
	/// </summary>
	[SerializeField] public GameObject m_monsterBorder;
	/// <summary>
	/// Its alpha is set to 0 for other drop categories and is not restored here for later results.
	/// </summary>
	[SerializeField] public UIWidget m_monsterIconInfo;
	/// <summary>
	/// Its scale is reset to one at the start of every SetResultIcon call and set to zero for other
	/// drop categories.
	/// </summary>
	[SerializeField] public GameObject m_monsterRarity;
	/// <summary>
	/// Filled by SetUpAdditional of the soul-add and soul-item strategies with OldSoul; SoulAfter
	/// gets the current soul count.
	/// </summary>
	[SerializeField] public UILabel SoulBefore;
	[SerializeField] public UILabel SoulAfter;
	[SerializeField] public UILabel AbilityName;

	//GachaBall
	[SerializeField] private UITexture GachaBallTop;
	/// <summary>
	/// Ball textures are used for monsters and all non-weapon categories, and box textures for
	/// weapons. SetUpGachaBall clears the unused set to null, so only one shape shows.
	/// </summary>
	[SerializeField] private UITexture GachaBallBottom;
	[SerializeField] private UITexture GachaBoxTop;
	[SerializeField] private UITexture GachaBoxRight;
	[SerializeField] private UITexture GachaBoxLeft;

	//Animation
	[SerializeField] public Animator GachaAnimator;

	//Particle
	[SerializeField] public ParticleSystem ShakeParticle;
	[SerializeField] public ParticleSystem RevealParticle;
	[SerializeField] public ParticleSystem SoulParticle;
	[SerializeField] public ParticleSystem FixedParticle;
	/// <summary>
	/// Loop variant of FixedParticle. SetUpFixedObject plays it only in Revealed status, only when
	/// the one-shot object is inactive, and for rarity below 6 only when m_fixedFlag is set.
	/// </summary>
	[SerializeField] public ParticleSystem FixedParticleRoop;
	/// <summary>
	/// Played by FixedEffect for rarity 6 and above, whether or not the fixed flag is set.
	/// </summary>
	[SerializeField] public ParticleSystem FixedParticleRainbow;
	[SerializeField] public ParticleSystem FixedParticleRainbowRoop;
	/// <summary>
	/// Visible exactly when m_fixedFlag is set. On the skip path it is hidden and turned back on
	/// one frame later by WaitAndSetBadge.
	/// </summary>
	[SerializeField] private GameObject FixedBadge;
	[SerializeField] private GameObject FixedThunder;
	//Weapon
	[SerializeField] public ParticleSystem WeaponFixedParticle;
	/// <summary>
	/// The weapon particles mirror the monster ones: FixedEffect and SetUpFixedObject drive each
	/// pair together.
	/// </summary>
	[SerializeField] public ParticleSystem WeaponFixedParticleRoop;
	[SerializeField] public ParticleSystem WeaponFixedParticleRainbow;
	[SerializeField] public ParticleSystem WeaponFixedParticleRainbowRoop;
	[SerializeField] private GameObject WeaponFixedBadge;
	[SerializeField] private GameObject WeaponFixedThunder;

	//RarityLevel
	[SerializeField] public UILabel RarityLevel;
	/// <summary>
	/// Active only when rarity is exactly 5.
	/// </summary>
	[SerializeField] private GameObject Rarity5Text;
	/// <summary>
	/// Active for rarity 6 and above, so a rarity 7 result shows this label and hides Rarity5Text.
	/// </summary>
	[SerializeField] private GameObject Rarity6Text;
	[SerializeField] private UILabel RarityLevelWeapon;
	[SerializeField] private GameObject Rarity5TextWeapon;
	[SerializeField] private GameObject Rarity6TextWeapon;

	//ItemGetIcon
	[SerializeField] public GameObject ItemGetIconNormal;
	/// <summary>
	/// Shown instead of ItemGetIconNormal when any entry in SoulOverItems has the SOUL_BERRY
	/// category; GetAnimItemIcon switches sprite by the same test.
	/// </summary>
	[SerializeField] public GameObject ItemGetIconBerry;

	//GetAnimItemIcon
	[SerializeField] public UISprite GetAnimItemIcon;

	//Status
	public enum Status : int {
		/// <summary>
		/// FallBall, BallStatic and Revealed each map to a strategy in StatusStrategyFactoryDic.
		/// None has no entry, so assigning it gives NullStatusStrategy and an error log.
		/// </summary>
		FallBall,
		BallStatic,
		Revealed,
		None,
	}

	/// <summary>
	/// The order of steps is defined by NextBlinkStatus and the tween for each step by
	/// GetBlinkTween. Hide appears in neither, so it maps to None and has no tween.
	/// </summary>
	public enum BlinkStatus : int {
		None,
		SoulHide,
		AbilityAppear,
		Wait,
		SoulFirst,
		SoulBlink,
		AbilityBlink,
		MainWrapBlink,
		SetWrapBlink,
		SoulItemAppear,
		SoulItemFirst,
		SoulItemUpBlink,
		SoulItemGetBlink,
		Hide,
	}

	//======================================================
	#region [Strategy]

	//-----[StatusStrategy]-----
	private Status? _CurrentStatus = null;
	/// <summary>
	/// Reading before the first assignment returns Revealed, but StatusStrategy stays null until a
	/// value is assigned. Each assignment builds a new strategy, so reassigning the same value is
	/// harmless.
	/// </summary>
	private Status CurrentStatus {
		get {
			return _CurrentStatus ?? Status.Revealed;
		}
		set {
			_CurrentStatus = value;
			StatusStrategy = CreateStatusStrategy (value);
		}
	}
	/// <summary>
	/// Rebuilt on each CurrentStatus assignment; SetUpAnimation calls its InitAnimation and expects
	/// it to be non-null.
	/// </summary>
	private IStatusStrategy StatusStrategy;
	private interface IStatusStrategy {
		Action InitAnimation { get; }
	}
	/// <summary>
	/// Static table that maps each status to a constructor taking this widget, so every strategy
	/// instance is bound to the widget that created it.
	/// </summary>
	private static readonly IDictionary<Status, Func<ListPartGachaResult, IStatusStrategy>> StatusStrategyFactoryDic
	= new Dictionary<Status, Func<ListPartGachaResult, IStatusStrategy>> {
		{ Status.FallBall, part => new FallBallStrategy(part) },
		{ Status.BallStatic, part => new BallStaticStrategy(part) },
		{ Status.Revealed, part => new RevealedStrategy(part) }
	};
	/// <summary>
	/// Keeps a reference to the owning widget so the returned Action delegates are that widget's
	/// private animator methods.
	/// </summary>
	private abstract class AbstractStatusStrategy : IStatusStrategy {
		protected ListPartGachaResult Part;
		public AbstractStatusStrategy(ListPartGachaResult part) {
			this.Part = part;
		}
		public abstract Action InitAnimation { get; }
	}
	/// <summary>
	/// Starts the drop animation by setting isFallBall on the Animator.
	/// </summary>
	private class FallBallStrategy : AbstractStatusStrategy {
		public FallBallStrategy(ListPartGachaResult part) : base(part) {}
		public override Action InitAnimation {
			get { return this.Part.FallBall; }
		}
	}
	/// <summary>
	/// Shows the ball at rest with the shake, reveal and special flags cleared.
	/// </summary>
	private class BallStaticStrategy : AbstractStatusStrategy {
		public BallStaticStrategy(ListPartGachaResult part) : base(part) {}
		public override Action InitAnimation {
			get { return this.Part.ShowBall; }
		}
	}
	/// <summary>
	/// Sets IsRevealedGacha, which is also the value CurrentStatus reports before any assignment.
	/// </summary>
	private class RevealedStrategy : AbstractStatusStrategy {
		public RevealedStrategy(ListPartGachaResult part) : base(part) {}
		public override Action InitAnimation {
			get { return this.Part.Revealed; }
		}
	}
	/// <summary>
	/// Returned for statuses with no factory entry. Its InitAnimation is an empty action, so
	/// SetUpAnimation can call it without a null check.
	/// </summary>
	private class NullStatusStrategy : IStatusStrategy {
		public NullStatusStrategy() {}
		public Action InitAnimation {
			get { return () => {return;}; }
		}
	}

	//-----[BlinkIStatusStrategy]-----
	public BlinkStatus CurrentBlinkStatus {
		// When no value has been assigned, a default is computed from the result. Example: a
		// SOUL_ITEM result (always blinking) starts at SoulItemFirst, a SOUL_ADD result with
		// AbilityData starts at SoulHide, and a NEW result that is not a set result starts at
		// None. Both Result and ActionTypeStrategy must already be set.
		get {
			return _CurrentBlinkStatus ?? (ActionTypeStrategy.IsBlink
				? ((Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.SOUL_ITEM)
					? BlinkStatus.SoulItemFirst
					: BlinkStatus.SoulHide)
				: BlinkStatus.None);
		}
		// After an assignment the computed default no longer applies, and nothing here resets the
		// field to null.
		set {
			this._CurrentBlinkStatus = value;
		}
	}

	//only UI
	private BlinkStatus NextBlinkStatus {
		// Steps the blink state machine. Example: SoulHide → AbilityAppear → Wait, and Wait maps
		// to itself, so OnBlinkEnd stops there. SoulFirst leads into the AbilityBlink/SoulBlink
		// loop, MainWrapBlink and SetWrapBlink alternate, and SoulItemUpBlink and SoulItemGetBlink
		// alternate without end.
		get {
			switch (CurrentBlinkStatus) {
			case BlinkStatus.SoulHide    : return BlinkStatus.AbilityAppear;
			case BlinkStatus.AbilityAppear: return BlinkStatus.Wait;
			case BlinkStatus.Wait        : return BlinkStatus.Wait;
			case BlinkStatus.SoulFirst   : return BlinkStatus.AbilityBlink;
			case BlinkStatus.AbilityBlink: return BlinkStatus.SoulBlink;
			case BlinkStatus.SoulBlink   : return BlinkStatus.AbilityBlink;
			case BlinkStatus.MainWrapBlink : return BlinkStatus.SetWrapBlink;
			case BlinkStatus.SetWrapBlink  : return BlinkStatus.MainWrapBlink;
			case BlinkStatus.SoulItemAppear   : return BlinkStatus.SoulItemUpBlink;
			case BlinkStatus.SoulItemFirst   : return BlinkStatus.SoulItemUpBlink;
			case BlinkStatus.SoulItemUpBlink: return BlinkStatus.SoulItemGetBlink;
			case BlinkStatus.SoulItemGetBlink: return BlinkStatus.SoulItemUpBlink;
			// None, Hide and any other state map to None, which OnBlinkEnd also treats as a
			// stopping point.
			case BlinkStatus.None        :
			default                      : return BlinkStatus.None;
			}
		}
	}
	/// <summary>
	/// Null means no explicit blink state has been set yet, and CurrentBlinkStatus then computes
	/// its default.
	/// </summary>
	private BlinkStatus? _CurrentBlinkStatus = null;
	/// <summary>
	/// Kept across Blink calls: Blink replaces it only when given a non-null callback, and
	/// OnBlinkEnd clears it when the state can't advance.
	/// </summary>
	private Action BlinkCallback = null;

	//Enum
	private enum TweenIndex : int { First, Blink }

	//-----[GachaResult]-----
	private GachaResult _Result;
	/// <summary>
	/// Every other member reads the result through this property; assigning it also replaces
	/// ActionTypeStrategy.
	/// </summary>
	private GachaResult Result {
		get {
			return _Result;
		}
		// Needs a non-null value, because the icon type is read from it at once. The blink tween
		// caches live in the strategy, so a new Result gets fresh caches, but the _OldSoul cache
		// on the widget is not cleared.
		set {
			_Result = value;
			ActionTypeStrategy = CreateActionTypeStrategy (value.GetIconType (value.m_actionType));
		}
	}
	/// <summary>
	/// Chosen by the result's icon type; NullActionStrategy is used when that type has no factory
	/// entry.
	/// </summary>
	private IActionTypeStrategy ActionTypeStrategy;

	/// <summary>
	/// Supplies the per-icon-type parts of the reveal: extra setup, how the ball opens, what runs
	/// after the reveal, whether the soul particle plays, whether blinking applies, and which tween
	/// each blink state uses.
	/// </summary>
	private interface IActionTypeStrategy {
		Action SetUpAdditional { get; }
		Action BallOpen { get; }
		Action AfterReveal { get; }
		bool   IsPlaySoulEffect { get; }
		bool   IsBlink { get; }
		TweenAlpha GetBlinkTween (BlinkStatus status);
	}
	/// <summary>
	/// Holds lazily filled TweenAlpha arrays for the soul, ability and soul-item icons. Each array
	/// is read from the scene on first use and reused for as long as this strategy instance lives.
	/// </summary>
	private abstract class AbstractActionTypeStrategy : IActionTypeStrategy {
		protected ListPartGachaResult Part;
		public AbstractActionTypeStrategy (ListPartGachaResult part) {
			this.Part = part;
		}
		/// <summary>
		/// No extra setup by default; the soul-add and soul-item strategies override it to fill the
		/// soul labels.
		/// </summary>
		public virtual Action SetUpAdditional { get { return () => {}; } }
		public abstract  Action BallOpen { get; }
		public abstract  Action AfterReveal { get; }
		public abstract  bool   IsPlaySoulEffect { get; }
		public abstract  bool   IsBlink { get; }
		/// <summary>
		/// Returns null for non-blinking strategies and for unmapped states, and Blink then calls
		/// OnBlinkEnd instead of playing. The wrap states pick the monster or weapon wrap tween by
		/// the category of the main asset or the set asset; other categories give null.
		/// </summary>
		public           TweenAlpha GetBlinkTween (BlinkStatus status) {
			if (IsBlink == false) { return null; }
			switch (status) {
			case BlinkStatus.AbilityAppear: return AbilityTweenFirst;
			case BlinkStatus.AbilityBlink : return AbilityTweenBlink;
			case BlinkStatus.SoulHide     : return SoulTweenFirst;
			case BlinkStatus.SoulFirst    : return SoulTweenFirst;
			case BlinkStatus.SoulBlink    : return SoulTweenBlink;
			case BlinkStatus.MainWrapBlink :
				// Reads the main result's category, so a monster main asset blinks MonsterWrap.
				switch (Part.Result.m_hitAssetCategory) {
				case AssetData.CATEGORY.MONSTER : return Part.MonsterWrap.GetComponent<TweenAlpha>();
				case AssetData.CATEGORY.WEAPON : return Part.WeaponWrap.GetComponent<TweenAlpha>();
				default                        : return null;
				}
			case BlinkStatus.SetWrapBlink  :
				// Reads the set asset's category, so it needs m_setAsset to be non-null, which
				// holds whenever this state is forced by the set-result rule in Blink.
				switch (Part.Result.m_setAsset.m_hitAssetCategory) {
				case AssetData.CATEGORY.MONSTER : return Part.MonsterWrap.GetComponent<TweenAlpha>();
				case AssetData.CATEGORY.WEAPON : return Part.WeaponWrap.GetComponent<TweenAlpha>();
				default                        : return null;
				}
			case BlinkStatus.SoulItemAppear   : return SoulItemTweenFirst;
			case BlinkStatus.SoulItemFirst    : return SoulTweenFirst;
			case BlinkStatus.SoulItemUpBlink: return SoulItemTweenBlink;
			case BlinkStatus.SoulItemGetBlink: return SoulTweenBlink;
			case BlinkStatus.None         :
			default                       : return null;
			}
		}
		/// <summary>
		/// Index 0 of the soul tween array; TweenIndex.First is 0 and Blink is 1.
		/// </summary>
		private TweenAlpha SoulTweenFirst {
			get { return GetSoulTween (TweenIndex.First); }
		}
		private TweenAlpha SoulTweenBlink {
			get { return GetSoulTween (TweenIndex.Blink); }
		}
		/// <summary>
		/// Returns the tween at the enum's integer value. If the icon carries fewer TweenAlpha
		/// components than index + 1, it logs an error and returns null, which ends the blink step.
		/// </summary>
		private TweenAlpha GetSoulTween (TweenIndex index) {
			int idx = (int)index;
			if (SoulTweenArray.Length > idx) {
				return SoulTweenArray [idx];
			} else {
				Log.Error ("Undefined tween index {0}", idx);
				return null;
			}
		}
		/// <summary>
		/// Null until first read; SoulTweenArray fills it once.
		/// </summary>
		private TweenAlpha[] _SoulTweenArray = null;
		protected abstract GachaResult.ResultIconType IconType { get; }
		/// <summary>
		/// The icon list comes from the main asset's category. A SOUL_MAX result with a non-empty
		/// SoulOverItems list reads element 5; every other case reads the element at this
		/// strategy's IconType integer value. The chosen array is cached and never recomputed.
		/// </summary>
		private TweenAlpha[] SoulTweenArray {
			get {
				if (_SoulTweenArray == null) {
					var soulObjects = Part.GetIconList(Part.Result.m_hitAssetCategory);
                    if (Part.Result.GetIconType(Part.Result.m_actionType) == GachaResult.ResultIconType.SOUL_MAX && Part.Result.SoulOverItems != null && Part.Result.SoulOverItems.Count > 0)
                    {
                        _SoulTweenArray = soulObjects[5].GetComponents<TweenAlpha>();
                    }
                    else
                    {
                        _SoulTweenArray = soulObjects[(int)this.IconType].GetComponents<TweenAlpha>();
                    }

				}
				return _SoulTweenArray;
			}
		}
		/// <summary>
		/// Ability tweens come from AbilityIcon, whatever the category.
		/// </summary>
		private TweenAlpha AbilityTweenFirst {
			get { return GetAbilityTween (TweenIndex.First); }
		}
		private TweenAlpha AbilityTweenBlink {
			get { return GetAbilityTween (TweenIndex.Blink); }
		}
		/// <summary>
		/// Same bounds check as GetSoulTween: too few components on AbilityIcon logs an error and
		/// returns null.
		/// </summary>
		private TweenAlpha GetAbilityTween (TweenIndex index) {
			int idx = (int)index;
			if (AbilityTweenArray.Length > idx) {
				return AbilityTweenArray [idx];
			} else {
				Log.Error ("Undefined tween index {0}", idx);
				return null;
			}
		}
		private TweenAlpha[] _AbilityTweenArray = null;
		/// <summary>
		/// Read from AbilityIcon once and cached for the life of this strategy.
		/// </summary>
		private TweenAlpha[] AbilityTweenArray {
			get {
				if (_AbilityTweenArray == null) {
					_AbilityTweenArray = Part.AbilityIcon.GetComponents<TweenAlpha>();
				}
				return _AbilityTweenArray;
			}
		}
		/// <summary>
		/// Used only by SoulItemAppear (First) and SoulItemUpBlink (Blink).
		/// </summary>
		private TweenAlpha SoulItemTweenFirst {
			get { return GetSoulItemAddTween (TweenIndex.First); }
		}
		private TweenAlpha SoulItemTweenBlink {
			get { return GetSoulItemAddTween (TweenIndex.Blink); }
		}
		/// <summary>
		/// Same bounds-checked lookup as the soul tweens, on the soul-item array.
		/// </summary>
		private TweenAlpha GetSoulItemAddTween (TweenIndex index) {
			int idx = (int)index;
			if (SoulItemTweenArray.Length > idx) {
				return SoulItemTweenArray [idx];
			} else {
				Log.Error ("Undefined tween index {0}", idx);
				return null;
			}
		}
		private TweenAlpha[] _SoulItemTweenArray = null;
		/// <summary>
		/// Reads element 4 of the icon list for a SOUL_MAX result with a non-empty SoulOverItems
		/// list, and element 2 otherwise. The array is cached after the first read.
		/// </summary>
		private TweenAlpha[] SoulItemTweenArray {
			get {
				if (_SoulItemTweenArray == null) {
					var soulItemObjects = Part.GetIconList(Part.Result.m_hitAssetCategory);
                    if (Part.Result.GetIconType(Part.Result.m_actionType) == GachaResult.ResultIconType.SOUL_MAX && Part.Result.SoulOverItems != null && Part.Result.SoulOverItems.Count > 0)
                    {
                        _SoulItemTweenArray = soulItemObjects[4].GetComponents<TweenAlpha>();
                    }
                    else
                    {
                        _SoulItemTweenArray = soulItemObjects[2].GetComponents<TweenAlpha>();
                    }
                }
				return _SoulItemTweenArray;
			}
		}
	}
	/// <summary>
	/// NEW results. BallOpen shakes rather than reveals, so Reveal's rare and item-get flags are
	/// not set on this path. Blinking applies only to set results.
	/// </summary>
	private class GetStrategy : AbstractActionTypeStrategy {
		public GetStrategy(ListPartGachaResult part) : base(part) {}
		protected override GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.NEW;}
		}
		public override Action BallOpen {
			get { return Part.Shake; }
		}
		public override Action AfterReveal {
			// Set results go to ShowSetResultAnim; other NEW results go to ShowGetAnim, which
			// passes the soul gain to ModalHide.
			get { return Part.IsSetResult ? new Action (Part.ShowSetResultAnim) : new Action (Part.ShowGetAnim); }
		}
		public override bool   IsPlaySoulEffect {
			get { return false; }
		}
		public override bool   IsBlink {
			get { return Part.IsSetResult; }
		}
	}
	/// <summary>
	/// SOUL_ADD results reveal directly, play the soul particle and continue to GoToNext after the
	/// reveal.
	/// </summary>
	private class SoulStrategy : AbstractActionTypeStrategy {
		public SoulStrategy(ListPartGachaResult part) : base(part) {}
		protected override GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.SOUL_ADD;}
		}
		/// <summary>
		/// Fills the before and after labels. Example: with OldSoul 30 and m_userMonsterSoul 40 the
		/// labels read 30 and 40.
		/// </summary>
		public override Action SetUpAdditional {
			get {
				return () => {
					Part.SoulBefore.text = Part.OldSoul.ToString();
					Part.SoulAfter.text  = Part.Result.m_userMonsterSoul.ToString();
				};
			}
		}
		public override Action BallOpen {
			get { return Part.Reveal; }
		}
		public override Action AfterReveal {
			get { return Part.IsSetResult ? new Action (Part.ShowSetResultAnim) : new Action (Part.GoToNext);}
		}
		public override bool   IsPlaySoulEffect {
			get { return true; }
		}
		public override bool   IsBlink {
			// Blinks when an ability was unlocked or when the result has a set asset; without
			// either, CurrentBlinkStatus defaults to None.
			get { return Part.AbilityData != null || Part.IsSetResult; }
		}
	}
	/// <summary>
	/// SOUL_MAX results: same reveal and blink rules as SOUL_ADD, but without the soul labels, and
	/// the post-reveal step is ShowSoulAnim.
	/// </summary>
	private class SoulMaxStrategy : AbstractActionTypeStrategy {
		public SoulMaxStrategy(ListPartGachaResult part) : base(part) {}
		protected override GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.SOUL_MAX;}
		}
		public override Action BallOpen {
			get { return Part.Reveal; }
		}
		public override Action AfterReveal {
			get { return Part.IsSetResult ? new Action (Part.ShowSetResultAnim) : new Action (Part.ShowSoulAnim);}
		}
		public override bool   IsPlaySoulEffect {
			get { return true; }
		}
		public override bool   IsBlink {
			get { return Part.AbilityData != null || Part.IsSetResult; }
		}
	}
	/// <summary>
	/// MANA_GET results reveal directly and show the mana modal after the reveal; they blink only
	/// for set results.
	/// </summary>
	private class ManaStrategy : AbstractActionTypeStrategy {
		public ManaStrategy(ListPartGachaResult part) : base(part) {}
		protected override GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.MANA_GET;}
		}
		public override Action BallOpen {
			get { return Part.Reveal; }
		}
		public override Action AfterReveal {
			get { return Part.IsSetResult ? new Action (Part.ShowSetResultAnim) : new Action (Part.ShowManaAnim);}
		}
		public override bool   IsPlaySoulEffect {
			get { return false; }
		}
		public override bool   IsBlink {
			get { return Part.IsSetResult; }
		}
	}
	/// <summary>
	/// ITEM_GET results reveal directly and open the item popup after the reveal.
	/// </summary>
	private class ItemStrategy : AbstractActionTypeStrategy {
		public ItemStrategy(ListPartGachaResult part) : base(part) {}
		protected override GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.ITEM_GET;}
		}
		public override Action BallOpen {
			get { return Part.Reveal; }
		}
		public override Action AfterReveal {
			get { return Part.IsSetResult ? new Action (Part.ShowSetResultAnim) : new Action (Part.ShowItemPopup);}
		}
		public override bool   IsPlaySoulEffect {
			get { return false; }
		}
		public override bool   IsBlink {
			get { return Part.IsSetResult; }
		}
	}
	/// <summary>
	/// SOUL_ITEM results always blink and fill the soul labels like SOUL_ADD; the post-reveal step
	/// is the item popup.
	/// </summary>
	private class SoulItemStrategy : AbstractActionTypeStrategy {
		public SoulItemStrategy(ListPartGachaResult part) : base(part) {}
		protected override GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.SOUL_ITEM;}
		}
		public override Action SetUpAdditional {
			get {
				return () => {
					Part.SoulBefore.text = Part.OldSoul.ToString();
					Part.SoulAfter.text  = Part.Result.m_userMonsterSoul.ToString();
				};
			}
		}
		public override Action BallOpen {
			get { return Part.Reveal; }
		}
		public override Action AfterReveal {
			get { return Part.IsSetResult ? new Action (Part.ShowSetResultAnim) : new Action (Part.ShowItemPopup);}
		}
		public override bool   IsPlaySoulEffect {
			get { return false; }
		}
		public override bool   IsBlink {
			get { return true; }
		}
	}
	/// <summary>
	/// Fallback for icon types with no factory entry. Every action is empty and IsBlink is false,
	/// so GetBlinkTween returns null and the default blink state is None.
	/// </summary>
	private class NullActionStrategy : IActionTypeStrategy {
		public NullActionStrategy() {}
		protected GachaResult.ResultIconType IconType {
			get { return GachaResult.ResultIconType.NONE; }
		}
		public Action SetUpAdditional {
			get { return () => {return;}; }
		}
		public Action BallOpen {
			get { return () => {return;}; }
		}
		public Action AfterReveal {
			get { return () => {return;}; }
		}
		public  bool  IsPlaySoulEffect {
			get { return false; }
		}
		public  bool  IsBlink {
			get { return false; }
		}
		public TweenAlpha GetBlinkTween (BlinkStatus status) {
			return null;
		}
	}
	/// <summary>
	/// Static map from icon type to strategy constructor; NONE and any other type missing here fall
	/// back to NullActionStrategy with an error log.
	/// </summary>
	private static readonly IDictionary<GachaResult.ResultIconType, Func<ListPartGachaResult, IActionTypeStrategy>> ActionTypeStrategyFactoryDic
	= new Dictionary<GachaResult.ResultIconType, Func<ListPartGachaResult, IActionTypeStrategy>> {
		{ GachaResult.ResultIconType.NEW,       part => new GetStrategy(part)         },
		{ GachaResult.ResultIconType.SOUL_ADD,  part => new SoulStrategy(part)        },
		{ GachaResult.ResultIconType.SOUL_MAX,  part => new SoulMaxStrategy(part)     },
		{ GachaResult.ResultIconType.MANA_GET,  part => new ManaStrategy(part)        },
		{ GachaResult.ResultIconType.ITEM_GET,  part => new ItemStrategy(part)        },
		{ GachaResult.ResultIconType.SOUL_ITEM, part => new SoulItemStrategy(part)    }
	};

	#endregion
	//======================================================

	//User Data
	private AbilityTable.AbilityData AbilityData;
	/// <summary>
	/// Caches the soul count before this pull. It is computed on the first read and kept for the
	/// widget's lifetime.
	/// </summary>
	private int? _OldSoul;
	/// <summary>
	/// Uses m_userMonsterSoulOld when it is zero or more. Otherwise, below 99 it subtracts the hit
	/// from the current count (40 - 10 = 30). At 99 or more it starts from the cached user
	/// monster's Souls and adds the hit while the sum stays under 99 (Souls 50, hit 20: 50 → 70 →
	/// 90, stops because 110 is not below 99). A zero from that branch becomes 99 unless the type
	/// is ITEM_GET or SOUL_ITEM.
	/// </summary>
	private int OldSoul {
		get {
			if (_OldSoul != null) {
				return (int)_OldSoul;
			}
			// Holds the cached Souls of the matching user monster and seeds the stepping loop.
			int? userType = null;
			if (Result.m_userMonsterSoulOld >= 0) {
				_OldSoul = Result.m_userMonsterSoulOld;

			} else if (Result.m_userMonsterSoul < 99) {
				_OldSoul = Result.m_userMonsterSoul - Result.m_hitMonsterSoul;

			} else {
				var userMonsters = masterDataManager.Instance.userMonster.GetUserMonsterCacheDataList();
				foreach (int key in userMonsters.Keys) {
					if (userMonsters [key].UserMonsterId == Result.m_userMonsterId) {
						userType = userMonsters [key].Souls;
						// The loop adds m_hitMonsterSoul until another step would reach 99,
						// leaving the largest value below 99 on that step size.
						for (_OldSoul = userType; _OldSoul + Result.m_hitMonsterSoul < 99; _OldSoul += Result.m_hitMonsterSoul);
						break;
					}
				}
				// キャッシュしたてだから0
				if (_OldSoul == null) {
					// Used when no cached user monster matches m_userMonsterId.
					_OldSoul = Result.m_userMonsterSoul - Result.m_hitMonsterSoul;
				}
				// ふかしでの上位交換が0になる場合がある。それは前回MAXに戻すことで解決
			if (_OldSoul == 0 && Result.GetIconType(Result.m_actionType) != GachaResult.ResultIconType.ITEM_GET && Result.GetIconType(Result.m_actionType) != GachaResult.ResultIconType.SOUL_ITEM) {
                    _OldSoul = 99;
                }
			}

			return _OldSoul ?? 0;
		}
	}
	/// <summary>
	/// Monsters only: it asks the master data whether going from OldSoul by the gain (current minus
	/// OldSoul) unlocks an ability. Reading it also fills the OldSoul cache.
	/// </summary>
	private bool IsAbilityUnlocked {
		get {
			if (Result.m_hitAssetCategory == AssetData.CATEGORY.MONSTER) {
				var monsterMasterData = masterDataManager.Instance.getMonsterMasterData (Result.m_hitMonsterId);
				return monsterMasterData != null
					&& masterDataManager.Instance.isAbilityUnlocked (monsterMasterData.SoulAbilityGroupId, OldSoul, Result.m_userMonsterSoul - OldSoul);
			} else {
				return false;
			}
		}
	}
	/// <summary>
	/// True when the result carries a second, paired set asset. This flag forces shake on open,
	/// wrap blinking and the set-result animation.
	/// </summary>
	private bool IsSetResult {
		get {
			return Result.m_setAsset != null;
		}
	}
	/// <summary>
	/// Resolved from m_data once and reused; a missing key or a null entry gives a function that
	/// always returns false.
	/// </summary>
	private Func<bool> _IsFinish = null;
	private bool IsFinish {
		get {
			if (_IsFinish == null) {
				Func<bool> defaultFunc = () => { return false; };
				// The cast applies before ??, so a stored null falls back to the default function.
				this._IsFinish = (m_data.ContainsKey ("IsFinish")) ? (Func<bool>)m_data ["IsFinish"] ?? defaultFunc : defaultFunc;
			}
			return _IsFinish();
		}
	}
	private Func<int, bool, bool, bool> _IsSkip = null;
	/// <summary>
	/// The provider is cached, but it is called on every read with the hit rarity, whether the
	/// result is NEW and whether it is a set result, so the answer can change between reads.
	/// </summary>
	private bool IsSkip {
		get {
			if (_IsSkip == null) {
				Func<int, bool, bool, bool> defaultFunc = (rare, isNew, isSetResult) => { return false; };
				this._IsSkip = (m_data.ContainsKey ("IsSkip")) ? (Func<int, bool, bool, bool>)m_data ["IsSkip"] ?? defaultFunc : defaultFunc;
			}
			return _IsSkip(Result.GetHitRarity(), Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.NEW, IsSetResult);
		}
	}

	//Other
	private DropItemObject m_etcIcon = null;

	#region [Initialize]

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
		// If the base call leaves m_data without result or status, the widget stays unconfigured:
		// Result and both strategies remain null.
		base.Initialize (data, cb);

		//必要データなし
		if (!m_data.ContainsKey ("result") || !m_data.ContainsKey ("status")) {
			return;
		}

		// Assigning Result also builds ActionTypeStrategy, which the rest of setup depends on.
		Result = (GachaResult)m_data ["result"];
		CurrentStatus = (Status)(int)m_data ["status"];

		//モンスターのスキル恒常解除
		var monsterMasterData = masterDataManager.Instance.getMonsterMasterData (Result.m_hitMonsterId);
		// Reading IsAbilityUnlocked fills the OldSoul cache. AbilityData must be set before
		// SetUpAll, because the soul strategies' IsBlink and the default blink state read it.
		if (IsAbilityUnlocked && monsterMasterData != null) {
			AbilityData = masterDataManager.Instance.getSoulAbilityMasterData (monsterMasterData.SoulAbilityGroupId, Result.m_userMonsterSoul);
		}

		// Runs with the status passed in; EndReveal and the popup callbacks run it again after
		// switching to Revealed.
		SetUpAll ();
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	private void SetUpAll () {
		// Runs in order: icon images, type icons, rarity labels, ball textures, fixed effects,
		// Animator state, then the strategy's extra setup. It is safe to repeat: each step sets
		// its objects outright, and SetResultIcon destroys any earlier drop icon.
		this.SetUpMonsterIcon ();
		this.SetUpTypeIcon ();
		this.SetUpInfo ();
		this.SetUpGachaBall ();
		this.SetUpFixedObject ();
		this.SetUpAnimation ();

		// Runs last, so the soul labels come from the final OldSoul value.
		ActionTypeStrategy.SetUpAdditional ();
	}

	/// <summary>
	/// アイコン
	/// </summary>
	private void SetUpMonsterIcon () {
		// Both inner icons are hidden first, so only the SetResultIcon calls that follow can show
		// one.
		UIUtil.SetActive(MonsterWrap, Result.m_hitAssetCategory == AssetData.CATEGORY.MONSTER);
		UIUtil.SetActive(WeaponWrap, Result.m_hitAssetCategory == AssetData.CATEGORY.WEAPON);
		UIUtil.SetActive (m_monsterIcon.gameObject, false);
		UIUtil.SetActive (m_weaponIcon.gameObject, false);

		//メインとコーデ
		this.SetResultIcon (Result);
		// A set result also draws its second asset. Both calls share the same two icon textures,
		// so a second asset of the same category overwrites the first image.
		if (IsSetResult) {
			this.SetResultIcon (Result.m_setAsset);
		}
	}
	/// <summary>
	/// Returns at once for a null result. The rarity scale is reset to one on every call, because
	/// the default branch zeroes it.
	/// </summary>
	private void SetResultIcon (GachaResult result) {
		//未設定
        if (result == null) {
			return;
		}

		m_monsterRarity.transform.localScale = Vector3.one;

		// Monsters and weapons get an icon texture. Every other category is drawn as a
		// DropItemObject, and the monster-only decorations are hidden.
		switch (result.m_hitAssetCategory) {
		case AssetData.CATEGORY.MONSTER :
			// 通常モンスター
			MonsterManager.SetMonsterIconTexture (result.m_hitMonsterId, this.m_monsterIcon);
			UIUtil.SetActive (m_monsterIcon.gameObject, true);
			break;
		case AssetData.CATEGORY.WEAPON :
			AssetManager.SetWeaponIconTexture (result.m_hitMonsterId, this.m_weaponIcon, 1);
			UIUtil.SetActive (m_weaponIcon.gameObject, true);
			break;

		// Other drops show MonsterWrap and m_monsterIcon, then place the item widget under
		// m_etcIconPos.
		default :
			// その他ドロップ
			UIUtil.SetActive (MonsterWrap, true);
			UIUtil.SetActive (m_monsterIcon.gameObject, true);

			var drop	     = new DropItem(result.m_hitAssetCategory, result.m_hitMonsterId, string.Empty, DropItem.ITEM_STATE.NONE, 0.0f);
			// m_hitMonsterSoul is used as the item count for non-monster drops.
			drop.Num		 = result.m_hitMonsterSoul;

			var args = new Dictionary<string, object>();
			args.Add ("DropItem", drop);
			args.Add ("IsUseText", true);
			args.Add ("IsForceDispNum", true);
			// 参照を解放させるため
			if (m_etcIcon != null) {
				GameObject.Destroy (m_etcIcon.gameObject);
				m_etcIcon		= null;
			}

			var item = UIManager.LoadCommonWidget ("DropItemObject", args, m_etcIconPos);

			if (item != null) {
				// Puts the ball halves above the loaded item. Example: a computed depth of 10
				// gives the bottom half 11 and the top half 12.
				int baseDepth    = NGUITools.CalculateNextDepth(item.gameObject);
				GachaBallTop.depth    = baseDepth + 2;
				GachaBallBottom.depth = baseDepth + 1;
				m_etcIcon = (item as DropItemObject);
			}

			// The border, info and rarity pieces stay hidden for these drops until a later monster
			// or weapon result restores them.
			UIUtil.SetActive (m_monsterBorder, false);
			m_monsterIconInfo.alpha = 0f;
			m_monsterRarity.transform.localScale = Vector3.zero;

			break;
		}
	}

	/// <summary>
	/// アイコンリスト取得
	/// </summary>
	public List<GameObject> GetIconList (AssetData.CATEGORY category) {
		// Every category other than WEAPON uses the monster list, including items and other drops.
		switch (category) {
		case AssetData.CATEGORY.MONSTER: return IconListMonster;
		case AssetData.CATEGORY.WEAPON:  return IconListWeapon;
		default:                                   return IconListMonster;
		}
	}

	/// <summary>
	/// Types the icon.
	/// </summary>
	private void SetUpTypeIcon () {
		// The icon for the result's type is the list element at the ResultIconType integer value,
		// so each list needs at least that many elements.
		var iconList = this.GetIconList (Result.m_hitAssetCategory);
		if (iconList == null) { return; }
		// Every element except the selected one is hidden. For NEW results the selected element's
		// color and scale tweens restart only when rarity reaches GachaTapLimitRare and the status
		// is Revealed; otherwise they are disabled.
		for (int i = 0; i < iconList.Count; i++) {
			if (i != (int)Result.GetIconType(Result.m_actionType)) {
				UIUtil.SetActive(iconList[i], false);
			}
			if (Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.NEW) {
				var tc = iconList [(int)Result.GetIconType(Result.m_actionType)].GetComponent<TweenColor> ();
				var ts = iconList [(int)Result.GetIconType(Result.m_actionType)].GetComponent<TweenScale> ();
				if (Result.GetHitRarity () >= masterDataManager.Instance.gachaData.GachaTapLimitRare && this.CurrentStatus == Status.Revealed) {
					if (tc != null) {
						tc.enabled = true;
						tc.ResetToBeginning ();
						tc.PlayForward ();
					}
					if (ts != null) {
						ts.enabled = true;
						ts.ResetToBeginning ();
						ts.PlayForward ();
					}
				}
				else {
					if (tc != null) {
						tc.enabled = false;
					}
					if (ts != null) {
						ts.enabled = false;
					}
				}
			}
		}
		// The selected element is switched on after the loop, whatever its earlier state.
		UIUtil.SetActive (iconList [(int)Result.GetIconType(Result.m_actionType)], true);

		//スキル、ソウル
		if (ActionTypeStrategy.IsBlink) {
			// The soul-item branch only makes its icon opaque; the ability name is not touched.
			if (Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.SOUL_ITEM) {	//ソウル交換アイテム
				if (this.CurrentStatus == Status.Revealed && this.IsFinish == false) {
					var item = this.GetIconList (Result.m_hitAssetCategory) [(int)Result.GetIconType(Result.m_actionType)];
					if (item != null) {
						item.SetActive (true);
						var uis = item.GetComponent<UISprite> ();
						if (uis != null) {
							uis.alpha = 1f;
						}
					}
				}
			} else {
                // The ability name is filled in every status, but the ability icon replaces the
                // type icon only after reveal, while IsFinish is still false.
                if (this.AbilityData != null) {
					this.AbilityName.text = this.AbilityData.Name;
					if (this.CurrentStatus == Status.Revealed && this.IsFinish == false) {
						this.AbilityIcon.SetActive (true);
						this.AbilityIcon.GetComponent<UISprite> ().alpha = 1f;
						iconList [(int)Result.GetIconType(Result.m_actionType)].SetActive (false);
					}
				}
			}
		}
		// Set results show the main type icon and the set asset's type icon from its own category
		// list, and always hide the ability icon.
		if (this.IsSetResult) {
			// コーデ
			var iconListSet = this.GetIconList (Result.m_setAsset.m_hitAssetCategory);
			// Taken from the main asset's list at the main icon type index; both UISprite and
			// UIWidget alpha are forced to 1.
			var iconSet     = iconList [(int)Result.GetIconType(Result.m_actionType)];
			iconSet.SetActive (true);
			if (iconSet.GetComponent<UISprite> () != null) {
				iconSet.GetComponent<UISprite> ().alpha = 1f;
			}
			if (iconSet.GetComponent<UIWidget> () != null) {
				iconSet.GetComponent<UIWidget> ().alpha = 1f;
			}
			// The set asset's type icon is switched on from its own category list at its own icon
			// type index.
			iconListSet [(int)Result.m_setAsset.GetIconType(Result.m_setAsset.m_actionType)].SetActive (true);
			UIUtil.SetActive(this.AbilityIcon, false);
		} else {
			//アイテム交換
            if (Result.GetIconType (Result.m_actionType) == GachaResult.ResultIconType.ITEM_GET) {
                // Before reveal, ITEM_GET results swap element 5 for element 4; SOUL_ITEM results
                // below swap element 5 for element 2. In Revealed status the loop's choice stands.
                if (this.CurrentStatus != Status.Revealed) {
                    iconList[5].SetActive(false);
                    iconList[4].SetActive(true);
                }
            }
            else if (Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.SOUL_ITEM) {
                if (this.CurrentStatus != Status.Revealed) {
                    iconList[5].SetActive(false);
                    iconList[2].SetActive(true);
                }
            }
		}

		// 書き込まれる順番でIconやアニメーションが変わるので注意
		bool isBerry = false;
		// One SOUL_BERRY entry among the overflow items is enough to switch both item-get icons
		// and the animation sprite.
		if (Result.SoulOverItems != null) {
			foreach (var item in Result.SoulOverItems) {
				if (item.AssetCategoryId == AssetData.CATEGORY.SOUL_BERRY) {
					isBerry  = true;
					break;
				}
			}
		}

		// Exactly one of the two item-get icons is active.
		UIUtil.SetActive  (this.ItemGetIconNormal, 	!isBerry);
		UIUtil.SetActive  (this.ItemGetIconBerry,  	 isBerry);
		UIUtil.SetSprite  (this.GetAnimItemIcon, 	 isBerry ? "item_summon_02" : "item_summon");
	}

	/// <summary>
	/// 情報
	/// </summary>
	private void SetUpInfo () {
		// The same rarity text goes to the monster and weapon labels. Example: rarity 5 shows
		// Rarity5Text only, rarity 6 or 7 shows Rarity6Text only, and rarity 4 shows neither.
		int rarity = Result.GetHitRarity ();
		UIUtil.SetText (RarityLevel, rarity.ToString ());
		UIUtil.SetText (RarityLevelWeapon, rarity.ToString ());

		UIUtil.SetActive(Rarity6Text, (rarity >= 6));
		UIUtil.SetActive(Rarity5Text, (rarity == 5));
		UIUtil.SetActive(Rarity6TextWeapon, (rarity >= 6));
		UIUtil.SetActive(Rarity5TextWeapon, (rarity == 5));
	}

	/// <summary>
	/// ガチャ玉
	/// </summary>
	private void SetUpGachaBall () {
		// Rarity maps to a ball type: 7+ SuperRainbow, 6 RareRainbow, 5 Rainbow, 4 Gold, 3 Silver,
		// 0 Etc. Any other value, such as 1, 2 or a negative number, stays Normal.
		var rarity = Result.GetHitRarity ();
		GachaBallType type = GachaBallType.Normal;

		if (rarity >= 7) {
			type = GachaBallType.SuperRainbow;
		} else if (rarity >= 6) {
			type = GachaBallType.RareRainbow;
		} else if (rarity >= 5) {
			type = GachaBallType.Rainbow;
		} else if (rarity == 4) {
			type = GachaBallType.Gold;
		} else if (rarity == 3) {
			type = GachaBallType.Silver;
		} else if (rarity == 0) {
			type = GachaBallType.Etc;
		}

		// MONSTER and every non-weapon category use the ball providers and clear the box textures;
		// WEAPON does the reverse.
		switch (Result.m_hitAssetCategory) {
		case AssetData.CATEGORY.MONSTER :
		default :
			var getTexT = (Func<GachaBallType, Texture>)m_data["GetGachaTextureTop"];
			var getTexB = (Func<GachaBallType, Texture>)m_data["GetGachaTextureBottom"];
			GachaBallTop.mainTexture    = getTexT(type);
			GachaBallBottom.mainTexture = getTexB(type);
			GachaBoxTop.mainTexture   = null;
			GachaBoxRight.mainTexture = null;
			GachaBoxLeft.mainTexture  = null;
			break;
		case AssetData.CATEGORY.WEAPON :
			var getTex3 = (Func<GachaBallType, Texture>)m_data["GetGachaBoxTextureTop"];
			var getTex4 = (Func<GachaBallType, Texture>)m_data["GetGachaBoxTextureRight"];
			var getTex5 = (Func<GachaBallType, Texture>)m_data["GetGachaBoxTextureLeft"];
			GachaBoxTop.mainTexture   = getTex3(type);
			GachaBoxRight.mainTexture = getTex4(type);
			GachaBoxLeft.mainTexture  = getTex5(type);
			GachaBallTop.mainTexture     = null;
			GachaBallBottom.mainTexture  = null;
			break;
		}
	}

	/// <summary>
	/// 固定化セットアップ
	/// </summary>
	private void SetUpFixedObject () {
		// Badges and thunder objects for both monster and weapon follow m_fixedFlag directly, in
		// every status.
		UIUtil.SetActive (FixedBadge, Result.m_fixedFlag);
		UIUtil.SetActive (FixedThunder, Result.m_fixedFlag);
		UIUtil.SetActive (WeaponFixedBadge, Result.m_fixedFlag);
		UIUtil.SetActive (WeaponFixedThunder, Result.m_fixedFlag);

		// At rarity 6 and above the rainbow loop runs whatever the fixed flag; below 6 the plain
		// loop runs only for fixed results. Loops start only in Revealed status and only when the
		// matching one-shot particle object is inactive.
		if (Result.GetHitRarity () >= 6) {
			if (this.CurrentStatus == Status.Revealed) {	//非ブリッジの時のみロール再生
				if (!FixedParticleRainbow.gameObject.activeSelf) {
					FixedParticleRainbowRoop.gameObject.SetActive (true);
					FixedParticleRainbowRoop.Play ();
				} else {
					FixedParticleRainbowRoop.gameObject.SetActive (false);
				}
				if (!WeaponFixedParticleRainbow.gameObject.activeSelf) {
					WeaponFixedParticleRainbowRoop.gameObject.SetActive (true);
					WeaponFixedParticleRainbowRoop.Play ();
				} else {
					WeaponFixedParticleRainbowRoop.gameObject.SetActive (false);
				}
			}
		} else {
			if (this.CurrentStatus == Status.Revealed) {	//非ブリッジの時のみロール再生
				if (Result.m_fixedFlag && !FixedParticle.gameObject.activeSelf) {
					FixedParticleRoop.gameObject.SetActive (true);
					FixedParticleRoop.Play ();
				} else {
					FixedParticleRoop.gameObject.SetActive (false);
				}
				if (Result.m_fixedFlag && !WeaponFixedParticle.gameObject.activeSelf) {
					WeaponFixedParticleRoop.gameObject.SetActive (true);
					WeaponFixedParticleRoop.Play ();
				} else {
					WeaponFixedParticleRoop.gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// アニメーションセットアップ
	/// </summary>
	private void SetUpAnimation () {
		// Calls the current status strategy's start action; a status without a strategy runs
		// NullStatusStrategy's empty action.
		this.StatusStrategy.InitAnimation();
	}

	#endregion
	//======================================================
	#region [UI]

	/// <summary>
	/// 詳細
	/// </summary>
	public void OnInfo () {
		// Ignored until the external IsFinish provider reports true.
		if (this.IsFinish == false) {
			return;
		}

		var result = Result;
		// While a set result's set wrap is the visible blink step, the details shown are the set
		// asset's.
		if (IsSetResult && CurrentBlinkStatus == BlinkStatus.SetWrapBlink) {
			result = Result.m_setAsset;
		}

		switch (result.m_hitAssetCategory) {
		case AssetData.CATEGORY.MONSTER:
		// A skin result is shown as its base monster at the max evolution step, with the skin id
		// passed as an override; if the skin data is missing, the base id stays 0.
		case AssetData.CATEGORY.SKIN_MONSTER:
			int baseMonsterId = 0;
			int monsterSkinId = 0;
			if (result.m_hitAssetCategory == AssetData.CATEGORY.MONSTER) {
				baseMonsterId = result.m_hitMonsterId;
			}
			else {
				var skinData = MonsterSkinData.GetSkinData(result.m_hitMonsterId);
				if (skinData != null) {
					baseMonsterId = skinData.GetMonsterIdForMaxEvoStep();
					monsterSkinId = skinData.MonsterSkinId;
				}
			}
			var monsterMasterData      = masterDataManager.Instance.getMonsterMasterData(baseMonsterId);
			var args		           = new Dictionary<string, object> ();
			// Looks up the user's monster by the master data's category id, so the master data for
			// baseMonsterId must exist.
			args.Add("monster:userMonsterData", masterDataManager.Instance.userMonster.getMonsterByCategory(monsterMasterData.MonsterCategoryId));
			args.Add("OverrideSkinId", monsterSkinId);
			UIManager.ShowModal ("ModalMonsterInformation", args);
			break;
		case AssetData.CATEGORY.WEAPON:
			var args3 = new Dictionary<string, object>();
			args3.Add("userWeaponData", Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId(result.m_hitMonsterId));
			// ガチャ後は常にMaxで表示
			args3.Add("ForceDispSoul", result.m_userMonsterSoul);
			UIManager.ShowModal("ModalWeaponInformation", args3);
			break;
		// Other categories open the item detail popup with m_hitMonsterSoul as the count.
		default :
			var drop	= new DropItem(result.m_hitAssetCategory, result.m_hitMonsterId, string.Empty, DropItem.ITEM_STATE.NONE, 0.0f);
			drop.Num = result.m_hitMonsterSoul;
			var args4	= new Dictionary<string, object> ();
			args4.Add("DropItem", drop);
			UIManager.ShowModal("PopupItemListDetail", args4);
			break;
		}
	}

	/// <summary>
	/// 玉の落下
	/// </summary>
	private void FallBall () {
		// Sets only isFallBall; the other Animator flags are left as they were.
		GachaAnimator.SetBool ("isFallBall", true);
	}

	/// <summary>
	/// 玉の表示
	/// </summary>
	private void ShowBall () {
		// Shows the ball at rest: the shake, reveal and special flags are cleared.
		GachaAnimator.SetBool ("IsShowGachaBall", true);
		GachaAnimator.SetBool ("IsShakeGacha", false);
		GachaAnimator.SetBool ("IsRevealGacha", false);
		GachaAnimator.SetBool ("IsSpecial", false);
	}

	/// <summary>
	/// 玉の開封
	/// </summary>
	public void BallOpen () {
		// When skipping, the animation is bypassed and EndReveal runs at once. Set results always
		// shake, monsters and weapons defer to the strategy (shake for NEW, reveal otherwise), and
		// any other category shakes.
		if (this.IsSkip) {
			this.EndReveal ();
			return;
		}

		if (IsSetResult) {
			this.Shake ();
		} else {
			switch (Result.m_hitAssetCategory) {
			case AssetData.CATEGORY.MONSTER :
			case AssetData.CATEGORY.WEAPON :
				ActionTypeStrategy.BallOpen();
				break;
			default :
				this.Shake ();
				break;
			}
		}
	}
	/// <summary>
	/// Keeps the ball visible with only the shake flag set.
	/// </summary>
	private void Shake () {
		GachaAnimator.SetBool ("IsShowGachaBall", true);
		GachaAnimator.SetBool ("IsShakeGacha", true);
		GachaAnimator.SetBool ("IsRevealGacha", false);
		GachaAnimator.SetBool ("IsSpecial", false);
	}
	/// <summary>
	/// Besides the Animator flags, it records which extra stage EndReveal must play. Example:
	/// rarity 5, 6 or 0 sets IsRevealRare; an ITEM_GET or SOUL_ITEM result with a non-null
	/// SoulOverItems list also sets IsRevealItemGet.
	/// </summary>
	private void Reveal () {
		GachaAnimator.SetBool ("IsShowGachaBall", true);
		GachaAnimator.SetBool ("IsShakeGacha", false);
		GachaAnimator.SetBool ("IsRevealGacha", true);
		GachaAnimator.SetBool ("IsSpecial", false);
		// Rarity 0 is treated like the rare tiers here.
		if (Result.GetHitRarity () >= 5 || Result.GetHitRarity() == 0) {
			this.IsRevealRare = true;
		}
		// Only a non-null SoulOverItems list is checked; an empty list still sets the flag.
		if (Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.ITEM_GET || Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.SOUL_ITEM) {
			if (Result.SoulOverItems != null) {
				this.IsRevealItemGet = true;
			}
		}
	}
	/// <summary>
	/// Set by Reveal and cleared by EndReveal once RevealRare has run.
	/// </summary>
	private bool IsRevealRare;
	/// <summary>
	/// Switches the Animator to the rare stage and clears every other stage flag.
	/// </summary>
	private void RevealRare () {
		GachaAnimator.SetBool ("IsShowGachaBall", false);
		GachaAnimator.SetBool ("isRare", true);
		GachaAnimator.SetBool ("IsShakeGacha", false);
		GachaAnimator.SetBool ("IsRevealGacha", false);
		GachaAnimator.SetBool ("IsSpecial", false);
		GachaAnimator.SetBool ("isItemGet", false);
	}
	/// <summary>
	/// Set by Reveal for item results with overflow items and cleared by EndReveal after one use.
	/// </summary>
	private bool IsRevealItemGet;
	/// <summary>
	/// Switches the Animator to the item-get stage.
	/// </summary>
	private void RevealItemGet () {
		GachaAnimator.SetBool ("IsShowGachaBall", false);
		GachaAnimator.SetBool ("isRare", false);
		GachaAnimator.SetBool ("IsShakeGacha", false);
		GachaAnimator.SetBool ("IsRevealGacha", false);
		GachaAnimator.SetBool ("IsSpecial", false);
		GachaAnimator.SetBool ("isItemGet", true);

		//ItemSoulGetのIconが重かったので
		if (Result.GetIconType(Result.m_actionType) == GachaResult.ResultIconType.SOUL_ITEM) {
			// For soul-item results, element 2 of the icon list is dimmed to alpha 0.01 when this
			// stage starts.
			var iconList = this.GetIconList(Result.m_hitAssetCategory);
			var uis = iconList [2].GetComponent<UISprite> ();
			if (uis != null) {
				uis.alpha = 0.01f;
			}
		}
	}
	/// <summary>
	/// Sets the revealed flag and clears item-get, so that stage does not replay.
	/// </summary>
	private void Revealed () {
		GachaAnimator.SetBool ("IsRevealedGacha", true);
		GachaAnimator.SetBool ("isItemGet", false);
	}
	/// <summary>
	/// ブリンク
	/// TweenAnimationでブリンクしてる要素をコールバックで入れ替える
	/// </summary>
	public void Blink (BlinkStatus? status = null, Action callback = null) {
		// Non-blinking results skip straight to OnBlinkEnd, which leaves None in place and clears
		// the callback.
		if (ActionTypeStrategy.IsBlink == false) {
			this.OnBlinkEnd ();
			return;
		}

		//status指定
		if (status != null) {
			//現在のステータスとの関係
			switch (this.CurrentBlinkStatus) {
			// A requested status is clamped to the group of the current one. Example: current
			// SoulBlink with a request for Wait becomes SoulBlink and logs an error. Current
			// states without a case here, such as SoulHide or Wait, accept any request as is.
			case BlinkStatus.SoulBlink:
				if (status != BlinkStatus.SoulBlink) {
					if (status == BlinkStatus.AbilityBlink) {
						status = BlinkStatus.AbilityBlink;
					} else {
						status = BlinkStatus.SoulBlink;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			case BlinkStatus.AbilityBlink:
				if (status != BlinkStatus.AbilityBlink) {
					if (status == BlinkStatus.SoulBlink) {
						status = BlinkStatus.SoulBlink;
					} else {
						status = BlinkStatus.AbilityBlink;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			case BlinkStatus.MainWrapBlink:
				if (status != BlinkStatus.MainWrapBlink) {
					if (status == BlinkStatus.SetWrapBlink) {
						status = BlinkStatus.SetWrapBlink;
					} else {
						status = BlinkStatus.MainWrapBlink;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			case BlinkStatus.SetWrapBlink:
				if (status != BlinkStatus.MainWrapBlink) {
					if (status == BlinkStatus.SetWrapBlink) {
						status = BlinkStatus.SetWrapBlink;
					} else {
						status = BlinkStatus.SetWrapBlink;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			// In the soul-item states, a request for another soul-item state is kept; a request
			// outside the group is replaced and logged. Example: current SoulItemUpBlink with a
			// request for SoulBlink stays SoulItemUpBlink.
			case BlinkStatus.SoulItemAppear:
				if (status != BlinkStatus.SoulItemAppear) {
					if (status == BlinkStatus.SoulItemFirst) {
						status = BlinkStatus.SoulItemFirst;
					} else if (status == BlinkStatus.SoulItemUpBlink) {
						status = BlinkStatus.SoulItemUpBlink;
					} else if (status == BlinkStatus.SoulItemGetBlink) {
						status = BlinkStatus.SoulItemGetBlink;
					} else {
						status = BlinkStatus.SoulItemFirst;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			case BlinkStatus.SoulItemFirst:
				if (status != BlinkStatus.SoulItemAppear) {
					if (status == BlinkStatus.SoulItemFirst) {
						status = BlinkStatus.SoulItemFirst;
					} else if (status == BlinkStatus.SoulItemUpBlink) {
						status = BlinkStatus.SoulItemUpBlink;
					} else if (status == BlinkStatus.SoulItemGetBlink) {
						status = BlinkStatus.SoulItemGetBlink;
					} else {
						status = BlinkStatus.SoulItemFirst;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			case BlinkStatus.SoulItemUpBlink:
				if (status != BlinkStatus.SoulItemAppear) {
					if (status == BlinkStatus.SoulItemFirst) {
						status = BlinkStatus.SoulItemFirst;
					} else if (status == BlinkStatus.SoulItemUpBlink) {
						status = BlinkStatus.SoulItemUpBlink;
					} else if (status == BlinkStatus.SoulItemGetBlink) {
						status = BlinkStatus.SoulItemGetBlink;
					} else {
						status = BlinkStatus.SoulItemUpBlink;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			case BlinkStatus.SoulItemGetBlink:
				if (status != BlinkStatus.SoulItemAppear) {
					if (status == BlinkStatus.SoulItemFirst) {
						status = BlinkStatus.SoulItemFirst;
					} else if (status == BlinkStatus.SoulItemUpBlink) {
						status = BlinkStatus.SoulItemUpBlink;
					} else if (status == BlinkStatus.SoulItemGetBlink) {
						status = BlinkStatus.SoulItemGetBlink;
					} else {
						status = BlinkStatus.SoulItemGetBlink;
						Log.Error ("Unexpected player status-action {0}-{1}", this.CurrentBlinkStatus.ToString (), status.ToString ());
					}
				}
				break;
			}
			// This explicit value replaces the computed default for all later reads.
			CurrentBlinkStatus = (BlinkStatus)status;
		}
		// A null callback keeps the stored one, which is how the self-repeating callback from
		// EndReveal survives later Blink() calls.
		if (callback != null) {
			BlinkCallback = callback;
		}

		//コーデは無条件で枠変更から
		if (IsSetResult && CurrentBlinkStatus != BlinkStatus.MainWrapBlink && CurrentBlinkStatus != BlinkStatus.SetWrapBlink) {
			// Set results always blink between the two wraps, whatever state was requested or
			// computed.
			CurrentBlinkStatus = BlinkStatus.MainWrapBlink;
		}

		//アニメーションセット
		var tween = ActionTypeStrategy.GetBlinkTween (CurrentBlinkStatus);
		// With no tween the step ends at once. OnBlinkEnd may advance the state and call the
		// stored callback, which can call Blink again.
		if (tween == null) {
			this.OnBlinkEnd ();
			return;
		}

		// Before a non-set blink step plays, the type icon and the ability icon are dimmed to
		// alpha 0.01.
		if (this.IsSetResult == false) {
			var iconList = this.GetIconList(Result.m_hitAssetCategory);
			if (iconList == null) { return; }
			var uis = iconList[(int)Result.GetIconType(Result.m_actionType)].GetComponent<UISprite>();
			if (uis != null) {
				uis.alpha = 0.01f;
			}
			this.AbilityIcon.GetComponent<UISprite> ().alpha = 0.01f;
		}

		// The tween is restarted from its first frame every time, so repeated steps play the full
		// fade again.
		tween.gameObject.SetActive(true);
		tween.ResetToBeginning ();
		tween.PlayForward ();
	}
	/// <summary>
	/// Turns on the weapon wrap at near-zero alpha and disables both wrap tweens; MainWrapBlink and
	/// SetWrapBlink later restart one through Blink.
	/// </summary>
	public void BlinkWrap () {
		UIUtil.SetActive (WeaponWrap, true);
		WeaponWrap.GetComponent<UIWidget> ().alpha = 0.01f;
		var tweenMonster = MonsterWrap.GetComponent<TweenAlpha> ();
		var tweenWeapon  = WeaponWrap.GetComponent<TweenAlpha> ();
		if (tweenMonster == null || tweenWeapon == null) {
			return;
		}
		tweenMonster.enabled = false;
		tweenWeapon.enabled = false;
	}
	/// <summary>
	/// 振動
	/// </summary>
	private void ShakeEffect () {
		// Rarity below 5 plays nothing; example: rarity 4 returns here and rarity 5 plays the
		// shake particle.
		if (Result.GetHitRarity() < 5 || Result.GetHitRarity() == 0) {
			return;
		}
		ShakeParticle.gameObject.SetActive (true);
		ShakeParticle.Play ();
	}

	/// <summary>
	/// 開封
	/// </summary>
	private void RevealEffect () {
		// The reveal particle plays for every result.
		RevealParticle.gameObject.SetActive (true);
		RevealParticle.Play ();
	}

	/// <summary>
	/// ソウル加算
	/// </summary>
	private void SoulEffect () {
		// Only the SOUL_ADD and SOUL_MAX strategies allow the soul particle.
		if (!ActionTypeStrategy.IsPlaySoulEffect) {
			return;
		}
		SoulParticle.gameObject.SetActive (true);
		SoulParticle.Play ();
	}

	/// <summary>
	/// 固定化
	/// </summary>
	private void FixedEffect () {
		// At rarity 6 and above the rainbow bursts play regardless of the fixed flag; below that,
		// the plain bursts play only for fixed results.
		if (Result.GetHitRarity () >= 6) {
			FixedParticleRainbow.gameObject.SetActive (true);
			FixedParticleRainbow.Play ();
			WeaponFixedParticleRainbow.gameObject.SetActive (true);
			WeaponFixedParticleRainbow.Play ();
		} else {
			if (Result.m_fixedFlag) {
				FixedParticle.gameObject.SetActive (true);
				FixedParticle.Play ();
				WeaponFixedParticle.gameObject.SetActive (true);
				WeaponFixedParticle.Play ();
			}
		}
	}

	#endregion
	//======================================================
	#region [SE]

	private void SE_BallOpen () {
		// Each effect method plays one sound effect with the same three trailing arguments.
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_GACHA_BALL_OPEN, false ,false, 3);
	}
	private void SE_MonsterGet () {
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET_SHORT, false ,false, 3);
	}
	private void SE_TreasureDrop () {
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_GACHA_LIGHT_MOVE, false, false, 3);
	}

	#endregion
	//======================================================
	#region [Animation End]
	/// <summary>
	/// 開封終了
	/// </summary>
	private void EndReveal () {
		// Called once for each stage. If a rare or item-get stage is pending, that stage starts
		// and the method returns before any callback runs; rare goes first. Example: a rarity 6
		// item result with overflow items needs three calls: RevealRare, then RevealItemGet, then
		// the main path.
		GachaAnimator.SetBool ("IsShowGachaBall", false);
		GachaAnimator.SetBool ("IsRevealGacha", false);
		GachaAnimator.SetBool ("IsShakeGacha", false);
		GachaAnimator.SetBool ("IsSpecial", false);
		if (IsRevealRare) {
			this.RevealRare ();
			IsRevealRare = false;
			return;
		} else if (IsRevealItemGet) {
			this.RevealItemGet ();
			IsRevealItemGet = false;
			return;
		} else {
			// Monsters, weapons and skipped results become Revealed here; other drops wait for the
			// item popup callback to do it.
			if (this.IsSkip || Result.m_hitAssetCategory == AssetData.CATEGORY.MONSTER || Result.m_hitAssetCategory == AssetData.CATEGORY.WEAPON) {
				this.CurrentStatus = Status.Revealed;
				this.SetUpAll ();
				this.Revealed ();
			}
			// Set results prepare both wraps before the blink cycle forces the wrap states.
			if (IsSetResult) {
				this.BlinkWrap ();
			}
			// The callback calls Blink again, so each advance in OnBlinkEnd starts the next step.
			// Example with an ability: SoulHide plays the soul tween, then AbilityAppear plays the
			// ability tween, then Wait has no tween and stops the chain.
			if (ActionTypeStrategy.IsBlink && CurrentBlinkStatus == BlinkStatus.SoulHide) {
				Action callback = () => { this.Blink(); };
				this.Blink (callback : callback);
			}
		}
		// EndAnimation, when present and non-null, gets the result on every main-path completion;
		// the early rare and item-get returns skip it.
		Action<GachaResult> action = null;
		if (m_data.ContainsKey ("EndAnimation")) {
			action = (Action<GachaResult>)m_data ["EndAnimation"];
			if (action != null) {
				action (Result);
			}
		}
		// Skipped results go straight to GoToNext, and the strategy's AfterReveal runs only on the
		// non-skip path.
		if (this.IsSkip) {
			//固定化バッジはバトルマスター更新処理の後に表示させる
			if (Result.m_fixedFlag) {
				// The badges go off now and come back on one frame later through the coroutine.
				UIUtil.SetActive (FixedBadge, false);
				UIUtil.SetActive (WeaponFixedBadge, false);
				StartCoroutine(WaitAndSetBadge());
			}

			this.GoToNext ();
		} else {
			// The strategy chooses the next screen: set animation, get animation, soul or mana
			// modal, item popup, or GoToNext.
			ActionTypeStrategy.AfterReveal();
		}
	}


	/// <summary>
	/// yield return null resumes the coroutine on the next frame, and the badges are shown then.
	/// </summary>
	private System.Collections.IEnumerator WaitAndSetBadge() {
		yield return null;
		UIUtil.SetActive (FixedBadge, true);
		UIUtil.SetActive (WeaponFixedBadge, true);
		yield break;
	}


	/// <summary>
	/// 直接アニメーション遷移
	/// </summary>
	private void GoToNext () {
		// The GoToNext key must exist; a null value stored under it is ignored.
		var goToNext = (Action)m_data ["GoToNext"];
		if (goToNext != null) {
			goToNext ();
		}
	}
	/// <summary>
	/// 獲得モンスターアニメーション
	/// </summary>
	private void ShowGetAnim () {
		// Passes the result and its soul numbers to ModalHide. Example: current 40 with OldSoul 30
		// sends AddSoul 10 and MaxSoul 40.
		var args = new Dictionary<string, object> ();
		args.Add ("GachaResult", Result);
		args.Add ("AddSoul",     Result.m_userMonsterSoul - OldSoul);
		args.Add ("MaxSoul",     Result.m_userMonsterSoul);
		args.Add ("FixedFlag",   Result.m_fixedFlag);
		args.Add ("AnimType",    ScreenGachaMachineMain.AnimType.New);

		var modalHide = (Action<Dictionary<string, object>>)m_data ["ModalHide"];
		if (modalHide != null) {
			modalHide (args);
		}
	}
	/// <summary>
	/// ソウル交換アニメーション
	/// </summary>
	private void ShowSoulAnim () {
		// Splits the pulled souls into the part actually added and the rest. Example: current 99,
		// OldSoul 90 and hit 20 give addSoul 9 and hitSoul 11, and ManaSoul is sent only when
		// SoulOverItems is null.
		int addSoul  = Result.m_userMonsterSoul - OldSoul;
		int hitSoul  = Result.m_hitMonsterSoul  - addSoul;
		var args = new Dictionary<string, object> ();
		args.Add ("MonsterBaseId", Result.m_hitMonsterId);
		args.Add ("SoulNum",       addSoul);
		args.Add ("MaxSoul",       Result.m_userMonsterSoul);
		args.Add ("IsGacha",       true);
		if (Result.SoulOverItems == null && hitSoul > 0) {
			args.Add ("ManaSoul",      hitSoul);
		}
		args.Add ("UseBlur",       false);
		args.Add ("DefaultSounds", false);
		switch (Result.m_hitAssetCategory) {
		case AssetData.CATEGORY.MONSTER:
			// The user monster record for this category has its Souls set to OldSoul before it is
			// passed to StageResultManager. The master data for the hit id must exist.
			var mmd = masterDataManager.Instance.getMonsterMasterData(Result.m_hitMonsterId);
			userMonsterData um = masterDataManager.Instance.userMonster.getMonsterByCategory(mmd.MonsterCategoryId);
			um.Souls = OldSoul;
			Singleton<StageResultManager>.Instance.addUserMonsterData(um);
			UIManager.ShowModalNoBgmFade ("ModalMonsterGetAnimation", args, (arg) => {
				this.GoToNext();
			});
			break;

		case AssetData.CATEGORY.WEAPON:
			ExtraRewardWeapon extraRewardWeapon = null;
			// Weapons show the extra reward modal only when NextWeapon returns a reward; without
			// one they go straight to GoToNext.
			if (Result.m_hitExtraRewardOverall != null) {
				extraRewardWeapon = Result.m_hitExtraRewardOverall.NextWeapon();
			}
			if (extraRewardWeapon != null) {
				var args2 = new Dictionary<string, object>();
				args2.Add("extraRewardWeapon", extraRewardWeapon);
				args2.Add("getType", ModalWeaponGetAnimation.GET_TYPE.GACHA);
				UIManager.ShowModalNoBgmFade("ModalWeaponGetAnimation", args2, (arg) => {
					this.GoToNext();
				});
			}
			else {
				this.GoToNext();
			}
			break;
		}
	}

	/// <summary>
	/// その他アイテムアニメーション
	/// </summary>
	private void ShowManaAnim () {
		// The modal gets the hit id and count, allows skipping, and calls GoToNext when it closes.
		var args =new Dictionary<string,object>();
		args.Add ("MonsterBaseId", Result.m_hitMonsterId);
		args.Add ("SoulNum",       Result.m_hitMonsterSoul);
		args.Add ("UseBlur",       false);
		args.Add ("IsGacha", 	   true);
		args.Add ("CanSkip",       true);
		args.Add ("DefaultSounds", false);
		UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation",args, (arg) => {
			this.GoToNext();
		});
	}
	/// <summary>
	/// コーデアニメーション
	/// </summary>
	private void ShowSetResultAnim () {
		//外から呼ぶFuncが置き換わっている
		var args = new Dictionary<string, object> ();
		// Same arguments as ShowGetAnim, except AnimType is Set.
		args.Add ("GachaResult", Result);
		args.Add ("AddSoul",     Result.m_userMonsterSoul - OldSoul);
		args.Add ("MaxSoul",     Result.m_userMonsterSoul);
		args.Add ("FixedFlag",   Result.m_fixedFlag);
		args.Add ("AnimType",    ScreenGachaMachineMain.AnimType.Set);

		var modalHide = (Action<Dictionary<string, object>>)m_data ["ModalHide"];
		if (modalHide != null) {
			modalHide (args);
		}
	}
	/// <summary>
	/// アイテムポップアップ
	/// </summary>
	private void ShowItemPopup () {
		// Monsters and weapons skip the popup and continue at once; every other category opens the
		// item popup with its own id and count.
		if (Result.m_hitAssetCategory != AssetData.CATEGORY.MONSTER && Result.m_hitAssetCategory != AssetData.CATEGORY.WEAPON) {
			var args = new Dictionary<string,object>();
			args.Add ("IsGachaResult", true);
			args.Add ("fromGachaResult", true);
			args.Add ("IsGachaEtcBall", true);
			// Skin results get a localized title; other categories keep the popup's default title.
			if (Result.m_hitAssetCategory == AssetData.CATEGORY.MONSTER_SKIN) {
				args.Add("Title", UIManager.LocalizeKey("GET_SKIN_TITLE"));
			}
			// When the popup closes, MONSTER_CHUNK opens the fragment modal and reveals only after
			// that modal closes. Skins and every other category switch to Revealed, rebuild the
			// widget, set the Animator flag and move on at once.
			var ui = UIManager.ShowModalNoBgmFade ("ModalStageClearItemGet", args, (arg) => {
				switch (Result.m_hitAssetCategory) {
				case AssetData.CATEGORY.MONSTER_CHUNK:
					Debug.LogWarning("gogogogo!! start get monster by chunk animation!!!!");

					var args1 = new Dictionary<string,object>();
					args1.Add("DefaultSounds", false);
					var ret = UIManager.ShowModal ("ModalMonsterPiece", args1, (dict) => {
						this.CurrentStatus = Status.Revealed;
						this.SetUpAll ();
						this.Revealed ();
						this.GoToNext();
					});

					// こいつを呼ばないと閉まる気配がないんよね
					var itemList = new List<ResultItem>();
					// Builds a one-entry list for the fragment modal from the hit id; the other
					// constructor arguments are fixed literals.
					var dropItem = new DungeonRewardData (1, 100, 7, Result.m_hitMonsterId, 1, 0, 0, 0);
					var resultItem = new ResultItem (dropItem);
					itemList.Add (resultItem);

					// The fragment modal is initialized with this list and a null second argument.
					ret.GetComponent<ModalMonsterFragment> ().Init (itemList, null);

					break;
				case AssetData.CATEGORY.MONSTER_SKIN:
				default:
					this.CurrentStatus = Status.Revealed;
					this.SetUpAll();
					this.Revealed();
					this.GoToNext();
					break;
				}
			});
			// The popup shows the hit category, id and count, with an empty string as the last
			// argument.
			ui.GetComponent<ModalStageClearItemGet> ().InitDropItem (
				(int)Result.m_hitAssetCategory,
				Result.m_hitMonsterId,
				Result.m_hitMonsterSoul,
				string.Empty
			);
		}
		else {
			this.GoToNext();
		}
	}


	#endregion

	#region [Debug]

	/// <summary>
	/// Calls to this method are kept in the build only when DEBUG_LPART_GACHA_RESULT is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_LPART_GACHA_RESULT")]
	private void _DebugLog(object message) {
		Debug.Log("<color=lime>[LPGachaResult]" + message + "</color>");
	}

	#endregion

	#region [NgWordStatus]

	/// <summary>
	/// Ends one blink step. If the current state maps to itself (Wait or None) the chain stops and
	/// the callback is dropped; otherwise the state advances and the stored callback runs, which
	/// usually starts the next step.
	/// </summary>
	public void OnBlinkEnd () {
		if (this.CurrentBlinkStatus == NextBlinkStatus) {
			this.BlinkCallback = null;
			return;
		}
		CurrentBlinkStatus = NextBlinkStatus;
		if (BlinkCallback != null) {
			BlinkCallback ();
		}
	}

	#endregion
	//======================================================
	#region [Factory]

	private IStatusStrategy CreateStatusStrategy (Status status) {
		// Unknown statuses, such as None, log an error and get the no-op strategy instead of
		// throwing.
		if (!StatusStrategyFactoryDic.ContainsKey(status)) {
			Log.Error ("Undefined Status {0}", status.ToString ());
			return new NullStatusStrategy ();
		}
		return StatusStrategyFactoryDic[status](this);
	}

	private IActionTypeStrategy CreateActionTypeStrategy (GachaResult.ResultIconType iconType) {
		// Unknown icon types log an error and get NullActionStrategy, which disables blinking and
		// makes every action empty.
		if (!ActionTypeStrategyFactoryDic.ContainsKey(iconType)) {
			Log.Error ("Undefined iconType {0}", iconType.ToString ());
			return new NullActionStrategy ();
		}
		return ActionTypeStrategyFactoryDic[iconType](this);
	}

	#endregion
}
