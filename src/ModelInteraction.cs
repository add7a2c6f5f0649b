/*
 * Turns touch gestures into the model's local transform: a one-finger drag rotates, a two-finger
 * drag pans, and a pinch scales uniformly. Gesture handlers only change the Ideal* targets, whose
 * setters clamp them. LateUpdate then eases the current zoom, yaw, pitch and offset toward those
 * targets and writes position, rotation and scale. All gestures are ignored while ConTouch reports
 * a blocking state.
 */
using UnityEngine;

public class ModelInteraction : MonoBehaviour  {

	
	public bool allowPinchZoom = true;
	public float initialZoom = 0.8f;
	public float minZoom = 0.3f;
	public float maxZoom = 2.4f;
	public float pinchZoomSensitivity = 0.8f;
	private float zoom;
	public float Zoom { get {return zoom;} }
	/// <summary>
	/// Time before which one-finger rotation is ignored; pinch and two-finger drag push it 0.25 s
	/// ahead, so a one-finger drag right after them does not rotate.
	/// </summary>
	private float nextDragTime;
	private float idealZoom;
	public float IdealZoom {
		get {return idealZoom;}
		// Clamped on set, so with the default limits 3.0 becomes 2.4 and 0.1 becomes 0.3.
		set {idealZoom = Mathf.Clamp(value, minZoom, maxZoom);}
	}
	
	public bool allowDragRotate = true;
	private float yaw;
	public float Yaw { get { return yaw;} }
	private float pitch;
	public float Pitch { get {return pitch;} }
	private float idealYaw;
	private float idealPitch;
	public float minYaw = -75f;
	public float maxYaw = 75f;
    public bool clampYawAngle; //水平方向
	public bool clampPitchAngle = true;
	public float minPitch = -20f;
	public float maxPitch = 10f;
    /// <summary>
    /// Copy of the inspector pitch range taken in Start; OnDrag rewrites minPitch and maxPitch from
    /// it each time.
    /// </summary>
    public Vector2 min_max_Pitch = Vector2.zero;

	public float yawSensitivity = 45f;
	public float pitchSensitivity = 45f;
	public float IdealYaw {
		get {return idealYaw;}
		set {idealYaw = (clampYawAngle) ? Mathf.Clamp(value, minYaw, maxYaw) : value;}
	}
	public float IdealPitch {
		get {return idealPitch;	}
		set {idealPitch = (clampPitchAngle) ? Mathf.Clamp(value, minPitch, maxPitch) : value;}
	}
	
	public bool allowDragMoving =true;
	public float movingSensitivity = 1f;
	private Vector3 moveOffset = Vector3.zero;
	private Vector3 idealMoveOffset = Vector3.zero;
	public Vector3 MoveOffset { get {return moveOffset;} }
	public Vector3 IdealMoveOffset {
		get {return idealMoveOffset;}
		set {idealMoveOffset = value;}
	}
	
	public bool smoothMotion = true;
	public float smoothZoomSpeed = 8f;
	public float smoothRotateSpeed = 8f;
	public float smoothMoveSpeed = 8f;


	// Use this for initialization
	void	Start () {
		Vector3		initialRotation = transform.localEulerAngles;
		Vector3		initialPosition = transform.localPosition;


		// The ideal value is clamped but the current one is not, so an out-of-range initialZoom
		// eases into range over the first frames.
		IdealZoom = zoom = initialZoom;

        IdealYaw = yaw = initialRotation.y;

        // DeltaAngle maps an Euler x of 350 to -10, so the pitch can be clamped against a negative
        // minimum.
        IdealPitch = pitch = Mathf.DeltaAngle(0f, initialRotation.x);

		moveOffset = IdealMoveOffset = initialPosition;

        min_max_Pitch = new Vector2(minPitch, maxPitch);

		Apply();
	}
	
	// Update is called once per frame
	void	Update () {
	}

	void	LateUpdate () {
		Apply();
	}

