/*
 * Controls one enemy motorbike through a timed state machine: it enters, weaves randomly, lines up
 * on a target band to throw one of its two grenades, and leaves once both are gone. Update runs
 * the current state once per frame, using the prevState comparison to do one-time setup on the
 * first frame of each state. While the bike is alive, Update then calls TurnControl,
 * MaintainSpeed, Rotation and Tracks in that order: rotateTarget drives rotateCurrent, which
 * drives direction, and speed drives engine pitch and track spacing. Spawn resets all state for
 * reuse, Damage can push the bike into wobble or dead, and UnSpawn hides the rider.
 */
using UnityEngine;
using System;

public class EnemyBike : EnemyBase 
{
	/// <summary>
	/// Values start at 1, and the order matters only for readability; states are changed by direct
	/// assignment, never by arithmetic on the enum.
	/// </summary>
	public enum BikeState { enter = 1, avoid, startTargeting, throwGrenade, wobble, exit, dead }

	public GameObject rider;
	private float engineVolume;
	public AudioSource audioEngine;
	public ParticleSystem smokingSmallParticle;
	public ParticleSystem destroyedBikeParticle;
	
	// movement vars
	public BikeState currentState = BikeState.enter;
	/// <summary>
	/// Holds the last state whose one-time setup has run. Setting currentState to a new value makes
	/// the next Update run that state's setup block.
	/// </summary>
	private BikeState prevState = BikeState.enter;
    protected bool isExit = false;
	private bool isSpeedCruiseSet = false;
	/// <summary>
	/// Cruise speed picked at random while the bike is in the middle band of the screen. It is only
	/// valid while isSpeedCruiseSet is true.
	/// </summary>
	private float speedCruiseCurrent;
	
	// rotation vars
	private float rotateChangeCounter;
	/// <summary>
	/// Heading in degrees, where 0 is straight up and positive values lean toward +x. Rotation
	/// moves it toward rotateTarget, and both are kept within plus or minus rotateClamp.
	/// </summary>
	public float rotateCurrent = 0f;
	public float rotateTarget = 0f;
	
	// model
	protected Animator bodyAnimator;

	// anim
	public GameObject tire;
	protected Animator tireAnimator;
    protected Renderer tireRenderer;
	protected bool isCurrentlyLookingLeft = false;
	
	// grenade
	protected bool isGrenadeReadyToThrow = false;
	protected bool isGrenadeThrowingLeft = true;
	/// <summary>
	/// Both availability flags are set true in Spawn and cleared one by one in throwGrenade. When
	/// both are false, startTargeting and throwGrenade send the bike to exit.
	/// </summary>
	protected bool isGrenadeLeftAvailable = false;
	protected bool isGrenadeRightAvailable = false;
	public GameObject grenadeLeft;
	protected Renderer grenadeLeftRenderer;
	public GameObject grenadeRight;
	protected Renderer grenadeRightRenderer;
	
	// wobble vars
	protected BikeState wobblePrevState = BikeState.avoid;
	protected bool isWobbleLeft = false;
	/// <summary>
	/// x is the lower bound and y the upper bound, in degrees, that Rotation swings rotateCurrent
	/// between during a wobble.
	/// </summary>
	protected Vector2 wobbleRange = Vector2.zero;

	// speed vars
	public float stateCounter;
	private float enginePitch = 0.8f;
	public float speedMax = 45f;
	public float speedMin = 20f;
	public float speedIncreaseRate = 30f;
	public float speedCruise = 25f;
	public float speedCruiseCounter = 2f;
	/// <summary>
	/// Distance, measured as speed times seconds, between consecutive tire tracks.
	/// </summary>
	public float trackInterval = 0.25f;
	public float trackIntervalCounter = 0.25f;
	
