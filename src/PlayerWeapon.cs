/*
 * Pooled player missile. Spawn resets and reuses the object. Update drifts it against the map
 * scroll recorded at firing, and gravity missiles follow a simulated height arc until they hit the
 * ground. A missile below a set y explodes on its own after two seconds. Enemy-contact missiles
 * explode on triggers with certain tags. ApplyUnlocks sets the speed and explosion size from the
 * player's missile upgrade. Every ending hides the missile, then leaves it active for a short
 * lifetime so the hit sound can play before it is deactivated.
 */
using UnityEngine;

public class PlayerWeapon : BaseMovement {

	public bool isPullPowerApplied;
	
	public bool isGravityApplied;
	
	public bool isExplodeOnEnemyContact;

	public bool isUpgradedExplosion;

	/// <summary>
	/// The map scroll speed stored in Spawn; Update moves the missile against it, so it keeps the
	/// drift it had when fired.
	/// </summary>
	private Vector2 mapScrollAtFire;

	protected bool isCheckGroundExplosion;

	protected bool isHitGround;

	public float lifeTime; // Time-to-live before removing object.

	protected float lifeTimeCounter; // Time-to-live counter

	public int maxBulletsOnScreen = 5;

	public int damage = 1;

	public float bulletGravity = 10.0f;

	public float heightVelocity = 5.0f;

	private int missileLevel;

	public AudioSource audioSourceHit;

	public AudioSource audioSourceFire;

	public float particleTrailOffset;

	public ParticleSystem weaponTrail;

	/// <summary>
	/// Spawn resets this to 2 seconds; it counts down only while the missile is below y 6.5.
	/// </summary>
	protected float timeTillAutoExplode = 2.0f;

	protected bool isExploded;
	
	protected override void Awake() {
		base.Awake();
		
		// Each missile gets its own trail copy, parented to it so the trail follows.
		this.weaponTrail = Object.Instantiate<ParticleSystem>( this.weaponTrail );
		this.weaponTrail.transform.parent = this.transform;
		}
	
	protected virtual void Start() {
		this.ApplyUnlocks();
		}
	
	protected override void Update() {
		this.transform.Translate(new Vector3(-this.mapScrollAtFire.x, -this.mapScrollAtFire.y, 0) * Time.deltaTime );

		if (this.isGravityApplied == true) {
			// Height grows by the velocity each frame, while gravity lowers the velocity per
			// second. Spawn sets both to 10, so the first frame lifts the height to 20.
			this.height += heightVelocity;

			if (this.height > 10.0f) {
				this.heightVelocity -= this.bulletGravity * Time.deltaTime;
				// At height 200 the scale is 1.5, so higher missiles draw larger.
				float scale = 1.0f + (this.height * 0.0025f);
				this.transform.localScale = new Vector3( scale, scale, scale );
				
				}
			else {
				// The missile lands once its height falls to 10 or lower.
				this.HitGround();
				}
			
			}
		else if (this.transform.position.y > GameScreen.Instance.mapExitPointTop) {
			this.ExitTop();
			}
		
		// The isExploded check means the timeout can trigger only one explosion.
		if (this.isExploded == false) {
			if (this.transform.position.y < 6.5f) {
				this.timeTillAutoExplode -= Time.deltaTime;
				if (timeTillAutoExplode <= 0) {
					Explode( DamageType.PlayerExplosion );
					}
				}
			}

		base.Update();
		
		this.lifeTimeCounter -= Time.deltaTime;
		// After an explosion or a ground hit, this counter holds the short time left before the
		// object is put away.
		if( this.lifeTimeCounter <= 0.0f ) {
			this.gameObject.SetActive( false );
			}
		}
	
	/// <summary>
	/// Spawn resets every per-shot field, because pooled objects keep their old state between
	/// shots.
	/// </summary>
	public virtual void Spawn( Vector3 pos, Vector3 dir, float pullPower, Quaternion rotation ) {
		this.gameObject.SetActive( true );

        this.timeTillAutoExplode = 2.0f;
        this.isExploded = false;
		
		this.PlayFireSound();

		this.lifeTimeCounter = this.lifeTime;
		
		if (this.isPullPowerApplied) {
			// With pull power 0.5 and speed 8, the velocity is half of 8 along dir.
			this.direction = new Vector2( dir.x, dir.y ) * this.speed * pullPower;
			}
		else {
			this.direction = new Vector2( dir.x, dir.y ) * this.speed;
			}

		this.isHitGround = false;
		this.mapScrollAtFire = GameScreen.Instance.scrollSpeedBase;
		this.transform.position = pos;
		this.transform.rotation = rotation;
		
		this.height = 10;
		this.heightVelocity = 10;
		this.transform.localScale = Vector3.one;
		
		this.GetComponent<Renderer>().enabled = true;
		this.weaponTrail.enableEmission = true;
		
		Vector3 trailPos = pos + (dir * (-this.particleTrailOffset));
		this.weaponTrail.transform.position = trailPos;
		// The trail rotation is measured the other way and in radians: a z of 90° gives 270°,
		// about 4.71.
		float newRot = (360 - rotation.eulerAngles.z) * Mathf.Deg2Rad;
		this.weaponTrail.startRotation = newRot;
		
		// The collider is enabled only for explode-on-contact missiles, so other missiles never
		// get trigger events.
		if( this.isExplodeOnEnemyContact == true ) {
			this.GetComponent<Collider2D>().enabled = true;
			}
		else {
			this.GetComponent<Collider2D>().enabled = false;
			}
		}
	
