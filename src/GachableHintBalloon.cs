/*
 * Drives one reward hint balloon. Each Set method turns on one prebuilt child panel (gacha,
 * monster, attribute, tower, divine, CM mission or movie) and fills in its labels or textures.
 * SetPositionByPositionId chooses which balloon frame shows and where the container sits. Monster
 * icons come from MonsterManager, and the CM, anniversary and movie panels load their art through
 * SetBalloonTexture. Enabling the object plays an animation clip. SetballoonSlideUp moves the
 * balloon up with iTween only on its first call, because it leaves the offset negative afterward.
 */
using UnityEngine;

/// <summary>
/// Script on each part of the Gacha reward balloon
/// </summary>
public class GachableHintBalloon : MonoBehaviour {
	/// <summary>
	/// Compared as ints in SetPositionByPositionId: CENTER is 0, LEFT is 1 and RIGHT is 2.
	/// </summary>
	public enum PositionID {
		CENTER, 
		LEFT, 
		RIGHT
	}

	[SerializeField] private GameObject
		Gacha;

    [SerializeField] private UILabel
        GachaTopText;

    [SerializeField] private UILabel
        GachaBottomText;

	[SerializeField] private GameObject Monster;

    [SerializeField]
    private UILabel
        monsterTopText;
    [SerializeField]
    private UILabel
        monsterBottomText;
    [SerializeField]
    private UILabel
        m_evolveTopText;
    [SerializeField]
    private UILabel
        m_evolveBottomText;

    [SerializeField] private GameObject
        AttributeObj;

    [SerializeField] private UISprite
        AttributeSpr;

    [SerializeField] private UILabel
        AttributeStageNameText;

    [SerializeField] private UILabel
        AttributeStageText;

    [SerializeField] private GameObject m_cmMissionObj;
    [SerializeField] private UILabel  m_cmMissionCenterLabel;
    [SerializeField] private UILabel m_cmMissionTopLabel;
    [SerializeField] private UILabel m_cmMissionBottomLabel;
    [SerializeField] private UITexture m_cmMissionTexture;
    [SerializeField]
    private GameObject
        Container;
    [SerializeField]
    private GameObject
        balloonCenter;
    [SerializeField]
    private GameObject
        balloonLeft;
    [SerializeField]
    private GameObject
        balloonRight;

    private UITexture
        MonsterTexture;

    //塔キャンペーン
    //念のためUITextureにしているが、UITexture2DにしてもOK
    [SerializeField]
    GameObject m_Tower;
    [SerializeField]
    UITexture m_TowerTexture;

    //降臨ガチャキャンペーン
    [SerializeField]
    GameObject m_Divine;
    [SerializeField]
    UILabel m_DivineTopLabel;
    [SerializeField]
    UILabel m_DivineBottomLabel;

    //映画ガチャ
    [SerializeField]
    GameObject m_MovieGacha;
    [SerializeField]
    UITexture m_MovieGachaTexture;

    /// <summary>
    /// Prefix that SetAttributeActive joins with the attribute number, so type 3 gives the sprite
    /// name MonsterAttribute_3.
    /// </summary>
    string m_AttrSpriteName = "MonsterAttribute_";

    /// <summary>
    /// Activates the monster balloon.
    /// </summary>
	public void SetMonsterActive() {
		Monster.SetActive(true) ;
	}

	public void SetMonterTextureByMonsterID(int _monsterID) {
		GameObject childGameObj = null;
		if (Monster != null) {
			// Looks only for a direct child named Reward_Monster. When Monster is unassigned,
			// childGameObj stays null and the icon update is skipped.
			childGameObj = Monster.transform.FindChild("Reward_Monster").gameObject;
		}
		if (childGameObj != null) {
			// The looked-up texture is cached in MonsterTexture and replaced on every call.
			MonsterTexture = childGameObj.GetComponent<UITexture> ();
			// set icon
			MonsterManager.SetMonsterIconTexture (_monsterID, MonsterTexture, 0);
		}
	}

    //降臨ガチャ通常ガチャが終わるタイミングでSet
    public void SetDivineBalloon()
    {
        // The divine labels are filled separately through SetDivineText.
        m_Divine.SetActive(true);
        
    }

    public void SetDivineText(string top,string bot)
    {
        // A null argument leaves that label's current text unchanged, so the top or bottom line
        // can be updated on its own.
        if (top != null)
        {
            m_DivineTopLabel.text = top;
        }
        if (bot != null)
        {
            m_DivineBottomLabel.text = bot;
        }
    }

    public void SetTowerBalloon(int _monsterID) {

        m_Tower.SetActive(true);
        // Uses the same icon call as SetMonterTextureByMonsterID, but draws into the tower panel's
        // own texture.
        MonsterManager.SetMonsterIconTexture(_monsterID, m_TowerTexture, 0);
    }

    public void SetCMBalloon()
    {
        m_cmMissionObj.SetActive(true);
        // The CM and anniversary balloons share m_cmMissionObj and its texture, so whichever is
        // called last decides the image.
        string File = "gacha_20_balloon";
        SetBalloonTexture(File, m_cmMissionTexture);
    }

    public void SetAnniversaryBalloon()
    {
        
        m_cmMissionObj.SetActive(true);
        string File = "gacha_70_balloon";
        SetBalloonTexture(File, m_cmMissionTexture);
        
    }

