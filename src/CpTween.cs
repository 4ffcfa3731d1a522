/*
 * Provides two ICpTween targets for AlviVoTween: StartTween records the object's rotation or
 * position when a tween starts fresh, and UpdateTween applies each eased value to the transform of
 * the object carrying the AlviVoTween.
 */
using UnityEngine;

/// <summary>
/// 回転系Tweenクラス
/// </summary>
public class AlviVoTweenLookTo : ICpTween
{
    /// <summary>
    /// 回転対象
    /// </summary>
    private Transform look_target_;

    /// <summary>
    /// 回転目標
    /// </summary>
    private Quaternion look_rotation_ = Quaternion.identity;

    /// <summary>
    /// 回転Tween開始時の向き
    /// </summary>
    private Quaternion start_rotation_ = Quaternion.identity;

    /// <summary>
    /// 回転する座標
    /// </summary>
    private Vector3 look_position_ = Vector3.zero;

    /// <summary>
    /// 回転する座標
    /// </summary>
    public Vector3 LookPosition
    {
        set
        {
            look_position_ = value;
            // Treats the position as a direction from the world origin; UpdateTween replaces this
            // rotation on each update with one aimed from the object's current position.
            look_rotation_ = Quaternion.LookRotation(look_position_);
        }
        get { return look_position_; }
    }

    /// <summary>
    /// 回転する対象
    /// </summary>
    public Transform LookTarget
    {
        set
        {
            look_target_ = value;
            // A null target leaves look_rotation_ as it was, and UpdateTween then aims at
            // LookPosition.
            if (look_target_ != null)
            {
                look_rotation_ = Quaternion.LookRotation(look_target_.position);
            }
        }
        get { return look_target_; }
    }

    public void StartTween(AlviVoTween context)
    {
        // Captures the rotation at play time as the fixed start of the interpolation.
        start_rotation_ = Quaternion.Euler(context.transform.eulerAngles);
    }

    public void UpdateTween(float value, AlviVoTween context)
    {
        // A set target takes precedence over LookPosition, and the direction is recomputed on
        // every update so that a moving target is followed.
        if (look_target_ != null)
        {
            look_rotation_ = Quaternion.LookRotation(look_target_.position - context.transform.position);
        }
        else
        {
            look_rotation_ = Quaternion.LookRotation(look_position_ - context.transform.position);
        }

        // Quaternion.Lerp clamps value to 0..1, so overshooting eases such as Back or Elastic stop
        // at the ends instead of rotating past them.
        context.transform.rotation = Quaternion.Lerp(start_rotation_, look_rotation_, value);
    }
}

/// <summary>
/// 座標移動系Tweenクラス
/// </summary>
public class AlviVoTweenMoveBy : ICpTween
{
    /// <summary>
    /// Tween開始の座標
    /// </summary>
    private Vector3 start_;

    /// <summary>
    /// Tween終了の座標
    /// </summary>
    private Vector3 end_;

    /// <summary>
    /// ローカル座標指定するかどうか
    /// </summary>
    private bool is_local_;

    /// <summary>
    /// Tween開始の座標
    /// </summary>
    public Vector3 Start
    {
        set { start_ = value; }
        get { return start_; }
    }

    /// <summary>
    /// Tween終了の座標
    /// </summary>
    public Vector3 End
    {
        set { end_ = value; }
        get { return end_; }
    }

    /// <summary>
    /// ローカル座標指定するかどうか
    /// </summary>
    public bool IsLocal
    {
        set { is_local_ = value; }
        get { return is_local_; }
    }

    public void StartTween(AlviVoTween context)
    {
        // Start is overwritten with the current position on each fresh play, so a value set
        // through Start beforehand is replaced.
        if (!is_local_)
        {
            start_ = context.transform.position;
        }
        else
        {
            start_ = context.transform.localPosition;
        }
    }

    public void UpdateTween(float value, AlviVoTween context)
    {
        // End is an offset scaled by the eased value: start (1,0,0), end (2,0,0) and value 0.5
        // give (2,0,0).
        var cuer_pos = new Vector3()
        {
            x = end_.x * value + start_.x,
            y = end_.y * value + start_.y,
            z = end_.z * value + start_.z
        };

        if (!is_local_)
        {
            context.transform.position = cuer_pos;
        }
        else
        {
            context.transform.localPosition = cuer_pos;
        }
    }
}
