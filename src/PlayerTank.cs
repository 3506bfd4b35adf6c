/*
 * Drives the player's tank as a singleton: the input-facing methods (Turn, Boost,
 * TargetTurretRotation, Fire) only record targets or requests, and Update turns them into motion
 * once the engine has started. Each frame runs reload, turret aim, boost, cruise speed, tread
 * steering, track spawning and scroll output in that order, so flags raised by the speed and
 * steering steps reach GameScreen's scroll speed and the animators in the same frame. Heading and
 * speed are not applied to the tank's position here; they become a scroll vector for the world.
 * Death halts control and lets the speed coast to zero, and Reset, registered with GameScreen in
 * Start, restores the tank for a new round.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerTank : MonoBehaviour {
    /// <summary>
    /// Set in Awake; other classes reach the tank through this single instance.
    /// </summary>
    public static PlayerTank Instance;

    public GameObject tankTurret;
    public GameObject tankBody;
    public GameObject tankTreads;
 
    public GameObject supplyMagnet;

    private bool isDead;
    private bool isEngineStarted;

    public int health;
    public int healthCurrent;

    private AudioSource audioSource;
    public AudioSource audioSourceEngine;
    public AudioSource audioSourceTurret;
    public AudioSource audioTurretRotation;
    public AudioSource audioTankExplosion;
    public AudioSource audioFireFail;


    private Animator animBody;
    public AudioClip soundEngineIdle;

    public ParticleSystem destroyedTankParticle;

    private Animator animTreads;
    /// <summary>
    /// Spacing between track marks, counted down at ten times the tread speed per second by Tracks.
    /// </summary>
    public float trackInterval = 0.25f;
    private float trackIntervalCounter = 0.25f;
    private bool isCruiseSpeedReached;
    private bool isScrollSpeedUpdate;
    public float treadSpeedMax = 2.5f;
    public float treadSpeedBuildUp = 3f;
    private bool isTreadActivelyTurning;
    /// <summary>
    /// Set by Turn so that Turning writes the tread transform only on frames where steering input
    /// arrived.
    /// </summary>
    private bool isTreadRotateAssignNecessary;
    private Vector2 treadDirection;
    /// <summary>
    /// Current forward speed: 0 after Reset, eased toward treadSpeedMax by Cruise, set straight to
    /// the boost speed while boosting.
    /// </summary>
    private float treadSpeedCurrent;
    /// <summary>
    /// Tread heading in degrees, kept within plus or minus treadRotateClamp (45).
    /// </summary>
    private float treadRotateCurrent;
    private float treadRotateTarget;
    public float treadRotateSpeedMax = 60f;
    public float treadRotateSpeedBuildup = 120f;
    private float treadRotateSpeed;
    private float treadRotateClamp = 45f;

    /// <summary>
    /// Value from 0 to 1, used directly as the pitch of the turret rotation sound.
    /// </summary>
    private float turretWindUp;
    private bool isAiming;
    public float turretRotationClamp = 60f;
    private float turretRotationSpeed;
    public float turretRotationSpeedMax = 80f;
    private float turretRotationTarget;
    /// <summary>
    /// Turret angle read back from the transform, in the sign-flipped form described in Aim.
    /// </summary>
    public float turretRotationCurrent;
    public float turretRotationNeeded;
    public float turretWeaponExitDist = 1.25f;

    public float reloadCounter = 2f;
    public float reloadCounterReset = 2f;
    /// <summary>
    /// Chooses which of the two registered bullet prefabs BulletManager spawns; toggled by
    /// SwapWeapon and set back to the first by Reset.
    /// </summary>
    protected bool isBulletType1;
    public GameObject bulletType1;
    public GameObject bulletType2;
    public BoostMeter boostMeter;
    protected Vector2 direction;
    /// <summary>
    /// True once reloadCounter has run out; Fire refuses to shoot until then.
    /// </summary>
    private bool isReloaded;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        PlayerControls.Instance.SetTank(gameObject);

        audioSource = GetComponent<AudioSource>();
        animTreads = tankTreads.GetComponent<Animator>();
        animTreads.speed = 0;
        if (animTreads == null) {
            isScrollSpeedUpdate = true;
        }

        // The turret follows tread steering as a child of the treads; SetTurretRotation writes
        // world-space angles, which is why TargetTurretRotation clamps the aim relative to the
        // treads' heading.
        tankTurret.transform.SetParent(tankTreads.transform);
        animBody = tankBody.GetComponent<Animator>();

        audioSourceEngine.clip = soundEngineIdle;
        audioSourceEngine.loop = true;
        audioSourceEngine.Stop();

        audioSourceTurret.loop = true;
        audioTurretRotation.Stop();

        // Replaces the prefab reference with a scene instance parented to the tank, kept stopped
        // until Death plays it.
        destroyedTankParticle = Instantiate(destroyedTankParticle);
        destroyedTankParticle.transform.SetParent(transform);
        destroyedTankParticle.Stop();

        isBulletType1 = true;
        // Both prefabs are registered up front; the bool marks which one is type 1.
        BulletManager.Instance.SetPlayerBullet(bulletType1, true);
        BulletManager.Instance.SetPlayerBullet(bulletType2, false);
        // Reset is invoked by GameScreen on each game reset.
        GameScreen.Instance.GameResetAdd(Reset);
    }

    private void Update () {
        // After death the speed coasts down at treadSpeedBuildUp per second while scrolling and
        // tracks keep updating; from 2.5 at 3 per second it reaches 0 in about 0.83 s.
        if (isDead) {
            if (treadSpeedCurrent > 0) {
                treadSpeedCurrent -= treadSpeedBuildUp * Time.deltaTime;
                if (treadSpeedCurrent <= 0) {
                    treadSpeedCurrent = 0;
                }
                isScrollSpeedUpdate = true;
                ScrollSpeedUpdate();
                Tracks();
            }
        } else if (isEngineStarted) {
            Reload();
            Aim();
            boostMeter.BoostUpdate();
            Cruise();
            Turning();
            Tracks();
            ScrollSpeedUpdate();
        }
	}

    /// <summary>
    /// Counts reloadCounter down each frame; Fire sets it back to reloadCounterReset and clears
    /// isReloaded.
    /// </summary>
    private void Reload() {
        if (!isReloaded) {
            reloadCounter -= Time.deltaTime;
            if (reloadCounter <= 0) {
                isReloaded = true;
            }
        }
    }

    /// <summary>
    /// Steps the turret toward turretRotationTarget at a constant turretRotationSpeedMax degrees
    /// per second, snapping when less than one frame's step remains, and drives the rotation sound.
    /// </summary>
    private void Aim() {
        bool turning = false;
        if (isAiming) {
            bool perform = true;
            // eulerAngles.z is 0 to 360; this maps it to a signed angle with the sign flipped, so
            // 350 becomes 10 and 10 becomes -10, the same form TargetTurretRotation uses for its
            // target.
            turretRotationCurrent = tankTurret.transform.eulerAngles.z;
            if (turretRotationCurrent > 180) {
                turretRotationCurrent = (turretRotationCurrent - 360) * -1;
            } else {
                turretRotationCurrent *= -1;
            }

            turretRotationNeeded = turretRotationTarget - turretRotationCurrent;
            if (turretRotationNeeded == 0) {
                perform = false;
                turretRotationSpeed = 0;
            } else if (turretRotationNeeded > 0) {
                turretRotationSpeed = turretRotationSpeedMax;
            } else {
                turretRotationSpeed = -turretRotationSpeedMax;
            }

            if (perform) {
                float rotationToSet = turretRotationCurrent;
                // Snapping keeps the turret from overshooting and jittering about the target; at
                // 80 degrees per second and 60 fps one step is about 1.33 degrees.
                if (Mathf.Abs(turretRotationNeeded) < Mathf.Abs(turretRotationSpeed * Time.deltaTime)) {
                    turretRotationSpeed = 0;
                    turretRotationCurrent = turretRotationTarget;
                    rotationToSet = turretRotationTarget;
                } else {
                    rotationToSet += turretRotationSpeed * Time.deltaTime;
                    turning = true;
                }

                // The added 180 is removed again by SetTurretRotation, so together they write z =
                // -rotationToSet: 10 becomes 190, then z = -370, read back next frame as 350 and
                // so as 10.
                if (rotationToSet < 180f) {
                    rotationToSet += 180f;
                } else {
                    rotationToSet *= -1f;
                }
                SetTurretRotation(rotationToSet);
            }
        }
        
        // While turning, the sound's pitch rises at 3 per second up to 1 (about 0.33 s); otherwise
        // it falls at 5 per second to 0 (0.2 s), after which the sound is stopped.
        if (turning) {
            if (!audioTurretRotation.isPlaying) {
                audioTurretRotation.Play();
            }
            if (turretWindUp < 1) {
                turretWindUp += 3f * Time.deltaTime;
                if (turretWindUp > 1) {
                    turretWindUp = 1;
                }
                audioTurretRotation.pitch = turretWindUp;
            }
        } else {
            if (turretWindUp > 0) {
                turretWindUp -= 5f * Time.deltaTime;
                if (turretWindUp <= 0) {
                    turretWindUp = 0;
                }
                audioTurretRotation.pitch = turretWindUp;
            } else {
                if (audioTurretRotation.isPlaying) {
                    audioTurretRotation.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Returns false with the fail sound when dead, not yet reloaded or under the NoFire score
    /// type. On success it spawns the selected bullet turretWeaponExitDist units ahead along the
    /// turret's up axis and restarts the reload countdown; PullArrowControls plays its reload
    /// animation only when this returns true.
    /// </summary>
    public bool Fire(float power) {
        if (isDead || !isReloaded) {
            audioFireFail.Play();
            return false;
        }
        if (GameScreen.Instance.scoreType == ScoreType.NoFire) {
            audioFireFail.Play();
            return false;
        }
        Vector3 posToSpawn = tankTurret.transform.position + tankTurret.transform.up * turretWeaponExitDist;
        BulletManager.Instance.SpawnPlayerBullet(posToSpawn, tankTurret.transform.up, power, tankTurret.transform.rotation, isBulletType1);
        isReloaded = false;
        reloadCounter = reloadCounterReset;
        return true;
    }

    public void SwapWeapon() {
        if (isBulletType1) {
            isBulletType1 = false;
        } else {
            isBulletType1 = true;
        }
    }

    /// <summary>
    /// Only sets the target; Aim moves the turret toward it each frame while isAiming stays true.
    /// The incoming angle is negated to match Aim's form, then clamped to within
    /// turretRotationClamp of the treads' heading: with the treads at 20 and a clamp of 60, the
    /// target stays between -40 and 80.
    /// </summary>
    public void TargetTurretRotation(float targetRotation) {
        isAiming = true;
        turretRotationTarget = targetRotation * -1;
        float tankCurrentRotation = tankTreads.transform.eulerAngles.z;
        if (tankCurrentRotation > 180) {
            tankCurrentRotation = (tankCurrentRotation - 360) * -1;
        } else {
            tankCurrentRotation *= -1;
        }
        if (turretRotationTarget > turretRotationClamp + tankCurrentRotation) {
            turretRotationTarget = turretRotationClamp + tankCurrentRotation;
        } else if (turretRotationTarget < -turretRotationClamp + tankCurrentRotation) {
            turretRotationTarget = -turretRotationClamp + tankCurrentRotation;
        }
    }

    /// <summary>
    /// Leaves the turret where it is, since Aim skips all rotation while isAiming is false.
    /// </summary>
    public void StopTurretRotation() {
        isAiming = false;
    }

    /// <summary>
    /// Writes world-space z as -(rotationToSet + 180); callers pass 180 for a zero angle, which
    /// gives z = -360, the same as 0.
    /// </summary>
    private void SetTurretRotation(float rotationToSet) {
        tankTurret.transform.eulerAngles = new Vector3(0f, 0f, -(rotationToSet + 180));
    }

    /// <summary>
    /// Returns the value from Aim's last read, in its sign-flipped form, not a fresh read of the
    /// transform.
    /// </summary>
    public float GetTurretRotation {
        get { return turretRotationCurrent; }
    }

    /// <summary>
    /// While boosting, the speed jumps straight to BoostSpeed. Otherwise it eases toward
    /// treadSpeedMax from either side at treadSpeedBuildUp per second, so going from 0 to 2.5 at 3
    /// per second takes about 0.83 s. Each change raises isScrollSpeedUpdate so the new speed
    /// reaches the scroll output this frame.
    /// </summary>
    private void Cruise() {
        if (boostMeter.IsBoosting) {
            if (treadSpeedCurrent != boostMeter.BoostSpeed) {
                isCruiseSpeedReached = false;
                treadSpeedCurrent = boostMeter.BoostSpeed;
                isScrollSpeedUpdate = true;
            }
        } else if (treadSpeedCurrent != treadSpeedMax) {
            if (treadSpeedCurrent > treadSpeedMax) {
                treadSpeedCurrent -= treadSpeedBuildUp * Time.deltaTime;
                if (treadSpeedCurrent <= treadSpeedMax) {
                    treadSpeedCurrent = treadSpeedMax;
                    isCruiseSpeedReached = true;
                }
            } else {
                treadSpeedCurrent += treadSpeedBuildUp * Time.deltaTime;
                if (treadSpeedCurrent >= treadSpeedMax) {
                    treadSpeedCurrent = treadSpeedMax;
                    isCruiseSpeedReached = true;
                }
            }
            isScrollSpeedUpdate = true;
        }
    }

    /// <summary>
    /// Eases treadRotateCurrent toward treadRotateTarget: the speed builds by
    /// treadRotateSpeedBuildup per second up to treadRotateSpeedMax and drops to zero when the
    /// direction reverses, and the angle is clamped to plus or minus 45 and never passes the
    /// target.
    /// </summary>
    private void Turning() {
        if (isTreadActivelyTurning) {
            if (treadRotateTarget < treadRotateCurrent) {
                if (treadRotateSpeed > 0) {
                    treadRotateSpeed = 0;
                }
                treadRotateSpeed -= treadRotateSpeedBuildup * Time.deltaTime;
                if (treadRotateSpeed < -treadRotateSpeedMax) {
                    treadRotateSpeed = -treadRotateSpeedMax;
                }
                treadRotateCurrent += treadRotateSpeed * Time.deltaTime;
                if (treadRotateCurrent < -treadRotateClamp) {
                    treadRotateCurrent = -treadRotateClamp;
                    treadRotateSpeed = 0;
                }
                if (treadRotateCurrent < treadRotateTarget) {
                    treadRotateCurrent = treadRotateTarget;
                    treadRotateSpeed = 0;
                }
            } else {
                if (treadRotateSpeed < 0) {
                    treadRotateSpeed = 0;
                }
                treadRotateSpeed += treadRotateSpeedBuildup * Time.deltaTime;
                if (treadRotateSpeed > treadRotateSpeedMax) {
                    treadRotateSpeed = treadRotateSpeedMax;
                }
                treadRotateCurrent += treadRotateSpeed * Time.deltaTime;
                if (treadRotateCurrent > treadRotateClamp) {
                    treadRotateCurrent = treadRotateClamp;
                    treadRotateSpeed = 0;
                }
                if (treadRotateCurrent > treadRotateTarget) {
                    treadRotateCurrent = treadRotateTarget;
                    treadRotateSpeed = 0;
                }
            }
            // Cleared every frame: unless Turn sets it again before the next Update, the else
            // branch stops the rotation at once and pins the target where the treads are.
            isTreadActivelyTurning = false;
        } else {
            treadRotateSpeed = 0;
            treadRotateTarget = treadRotateCurrent;
        }
        if (isTreadRotateAssignNecessary) {
            // Uses the same +180 encoding as Aim, which SetTreadRotation removes again. Raising
            // the scroll flag makes ScrollSpeedUpdate recompute the direction for the new heading.
            float rotationToSet = treadRotateCurrent;
            if (rotationToSet < 180f) {
                rotationToSet += 180f;
            } else {
                rotationToSet *= -1f;
            }
            SetTreadRotation(rotationToSet);
            isScrollSpeedUpdate = true;
            isTreadRotateAssignNecessary = false;
        }
    }

    /// <summary>
    /// When the counter reaches zero, one track spawns and the overshoot carries over; if a frame
    /// overshoots a whole interval, the counter restarts instead, so at most one track spawns per
    /// frame. At speed 2.5 and 60 fps a frame takes about 0.42 off an interval of 0.25, so a track
    /// spawns every frame; at speed 0.5 one spawns about every third frame.
    /// </summary>
    private void Tracks() {
        trackIntervalCounter -= treadSpeedCurrent * 10f * Time.deltaTime;
        if (trackIntervalCounter <= 0) {
            if (trackIntervalCounter <= -trackInterval) {
                trackIntervalCounter = trackInterval;
            } else {
                trackIntervalCounter += trackInterval;
            }
            SpawnTrack();
        }
    }

    /// <summary>
    /// Runs only when a flag was raised. The heading becomes the unit direction (-cos(a - 90),
    /// sin(a - 90)), which is (0, -1) at 0 degrees and about (-0.71, -0.71) at 45. Scaled by the
    /// speed it becomes GameScreen's scroll speed, and both animators play at speed divided by
    /// treadSpeedMax, which is 1 at cruise and 0 when stopped.
    /// </summary>
    private void ScrollSpeedUpdate() {
        if (isScrollSpeedUpdate) {
            float rotationToUse = treadRotateCurrent - 90f;
            rotationToUse *= Mathf.Deg2Rad;
            direction = new Vector2(-Mathf.Cos(rotationToUse), Mathf.Sin(rotationToUse));
            GameScreen.Instance.SetScrollSpeed(direction * treadSpeedCurrent);
            animTreads.speed =  treadSpeedCurrent / treadSpeedMax;
            animBody.speed = treadSpeedCurrent / treadSpeedMax;
            isScrollSpeedUpdate = false;
        }
    }

    /// <summary>
    /// The body copies the treads' rotation, so both point the same way after every write.
    /// </summary>
    private void SetTreadRotation(float rotationToSet) {
        tankTreads.transform.eulerAngles = new Vector3(0f, 0f, -(rotationToSet + 180));
        tankBody.transform.rotation = tankTreads.transform.rotation;
    }

    /// <summary>
    /// Moves only the steering target, by treadRotateSpeedBuildup times deltaTime per call, within
    /// plus or minus treadRotateClamp; left lowers it. The call is ignored under the NoTurn score
    /// type, and Turning performs the actual rotation in Update.
    /// </summary>
    public void Turn(bool isLeft) {
        if (GameScreen.Instance.scoreType == ScoreType.NoTurn) {
            return;
        }
        isTreadActivelyTurning = true;
        isTreadRotateAssignNecessary = true;
        if (isLeft) {
            treadRotateTarget -= treadRotateSpeedBuildup * Time.deltaTime;
            if (treadRotateTarget < -treadRotateClamp) {
                treadRotateTarget = -treadRotateClamp;
            }
        } else {
            treadRotateTarget += treadRotateSpeedBuildup * Time.deltaTime;
            if (treadRotateTarget > treadRotateClamp) {
                treadRotateTarget = treadRotateClamp;
            }
        }
    }

    /// <summary>
    /// The request is passed to BoostMeter only while the tank is alive.
    /// </summary>
    public void Boost() {
        if (!isDead) {
            boostMeter.Boost();
        }
    }

    /// <summary>
    /// Places the mark slightly ahead along the last direction computed by ScrollSpeedUpdate,
    /// offset by ten times one frame's deltaTime.
    /// </summary>
    private void SpawnTrack() {
        Vector2 spawnOffset = direction * 10f * Time.deltaTime;
        TrackManager.Instance.SpawnTrackPlayer(tankTreads.transform.position + new Vector3(spawnOffset.x, spawnOffset.y, 0), tankTreads.transform.rotation);
    }

    /// <summary>
    /// Heading in degrees within plus or minus 45, not the encoded value written to the transform.
    /// </summary>
    public float GetTreadRotation {
        get { return treadRotateCurrent; }
    }

    /// <summary>
    /// Ignored once dead, so Death runs only once even if later hits push health further below
    /// zero.
    /// </summary>
    public void Damage(int damageAmount) {
        if (!isDead) {
            healthCurrent -= damageAmount;
            if (healthCurrent <= 0) {
                Death();
            }
        }
    }

    /// <summary>
    /// Until this runs, Update does nothing for a living tank; Reset clears the flag again.
    /// </summary>
    public void StartEngine() {
        isEngineStarted = true;
        audioSourceEngine.Play();
    }

    /// <summary>
    /// isDead is set first so that Damage, Fire, Boost and Update's control path stop at once;
    /// AimEnd cancels any pull in progress and releases the turret.
    /// </summary>
    private void Death() {
        isDead = true;
        DustManager.Instance.SpawnDustPoofTanTank(new Vector3 (0f, -3.4f, 0f));
        audioTankExplosion.Play();
        CameraManager.Instance.CameraShake(12f, 1.5f);
        GameScreen.Instance.PlayerDied();
        audioSourceEngine.Stop();
        audioTurretRotation.Stop();
        destroyedTankParticle.Play();
        PullArrowControls.Instance.AimEnd();
        EnemyManager.Instance.PlayerDied();
    }

    /// <summary>
    /// When requested, volume is drawn from 0.8 to 1 and pitch from 0.75 to 1; the pitch remains
    /// set on this source until the next call.
    /// </summary>
    public void PlaySound(AudioClip clipToPlay, bool variableVolume, bool variablePitch) {
        float volToPlay;
        if (variableVolume) {
            volToPlay = Random.Range(0.8f, 1f);
        } else {
            volToPlay = 1f;
        }
        if (variablePitch) {
            audioSource.pitch = Random.Range(0.75f, 1f);
        } else {
            audioSource.pitch = 1f;
        }
        audioSource.PlayOneShot(clipToPlay, volToPlay);
    }

    /// <summary>
    /// Same as PlaySound but on the turret source, so firing sounds leave the pitch of the main
    /// source alone.
    /// </summary>
    public void PlayWeaponFire(AudioClip clipToPlay, bool variableVolume, bool variablePitch) {
        float volToPlay;
        if (variableVolume) {
            volToPlay = Random.Range(0.8f, 1f);
        } else {
            volToPlay = 1f;
        }
        if (variablePitch) {
            audioSourceTurret.pitch = Random.Range(0.75f, 1f);
        } else {
            audioSourceTurret.pitch = 1f;
        }
        audioSourceTurret.PlayOneShot(clipToPlay, volToPlay);
    }

    /// <summary>
    /// Maps each unlock level from 0 to 4 to fixed values; a level outside that range leaves the
    /// current values unchanged. In every case shown, steering build-up is twice the steering
    /// maximum, and the reload level also sets the running counter so the new time applies to the
    /// next reload.
    /// </summary>
    public void ApplyUnlocks() {
        supplyMagnet.GetComponent<SupplyMagnet>().SetMagnetLevel(PlayerUnlocks.Instance.supplyMagnet);
        BulletManager.Instance.ApplyUnlocks();
        switch (PlayerUnlocks.Instance.tankSteering) {
            case 0:
                treadRotateSpeedMax = 60f;
                treadRotateSpeedBuildup = 120f;
                break;
            case 1:
                treadRotateSpeedMax = 70f;
                treadRotateSpeedBuildup = 140f;
                break;
            case 2:
                treadRotateSpeedMax = 80f;
                treadRotateSpeedBuildup = 160f;
                break;
            case 3:
                treadRotateSpeedMax = 90f;
                treadRotateSpeedBuildup = 180f;
                break;
            case 4:
                treadRotateSpeedMax = 100f;
                treadRotateSpeedBuildup = 200f;
                break;
        }
        switch (PlayerUnlocks.Instance.tankTurret) {
            case 0:
                turretRotationSpeedMax = 80f;
                break;
            case 1:
                turretRotationSpeedMax = 100f;
                break;
            case 2:
                turretRotationSpeedMax = 130f;
                break;
            case 3:
                turretRotationSpeedMax = 180f;
                break;
            case 4:
                turretRotationSpeedMax = 210f;
                break;
        }
        switch (PlayerUnlocks.Instance.tankReload) {
            case 0:
                reloadCounter = 2f;
                reloadCounterReset = 2f;
                break;
            case 1:
                reloadCounter = 1.5f;
                reloadCounterReset = 1.5f;
                break;
            case 2:
                reloadCounter = 1f;
                reloadCounterReset = 1f;
                break;
            case 3:
                reloadCounter = 0.75f;
                reloadCounterReset = 0.75f;
                break;
            case 4:
                reloadCounter = 0.5f;
                reloadCounterReset = 0.5f;
                break;
        }
        boostMeter.ApplyUnlocks();
    }

    /// <summary>
    /// Returns treads and turret to the zero heading and stops the animators and the wreck effect;
    /// health, isDead and speed are left for Reset.
    /// </summary>
    public void Repairing() {
        destroyedTankParticle.Stop();

        treadRotateCurrent = 0;
        treadRotateTarget = 0;
        treadRotateSpeed = 0;
        SetTreadRotation( 180f);

        turretRotationCurrent = 0;
        turretRotationNeeded = 0;
        SetTurretRotation( 180);

        animTreads.speed = 0;
        animBody.speed = 0;
    }

    /// <summary>
    /// Called through GameScreen's reset list. Speed is zeroed before ScrollSpeedUpdate so a zero
    /// scroll speed is pushed out straight away, and isReloaded starts true so the first shot needs
    /// no wait. The engine stays off until StartEngine.
    /// </summary>
    public void Reset () {
        isDead = false;
        isEngineStarted = false;

        healthCurrent = health;
        destroyedTankParticle.Stop();
        destroyedTankParticle.Clear();
        isCruiseSpeedReached = false;
        trackIntervalCounter = trackInterval;
        isTreadActivelyTurning = false;
        treadRotateCurrent = 0;
        treadRotateTarget = 0;
        treadRotateSpeed = 0;
        SetTreadRotation(180f);
        treadSpeedCurrent = 0;
        isScrollSpeedUpdate = true;
        ScrollSpeedUpdate();
        animTreads.speed = 0;
        animBody.speed = 0;

        isBulletType1 = true;
        turretRotationCurrent = 0;
        turretRotationNeeded = 0;
        SetTurretRotation(180f);
        boostMeter.Reset();
        isReloaded = true;
    }
}
