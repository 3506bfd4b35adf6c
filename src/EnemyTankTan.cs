/*
 * A tan enemy tank run by a state machine in Update. Enter waits a short random delay, avoid
 * cruises with random headings for 3.5–5.5 s, aim swings the turret toward the point (0, -3.69 -
 * scrollSpeedBase.y) and counts down once it is close, attack fires one missile and returns to
 * avoid, and dead does nothing. prevState holds the last state handled, so avoid, aim and attack
 * each run their setup once on entry. While the tank is alive, every frame also eases the body
 * toward rotateTarget, applies the turret angle and lays track marks by distance covered. Spawn
 * resets everything and places the tank at x -4 or 4, heading diagonally toward +y.
 */
using UnityEngine;

public class EnemyTankTan : EnemyBase {
	public enum TankState {
		enter = 1,
		avoid = 2,
		aim = 3,
		attack = 4,
		dead = 5
	}

	public GameObject tankTurret;
	protected Animator animTurret;

	public GameObject tankShadow;
	public Sprite shadowNormal;
	public Sprite shadowDestroyed;
	protected Renderer shadowRenderer;
	protected SpriteRenderer shadowSprite;

	protected Renderer tankTurretRenderer;

	/// <summary>
	/// Rate in speed units per second for every change in MaintainSpeed; at 0.5, easing from 25 to
	/// 28 takes 6 s.
	/// </summary>
	public float speedIncreaseRate = 0.5f;
	public float speedMax = 40f;
	public float speedMin = 20f;
	public float speedCruise = 25f;
	/// <summary>
	/// Seconds to hold the current speed before easing toward speedCruiseCurrent; it is reset to
	/// 1–3 whenever speed is clamped at speedMax or speedMin.
	/// </summary>
	public float speedCruiseCounter = 2f;
	/// <summary>
	/// Cruise target, picked within speedCruise ± 3 at each clamp, so 22–28 for the default 25.
	/// </summary>
	private float speedCruiseCurrent;

	public ParticleSystem smokingSmallParticle;
	public ParticleSystem destroyedTankParticle;

	public AudioSource audioExplosion;
	public AudioSource audioFireReady;
	public AudioClip audioTankDestroyed;
	public AudioClip audioEngine;

	public GameObject tankDangerGuide;
	private DangerGuide dangerGuide;

	/// <summary>
	/// After a change into avoid, aim or attack, prevState differs from this for one frame, and
	/// that frame runs the state's setup.
	/// </summary>
	public TankState currentState = TankState.enter;
	private TankState prevState = TankState.enter;

	/// <summary>
	/// One countdown shared by the states: the enter delay, the avoid duration and the aim-to-fire
	/// delay.
	/// </summary>
	public float stateCounter;

    /// <summary>
    /// Countdown to the next random heading during avoid; it is not reset on entry, so it carries
    /// over between avoid phases.
    /// </summary>
    private float rotateChangeCounter;


	public float rotateSpeed = 5f;
	public float rotateCurrent;
	public float rotateTarget;
	/// <summary>
	/// Bounds random headings during avoid to ±45 degrees from +y.
	/// </summary>
	private float rotateClamp = 45f;
	private bool isPlayedFireReady;

	/// <summary>
	/// Set once the turret is within 15 degrees of its target; the aim countdown runs only while it
	/// is true, and entering attack clears it.
	/// </summary>
	private bool isStartedAiming;

	/// <summary>
	/// Turret angle in degrees, clockwise from +y. It is applied as a world rotation, so the turret
	/// does not follow the body's heading.
	/// </summary>
	public float turretRotateCurrent;
	public float turretRotateSpeed;
	public float turretRotateTarget;

    public Vector2 debugDirection;

	/// <summary>
	/// Distance along the turret's up axis from the tank's position to where missiles spawn.
	/// </summary>
	public float turretFirePosMod = 0.5f;
	
	/// <summary>
	/// Distance, measured as speed × time, between track marks; trackIntervalCounter counts down to
	/// the next one.
	/// </summary>
	public float trackInterval = 0.25f;
	public float trackIntervalCounter = 0.25f;

