/*
 * Holds the stages of the current mini-gacha event, read from server JSON. It decides whether the
 * world map should focus on them by comparing the current stage-ID JSON with the copy saved in
 * TeldevoPrefs. The constructor makes that decision and, when no focus is needed, saves the
 * current JSON straight away. SetFocusevent later clears the flag. An attached map event can be
 * deactivated, after which the reference is dropped so a second call does nothing.
 */
using UnityEngine;

public class WorldMinigachaInfo 
{
    public JSONObject targetJson;
    public int[] targetStages;

    private bool NeedMinigachaFocus;

    private MapEventCheckMinigachaEvents minigachaMapEvent;

    /// <summary>
    /// Starts with no stages and an empty JSON object, so GetFocusStageId returns 0 and
    /// IsContainMinigachaStage returns false.
    /// </summary>
    public WorldMinigachaInfo()
    {
        NeedMinigachaFocus = false;
        targetStages = new int[0];
        targetJson = new JSONObject();
    }

    /// <summary>
    /// For null or empty JSON, targetJson stays null and targetStages is an empty list.
    /// </summary>
    public WorldMinigachaInfo(JSONObject _json)
    {
        targetStages = new int[0];
        if(_json != null && !_json.IsNull && !_json.IsEmpty)
        {
            // Reads the same key twice: as an int array for stage lookups and as a raw object for
            // comparison with the saved copy.
            targetStages = _json.GetIntArray("miniGachaStageIdList");
            targetJson = _json.GetJSONObject("miniGachaStageIdList");

            // Must run before SaveMinigachaJson. Saving first would make the saved copy equal the
            // current one, and focus would never be needed.
            NeedMinigachaFocus = CheckNeedMinigachaFocus();
            if (!NeedMinigachaFocus)
            {
                //セーブができないのでフォーカスするのに必要な情報「前回ミニガチャが開催されていたステージのID」
                SaveMinigachaJson();
            }
        }
    }

    public bool GetNeedMinigachaFocus()
    {
        return NeedMinigachaFocus;
    }

    public void SetMinigachaMapEvent(MapEventCheckMinigachaEvents _mapEvent)
    {
        minigachaMapEvent = _mapEvent;
    }

    public void DeactivateMapEvent()
    {
        if(minigachaMapEvent != null)
        {
            minigachaMapEvent.DeactivateMapEvent();
            minigachaMapEvent = null;
        }
    }

    public void SetFocusevent()
    {
        NeedMinigachaFocus = false;
    }

    public int GetFocusStageId()
    {
        // Focuses on the first listed stage, and returns 0 when there are none.
        if (targetStages.Length > 0)
        {
            int targetStageId = targetStages[0];
            return targetStageId;
        }
        return 0;
    }

    public bool IsContainMinigachaStage(int _stageId)
    {
        for (int i = 0; i < targetStages.Length; i++)
        {
            if (targetStages[i] == _stageId)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckNeedMinigachaFocus()
    {
        //前回のミニガチャステージのID
        JSONObject beforeMinigachaJson = GetMinigachaJson();

        if (targetStages.Length == 0)
        {
            return false;
        }
        // This manager flag forces focus whenever stages exist, regardless of the saved copy.
        if( masterDataManager.Instance.minigachaUseCurrentPlace )
        {
            return true;
        }
        if( targetJson == null)
        {
            Debug.LogWarning("targetJson is null");
            return false;
        }
        // Nothing saved yet, for example on first launch, counts as a new event and requests
        // focus.
        if( beforeMinigachaJson == null )
        {
            Debug.LogWarning("beforeJson is null");
            return true;
        }

        // Compares serialised text, so any difference in order or formatting counts as a changed
        // stage list.
        string before = beforeMinigachaJson.ToString();
        string target = targetJson.ToString();

        return !(before==target);
    }

    /// <summary>
    /// イベント開始後初めにミニガチャイベントを開いた時、該当ステージのIDブロックが動く演出がある
    /// イベント終了日に自動的に閉じるように前回のミニガチャステージのID配列をセーブしてミニガチャブロックが開いたままにならないようにする
    /// </summary>
    public void SaveMinigachaJson()
    {
        // Refuses to save a null or empty list, so the previously saved copy is kept.
        if (targetJson == null || targetJson.IsNull || targetJson.IsEmpty)
        {
            Debug.LogWarning("WorldMinigachaInfo SaveJson json is null or empty");
            return;
        }

        TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.MINIGACHA_STAGE_ID, targetJson);
    }

    private JSONObject GetMinigachaJson()
    {
        return TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.MINIGACHA_STAGE_ID);
    }
}
