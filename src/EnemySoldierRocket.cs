/*
 * A soldier rocket projectile that, when destroyed by an attack or repaired, blows up in a small
 * explosion that hurts only enemies and is typed as PlayerSoldierRocket.
 */
using UnityEngine;

public class EnemySoldierRocket : EnemyWeaponBase {
    protected override void Explode(DamageType damageType) {
        if (this.isExploded == true) {
            return;
        }

        this.isExploded = true;

        // Disable hit boxes
        this.explodable.DisableColliders();

        this.GetComponent<Collider2D>().enabled = false;
        this.GetComponent<Renderer>().enabled = false;
        PlayHitSound();

        GameScreen.Instance.ScoreAdd(this.pointValue, this.transform.position);
        GameScreen.Instance.EnemyKilled(this.enemyType, damageType);

        ExplosionManager.Instance.SpawnExplosionSmall(this.transform.position, this.damage, DamageType.PlayerSoldierRocket, DamageAppliedTo.enemy);

        // PlayHitSound has just picked a pitch of 0.75–1, and dividing by it gives the real
        // playback time: a 1 s clip at pitch 0.8 lasts 1.25 s, so the object hides only after the
        // sound ends.
        this.lifeTimeCounter = this.audioSourceHit.clip.length / this.audioSourceHit.pitch;
        this.weaponTrail.enableEmission = false;
    }
	
	/// <summary>
	/// Acts only while active, and has none of Explode's isExploded guard, score or kill report.
	/// </summary>
	public override void Repaired() {
		if(this.gameObject.activeInHierarchy == true) {
        // Disable hit boxes
        this.explodable.DisableColliders();

        this.GetComponent<Collider2D>().enabled = false;
        this.GetComponent<Renderer>().enabled = false;
        PlayHitSound();

        ExplosionManager.Instance.SpawnExplosionSmall(this.transform.position, this.damage, DamageType.PlayerSoldierRocket, DamageAppliedTo.enemy);

        this.lifeTimeCounter = this.audioSourceHit.clip.length / this.audioSourceHit.pitch;
        this.weaponTrail.enableEmission = false;
		}
	}
}