	/// <summary>
	/// Each prefab reference (danger guide, destroyed and smoke particles) is replaced by a fresh
	/// instance, so every tank owns its own. The particles become stopped children until damage
	/// plays them, and the smoke sits at a fixed offset on the hull.
	/// </summary>
	protected override void Awake () {
		base.Awake();

		// Create danger guide
		this.tankDangerGuide = (GameObject)Instantiate(this.tankDangerGuide);
		this.dangerGuide = this.tankDangerGuide.GetComponent<DangerGuide>();
		this.dangerGuide.SetTransformParent(this.transform);
		
		this.tankTurretRenderer = this.tankTurret.GetComponent<Renderer>();
		this.animTurret = this.tankTurret.GetComponent<Animator>();
		
		this.shadowRenderer = this.tankShadow.GetComponent<Renderer>();
		this.shadowSprite = this.tankShadow.GetComponent<SpriteRenderer>();
		
		// instantiate objects
		this.destroyedTankParticle = (ParticleSystem)Instantiate(this.destroyedTankParticle);
		this.destroyedTankParticle.transform.parent = this.transform;
		this.destroyedTankParticle.transform.position = this.transform.position;
		this.destroyedTankParticle.Stop();
		
		this.smokingSmallParticle = (ParticleSystem)Instantiate(this.smokingSmallParticle);
		this.smokingSmallParticle.transform.parent = this.transform;
		this.smokingSmallParticle.transform.position = this.transform.position;
		this.smokingSmallParticle.transform.localPosition = new Vector3(-0.18f, -0.22f, 0f);
		this.smokingSmallParticle.Stop();
	}

	protected override void Update () {
        switch (this.currentState) {
			//######### STATE: ENTER
		case TankState.enter:
			// Enter only waits out the 0.5–1.5 s counter set by Spawn, then switches to avoid.
			this.stateCounter -= Time.deltaTime;
            if (this.stateCounter < 0f) {
                this.currentState = TankState.avoid;
            }
			break;

			//######### STATE: AVOID
		case TankState.avoid:
            if (this.currentState != this.prevState) {
                this.prevState = currentState;
                this.stateCounter = Random.Range(3.5f, 5.5f);
            }
            this.stateCounter -= Time.deltaTime;
            if (this.stateCounter <= 0f) {
                this.currentState = TankState.aim;

            }

			MaintainSpeed();
			
			// Every 2–6.2 s this picks a new heading within ±rotateClamp, and BodyRotation eases
			// toward it.
			this.rotateChangeCounter -= Time.deltaTime;
			if ( this.rotateChangeCounter < 0f ) {
				this.rotateChangeCounter = Random.Range(2f, 6.2f);
				this.rotateTarget = Random.Range(-this.rotateClamp, this.rotateClamp);
			}
			break;

			//######### STATE: AIM
		case TankState.aim:
            // Aim entry straightens the body to 0 degrees and allows 2 s, counted only from the
            // moment aiming starts.
            if (this.prevState != this.currentState) {
                this.rotateTarget = 0f;
                this.stateCounter = 2f;
                this.isPlayedFireReady = false;
                this.prevState = this.currentState;
            }
			
			MaintainSpeed();
			Targeting();
			this.TurretRotation();

            // The countdown waits until TurretRotation reports the turret within 15 degrees; the
            // ready sound plays once, with 0.5 s left.
            if (this.isStartedAiming) {
                this.stateCounter -= Time.deltaTime;

                if (this.isPlayedFireReady == false && this.stateCounter <= 0.5f) {
                    this.isPlayedFireReady = true;
                    this.audioFireReady.Play();
                }

                if (this.stateCounter < 0f) {
                    this.currentState = TankState.attack;
                }
            }

			break;
				
			//######### STATE: ATTACK
		case TankState.attack:
			// Attack lasts one frame: it clears the aiming flag, sets avoid for the next frame and
			// fires once.
			if (this.prevState != this.currentState) {
                this.isStartedAiming = false;
                this.prevState = this.currentState;
            }
			this.currentState = TankState.avoid;
			Fire();
            break;
				
			//######### STATE: DEAD
		case TankState.dead:
			break;
		}
		
		// These run after the state step and only while alive, so a dead tank keeps its last
		// heading and lays no tracks.
		if (this.isAlive == true) {
            this.dangerGuide.CheckBoundaries();
            this.BodyRotation();
            SetTurretRotation();
			Tracks();
        }

        base.Update();

        if (this.transform.position.y > 11.4 ) {
			// Turn off, let enemy manager regulate respawning and keep this state neat and tidy.
			this.ScreenExit();
		}
	}

