/*
 * Each frame shifts every live particle of one particle system by the negative of the parent's
 * movement, plus the scroll speed when that option is on.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {
  public ParticleSystem particle;
  private ParticleSystem.Particle[] particles;
  private BaseMovement parentBaseMovement;
  public bool isApplyParentMotion = true;
  public bool isApplyScrollMotion = false;

  // Use this for initialization
  void Start () {
    particles = new ParticleSystem.Particle[particle.maxParticles];
    // Looks on the direct parent first, then on this object and its ancestors; if none is found,
    // parent motion is switched off.
    parentBaseMovement = transform.parent.GetComponent<BaseMovement>();
    if(parentBaseMovement == null){
      var parentBaseMovements = transform.GetComponentsInParent(typeof(BaseMovement));
      if(parentBaseMovements.Length > 0){
        parentBaseMovement = parentBaseMovements[0] as BaseMovement;
      }else{
        isApplyParentMotion = false;
      }
    }
  }

  // Update is called once per frame
  void Update () {
    int particleCount = particle.GetParticles(particles);
    Vector3 motion = Vector3.zero;
    if(isApplyParentMotion){
      motion = -parentBaseMovement.movement;
    }

    if(isApplyScrollMotion){
      motion += GameScreen.scrollSpeed;
    }

    for(int i=0; i<particleCount; i++){
      // With movement (0.1, 0, 0) and scroll speed (0, -0.05, 0), each particle moves by (-0.1,
      // -0.05, 0) this frame.
      particles[i].position += motion;
    }

    particle.SetParticles(particles, particleCount);
  }
}
