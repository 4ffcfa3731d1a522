/*
 * Hint popup for a guild war stage: it reads the GuildWarStageInfo from its data and fills in the
 * lock-board layout, the attribute and tribe revisions, the stage points and the owner bonus text.
 * The stage info must be present in the data, because SetupUI reads it without a check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildWarCapture : UIAdventHint
{
	[SerializeField]
	private GameObject LockTemplate;
	[SerializeField]
	private UILabel AttributeLabel;
	[SerializeField]
	private UILabel TribeLabel;
	[SerializeField]
	private UILabel StagePointLabel;
	[SerializeField]
	private UILabel StageBonusLabel;

	private GuildWarStageInfo stageInfo;

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		stageInfo = GetData<GuildWarStageInfo>( "GuildWarStageInfo", null );

		SetupUI();
	}

	private void SetupUI()
	{
		// 条件
		SetRockFormation( LockTemplate, stageInfo.PuzzleBoardForm );

		// 属性
		UIUtil.SetText( AttributeLabel, stageInfo.RevisionAttributeText );

		// 種族
		UIUtil.SetText( TribeLabel, stageInfo.RevisionTribeText );

		// 駐留ポイント
		UIUtil.SetText( StagePointLabel, stageInfo.StagePointText );

		// 所持ボーナス
		UIUtil.SetText( StageBonusLabel, stageInfo.StageOwnBonusText );
	}
}