	/// <summary>
	/// Low on the map (y ≤ 1) the tank accelerates to speedMax; high (y &gt; 4.5) it slows to
	/// speedMin. In between it waits out speedCruiseCounter and then eases to speedCruiseCurrent.
	/// All changes run at speedIncreaseRate per second. When speed is already at speedMax with y ≤
	/// 1, or at speedMin above 4.5, the code falls through to the cruise branch.
	/// </summary>
	private void MaintainSpeed() {
        if (this.transform.position.y <= 1f && this.speed != this.speedMax) {
            this.speed += this.speedIncreaseRate * Time.deltaTime;
            if (this.speed > this.speedMax) {
                this.speed = this.speedMax;
                // Random.Range with int arguments excludes the upper bound, so the hold is 1, 2 or
                // 3 seconds.
                this.speedCruiseCounter = Random.Range(1, 4);
                this.speedCruiseCurrent = Random.Range(this.speedCruise - 3f, this.speedCruise + 3f);
            }
        } else if (this.transform.position.y > 4.5f && this.speed > this.speedMin) {
            this.speed -= this.speedIncreaseRate * Time.deltaTime;
            if ( this.speed < this.speedMin ) {
                this.speed = this.speedMin;
                this.speedCruiseCounter = Random.Range(1, 4);
                this.speedCruiseCurrent = Random.Range(this.speedCruise - 3f, this.speedCruise + 3f);
            }
		} else {
            if ( this.speedCruiseCounter > 0f ) {
                this.speedCruiseCounter -= Time.deltaTime;
			} else if ( this.speed != this.speedCruiseCurrent ) {
                if ( this.speed > this.speedCruiseCurrent ) {
                    this.speed -= this.speedIncreaseRate * Time.deltaTime;
                    if ( this.speed < this.speedCruiseCurrent ) {
                        this.speed = this.speedCruiseCurrent;
                    }
                } else {
                    this.speed += this.speedIncreaseRate * Time.deltaTime;
                    if ( this.speed > this.speedCruiseCurrent ) {
                        this.speed = this.speedCruiseCurrent;
                    }
                }
            }
        }
	}

	/// <summary>
	/// Turns rotateCurrent toward rotateTarget at rotateSpeed degrees per second without
	/// overshooting, then rebuilds direction from the angle: 0 gives (0, 1) and 45 gives about
	/// (0.71, 0.71). The body is rotated about -z, so positive angles turn clockwise toward +x,
	/// which matches the sign of direction.x. Nothing changes once the target is reached.
	/// </summary>
	private void BodyRotation() {
        if (this.rotateTarget != this.rotateCurrent) {
            if (this.rotateTarget < this.rotateCurrent) {
                this.rotateCurrent -= this.rotateSpeed * Time.deltaTime;
                if (this.rotateCurrent < this.rotateTarget) {
                    this.rotateCurrent = this.rotateTarget;
                }
            } else {
                this.rotateCurrent += this.rotateSpeed * Time.deltaTime;
                if (this.rotateCurrent > this.rotateTarget) {
                    this.rotateCurrent = this.rotateTarget;
                }
            }

            float rotateRad = rotateCurrent * Mathf.Deg2Rad;
            direction = new Vector2(Mathf.Sin(rotateRad), Mathf.Cos(rotateRad));
            direction.Normalize();

            this.transform.rotation = Quaternion.AngleAxis(rotateCurrent, new Vector3(0f, 0f, -1f));
        }
    }
    
    /// <summary>
    /// Vector2.Angle gives the unsigned angle, 0–180, between +y and the line to the target point.
    /// A tank right of x = 0 has the point on its left, so the angle is mirrored into a clockwise
    /// value: at (2, 0) with scrollSpeedBase.y 0, about 151.5 becomes 208.5, pointing down and to
    /// the left.
    /// </summary>
    private void Targeting() {
        turretRotateTarget = Vector2.Angle(new Vector2(0f, 1f), (new Vector2(-this.transform.position.x, -this.transform.position.y - 3.69f - GameScreen.Instance.scrollSpeedBase.y)).normalized );
		if(this.transform.position.x > 0f) {
			this.turretRotateTarget = 360f - this.turretRotateTarget;
		}
    }