	// rotate speed
	public float rotateSpeed = 5f;
	/// <summary>
	/// Limit on heading in degrees, used by Spawn, TurnControl and the wobble bounds.
	/// </summary>
	private float rotateClamp = 45f;

	
	protected override void Awake()
	{
		base.Awake();
		
		bodyAnimator = GetComponent<Animator>();
		tireAnimator = tire.GetComponent<Animator>();
        tireRenderer = tire.GetComponent<Renderer>();
		grenadeLeftRenderer = grenadeLeft.GetComponent<Renderer>();
		grenadeRightRenderer = grenadeRight.GetComponent<Renderer>();
		
		// The field is replaced with a fresh copy of the prefab. The copy is parented to
		// EnemyManager rather than the bike, so it can move freely once Damage launches it.
		rider = (GameObject)GameObject.Instantiate(rider);
		rider.transform.SetParent(EnemyManager.Instance.transform);
		rider.SetActive(false);
		
		// The particle copies are children of the bike so they follow it. They are stopped here so
		// nothing plays until Damage starts them.
		destroyedBikeParticle = (ParticleSystem)ParticleSystem.Instantiate(destroyedBikeParticle);
		destroyedBikeParticle.transform.parent = transform;
		destroyedBikeParticle.transform.position = transform.position;
		destroyedBikeParticle.Stop();
		
		smokingSmallParticle = (ParticleSystem)ParticleSystem.Instantiate(smokingSmallParticle);
		smokingSmallParticle.transform.parent = transform;
		smokingSmallParticle.transform.position = transform.position;
		smokingSmallParticle.Stop();
	}

	
	// ============================================================================
	// MAIN
	// ============================================================================
	
