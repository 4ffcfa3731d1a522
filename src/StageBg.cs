/*
 * Scrolls four ground sprites along a looped track of five anchor points and fades their colour.
 * Awake links the points into a ring and places each ground on its starting point. Update then
 * advances a scroll state machine and a fade state machine every frame. StartScroll and StopScroll
 * only set flags, and ScrollManager acts on them on later frames. Each scroll segment moves every
 * ground from its start point toward start.next, and at the end of the segment FixGround
 * re-anchors it, so the grounds keep cycling around the ring.
 */
using System;
using UnityEngine;

public class StageBg : MonoBehaviour {
    /// <summary>
    /// The default anchors run from the top (y 412, scale 0.32) to the bottom (y -643, scale
    /// 0.775). A ground grows as it moves down.
    /// </summary>
    [SerializeField]
    public PointTransform pointTransformA = new PointTransform(){ position= new Vector3(0,412,0), scale = new Vector3(0.32f, 0.32f, 0f)};
    [SerializeField]
    public PointTransform pointTransformB = new PointTransform(){ position= new Vector3(0,229,0), scale = new Vector3(0.4f, 0.4f, 0f)};
    [SerializeField]
    public PointTransform pointTransformC = new PointTransform(){ position= new Vector3(0,0,0), scale = new Vector3(0.5f, 0.5f, 0f)};
    [SerializeField]
    public PointTransform pointTransformD = new PointTransform(){ position= new Vector3(0,-286,0), scale = new Vector3(0.622f, 0.622f, 0f)};
    [SerializeField]
    public PointTransform pointTransformE = new PointTransform(){ position= new Vector3(0,-643,0), scale = new Vector3(0.775f, 0.775f, 0f)};

    /// <summary>
    /// This is the time one linear segment takes, counted in Time.deltaTime units.
    /// OneScrollTimeEaseIn sets the length of the first, accelerating segment.
    /// </summary>
    [SerializeField]
    public float OneScrollTime = 1f;
    [SerializeField]
    public float OneScrollTimeEaseIn = 1.5f;
    [SerializeField]
    public float OneScrollTimeEaseOut = 1.5f;

    /// <summary>
    /// Elapsed time in the current segment. It is shared by all four grounds and reset to 0 at each
    /// segment end and state change.
    /// </summary>
    private ScrollState scrollState;
    private float scrollTime;
    /// <summary>
    /// The pending stop request. ScrollManager consumes it and resets it to None when scrolling
    /// ends.
    /// </summary>
    private StopScrollRequest stopScrollRequest;

    private float fadingDuration;
    private float fadingLapseTime;
    private FadingState fadingState;
    private Color fadingSourceColor;
    private Color fadingTargetColor;

    private Ground groundA, groundB, groundC, groundD;
    private Point pointA, pointB, pointC, pointD, pointE;

    public bool isScrolling { get; private set; }

    void Awake() {
        this.scrollState = ScrollState.Idle;
        this.scrollTime = 0f;
        this.isScrolling = false;
        this.stopScrollRequest = StopScrollRequest.None;

        this.fadingDuration = 0f;
        this.fadingLapseTime = 0f;
        this.fadingState = FadingState.Idle;
        this.fadingSourceColor = Color.white;
        this.fadingTargetColor = Color.white;

        this.pointA = new Point() { pointTransform = this.pointTransformA };
        this.pointB = new Point() { pointTransform = this.pointTransformB };
        this.pointC = new Point() { pointTransform = this.pointTransformC };
        this.pointD = new Point() { pointTransform = this.pointTransformD };
        this.pointE = new Point() { pointTransform = this.pointTransformE };

        // The ring closes at E back to A, so next never runs out when a ground is advanced.
        this.pointA.next = this.pointB;
        this.pointB.next = this.pointC;
        this.pointC.next = this.pointD;
        this.pointD.next = this.pointE;
        this.pointE.next = this.pointA;

        // The grounds must be created after the points, because InitializeGround reads the point
        // transforms.
        InitializeGround(out this.groundA, "Ground/A", this.pointA);
        InitializeGround(out this.groundB, "Ground/B", this.pointB);
        InitializeGround(out this.groundC, "Ground/C", this.pointC);
        InitializeGround(out this.groundD, "Ground/D", this.pointD);
    }

    /// <summary>
    /// Expects a child transform at the given path with a "Tex" child that holds a UISprite.
    /// ground.start records the point the ground currently rests on.
    /// </summary>
    void InitializeGround(out Ground ground, string name, Point point) {
         Transform GroundTransform = this.transform.FindChild(name);
        ground = new Ground() { tr = GroundTransform, sprite = GroundTransform.FindChild("Tex").GetComponent<UISprite>(), start = point };
        ground.tr.localPosition = point.pointTransform.position;
        ground.tr.localScale = point.pointTransform.scale;
    }

