/*
 * Extends the base enemy with a separate airborne sprite used when an explosion throws the
 * soldier. DamageDirection shows that sprite, sets its rising or falling animation and leaves only
 * weapon collision. The overridden knockback update flies the body, raises the airborne sprite to
 * the Flying layer at height, and plays landing dust and sound. On touchdown it either lands or
 * shows the crushed pose. Crushed shuts off the crush, collision and weapon colliders, and
 * SortOrder keeps the airborne sprite one order above the base sprite.
 */
using System;
using UnityEngine;

public class PixelSoldier : EnemyBase {
    public Crushable crushable;
    protected Renderer airborneRenderer;
    public GameObject pixelSoldierAirborne;
    public Animator animAirborne;
    public AudioClip audioCrush;
    public AudioClip audioLand;

    protected bool isFalling;
    protected bool isAirborn;

    public CircleCollider2D colliderCollision;
    public BoxCollider2D colliderWeapon;

    override protected void Awake() {
        base.Awake();

        airborneRenderer = pixelSoldierAirborne.GetComponent<Renderer>();
    }

    override protected void Update() {
        base.Update();

        // Rotation is reset every frame, so the soldier stays upright and transform.up points
        // straight up.
        transform.eulerAngles = Vector3.zero;
    }

    override public void Spawn() {
        base.Spawn();

        isFalling = false;
        isAirborn = false;

        pixelSoldierAirborne.SetActive(false);
        airborneRenderer.sortingLayerName = "PlayField";

        crushable.EnableColliders();

        // Integer ranges give x from -50 to 49 and y from -100 to -51, so after normalizing the
        // soldier always heads down the screen: (0, -75) becomes (0, -1), and (49, -51) becomes
        // about (0.69, -0.72).
        float x = UnityEngine.Random.Range(-50, 50);
        float y = UnityEngine.Random.Range(-100, -50);

        direction = new Vector2(x, y);
        direction.Normalize();
    }

    override protected void UpdateDamageDirection() {
        //update position in damage direction
        transform.position = transform.position + new Vector3(dmgDirection.x, dmgDirection.y, 0) * dmgSpeed * Time.deltaTime;

        if (isOnGround == true) {
            if (dmgSpeed > 0) {
                // Ground knockback here slows by 20 per second, twice the base rate.
                dmgSpeed -= 20 * Time.deltaTime;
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

            //set sprite sort Order
            if (verticalVelocity > 0) {
                if (isAirborn == false) {
                    if (height > 0.35f) {
                        isAirborn = true;
                        airborneRenderer.sortingLayerName = "Flying";
                    }
                }
            }
            else {
                if (isAirborn) {
                    if (height < 0.35f) {
                        isAirborn = false;
                        airborneRenderer.sortingLayerName = "PlayField";
                    }
                }
            }

            if (height <= 0) {
                // Landing impact picks the effect: falling at 2 or faster gives a small puff and
                // the land sound at 0.8 volume, between 1.5 and 2 gives a mini puff at full
                // volume, and anything softer gives nothing.
                if (verticalVelocity <= -1.5f) {
                    Vector3 pos = transform.position;
                    if (isFacingRight) {
                        // The dust is shifted 0.175 toward the side the soldier faces.
                        pos.x += 0.175f;
                    }
                    else {
                        pos.x -= 0.175f;
                    }

                    if (verticalVelocity <= -2f) {
                        DustManager.Instance.SpawnDustPoofSmall(pos);
                        PlaySound(audioLand, 0.8f);
                    }
                    else {
                        DustManager.Instance.SpawnDustPoofMini(pos);
                        PlaySound(audioLand);
                    }
                }

                isOnGround = true;
                height = 0;
                verticalVelocity = 0;

                pixelSoldierAirborne.SetActive(false);

                // A soldier flagged as crushed ends its knockback on landing; otherwise it lands
                // and becomes crushable again.
                if (isCrushed) {
                    anim.SetTrigger("Crushed");

                    dmgDirection = Vector2.zero;
                    dmgSpeed = 0;
                    isDamageDirection = false;
                }
                else {
                    anim.SetTrigger("Land");
                    crushable.EnableColliders();
                }
            }

            //apply height scale to prefab
            float hScale = 1 + height * 0.75f;
            transform.localScale = new Vector3(hScale, hScale, hScale);

            //flip apply to update height position
            FlipApply();

            // The falling animation triggers once per life, on the first frame the body descends,
            // and Spawn clears the flag.
            if (isFalling == false) {
                if (verticalVelocity < 0) {
                    isFalling = true;

                    animAirborne.SetTrigger("Falling");
                }
            }

            //apply size scale
            pixelSoldierAirborne.transform.localScale = new Vector3(transform.localScale.y, transform.localScale.y, transform.localScale.y);
            //set position relative to the ground position
            pixelSoldierAirborne.transform.localPosition = new Vector3(0f, height * 0.75f, 0);
        }
    }

    override public void DamageDirection(float damageSpeed, Vector2 damageDirection, float dmgHeightVelocity) {
        base.DamageDirection(damageSpeed, damageDirection, dmgHeightVelocity);

        // Runs when the base accepted this knockback or one was already in progress.
        if (isDamageDirection) {
            pixelSoldierAirborne.SetActive(true);

            if (verticalVelocity > 0) {
                animAirborne.SetTrigger("Rising");
            }
            else {
                animAirborne.SetTrigger("Falling");
            }

            anim.SetTrigger("Killed");

            //Set colliders - only enable weapon collision
            colliderCollision.enabled = false;
            crushable.DisableColliders();
        }
    }

    override public void Crushed(bool isPlayer) {
        base.Crushed(isPlayer);

        // Colliders are switched off even when the base ignored the crush because the soldier was
        // airborne.
        crushable.DisableColliders();

        colliderCollision.enabled = false;
        colliderWeapon.enabled = false;

        // The crush sound needs isCrushed, which the base sets only for a grounded soldier.
        if (isCrushed) {
            PlaySound(audioCrush);
        }
    }

    protected override void SortOrder() {
        base.SortOrder();

        airborneRenderer.sortingOrder = baseRenderer.sortingOrder + 1;
    }
}
