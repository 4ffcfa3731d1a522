/*
 * Shows one player's championship record: name, arena class icon, a monster face icon, and entry
 * counts, ranks and best scores for the final, semifinal and qualifying rounds. Initialize hides
 * the window when data is null or lacks a "UserId" key. Otherwise it runs SetupData, then SetData,
 * then SetUserData followed by SetExperience. Every displayed value is read from m_experience.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupChampionshipExperience : UIWindow
{
    [SerializeField] private UISprite ClassIcon;
    [SerializeField] private UILabel UserName;


    [SerializeField] private UILabel m_championshipEntryNumLabel;        // 挑戦回数
    [SerializeField] private UILabel m_finalRoundEntryNumLabel;         // 決勝戦挑戦回数
    [SerializeField] private UILabel m_semifinalRoundEntryNumLabel;          // 準決勝挑戦回数
    [SerializeField] private UILabel m_qualifyingRoundEntryNumLabel;        // 予選挑戦回数
    [SerializeField] private UILabel m_bestRankInFinalLabel;        // 決勝最大順位
    [SerializeField] private UILabel m_averageRankInSemifinalLabel;         // 準決勝平均順位
    [SerializeField] private UILabel m_averageRankInQualifyingRoundLabel;      // 予選平均順位
    [SerializeField] private UILabel m_bestScoreInFinalLabel;      // 決勝最高獲得数
    [SerializeField] private UILabel m_bestScoreInSemifinalLabel;       // 準決勝最大獲得数
    [SerializeField] private UILabel m_bestScoreInQualifyingLabel;        // 予選最大獲得数

    [SerializeField] private GameObject MonsterIconPos; //モンスター顔アイコン生成場所


    /// <summary>
    /// Holds the icon widget that SetUserData creates under MonsterIconPos.
    /// </summary>
    private MonsterIconLight m_monsterIcon;
    /// <summary>
    /// Must hold data before SetData runs, since SetUserData and SetExperience read its members
    /// directly.
    /// </summary>
    private ChampionshipExperienceData m_experience;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

     
        // Only the presence of the "UserId" key is checked; its value is not read in this class.
        if(data != null && data.ContainsKey("UserId"))
        {
              SetupData();
        }
        else
        {
            Hide();
        }
    }

    // データセット
    private void SetupData()
    {
        //ユーザー情報と戦績の反映
        SetData();
    }


    /// <summary>
    /// ユーザー情報と戦績を反映
    /// </summary>
    private void SetData()
    {
          SetUserData();
          SetExperience();
      
    }

    /// <summary>
    /// ユーザー情報
    /// </summary>
    private void SetUserData()
    {
        // モンスターアイコン
        m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, MonsterIconPos.transform);
        // If the loaded widget is null no monster is set, but the name and class icon are still
        // filled in.
        if (m_monsterIcon != null)
        {
            m_monsterIcon.SetMonster(m_experience.IconMonsterId);
        }

        UserName.text = m_experience.NickName;

        PvPUserClassInfo.SetupClassIcon(ClassIcon, m_experience.AreanaClass);
    }

    #region experience
    /// <summary>
    /// 各プレイヤー情報を反映
    /// </summary>
    private void SetExperience()
    {
        m_championshipEntryNumLabel.text = m_experience.ChampionshipEntryNum.ToString();               // 挑戦回数
        m_finalRoundEntryNumLabel.text = m_experience.FinalRoundEntryNum.ToString();                    // 決勝戦挑戦回数
        m_semifinalRoundEntryNumLabel.text = m_experience.SemifinalRoundEntryNum.ToString();            // 準決勝挑戦回数
        m_qualifyingRoundEntryNumLabel.text = m_experience.QualifyingRoundEntryNum.ToString();          // 予選挑戦回数
        m_bestRankInFinalLabel.text = m_experience.BestRankInFinal.ToString();                          // 決勝最大順位
        // Average ranks arrive as hundredths, e.g. 250 becomes 2.5; float ToString prints only the
        // decimals needed, so 300 shows as 3.
        float averageRankInSemifinal = m_experience.AverageRankInSemifinal * 0.01f;   // 準決勝平均順位は100分の1にして表示する
        m_averageRankInSemifinalLabel.text = averageRankInSemifinal.ToString();                         // 準決勝平均順位
        float averageRankInQualifying = m_experience.AverageRankInQualifyingRound * 0.01f;   // 予選平均順位は100分の1にして表示する
        m_averageRankInQualifyingRoundLabel.text = averageRankInQualifying.ToString();              // 予選平均順位
        m_bestScoreInFinalLabel.text = m_experience.BestScoreInFinal.ToString();                        // 決勝戦最高獲得勝利数
        m_bestScoreInSemifinalLabel.text = m_experience.BestScoreInSemifinal.ToString();                // 準決勝最高獲得勝利数
        m_bestScoreInQualifyingLabel.text = m_experience.BestScoreInQualifying.ToString();              // 予選最高獲得勝利数
    }

    #endregion
}
