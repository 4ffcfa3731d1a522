/*
 * Holds the easing curves that AlviVoTween calls through ICpEase, where each DoEasing ignores its
 * context and forwards to a static Ease that other curves also call directly. Every Ease takes
 * elapsed time t, duration d, a start value and end as the change, and returns start + end·f(t/d),
 * with f at or very near 0 when t is 0 and equal to 1 when t is d. InOut curves count time in
 * half-durations, so u runs 0..2 and the two halves meet at start + end/2. OutIn classes run the
 * matching Out curve on doubled time over the first half and the In curve from the midpoint over
 * the second, each covering half the change. Parameters are passed by value, so the in-place
 * updates of current_time inside the formulas stay local.
 */
using UnityEngine;

/// <summary>
/// Ease機能群
/// </summary>
public class CpEaseBackIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // With s = 1.70158 the factor (s + 1)·u − s is negative for u below s/(s + 1), about 0.63,
        // so the value first dips below start and then rises to start + end at u = 1, where the
        // factor is exactly 1.
        float s = 1.70158f;
        return (end) * (current_time /= duration_time) * current_time * ((s + 1) * current_time - s) + start;
    }
}

public class CpEaseBackInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        float s = 1.70158f;
        // s is raised to about 2.595 before use in either half; the first half dips below start
        // and ends at start + end/2 when u reaches 1, and the second shifts u by −2 so that it
        // ends at start + end when u is 2.
        if ((current_time /= duration_time / 2) < 1) return end / 2 * (current_time * current_time * (((s *= (1.525f)) + 1) * current_time - s)) + start;
        return end / 2 * ((current_time -= 2) * current_time * (((s *= (1.525f)) + 1) * current_time + s) + 2) + start;
    }
}

public class CpEaseBackOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        float s = 1.70158f;
        // u is shifted to t/d − 1, running from −1 to 0, so the value passes beyond start + end
        // before settling there at u = 0.
        return end * ((current_time = current_time / duration_time - 1) * current_time * ((s + 1) * current_time + s) + 1) + start;
    }
}

public class CpEaseBackOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // At t = d/2 BackOut on doubled time has reached start + end/2, and BackIn starts from
        // that same value; with d = 1 and t = 0.75, BackIn receives time 0.5.
        if (current_time < duration_time / 2)
        {
            // BackOut overshoots past start + end/2 near the middle, and the BackIn half then dips
            // back below it, so this curve wobbles around the midpoint.
            return CpEaseBackOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseBackIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseBounceIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Plays BounceOut backwards: time runs as d − t and the value is flipped against end, so t
        // = 0 gives start and t = d gives start + end.
        return end - CpEaseBounceOut.Ease(duration_time - current_time, duration_time, 0, end) + start;
    }
}

public class CpEaseBounceInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // This InOut composes other curves: the first half takes half of BounceIn on doubled time,
        // the second adds end/2 to half of BounceOut, so both meet at start + end/2 when t is d/2.
        if (current_time < duration_time / 2)
        {
            return CpEaseBounceIn.Ease(current_time * 2, duration_time, 0, end) * 0.5f + start;
        }
        else
        {
            return CpEaseBounceOut.Ease(current_time * 2 - duration_time, duration_time, 0, end) * 0.5f + end * 0.5f + start;
        }
    }
}

public class CpEaseBounceOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // 7.5625 is 2.75 squared, so the first parabola reaches exactly 1 at u = 1/2.75; each
        // later branch is a parabola centred in its range whose lowest point is 0.75, 0.9375 or
        // 0.984375, and at u = 1 the last gives 7.5625·(0.125/2.75)² + 0.984375 = 1.
        if ((current_time /= duration_time) < (1 / 2.75f))
        {
            return end * (7.5625f * current_time * current_time) + start;
        }
        else if (current_time < (2 / 2.75f))
        {
            return end * (7.5625f * (current_time -= (1.5f / 2.75f)) * current_time + 0.75f) + start;
        }
        else if (current_time < (2.5f / 2.75f))
        {
            return end * (7.5625f * (current_time -= (2.25f / 2.75f)) * current_time + 0.9375f) + start;
        }
        else
        {
            return end * (7.5625f * (current_time -= (2.625f / 2.75f)) * current_time + 0.984375f) + start;
        }
    }
}

