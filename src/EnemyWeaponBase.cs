/*
 * Shared behaviour for enemy projectiles. Spawn reactivates a reused object, sets its course and
 * plays a randomized fire sound. Update moves it with BasicMovement and deactivates it when it
 * leaves the map bounds or its lifetime runs out. Touching the player goes through ExplodeCollide,
 * whose explosion hurts the player; Explode, which rocket subclasses override, hurts enemies
 * instead. Both run once per spawn through isExploded and cut the lifetime to the hit sound's
 * playback time.
 */
using UnityEngine;

public class EnemyWeaponBase : BaseMovement {
	protected bool isFacingRight;
	
	public int damage;
	public DamageType weaponDamageType;	

	public int pointValue;

	public EnemyType enemyType;

	public Explodable explodable;
	
	protected float lifeTimeCounter;
	
	public AudioSource audioSourceFire;
	public AudioSource audioSourceHit;

	public bool isWeaponTrail;
	public float particleTrailOffset;
	public ParticleSystem weaponTrail;
	
	protected bool isExploded;

	protected override void Awake(){
		base.Awake();

		// The trail prefab is swapped for a child instance only when isWeaponTrail is set, and
		// every trail use in this class checks the same flag.
		if(this.isWeaponTrail) {
			this.weaponTrail = (ParticleSystem)Instantiate(this.weaponTrail);
			this.weaponTrail.transform.parent = this.transform;
		} 
	}

	protected override void Update () {
		// Movement comes first, so the bounds test below sees this frame's position.
		BasicMovement();
		
		// allows a buffer before is truly check outside of the frame
		if (transform.position.y < GameScreen.Instance.mapExitPointBot || transform.position.y > GameScreen.Instance.mapExitPointTop || IsHorizontalExit()){
			ScreenExit();
			return;
		}
		
		lifeTimeCounter -= Time.deltaTime;
		if ( lifeTimeCounter <= 0f ) {
			gameObject.SetActive(false);
		}
	}

	public virtual void Spawn(Vector3 pos, Vector3 dir, Quaternion rotation){
		gameObject.SetActive(true);
		PlayFireSound();
		
		lifeTimeCounter = 20f;
		// The course vector carries the speed: dir (0, -1) with speed 6 gives (0, -6).
		direction = dir * speed;
		isExploded = false;
		
		transform.position = pos;
		transform.rotation = rotation;
		transform.localScale = Vector3.one;
		
		// Bring back renderer
		GetComponent<Renderer>().enabled = true;
        if (this.isWeaponTrail) {
            this.weaponTrail.enableEmission = true;
            Vector3 particlePos = pos + (dir * -this.particleTrailOffset);
            this.weaponTrail.transform.position = particlePos;
            // The trail angle mirrors the rotation's z angle and converts it to radians: z 90
            // gives 270 degrees, about 4.71.
            float trailRotation = Mathf.Deg2Rad * (360 - rotation.eulerAngles.z);
            this.weaponTrail.startRotation = trailRotation;
        }
		
		// Enable hit boxes
		GetComponent<Collider2D>().enabled = true;
		explodable.EnableColliders();

	}
	
	protected void ExplodeCollide() {
		if (isExploded == true) {
			return;
		}

		isExploded = true;
		
		// Disable hit boxes
		explodable.DisableColliders();
		
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Renderer>().enabled = false;
		
		PlayHitSound();
		
		ExplosionManager.Instance.SpawnExplosionSmall(transform.position, damage, weaponDamageType, DamageAppliedTo.player );

		// Playback time after PlayHitSound's random pitch: a 1 s clip at pitch 0.75 keeps the
		// object for about 1.33 s.
		lifeTimeCounter = audioSourceHit.clip.length / audioSourceHit.pitch;
		if (isWeaponTrail) {
			weaponTrail.enableEmission = false;
		}
	}

	protected virtual void Explode(DamageType damageType) {
		if (isExploded == true) {
			return;
		}
		
		isExploded = true;
		
		// Disable hit boxes
		explodable.DisableColliders();
		
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Renderer>().enabled = false;
		
		PlayHitSound();
		
		ExplosionManager.Instance.SpawnExplosionSmall(transform.position, damage, DamageType.PlayerExplosion, DamageAppliedTo.enemy );
		
		lifeTimeCounter = audioSourceHit.clip.length / audioSourceHit.pitch;
		if (isWeaponTrail) {
			weaponTrail.enableEmission = false;
		}
	}

	/// <summary>
	/// Does nothing here; the rocket subclasses override it.
	/// </summary>
	public virtual void Repaired() {

	}

	protected virtual void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.CompareTag("Player"))
		{
			ExplodeCollide();
		}
	}
	
	void Flip() {
		isFacingRight = !isFacingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1f;
		transform.localScale = theScale;
	}
	
	protected virtual void ScreenExit()
	{
		gameObject.SetActive(false);
	}

	protected void PlayHitSound() {
		// Volume (0.8–1) and pitch (0.75–1) are rerolled on each play. The lifetime formulas read
		// the pitch set here, so this must run before them.
		audioSourceHit.volume = Random.Range(0.8f, 1f);
		audioSourceHit.pitch = Random.Range(0.75f, 1f);
		audioSourceHit.Play();
	}

	protected void PlayFireSound() {
		audioSourceFire.volume = Random.Range(0.8f, 1f);
		audioSourceFire.pitch = Random.Range(0.75f, 1f);
		audioSourceFire.Play();
	}
}