	void	Apply () {
		if (smoothMotion) {
			// Each frame closes a fraction deltaTime × speed of the remaining gap; at 60 fps and
			// speed 8 that is about 13%.
			zoom = Mathf.Lerp(zoom, IdealZoom, Time.deltaTime * smoothZoomSpeed);
			// Yaw uses plain Lerp, not LerpAngle, so an ideal yaw accumulated past 360 is followed
			// numerically; pitch uses LerpAngle.
			yaw = Mathf.Lerp(yaw, IdealYaw, Time.deltaTime * smoothRotateSpeed);
			pitch = Mathf.LerpAngle(pitch, IdealPitch, Time.deltaTime * smoothRotateSpeed);
			moveOffset = Vector3.Lerp(moveOffset, IdealMoveOffset, Time.deltaTime * smoothMoveSpeed);
		}
		else {
			zoom = IdealZoom;
			yaw = IdealYaw;
			pitch = IdealPitch;
			moveOffset = IdealMoveOffset;
		}

		Vector3 newScale = zoom * Vector3.one;

		transform.localPosition = moveOffset;
		transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
		transform.localScale=newScale;
	}

	public	void	ResetObj () {
		IdealZoom = initialZoom;

			// Wrapping the current yaw into -180..180 lets the eased return to 0 take the short
			// way: 710 becomes -10, so the model turns 10 degrees instead of 710.
			yaw = Mathf.DeltaAngle(0f, yaw);
			IdealYaw = 0f;
			IdealPitch = 0f;
		
		// The offset returns to zero, not to the local position read in Start.
		IdealMoveOffset = Vector3.zero;
	}

    void OnDrag(DragGesture gesture)
    {
        if (ConTouch())
            return;

        if (Time.time < nextDragTime)
            return;

        if (allowDragRotate)
        {
            IdealYaw -= gesture.DeltaMove.x.Centimeters() * yawSensitivity;
            // This reads the eased current yaw. When it faces backwards (for example 180 or -200),
            // vertical drags are inverted and the pitch range is mirrored, so -20..10 becomes
            // -10..20.
            var yaw_temp = Mathf.Abs(yaw % 360);
            if (yaw_temp > 90 && yaw_temp < 270)
            {
                // The limits are swapped before IdealPitch changes because its setter clamps
                // against them.
                minPitch = -min_max_Pitch.y;
                maxPitch = -min_max_Pitch.x;
                IdealPitch -= gesture.DeltaMove.y.Centimeters() * pitchSensitivity;
            }
            else
            {
                minPitch = min_max_Pitch.x;
                maxPitch = min_max_Pitch.y;
                IdealPitch += gesture.DeltaMove.y.Centimeters() * pitchSensitivity;
            }
        }
    }
	void	OnTwoFingerDrag (DragGesture gesture) 
	{
		if(ConTouch())
			return;
		if (allowDragMoving) {
			// Pans only along local X and Y; no gesture changes Z.
			Vector3 offset = (Vector3.right * gesture.DeltaMove.x.Centimeters() + Vector3.up * gesture.DeltaMove.y.Centimeters()) * movingSensitivity;
			IdealMoveOffset+=offset;
			nextDragTime = Time.time + 0.25f;
		}
	}

    void OnPinch(PinchGesture gesture)
    {
        if (ConTouch())
            return;

        if(allowPinchZoom)
        {
            // The pinch delta adds linearly to the scale factor, and the IdealZoom setter clamps
            // the result.
            IdealZoom += gesture.Delta.Centimeters() * pinchZoomSensitivity;
            nextDragTime = Time.time + 0.25f;
        }
    }

    /// <summary>
    /// Returns true to block gestures when isTuoKa is false, or when the share preview, share video
    /// or image page panel is active.
    /// </summary>
    public bool ConTouch()
    {
        if (!StringTable.isTuoKa || UIManagerController.GetInstance.SharePreviewPanel.activeSelf || UIManagerController.GetInstance.ShareVideoPanel.activeSelf || UIManagerController.GetInstance.ImagePagePanel.activeSelf)
            return true;
        else
            return false;
    }
}