	protected override void Update()
	{
		// STATE MACHINE
		switch(currentState)
		{
		// Spawn sets the counter to 0.25–0.75 s. Until it runs out, the bike keeps the speed and
		// heading that Spawn gave it.
		case BikeState.enter:
			
			stateCounter -= Time.deltaTime;
			if(stateCounter < 0f)
			{
				currentState = BikeState.avoid;
			}
			break;
			
		case BikeState.avoid:
			
			if(currentState != prevState)	// first run through
			{
				prevState = currentState;
				stateCounter = UnityEngine.Random.Range(2.5f,5f);
			}
			
			stateCounter -= Time.deltaTime;
			if(stateCounter < 0f)
			{
				currentState = BikeState.startTargeting;
			}
			break;
			
		// The bike steers so that the chosen grenade's side lines up with a target band. The throw
		// happens only when the bike is inside that band and the random delay has run out.
		case BikeState.startTargeting:
			
			if(currentState != prevState)	// first run through
			{
				prevState = currentState;
				isGrenadeReadyToThrow = false;
				stateCounter = UnityEngine.Random.Range(1f,4f);
				
				// if neither grenade is available, then exit
				if(isGrenadeLeftAvailable == false && isGrenadeRightAvailable == false)
				{
					currentState = BikeState.exit;
					// This break leaves the whole switch, so the positioning code below is skipped
					// on this frame.
					break;
				}
				// choose which grenade to throw
				else if(UnityEngine.Random.Range(0,1) == 0)
				{
					if(isGrenadeLeftAvailable)
					{
						isGrenadeThrowingLeft = true;
					}
					else if(isGrenadeRightAvailable)
					{
						isGrenadeThrowingLeft = false;
					}
				}
				else
				{
					if(isGrenadeRightAvailable){
						isGrenadeThrowingLeft = false;
					}
					else if(isGrenadeLeftAvailable)
					{
						isGrenadeThrowingLeft = true;
					}
				}

				// look left or right
				if(this.transform.position.x < 0f)
				{
					bodyAnimator.SetTrigger("LookRight");
					isCurrentlyLookingLeft = false;
				}
				else
				{
					bodyAnimator.SetTrigger("LookLeft");
					isCurrentlyLookingLeft = true;
				}
			}
			
			// When throwing left, the target band is x between 1.5 and 2.5. At x = -1, the heading
			// becomes 45, which moves the bike toward +x; past 2.5 it becomes -45 to come back.
			// Throwing right mirrors this, using the band from -2.5 to -1.5.
			if(isGrenadeThrowingLeft)
			{
				if(this.transform.position.x < 0f)
				{
					rotateTarget = 45f;
				}
				else if(this.transform.position.x < 1.5f)
				{
					rotateTarget = 45f;
				}
				else if(this.transform.position.x > 2.5f)
				{
					rotateTarget = -45f;
				}
				else
				{
					rotateTarget = 0f;
					
					if(isGrenadeReadyToThrow)
					{
						currentState = BikeState.throwGrenade;
					}
				}
			}
			else
			{
				if(this.transform.position.x > 0f)
				{
					rotateTarget = -45f;
				}
				else if(this.transform.position.x > -1.5f)
				{
					rotateTarget = -45f;
				}
				else if(this.transform.position.x < -2.5f)
				{
					rotateTarget = 45f;
				}
				else
				{
					rotateTarget = 0f;
					
					if(isGrenadeReadyToThrow)
					{
						currentState = BikeState.throwGrenade;
					}
				}
			}
			
			// look back and forth
			if(this.transform.position.x < 0f)
			{
				if(isCurrentlyLookingLeft)
				{
					isCurrentlyLookingLeft = false;
					bodyAnimator.SetTrigger("LookRight");
				}
			}
			else
			{
				if(!isCurrentlyLookingLeft)
				{
					isCurrentlyLookingLeft = true;
					bodyAnimator.SetTrigger("LookLeft");
				}
			}
			
			if(!isGrenadeReadyToThrow)
			{
				stateCounter -= Time.deltaTime;
				if(stateCounter < 0f)
				{
					isGrenadeReadyToThrow = true;
				}
			}
			break;
			
		// This state lasts exactly one frame. The setup block always runs, because the state was
		// just entered, and the state is switched away below.
		case BikeState.throwGrenade:
			
			Vector3 spawnPos = transform.position;
			
			// run on each var on state enter
			if(currentState != prevState)	
			{
				prevState = currentState;
				// The avoid and exit states both reload stateCounter on entry, so this value is
				// replaced on the next frame.
				stateCounter = UnityEngine.Random.Range(2f,5f);

				// side that the grenade is thrown
				if(isGrenadeThrowingLeft)
				{
					spawnPos += grenadeLeft.transform.localPosition;
					grenadeLeft.SetActive(false);
					isGrenadeLeftAvailable = false;
				}
				else
				{
					spawnPos += grenadeRight.transform.localPosition;
					grenadeRight.SetActive(false);
					isGrenadeRightAvailable = false;
				}
			}
			
			// If one grenade is left, the bike goes back to avoid and later repeats the targeting
			// cycle. After the second throw, it exits.
			if(isGrenadeLeftAvailable == false && isGrenadeRightAvailable == false)
			{
				currentState = BikeState.exit;
			}
			else
			{
				currentState = BikeState.avoid;
			}
				
			// The grenade aims down and sideways, offset by the scroll speed. With
			// scrollSpeedBase.x = 0 and spawnPos.x = 2, dir = (-2, -1), which normalizes to about
			// (-0.894, -0.447).
			Vector2 dir = new Vector2(-GameScreen.Instance.scrollSpeedBase.x-spawnPos.x, -1f);
			dir.Normalize();
			BulletManager.Instance.SpawnGrenade(spawnPos, new Vector3(dir.x, dir.y, 0f));
			
			bodyAnimator.SetTrigger("Fired");
			break;
			
		case BikeState.wobble:
			if(currentState != prevState)	// first run through
			{
				// prevState still names the interrupted state at this point. Once the wobble ends
				// and currentState returns to it, that state's setup runs again and resets its
				// counter.
				wobblePrevState = prevState;
				prevState = currentState;
				stateCounter = UnityEngine.Random.Range(0.75f, 1.25f);
				
				float tempMin = rotateCurrent-7f;
				float tempMax = rotateCurrent+7f;
				
				// set limits 
				if(tempMin < -rotateClamp)
				{
					tempMin = -rotateClamp;
					tempMax = tempMin + 14;
				}
				else if(tempMax > rotateClamp)
				{
					tempMax = rotateClamp;
					tempMin = rotateClamp-14;
				}
				
				wobbleRange = new Vector2(tempMin, tempMax);
				
				// set wobble direction
				if(isWobbleLeft)
				{
					rotateTarget = tempMin;
				}
				else
				{
					rotateTarget = tempMax;
				}
			}
			
			stateCounter -= Time.deltaTime;
			if(stateCounter < 0f)
			{
				currentState = wobblePrevState;
			}
			break;
			
		// After 2–5 s, isExit lets MaintainSpeed accelerate the bike, while TurnControl keeps it
		// heading straight up.
		case BikeState.exit:
			
			if(currentState != prevState)	// first run through
			{
				prevState = currentState;
				stateCounter = UnityEngine.Random.Range(2f,5f);
			}
			
			stateCounter -= Time.deltaTime;
			if(stateCounter < 0f)
			{
				isExit = true;
			}
			break;
			
		case BikeState.dead:
			
			if(currentState != prevState)	// first run through
			{
				prevState = currentState;
                stateCounter = UnityEngine.Random.Range(1f, 4f);
			}
			break;
		}

		
		// movement
		if(isAlive)
		{
			// Fades the engine in at 2 units per second up to 0.8, which takes 0.4 s from the zero
			// volume set in Spawn.
			if(engineVolume < 0.8f)
			{
				engineVolume += Time.deltaTime*2f;
				if(engineVolume > 0.8f)
				{
					engineVolume = 0.8f;
				}
				audioEngine.volume = engineVolume;
			}
		
			TurnControl();
			
			MaintainSpeed();
			
			// rotation
			Rotation();
	
			// tracks
			Tracks();
		}
		
		// The base update runs after this frame's direction and speed have been set.
		base.Update();
		
		// spawn exit handling
		if (transform.position.y > 11.4)
		{
					ScreenExit();
		}

		
	}	// end Update()
	
	
	// ============================================================================
	// SPAWN ON
	// ============================================================================
	
