using UnityEngine;

/// <summary>
/// Tweens of a vector of the transform (position, angles or scale): the vector is captured when the
/// tween starts and each update sets it to the start plus an offset for the tween value.
/// </summary>
public abstract class AlviVoTweenTransform : ICpTween
{
    private Vector3 start_;

    protected abstract Vector3 GetVector(Transform transform);
    protected abstract void SetVector(Transform transform, Vector3 vector);
    protected abstract Vector3 GetOffset(Vector3 start, float value);

    public void StartTween(AlviVoTween context)
    {
        start_ = GetVector(context.transform);
    }

    public void UpdateTween(float value, AlviVoTween context)
    {
        SetVector(context.transform, start_ + GetOffset(start_, value));
    }
}

/// <summary>
/// Tween to End: the offset is the way from the start to End times the value.
/// </summary>
public abstract class AlviVoTweenTo : AlviVoTweenTransform
{
    public Vector3 End { get; set; }

    protected override Vector3 GetOffset(Vector3 start, float value)
    {
        return (End - start) * value;
    }
}

/// <summary>
/// Shake: a random offset of at most X, Y, Z on each axis, dying out as the value goes to 1.
/// </summary>
public abstract class AlviVoTweenShake : AlviVoTweenTransform
{
    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }

    protected override Vector3 GetOffset(Vector3 start, float value)
    {
        return new Vector3(Random.Range(-X, X), Random.Range(-Y, Y), Random.Range(-Z, Z)) * (1f - value);
    }
}

/// <summary>
/// Punch: an offset of X, Y, Z that swings out and back once, dying out as the value goes to 1.
/// </summary>
public abstract class AlviVoTweenPunch : AlviVoTweenTransform
{
    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }

    protected override Vector3 GetOffset(Vector3 start, float value)
    {
        return new Vector3(X, Y, Z) * (Mathf.Sin(value * Mathf.PI * 2f) * (1f - value));
    }
}

/// <summary>
/// 座標移動系Tweenクラス (to a position)
/// </summary>
public class AlviVoTweenMoveTo : AlviVoTweenTo
{
    /// <summary>
    /// ローカル座標指定するかどうか
    /// </summary>
    public bool IsLocal { get; set; }

    protected override Vector3 GetVector(Transform transform) { return IsLocal ? transform.localPosition : transform.position; }
    protected override void SetVector(Transform transform, Vector3 vector) { if (IsLocal) transform.localPosition = vector; else transform.position = vector; }
}

/// <summary>
/// 回転系Tweenクラス (to Euler angles)
/// </summary>
public class AlviVoTweenRotateTo : AlviVoTweenTo
{
    protected override Vector3 GetVector(Transform transform) { return transform.eulerAngles; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.eulerAngles = vector; }
}

/// <summary>
/// 拡縮系Tweenクラス (to a local scale)
/// </summary>
public class AlviVoTweenScaleTo : AlviVoTweenTo
{
    protected override Vector3 GetVector(Transform transform) { return transform.localScale; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localScale = vector; }
}

public class AlviVoTweenShakePosition : AlviVoTweenShake
{
    protected override Vector3 GetVector(Transform transform) { return transform.localPosition; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localPosition = vector; }
}

public class AlviVoTweenShakeRotation : AlviVoTweenShake
{
    protected override Vector3 GetVector(Transform transform) { return transform.localEulerAngles; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localEulerAngles = vector; }
}

public class AlviVoTweenShakeScale : AlviVoTweenShake
{
    protected override Vector3 GetVector(Transform transform) { return transform.localScale; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localScale = vector; }
}

public class AlviVoTweenPunchPosition : AlviVoTweenPunch
{
    protected override Vector3 GetVector(Transform transform) { return transform.localPosition; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localPosition = vector; }
}

public class AlviVoTweenPunchRotation : AlviVoTweenPunch
{
    protected override Vector3 GetVector(Transform transform) { return transform.localEulerAngles; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localEulerAngles = vector; }
}

public class AlviVoTweenPunchScale : AlviVoTweenPunch
{
    protected override Vector3 GetVector(Transform transform) { return transform.localScale; }
    protected override void SetVector(Transform transform, Vector3 vector) { transform.localScale = vector; }
}

/// <summary>
/// X座標移動Tweenクラス (to the x coordinate End; y and z stay)
/// </summary>
public class AlviVoTweenMoveXTo : AlviVoTweenTransform
{
    public float End { get; set; }

    /// <summary>
    /// ローカル座標指定するかどうか
    /// </summary>
    public bool IsLocal { get; set; }

    protected override Vector3 GetVector(Transform transform) { return IsLocal ? transform.localPosition : transform.position; }
    protected override void SetVector(Transform transform, Vector3 vector) { if (IsLocal) transform.localPosition = vector; else transform.position = vector; }
    protected override Vector3 GetOffset(Vector3 start, float value) { return new Vector3((End - start.x) * value, 0f, 0f); }
}
