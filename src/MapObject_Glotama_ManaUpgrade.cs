/*
 * Runs the mana upgrade object on a map path, which shows a locked effect until its unlock
 * progress. When progress reaches the unlock point while the object is locked, the locked
 * particles stop, the appear particles start and the path advances. OnMovementFinished plays the
 * hit sound, and OnEffectsFinished hands control back and advances the path again.
 */
using UnityEngine;


public class MapObject_Glotama_ManaUpgrade : MapObjectRequiredAction
{
    SpriteRenderer m_sprite;
    GameObject m_appearObject;
    GameObject m_lockedObject;

    TutorialOverlayManager TOM;
    GameObject Cursor;
    WorldMap m_map;
    Vector3 goToPos;
    bool m_isLocked = false;
    private enum TutorialMTStates
    {
        NONE = 0,
        WAITING_FLASH_ANIMATION,
        FINISHED
    }

    WindowIndicator Indicator;
    public MapObject_Glotama_ManaUpgrade( string[] data, WorldMap world )
        : base(data, world)
    {
        m_Type = MapObject.MapObjectType.REQUIRED_ACTION;
    }


    public override GameObject CreateGameObject()
    {
        GameObject ret = base.CreateGameObject();

        // The prefab must have "AppearEffect" and "LockedEffect" children.
        m_appearObject = ret.transform.FindChild("AppearEffect").gameObject;
        m_lockedObject = ret.transform.FindChild("LockedEffect").gameObject;

        m_world.AddObjectToRefreshList(this);

        return ret;
    }

    public override void Refresh()
    {
        // Refresh replays the locked particles while the object is still locked.
        if (m_isLocked)
        {
            m_lockedObject.GetComponent<ParticleSystem>().Play();
        }
    }
    public void OnMovementFinished()
    {
        GameSoundManager.Instance.stopAllSE();
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_MANA_HIT, false, false, 3);  
    }
    public void OnEffectsFinished()
    {
        m_world.SetMapObjectControl(false);

        m_world.AdvancePathProgress(this.GetPath(), false, true);
    }

    //進捗状態が変更された時の処理
    public override bool OnProgressionChange(int progress)
    {
        if (m_world == null)
        {
            return false;
        }
        bool ret = base.OnProgressionChange(progress);

        // Below unlock the object locks. At exactly unlock, the appear effect and advance happen
        // only if it was locked before, and above unlock the lock effect simply stops.
        if (progress < this.GetUnlockProgress())
        {
            m_isLocked = true;
            m_lockedObject.GetComponent<ParticleSystem>().Play();
        }
        else if (progress == this.GetUnlockProgress())
        {
            if (m_isLocked == true)
            {
                m_lockedObject.GetComponent<ParticleSystem>().Stop();
                m_appearObject.GetComponent<ParticleSystem>().Play();

                m_world.AdvancePathProgress(this.GetPath(), false, true);
            }
            m_isLocked = false;
        }
        else if (progress > this.GetUnlockProgress())
        {
            m_lockedObject.GetComponent<ParticleSystem>().Stop();
            m_isLocked = false;
        }
        return ret;
    }
    public override void UpdateObject()
    {
        base.UpdateObject();
    }
}