public class CpEaseBounceOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // BounceOut covers the first half over change end/2, and BounceIn continues from start +
        // end/2 over the second.
        if (current_time < duration_time / 2)
        {
            return CpEaseBounceOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseBounceIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseCircIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Follows a quarter circle, 1 − sqrt(1 − u²); for times outside 0..d, possible when
        // clamping is off, the square root's argument goes negative and the result is NaN.
        return -end * (Mathf.Sqrt(1 - (current_time /= duration_time) * current_time) - 1) + start;
    }
}

public class CpEaseCircInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The first half rises along one quarter circle to start + end/2; the second shifts u by
        // −2 so that sqrt(1 − u²) climbs from 0 to 1, ending at start + end.
        if ((current_time /= duration_time / 2) < 1)
        {
            return -end / 2 * (Mathf.Sqrt(1 - current_time * current_time) - 1) + start;
        }
        else
        {
            return end / 2 * (Mathf.Sqrt(1 - (current_time -= 2) * current_time) + 1) + start;
        }
    }
}

public class CpEaseCircOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // u − 1 runs from −1 to 0, so sqrt(1 − (u − 1)²) rises steeply from 0 and flattens as it
        // reaches 1.
        return end * Mathf.Sqrt(1 - (current_time = current_time / duration_time - 1) * current_time) + start;
    }
}

public class CpEaseCircOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // CircOut over the first half and CircIn from the midpoint, each on doubled time across
        // half the change.
        if (current_time < duration_time / 2)
        {
            return CpEaseCircOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseCircIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseCubicIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Grows as u³, so halfway through the value is start + end/8.
        return (end) * (current_time /= duration_time) * current_time * current_time + start;
    }
}

public class CpEaseCubicInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The first half is u³/2; the second shifts u to u − 2, which runs −1..0, so (u³ + 2)/2
        // runs from 1/2 to 1.
        if ((current_time /= duration_time / 2) < 1)
        {
            return end / 2 * current_time * current_time * current_time + start;
        }
        else
        {
            return end / 2 * ((current_time -= 2) * current_time * current_time + 2) + start;
        }
    }
}

public class CpEaseCubicOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // With u − 1 in −1..0, (u − 1)³ + 1 rises from 0 to 1, and halfway gives 7/8 of end.
        return (end) * ((current_time = current_time / duration_time - 1) * current_time * current_time + 1) + start;
    }
}

public class CpEaseCubicOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // CubicOut covers the first half and CubicIn continues from start + end/2.
        if (current_time < duration_time / 2)
        {
            return CpEaseCubicOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseCubicIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseElasticIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The exact end returns start + end directly; the test compares floats, so only u exactly
        // 1 takes this path.
        if ((current_time /= duration_time) == 1) return start + end;

        // p = 0.3·d is the oscillation period in time units and s = p/4 shifts the sine by a
        // quarter period; the amplitude grows as 2^(10(u − 1)), about 0.001 of end at u = 0, so
        // the swings are tiny at first and reach full size near the end.
        float p = duration_time * 0.3f;
        float a = end;
        float s = p / 4;
        return -(a * Mathf.Pow(2, 10 * (current_time -= 1)) * Mathf.Sin((current_time * duration_time - s) * (2 * Mathf.PI) / p)) + start;
    }
}

