/*
 * Plays a pooled dust puff that moves through MapScroll's Update and deactivates itself once its
 * particle system, children included, has finished or it reaches y -8 or lower; Spawn reactivates
 * and places it.
 */
using UnityEngine;

public class DustPoof : MapScroll {
    public ParticleSystem dustParticle;

    private void Awake() {
        dustParticle = (ParticleSystem)Instantiate(dustParticle);
        dustParticle.transform.parent = this.transform;
    }

    override protected void Update() {
        if (dustParticle.IsAlive(true) == false) {
            gameObject.SetActive(false);
        }

        if (transform.position.y <= -8f) {
            gameObject.SetActive(false);
        }

        base.Update();
    }

    virtual public void Spawn(Vector3 pos) {
        gameObject.SetActive(true);

        transform.position = pos;

        dustParticle.transform.position = pos;
    }
}
