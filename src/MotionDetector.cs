/*
 * Tracks one finger drag at a time from EasyTouch start, down and up events, turning each screen
 * position into a world point through UIManager.Camera. A drag counts only if it starts strictly
 * inside the rectangle given to SetTouchArea, and only after EnableMotion has been called.
 * m_TouchState links the three handlers: start sets TOUCH, and down and up do nothing unless it is
 * TOUCH. Each down event keeps the last two step displacements. On release the class sets
 * Direction from the start and end points, then calls the registered action if the last two steps
 * differ by more than FLICK_DECISION_NUM.
 */
using UnityEngine;

public class MotionDetector : MonoBehaviour
{
	/// <summary>
	/// NEVER_TOUCH is the default value, and only a start inside the area leaves it. A later start
	/// outside the area moves TOUCH to NOT_TOUCH but leaves NEVER_TOUCH as it is.
	/// </summary>
	public enum TouchState
	{
		NEVER_TOUCH = 0x0,
		NOT_TOUCH   = 0x1,
		TOUCH       = 0x2
	}
	
	public enum MotionDirection
	{
		NONE = 0x0,
		RIGHT,
		LEFT,
		UP,
		DOWN
	}
	
	/// <summary>
	/// width and height are computed once in the constructor, so they go stale if the bounds fields
	/// are changed afterwards.
	/// </summary>
	protected struct TouchArea
	{
		public float xMin;
		public float xMax;
		public float yMin;
		public float yMax;
		
		public float width;
		public float height;
		
		public TouchArea (float _xMin, float _yMin, float _xMax ,float _yMax)
		{
			xMin = _xMin;
			yMin = _yMin;
			xMax = _xMax;
			yMax = _yMax;
			width  = xMax - xMin;
			height = yMax - yMin;
		}
		
	}
	
	/// <summary>
	/// Holds the x/y displacement of the latest step and of the step before it, which is what
	/// CalcAcceleration compares.
	/// </summary>
	protected struct TouchDistance
	{
		public float NowDistanceX;
		public float OldDistanceX;
		public float NowDistanceY;
		public float OldDistanceY;
	}
	
	/// <summary>
	/// Measured in world units against the magnitude of m_Acceleration in On_TouchUp; it must be
	/// exceeded, not merely equalled.
	/// </summary>
	public const float FLICK_DECISION_NUM = 0.015f;
	
	[SerializeField]
	private MotionDirection m_Direction;
	
	public MotionDirection Direction { get{ return m_Direction;}}
	
	[SerializeField]
	private MotionDirection m_X_axisDirection;
	
	/// <summary>
	/// The serialized field can hold any value set in the inspector, so this getter passes through
	/// only RIGHT or LEFT and reports NONE for anything else.
	/// </summary>
	public MotionDirection X_axisDirection {
		get {
			if (m_X_axisDirection == MotionDirection.RIGHT ||
			    m_X_axisDirection == MotionDirection.LEFT) {
				
				return m_X_axisDirection;
			}
			return MotionDirection.NONE;
		}
	}
	
	[SerializeField]
	private MotionDirection m_Y_axisDirection;
	
	public MotionDirection Y_axisDirection {
		get {
			if (m_Y_axisDirection == MotionDirection.UP ||
			    m_Y_axisDirection == MotionDirection.DOWN) {
				
				return m_Y_axisDirection;
			}
			return MotionDirection.NONE;
		}
	}
	
	/// <summary>
	/// Not a true acceleration: it is the change between the two most recent step displacements,
	/// one per event.
	/// </summary>
	[SerializeField]
	protected Vector2 m_Acceleration = new Vector2 (0f,0f);

	#region Protected Attribute
	protected TouchArea         m_TouchArea;
	protected TouchDistance     m_Dictance;
	protected TouchState        m_TouchState { get; private set;}
	protected Vector3 			m_FingerWorldPosition;
	protected Vector2           touchStart  = new Vector2(0f,0f);
	protected Vector2           touchDown   = new Vector2(0f,0f);
	protected Vector2           touchEnd    = new Vector2(0f,0f);
	/// <summary>
	/// Per-axis running extremes of the drag points, built with Vector2.Max/Min. The max starts
	/// again from zero at each touch start.
	/// </summary>
	protected Vector2 	        m_MaxDistance = new Vector2(0f, 0f);
	protected Vector2 	        m_MinDistance = new Vector2(0f, 0f);
	#endregion Protected Attribute
	
