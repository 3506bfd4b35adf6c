/*
 * Drives a launched rider that arcs through the air, lands, skids to a stop and can then be
 * crushed. Launch puts it in the air with its crush colliders off. Each Update runs
 * DamageDirection, which integrates height under gravity while airborne; on touchdown it
 * re-enables those colliders, starts the drag particles and slows the ground speed. Crushed acts
 * only on the ground, and it scores and may drop a wrench once while the rider is alive. SortOrder
 * keeps the airborne sprite one order above the base sprite, and leaving the bottom of the screen
 * deactivates both objects.
 */
using System;
using UnityEngine;

public class BikeRider : BaseMovement {
    protected bool isAlive;
    protected bool isAirborn;

    public GameObject airborne;
    protected Renderer airborneRenderer;

    public Crushable crushable;

    public ParticleSystem particleDrag;

    public int pointsCrushValue;

    public int itemWrenchIronChance;
    public int itemWrenchGoldChance;

    protected bool isCrushed;

    private Animator anim;

    public AudioSource audioCrush;

    override protected void Awake() {
        base.Awake();

        anim = gameObject.GetComponent<Animator>();

        airborneRenderer = airborne.GetComponent<Renderer>();

        //particle stream
        particleDrag = (ParticleSystem)Instantiate(particleDrag);
        // The instance made above is parented here so the drag particles follow the rider, and it
        // stays stopped until the first landing plays it.
        particleDrag.transform.parent = transform;
        particleDrag.transform.position = transform.position;
        particleDrag.Stop();
    }

    override protected void Update() {
        base.Update();

        DamageDirection();

        if (IsBottomExit()) {
            gameObject.SetActive(false);
            airborne.SetActive(false);
        }
    }

    protected void DamageDirection() {
        if (isOnGround == true) {
            if (speed > 0) {
                // Ground friction removes 40 units per second, so speed 6 skids for 0.15 s, and
                // the clamp keeps speed from going negative.
                speed -= 40 * Time.deltaTime;
                if (speed < 0)
                    speed = 0;
            }
            else {
                // The particles stop on the frame after speed reaches zero, because the frame that
                // clamps it to zero still takes the branch above.
                particleDrag.Stop();
            }

        }
        else {
            //update height
            height += verticalVelocity * Time.deltaTime;
            //update height velocity
            verticalVelocity -= gravity * Time.deltaTime;

            //set sprite sort Order
            if (verticalVelocity > 0) {
                // The layer switches to Flying only while rising above 0.35 and back to PlayField
                // only while falling below it, so it changes once each way per jump.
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
                // Only a hard landing, falling at 1.5 or faster, raises a dust puff.
                if (verticalVelocity <= -1.5f) {
                    DustManager.Instance.SpawnDustPoofSmall(transform.position);
                }

                isOnGround = true;
                height = 0;
                verticalVelocity = 0;

                airborne.SetActive(false);

                particleDrag.Play();

                // A rider already flagged as crushed lands in its crushed pose and stays put;
                // otherwise it plays the landing and becomes crushable again.
                if (isCrushed) {
                    anim.SetTrigger("Crushed");

                    direction = Vector2.zero;
                    speed = 0;
                }
                else {
                    anim.SetTrigger("Land");
                    crushable.EnableColliders();
                }
            }
                        
            //apply height scale to prefab
            float hScale = 1 + height * 0.75f;
            // Height enlarges the rider for depth: height 0.4 gives scale 1 + 0.4 × 0.75 = 1.3,
            // and a landed rider at height 0 returns to 1.
            transform.localScale = new Vector3(hScale, hScale, hScale);

            //apply size scale
            airborne.transform.localScale = new Vector3(transform.localScale.y, transform.localScale.y, transform.localScale.y);
            //set position relative to the ground position
            airborne.transform.localPosition = new Vector3(0f, height * 0.75f, 0);
        }
    }

    /// <summary>
    /// Reactivates a pooled rider and resets its flags and particles before flight. The first
    /// height step is taken here, so the rider starts just above the ground, and its colliders stay
    /// off until DamageDirection detects the landing.
    /// </summary>
    public void Launch(Vector3 pos, Vector2 dir, float speed) {
        gameObject.SetActive(true);

        isAirborn = false;
        isAlive = true;
        isCrushed = false;

        particleDrag.Stop();
        particleDrag.Clear();

        transform.position = pos;

        anim.SetTrigger("Spawn");

        //set air object sprite
        airborne.SetActive(true);

        direction = dir;
        this.speed = speed;
        verticalVelocity = 2.5f;

        isOnGround = false;
        height = 0;
        height += verticalVelocity * Time.deltaTime;

        crushable.DisableColliders();
    }

    public void Crushed(bool isPlayer) {
        // Crushing is ignored in the air. The sound plays only on the first crush, while the
        // trigger and the stop repeat on every grounded call.
        if (isOnGround) {
            if (isCrushed == false) {
                audioCrush.Play ();
            }

            anim.SetTrigger("Crushed");
            isCrushed = true;

            direction = Vector2.zero;
            speed = 0;

            particleDrag.Stop();

            if (isAlive) {
                if (isPlayer) {
                    GameScreen.Instance.ScoreAdd(pointsCrushValue, transform.position);
                    GameScreen.Instance.EnemyKilled(EnemyType.BikeRider, DamageType.PlayerCrushed);

                    // Range(1, 100) gives 1 to 99. With gold 5 and iron 20, rolls 1–4 drop gold,
                    // 5–19 drop iron and the rest drop nothing, so the iron threshold includes the
                    // gold one.
                    int chance = UnityEngine.Random.Range(1, 100);
                    if (chance < itemWrenchGoldChance) {
                        ItemManager.Instance.SpawnWrenchGold(transform.position);
                    }
                    else if (chance < itemWrenchIronChance) {
                        ItemManager.Instance.SpawnWrenchIron(transform.position);
                    }
                }
                // Clearing isAlive makes the scoring and the collider shutdown happen only once
                // per launch.
                isAlive = false;

                crushable.DisableColliders();
            }
        }
    }

    protected override void SortOrder() {
        base.SortOrder();

        airborneRenderer.sortingOrder = baseRenderer.sortingOrder + 1;
    }
}
