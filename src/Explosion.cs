/*
 * A reused area-damage effect. Spawn places it, enables its collider for collisionTime seconds and
 * shakes the camera. Update disables the collider once that time ends and deactivates the object
 * when its particles finish. Trigger hits are routed by tag: the player is hurt through
 * PlayerTank, enemies take damage plus a push away from the center, and Explodable objects are set
 * off whatever damageTo says.
 */
using UnityEngine;

public class Explosion : MapScroll {
    public CircleCollider2D circleCol;

    public float collisionTime;
    public float collisionTimeCounter;

    protected int damage;

    public ParticleSystem explosionParticle;
    protected DamageType damageType;
    protected DamageAppliedTo damageTo;

    public float camShakeIntensity = 2f;
    public float camShakeDuration = 0.75f;

    public float heightMin = 1.5f;
    public float heightMax = 2f;

    private void Awake() {
        // The prefab reference is replaced with a child instance, so each explosion owns its
        // particles.
        this.explosionParticle = (ParticleSystem)Instantiate(this.explosionParticle);
        this.explosionParticle.transform.parent = this.transform;
    }

    protected override void Update() {
        this.collisionTimeCounter -= Time.deltaTime;
        if (this.collisionTimeCounter <= 0f) {
            GetComponent<Collider2D>().enabled = false;
        }

        // IsAlive(true) also checks child systems, so the object stays active until all of them
        // finish.
        if (this.explosionParticle.IsAlive(true) == false) {
            // Remove explosion if the particle died.
            this.gameObject.SetActive(false);
        }

        base.Update();
    }

    public virtual void Spawn(Vector3 pos, int dmg, DamageType damageType, DamageAppliedTo damageAppliedTo) {
        this.gameObject.SetActive(true);

        transform.position = pos;
        explosionParticle.transform.position = pos;

        damage = dmg;
        GetComponent<Collider2D>().enabled = true;
        this.collisionTimeCounter = this.collisionTime;
        this.damageType = damageType;
        this.damageTo = damageAppliedTo;

        CameraManager.Instance.CameraShake(this.camShakeIntensity, this.camShakeDuration);
    }

    protected virtual void OnTriggerEnter2D(Collider2D col) {
        // Only colliders that are themselves triggers are handled.
        if(col.isTrigger == false) {
            return;
        }

        switch (col.gameObject.tag) {
            case "Player":
                if (this.damageTo == DamageAppliedTo.player || this.damageTo == DamageAppliedTo.both) {
                    PlayerTank.Instance.Damage(this.damage);
                }

            break;
            case "Enemy":
                if (this.damageTo == DamageAppliedTo.enemy || this.damageTo == DamageAppliedTo.both) {
                    col.gameObject.GetComponent<EnemyBase>().Damage(this.damage, this.damageType);

                    Vector2 targetPosition = new Vector2(col.gameObject.transform.position.x, col.gameObject.transform.position.y);
                    Vector2 attackerPosition = new Vector2(this.transform.position.x, this.transform.position.y);
                    float distance = Vector2.Distance(targetPosition, attackerPosition);

                    // Push direction points from the explosion towards the target.
                    Vector2 pushDirection = targetPosition - attackerPosition;
                    
                    pushDirection.Normalize();

                    // This is the collider's own radius value, not scaled by the transform.
                    float splashRadius = this.circleCol.radius;
                    float pushForceHeight = 0f;

                    // A target's center can lie outside the radius while its collider still
                    // overlaps; such a target gets the minimum lift.
                    if (distance > splashRadius) {
                        pushForceHeight = this.heightMin;
                    } else {
                        pushForceHeight = Mathf.Lerp(this.heightMax, this.heightMin, distance / splashRadius);
                    }

                    // The push grows with distance: radius 1 and distance 0.5 give power 7.5 and,
                    // from the lerp above, a lift of 1.75.
                    float pushForcePower = (distance + splashRadius) * 5f;

                    col.gameObject.GetComponent<EnemyBase>().DamageDirection(pushForcePower, pushDirection, pushForceHeight);

                }
            break;
            case "Explodable":
                col.GetComponent<Explodable>().Explode(this.damageType);
            break;

        }
    }

}