public class CpEaseElasticInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // u runs 0..2 and exactly 2 returns start + end; the period is 0.45·d, the first half
        // swings around start scaled by −0.5, and the second decays around start + end scaled by
        // 0.5, both giving start + end/2 where they meet.
        if ((current_time /= duration_time / 2) == 2) return start + end;

        float p = duration_time * (.3f * 1.5f);
        float a = end;
        float s = p / 4;

        if (current_time < 1) return -.5f * (a * Mathf.Pow(2, 10 * (current_time -= 1)) * Mathf.Sin((current_time * duration_time - s) * (2 * Mathf.PI) / p)) + start;
        return a * Mathf.Pow(2, -10 * (current_time -= 1)) * Mathf.Sin((current_time * duration_time - s) * (2 * Mathf.PI) / p) * .5f + end + start;
    }
}

public class CpEaseElasticOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // At u = 0 the weight 2^0 is 1 and the sine is sin(−π/2) = −1, so the value is exactly
        // start; the swings then shrink as 2^(−10u) around start + end, and u exactly 1 returns
        // start + end.
        if ((current_time /= duration_time) == 1) return start + end;

        float p = duration_time * 0.3f;
        float a = end;
        float s = p / 4;
        return (a * Mathf.Pow(2, -10 * current_time) * Mathf.Sin((current_time * duration_time - s) * (2 * Mathf.PI) / p) + end + start);
    }
}

public class CpEaseElasticOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Doubled time lets each called curve run its full duration d within half of this one.
        if (current_time < duration_time / 2)
        {
            return CpEaseElasticOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseElasticIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseExpoIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // 2^(10(u − 1)) is 2^−10 rather than 0 at u = 0, so t exactly 0 returns start directly.
        return (current_time == 0) ? start : end * Mathf.Pow(2, 10 * (current_time / duration_time - 1)) + start;
    }
}

public class CpEaseExpoInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Exact endpoints are returned directly because the exponential halves never reach 0 or 1;
        // between them both halves meet at start + end/2 when u is 1.
        if (current_time == 0) return start;
        if (current_time == duration_time) return start + end;
        if ((current_time /= duration_time / 2) < 1) return end / 2 * Mathf.Pow(2, 10 * (current_time - 1)) + start;
        return end / 2 * (-Mathf.Pow(2, -10 * (current_time - 1)) + 2) + start;
    }
}

public class CpEaseExpoOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // 1 − 2^(−10u) is just under 1 at u = 1, so t exactly equal to d returns start + end
        // directly.
        return (current_time == duration_time) ? start + end : end * (-Mathf.Pow(2, -10 * current_time / duration_time) + 1) + start;
    }
}

public class CpEaseExpoOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        if (current_time < duration_time / 2)
        {
            // At t = d/2 the second branch calls ExpoIn at time 0, whose exact-zero check returns
            // start + end/2 exactly.
            return CpEaseExpoOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseExpoIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseLinear : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // With start 0, end 10, d 2 and t 0.5 this gives 2.5; nothing bounds t, so unclamped times
        // extrapolate past start + end.
        return end * current_time / duration_time + start;
    }
}

public class CpEaseQuadIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Grows as u², so halfway gives start + end/4.
        return (end) * (current_time /= duration_time) * current_time + start;
    }
}

public class CpEaseQuadInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The first half is u²/2; the second decrements u to 0..1, and −(u(u − 2) − 1)/2 runs from
        // 1/2 at u = 0 to 1 at u = 1.
        if ((current_time /= duration_time / 2) < 1)
        {
            return end / 2 * (current_time) * current_time + start;
        }
        return -end / 2 * (((--current_time) * (current_time - 2)) - 1) + start;
    }
}

public class CpEaseQuadOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // −u(u − 2) equals 2u − u², so halfway gives 3/4 of end.
        return -end * (current_time /= duration_time) * (current_time - 2) + start;
    }
}

