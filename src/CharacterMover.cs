/*
 * Drives a 2D runner character by forcing a constant horizontal velocity along runningDirection,
 * capping vertical speed, and turning input into a single grounded jump or, while a jetpack is
 * worn, vertical thrust. Collision and trigger callbacks clear the jump flags, squash the body on
 * landing, kill the character on side hits against platforms, and flip gravity while it overlaps
 * gravity jelly. LateUpdate compares height between frames to decide grounding and to move the
 * camera follow target. Die ends the run: it splashes nearby sprites, reports progress, stores a
 * per-level distance record and destroys the object. Tube suction is a separate path that switches
 * off physics and animates the body and spawned particles toward the tube.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using QRCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Protection;

public class CharacterMover : MonoBehaviour
{
	/// <summary>
	/// Update sets horizontal velocity from the constant 17.5, so this value only gates the stuck
	/// check there. Awake moves it into startSpeed and zeroes it until StartSpeed restores it.
	/// </summary>
	public float speed = 5f;
	/// <summary>
	/// InverseGravity gives this the sign of gravity, and gravityFromTo uses it as the divisor for
	/// the gravity scale.
	/// </summary>
	public float jumpAccSpeed = 10f;
	/// <summary>
	/// Vertical velocity a jump sets. InverseGravity gives it the sign of gravity, so an inverted
	/// jump goes downward.
	/// </summary>
	public float minJump = 3f;
	
	/// <summary>
	/// Vertical speed set on every thrust frame, with the sign of gravity applied in
	/// ApplyJetPackForce.
	/// </summary>
	public float jetPackForce = 15f;
	public float jetPackCompensationFactor = 2f;
	/// <summary>
	/// Gravity scale used while the jetpack is worn, in place of defaultGravityScale.
	/// </summary>
	public float jetPackGravityScale = 0.001f;
		
	/// <summary>
	/// x is the floor the jet emission rate falls to while coasting; y is the ceiling it climbs to
	/// while thrusting.
	/// </summary>
	public Vector2 jetMinMax = new Vector2(0,15f);
    /// <summary>
    /// Per-second change of the emission rate: x while coasting, y while thrusting. At 28 per
    /// second, going from 0 to 15 takes about 0.54 s.
    /// </summary>
    public Vector2 jetSpeedMinMax = new Vector2(24, 28);
	/// <summary>
	/// Captured from the rigidbody in Awake, before anything changes it, and restored on Ground
	/// contact or when the jetpack is removed.
	/// </summary>
	private float defaultGravityScale;
	public bool isGrounded;
	public bool jumping;
	public bool jumped;
	public bool doubleJumped;
	public bool tripleJumped;
	public bool wearingJetpack;
	public bool usingJetpack;
	public bool gravityInversed=false;
	public bool inkMagnet=false;
	public bool coinMagnet=false;
	public bool wearingHelmet=false;
    /// <summary>
    /// True only during the first second after Start (StartImmortal); Die returns at once while it
    /// is set.
    /// </summary>
    private bool immortal = false;
	public bool restart = false;
	public bool canTripleJump;
	/// <summary>
	/// Set for 0.5 s by GrantTemporaryImmortality after the helmet absorbs a death. It blocks Die
	/// unless evenKillWithHelmet is passed.
	/// </summary>
	public bool currentlyInvincible = false;
	
	[Header("Jet Pack Effect")]
    public GameObject jetPackObject;
    public GameObject jetPackParticleObject;
    public ParticleSystem jetPS;
    /// <summary>
    /// Emission module cached in Awake; its rateOverTimeMultiplier ramps up while thrusting and
    /// down while coasting.
    /// </summary>
    private ParticleSystem.EmissionModule jetEm;

	[SerializeField]
	private AudioClip jetPackSound;
	[SerializeField]
	private Vector2 jetPsoundVol;
	[SerializeField]
	private Vector2 jetPsoundPitch;
	
	
	[Space(10)] 
	public GameObject helmet;
	

	
	private Rigidbody2D rBody;
	private Camera mainCam;
	
	/// <summary>
	/// Either +1 or -1. It multiplies the fixed horizontal velocity and signs the stuck check.
	/// </summary>
	public int runningDirection = 1;

	private float jumpStartYPos;
	private float lastGroundedTime;
	private bool lastGroundedTimeWasSet;
	private Vector3 defaultLocalScale;


	public static System.Action onJump = () => {};

	
	private int[] randomDirection = new int[] {20, -20};

	public new Camera camera;
	public CameraFollowTarget cameraTarget;
	private Vector2 touchPos = Vector2.zero;
	public bool justReleased;
	private WaitForSeconds oneSecWait = new WaitForSeconds(1f);
	private WaitForSeconds startWait = new WaitForSeconds(.4f);
	/// <summary>
	/// Appended to the jetpack sound ID.
	/// </summary>
	public int index;
	/// <summary>
	/// Height at which the character last left a surface below it. LateUpdate compares the current
	/// height against it to steer the camera.
	/// </summary>
	public float ungroundedPosY;
	/// <summary>
	/// Doubled on each falling frame and reset to 2 on landing or when height is steady.
	/// </summary>
	private float fall = .2f;
	private WaitForSeconds gravitywait = new WaitForSeconds(.5f);
	public AudioClip deathSound;
	public GameObject deathImage;
	public CircleCollider2D physicalCollider;
	public GameObject splatterTrailObject;
	public LayerMask splatterTrailLMask;
	public GameObject body;
	public GameObject bodyPivot;
	public GameObject bodyScaleObject;
	public ParticleSystem blobTrailParticle;
	[SerializeField]
	  public ParticleSystem collPS;
    private ParticleSystem.EmissionModule collEm;
	private AudioSource audioSource;
	
	[HideInInspector]
	public bool springing = false;

	private CharacterHandler cHandler;

	public bool springActivated;
	public bool antygravityActivated;

	private bool playingJetPackSound;

	private List<IDetectionPoint> alreadyUsedDetectionPoints = new List<IDetectionPoint>();

	public bool inDoubleJumpTrigger=false;
	
    public SpriteRenderer bodySprite;
    /// <summary>
    /// Counts overlapping gravity jelly triggers so gravity is restored only when the last one is
    /// left. Enter A (1), enter B (2), exit A (1, still inverted), exit B (0, restored).
    /// </summary>
    private int gravityEnterCount = 0;
    /// <summary>
    /// Squash and stretch targets for BodyDumping; 1.0 is the resting scale on each axis.
    /// </summary>
    private float maxScaleY = 1.5f;
	private float normalScaleY = 1.0f;
	private float minScaleY = 0.5f;
	
	private float maxScaleX = 1.5f;
	private float normalScaleX = 1.0f;
	private float minScaleX = 0.5f;
	
	/// <summary>
	/// Built when thrust first starts. Die stops the looped sound keyed "JPSound" plus this ID.
	/// </summary>
	private string uniqueJetpackSoundID="";
	private float lifeTime;
	public AnimationCurve groupAlignCurve;
	public float startSpeed = 0;
	private float startJump = 0;

	private bool autotest = false;

	/// <summary>
	/// Time accumulated while the character is not moving along runningDirection.
	/// </summary>
	private float dieCounter;

	/// <summary>
	/// Subscribes to jetpack pickup events from the game state controller; OnDisable removes the
	/// handler.
	/// </summary>
	void OnEnable(){
		GameStateController.Instance.OnJetPackPickUp += JetPackPickedUp;
	}
	
	/// <summary>
	/// Makes Die return for one second after spawn.
	/// </summary>
	IEnumerator StartImmortal(){
		immortal = true;
		yield return oneSecWait;
		immortal = false;
	}

	void OnDisable(){
		// The null check covers the case where the controller instance no longer exists when this
		// component disables.
		if(GameStateController.Instance!=null)
			GameStateController.Instance.OnJetPackPickUp -= JetPackPickedUp;
	}

    /// <summary>
    /// Caches components and defaults before anything changes them. Setting Physics2D.gravity here
    /// is global and affects every 2D body in the scene.
    /// </summary>
    void Awake () {
		cHandler = CharacterHandler.Instance;
		audioSource=GetComponent<AudioSource>();
		rBody = GetComponent <Rigidbody2D>();
		mainCam = Camera.main;
		defaultGravityScale = rBody.gravityScale;
		defaultLocalScale = transform.localScale;
		Physics2D.gravity = new Vector2(0, -9.8f);

		startSpeed = speed;
		speed = 0;
		jetEm = jetPS.emission;
	}

	/// <summary>
	/// Keeps speed at 0 for 0.4 s so the stuck check, which needs speed above 0, cannot kill the
	/// character while it spawns.
	/// </summary>
	IEnumerator StartSpeed(){
		isGrounded = false;
		yield return startWait;
		speed = startSpeed;
		if(collPS!=null)
		collPS.Emit(30);
	}

    /// <summary>
    /// Places the camera target at the player's x plus the camera's xOffset. Its y is the player's
    /// height, floored at 7.3499994: a player at y 3 gives 7.35, and at y 12 gives 12.
    /// </summary>
    void Start () 
	{
        camera = UnityEngine.Camera.main;
        cameraTarget = camera.GetComponent<CameraFollowTarget>();
        Vector3 cameraTransform = cameraTarget.transform.position;
		cameraTransform.x = transform.position.x + cameraTarget.xOffset;
		float playerHeight = transform.position.y;

		if(playerHeight<7.3499994f){
			cameraTransform.y = 7.3499994f;
		}else{
			cameraTransform.y = playerHeight;
		}
        cameraTarget.transform.position = cameraTransform;

		// The god mode flag from the profile starts the character wearing the helmet, which
		// absorbs deaths that Die is allowed to spare.
		wearingHelmet = Profile.Instance.GetPlayerData().godMode;
		
		StartCoroutine(StartSpeed());
		StartCoroutine(StartImmortal());
		startJump = minJump;
	}

	/// <summary>
	/// Gravity scale becomes x divided by y, so (6, 12) gives 0.5. A y of 0 gives an infinite or
	/// NaN float scale.
	/// </summary>
	public void gravityFromTo(Vector2 values)
	{
		minJump = values.x;
		jumpAccSpeed = values.y;
		rBody.gravityScale = values.x / values.y;
	}

	float previusHeight,currentHeight;
	/// <summary>
	/// Height change since the previous LateUpdate decides grounding. Below -0.02 counts as
	/// falling, within ±0.02 as resting, and rising does nothing. This runs only without a jetpack
	/// and with normal gravity.
	/// </summary>
	void LateUpdate () 
	{
		currentHeight = transform.position.y;
		float heightChange = currentHeight - previusHeight;

		if (!wearingJetpack)
		{
			if (!gravityInversed)
			{
				//DÜÞÜYOR
				if (heightChange < -0.02)
				{
					// The camera follows downward only once the character is more than 1.05 below
					// where it left the ground. With fall at 2, the next falling frame makes it 4
					// and lowers targetY by 0.25 plus 4e-7.
					if (ungroundedPosY > transform.position.y + 1.05f && !isGrounded)
					{
						
                        fall *= 2;
						cameraTarget.targetY -= 0.25f + (fall / 10000000);
					}
					isGrounded = false;
				}
				//DÜÞMÜYOR
				else if (heightChange < 0.02 && heightChange > -0.02)

				{
					// On resting below the last takeoff height, the camera target and
					// ungroundedPosY both snap to the new height.
					if (ungroundedPosY > transform.position.y)
					{
						cameraTarget.targetY = transform.position.y;
						ungroundedPosY = transform.position.y;
					}
					isGrounded = true;
					fall = 2;
				}
			}
		}
		else
		{
			// With the jetpack, the camera target recenters whenever the character's screen y is
			// more than about 210 pixels above or below the screen's middle.
			if (camera.WorldToScreenPoint(transform.position).y  >= Screen.height / 2 + 209.99998f||
				camera.WorldToScreenPoint(transform.position).y <= Screen.height / 2 - 209.99998f)
			{
				cameraTarget.targetY = transform.position.y;
			}

		}


		// Stored for the next frame. On the first frame previusHeight is 0, so heightChange equals
		// the current y.
		previusHeight = currentHeight;
	}

	void Update()
	{
		if(GameStateController.Instance.currentGameState == GameState.GameEnded)
			return;
		
		lifeTime+= Time.deltaTime;
		// Kills the character when it is more than 50 units above or 20 units right of the camera.
		if (transform.position.y > camera.transform.position.y + 50 || transform.position.x > camera.transform.position.x + 20)
        {
            Die(true, true);
        }
		// A touch jumps unless a jetpack is worn or pointer 0 is over UI.
		if (Input.touchCount > 0 && InputManager.Instance.inputEnabled && !wearingJetpack && !EventSystem.current.IsPointerOverGameObject(0))
            Jump();

		// While a touch is present with a jetpack, thrust is cleared here. On a frame with a fresh
		// press, the mouse-down check further on sets it again, so thrust is applied on press
		// frames.
		if (Input.touchCount > 0 && InputManager.Instance.inputEnabled && wearingJetpack)
			usingJetpack = false;

		// Kills the character when K is pressed, without evenKillWithHelmet, so a worn helmet
		// still absorbs it.
		if (Input.GetKeyDown(KeyCode.K))
			Die(false, false);

        // Coasting: the emission rate falls, and volume and pitch fall at 3 and 6 per second
        // within their clamp ranges. A volume of 1 with range (0.2, 1) reaches 0.7 after 0.1 s.
        if (wearingJetpack && jetPackObject.gameObject.activeSelf && !usingJetpack)
        {
            if (jetEm.rateOverTimeMultiplier > jetMinMax.x)
                jetEm.rateOverTimeMultiplier -= Time.deltaTime * jetSpeedMinMax.x;
			
			if (audioSource && jetPackSound)
			{
				if (audioSource.clip != jetPackSound)
					audioSource.clip = jetPackSound;

				if (!audioSource.loop)
					audioSource.loop = true;

				if (!audioSource.isPlaying)
					audioSource.Play();

				audioSource.volume = Mathf.Clamp(audioSource.volume - Time.deltaTime * 3, jetPsoundVol.x, jetPsoundVol.y);
				
				audioSource.pitch = Mathf.Clamp(audioSource.pitch - Time.deltaTime * 6, jetPsoundPitch.x, jetPsoundPitch.y);

			}
        }else if(!wearingJetpack)
		{
			
			// The source is stopped and cleared only when it holds the jetpack clip, so other
			// clips on it are left alone.
			if(audioSource.clip == jetPackSound)
			{
				if (audioSource.isPlaying)
				{
					audioSource.Stop();
				}
				audioSource.clip = null;
			}
		}
		
		if (Input.GetMouseButtonDown(0) && InputManager.Instance.inputEnabled && wearingJetpack && !EventSystem.current.IsPointerOverGameObject(0))
		{
            usingJetpack = true;
		}

		// The spring request is handled once and cleared on the same frame.
		if(springActivated){
			CharacterHandler.Instance.springPoint.involvedSpring.SpringCharToTarget(1f,gameObject);
			springActivated = false;
		}

        if (usingJetpack)
        {
			
			if(!playingJetPackSound)
			{
				playingJetPackSound=true;
				// Current second, millisecond and index are concatenated: second 7, millisecond 45
				// and index 2 give "7452".
				uniqueJetpackSoundID = System.DateTime.Now.Second.ToString()+System.DateTime.Now.Millisecond.ToString()+index.ToString();
			}
			
           ApplyJetPackForce();
        }

		// If horizontal velocity in the running direction stays under 0.001 for more than 0.04 s
		// while speed is positive, the character is taken to be stuck against a wall and killed.
		if(rBody.velocity.x*runningDirection<.001f && speed>0){
			dieCounter+=Time.deltaTime;

			if(dieCounter>.04f){
				Die(true, true);
				dieCounter = 0;
			}

		}else if(dieCounter>0){
			dieCounter = 0;
		}
		
		float verticalSpeed = 0f;
		// Caps vertical speed at 140 while keeping its sign, so -200 becomes -140.
		if (Mathf.Abs(rBody.velocity.y) > 140f)
		{
			verticalSpeed = 140f * (rBody.velocity.y / Mathf.Abs(rBody.velocity.y));
		}
		else
		{
			verticalSpeed = rBody.velocity.y;
		}

      
        // Horizontal velocity is overwritten every frame. A blocking contact can bring it near
        // zero before the next frame's stuck check reads it.
        rBody.velocity = new Vector2(runningDirection * 17.5f, verticalSpeed);

	}

    private void OnCollisionEnter2D(Collision2D collision)
    {
       	if(GameStateController.Instance.currentGameState == GameState.GameEnded)
			return;
		var go = collision.gameObject;
		if (go.CompareTag("Platform")  || go.CompareTag("Ground"))
		{
			if (go.CompareTag("Ground"))
			{
				// Ground contact clears the platform reference and restores the gravity scale
				// (jetpack or default) with the sign of gravity.
				platformPoisiton = null;
				
				if (wearingJetpack)
				{
					rBody.gravityScale = jetPackGravityScale * (gravityInversed ? -1 : 1);
				}
				else
				{
					rBody.gravityScale = defaultGravityScale * (gravityInversed ? -1 : 1);
				}
			}
			else
			{
				// A contact normal with |y| of at least 0.5 counts as landing on a top or bottom
				// face. A mostly sideways normal such as (0.9, 0.44) kills the character.
				var normal = collision.GetContact(0).normal;
				if (normal.y >= .5 || normal.y <= -.5) {
					platformPoisiton = collision.transform;
					if(jumped){
						Vector3 newPos = transform.position;
						// Distance is the x offset to the platform's position divided by 8. A
						// platform 4.2 ahead gives 0.525, so speed becomes startSpeed × 1.25, and
						// the character is nudged 0.2 toward that side.
						float distance = (collision.transform.position.x-transform.position.x)/8f;
			
						speed = startSpeed*((2.1f+distance)/2.1f);
						if(distance>0){
							newPos.x += .2f;
						}else{
							newPos.x -= .2f;
						}
						transform.position = newPos;

						SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.characterGroundSplashSound);
					}

				}
				else
				{
					Die(true, true);
				}
			}
			
			
			// The landing squash plays only on the transition from airborne.
			if (!isGrounded)
			{
				StartCoroutine(BodyDumping(true));
			}
			
			isGrounded = true;
			jumping = false;
			
			fall = 2;

		
			// jumping was just cleared, so these checks reduce to the flags themselves.
			if (jumped && !jumping)
			{
				jumped = false;

			}
			if (doubleJumped && !jumping)
			{
				doubleJumped = false;

			}
			if (tripleJumped && !jumping)
			{
				tripleJumped = false;

			}
		}
	}
	
	Transform platformPoisiton;
	/// <summary>
	/// Records the takeoff height only when the surface left is below the character, so leaving a
	/// ceiling does not reset it.
	/// </summary>
	void OnCollisionExit2D(Collision2D collision)
	{
		if(collision.collider.CompareTag("Platform")|| collision.collider.CompareTag("Ground")){
			if(collision.gameObject.transform.position.y<transform.position.y)
				ungroundedPosY = transform.position.y;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("gravityJelly"))
		{
			// Gravity inverts only on the first overlap; further overlaps only raise the count.
			if(!gravityInversed)
			{
				InverseGravity(true);
				SoundManager.Instance.LoopUntilStopped(AudioConfigDatabase.Instance.inJelly,"gravityJelly");
			}
			gravityEnterCount++;
		}
	}
	void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("gravityJelly"))
        {
			gravityEnterCount--;
            if (gravityEnterCount==0)
			{
				InverseGravity(false);
				SoundManager.Instance.StopLoopedSound("gravityJelly");
			}
    
        }
    }

    /// <summary>
    /// Restores normal gravity after the shared half-second wait.
    /// </summary>
    IEnumerator gravityReset()
    {
        yield return gravitywait;
        InverseGravity(false);
    }

	
	/// <summary>
	/// Guards in order: no registered character, spawn immortality, helmet (which grants 0.5 s
	/// invincibility instead of dying), then global or temporary invincibility. Passing
	/// evenKillWithHelmet skips the helmet and temporary invincibility guards only.
	/// </summary>
	public void Die (bool dieWithSoundEffect, bool evenKillWithHelmet, bool shouldSplatter = true)
	{
		if (CharacterHandler.Instance.ActualCharacter != null)
		{
			if (immortal)
				return;
			
			if (wearingHelmet && !evenKillWithHelmet)
			{
				StartCoroutine(GrantTemporaryImmortality());
				return;
			}

			if (PluginManager.invincible || (currentlyInvincible && !evenKillWithHelmet))
				return;

			// Restores normal time scale before the end-of-game flow starts.
			if(Time.timeScale!=1)
				Profile.Instance.TimeScaler(1);
			
			if(shouldSplatter){
				SplashAt(physicalCollider.bounds.center, SplatterObject.SplatterTypes.Simple );
				if(dieWithSoundEffect)
				{
					SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.characterDeathSplashSound);
				}
			}
			
			// Progress is the truncated percentage of the final point's x. At x 45 with the final
			// point at 180, it reports 25.
			GameStateController.Instance.percent = (int) (transform.position.x / LevelManager.Instance.FinalPoint.transform.position.x * 100);
			GameStateController.Instance.OnGameEnding(false);
			
			if(playingJetPackSound)
				SoundManager.Instance.StopLoopedSound("JPSound"+uniqueJetpackSoundID);

			// The record is stored as "x;y;" and only its first field is compared. A missing
			// record reads as "0;0", so any positive x replaces it; a stored "12.5;3;" is beaten
			// only past x 12.5.
			if(float.Parse(ProtectedPlayerPrefs.GetString(LevelManager.Instance.ActualLevel.levelName+"_Record", "0;0").Split(';')[0])<transform.position.x)
			{
				ProtectedPlayerPrefs.SetString(LevelManager.Instance.ActualLevel.levelName+"_Record", transform.position.x+";"+transform.position.y+";");
			}
			
			// Clearing the registered character first makes any later Die call fail the first
			// check.
			CharacterHandler.Instance.ActualCharacter = null;
            Destroy(this.gameObject);
			
			if (LevelManager.Instance.ActualLevel.levelNumber > 0) {
                GameStateController.Instance.currentDie--;
            }
		}

	}
	/// <summary>
	/// Grows the scale by 0.1 per frame for 0.1 s, then destroys the given object.
	/// </summary>
	IEnumerator CharacterDestroy(GameObject go)
	{
		float time = 0;
		while (time < .1f)
		{
			time += Time.deltaTime;
			transform.localScale += new Vector3(.1f, .1f, .1f);
			yield return null;
		}
		Destroy(go);
	}

    public IEnumerator GrantTemporaryImmortality()
    {
		float timer = 0;
		currentlyInvincible = true;
		while(timer<.5f)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		currentlyInvincible = false;
    }
	
	/// <summary>
	/// Finds colliders within radius 7 of the splash point. It uses a random rotation (0 to 359) or
	/// the signed angle from up to the offset from the collider center.
	/// </summary>
	private void SplashAt(Vector3 splashPosition, SplatterObject.SplatterTypes type, bool withRandomRotation = true)
	{
		var nearbyColliders = Physics2D.OverlapCircleAll(splashPosition, 7);
		float deathRotation = 0;
		
		if(withRandomRotation == true)
		{
			deathRotation = Random.Range(0, 360);
		}
		else
		{
			// Vector2.Angle gives 0 to 180, and the cross product's z supplies the sign. An offset
			// of (1, 0) gives 90 with z of -1, so -90.
			deathRotation = Vector2.Angle(Vector3.up, (splashPosition-physicalCollider.bounds.center)) * Mathf.Sign(Vector3.Cross(Vector3.up, (splashPosition-physicalCollider.bounds.center)).z);
		}
		
		var listOfMCs = new List<Collider2D>();
		var listOfStatics = new List<Transform>();

		foreach (var collider in nearbyColliders)
		{
			// Sprite transforms of every collider that is not the player, not a moving collider,
			// not a pickup, and has child sprites are gathered for one static splash.
			if (!collider.CompareTag("Player") && collider.GetComponentsInChildren<SpriteRenderer>().Length > 0
			                                   && !collider.CompareTag("MovingCollider") &&
			                                   collider.GetComponent<GamePlayModifierPickUp>() == null)
			{
				var spriteRenderers = collider.GetComponentsInChildren<SpriteRenderer>();
				for (int i = 0; i < spriteRenderers.Length; i++)
				{
					listOfStatics.Add(spriteRenderers[i].transform);
				}
			}


			// Each moving collider gets its own dynamic splash.
			if (collider.CompareTag("MovingCollider"))
			{
				listOfMCs.Add(collider);
			}
		}

		var splatterC = Color.red;
		splatterC.a = .2f;

		if (listOfStatics.Count >= 0)	
			SplatterHandler.Instance.CreateStaticSplash(listOfStatics, splashPosition, splatterC,
				(int) deathRotation, type);

		foreach (var coll in listOfMCs)
		{
			SplatterHandler.Instance.CreateDynamicSplash(coll.transform, splashPosition, splatterC,
				(int) deathRotation, type);
		}
	}

	/// <summary>
	/// Standard counter-clockwise 2D rotation: (1, 0) rotated by 90 gives about (0, 1).
	/// </summary>
	public static Vector2 Rotate(Vector2 v, float degrees) {
		float sin = Mathf.Sin(degrees*Mathf.Deg2Rad);
		float cos = Mathf.Cos(degrees*Mathf.Deg2Rad);
			
		float tx = v.x;
		float ty = v.y;
		v.x = (cos * tx) - (sin * ty);
		v.y = (sin * tx) + (cos * ty);
		return (v);
	}

private IEnumerator DestroyHelmet()
	{
		helmet.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// The orthographic half-width is orthographicSize times aspect. Size 10 at 1920×1080 gives
	/// about 17.78 horizontally and 10 vertically, and a point exactly on the edge counts as not
	/// visible.
	/// </summary>
	private bool CheckIfVisibleOnCamera()
	{
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		if (Mathf.Abs(transform.position.x - mainCam.transform.position.x) >=
		    mainCam.orthographicSize * 2 * (screenWidth / screenHeight) / 2f)
		{
			return false;
		}

		if (Mathf.Abs(transform.position.y - mainCam.transform.position.y) >= mainCam.orthographicSize)
		{
			return false;
		}

		return true;
	}


	/// <summary>
	/// Squashes (down) or stretches the body for 0.1 s, then returns it to normal over 0.1 s. The
	/// Lerp factor is deltaTime over remaining time, so at 60 fps it starts near 0.17 and reaches
	/// about 1 on the last step, landing on the target.
	/// </summary>
	IEnumerator BodyDumping(bool down=false)
	{
		Vector3 scale = this.bodyScaleObject.transform.localScale;
		float dampUpTime = 0.1f;
		float dampDownTime = 0.1f;
		float normalTime = 0.1f;

		if (down)
		{
			while (dampDownTime > 0)
			{
				scale = bodyScaleObject.transform.localScale;

				scale.y = Mathf.Lerp(scale.y, minScaleY, Time.deltaTime * (1 / (dampDownTime)));
				scale.x = Mathf.Lerp(scale.x, maxScaleX, Time.deltaTime * (1 / (dampDownTime)));

				dampDownTime -= Time.deltaTime;
				bodyScaleObject.transform.localScale = scale;
				yield return null;
			}
		}
		else
		{
			while (dampUpTime > 0)
			{
				scale = bodyScaleObject.transform.localScale;

				scale.y = Mathf.Lerp(scale.y, maxScaleY, Time.deltaTime * (1 / (dampUpTime)));
				scale.x = Mathf.Lerp(scale.x, minScaleX, Time.deltaTime * (1 / (dampUpTime)));

				dampUpTime -= Time.deltaTime;
				bodyScaleObject.transform.localScale = scale;
				yield return null;
			}
		}

		while (normalTime > 0)
		{
			scale = bodyScaleObject.transform.localScale;

			scale.y = Mathf.Lerp(scale.y, normalScaleY, Time.deltaTime * (1 / (normalTime)));
			scale.x = Mathf.Lerp(scale.x, normalScaleX, Time.deltaTime * (1 / (normalTime)));

			normalTime -= Time.deltaTime;
			bodyScaleObject.transform.localScale = scale;
			yield return null;
		}
	}

	
	/// <summary>
	/// A jump needs the character grounded, not already jumped and without a jetpack. It works
	/// while paused only on level 1.
	/// </summary>
	public void Jump()
	{
		if (isGrounded && !jumped && !wearingJetpack)
		{
			if(Time.timeScale>0 || LevelManager.Instance.ActualLevel.levelNumber == 1)
			{
				if (!isGrounded && CharacterHandler.Instance.ActualCharacter.gameObject == gameObject)
				{
					var dict = new Dictionary<string,string>();
					dict.Add("level", LevelManager.Instance.ActualLevel.levelName);
				}

				SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.characterJumpUPSound);
				StartCoroutine(JumpAnim());
				
				jumped = true;
				jumping = true;
				jumpStartYPos = transform.position.y;
				// Sets vertical velocity to minJump, which already carries the sign of gravity.
				rBody.velocity = new Vector2(rBody.velocity.x, minJump );
				isGrounded = false;
				ungroundedPosY = transform.position.y ;

				StartCoroutine(BodyDumping(false));
				// Recenters the camera when the character's screen y is about 210 pixels above the
				// middle or at or below the bottom edge.
				if(camera.WorldToScreenPoint(transform.position).y  >= Screen.height / 2 + 209.99998f||
				camera.WorldToScreenPoint(transform.position).y <=0){
				if(!wearingJetpack)
					cameraTarget.targetY = transform.position.y;
				}
			}
		}
	}

	private void PlaySound()
	{
	}

	/// <summary>
	/// Shows the pack and its particles, raises emission, and raises volume and pitch by 1 and 3
	/// per second within their clamp ranges.
	/// </summary>
	private void ApplyJetPackForce()
	{
		if (!jetPackObject.gameObject.activeSelf)
			jetPackObject.gameObject.SetActive(true);
		
		if (!jetPackParticleObject.gameObject.activeSelf)
			jetPackParticleObject.gameObject.SetActive(true);

        if (jetEm.rateOverTimeMultiplier < jetMinMax.y)
            jetEm.rateOverTimeMultiplier += Time.deltaTime * jetSpeedMinMax.y;
		
		if (audioSource && jetPackSound)
		{
			if (audioSource.clip != jetPackSound)
				audioSource.clip = jetPackSound;

			if (!audioSource.loop)
				audioSource.loop = true;

			if (!audioSource.isPlaying)
				audioSource.Play();

			audioSource.volume = Mathf.Clamp(audioSource.volume + Time.deltaTime, jetPsoundVol.x, jetPsoundVol.y);
				
			audioSource.pitch = Mathf.Clamp(audioSource.pitch + Time.deltaTime*3f, jetPsoundPitch.x, jetPsoundPitch.y);

		}

        // Converting !gravityInversed to 0 or 1, then doubling and subtracting 1, gives +1 for
        // normal gravity and -1 for inverted.
        rBody.velocity = new Vector2(rBody.velocity.x, jetPackForce * ((System.Convert.ToInt32(!gravityInversed) * 2) - 1));
  
	}

	/// <summary>
	/// Wearing the pack swaps in its gravity scale and shows it, with particles hidden until
	/// thrust. Removing it restores gravity, clears thrust and resets ungroundedPosY so fall
	/// tracking starts from here.
	/// </summary>
	public void JetPackPickedUp(bool activate)
	{
		if (activate)
		{
			rBody.gravityScale = jetPackGravityScale * (gravityInversed ? -1 : 1);
			wearingJetpack = true;
			jetPackObject.SetActive(true);
			
			jetPackParticleObject.SetActive(false);
		}
		else
		{
			rBody.gravityScale = defaultGravityScale * (gravityInversed ? -1 : 1);
			wearingJetpack = false;
			usingJetpack = false;
			
			jetPackObject.SetActive(false);

			ungroundedPosY = transform.position.y;
			
		}
	}

	/// <summary>
	/// Detaches the pack from the character and hides it after half a second.
	/// </summary>
	IEnumerator DeactivateJetPack()
	{
		jetPackParticleObject.SetActive(false);
		jetPackObject.transform.parent = null;
		yield return gravitywait;
        jetPackObject.SetActive(false);
	}

    public void InverseGravityRotate (bool inversing)
    {
        if (gravityInversed)
        {
            Quaternion rot;
            rot = Quaternion.Euler(new Vector3(0, 0,180));
        }
        else
        {
            Quaternion rot;
            rot = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }

    /// <summary>
    /// Quaternion.Lerp clamps the final factor above 1, so the rotation ends on the target.
    /// </summary>
    IEnumerator GravityRotate(Quaternion rotation, float duration)
    {
        float timer = 0;
        var originalRotation = transform.rotation;
        while (timer <= duration)
        {
            timer += Time.deltaTime;
            transform.rotation = Quaternion.Lerp(originalRotation,rotation,timer / duration);
            yield return null;
        }
    }
	
	/// <summary>
	/// Abs with a sign makes jump values and gravity scale depend only on the argument. The body
	/// pivot's y scale is negated on every call regardless of the argument, so calls must alternate
	/// to keep the sprite matching gravity.
	/// </summary>
	public void InverseGravity(bool inversing)
	{
		gravityInversed = inversing;
		isGrounded = false;

		int gravitySign = gravityInversed ? -1 : 1;

		minJump = Mathf.Abs(minJump) * gravitySign;
		jumpAccSpeed = Mathf.Abs(jumpAccSpeed) * gravitySign;
		rBody.gravityScale = Mathf.Abs(rBody.gravityScale) * gravitySign;
		Vector3 newJetScale = jetPackObject.transform.localScale;

		newJetScale.y = gravitySign;
		jetPackObject.transform.localScale = newJetScale;
		
		bodyPivot.transform.localScale = new Vector3(bodyPivot.transform.localScale.x, -bodyPivot.transform.localScale.y,1);
		StartCoroutine(gravityFollow());
	}

	/// <summary>
	/// Keeps the camera target on the character's height for one second after a gravity flip.
	/// </summary>
	IEnumerator gravityFollow()
	{
		float i = 0;
		while(i<1){
			cameraTarget.targetY = transform.position.y;
			i+=Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Flips the run direction and mirrors the body horizontally to match.
	/// </summary>
	public void InverseRunningDirection()
	{
		runningDirection = -runningDirection;
		body.transform.localScale = new Vector3(body.transform.localScale.x * (-1), body.transform.localScale.y,
				body.transform.localScale.z);
	}
	
	IEnumerator JumpAnim()
	{
		float timer = 0;
		bool scaledDown = false;
		while (true)
		{
			timer += Time.deltaTime;
			if (!scaledDown)
			{
				if( timer>=.05)
				{
					scaledDown = true;
					timer = 0;
				}
			}
			else
			{
				if(timer>=.05)
				{
					yield break;
				}
			}
			yield return null;
		}
	}
	

	/// <summary>
	/// Turning off simulation and zeroing velocity leave the body where the animation places it.
	/// The body animation then runs for 0.15 s.
	/// </summary>
	public void SimulateSuck(Vector3 tubeStartPosition, Vector3 tubeEndPosition)
	{
		var rBody = GetComponent<Rigidbody2D>();
		rBody.simulated = false;
		rBody.velocity = Vector2.zero;
		rBody.isKinematic = true;
		
		blobTrailParticle.Stop();
		
		TubeSuckCamera.Instance.tubeSuckCamera.gameObject.SetActive(true);

		StartCoroutine(SuckCharacterToTubeStart(tubeStartPosition, tubeEndPosition, 0.15f));


	}

	/// <summary>
	/// Duration is suckInTime randomized by ±10%. Position follows tubeSuckCurve from start to end,
	/// with horizontal and vertical sine sway of amplitude 2, each with a random phase.
	/// </summary>
	IEnumerator MoveSuckParticle(GameObject suckParticle, Vector3 startPosition, Vector3 endPosition)
	{
		var timer = 0f;
		var suckInTime = ConfigDatabase.Instance.suckInTime;

		suckInTime *= Random.Range(.9f, 1.1f);

		var suckParticleScaleMultiplier = Random.Range(1f, 3f);

		var sinOffset = Random.Range(0, 1f);
		var sinOffset2 = Random.Range(0, 1f);
		
		suckParticle.transform.localScale *= suckParticleScaleMultiplier;
		var suckParticleDefLocalScale = suckParticle.transform.localScale;

		
		var offsetHeight = 2f;

		var horizontalScaleRandomness = Random.Range(1.5f, 2f);

		while (timer <= suckInTime)
		{
			var locationLerp = ConfigDatabase.Instance.tubeSuckCurve.Evaluate(timer / suckInTime);
			var offsetSinDirection = Mathf.Sin(Mathf.Repeat(timer / suckInTime + sinOffset, 1) * 360 * Mathf.Deg2Rad) * offsetHeight;
			suckParticle.transform.position = Vector3.Lerp(startPosition, endPosition, locationLerp);
			var offsetSinDirection2 = Mathf.Sin(Mathf.Repeat(timer / suckInTime + sinOffset2, 1) * 360 * Mathf.Deg2Rad) * 2f;
			suckParticle.transform.position += new Vector3(offsetSinDirection2, 0, 0);
			// Width grows toward the random factor and height shrinks by it as suckingCurve falls,
			// then the whole scale is multiplied by the curve. With factor 2 at curve 0.5, width
			// is 1.5w × 0.5 = 0.75w and height is 0.75h × 0.5 = 0.375h.
			var widthScaleLerp = Mathf.Lerp(suckParticleDefLocalScale.x, suckParticleDefLocalScale.x * horizontalScaleRandomness, 1 - ConfigDatabase.Instance.suckingCurve.Evaluate(timer / suckInTime));
			var heigthScaleLerp = Mathf.Lerp(suckParticleDefLocalScale.y, suckParticleDefLocalScale.y * 1 / horizontalScaleRandomness, 1 - ConfigDatabase.Instance.suckingCurve.Evaluate(timer / suckInTime));
			suckParticle.transform.localScale = new Vector3(widthScaleLerp,heigthScaleLerp, suckParticleDefLocalScale.z);
			suckParticle.transform.localScale *= ConfigDatabase.Instance.suckingCurve.Evaluate(timer / suckInTime);
			suckParticle.transform.position += Vector3.up * offsetSinDirection;
			timer += Time.deltaTime;
			yield return null;
		}
	}


	/// <summary>
	/// Moves the body to the tube mouth while stretching it to 1.2× width and 0.8× height along
	/// suckingGrowCurve.
	/// </summary>
	IEnumerator SuckCharacterToTubeStart(Vector3 tubeMouthPosition, Vector3 tubeEndPosition, float characterSuckTime)
	{
		var timer = 0f;
		var bodyScaleObjectdef = bodyScaleObject.transform.position;
		var bodyScaleDefScale = bodyScaleObject.transform.localScale;
		while (timer <= characterSuckTime)
		{
			timer += Time.deltaTime;
			bodyScaleObject.transform.position = Vector3.Lerp(bodyScaleObjectdef, tubeMouthPosition,
				ConfigDatabase.Instance.suckingGrowCurve.Evaluate(timer / characterSuckTime));
			bodyScaleObject.transform.localScale = Vector3.Lerp(bodyScaleDefScale,
				new Vector3(bodyScaleDefScale.x * 1.2f, bodyScaleDefScale.y * .8f, bodyScaleDefScale.z),
				ConfigDatabase.Instance.suckingGrowCurve.Evaluate(timer / characterSuckTime));
			
			yield return new WaitForEndOfFrame();

		}

		// The body is hidden by zero scale, then the configured number of particles, parented to
		// the character, fly from its position to the tube end.
		bodyScaleObject.transform.localScale = Vector3.zero;
		
		for (int i = 0; i < ConfigDatabase.Instance.numberOfSuckParticles; i++)
		{
			var suckParticle = Instantiate(ConfigDatabase.Instance.suckParticle, bodyScaleObject.transform.position,
				Quaternion.identity, transform);
			StartCoroutine(MoveSuckParticle(suckParticle, bodyScaleObject.transform.position, tubeEndPosition));
		}
	}
}
