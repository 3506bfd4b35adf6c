/*
 * A reusable enemy grenade: Spawn reactivates and resets it. Update then counts down its lifetime,
 * advances the fake throw arc, and hides the object when time runs out or IsBottomExit reports
 * true. UpdateGrenade tracks height apart from ground movement: the grenade bounces and loses
 * energy each time, then slides to a stop. It shows height by enlarging and lifting the child
 * sprite, and copies that onto the explodable hit box. Each explosion path disables the hit boxes,
 * plays effects and a sound, and then cuts the lifetime to the sound's clip length.
 */
using UnityEngine;

public class EnemyGrenade : BaseMovement {
    public GameObject grenade;
    protected Animator grenadeAnimator;

    public int pointValue;

    /// <summary>
    /// Set by every explosion path; ExplodeCollide and Explode return early while it is set, so
    /// effects, score and sound happen once per throw until Spawn clears it.
    /// </summary>
    private bool isExploded;

    public Explodable explodable;

    public Collider2D grenadeCollider;
    public Renderer grenadeRenderer;

    /// <summary>
    /// Seconds left before Update deactivates the object: 20 after Spawn, then the hit clip's
    /// length after an explosion.
    /// </summary>
    protected float lifeTimeCounter;

    public AudioSource audioSourceFire;
    public AudioSource audioSourceHit;

    /// <summary>
    /// Becomes true on the first landing, so the dust puff below spawns only once per throw; Spawn
    /// clears it.
    /// </summary>
    protected bool isFirstBounce;

    public float startSpeed = 15f;

    /// <summary>
    /// Starting height and upward velocity of the arc that UpdateGrenade integrates.
    /// </summary>
    public float startHeight = 0.5f;
    public float startVertVelocity = 5f;

    protected override void Awake() {
        base.Awake();
        this.grenadeAnimator = this.grenade.GetComponent<Animator>();
        // Parenting the explodable to this object lets UpdateGrenade copy the child sprite's local
        // scale and position onto it, keeping the hit box matched to the drawn grenade.
        this.explodable.transform.SetParent(this.transform);
    }

    protected override void Update() {
        base.Update();

        this.lifeTimeCounter -= Time.deltaTime;

        UpdateGrenade();

        // After an explosion the counter holds only the hit sound's length, so this also hides the
        // object once that sound has had time to play.
        if (this.lifeTimeCounter <= 0f || IsBottomExit()) {
            this.gameObject.SetActive(false);
        }
    }

    private void UpdateGrenade() {
        if (this.isOnGround == false) {
            // Height moves with the current velocity before gravity reduces it, one step per
            // frame.
            this.height += verticalVelocity * Time.deltaTime;
            verticalVelocity -= this.gravity * Time.deltaTime;
            if (this.height < 0f) {
                if (this.isFirstBounce == false) {
                    this.isFirstBounce = true;
                    DustManager.Instance.SpawnDustPoofMini(this.transform.position);
                }

                // Landing faster than 0.75 downward bounces: hitting at -4 rebounds at 2 and speed
                // drops by a quarter. At -0.75 or slower it settles, and the slide branch takes
                // over from the next frame.
                if (verticalVelocity < -0.75f) {
                    verticalVelocity *= -0.5f;
                    speed *= 0.75f;
                    // The roll animation rate follows horizontal speed: speed 15 × 0.75 = 11.25
                    // with direction.x 1 gives 1.125.
                    this.grenadeAnimator.speed = 0.1f * (this.speed * Mathf.Abs(this.direction.x));
                } else {
                    this.isOnGround = true;
                    this.grenade.transform.localScale = Vector3.one;
                    this.grenade.transform.localPosition = Vector3.zero;
                }
                // Height is clamped so the sprite never sinks below its ground position.
                this.height = 0f;
            }

            // Height is shown as size and lift: height 0.5 gives scale 1.375 and an upward offset
            // of 0.05, and height 0 gives scale 1 with no offset.
            float zoom = 1f + (this.height * 0.75f);
            this.grenade.transform.localScale = new Vector3(zoom, zoom, zoom);
            this.grenade.transform.localPosition = new Vector3(0f, this.height * 0.1f, 0f);
        } else {
            // Process grenade sliding on ground
            if (this.speed > 0f) {
                // Friction of 5 per second, floored at 0: a speed of 8.4 stops after about 1.7 s,
                // and the animator slows in step.
                this.speed -= 5f * Time.deltaTime;
                if (this.speed < 0f) {
                    this.speed = 0f;
                }
                this.grenadeAnimator.speed = 0.1f * (this.speed * Mathf.Abs(this.direction.x));
            }
        }

        // Sync hit box to sprite scale and position
        this.explodable.transform.localScale = this.grenade.transform.localScale;
        this.explodable.transform.localPosition = this.grenade.transform.localPosition;
    }

