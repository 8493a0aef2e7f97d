/*
 * Moves the main camera in LateUpdate, following the current character with a behaviour chosen
 * each frame from its state: springing, jet pack, editor, or normal following. Each state produces
 * a desired x (xPosTemp), y (actualY) and damping. The camera then eases toward x plus xOffset, a
 * lead proportional to the view width, or in the Editor state is placed at eased targetX and
 * targetY. Zoom changes the orthographic size and recomputes xOffset with it. After every
 * LateUpdate, subscribers of OnCameraTransformChanged receive the camera transform; ParallaxScroll
 * moves its strip from this.
 */
using UnityEngine;
using System.Collections;

public class CameraFollowTarget : MonoBehaviour {
    public enum CameraStates { Following, Spring, Stop, FollowingJetPack, Editor};
    // zoom limits
    public const float ZOOM_MIN = 10f;
    public const float ZOOM_MAX = 30f;
    /// <summary>
    /// Equals ZOOM_MAX minus ZOOM_MIN.
    /// </summary>
    public const float ZOOM_RANGE = 20f;
    /// <summary>
    /// The camera's target
    /// </summary>
    public Transform target;
    public float horDamp = 5f;
    Transform currentTarget;
    CharacterMover currentTargetMover;
    Transform finalPoint;
    public Camera mainCam;
    Vector3 tarPosition;
    public float vertDamp;
    public float targetY;
    private float targetX_;
    public float tarSize;
    float minY;
    float actualY;
    float actualX;
    Vector2 direction = -Vector2.up;
    public float xOffset;
    float transitionOffset;
    public CameraStates _cameraState;
    float width = Screen.width;
    float height = Screen.height;
    public float stoppingDistance;
    
    [HideInInspector]
    public bool overriddenByTutorial;

    public float jumpBeforeGate = 3f;
    private int startrow = 1;
    private int targetrow = 1;
    private int actualrow = 2;
    private float lastY = 2f;
    float damp = 10f;

    float velocity_a = 0f;
    float xPos;
    float xPosTemp;

    Vector2 lastvelocity;
    Rigidbody2D rb;
    public float targetX
    {
        get { return targetX_;}
        set { targetX_ = value; }
    }

    public CameraStates cameraState
    {
        get { return _cameraState; }
        set { _cameraState = value; }
    }

    public class TwoClosestWayPoints
    {
        public WayPoint closestWayPoint;
        public WayPoint secondClosestWayPoint;
        public float ratio;
    }
    float velocityX, velocityY;
    void Awake () {
        width = Screen.width;
        height = Screen.height;
        mainCam = Camera.main;
        minY = transform.position.y;
        tarSize = 12;
        targetY = ZOOM_MIN;
        targetX = transform.position.x;
        mainCam.orthographicSize = tarSize;
        // Lead of 0.4 view widths, since orthographicSize * 2 is the view height and times aspect
        // gives the width: size 12 at 16:9 gives 24 * 1.78 * 0.4 ≈ 17 units ahead of the target.
        xOffset = mainCam.orthographicSize * 2f * mainCam.aspect * 0.4f;        
    }
    void Start()
    {
        finalPoint = LevelManager.Instance.FinalPoint;       
    }

    public void Zoom(float ZoomIn, bool instant = false)
    {
        // Requests outside the limits are pinned, so 40 becomes 30 and 5 becomes 10.
        ZoomIn = Mathf.Clamp(ZoomIn, ZOOM_MIN, ZOOM_MAX);
        if (!instant) StartCoroutine(ZoomLerp(ZoomIn));
        else mainCam.orthographicSize = ZoomIn;
    }
    public float GetActualZoom()
    {
        return mainCam.orthographicSize;
    }

    public float ActualZoom
    {
        get { return mainCam.orthographicSize; }
    }

