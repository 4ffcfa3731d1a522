/*
 * Wraps one particle effect on a common widget; Play activates and starts it, and does nothing
 * when no effect is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class EncounterDropItemEffect : UICommonWidget
{
    [SerializeField]
    private ParticleSystem Effect;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }

    public void Play()
    {
        if (Effect != null)
        {
            UIUtil.SetActive(Effect, true);
            Effect.Play();
        }
    }
}