	private System.Action m_FlickAction;
	
	/// <summary>
	/// Only one action is kept: a new call replaces the earlier one, and passing null stops flick
	/// callbacks.
	/// </summary>
	public void RegisterFlickAction (System.Action _action)
	{
		m_FlickAction = _action;
	}

	/// <summary>
	/// Starts false, so every handler returns early until EnableMotion is called.
	/// </summary>
	private bool m_CanTouch;
	
	/// <summary>
	/// Example: previous step (0.02, 0) and latest step (0.05, 0) give (0.03, 0). Its magnitude,
	/// 0.03, is above 0.015, so a release here counts as a flick.
	/// </summary>
	private void CalcAcceleration()
	{
		m_Acceleration.x = m_Dictance.NowDistanceX - m_Dictance.OldDistanceX;
		m_Acceleration.y = m_Dictance.NowDistanceY - m_Dictance.OldDistanceY;
	}

	/// <summary>
	/// Uses strict comparisons, so points on the border are outside. Until SetTouchArea runs, every
	/// bound is zero and no point passes.
	/// </summary>
	private bool IsInsideArea (Vector3 _position)
	{
		if (m_TouchArea.yMax > _position.y &&
		    m_TouchArea.yMin < _position.y &&
		    m_TouchArea.xMax > _position.x &&
		    m_TouchArea.xMin < _position.x) {

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Atan2 gives an angle in (-π, π], and the four branches cover that whole range. At exactly
	/// -π/4 the RIGHT branch is tested first and wins. Example: from (0,0) to (1,2) the angle is
	/// about 1.107, which falls in [π/4, 3π/4), so the result is UP.
	/// </summary>
	private void DecisionDirecton (Vector2 _to ,Vector2 _from)
	{
		float rad = Mathf.Atan2 (_to.y - _from.y  ,_to.x - _from.x);
		
		if (rad >= -1 * Mathf.PI / 4 &&
		    rad <       Mathf.PI / 4) {
			
			m_Direction = MotionDirection.RIGHT;
			
		} else if (rad >= Mathf.PI / 4 &&
		           rad <  Mathf.PI * 3 / 4) {
			
			m_Direction = MotionDirection.UP;
			
		} else if (rad >=  Mathf.PI * 3 / 4 ||
		           rad <  -1 * Mathf.PI * 3 / 4) {
			
			m_Direction = MotionDirection.LEFT;
			
		} else if (rad >= -1 * Mathf.PI * 3 / 4 &&
		           rad <= -1 * Mathf.PI / 4 ) {
			
			m_Direction = MotionDirection.DOWN;
		}

		// Both axis directions are set even for a diagonal swipe. In the example the angle 1.107
		// is below π/2, so X is RIGHT. When the start and end points are the same, Atan2 returns
		// 0, giving RIGHT with Y DOWN.
		switch (m_Direction) {
			
		case MotionDirection.RIGHT:
			m_X_axisDirection = MotionDirection.RIGHT;
			m_Y_axisDirection = rad > 0 ? MotionDirection.UP : MotionDirection.DOWN;
			break;
			
		case MotionDirection.UP:
			m_X_axisDirection = rad > Mathf.PI / 2 ? MotionDirection.LEFT : MotionDirection.RIGHT;
			m_Y_axisDirection = MotionDirection.UP;
			break;
			
		case MotionDirection.LEFT:
			m_X_axisDirection = MotionDirection.LEFT;
			m_Y_axisDirection = rad > 0 ? MotionDirection.UP : MotionDirection.DOWN;
			break;
			
		case MotionDirection.DOWN:
			m_X_axisDirection = rad > -1 * Mathf.PI / 2 ? MotionDirection.RIGHT : MotionDirection.LEFT;
			m_Y_axisDirection = MotionDirection.DOWN;
			break;
		}
	}

	public void SetTouchArea (float _xMin, float _yMin, float _xMax ,float _yMax)
	{
		m_TouchArea = new TouchArea (_xMin, _yMin, _xMax, _yMax);
	}
	
	/// <summary>
	/// Uses the collider's world-space bounds and ignores z, so the area is the box's x/y
	/// footprint.
	/// </summary>
	public void SetTouchArea (BoxCollider _collider)
	{
		Vector3 max = _collider.bounds.max;
		Vector3 min = _collider.bounds.min;
		
		m_TouchArea = new TouchArea (min.x, min.y, max.x, max.y);
	}
	
	/// <summary>
	/// Moves the current step into the old slot before storing the new one, so CalcAcceleration
	/// always compares two consecutive steps.
	/// </summary>
	private void SetDistance (Vector2 _newPoint, Vector2 _oldPoint)
	{
		m_Dictance.OldDistanceX = m_Dictance.NowDistanceX;
		m_Dictance.OldDistanceY = m_Dictance.NowDistanceY;
		m_Dictance.NowDistanceX = _newPoint.x - _oldPoint.x;
		m_Dictance.NowDistanceY = _newPoint.y - _oldPoint.y;
	}

	public virtual void EnableMotion()
	{
		m_CanTouch = true;
	}

	public virtual void DesableMotion ()
	{
		m_CanTouch = false;
	}

	private void setDelegate(){
		EasyTouch.On_TouchStart   += On_TouchStart;
		EasyTouch.On_TouchDown    += On_TouchDown;
		EasyTouch.On_TouchUp      += On_TouchUp;
	}

	private void deleteDelegate(){
		EasyTouch.On_TouchStart   -= On_TouchStart;
		EasyTouch.On_TouchDown    -= On_TouchDown;
		EasyTouch.On_TouchUp      -= On_TouchUp;
	}

	/// <summary>
	/// OnDisable and OnDestroy both unsubscribe. Removing a handler that is no longer subscribed
	/// leaves the event unchanged.
	/// </summary>
	void OnEnable(){ setDelegate(); }
	void OnDisable(){ deleteDelegate(); }
	void OnDestroy(){ deleteDelegate(); }

	protected virtual void On_TouchStart (Gesture gesture)
	{
		if (!m_CanTouch) {
			return;
		}

		m_FingerWorldPosition = UIManager.Camera.ScreenToWorldPoint (gesture.position);
		
		if (IsInsideArea (m_FingerWorldPosition)) {
			
			touchStart.x                = m_FingerWorldPosition.x;
			touchStart.y                = m_FingerWorldPosition.y;
			m_MaxDistance.Set (0f,0f);
			touchDown          = touchStart;
			// Clearing both stored steps means the first down event compares its step against
			// zero.
			m_Dictance         = new TouchDistance ();
			m_Acceleration.Set (0f,0f);
			m_TouchState       = TouchState.TOUCH;
			
		} else {
			
			// Keeps the initial state until a touch has landed inside the area at least once.
			if (TouchState.NEVER_TOUCH == m_TouchState) {
				return;
			}
			
			m_TouchState       = TouchState.NOT_TOUCH;
		}
	}
	
	protected virtual void On_TouchDown (Gesture gesture)
	{
		if (!m_CanTouch) {
			return;
		}

		if (m_TouchState != TouchState.TOUCH) {
			return;
		}
		
		m_FingerWorldPosition = UIManager.Camera.ScreenToWorldPoint (gesture.position);
		
		// The previous point is copied before touchDown is overwritten, because SetDistance needs
		// both points.
		Vector2 tmpPoint = touchDown;
		
		touchDown.x      = m_FingerWorldPosition.x;
		touchDown.y      = m_FingerWorldPosition.y;
		
		SetDistance (touchDown,tmpPoint);
		
		m_MaxDistance    = Vector2.Max (m_MaxDistance, touchDown);
		m_MinDistance    = Vector2.Min (m_MinDistance, touchDown);
		
		CalcAcceleration ();
	}

	protected virtual void On_TouchUp (Gesture gesture)
	{
		if (!m_CanTouch) {
			return;
		}

		if (m_TouchState != TouchState.TOUCH) {
			return;
		}
		
		m_FingerWorldPosition = UIManager.Camera.ScreenToWorldPoint (gesture.position);
		
		touchEnd.x = m_FingerWorldPosition.x;
		touchEnd.y = m_FingerWorldPosition.y;
		
		// The flick test uses only the last segment, from the previous TouchDown to release; the
		// direction is that of the whole swipe from touchStart.
		SetDistance (touchEnd, touchDown);
		
		CalcAcceleration ();
		DecisionDirecton (touchEnd, touchStart);

		// The state is reset and Direction is updated before the callback runs, so the callback
		// sees a finished gesture.
		m_TouchState = TouchState.NOT_TOUCH;
		
		if( null != m_FlickAction && FLICK_DECISION_NUM < m_Acceleration.magnitude ){
			m_FlickAction();
		}
	}
}
