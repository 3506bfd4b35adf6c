/*
 * Simulates a pooled piece of debris that is flung out, spins and bounces with shrinking height
 * and speed, slides to a halt and then freezes on the background layer. The Spawn overloads fill
 * in a random direction, then a random speed and vertical velocity from the configured ranges. The
 * last one optionally adds the velocity of the source object and resets rendering, particles and
 * crush state. Each Update counts down the optional trail particle, then AirDirection advances the
 * flight, bounce or slide. Once the piece settles, isInFinalLocation makes both AirDirection and
 * SortOrder return early, so the fixed background ordering is kept.
 */
using UnityEngine;

public class Debris : BaseMovement {
    public GameObject airBorne;
    protected Renderer airborneRenderer;
    private bool isAirborn;
    private bool isInFinalLocation;
    public bool isRotate = true;
    public bool isLandWithZeroRotation;
    public Vector2 speedRange;
    public Vector2 vertRange;
    public float spawnRadius;
    public float bounceReduction = 0.5f;
    public float groundSpeedReduction = 25f;
    public Crushable crushable;
    protected bool isCrushed;
    protected SpriteRenderer spriteRenderer;
    public Sprite spriteCrushed;
    public Sprite spriteShadow;

    private bool isParticle;
    public ParticleSystem debrisParticle;
    public bool isParticleStopOnGround;
    public float particleLifeTime = 1f;
    private float particleLifeTimeCounter;

    private float dustPoofCountdown;

    override protected void Awake() {
        base.Awake();

        airborneRenderer = airBorne.GetComponent<Renderer>();

        // The sprite renderer is fetched only when the piece is crushable; Spawn and Crushed rely
        // on it, so crushing needs a Crushable assigned.
        if (crushable != null) {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }

        if (debrisParticle != null) {
            isParticle = true;

            // A private instance of the particle prefab is parented to this piece and kept stopped
            // until Spawn plays it.
            debrisParticle = (ParticleSystem)Instantiate(debrisParticle);
            debrisParticle.transform.parent = transform;
            debrisParticle.transform.position = transform.position;

            debrisParticle.Stop();
        }
    }

    override protected void Update() {
        base.Update();

        if (isParticle) {
            if (debrisParticle.isPlaying) {
                // The trail emits for only particleLifeTime seconds after each spawn, counted down
                // only while the system is playing.
                particleLifeTimeCounter -= Time.deltaTime;
                if (particleLifeTimeCounter <= 0) {
                    debrisParticle.Stop();
                }
            }
        }

        AirDirection();

        if (IsBottomExit()) {
            gameObject.SetActive(false);
            airBorne.SetActive(false);
        }
    }

    protected void AirDirection() {
        // Settled pieces skip all motion, scaling and layer updates.
        if (isInFinalLocation)
            return;

        if (isOnGround == false) {
            height += verticalVelocity * Time.deltaTime;
            verticalVelocity -= gravity * Time.deltaTime;

            if (isRotate == true) {
                // Spin rate is speed × 80 degrees per second, so speed 3 turns 240 degrees per
                // second, clockwise when moving right.
                float rotationSpeed = speed * 80 * Time.deltaTime;
                if (direction.x > 0) {
                    //air should rotate clock-wise
                    airBorne.transform.Rotate(Vector3.forward * -rotationSpeed);
                }
                else {
                    //air should rotate counter-clock-wise
                    airBorne.transform.Rotate(Vector3.forward * rotationSpeed);
                }
            }

            //set sprite sort Order
            if (verticalVelocity > 0) {
                // The 0.35 threshold moves the piece to Flying only while rising and back to
                // PlayField only while falling.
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
                if (isParticle) {
                    if (isParticleStopOnGround) {
                        debrisParticle.Stop();
                    }
                }

                // A slow fall (0.75 or less) or a speed below 1 ends the bouncing. Until then
                // each ground contact counts as a bounce.
                if (Mathf.Abs(verticalVelocity) <= 0.75f || speed < 1) {
                    // Example: with bounceReduction 0.5, a landing at -2 bounces back at 1, the
                    // next landing near -1 bounces at 0.5, and a landing near -0.5 settles here;
                    // meanwhile speed shrinks from 4 to 3 to 2.25.
                    isOnGround = true;
                    height = 0;
                    verticalVelocity = 0;

                    if (isRotate) {
                        if (isLandWithZeroRotation == true) {
                            // Resets the airborne sprite to upright, so a spinning piece comes to
                            // rest unrotated.
                            airBorne.transform.rotation = Quaternion.AngleAxis(0, new Vector3(0, 0, 1));
                        }
                    }
                    if (crushable != null) {
                        crushable.EnableColliders();
                    }
                }
                else {
                    //bounce
                    //emit dust
                    dustPoofCountdown -= Time.deltaTime;
                    // The countdown advances only on bounce frames and refills by 0.02 after each
                    // puff, which limits how often bounce dust appears. A fresh piece starts at
                    // zero, so its first bounce emits.
                    if (dustPoofCountdown <= 0) {
                        DustManager.Instance.SpawnDustPoofMicro(transform.position);
                        dustPoofCountdown += 0.02f;
                    }

                    // Reversing and damping the vertical velocity makes each following arc lower.
                    verticalVelocity *= -bounceReduction;
                    speed *= 0.75f;
                }

                // Height is clamped to ground level whether the piece bounced or settled, so the
                // scale below returns to 1 on contact.
                height = 0;
            }

            //apply height scale to prefab in air
            float hScale = 1 + height * 0.75f;
            airBorne.transform.localScale = new Vector3(hScale, hScale, hScale);
            //set position relative to the ground position
            airBorne.transform.localPosition = new Vector3(0f, height * 0.75f, 0);
        }
        else {
            if (speed > 0) {
                // Sliding friction removes groundSpeedReduction per second; with the default 25,
                // speed 5 stops in 0.2 s.
                speed -= groundSpeedReduction * Time.deltaTime;
                if (speed < 0)
                    speed = 0;
            }
            else {
                //prefab is now in final location
                isInFinalLocation = true;

                //update rendering sorting order
                baseRenderer.sortingLayerName = "Background";
                airborneRenderer.sortingLayerName = "Background";
                // These fixed background orders stay in effect from here on, because SortOrder
                // returns early once the piece is in its final location.
                baseRenderer.sortingOrder = 4;
                airborneRenderer.sortingOrder = 5;
            }
        }

        //apply local scale to base
        transform.localScale = airBorne.transform.localScale;
    }