    IEnumerator ZoomLerp(float targetZoom)
    {
        float i = 0f;
        float startZoom = mainCam.orthographicSize;
        // i grows by real frame time, so the transition takes about one second at any frame rate,
        // and Min(1, i) lands the last frame exactly on targetZoom.
        while (i < 1f)
        {
            i += Time.deltaTime;
            mainCam.orthographicSize = Mathf.Lerp(startZoom, targetZoom, Mathf.Min(1f, i));
            xOffset = mainCam.orthographicSize * 2f * mainCam.aspect * 0.4f;
            yield return null;
        }
    }
    CharacterMover character;
    void LateUpdate()
    {
        // In the Stop state or while a tutorial overrides, the camera stays still, but the change
        // event below still fires.
        if (cameraState != CameraStates.Stop && !overriddenByTutorial)
        {
			if (!target) {
				character = CharacterHandler.Instance.ActualCharacter;
			}
			// On first acquiring a target, xPos and actualY are seeded from the character so
			// smoothing starts there rather than from zero.
			if (character != null && target == null){
                    target = character.transform;
                    xPos = target.position.x;
                    actualY = target.position.y;
                    rb = target.GetComponent<Rigidbody2D>();
            }

			if (target != null || GameStateController.Instance.SceneMode == SceneMode.Edit) 
			{
                if (target != null)
                {
                    if (target != currentTarget)
                    {
                        currentTarget = target;
                        currentTargetMover = target.GetComponent<CharacterMover>();
                    }
                    // Priority order: springing beats jet pack, which beats editor mode; editor
                    // mode applies only while gravity is not inversed.
                    if (currentTargetMover.springing) cameraState = CameraStates.Spring;
                    else if (currentTargetMover.wearingJetpack) cameraState = CameraStates.FollowingJetPack;
                    else if (GameStateController.Instance.SceneMode == SceneMode.Edit && !currentTargetMover.gravityInversed) cameraState = CameraStates.Editor;
                    else cameraState = CameraStates.Following;
                }
                // Without a Rigidbody2D the velocities from earlier frames are kept.
                if (rb)
                {
                    velocityX = rb.velocity.x;
                    velocityY = rb.velocity.y;

                }
				switch(cameraState)
				{
                    case CameraStates.FollowingJetPack:
                        // The jet pack x only advances for positive velocity, predicted one frame
                        // ahead from xPos; moving left leaves it where it is.
                        if (velocityX > 0f)
                        {
                            xPosTemp = xPos + velocityX * Time.deltaTime;
                        }
                        else
                        {
                            xPosTemp = xPos;
                        }
                        actualY = Mathf.Lerp(actualY, target.position.y, Time.deltaTime * 5f);                        
                        break;
                    case CameraStates.Following:
                        damp = 5f;
						xPosTemp = target.position.x;
                        // A vertical speed above 40 units per second snaps y to the body so a fast
                        // fall or launch stays in view; otherwise y steps by grid rows.
                        if (Mathf.Abs(velocityY) > 40f)
                        {
                            actualY = rb.position.y;
                        }
                        else if (currentTargetMover.gravityInversed)
                        {
                            PosCalculation(true);
                        }
                        else
                        {
                            PosCalculation();
                        }

                        break;
					case CameraStates.Spring:
                        actualY = target.position.y;
                        xPosTemp = target.position.x;
                        // SmoothDamp's smooth time is deltaTime * damp, so 1 here follows a bounce
                        // far more tightly than Following's 5.
                        damp = 1f;
						break;
                    case CameraStates.Editor:
                        actualY = Mathf.Lerp(transform.position.y, targetY, Time.deltaTime * vertDamp * 8f);
                        actualX = Mathf.Lerp(transform.position.x, targetX, Time.deltaTime * vertDamp * 8f);
                        break;
				}

				//Final point Calculation
                if (target != null && GameStateController.Instance.SceneMode != SceneMode.Edit)
                {
                    // x advances only while the character is more than 15 units short of the final
                    // point, so scrolling stops near the level end.
                    if (finalPoint.position.x - target.position.x > 15f)
                    {
                        xPos = xPosTemp;
                    }                    

					// Floors the camera height at this fixed value.
					if(actualY < 7.3499994f)
						actualY = 7.3499994f;
				

                    
                    // The velocity field carries SmoothDamp's state between frames; at 60 fps with
                    // damp 5 the smooth time is about 0.083 s.
                    tarPosition = Vector3.SmoothDamp(transform.position, new Vector3(xPos + xOffset, actualY, transform.position.z), ref velocity, Time.deltaTime * damp);
                }
                else
                {
                    // Reached when there is no target or the scene is in edit mode; uses actualX
                    // and actualY from the Editor state directly.
                    tarPosition = new Vector3(actualX, actualY, transform.position.z);
                }
				
                transform.position = tarPosition;
            }
        }


        if (OnCameraTransformChanged != null) OnCameraTransformChanged(transform);
    }



    /// <summary>
    /// Aims y at a grid row rather than the exact height, so small hops don't move the camera.
    /// Upright, with targetrow 3: a character in rows 2 to 5 leaves it at 3, row 6 raises it to 6,
    /// and row 1 drops it to 1. The inverse branch mirrors this, following upward moves quickly and
    /// lagging downward ones by two rows. The int cast truncates toward zero.
    /// </summary>
    void PosCalculation(bool inverse = false)
    {        
		float timeMulti = 0;
        if (!inverse)
        {
            timeMulti = 5f;
            int actualtarget = (int)(target.position.y / LevelManager.GRID_SIZE);
            if (actualtarget < targetrow - 1) targetrow = actualtarget;
            actualrow = (int)(target.position.y / LevelManager.GRID_SIZE);
            if (targetrow + 2 < actualrow) targetrow = actualrow;
            actualY = Mathf.Lerp(actualY, targetrow * LevelManager.GRID_SIZE, Time.deltaTime* timeMulti);
        }
        else
        {
            timeMulti = 5f;
            int actualtarget = (int)(target.position.y / LevelManager.GRID_SIZE);
            if (actualtarget > targetrow + 1) targetrow = actualtarget;
            actualrow = (int)(target.position.y / LevelManager.GRID_SIZE);
            if (targetrow - 2 > actualrow) targetrow = actualrow;
            actualY = Mathf.Lerp(actualY, targetrow * LevelManager.GRID_SIZE, Time.deltaTime * timeMulti);
        }




    }    

    /// <summary>
    /// Slides the camera to 7.5 units left of the final point over about one second, keeping its y
    /// and z; Lerp clamps the last overshooting step to the end position.
    /// </summary>
    IEnumerator SetCameraToFinalPosAndDefaultSize()
    {
        float timer = 0f;

        Vector3 currPos = mainCam.transform.position;
        Vector3 tarPos = new Vector3(finalPoint.position.x - 7.5f, mainCam.transform.position.y, currPos.z);

        while (timer <= 1f)
        {
            timer += Time.deltaTime;

            mainCam.transform.position = Vector3.Lerp(currPos, tarPos, timer);
            yield return null;
        }
    }
    public OnCameraTransformChanged OnCameraTransformChanged;


    Vector3 velocity = Vector3.zero;
}