    /// <summary>
    /// Steps the turret angle toward its target at turretRotateSpeed degrees per second in plain
    /// number order, with no wrap at 360, so going from 0 to 208.5 sweeps clockwise through the
    /// right side.
    /// </summary>
    private void TurretRotation() {
        if (this.turretRotateCurrent != this.turretRotateTarget) {
            if (this.turretRotateCurrent < this.turretRotateTarget) {
                this.turretRotateCurrent += this.turretRotateSpeed * Time.deltaTime;
                if (this.turretRotateCurrent > this.turretRotateTarget) {
                    this.turretRotateCurrent = this.turretRotateTarget;
                }
            } else {
                this.turretRotateCurrent -= this.turretRotateSpeed * Time.deltaTime;
                if (this.turretRotateCurrent < this.turretRotateTarget) {
                    this.turretRotateCurrent = this.turretRotateTarget;
                }
            }
        }

        if (Mathf.Abs(turretRotateCurrent - turretRotateTarget) < 15) {
            this.isStartedAiming = true;
		}
	}
    
    private void SetTurretRotation() {
        this.tankTurret.transform.rotation = Quaternion.AngleAxis(turretRotateCurrent, new Vector3(0f, 0f, -1f));
    }

	/// <summary>
	/// Counts down by speed × time and drops one mark at 0. A small overshoot carries into the next
	/// interval; an overshoot of a full interval restarts the count. At speed 25 and 60 fps the
	/// counter goes 0.25 → -0.17 → 0.08 → -0.33 → 0.25, giving one mark per frame.
	/// </summary>
	private void Tracks() {
        this.trackIntervalCounter -= this.speed * Time.deltaTime;
        if (this.trackIntervalCounter <= 0) {
            if (this.trackIntervalCounter <= -this.trackInterval) {
                this.trackIntervalCounter = this.trackInterval;
            } else {
                this.trackIntervalCounter += trackInterval;
            }
            TrackManager.Instance.SpawnTrackTanTank(this.transform.position, this.transform.rotation);
        }
	}
	
	/// <summary>
	/// Spawns a missile ahead of the turret along its up axis, aimed and rotated with the turret.
	/// </summary>
	void Fire(){
		BulletManager.Instance.SpawnTankMissile((this.transform.position + (this.tankTurret.transform.up * this.turretFirePosMod)), this.tankTurret.transform.up, this.tankTurret.transform.rotation);
	}

    /// <summary>
    /// Hits on a dead tank only add debris, passing a fixed 2 where live hits pass current health.
    /// </summary>
    public override void Damage(int damage, DamageType damageType) {
        if (this.isAlive == false) {
            // Dead account for post kill effect.
            DebrisManager.Instance.DamageEnemyTank(this.gameObject.transform.position, 2, direction, speed);
            return;
        }

        // With health clamped to 0, any value from 0 to 5 hits a case below; a higher value plays
        // no damage stage.
        this.healthCurrent -= damage;
        if (this.healthCurrent < 0) {
            this.healthCurrent = 0;
        }

        // Change sprite/anim to damaged.
        switch (this.healthCurrent) {
        // Stages 5 to 1 set the matching trigger on the body and the turret, and shake harder as
        // health drops. Smoke starts at 3 and runs until Spawn stops it.
        case 5:
            this.anim.SetTrigger("5");
            this.animTurret.SetTrigger("5");
            CameraManager.Instance.CameraShake(3f, 0.4f);
            break;
        case 4:
            this.anim.SetTrigger("4");
            this.animTurret.SetTrigger("4");
            CameraManager.Instance.CameraShake(3.2f, 0.4f);
            break;
        case 3:
            this.anim.SetTrigger("3");
            this.animTurret.SetTrigger("3");
            this.smokingSmallParticle.Play();
            CameraManager.Instance.CameraShake(3.5f, 0.4f);
            break;
        case 2:
            this.anim.SetTrigger("2");
            this.animTurret.SetTrigger("2");
            CameraManager.Instance.CameraShake(4f, 0.4f);
            break;
        case 1:
            this.anim.SetTrigger("1");
            this.animTurret.SetTrigger("1");
            CameraManager.Instance.CameraShake(4.5f, 0.4f);
            break;
        case 0:
            this.anim.SetTrigger("0");
            this.animTurret.SetTrigger("0");

            break;
        }

        DebrisManager.Instance.DamageEnemyTank(this.gameObject.transform.position, healthCurrent, direction, speed);

        // Death swaps in the destroyed shadow, plays the destruction effects, replaces the looping
        // engine sound with a one-shot, zeroes direction, enters dead and turns off the danger
        // guide before Killed is called.
        if (this.healthCurrent <= 0) {
            //mark enemy as dead
            this.isAlive = false;

            this.audioExplosion.Play();
            this.shadowSprite.sprite = this.shadowDestroyed;
            this.destroyedTankParticle.Play();
            DustManager.Instance.SpawnDustPoofTanTank(this.transform.position);
            this.audioSource.Stop();
            this.audioSource.PlayOneShot(this.audioTankDestroyed);
            // You are dead, stop moving.
            this.direction = Vector2.zero;

            this.currentState = TankState.dead;
            this.dangerGuide.TurnOff();

            CameraManager.Instance.CameraShake(4.5f, 0.75f);

            //give points for kill
            Killed(damageType);
        }
    }