public class CpEaseQuadOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // With d = 1, start 0 and end 10, t = 0.25 runs QuadOut at time 0.5 over change 5, giving
        // 3.75, and t = 0.75 runs QuadIn at time 0.5 from 5 over change 5, giving 6.25.
        if (current_time < duration_time / 2)
        {
            return CpEaseQuadOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseQuadIn.Ease((current_time * 2) - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseQuartIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Grows as u⁴, so halfway gives end/16.
        return (end) * (current_time /= duration_time) * current_time * current_time * current_time + start;
    }
}

public class CpEaseQuartInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The first half is u⁴/2; the second uses u − 2 in −1..0, and −((u − 2)⁴ − 2)/2 runs from
        // 1/2 to 1.
        if ((current_time /= duration_time / 2) < 1) return end / 2 * current_time * current_time * current_time * current_time + start;
        return -end / 2 * ((current_time -= 2) * current_time * current_time * current_time - 2) + start;
    }
}

public class CpEaseQuartOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The expression equals 1 − (u − 1)⁴, so halfway gives 15/16 of end.
        return -end * ((current_time = current_time / duration_time - 1) * current_time * current_time * current_time - 1) + start;
    }
}

public class CpEaseQuartOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // QuartOut covers the first half and QuartIn continues from start + end/2.
        if (current_time < duration_time / 2)
        {
            return CpEaseQuartOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseQuartIn.Ease(current_time * 2 - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseQuintIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Grows as u⁵, so halfway gives end/32.
        return (end) * (current_time /= duration_time) * current_time * current_time * current_time * current_time + start;
    }
}

public class CpEaseQuintInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // As in CubicInOut but with a fifth power: over the second half (u − 2)⁵ + 2 runs from 1
        // to 2, halved to 1/2..1.
        if ((current_time /= duration_time / 2) < 1) return end / 2 * current_time * current_time * current_time * current_time * current_time + start;
        return end / 2 * ((current_time -= 2) * current_time * current_time * current_time * current_time + 2) + start;
    }
}

public class CpEaseQuintOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // (u − 1)⁵ + 1 rises from 0 to 1, so halfway gives 31/32 of end.
        return (end) * ((current_time = current_time / duration_time - 1) * current_time * current_time * current_time * current_time + 1) + start;
    }
}

public class CpEaseQuintOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // QuintOut covers the first half and QuintIn continues from start + end/2.
        if (current_time < duration_time / 2)
        {
            return CpEaseQuintOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseQuintIn.Ease((current_time * 2) - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}

public class CpEaseSineIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // Computes 1 − cos(u·π/2) scaled by end, which is 0 at u = 0 and 1 at u = 1.
        return -end * Mathf.Cos(current_time / duration_time * (Mathf.PI / 2)) + end + start;
    }
}

public class CpEaseSineInOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // The first half is (1 − cos(πu/2))/2, reaching 1/2 at u = 1; the second decrements u to
        // 0..1 and uses (sin(πu/2) + 1)/2, which runs from 1/2 to 1.
        if ((current_time /= duration_time / 2) < 1) return -end / 2 * (Mathf.Cos(Mathf.PI * current_time / 2) - 1) + start;
        return end / 2 * (Mathf.Sin(Mathf.PI * (--current_time) / 2) + 1) + start;
    }
}

public class CpEaseSineOut : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // sin(u·π/2) gives about 0.707 of end halfway through.
        return end * Mathf.Sin(current_time / duration_time * (Mathf.PI / 2)) + start;
    }
}

public class CpEaseSineOutIn : ICpEase
{
    public float DoEasing(float current_time, float duration_time, float start, float end, AlviVoTween context)
    {
        return Ease(current_time, duration_time, start, end);
    }

    public static float Ease(float current_time, float duration_time, float start, float end)
    {
        // SineOut covers the first half and SineIn continues from start + end/2.
        if (current_time < duration_time / 2)
        {
            return CpEaseSineOut.Ease(current_time * 2, duration_time, start, end / 2);
        }
        else
        {
            return CpEaseSineIn.Ease((current_time * 2) - duration_time, duration_time, start + end / 2, end / 2);
        }
    }
}
