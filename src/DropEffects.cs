/*
 * Plays a drop particle effect chosen by gacha ball grade, taken from four pools of preassigned
 * particle systems. Each pool is a queue used round-robin: ShowEffect dequeues the front system
 * and enqueues it again at the back, so repeated drops cycle through the pool and reuse its
 * systems. The chosen system is restarted each time.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropEffects : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] dropEffectMono;
    private Queue<ParticleSystem> dropEffectMonoQueue;

    [SerializeField]
    private ParticleSystem[] dropEffectRainbow;
    private Queue<ParticleSystem> dropEffectRainbowQueue;

    [SerializeField]
    private ParticleSystem[] dropEffectRareRainbow;
    private Queue<ParticleSystem> dropEffectRareRainbowQueue;

    [SerializeField]
    private ParticleSystem[] dropEffectSuperRainbow;
    private Queue<ParticleSystem> dropEffectSuperRainbowQueue;

    private ParticleSystem currentSystem;

    private void Start()
    {
        // The queues copy the inspector arrays in order, which fixes the rotation order; Start
        // must run before ShowEffect.
        this.dropEffectMonoQueue = new Queue<ParticleSystem>(this.dropEffectMono);
        this.dropEffectRainbowQueue = new Queue<ParticleSystem>(this.dropEffectRainbow);
        this.dropEffectRareRainbowQueue = new Queue<ParticleSystem>(this.dropEffectRareRainbow);
        this.dropEffectSuperRainbowQueue = new Queue<ParticleSystem>(this.dropEffectSuperRainbow);
    }

    public void ShowEffect(GachaBallType type)
    {
        if (type == GachaBallType.None || type == GachaBallType.Etc)
        {
            return;
        }

        // Tiers depend on enum declaration order: Rainbow7 and above use the super pool, Rainbow6
        // up to Rainbow7 the rare pool, Rainbow3 up to Rainbow6 the rainbow pool, and lower grades
        // the mono pool.
        if (type >= GachaBallType.Rainbow7)
        {
            if (dropEffectSuperRainbowQueue.Count != 0)
            {
                currentSystem = dropEffectSuperRainbowQueue.Dequeue();
                dropEffectSuperRainbowQueue.Enqueue(currentSystem);
            }
        }
        else if (type >= GachaBallType.Rainbow6)
        {
            if (dropEffectRareRainbowQueue.Count != 0)
            {
                currentSystem = dropEffectRareRainbowQueue.Dequeue();
                dropEffectRareRainbowQueue.Enqueue(currentSystem);
            }
        }
        else if (type >= GachaBallType.Rainbow3)
        {
            if (dropEffectRainbowQueue.Count != 0)
            {
                currentSystem = dropEffectRainbowQueue.Dequeue();
                dropEffectRainbowQueue.Enqueue(currentSystem);
            }
        }
        else
        {
            if (dropEffectMonoQueue.Count != 0)
            {
                currentSystem = dropEffectMonoQueue.Dequeue();
                dropEffectMonoQueue.Enqueue(currentSystem);

                ParticleSystem[] systems = currentSystem.GetComponentsInChildren<ParticleSystem>();
                foreach (var system in systems)
                {
                    // All grades below Rainbow3 share the mono pool, so the tint is set on every
                    // use, including child systems: yellow for Gold, white otherwise.
                    system.startColor = type == GachaBallType.Gold ? Color.yellow : Color.white;
                }
            }
        }

        // Stop and Clear remove particles left from the system's last use, so Play starts it from
        // empty.
        currentSystem.Stop();
        currentSystem.Clear();
        currentSystem.Play();
    }
}
