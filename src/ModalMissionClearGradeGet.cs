/*
 * Plays a three-step grade-up presentation showing a new player frame, the grade icon and plate,
 * the player name and the leader monster. Initialize closes the window unless "Type" is present,
 * an animation is assigned and the type is GRADE; when all hold, it fills everything from the
 * grade value. Update starts the opening animation while the state is NONE, taps then advance
 * GET_REWARD to PROFILE_VIEW to CLOSE, and in CLOSE the window hides once the animation stops.
 * ChangeGradeUpState holds a lock for UNSKIPPABLE_TIME after each transition, so taps during that
 * half second are ignored.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレイヤープロファイル変更演出ダイアログ
/// </summary>
public class ModalMissionClearGradeGet : UIWindow
{

    /// <summary>
    /// 操作不能時間
    /// </summary>
    private const float UNSKIPPABLE_TIME = 0.5f;

	//--------------------------------------------
	// UI参照Fieldデータ(SerializeField)
	//--------------------------------------------
	// Animation
    [SerializeField]
    private Animation m_animationGradeUp;

    // GRADEUPアイテム
    // Reward Item Name
    [SerializeField]
    private UILabel m_rewardNameLabel;
    
    // Frame Icon
    [SerializeField]
    private UITexture m_gradeIconTex;
	// Category Plate
    [SerializeField]
    private UITexture m_gradePlateTex;

    // トレーナー名
    [SerializeField]
    private UISprite m_namePlateSprite;
    [SerializeField]
    private UILabel m_nameLabel;

    // モンスター表示
    [SerializeField]
    private UITexture m_MonsterTexture;
    [SerializeField]
    private UISprite m_MonsterBorder;
    [SerializeField]
    private UISprite m_MonsterAwakeSprite;          // アビリティ解放で点灯するスプライト群
    

    // Frameパーツ参照
    [SerializeField]
    [Header("Frame Parts Objects")]
    private UITexture m_frameBackground;
    [SerializeField]
    private UISprite[] m_frameLeftSprites;
    [SerializeField]
    private UISprite[] m_frameRightSprites;
    [SerializeField]
    private UISprite[] m_frameCornerSprites;
    [SerializeField]
    private GameObject[] m_frameSideObjects;
    [SerializeField]
    private UISprite m_frameName;
    [SerializeField]
    private UISprite m_frameNumber;

	/// <summary>
	/// Starts at NONE. Update moves it to GET_REWARD, and after that only ChangeGradeUpState
	/// changes it.
	/// </summary>
	private GradeUpState m_gradeUpState = GradeUpState.NONE;

    /// <summary>
    /// GRADEUPのデータ類を格納します.
    /// </summary>
    private int m_value = 0;       // 附属している値

	/// <summary>
	/// True during a transition's unskippable wait; while it is set, ChangeGradeUpState returns at
	/// once without acting.
	/// </summary>
	private bool m_changeStageLock = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
        base.Initialize(data, cb);

        // A missing Type closes the window before any field is filled.
        if(!data.ContainsKey("Type"))
        {
            Hide();
            return;
        }

        int type = (int)data["Type"];
        
        // Update and the transitions both use the animation, so the window closes when none is
        // assigned.
        if (m_animationGradeUp == null)
        {
            Hide();
            return;
        }

        m_value = 0;
        if (data.ContainsKey("Value"))
        {
            m_value = (int)data["Value"];
        }
        
        // setItem calls Hide for any type other than GRADE; the sound below still plays in that
        // case.
        this.setItem(type);

        this.SE_MonsterGet();
	}

	private void Update()
	{
		switch( m_gradeUpState ) {
			case GradeUpState.NONE:
				// Starting the coroutine runs it up to its first yield, which already sets the
				// state to GET_REWARD, so this branch fires only once.
				StartCoroutine( ChangeGradeUpState( GradeUpState.GET_REWARD ) );
				break;
			case GradeUpState.CLOSE:
				// Hides only after the close animation has finished; taps in CLOSE do nothing.
				if(!m_animationGradeUp.isPlaying)
				{
					Hide();
				}
				break;
		}
	}


	/// <summary>
	/// 初期化完了時の処理
	/// 
	/// Base Scene Finish -> Prepare Scene Startのタイミングで実行される
	/// </summary>
	public override void OnFinal()
	{
		base.OnFinal();
		// バトルでプレイヤー名を表示するのに使用するテクスチャが使用されなくなるのでアンロードする
		m_frameBackground.mainTexture = null;

		// The texture reference is cleared first so that UnloadUnusedAssets can release the frame
		// background.
		Resources.UnloadUnusedAssets();
	}

	private void setItem( int type )
	{
        if (type == (int)(MasterDataTable.ASSET_CATEGORY.GRADE))
		{
			setGradeImage();
		}
		else
		{
			Hide();
		}
	}

    /// <summary>
    /// Gradeの画像を描画する.
    /// </summary>
    private void setGradeImage()
    {
		// Type is read again from m_data; on this path it has already been checked to be GRADE.
		m_rewardNameLabel.text = AssetData.GetAssetName((int)m_data["Type"], m_value);

        AssetManager.SetGeneralIcon( UserFrame.GetFrameIconImage(m_value), m_gradeIconTex );
        AssetManager.SetGeneralIcon( UserFrame.GetFrameCategoryImage(m_value), m_gradePlateTex );

        m_namePlateSprite.spriteName = UserFrame.GetNameFrameSprite(m_value);
        SetupFrame();

        // プレイヤー名
        m_nameLabel.text = masterDataManager.Instance.userDataInfo.Name;

        // リーダーモンスター描画
        monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId);
        // The user's own monster is found by the leader's category. Its ability unlock state or
        // its Unlock flag decides whether the awake border is drawn; otherwise only the awake
        // sprite is hidden.
        userMonsterData userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterMaster.MonsterCategoryId);
        MonsterManager.SetMonsterIconTexture(monsterMaster.MonsterId, m_MonsterTexture);
        bool isUnlocked = MonsterManager.IsAbilityUnlocked(userMonsterData, monsterMaster.SecretAbilityId1);
        bool isGetMonster = userMonsterData.Unlock;
        if (isUnlocked || isGetMonster) {
            MonsterManager.SetMonsterBorderTexture(monsterMaster.Attribute, m_MonsterBorder, m_MonsterAwakeSprite);
        } else {
            m_MonsterAwakeSprite.gameObject.SetActive(false);
        }
    }


    // フレーム情報の設定
    private void SetupFrame() {
        // Every frame part takes its image from the same grade value, so the pieces always match
        // one grade.
        AssetManager.SetGeneralTexture(UserFrame.GetFrameBackgroundImage(m_value), m_frameBackground);
        m_frameBackground.gameObject.SetActive(true);

        foreach (UISprite leftobj in m_frameLeftSprites) {
            leftobj.spriteName = UserFrame.GetFrameLeftImage(m_value);
        }
        foreach (UISprite rightobj in m_frameRightSprites) {
            rightobj.spriteName = UserFrame.GetFrameRightImage(m_value);
        }
        foreach (UISprite cornerobj in m_frameCornerSprites) {
            cornerobj.spriteName = UserFrame.GetFrameCornerImage(m_value);
        }
        m_frameName.spriteName = UserFrame.GetFrameBackgroundNameImage(m_value);
        m_frameName.gameObject.SetActive(true);

        m_frameNumber.spriteName = UserFrame.GetFrameBackgroundNumberImage(m_value);
        m_frameNumber.gameObject.SetActive(true);

        // Grades come in groups of three: remain is the position within the group (0 to 2) and
        // count is the group number starting at 1. Value 3 gives remain 2 and count 1, so only
        // corner 2 and side 2 are shown. Value 5 gives remain 1 and count 2, so corners 0 and 1
        // and side 1 are shown. The corner and side arrays therefore need at least three entries.
        int remain = (m_value - 1) % 3;
        int count = (m_value - 1) / 3 + 1;
        for (int i = 0; i < (remain + 1); ++i) {
            if ((count == 1 && i == 2) || (count != 1)) {
                m_frameCornerSprites[i].gameObject.SetActive(true);
            }
        }
        // Value 0 gives remain -1, because C# keeps the sign of the dividend in a remainder, so
        // the loop above runs zero times and no side object is touched.
        if (remain >= 0) {
            m_frameSideObjects[remain].SetActive(true);
        }
    }

	/// <summary>
	/// A tap while still in NONE falls through to default and closes the window.
	/// </summary>
	public void OnTapScreen()
	{
		switch( m_gradeUpState ) {
			case GradeUpState.GET_REWARD:
				StartCoroutine( ChangeGradeUpState( GradeUpState.PROFILE_VIEW ) );
				break;
			case GradeUpState.PROFILE_VIEW:
				StartCoroutine( ChangeGradeUpState( GradeUpState.CLOSE ) );
				break;
			case GradeUpState.CLOSE:
				break;
			default:
				Hide();
				break;
		}
	}

	/// <summary>
	/// 演出ステートを更新する
	/// </summary>
	/// <returns>演出完了までの待機</returns>
	/// <param name="newState">新演出ステート</param>
	private IEnumerator ChangeGradeUpState( GradeUpState newState )
	{
		// Drops a request that arrives during the previous transition's wait instead of queuing
		// it.
		if( m_changeStageLock )
		{
			yield break;
		}
		m_changeStageLock = true;

		switch( newState ) {
			case GradeUpState.GET_REWARD:
				m_animationGradeUp.Play( "ListPartMissionGradeGetOpen" );
				break;
			case GradeUpState.PROFILE_VIEW:
				m_animationGradeUp.Play( "ListPartMissionGradeGetChange" );
				break;
			case GradeUpState.CLOSE:
				m_animationGradeUp.Play( "ListPartMissionGradeGetClose" );
				break;
			default:
				break;
		}
		// The state changes before the wait, so Update and later taps see it immediately while the
		// lock blocks any further transition.
		m_gradeUpState = newState;

		yield return new WaitForSeconds( UNSKIPPABLE_TIME );
		m_changeStageLock = false;
	}

	private void SE_MonsterGet()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET);
	}

	/// <summary>
	/// 演出状態
	/// </summary>
	private enum GradeUpState
	{
	    NONE,
		GET_REWARD,         // アイテム獲得
		PROFILE_VIEW,       // プロファイル
		CLOSE               // 閉じる
	}
}