    void Update() {
        // Scroll runs before fade each frame. The two share nothing except the ground objects.
        ScrollManager();
        FadeColorManager();
    }

    void ScrollManager() {
        // Idle waits for StartScroll. SpeedUp runs one ease-in segment and then hands over to
        // Constant, which repeats linear segments until a stop request arrives.
        switch (this.scrollState) {
            case ScrollState.Idle:
                if (this.isScrolling) {
                    this.scrollState = ScrollState.SpeedUp;
                    this.scrollTime = 0f;
                }
                break;
            case ScrollState.SpeedUp:
                if (ScrollAll(this.OneScrollTimeEaseIn, this.GetValueByTimeEaseIn)) {
                    this.scrollState = ScrollState.Constant;
                    this.scrollTime = 0f;
                }
                break;
            case ScrollState.Constant:
                bool isEnd = ScrollAll(this.OneScrollTime, this.GetValueByTimeLinear);
                // A normal stop waits until a linear segment ends, so the grounds rest exactly on
                // points. A request made during SpeedUp is only acted on once Constant is running.
                if (isEnd && this.stopScrollRequest == StopScrollRequest.Stop) {
                    this.scrollState = ScrollState.Idle;
                    this.scrollTime = 0f;
                    this.isScrolling = false;
                    this.stopScrollRequest = StopScrollRequest.None;
                }
                else if (this.stopScrollRequest == StopScrollRequest.SuddenStop) {
                    this.scrollState = ScrollState.Stop;
                }
                break;
            case ScrollState.SlowDown:
                if (ScrollAll(this.OneScrollTimeEaseOut, this.GetValueByTimeEaseOut)) {
                    this.scrollState = ScrollState.Idle;
                    this.scrollTime = 0f;
                    this.isScrolling = false;
                    this.stopScrollRequest = StopScrollRequest.None;
                }
                break;
            case ScrollState.Stop:
                SuddenStopScrollAll();
                this.scrollState = ScrollState.Idle;
                this.scrollTime = 0f;
                this.isScrolling = false;
                this.stopScrollRequest = StopScrollRequest.None;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only raises the flag; ScrollManager moves from Idle to SpeedUp on the next Update. Calling
    /// it while already scrolling changes nothing.
    /// </summary>
    public void StartScroll() {
        this.isScrolling = true;
    }

    /// <summary>
    /// Ignored when not scrolling, so a stop issued before StartScroll is lost. A later call
    /// overwrites an earlier request.
    /// </summary>
    public void StopScroll(bool isSuddenStop = false) {
        if (this.isScrolling) {
            this.stopScrollRequest = isSuddenStop ? StopScrollRequest.SuddenStop : StopScrollRequest.Stop;
        }
    }

    /// <summary>
    /// Advances the shared segment clock once and then moves all four grounds by it. When the clock
    /// reaches amountTime, each Scroll call fixes its ground instead, and only after all four calls
    /// is the clock reset and true returned. Resetting earlier would leave the later grounds
    /// unfixed.
    /// </summary>
    bool ScrollAll(float amountTime, Func<float, float, float, float, float> GetValueByTime) {
        this.scrollTime += Time.deltaTime;
        this.Scroll(ref this.groundA, amountTime, GetValueByTime);
        this.Scroll(ref this.groundB, amountTime, GetValueByTime);
        this.Scroll(ref this.groundC, amountTime, GetValueByTime);
        this.Scroll(ref this.groundD, amountTime, GetValueByTime);
        if (this.scrollTime >= amountTime) {
            this.scrollTime = 0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// GetValueByTime returns an offset from the start value, so the offset is added to the start
    /// position and scale. In a linear example from A to B at the halfway point, (229 - 412) * 0.5
    /// = -91.5, which gives y 320.5.
    /// </summary>
    void Scroll(ref Ground ground, float amountTime, Func<float, float, float, float, float> GetValueByTime) {
        if (this.scrollTime >= amountTime) {
            FixGround(ref ground);
            return;
        }
        Point startPoint = ground.start;
        Point endPoint = startPoint.next;
        
        float posY = GetValueByTime(this.scrollTime, amountTime, startPoint.pointTransform.position.y, endPoint.pointTransform.position.y);
        ground.tr.localPosition = startPoint.pointTransform.position + new Vector3(0f, posY, 0f);
        
        float scale = GetValueByTime(this.scrollTime, amountTime, startPoint.pointTransform.scale.x, endPoint.pointTransform.scale.x);
        // Only scale.x is interpolated, and the same offset is applied to x and y. z keeps the
        // start point's value.
        ground.tr.localScale = startPoint.pointTransform.scale + new Vector3(scale, scale, 0f);
    }

    void SuddenStopScrollAll() {
        FixGround(ref this.groundA);
        FixGround(ref this.groundB);
        FixGround(ref this.groundC);
        FixGround(ref this.groundD);
    }

    /// <summary>
    /// Re-anchors the ground on start.next. If that point sits lower than its own next, it skips
    /// one more point. With the defaults this happens only for E (y -643 against A at 412), so a
    /// ground wraps from the bottom straight to the top. Updating start makes the next segment
    /// begin from here.
    /// </summary>
    void FixGround(ref Ground ground) {
        Point fixedPoint = ground.start.next;
        if (fixedPoint.pointTransform.position.y < fixedPoint.next.pointTransform.position.y) {
            fixedPoint = fixedPoint.next;
        }
        ground.tr.localPosition = fixedPoint.pointTransform.position;
        ground.tr.localScale    = fixedPoint.pointTransform.scale;
        ground.start = fixedPoint;
    }

    /// <summary>
    /// Returns 0 at time 0 and max - min at amountTime.
    /// </summary>
    float GetValueByTimeLinear(float time, float amountTime, float min, float max) {
        return (max - min) * time / amountTime;
    }

    /// <summary>
    /// sin over 270° to 360°, plus 1, rises from 0 to 1, slowly at first. At the halfway point it
    /// gives sin 315° + 1 ≈ 0.293 of the distance.
    /// </summary>
    float GetValueByTimeEaseIn(float time, float amountTime, float min, float max) {
        return GetValueByTimeEasing(time, amountTime, min, max, 270f, 1f);
    }

    /// <summary>
    /// sin over 0° to 90° rises from 0 to 1, fast at first. At the halfway point it gives about
    /// 0.707.
    /// </summary>
    float GetValueByTimeEaseOut(float time, float amountTime, float min, float max) {
        return GetValueByTimeEasing(time, amountTime, min, max, 0f, 0f);
    }

    /// <summary>
    /// Maps progress time/amountTime onto a quarter sine wave that starts at minDegrees, adds bias,
    /// and scales by max - min. The result is an offset from min.
    /// </summary>
    float GetValueByTimeEasing(float time, float amountTime, float min, float max, float minDegrees, float bias) {
        float radians = (time / amountTime) * 90f + minDegrees;
        float result = Mathf.Sin(radians * Mathf.Deg2Rad) + bias;
        result *= (max - min);
        return result;
    }

//--------
//以下は背景のフェードアウト、フェードインコード
//--------
    void FadeColorManager() {

        // The state returns to Idle on the frame the duration is reached. That frame still applies
        // a colour, and GetFadeColor clamps it to the exact target.
        switch (this.fadingState) {
        case FadingState.Idle:
            break;
        case FadingState.Fading:
            this.fadingLapseTime += Time.deltaTime;
            if (this.fadingLapseTime >= this.fadingDuration){
                this.fadingState = FadingState.Idle;
            }
            SetAllGroundColors(GetFadeColor());
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Takes groundA's current colour as the source for every ground, which relies on
    /// SetAllGroundColors keeping all four equal. Calling again mid-fade restarts from the colour
    /// reached so far.
    /// </summary>
    public void StartFadeColor(float time, Color color) {
        this.fadingState = FadingState.Fading;
        this.fadingLapseTime = 0;
        this.fadingDuration = time;
        this.fadingSourceColor = this.groundA.sprite.color;
        this.fadingTargetColor = color;
    }

    Color GetFadeColor() {
        // This check comes first, so a zero duration returns the target without dividing by zero.
        if (this.fadingLapseTime >= this.fadingDuration) {
            return this.fadingTargetColor;
        }

        // 経過時間のTimeに応じたColorを返します。
        Color result = this.fadingTargetColor - this.fadingSourceColor;
        // Blends each channel as source + (target - source) * rate. For example, white to black at
        // half time gives (0.5, 0.5, 0.5, 1).
        float linearRate = this.fadingLapseTime / fadingDuration;
        result *= new Color(linearRate, linearRate, linearRate, linearRate);
        result += this.fadingSourceColor;
        return result;
    }

    /// <summary>
    /// Sets every ground sprite at once. A running fade overwrites this colour on its next frame.
    /// </summary>
    public void SetAllGroundColors(Color color) {
        this.groundA.sprite.color = color;
        this.groundB.sprite.color = color;
        this.groundC.sprite.color = color;
        this.groundD.sprite.color = color;
    }
}