	public virtual void ApplyUnlocks() {
		// Levels outside 0 to 4 leave the speed and level unchanged.
		switch( PlayerUnlocks.Instance.tankMissile ) {
			case 0:
				this.missileLevel = 0;
				this.speed = 6.5f;
				this.gameObject.GetComponent<Animator>().speed = 0.75f;
				break;
			case 1:
				this.missileLevel = 1;
				this.speed = 7.5f;
				this.gameObject.GetComponent<Animator>().speed = 1f;
				break;
			case 2:
				this.missileLevel = 2;
				this.speed = 7.5f;
				this.gameObject.GetComponent<Animator>().speed = 1f;
				break;
			case 3:
				this.missileLevel = 3;
				this.speed = 8.5f;
				this.gameObject.GetComponent<Animator>().speed = 1.5f;
				break;
			case 4:
				this.missileLevel = 4;
				this.speed = 8.5f;
				this.gameObject.GetComponent<Animator>().speed = 1.5f;
				break;
			}
		}
	
	protected virtual void ExitTop() {
		this.gameObject.SetActive( false );
		this.GetComponent<Renderer>().enabled = false;
		}
	
	protected virtual void HitGround() {
		if (this.isHitGround == false) {
			this.isHitGround = true;
			
			this.direction = Vector2.zero;
			// The missile stays active for 0.15 s after landing, then Update deactivates it.
			this.lifeTimeCounter = 0.15f;
			
			this.weaponTrail.enableEmission = false;
			this.GetComponent<Renderer>().enabled = false;
			this.PlayHitSound();
			
			}
		}
	
	protected void PlayHitSound() {
		this.audioSourceHit.volume = Random.Range( 0.8f, 1.0f );
		this.audioSourceHit.pitch = Random.Range( 0.75f, 1.0f );
		this.audioSourceHit.Play();
		}

	protected void PlayFireSound() {
		this.audioSourceFire.volume = Random.Range( 0.75f, 0.85f );
		this.audioSourceFire.pitch = Random.Range( 0.75f, 1.0f );
		this.audioSourceFire.Play();
		}

	protected virtual void OnTriggerEnter2D( Collider2D col ) {
        if( this.isExploded == true )
        {
            return;
        }

		if( this.isExplodeOnEnemyContact == true ) {
            bool shouldExplode = false;
            DamageType damageType = DamageType.PlayerExplosion;

            // Tags are checked in order and the first match wins. An enemy counts only if it is
            // weapon-collidable, and a mine changes the damage type.
            if( col.gameObject.CompareTag( "Enemy" ) == true && col.gameObject.GetComponent<EnemyBase>().IsWeaponCollidable == true ) {
                if (col.gameObject.GetComponent<EnemyBase>().enemyType == EnemyType.Mine)
                {
                    damageType = DamageType.PlayerMine;
                }
                shouldExplode = true;
            }
            else if( col.gameObject.CompareTag( "Tomb" ) == true && col.gameObject.GetComponent<TombDoodad>().isShootable == true ) {
				shouldExplode = true;
				}
			else if( col.gameObject.CompareTag( "BGDoodad" ) == true && col.gameObject.GetComponent<BGDoodad>().isHittableByProjectile == true ) {
				shouldExplode = true;
				}
			else if( col.gameObject.CompareTag( "Grenade" ) == true ) {
				shouldExplode = true;
				damageType = DamageType.PlayerGrenade;
				}
			else if( col.gameObject.CompareTag( "SoldierRocket" ) == true ) {
				shouldExplode = true;
				damageType = DamageType.PlayerSoldierRocket;
				}
			else if( col.gameObject.CompareTag( "TankRocket" ) == true ) {
				shouldExplode = true;
				damageType = DamageType.PlayerTankRocket;
				}

			if( shouldExplode == true ) {
				this.Explode( damageType );
				}
			
			}
		else {
			
			}
		}
	
    protected void Explode( DamageType dmgType ) {
        this.isExploded = true;
        
		// Levels 0–1 give a small blast, 2–3 a medium one and 4 a large one, each set slightly
		// below the missile along y.
		switch( this.missileLevel ) {
			case 0:
				case 1:
				DustManager.Instance.SpawnDustExplosionSmall(this.transform.position + new Vector3( 0, -this.speed * 0.01f * Time.deltaTime, 0 ));
				ExplosionManager.Instance.SpawnExplosionSmall(this.transform.position + new Vector3( 0, -this.speed * 0.01f * Time.deltaTime, 0 ), this.damage, dmgType, DamageAppliedTo.enemy);
				break;
			case 2:
			case 3:
				DustManager.Instance.SpawnDustExplosionMed(this.transform.position + new Vector3( 0, -this.speed * 0.01f * Time.deltaTime, 0 ));
				ExplosionManager.Instance.SpawnExplosionMid(this.transform.position + new Vector3( 0, -this.speed * 0.01f * Time.deltaTime, 0 ) , this.damage, dmgType, DamageAppliedTo.enemy);
				break;
			case 4:
				DustManager.Instance.SpawnDustExplosionLarge(this.transform.position + new Vector3( 0, -this.speed * 0.01f * Time.deltaTime, 0 ));
				ExplosionManager.Instance.SpawnExplosionLarge(this.transform.position + new Vector3( 0, -this.speed * 0.01f * Time.deltaTime, 0 ) , this.damage, dmgType, DamageAppliedTo.enemy);
				break;
			}
		
		DebrisManager.Instance.MissileExplosion(this.gameObject.transform.position, direction, speed * 0.5f);
		
		// The missile stays active for the length of the hit clip, so the sound is not cut short
		// when Update deactivates it.
		this.lifeTimeCounter = this.audioSourceHit.clip.length;
		
		this.weaponTrail.enableEmission = false;
		this.GetComponent<Renderer>().enabled = false;
		this.PlayHitSound();
		// Turning the collider off, together with the isExploded guard, stops any further trigger
		// explosions.
		this.GetComponent<Collider2D>().enabled = false;
		}
	}