	public override void Spawn()
	{
        gameObject.SetActive(true);
		
		audioEngine.Play();	
		engineVolume = 0f;
		audioEngine.volume = engineVolume;	
		
		isExit = false;
		
		tire.SetActive(true);
		grenadeLeft.SetActive(true);
		grenadeRight.SetActive(true);
		isGrenadeLeftAvailable = true;
		isGrenadeRightAvailable = true;
		
		GetComponent<Collider2D>().enabled = true;
		bodyAnimator.SetTrigger("Spawn");
		tire.SetActive(true);
		tireAnimator.speed = 1f;
		
		isAlive = true;
		isWeaponCollidable = true;
		healthCurrent = health;

        // Bikes are reset to face left. Flip is called only when isFacingRight is set.
        if (isFacingRight)
        {
            Flip();
        }
			
		currentState = BikeState.enter;
		prevState = BikeState.enter;
		stateCounter = UnityEngine.Random.Range(0.25f, 0.75f);
		
		destroyedBikeParticle.Stop();
		destroyedBikeParticle.Clear();
		smokingSmallParticle.Stop();
		smokingSmallParticle.Clear();
		
		float spawnX;
		
		// set move angle
		if(UnityEngine.Random.Range(-5, 5) > 0)	// left to right
		{
			spawnX = -4f;
			// (±45, 45) normalizes to a 45 degree diagonal, which matches the ±45 heading given to
			// rotateCurrent below. Rotation leaves direction alone until the target and current
			// headings differ.
			this.direction = new Vector2(speedMax, speedMax);
			this.rotateTarget = rotateClamp;
			this.rotateCurrent = rotateClamp;
		}
		else 									// right to left
		{
			spawnX = 4f;
			this.direction = new Vector2(-speedMax, speedMax);
			this.rotateTarget = -rotateClamp;
			this.rotateCurrent = -rotateClamp;
		}
		
		speed = speedMax;	// setting speed to max
	
		direction.Normalize();
		
		// set position
		transform.position = new Vector2(spawnX, UnityEngine.Random.Range(0.1f, 4f));
		
		// The sprite is tilted by only 0.35 times the heading, so a 45 degree heading shows as
		// 15.75 degrees about -z.
		this.transform.rotation = Quaternion.AngleAxis( rotateCurrent*0.35f, new Vector3(0,0,-1) );
		
	}	// end Spawn()
	