    /// <summary>
    /// Restores full health and damage stage 5, restarts the looping engine sound and clears
    /// leftover particles.
    /// </summary>
    public override void Spawn() {
        this.gameObject.SetActive(true);

        this.isAlive = true;
        this.isPlayedFireReady = false;
        this.isWeaponCollidable = true;

        this.healthCurrent = health;
        this.anim.SetTrigger("5");
        this.animTurret.SetTrigger("5");
        this.shadowSprite.sprite = this.shadowNormal;

        this.audioSource.clip = audioEngine;
        this.audioSource.loop = true;
        this.audioSource.Play();

        this.currentState = TankState.enter;
        this.prevState = TankState.enter;

        // Change state to wait for the next anim.
        this.stateCounter = Random.Range(0.5f, 1.5f);

        //Particles
        this.destroyedTankParticle.Stop();
        this.destroyedTankParticle.Clear();
        this.smokingSmallParticle.Stop();
        this.smokingSmallParticle.Clear();

        // Randomly pick a spawning position from left or right, then set the movement direction accordingly.
        float spawnX;
        // Random.Range(-5, 5) on ints returns -5 to 4, so 4 of 10 values start the tank on the
        // left (x -4, heading 45) and 6 on the right (x 4, heading -45).
        if (Random.Range(-5, 5) > 0) {
            spawnX = -4f;
            direction = new Vector2(speedMax, speedMax);
            rotateTarget = 45f;
            rotateCurrent = 45f;
        } else {
            spawnX = 4f;
            direction = new Vector2(-speedMax, speedMax);
            rotateTarget = -45f;
            rotateCurrent = -45f;
        }

        // direction normalizes to about (±0.71, 0.71), matching the body angle; BodyRotation
        // recomputes it only once the target changes.
        speed = speedMax;
        direction.Normalize();

        this.transform.position = new Vector2(spawnX, Random.Range(0.1f, 4f));
        this.transform.rotation = Quaternion.AngleAxis(rotateCurrent, new Vector3(0f, 0f, -1f));

        // Aiming restarts from a turret pointing along +y.
        this.isStartedAiming = false;
        turretRotateTarget = 0f;
        turretRotateCurrent = 0f;
        tankTurret.transform.rotation = Quaternion.AngleAxis(0f, new Vector3(0f, 0f, -1f));
    }

    public override void UnSpawn() {
        this.dangerGuide.TurnOff();
        base.UnSpawn();
    }
	
	/// <summary>
	/// Driving over a collider tagged Crushable calls Crushed(false) on it; other tags are ignored.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		switch(col.gameObject.tag)
		{
		case "Crushable":
			col.GetComponent<Crushable>().Crushed(false);
			break;
		}
	}

    /// <summary>
    /// Draws the turret just above the hull and the shadow just below it.
    /// </summary>
    protected override void SortOrder() {
        base.SortOrder();

        this.tankTurretRenderer.sortingOrder = this.baseRenderer.sortingOrder + 1;
        this.shadowRenderer.sortingOrder = this.baseRenderer.sortingOrder - 1;
    }

}
