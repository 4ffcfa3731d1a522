/*
 * Window that announces a guild raid grade change. Initialize hands its data to the base window
 * first. Setup then reads the new grade and whether it rose, sets the icon, chooses a label and
 * picks the message. Play starts the sound and the clip; the window does not hide itself when the
 * clip ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドレイドランク上昇演出.
/// </summary>
public class GuildRaidGradeUp : UIWindow 
{
	#region Serialize
	[SerializeField] private UISprite AfterIcon;

	[SerializeField] private AnimationClip PlayClip;

	[SerializeField] private Animation AnimationController;

	[SerializeField] private UILabel GradeUpLabel;

	[SerializeField] private UILabel GradeLabel;

	[SerializeField] private UILabel MessageLabel;
	#endregion

	#region プロパティ
	/// <summary>
	/// 変化後の階級
	/// </summary>
	private GuildEventInfo_Raid.GuildRaidGrade AfterGrade
	{
		get
		{
			// Reads from the window data, so it is valid only after base.Initialize has run; a
			// missing key yields ZERO.
			return GetData<GuildEventInfo_Raid.GuildRaidGrade>("AfterGrade", GuildEventInfo_Raid.GuildRaidGrade.ZERO);
		}
	}

	/// <summary>
	/// 階級が上昇したか否か.
	/// </summary>
	private bool IsGradeUp
	{
		get
		{
			return GetData<bool>("IsGradeUp", false);
		}
	}

	/// <summary>
	/// 表示するメッセージ
	/// </summary>
	private string Message
	{
		get
		{
			if(!IsGradeUp)
			{
				// When the grade did not rise, the grade is inserted into the message format by
				// its enum name.
				return string.Format(UIManager.LocalizeKey("GUILD_RAID_GRADE_UP_00") , AfterGrade);
			}

			switch(AfterGrade)
			{
			case GuildEventInfo_Raid.GuildRaidGrade.I:
				return UIManager.LocalizeKey("GUILD_RAID_GRADE_UP_01");
			case GuildEventInfo_Raid.GuildRaidGrade.II:
				return UIManager.LocalizeKey("GUILD_RAID_GRADE_UP_02");
			case GuildEventInfo_Raid.GuildRaidGrade.III:
				return UIManager.LocalizeKey("GUILD_RAID_GRADE_UP_03");
			}

			// Any grade other than I, II and III gets an empty message.
			return string.Empty;
		}
	}
	#endregion

	#region コールバック
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		Setup();
		Play();
	}
	#endregion

	#region private関数
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Setup()
	{
		SetupGradeIcon(AfterIcon, AfterGrade);
		// The two conditions are exact opposites, so exactly one label is shown; the grade-up
		// label needs both a grade above 1 and a rise.
		UIUtil.SetActive(GradeUpLabel, (int)AfterGrade > 1 && IsGradeUp);
		UIUtil.SetActive(GradeLabel, (int)AfterGrade <= 1 || !IsGradeUp);
		UIUtil.SetText(MessageLabel, Message);
	}

	/// <summary>
	/// アニメーション開始
	/// </summary>
	private void Play()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PVPRANKUP ,false ,false , GameSoundManager._SOUND_SE_PRIORITY._SOUND_SE_PRIORITY_HIGHEST);
		AnimationController.Play(PlayClip.name);
	}

	/// <summary>
	/// ランクに対応するスプライトをセットする
	/// </summary>
	private void SetupGradeIcon(UISprite uiSprite, GuildEventInfo_Raid.GuildRaidGrade grade)
	{
		if(uiSprite == null)
		{
			return;
		}

		if(grade == GuildEventInfo_Raid.GuildRaidGrade.ZERO)
		{
			return;
		}

		uiSprite.spriteName = "rank_" + grade;
	}
	#endregion
}