	// ============================================================================
	// DAMAGE
	// ============================================================================
	
	public override void Damage(int damage, DamageType damageType)
	{
		// Hits on a wreck still produce debris, but they change no health or state.
		if(!isAlive)	// shooting dead bike
		{
			DebrisManager.Instance.DamageBike(transform.position, false, direction, speed);
			return;
		}
		
		this.healthCurrent -= damage;
	
		// Wobble starts only when health lands exactly on 1. A hit that skips past 1 never starts
		// a wobble.
		if(healthCurrent == 1)	// near dead
		{
			currentState = BikeState.wobble;
			
			smokingSmallParticle.Play();
			
			CameraManager.Instance.CameraShake(3f, 0.4f);			
		}
		
		if (healthCurrent <= 0)	// dead
		{
            isAlive = false;

			smokingSmallParticle.Stop();
			destroyedBikeParticle.Play();
			
			audioEngine.Stop();
			
			rider.SetActive(true);
			// The rider is launched with the bike's current direction and speed before direction
			// is cleared. The DamageBike call below receives the zeroed direction.
			rider.GetComponent<BikeRider>().Launch(transform.position, direction, speed);
			direction = Vector2.zero;
			
			currentState = BikeState.dead;
			
			bodyAnimator.SetTrigger("Destroyed");
			
			tire.SetActive(false);
			grenadeLeft.SetActive(false);
			grenadeRight.SetActive(false);

			
			CameraManager.Instance.CameraShake(3.5f, 0.55f);
			
			Killed(damageType);
			
			DebrisManager.Instance.DamageBike(transform.position, true, direction, speed);
		}
		else	// damaged not dead
		{
			bodyAnimator.SetBool("isDamaged", true);
			DebrisManager.Instance.DamageBike(transform.position, false, direction, speed);
		}
		
	}	// end Damage()
	
	
	// ============================================================================
	// TURN CONTROL
	// ============================================================================
	
	private void TurnControl()
	{
		switch(currentState)
		{
		// Every 0.5–2 s, avoid picks an integer heading from -50 to 49 and clamps it to ±45. As a
		// result, -45 and 45 come up more often than other values.
		case BikeState.avoid:
			
			
			rotateChangeCounter -= Time.deltaTime;
			
			if(rotateChangeCounter < 0f)
			{
				rotateChangeCounter = UnityEngine.Random.Range(0.5f, 2f);
				rotateTarget = UnityEngine.Random.Range(-50, 50);
				if(rotateTarget < -rotateClamp)
				{
					rotateTarget = -rotateClamp;
				}
				else if(rotateTarget > rotateClamp)
				{
					rotateTarget = rotateClamp;
				}
			}
			break;
			
		// Heading during targeting is set by Update, so nothing is done here. The enter, wobble
		// and dead states also keep whatever rotateTarget they already have.
		case BikeState.startTargeting:
			
			break;
			
		case BikeState.exit:
			
			rotateTarget = 0f;
			
			break;			
		}
		
	}	// end TurnControl()
	
	
	// ============================================================================
	// SPEED CONTROL
	// ============================================================================
	
