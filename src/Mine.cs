/*
 * Makes the enemy a mine that explodes instead of dying normally. Crushing or lethal damage leads
 * to Detonate, which plays the sound and camera shake, reports the kill, and spawns a large
 * explosion, dust and mine debris. Who caused the blast decides whether it scores and whom it
 * hurts. Repaired sets the mine off with the same effects but without reporting a kill.
 */
using UnityEngine;

public class Mine : EnemyBase {
    public Crushable crushable;
    public AudioClip audioExplode;

    override public void Crushed(bool isPlayer) {
        // Only a live mine detonates, and it never enters the base crushed state.
        if (isAlive == true) {
            //detonate mine
            if (isPlayer) {
                Detonate(DamageType.PlayerCrushed);
            }
            else {
                Detonate(DamageType.EnemyCrushed);
            }
        }
    }

    override public void Damage(int damage, DamageType damageType) {
        if (isAlive == false)
            return;

        healthCurrent -= damage;

        if (healthCurrent <= 0) {
            isAlive = false;
            isWeaponCollidable = false;

            Detonate(damageType);
        }
    }


    protected void Detonate(DamageType damageType) {
        isAlive = false;
        isWeaponCollidable = false;

        PlaySound(audioExplode);

        anim.SetTrigger("Killed");

        CameraManager.Instance.CameraShake(4, 0.6f);

        bool isPlayer = false;

        // Only player explosions, grenades and mines count as player-caused. A player crush falls
        // into the other branch, so it reports EnemyCrushed, scores nothing and uses a blast
        // applied to both sides.
        switch (damageType) {
            case DamageType.EnemyExplosion:
            case DamageType.EnemyCrushed:
            case DamageType.EnemyGrenade:
            case DamageType.EnemyMine:
                break;
            case DamageType.PlayerCrushed:
                break;
            case DamageType.PlayerExplosion:
            case DamageType.PlayerGrenade:
            case DamageType.PlayerMine:
                isPlayer = true;
                break;
            default:
                break;
        }

        if (isPlayer) {
            // Reporting PlayerExplosion scores pointValue and rolls a wrench drop in Killed, and
            // this blast damages only enemies.
            Killed(DamageType.PlayerExplosion);

            ExplosionManager.Instance.SpawnExplosionLarge(transform.position, 1, DamageType.PlayerMine, DamageAppliedTo.enemy);
            DustManager.Instance.SpawnDustExplosionLarge(transform.position);
        }
        else {
            Killed(DamageType.EnemyCrushed);

            ExplosionManager.Instance.SpawnExplosionLarge(transform.position, 1, DamageType.EnemyMine, DamageAppliedTo.both);
            DustManager.Instance.SpawnDustExplosionLarge(transform.position);
        }

        DebrisManager.Instance.MineExplosion(transform.position);
    }

    override public void Repaired() {
        if (gameObject.activeInHierarchy) {
            // Only an active, live mine reacts, and it goes off without calling Killed, so it
            // gives no score or drop.
            if (isAlive == true) {
                isAlive = false;
                isWeaponCollidable = false;

                PlaySound(audioExplode);

                anim.SetTrigger("Killed");

                CameraManager.Instance.CameraShake(4, 0.6f);

                ExplosionManager.Instance.SpawnExplosionLarge(transform.position, 0, DamageType.PlayerMine, DamageAppliedTo.enemy);
                DustManager.Instance.SpawnDustExplosionLarge(transform.position);

                DebrisManager.Instance.MineExplosion(transform.position);
            }
        }
    }
}