    /// <summary>
    /// Resets all per-throw state. dir is stored as given, not scaled by speed, and its x part also
    /// sets the roll animation's direction and rate.
    /// </summary>
    public void Spawn(Vector3 pos, Vector3 dir) {
        this.gameObject.SetActive(true);

        this.lifeTimeCounter = 20f;
        this.speed = this.startSpeed;
        this.direction = dir;
        this.isFirstBounce = false;
        this.isExploded = false;

        this.transform.position = pos;
        this.transform.localScale = Vector3.one;

        // Bring back renderer
        this.baseRenderer.enabled = true;
        this.grenadeRenderer.enabled = true;
        
        this.isOnGround = false;
        this.height = this.startHeight;
        this.verticalVelocity = this.startVertVelocity;
        // Running one update now sizes the sprite and hit box for startHeight before the first
        // frame, and it also advances the arc by one Time.deltaTime step.
        UpdateGrenade();

        this.GetComponent<Collider2D>().enabled = true;
        this.audioSourceFire.Play();

        // Rolling animations
        if (dir.x > 0) {
            this.grenadeAnimator.SetBool("isRollingRight", true);
        } else {
            this.grenadeAnimator.SetBool("isRollingRight", false);
        }
        // A dir.x of exactly 0 takes the rolling-left branch above and leaves the animator speed
        // at 0.
        this.grenadeAnimator.speed = 0.1f * (this.speed * Mathf.Abs(dir.x));

        // Enable hit boxes
        this.explodable.EnableColliders();
    }
    
    /// <summary>
    /// Player contact path: the explosion hurts both the player and enemies, and no score is given.
    /// </summary>
    protected void ExplodeCollide() {
        if (this.isExploded == true) {
            return;
        }

        this.isExploded = true;

        // Disable hit boxes
        this.explodable.DisableColliders();

        this.GetComponent<Collider2D>().enabled = false;
        this.GetComponent<Renderer>().enabled = false;
        this.grenade.GetComponent<Renderer>().enabled = false;

        DebrisManager.Instance.GrenadeExplode(this.transform.position);

        ExplosionManager.Instance.SpawnExplosionMid(this.transform.position, 1, DamageType.EnemyGrenade, DamageAppliedTo.both);
        this.audioSourceHit.Play();
		
        // Update hides the object once this many seconds pass, which gives the hit sound time to
        // finish.
        this.lifeTimeCounter = this.audioSourceHit.clip.length;
    }

    /// <summary>
    /// Attack path: awards pointValue, reports the kill with the given damage type, and spawns an
    /// explosion that hurts only enemies.
    /// </summary>
    protected void Explode(DamageType damageType) {
        if (this.isExploded == true) {
            return;
        }

        this.isExploded = true;

        // Disable hit boxes
        this.explodable.DisableColliders();

        this.GetComponent<Collider2D>().enabled = false;
        this.GetComponent<Renderer>().enabled = false;
        this.grenade.GetComponent<Renderer>().enabled = false;

        DebrisManager.Instance.GrenadeExplode(this.transform.position);

        GameScreen.Instance.ScoreAdd(this.pointValue, this.transform.position);
        GameScreen.Instance.EnemyKilled(EnemyType.Grenade, damageType);

        ExplosionManager.Instance.SpawnExplosionMid(this.transform.position, 1, DamageType.PlayerGrenade, DamageAppliedTo.enemy);
        this.audioSourceHit.Play();
		
        this.lifeTimeCounter = this.audioSourceHit.clip.length;
    }
	
	/// <summary>
	/// Runs only while the object is active. Unlike the other paths it skips the isExploded check,
	/// awards nothing, and spawns an explosion with 0 damage.
	/// </summary>
	public void Repaired() {
		if(this.gameObject.activeInHierarchy == true) {
        	this.isExploded = true;

        // Disable hit boxes
	        this.explodable.DisableColliders();
	
	        this.GetComponent<Collider2D>().enabled = false;
	        this.GetComponent<Renderer>().enabled = false;
	        this.grenade.GetComponent<Renderer>().enabled = false;
	
	        DebrisManager.Instance.GrenadeExplode(this.transform.position);
	
	        ExplosionManager.Instance.SpawnExplosionMid (this.transform.position, 0, DamageType.PlayerGrenade, DamageAppliedTo.enemy);
	        this.audioSourceHit.Play();
			
	        this.lifeTimeCounter = this.audioSourceHit.clip.length;
		}
	}

    protected void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.CompareTag("Player")) {
            ExplodeCollide();
        }
    }

    /// <summary>
    /// Keeps the grenade sprite drawn just above the base renderer, whatever order base.SortOrder
    /// sets.
    /// </summary>
    protected override void SortOrder() {
        base.SortOrder();

        // Set render order on top of base
        this.grenadeRenderer.sortingOrder = this.baseRenderer.sortingOrder + 1;
    }
}