	private void MaintainSpeed()
	{
		switch(currentState)
		{
		// The bike speeds up toward speedMax near the bottom and slows toward speedMin near the
		// top. In the band between, it eases toward a cruise speed of 20–32 that is re-rolled
		// every 0.5–1.5 s. This keeps the bike's height on screen within a loose range.
		case BikeState.avoid:
			
			// lowest point
			if(transform.position.y <= -1f)
			{
				isSpeedCruiseSet = false;
				
				speed += speedIncreaseRate * Time.deltaTime;
				if(speed > speedMax)
				{
					speed = speedMax;
				}
			}
			// highest point
			else if(transform.position.y >= 4f)
			{
				isSpeedCruiseSet = false;
				
				
				speed -= speedIncreaseRate * Time.deltaTime;
				if(speed < speedMin)
				{
					speed = speedMin;
				}
			}
			// middle
			else
			{
				// set cruiser
				if(!isSpeedCruiseSet)
				{
					isSpeedCruiseSet = true;
					
					// The range comes out uneven on purpose of the values: with speedCruise at 25,
					// the pick is between 20 and 32.
					speedCruiseCurrent = UnityEngine.Random.Range(speedCruise-5f, speedCruise+7f);
					speedCruiseCounter = UnityEngine.Random.Range(0.5f, 1.5f);
				}
				else
				{
					speedCruiseCounter -= Time.deltaTime;
					if(speedCruiseCounter < 0f)
					{
						isSpeedCruiseSet = false;
					}
				}
				
				
				if(speed != speedCruiseCurrent)
				{
					if(speed > speedCruiseCurrent)
					{
						speed -= speedIncreaseRate * Time.deltaTime;
						if(speed < speedCruiseCurrent)
						{
							speed = speedCruiseCurrent;
						}
					}
					else
					{
						speed += speedIncreaseRate * Time.deltaTime;
						if(speed > speedCruiseCurrent)
						{
							speed = speedCruiseCurrent;
						}
					}
				}
			}
			break;	// end BikeState.avoid
			
		// This works like avoid, except that the bottom threshold is y = 1 instead of -1, so the
		// bike is held higher while lining up a throw.
		case BikeState.startTargeting:

			// lowest point
			if(transform.position.y <= 1f)
			{
				isSpeedCruiseSet = false;
				
				speed += speedIncreaseRate * Time.deltaTime;
				if(speed > speedMax)
				{
					speed = speedMax;
				}
			}
			// highest point
			else if(transform.position.y >= 4f)
			{
				isSpeedCruiseSet = false;
				
				speed -= speedIncreaseRate * Time.deltaTime;
				if(speed < speedMin)
				{
					speed = speedMin;
				}
			}
			// middle
			else
			{
				// set cruiser
				if(!isSpeedCruiseSet)
				{
					isSpeedCruiseSet = true;
					
					speedCruiseCurrent = UnityEngine.Random.Range(speedCruise-5f, speedCruise+7f);
					speedCruiseCounter = UnityEngine.Random.Range(0.5f, 1.5f);
				}
				else
				{
					speedCruiseCounter -= Time.deltaTime;
					if(speedCruiseCounter < 0f)
					{
						isSpeedCruiseSet = false;
					}
				}
				
				
				if(speed != speedCruiseCurrent)
				{
					if(speed > speedCruiseCurrent)
					{
						speed -= speedIncreaseRate * Time.deltaTime;
						if(speed < speedCruiseCurrent)
						{
							speed = speedCruiseCurrent;
						}
					}
					else
					{
						speed += speedIncreaseRate * Time.deltaTime;
						if(speed > speedCruiseCurrent)
						{
							speed = speedCruiseCurrent;
						}
					}
				}
			}
			break;	// end BikeState.startTargeting
			
		case BikeState.exit:
			
			if(isExit)
			{
				if(speed < speedMax)
				{
					speed += speedIncreaseRate * Time.deltaTime;
					if(speed > speedMax)
					{
						speed = speedMax;
					}
				}
			}
			break;	// end BikeState.exit
		}
		
		// set pitch of engine
		enginePitch = 0.8f + ((speed-25f) * 0.01f);
		audioEngine.pitch = enginePitch;
		
	}	// end MaintainSpeed()
	
	
	// ============================================================================
	// ROTATION
	// ============================================================================
	