    public void Spawn(Vector3 pos, Vector2 dirOfOriginObject, float speedOfOriginObject) {
        // Integer components from -100 to 99 are normalized to a unit direction. A roll of (0, 0)
        // stays zero, since Vector2.Normalize sets very small vectors to zero.
        Vector2 dir = new Vector2(Random.Range(-100,100),Random.Range(-100,100));
        dir.Normalize();

        Spawn(pos, dir, dirOfOriginObject, speedOfOriginObject);
    }

    public void Spawn(Vector3 pos, Vector2 dir, Vector2 dirOfOriginObject, float speedOfOriginObject) {
        // Draws speed and vertical velocity uniformly from speedRange and vertRange, with x as the
        // minimum and y as the maximum.
        Spawn(pos, dir, Random.Range(speedRange.x, speedRange.y), Random.Range(vertRange.x, vertRange.y), dirOfOriginObject, speedOfOriginObject);
    }

    /// <summary>
    /// Activates and resets a pooled piece. It restores the PlayField layers, restarts the trail
    /// timer and turns crush colliders off until the piece settles.
    /// </summary>
    public void Spawn(Vector3 pos, Vector2 dir, float speed, float vertVelocity, Vector2 dirOfOriginObject, float speedOfOriginObject) {
        gameObject.SetActive(true);

        isInFinalLocation = false;

        baseRenderer.sortingLayerName = "PlayField";
        airborneRenderer.sortingLayerName = "PlayField";

        //set position
        transform.position = pos;

        if (isParticle) {
            debrisParticle.Stop();
            debrisParticle.Clear();
            debrisParticle.Play();
            particleLifeTimeCounter = particleLifeTime;
        }

        //slight randomness to position it spawned from
        if (spawnRadius > 0) {
            transform.position += new Vector3(Random.Range(-spawnRadius, spawnRadius), Random.Range(-spawnRadius, spawnRadius), 0);
        }

        //set air object sprite
        airBorne.SetActive(true);

        //set airborne state
        isAirborn = false;

        if (speedOfOriginObject > 0) {
            // The source object's velocity is added to the throw: own (1, 0) at speed 2 plus
            // source (0, 1) at speed 2 gives (2, 2), so speed becomes about 2.83 along (0.71,
            // 0.71).
            Vector2 currentMovement = (dir * speed) + (dirOfOriginObject * speedOfOriginObject);

            this.speed = Vector2.Distance(Vector2.zero, currentMovement);
            this.direction = currentMovement.normalized;
        }
        else {
            this.direction = dir;
            this.speed = speed;
        }

        this.verticalVelocity = vertVelocity;

        // Crushable pieces start uncrushed, with the shadow sprite and no colliders, and
        // AirDirection enables the colliders when the piece settles.
        if (crushable != null) {
            crushable.DisableColliders();

            isCrushed = false;
            spriteRenderer.sprite = spriteShadow;
        }

        isOnGround = false;
        height = 0;
        // The first height step is taken at spawn, so the piece starts just above the ground.
        height += verticalVelocity * Time.deltaTime;
    }

    public void Crushed(bool isPlayer) {
        // Only the first crush acts: the crushed sprite replaces the shadow, the airborne sprite
        // is hidden and the piece stops.
        if (isCrushed == false) {
            isCrushed = true;

            spriteRenderer.sprite = spriteCrushed;

            airBorne.SetActive(false);

            speed = 0;

            crushable.DisableColliders();
        }
    }

    override protected void SortOrder() {
        // Settled pieces keep the fixed background orders set in AirDirection.
        if (isInFinalLocation)
            return;

        base.SortOrder();

        airborneRenderer.sortingOrder = baseRenderer.sortingOrder + 1;
    }
}
