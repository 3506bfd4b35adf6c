/*
 * Adds a fire cycle to the soldier: it walks for a random delay, stops to aim, fires a small
 * rocket 0.75 seconds later, holds for another 0.5 seconds and then walks on in its stored
 * direction. Each shot raises fireTimeMultiplier, which lengthens the shortest wait before the
 * next aim. Repaired cancels any aim and postpones the next one by 10 seconds.
 */
using System;
using UnityEngine;

public class PixelSoldierRocket : PixelSoldier {
    protected bool isAiming;
    protected float timeTillAim;
    protected float timeTillFire;
    protected Vector2 storedDirection;

    private bool isFired;

    protected int fireTimeMultiplier = 1;

    protected override void Update() {
        if (isAlive) {
            // The cycle runs only while the soldier is alive. After firing, the same timer keeps
            // counting below zero, so the hold lasts until it reaches -0.5.
            if (isAiming == false) {
                timeTillAim -= Time.deltaTime;

                if (timeTillAim <= 0) {
                    anim.SetTrigger("Aim");
                    isAiming = true;
                    isFired = false;

                    storedDirection = direction;
                    direction = Vector2.zero;
                }
            }
            else {
                if (isFired == false) {
                    timeTillFire -= Time.deltaTime;
                    if (timeTillFire <= 0) {
                        Fire();
                        isFired = true;
                    }
                }
                else {
                    timeTillFire -= Time.deltaTime;
                    if (timeTillFire <= -0.5f) {
                        anim.SetTrigger("Spawn");
                        direction = storedDirection;
                        isAiming = false;
                        ResetAiming();
                    }
                }
            }
        }

        base.Update();
    }

    override public void Spawn() {
        base.Spawn();

        storedDirection = direction;
        fireTimeMultiplier = 1;

        ResetAiming();
    }

    protected void ResetAiming() {
        isAiming = false;
        // The lower bound grows with each shot: after one shot the multiplier is 2, giving 1.5 to
        // 2.5 seconds, and after two shots it gives 2.25 to 2.5.
        timeTillAim = UnityEngine.Random.Range(0.75f * fireTimeMultiplier, 2.5f);
        timeTillFire = 0.75f;
    }

    /// <summary>
    /// Fires straight down the screen, because PixelSoldier.Update zeroes the rotation, which makes
    /// -transform.up world down.
    /// </summary>
    protected void Fire() {
        // fire bullet

        BulletManager.Instance.SpawnRocketSmall(transform.position, -transform.up, Quaternion.AngleAxis(180, Vector3.forward));

        fireTimeMultiplier += 1;
    }

    override public void Repaired() {
        if (gameObject.activeInHierarchy) {
            if (isAlive) {
                if (isAiming) {
                    anim.SetTrigger("Spawn");

                    direction = storedDirection;
                    isAiming = false;
                }

                // A 10-second wait holds off the next aim, and the fire timer is reset for when it
                // comes.
                timeTillAim = 10;
                timeTillFire = 0.75f;
            }
        }
    }
}
