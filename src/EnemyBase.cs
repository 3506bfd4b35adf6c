/*
 * Provides the shared life cycle of enemies: spawning at a random point above the play area,
 * taking damage, being knocked back by explosions, being crushed, awarding score and wrench drops,
 * and facing left or right through the sign of the x scale. Spawn resets every flag and collider.
 * Damage lowers health and calls Killed at zero, and only after that can DamageDirection launch
 * the body. Update then moves the body each frame through UpdateDamageDirection until it lands and
 * slides to rest. Leaving the bottom of the screen runs ScreenExit, which deactivates the object.
 */
using System;
using UnityEngine;

public class EnemyBase : BaseMovement {
    public EnemyType enemyType;

    /// <summary>
    /// health is the full value restored by Spawn; healthCurrent is the value Damage lowers.
    /// </summary>
    public int health = 1;
    public int healthCurrent = 1;
    public bool isExplosionApplicable;
    /// <summary>
    /// Thresholds compared with a roll from 1 to 99 in Killed.
    /// </summary>
    public int itemWrenchIronChance;
    public int itemWrenchGoldChance;

    public int pointValue;
    public int pointCrushValue;

    [HideInInspector]
    public bool isAlive;
    protected bool isCrushed;

    protected Animator anim;
    protected AudioSource audioSource;
    protected bool isFacingRight; 
    protected bool isWeaponCollidable; //used for bases to have colliders that only collide with player weapons, and not the player

    public bool IsWeaponCollidable {
        get {
            return isWeaponCollidable;
        }
    }

    override protected void Awake() {
        base.Awake();

        audioSource = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
    }

    override protected void Update() {
        base.Update();

        if (isDamageDirection)
            UpdateDamageDirection();

        if (IsBottomExit()) {
            ScreenExit();
        }
    }

    protected virtual void UpdateDamageDirection() {
        //update position in damage direction
        transform.position = transform.position + new Vector3(dmgDirection.x, dmgDirection.y, 0) * dmgSpeed * Time.deltaTime;

        if (isOnGround == true) {
            if (dmgSpeed > 0) {
                // Ground knockback slows by 10 per second; once it reaches zero, the next frame
                // ends the knockback.
                dmgSpeed -= 10 * Time.deltaTime;
                if (dmgSpeed < 0)
                    dmgSpeed = 0;
            }
            else {
                isDamageDirection = false;
            }
        }
        else {
            //update height
            height += verticalVelocity * Time.deltaTime;
            //update height velocity
            verticalVelocity -= gravity * Time.deltaTime;

            if (height <= 0) {
                isOnGround = true;
                height = 0;
                verticalVelocity = 0;
            }

            //apply height scale to prefab
            float hScale = 1 + height * 0.75f; 
            // The uniform scale overwrites any negative x, so FlipApply below restores the facing.
            transform.localScale = new Vector3(hScale, hScale, hScale);

            //flip apply local scale
            FlipApply();
        }
    }

    protected void PlaySound(AudioClip clipToPlay) {
        PlaySound(clipToPlay, 1f);
    }

    protected void PlaySound(AudioClip clipToPlay, float volume) {
        audioSource.PlayOneShot(clipToPlay, volume);
    }


