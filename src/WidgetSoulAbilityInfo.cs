/*
 * Shows a monster's current soul count next to a proposed added amount, the ability that total
 * would give, and how many more souls reach the next ability in the group's growth table.
 * Initialize reads the monster and loads the growth list. UpdateSoulNum clamps and stores the
 * added amount, and UpdateAbilityInfo redraws the name, icon, hint text and "New" marker from the
 * total. m_oldGrowthPoint carries the last reached growth point between redraws, so the sound
 * played depends on whether the total rose or fell.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetSoulAbilityInfo : UICommonWidget {
	
	[SerializeField] private UILabel	SoulBefore	= null;		// ソウル
	[SerializeField] private UILabel	SoulBeforeNoSoul	= null;		// ソウル
	[SerializeField] private UILabel	SoulAfter	= null;		// ソウル
	[SerializeField] private UILabel	NextAbilityText = null;		// 次のアビリティまで、○○を表示
	[SerializeField] private UILabel	NextAbilityNumber = null;		// 次のアビリティまで、ソウルで◯◯を表示
	[SerializeField] private UILabel	AbilityButtonLabel	= null;	// アビリティ中身ボタン表示

	[SerializeField] private UILabel	DiffSoul	= null;		// 増減ソウル
	[SerializeField] private UILabel	AbilityName	= null;		// アビリティ名
	[SerializeField] private UILabel	AbilityText	= null;		// アビリティテキスト

	[SerializeField] private UITexture	AbilityTex  = null;		// アビリティ画像
	[SerializeField] private UISprite	NewSprite   = null;		// アビリティ画像吹き出しNew
	[SerializeField] private GameObject	BoxAddSoul	= null;		// ソウル増減あり表示
	[SerializeField] private GameObject	BoxNoSoul	= null;		// ソウル増減なし表示

	[SerializeField]
	private UnityEngine.Animation m_ablityAnimation = null; //名前が変わった時のアニメーション

	/// <summary>
	/// Souls the monster already has. It is set once in Initialize and added to m_addSoulNum for
	/// every lookup.
	/// </summary>
	private int m_baseSoulNum = 0;									// 基準ソウル
	private int m_addSoulNum = 0;									// 足し引きソウル
	private userMonsterData m_monster = null;						// モンスター
	private int m_abilityGroupId = 0;								// ソウルアビリティ
	private int m_nowAbilityId = 0;									// 配置済みのアビリティ
	/// <summary>
	/// Blocks repeated taps from opening a second modal. The modal's close callback clears it.
	/// </summary>
	private bool m_isLock = false;									// リスト画面のロック

	List<AbilityGrowthTable.AbilityGrowthData> m_grouthData = new List<AbilityGrowthTable.AbilityGrowthData>();
	private int m_oldGrowthPoint = 0;

	/// <summary>
	/// ソウルヒント
	/// </summary>
	public void OnAbilityList()
	{
		if(m_isLock)
		{
			return;	
		}
		m_isLock = true;
		
		// リストへ移動
		var param = new Dictionary<string, object>();
		// The modal gets the current soul count, not the proposed total.
		param.Add("monsterId", m_monster.MonsterId);
		param.Add( "soulNum", m_baseSoulNum);
		param.Add( "userMonsterData", m_monster);
		param.Add("NoSoulButton", true);
		UIManager.ShowModal("WindowAbilitySoulLevel", param, (dic)=>{
			m_isLock = false;
		}, false);
	}

	/// <summary>
	/// イニシャライズ
	/// </summary>
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_addSoulNum = 0;

		// The data dictionary must hold a userMonsterData under "monsterData"; the cast has no
		// fallback.
		m_monster = ( userMonsterData )data[ "monsterData" ];			// モンスター
		m_baseSoulNum = m_monster.Souls;								// 基準ソウル
		m_abilityGroupId = m_monster.SoulAbilityGroupId;
		AbilityTable.AbilityData abilityData = masterDataManager.Instance.getSoulAbilityMasterData(m_abilityGroupId, m_baseSoulNum);

		if( abilityData != null )
		{
			m_nowAbilityId = abilityData.AbilityId;
		}else
		{
			// -1 marks that the current soul count gives no ability, so any reached growth entry
			// counts as new.
			m_nowAbilityId = -1;
		}

		m_grouthData.Clear();
		// UpdateAbilityInfo reads index 0 of this list without a check, so the group needs at
		// least one growth entry.
		m_grouthData = MasterDataAssets.GetAllAbilityGrowthRecordByGroupId(m_abilityGroupId, 0);

		// ソウル表示更新
		SoulBefore.text = m_baseSoulNum.ToString();
		SoulBeforeNoSoul.text = m_baseSoulNum.ToString();
		SoulAfter.text = m_baseSoulNum.ToString();

		// ソウル表示更新
		UpdateSoulNum(0);

		// アビリティ中身ボタンラベル
		AbilityButtonLabel.text= UIManager.LocalizeKey("LIST_ABILITY");

		// Starts in the "no change" layout. UpdateSoulNum(0) has already chosen the same layout.
		BoxAddSoul.SetActive(false);
		BoxNoSoul.SetActive(true);

		UpdateAbilityInfo();
	}

	/// <summary>
	/// 増減ソウル表示
	/// </summary>
	public void UpdateSoulNum(int addSoulNum)
	{
		// Caps the total at the soul limit. Example: base 90, limit 100, request +20 gives add 10
		// and a total of 100.
		if (m_baseSoulNum + addSoulNum > masterDataManager.Instance.getSoulLimit(0))
		{
			addSoulNum = masterDataManager.Instance.getSoulLimit(0) - m_baseSoulNum;
		}
		int afterSoulNum = m_baseSoulNum + addSoulNum;

		m_addSoulNum = addSoulNum;

		// Only a positive amount switches to the "added" layout. Zero or negative shows the plain
		// count.
		if( m_addSoulNum > 0)
		{
			BoxAddSoul.SetActive(true);
			BoxNoSoul.SetActive(false);
		}else{

			BoxAddSoul.SetActive(false);
			BoxNoSoul.SetActive(true);
		}

		SoulAfter.text = afterSoulNum.ToString();					// ソウル表示
		DiffSoul.text = "+" + m_addSoulNum.ToString();				// 増減ソウル表示

		UpdateAbilityInfo();	
	}

	/// <summary>
	/// アビリティアニメーションを再生する
	/// </summary>
	public void PlayAnimation()
	{
		if (m_ablityAnimation != null && m_ablityAnimation.isPlaying == false)
		{
			m_ablityAnimation.Play();
		}
	}

	/// <summary>
	/// アビリティ中身を更新
	/// </summary>
	private void UpdateAbilityInfo()
	{
		
		// After the branches, index points at the growth entry the total has reached. It stays 0
		// when the total is below the first entry.
		int index = 0;
		//スキルデータ
		AbilityTable.AbilityData abilityData = masterDataManager.Instance.getSoulAbilityMasterData(m_abilityGroupId, m_baseSoulNum + m_addSoulNum);

		//思念のかけらを表示する
		if (m_baseSoulNum + m_addSoulNum < m_grouthData[index].GrowthPoint)
		{
			// Below the first growth point, the hint shows the distance to it. Example: first
			// point 10, total 4 shows "+6".
			int headTxt = m_grouthData[index].GrowthPoint -  m_baseSoulNum - m_addSoulNum;
			NextAbilityNumber.text = "+" + headTxt.ToString();
			NextAbilityNumber.gameObject.SetActive(true);
			NextAbilityText.text = "      " + UIManager.LocalizeKey("SOUL_ABILITY_INFO_HINT");

		}
		else
		{
			//ソウルからを探し出す
			for (index = 0; index < m_grouthData.Count; ++index)
			{
				// The scan treats the list as ordered by rising GrowthPoint. Reaching the last
				// entry means no further ability, so the counter is hidden.
				if (index == m_grouthData.Count - 1 )
				{
					NextAbilityNumber.gameObject.SetActive(false);
					NextAbilityText.text = UIManager.LocalizeKey("NEW_ABILITY_IS_NOTHING");
					break;
				}

				// Example: points [10, 30, 60] and total 35. At index 0, 35 < 30 fails; at index
				// 1, 35 < 60 holds, so "+25" is shown and index stays 1.
				if(m_baseSoulNum + m_addSoulNum < m_grouthData[index + 1].GrowthPoint)
				{

					int headTxt = m_grouthData[index + 1].GrowthPoint - m_baseSoulNum - m_addSoulNum;
					NextAbilityNumber.text = "+" + headTxt.ToString();
					NextAbilityNumber.gameObject.SetActive(true);
					NextAbilityText.text = "      " + UIManager.LocalizeKey("SOUL_ABILITY_INFO_HINT");
					break;
				}
			}
		}


		if ( abilityData != null )
		{
			AbilityName.text = abilityData.Name;										// アビリティ名
			AbilityText.text = abilityData.Description;									// アビリティテキスト
			MonsterManager.SetAbilityIconTexture(abilityData.AbilityId, AbilityTex);	// アビリティ画像
			AbilityName.gameObject.SetActive(true);
			AbilityText.gameObject.SetActive(true);
			AbilityTex.gameObject.SetActive(true);
		}
		else
		{
			AbilityName.gameObject.SetActive(false);
			AbilityText.gameObject.SetActive(false);
			AbilityTex.gameObject.SetActive(false);
		}

		// "New" shows only when the reached entry's ability differs from the one the monster has
		// now and the total actually reaches that entry.
		if( m_grouthData[index].AbilityId != m_nowAbilityId && m_baseSoulNum + m_addSoulNum >= m_grouthData[index].GrowthPoint )
		{
			NewSprite.gameObject.SetActive(true);
			if(m_ablityAnimation != null)
			{
				// Going up to a higher growth point than last time plays the animation and the
				// level-up sound. Going down plays only the cancel sound, and the same point plays
				// nothing.
				if ( m_oldGrowthPoint < m_grouthData[index].GrowthPoint )
				{m_ablityAnimation.Play();
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_UP);
				}
				else if( m_oldGrowthPoint > m_grouthData[index].GrowthPoint )
				{ 
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
				}
			}
		}
		else
		{
			NewSprite.gameObject.SetActive(false);
		}

		// A total with no ability resets the stored point to 0, so the next reached entry counts
		// as a rise.
		if( abilityData != null )
		{
			m_oldGrowthPoint = m_grouthData[index].GrowthPoint;
		}else
		{
			m_oldGrowthPoint = 0;
		}
	}
}