	private void Rotation()
	{
		if(rotateTarget != rotateCurrent)
		{
			// A wobble ignores the normal step toward the target. It swings at three times
			// rotateSpeed between the wobbleRange bounds, flipping isWobbleLeft at each edge.
			if(currentState == BikeState.wobble)
			{
				if(isWobbleLeft)
				{
					if( rotateCurrent > wobbleRange.x )
					{
						rotateCurrent -= rotateSpeed*3f * Time.deltaTime;
						if(rotateCurrent < wobbleRange.x)
						{
							isWobbleLeft = false;
						}
					}
					else
					{
						isWobbleLeft = false;
					}
				}
				else
				{
					if(rotateCurrent < wobbleRange.y)
					{
						rotateCurrent += rotateSpeed*3f * Time.deltaTime;
						if(rotateCurrent > wobbleRange.y)
						{
							isWobbleLeft = true;
						}
					}
					else
					{
						isWobbleLeft = true;
					}
				}
			}
			else	// every other state
			{
				if(rotateTarget < rotateCurrent) // counter clock wise
				{
					rotateCurrent -= rotateSpeed * Time.deltaTime;
					if(rotateCurrent < rotateTarget)
					{
						rotateCurrent = rotateTarget;
					}
				}
				else	// clock wise
				{
					rotateCurrent += rotateSpeed * Time.deltaTime;
					if(rotateCurrent > rotateTarget)
					{
						rotateCurrent = rotateTarget;
					}
				}
			}
			
			// Converts degrees to radians. Sin goes to x and cos to y, so 0 heads straight up; a
			// heading of 45 gives about (0.707, 0.707).
			float rot = rotateCurrent*(Mathf.PI/180f);
			direction = new Vector2( Mathf.Sin(rot), Mathf.Cos(rot) );
			direction.Normalize();
			
			this.transform.rotation = Quaternion.AngleAxis( rotateCurrent*0.35f, new Vector3(0,0,-1) );
		}
		
	}	// end Rotation()
	
	
	// ============================================================================
	// TRACKS
	// ============================================================================
	
	private void Tracks()
	{
		// Tracks are spaced by distance, not time. The counter drops by speed times delta time
		// and, on reaching zero, spawns one track.
		trackIntervalCounter -=  speed * Time.deltaTime;
		
		if(trackIntervalCounter <= 0f)
		{
			// resets timer even if it overshot a bit
			if(trackIntervalCounter <= -trackInterval)
			{
				trackIntervalCounter = trackInterval;
			}
			else
			{
				trackIntervalCounter += trackInterval;
			}
			
			// The track uses the full heading, unlike the scaled sprite tilt.
			TrackManager.Instance.SpawnTrackBike(transform.position, Quaternion.AngleAxis(rotateCurrent, new Vector3(0,0,-1)));
		}
		
	}	// end Tracks()

    // ============================================================================
    // SORT ORDER
    // ============================================================================

    protected override void SortOrder()
    {
        base.SortOrder();

        // Draws the tire just behind the body and both grenades just in front of it, relative to
        // the order the base set.
        tireRenderer.sortingOrder = baseRenderer.sortingOrder - 1;
        grenadeLeftRenderer.sortingOrder = baseRenderer.sortingOrder + 1;
        grenadeRightRenderer.sortingOrder = baseRenderer.sortingOrder + 1;
    }

    // ============================================================================
    // UNSPAWN
    // ============================================================================

	public override void UnSpawn()
	{
        base.UnSpawn();

        // The rider is not a child of the bike, so it is hidden separately here.
        rider.SetActive(false);
	}
}