    /// <summary>
    /// Reactivates a pooled enemy at a random x between -3 and 3 and at y 7. It starts on the
    /// ground, facing left, with full health and all 2D colliders enabled.
    /// </summary>
    virtual public void Spawn() {
        gameObject.SetActive(true);

        foreach (Collider2D col in gameObject.GetComponents<Collider2D>()) {
            col.enabled = true;
        }

        isAlive = true;
        isWeaponCollidable = true;
        isCrushed = false;

        // Flipping while facing right sets the flag to facing left, and the scale reset at the end
        // leaves x positive, which FlipApply treats as facing left.
        if (isFacingRight)
            Flip();

        healthCurrent = health;

        float x = UnityEngine.Random.Range(-3f, 3f);
        transform.position = new Vector2(x, 7f);

        isOnGround = true;
        height = 0;
        verticalVelocity = 0;

        isDamageDirection = false;
        dmgDirection = Vector2.zero;
        dmgSpeed = 0;

        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    virtual public void UnSpawn() {
    }

    virtual protected void ScreenExit() {
        gameObject.SetActive(false);
    }


    virtual protected void Killed(DamageType killedBy) {
        // Player crushes score pointCrushValue, and player explosions, grenades, mines and rockets
        // score pointValue. Any other type, such as EnemyCrushed, scores nothing and drops
        // nothing, but every kill is still reported to GameScreen.
        bool isForPoints = false;

        switch (killedBy) {
            case DamageType.PlayerCrushed:
                GameScreen.Instance.ScoreAdd(pointCrushValue, transform.position);
                isForPoints = true;
                break;
            case DamageType.PlayerExplosion:
            case DamageType.PlayerGrenade:
            case DamageType.PlayerMine:
            case DamageType.PlayerSoldierRocket:
            case DamageType.PlayerTankRocket:
                GameScreen.Instance.ScoreAdd(pointValue, transform.position);
                isForPoints = true;
                break;
        }

        GameScreen.Instance.EnemyKilled(enemyType, killedBy);

        if (isForPoints == true) {
            // With gold 5 and iron 20, rolls 1–4 give gold, 5–19 give iron and 20–99 give nothing.
            int chance = UnityEngine.Random.Range(1, 100);
            if (chance < itemWrenchGoldChance) {
                ItemManager.Instance.SpawnWrenchGold(transform.position);
            }    
            else if (chance < itemWrenchIronChance) {
                ItemManager.Instance.SpawnWrenchIron(transform.position);
            }
        }
    }

    virtual public void Damage(int damage, DamageType damageType) {
        // Dead enemies ignore further damage, so this path runs Killed at most once per life.
        if (isAlive == false)
            return;

        healthCurrent -= damage;

        if (healthCurrent <= 0) {
            anim.SetTrigger("Killed");

            isAlive = false;
            isWeaponCollidable = false;

            // A kill turns the enemy to face right if it was moving right; this step never turns
            // it left.
            if (direction.x > 0) {
                if (isFacingRight == false) {
                    Flip();
                }
            }

            direction = Vector2.zero;

            Killed(damageType);
        }
    }

    virtual public void DamageDirection(float damageSpeed, Vector2 damageDirection, float dmgHeightVelocity) {
        // Knockback applies only to enemies marked isExplosionApplicable whose health is already
        // at or below zero and that aren't crushed, so a caller applies Damage first.
        if (isExplosionApplicable == true) {
            if (isCrushed == false && healthCurrent <= 0) {
                direction = Vector2.zero;

                isDamageDirection = true;

                // The new push is added to any current one and normalized: (1, 0) plus (0, 1)
                // gives about (0.71, 0.71), while equal opposite pushes cancel to zero.
                dmgDirection = damageDirection + dmgDirection;
                dmgDirection.Normalize();

                dmgSpeed = damageSpeed;

                // Vertical velocity is only ever raised here, so a weaker second blast doesn't cut
                // a launch short.
                if (verticalVelocity < dmgHeightVelocity) {
                    verticalVelocity = dmgHeightVelocity;
                }

                // One frame of rise is applied now, so the body is off the ground before
                // UpdateDamageDirection runs.
                height += dmgHeightVelocity * Time.deltaTime;
                isOnGround = false;

                if (damageDirection.x > 0) {
                    if (isFacingRight == false) {
                        Flip();
                    }
                }
                else {
                    if (isFacingRight == true) {
                        Flip();
                    }
                }
            }
        }
    }

    virtual public void Repaired() {
    }

    virtual public void Crushed(bool isPlayer) {
        // Crushing works only on the ground. It always plays the crush and removes weapon
        // collision, but scoring and the collider shutdown happen only while the enemy is still
        // alive.
        if (isOnGround) {
            anim.SetTrigger("Crushed");

            isCrushed = true;
            isWeaponCollidable = false;
            
            // A knocked-back body keeps its facing and only loses its push direction; a walking
            // one turns toward the way it was moving before stopping.
            if (isDamageDirection) {
                dmgDirection = Vector2.zero;
            }
            else {
                if (direction.x != 0) {
                    if (direction.x > 0) {
                        if (isFacingRight == false) {
                            Flip();
                        }
                    }
                    else {
                        if (isFacingRight == true) {
                            Flip();
                        }
                    }
                }

                direction = Vector2.zero;
            }

            if (isAlive) {
                if (isPlayer) {
                    Killed(DamageType.PlayerCrushed);
                }
                else {
                    Killed(DamageType.EnemyCrushed);
                }

                isAlive = false;

                // Disabling every 2D collider stops further hits until Spawn enables them again.
                foreach (Collider2D col in gameObject.GetComponents<Collider2D>()) {
                    col.enabled = false;
                }
            }
        }
    }

    virtual protected void Flip() {
        isFacingRight = !isFacingRight;

        FlipApply();
    }

    /// <summary>
    /// Facing right is stored as a negative x scale. The sign changes only when it disagrees with
    /// isFacingRight, so repeated calls have no further effect.
    /// </summary>
    virtual protected void FlipApply() {
        Vector3 scale = transform.localScale;

        if (isFacingRight) {
            if (transform.localScale.x > 0) {
                scale.x *= -1;
                transform.localScale = scale;
            }
        }
        else {
            if (transform.localScale.x < 0) {
                scale.x *= -1;
                transform.localScale = scale;
            }
        }
    }
}
