/*
 * Adds no behaviour of its own: each override only calls the PlayerWeapon version for update,
 * spawning and hitting the ground.
 */
using UnityEngine;

public class PlayerBullet : PlayerWeapon {

	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

    public override void Spawn(Vector3 pos, Vector3 dir, float pullPower, Quaternion rotation) {
        base.Spawn(pos, dir, pullPower, rotation);
    }

    protected override void HitGround() {
        base.HitGround();
    }
}
