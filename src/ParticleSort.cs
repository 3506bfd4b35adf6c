/*
 * Applies the inspector sorting layer and order to this object's renderer in Awake; the two
 * setters change them later.
 */
using UnityEngine;

public class ParticleSort : MonoBehaviour {
  protected Renderer particleRenderer;
  public int sortingOrder = 0;
  public string sortingLayer = "BulletEffects";

  // Use this for initialization
  protected void Awake () {
    particleRenderer = GetComponent<Renderer>();
    particleRenderer.sortingLayerName = sortingLayer;
    particleRenderer.sortingOrder = sortingOrder;
  }

  /// <summary>
  /// Only the renderer changes; the public field keeps its inspector value.
  /// </summary>
  public void SetSortingLayer(string sortingLayer){
    particleRenderer.sortingLayerName = sortingLayer;
  }

  public void SetSortingID(int sortingOrder){
    particleRenderer.sortingOrder = sortingOrder;
  }
}
