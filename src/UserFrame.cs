/*
 * Turns a frame condition from master data into the player's current progress numbers and checks
 * those numbers against the condition's target. It also counts how many of one frame's conditions
 * are met, opens the frame challenge popup, and maps a frame number to effect colours and asset
 * IDs. GetCurrentProgression reads the progress values from the singleton user data and world map
 * data. IsConditionCleared judges one condition from that array, and GetClearAndMaxCount runs
 * IsConditionCleared over every condition of a frame. The colour and asset helpers depend only on
 * the frame number, and most of them treat frames in groups of three: frames 1–3 share image 001,
 * frames 4–6 share 002, and so on.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;
using JsonFx.Json;

/// <summary>
/// ユーザーフレームに必要なヘルパー
/// </summary>
public class UserFrame
{
    /// <summary>
    /// Values are produced by casting the integer FrameConditionType from master data, so the
    /// member order fixes the numbers: NONE is 0, PLAYER_RANK is 1, and so on up to
    /// CHAMPIONSHIP_FINAL_VICTORY at 19. Inserting or reordering members would shift every later
    /// number and misread the data.
    /// </summary>
    public enum ConditionType
    {
        NONE = 0,
        PLAYER_RANK,
        THREE_STAR_EVENT,
        FOUR_STAR_EVENT,
        FIVE_STAR_EVENT,
        SOLO_TOWER,
        ARENA_CLASS,
        TROPHY_COUNT,
        CHALLENGE_STAR,
        WORLD_MAP_CLEAR,
        CHAMPIONSHIP_QUALIFIER_ENTRY,
        CHAMPIONSHIP_QUALIFIER_VICTORY,
        CHAMPIONSHIP_SEMIFINAL_WIN,
        CHAMPIONSHIP_FINAL_TOP_100,
        CHAMPIONSHIP_FINAL_TOP_50,
        MONSTER_SOUL_99,
        GRANDSLAM_TOP,
        SIX_STAR_EVENT,
        OVER_FIVE_EVENT,
        CHAMPIONSHIP_FINAL_VICTORY,
    }

    /// <summary>
    /// フレームの条件の現在進度を取得
    /// </summary>
    public static int[] GetCurrentProgression(FrameConditionTable.FrameConditionData data)
    {
        // NONE and any integer without a matching case fall to the default branch and return null,
        // which IsConditionCleared always reports as not cleared.
        ConditionType type = (ConditionType)data.FrameConditionType;
        switch (type)
        {
            default:
                return null;
            
            case ConditionType.PLAYER_RANK:
                return new int[] { masterDataManager.Instance.userDataInfo.Lv };

            case ConditionType.THREE_STAR_EVENT:
                // The star-event counts are read in reverse: index 3 is used for THREE_STAR_EVENT,
                // 2 for FOUR, 1 for FIVE and 0 for SIX. Each case checks the array length for its
                // own index, so a missing or short array gives null rather than an out-of-range
                // read.
                return (masterDataManager.Instance.userDataInfo.ClearEventCountDetail != null && masterDataManager.Instance.userDataInfo.ClearEventCountDetail.Length > 3)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ClearEventCountDetail[3] }
                     : null;

            case ConditionType.FOUR_STAR_EVENT:
                return (masterDataManager.Instance.userDataInfo.ClearEventCountDetail != null && masterDataManager.Instance.userDataInfo.ClearEventCountDetail.Length > 2)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ClearEventCountDetail[2] }
                     : null;

            case ConditionType.FIVE_STAR_EVENT:
                return (masterDataManager.Instance.userDataInfo.ClearEventCountDetail != null && masterDataManager.Instance.userDataInfo.ClearEventCountDetail.Length > 1)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ClearEventCountDetail[1] }
                     : null;

            case ConditionType.SIX_STAR_EVENT:
                return (masterDataManager.Instance.userDataInfo.ClearEventCountDetail != null && masterDataManager.Instance.userDataInfo.ClearEventCountDetail.Length > 0)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ClearEventCountDetail[0] }
                     : null;

            case ConditionType.OVER_FIVE_EVENT:
                // Adds indices 0 and 1, so it needs at least two entries. For example,
                // ClearEventCountDetail [2, 5, …] gives [7].
                return (masterDataManager.Instance.userDataInfo.ClearEventCountDetail != null && masterDataManager.Instance.userDataInfo.ClearEventCountDetail.Length > 1)
                     ? new int[] { 
                            masterDataManager.Instance.userDataInfo.ClearEventCountDetail[0]
                              + masterDataManager.Instance.userDataInfo.ClearEventCountDetail[1]
                        }
                     : null;

            case ConditionType.SOLO_TOWER:
                return new int[] { masterDataManager.Instance.userDataInfo.SoloTowerClearCount };

            case ConditionType.ARENA_CLASS:
                return new int[] { masterDataManager.Instance.userDataInfo.MaxClassId };

            case ConditionType.TROPHY_COUNT:
                return new int[] { masterDataManager.Instance.userDataInfo.TrophyCount };

            case ConditionType.CHALLENGE_STAR:
                return new int[] { masterDataManager.Instance.userDataInfo.ChallengeStarCount };

            case ConditionType.WORLD_MAP_CLEAR:
                var map = WorldMapDataManager.Instance.MapPaths;
                if (map == null)
                    Debug.LogWarning("Couldnt find Map path info! FORCE LOAD");

                // Five slots that start at zero. A missing map, a missing key or a null path
                // leaves its slot at 0, and the condition is then judged on that zero.
                var mapPathsProg = new int[5];
                if (map != null)
                {
                    // Keys 7, 3, 4, 10 and 5 fill slots 0 to 4 in that order. Each slot holds
                    // GetLevelProgress() minus one, so a path reporting 4 stores 3.
                    if (map.ContainsKey(7))
                    {
                        MapPath fire_mp = map[7];
                        if (fire_mp != null)
                            mapPathsProg[0] = fire_mp.GetLevelProgress() - 1;
                    }
                    else
                    {
                        Debug.LogWarning("no fire path found!");
                    }


                    if (map.ContainsKey(3))
                    {
                        MapPath water_mp = map[3];
                        if (water_mp != null)
                            mapPathsProg[1] = water_mp.GetLevelProgress() - 1;
                    }
                    else
                    {
                        Debug.LogWarning("no water path found!");
                    }

                    if (map.ContainsKey(4))
                    {
                        MapPath earth_mp = map[4];
                        if (earth_mp != null)
                            mapPathsProg[2] = earth_mp.GetLevelProgress() - 1;
                    }
                    else
                    {
                        Debug.LogWarning("no earth path found!");
                    }

                    if (map.ContainsKey(10))
                    {
                        MapPath light_mp = map[10];
                        if (light_mp != null)
                            mapPathsProg[3] = light_mp.GetLevelProgress() - 1;
                    }
                    else
                    {
                        Debug.LogWarning("no light path found!");
                    }


                    if (map.ContainsKey(5))
                    {
                        MapPath dark_mp = map[5];
                        if (dark_mp != null)
                            mapPathsProg[4] = dark_mp.GetLevelProgress() - 1;
                    }
                    else
                    {
                        Debug.LogWarning("no dark path found!");
                    }
                }

                // Returned even when the map was null, so the condition is compared against five
                // zeros instead of being treated as unknown.
                return mapPathsProg;

            case ConditionType.CHAMPIONSHIP_QUALIFIER_ENTRY:
                // When ChampionshipInfo or the needed sub-object is missing, each championship
                // case returns [0] rather than null. The target is then compared against zero
                // instead of failing outright.
                return (masterDataManager.Instance.userDataInfo.ChampionshipInfo != null
                     && masterDataManager.Instance.userDataInfo.ChampionshipInfo.Qualifying != null)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ChampionshipInfo.Qualifying.EntryCount }
                     : new int[1];

            case ConditionType.CHAMPIONSHIP_QUALIFIER_VICTORY:
                return (masterDataManager.Instance.userDataInfo.ChampionshipInfo != null
                     && masterDataManager.Instance.userDataInfo.ChampionshipInfo.Qualifying != null)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ChampionshipInfo.Qualifying.TopCount }
                     : new int[1];

            case ConditionType.CHAMPIONSHIP_SEMIFINAL_WIN:
                return (masterDataManager.Instance.userDataInfo.ChampionshipInfo != null
                     && masterDataManager.Instance.userDataInfo.ChampionshipInfo.Semifinal != null)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ChampionshipInfo.Semifinal.WinCount }
                     : new int[1];

            case ConditionType.CHAMPIONSHIP_FINAL_TOP_100:
                return (masterDataManager.Instance.userDataInfo.ChampionshipInfo != null
                     && masterDataManager.Instance.userDataInfo.ChampionshipInfo.Final != null)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ChampionshipInfo.Final.TopCount }
                     : new int[1];

            case ConditionType.CHAMPIONSHIP_FINAL_TOP_50:
                return (masterDataManager.Instance.userDataInfo.ChampionshipInfo != null
                     && masterDataManager.Instance.userDataInfo.ChampionshipInfo.Final != null)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ChampionshipInfo.Final.Top2Count }
                     : new int[1];

            case ConditionType.MONSTER_SOUL_99:
                return new int[] { masterDataManager.Instance.userDataInfo.SoulMaxCount };

            case ConditionType.GRANDSLAM_TOP:
                // Always [0], so this condition counts as cleared only when its ConditionValue is
                // 0 or less.
                return new int[1];

            case ConditionType.CHAMPIONSHIP_FINAL_VICTORY:
                return (masterDataManager.Instance.userDataInfo.ChampionshipInfo != null
                     && masterDataManager.Instance.userDataInfo.ChampionshipInfo.Final != null)
                     ? new int[] { masterDataManager.Instance.userDataInfo.ChampionshipInfo.Final.WinCount }
                     : new int[1];
        }
    }

    /// <summary>
    /// Every entry of the progression must meet the target; one miss returns false at once. For
    /// example, WORLD_MAP_CLEAR with target 10 and progress [12, 10, 9, 0, 0] fails at slot 2.
    /// </summary>
    public static bool IsConditionCleared(FrameConditionTable.FrameConditionData data)
    {
        int[] progression = GetCurrentProgression(data);
        if (progression != null)
        {
            for (int i = 0; i < progression.Length; i++)
            {
                // ARENA_CLASS is the one reversed comparison: each value must be at most the
                // target. With ConditionValue 3, MaxClassId 2 passes and MaxClassId 4 fails.
                if (data.FrameConditionType == (int)ConditionType.ARENA_CLASS)
                {
                    if (progression[i] > data.ConditionValue)
                        return false;
                }
                else if (progression[i] < data.ConditionValue)
                {
                    return false;
                }                
            }
            return true;
        }
        // A null progression, meaning an unknown type or missing event counts, is never cleared.
        return false;
    }

    /// <summary>
    /// フレーム取得クリア条件＆達成数
    /// </summary>
    public static int[] GetClearAndMaxCount(int frameId)
    {
        // Returns [cleared count, condition count, the frame's ClearNum]. ClearNum stays 0 when
        // the frame is not found.
        int clear = 0, max = 0, clearMax = 0;
        FrameConditionTable.FrameConditionData[] conditionDataList = MasterDataAssets.GetAllFrameConditionByFrame(frameId);

        FrameTable.FrameData framedata = MasterDataAssets.GetFrameById(frameId);
        if (framedata != null)
        {
            clearMax = framedata.ClearNum;
        }

        // A null condition list leaves both counts at 0, so the result is [0, 0, ClearNum].
        if( conditionDataList != null ) {
            foreach(var data in conditionDataList) {
                max ++;
                if(IsConditionCleared(data)) {
                    clear ++;
                }
            }
        }

        return new int[] {clear, max, clearMax};
    }

    /// <summary>
    ///  フレーム詳細ダイアログを開く
    /// </summary>
    /// <param name="callback"></param>
    public static void OpenNextFrameDetails(Action<Dictionary<string, object>> callback = null)
    {
        // Prefers the frame after the player's current FrameId, so the popup shows the next frame
        // to work toward.
        FrameTable.FrameData nextFrameData = MasterDataAssets.GetFrameById(masterDataManager.Instance.userDataInfo.FrameId + 1);
        if(nextFrameData != null)
        {
            var param = new Dictionary<string, object>();
            param.Add("FrameId", masterDataManager.Instance.userDataInfo.FrameId + 1);
            UIManager.ShowModal("PopupGradeChallenge", param, callback, false);
            return;
        }

        // Falls back to the current frame when no next frame exists. If neither frame exists, no
        // popup opens and the callback is never invoked.
        FrameTable.FrameData currentFrameData = MasterDataAssets.GetFrameById(masterDataManager.Instance.userDataInfo.FrameId);
        if(currentFrameData != null)
        {
            var param = new Dictionary<string, object>();
            param.Add("FrameId", masterDataManager.Instance.userDataInfo.FrameId);
            UIManager.ShowModal("PopupGradeChallenge", param, callback, false);
            return;
        }
    }

    /// <summary>
    /// Frames are grouped in threes by (frame - 1) / 3 + 1: frames 1–3 give 1 and frames 13–15 give
    /// 5. Frame 16 and above gives white. C# integer division truncates toward zero, so frame 0
    /// also gives group 1, while frame -2 gives 0 and falls to white.
    /// </summary>
    public static Color32 GetFrameEffectColor(int frame)
    {
        int colorType = (frame - 1) / 3 + 1;
        switch (colorType)
        {
            case 1:
                return new Color32(200, 180, 140, 255);
            case 2:
                return new Color32(180, 200, 255, 255);
            case 3:
                return new Color32(180, 0, 255, 255);
            case 4:
                return new Color32(90, 255, 0, 255);
            case 5:
                return new Color32(255, 250, 0, 255);
            default:
                return new Color32(255, 255, 255, 255);
        }
    }
    /// <summary>
    /// Uses the same grouping as GetFrameEffectColor, so the two colour tables should keep the same
    /// five groups.
    /// </summary>
    public static Color32 GetFrameShineEffectColor(int frame)
    {
        int colorType = (frame - 1) / 3 + 1;
        switch (colorType)
        {
            case 1:
                return new Color32(210, 210, 180, 255);
            case 2:
                return new Color32(150, 170, 255, 255);
            case 3:
                return new Color32(250, 190, 255, 255);
            case 4:
                return new Color32(215, 255, 175, 255);
            case 5:
                return new Color32(255, 255, 200, 255);
            default:
                return new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// フレームのアイコンのHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameIconImage(int frame)
    {
        // Frame numbers below 1 are raised to 1 so the asset name never holds zero or a minus
        // sign.
        if (frame < 1)
        {
            frame = 1;
        }
        // D3 pads to three digits, so frame 7 gives "GradeFrameIcon_007". A frame of 1000 or more
        // gives four digits.
        return "GradeFrameIcon_" + frame.ToString("D3");
    }

    /// <summary>
    /// フレームの取得条件のタイトルの背景のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameCategoryImage( int frame )
    {
        if (frame < 1)
        {
            frame = 1;
        }
        // One plate per group of three frames: frame 7 gives (6 / 3) + 1 = 3, so the name is
        // "GradeTitlePlate_003".
        int imageId = (frame - 1) / 3 + 1;
        return "GradeTitlePlate_" + imageId.ToString("D3");
    }

    /// <summary>
    /// 名前の背景アセットＩＤを取得する
    /// </summary>
    public static string GetNameFrameSprite(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        // Named per frame, not per group, so each frame number needs its own NamePlate asset.
        return "NamePlate_" + frame.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームのバックグラウンドのHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameBackgroundImage(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        // Grouped in threes like the title plate: frames 4–6 all give "ProfilePlateBase_002".
        int imageId = (frame - 1) / 3 + 1;
        return "ProfilePlateBase_" + imageId.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームの左側のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameLeftImage(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        int imageId = (frame - 1) / 3 + 1;
        // Same grouping as the background, so the left and right pieces always match the base
        // plate's group.
        return "ProfilePlateFrameL_" + imageId.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームの右側のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameRightImage(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        int imageId = (frame - 1) / 3 + 1;
        return "ProfilePlateFrameR_" + imageId.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームの角のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameCornerImage(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        // Named per frame like the icon, so frame 5 gives "ProfilePlatePart_005" while its base
        // plate is group 002.
        return "ProfilePlatePart_" + frame.ToString("D3");
    }
    /// <summary>
    /// ユーザーフレームの左下の名前欄のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameBackgroundNameImage(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        int imageId = (frame - 1) / 3 + 1;
        // Grouped in threes: frame 9 gives "ProfilePlateName_003".
        return "ProfilePlateName_" + imageId.ToString("D3");
    }
    /// <summary>
    /// ユーザーフレームの右下の階級欄のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFrameBackgroundNumberImage(int frame)
    {
        if (frame < 1)
        {
            frame = 1;
        }

        // Named per frame rather than per group.
        return "ProfilePlateNum_" + frame.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームのヘッダーの称号欄のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetHeaderLeaderTitle(int frameId)
    {
        if( frameId < 1 )
        {
            frameId = 1;
        }

        // Grouped in threes, matching the profile plate groups for the same frame.
        int imageId = (frameId - 1) / 3 + 1;
        return "HeaderProfileTitle_" + imageId.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームのヘッダーのリーダー名の背景のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetHeaderBackgroundName(int frameId)
    {
        if (frameId < 1)
        {
            frameId = 1;
        }

        int imageId = (frameId - 1) / 3 + 1;
        return "HeaderPlateBase_" + imageId.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームのヘッダーの全体のHoronアセットＩＤを取得する
    /// </summary>
    public static string GetHeaderPlateName(int frameId)
    {
        if (frameId < 1)
        {
            frameId = 1;
        }

        // Named per frame, unlike the grouped header base just above.
        return "HeaderPlate_" + frameId.ToString("D3");
    }

    /// <summary>
    /// ユーザーフレームのフッターのHoronアセットＩＤを取得する
    /// </summary>
    public static string GetFooterBackgroundName(int frameId)
    {
        if (frameId < 1)
        {
            frameId = 1;
        }

        int imageId = (frameId - 1) / 3 + 1;
        // Grouped in threes: frame 12 gives (11 / 3) + 1 = 4, so the name is
        // "FooterPlateBase_004".
        return "FooterPlateBase_" + imageId.ToString("D3");
    }

}