    public void SetMovieGachaBalloon()
    {
        m_MovieGacha.SetActive(true);
        SetBalloonTexture("gacha_movie_balloon", m_MovieGachaTexture);
    }

    public void SetMovieGachaBalloonAnim()
    {
        // Loads the texture only on the call that first activates the panel. Later calls while it
        // is active do nothing, unlike SetMovieGachaBalloon, which reloads every time.
        if (!m_MovieGacha.activeSelf)
        {            
            m_MovieGacha.SetActive(true);
            SetBalloonTexture("gacha_movie_balloon", m_MovieGachaTexture);
        }
    }

    //20周年CM～～降臨のみこんな感じで出したい
    public void Set20GachaBalloonAnim()
    {
        // Same guard as the movie version: the shared CM panel texture is set only when the panel
        // is being switched on.
        if (!m_cmMissionObj.activeSelf)
        {
            m_cmMissionObj.SetActive(true);
            string File = "gacha_20_balloon";
            SetBalloonTexture(File, m_cmMissionTexture);
        }
    }

    public void SetMonsterText(string top,string bot) {
		if (top != null) {
			monsterTopText.text = top;
		}
		if (bot != null) {
			monsterBottomText.text = bot;
		}
	}

    public void SetEvolveText(string top, string bot)
    {
        if (top != null)
        {
            m_evolveTopText.text = top;
        }
        if (bot != null)
        {
            m_evolveBottomText.text = bot;
        }
    }

	/// <summary>
	/// Unlike SetMonsterText, this writes even a null text; the only check is whether the label is
	/// assigned.
	/// </summary>
	public void SetBottomText(string text) {
		if (monsterBottomText != null) {
			monsterBottomText.text = text;
		}
	}

	/// <summary>
	/// Turns the off balloons.
	/// </summary>
	public void TurnOffBalloons() {
		// Hides all three frames. SetPositionByPositionId only hides the center frame, so calling
		// this first clears a side frame left on by an earlier call.
		balloonCenter.SetActive (false);
		balloonLeft.SetActive (false);
		balloonRight.SetActive (false);
	}

    /// <summary>
    /// Sets the position of the balloon.
    /// </summary>
    /// <param name="_pos">The position ID.</param>
	public void SetPositionByPositionId(int _pos) {
		// LEFT and RIGHT hide the center frame, show their own frame and shift the container 88
		// units sideways and 16 down. The opposite side frame keeps whatever state it had.
		if (_pos == (int)PositionID.LEFT) {
			balloonCenter.SetActive(false);
			balloonLeft.SetActive(true);
			Vector3 v = new Vector3(-88.0f, -16.0f, 0);
			Container.transform.localPosition = v;
		}
		else if (_pos == (int)PositionID.RIGHT) {
			balloonCenter.SetActive(false);
			balloonRight.SetActive(true);
			Vector3 v = new Vector3(88.0f, -16.0f, 0) ;
			Container.transform.localPosition = v;
		}
		else if (_pos == (int)PositionID.CENTER) {
			// CENTER only moves the container back to the origin and changes no frame visibility.
			// Any other number changes nothing at all.
			Vector3 v = new Vector3(0, 0, 0);
			Container.transform.localPosition = v;
		}
	}

	public void SetGachaActive() {
		Gacha.SetActive (true) ;
	}

    public void SetGachaActiveAndText(string top, string bottom)
    {
        Gacha.SetActive(true);
        GachaTopText.text = top;
        GachaBottomText.text = bottom;
    }

    public void SetAttributeActive(int _type,string _toptext,string _areaname)
    {
        AttributeObj.SetActive(true);
        // The sprite name is the prefix plus the number, e.g. type 2 selects MonsterAttribute_2.
        AttributeSpr.spriteName = m_AttrSpriteName + _type;
        AttributeStageText.text = _toptext;
        AttributeStageNameText.text = _areaname;
    }

    public void SetAnimation()
    {
        // Plays on the first Animation found on this object or its children.
        Animation anim = this.gameObject.GetComponentInChildren<Animation>();
        anim.Play("GachableHintBalloon02");
    }

    #region

	public void OnEnable() {
        // OnEnable runs on every activation, so the clip restarts each time the balloon is shown
        // again.
        SetAnimation();
	}

    #endregion

    /// <summary>
    /// Sets the balloon texture.
    /// </summary>
    /// <param name="File">File.</param>
    /// <param name="Tex">Tex.</param>
    void SetBalloonTexture(string File, UITexture Tex)
    {
        //詳細バルーンの更新
        Tex.mainTexture = AssetManager.Tutorial.GetTexture(File);
    }

    /// <summary>
    /// Upward distance for SetballoonSlideUp. After the first call it is set to -1, so later calls
    /// skip the tween.
    /// </summary>
    float m_slideUpOffset = 50;
    public void SetballoonSlideUp()
    {
        

        if (m_slideUpOffset > 0)
        {
            // Tweens the local y to 50 units above its current value over one second, using a
            // cubic ease in and out.
            iTween.MoveTo(
            gameObject,
            iTween.Hash
            (
                "y", gameObject.transform.localPosition.y + m_slideUpOffset,
                "islocal", true,
                "time", 1.0f,
                "easeType", iTween.EaseType.easeInOutCubic
            )
         );
        }
         m_slideUpOffset = -1;
    }
}
