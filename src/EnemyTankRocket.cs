/*
 * A tank rocket projectile whose attack and repair paths spawn a mid-size explosion, using the
 * rocket's own damage value, that hurts only enemies and is typed as PlayerTankRocket.
 */
using UnityEngine;

public class EnemyTankRocket : EnemyWeaponBase {
	
	/// <summary>
	/// Returns at once after the first explosion; otherwise it awards points, reports the kill as
	/// this.enemyType, and ends the trail emission.
	/// </summary>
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
		
		ExplosionManager.Instance.SpawnExplosionMid(this.transform.position, this.damage, DamageType.PlayerTankRocket, DamageAppliedTo.enemy);
		
		this.lifeTimeCounter = this.audioSourceHit.clip.length / this.audioSourceHit.pitch;
		this.weaponTrail.enableEmission = false;
	}

	/// <summary>
	/// Runs only while active, and repeats Explode's effects without the guard, score or kill
	/// report.
	/// </summary>
	public override void Repaired() {
	if(this.gameObject.activeInHierarchy == true) {
	    // Disable hit boxes
        this.explodable.DisableColliders();
        this.GetComponent<Collider2D>().enabled = false;
        this.GetComponent<Renderer>().enabled = false;

        PlayHitSound();

        ExplosionManager.Instance.SpawnExplosionMid(this.transform.position, this.damage, DamageType.PlayerTankRocket, DamageAppliedTo.enemy);

        this.lifeTimeCounter = this.audioSourceHit.clip.length / this.audioSourceHit.pitch;
        this.weaponTrail.enableEmission = false;
	}
	}
}
