/*
 * Sets a Renderer's sorting layer and order from inspector values in Awake, and lets them be
 * changed later.
 */
using UnityEngine;

public class LayerSettings : MonoBehaviour {

	public string SortingLayerName;
	public int SortingOrder;

	private Renderer objectRenderer; 

	void Awake () {
		this.objectRenderer = this.GetComponent<Renderer>();

		this.gameObject.GetComponent<Renderer>().sortingLayerName = this.SortingLayerName;
		this.gameObject.GetComponent<Renderer>().sortingOrder = this.SortingOrder;
	}

	/// <summary>
	/// Both setters use the renderer cached in Awake, so they only work after Awake has run.
	/// </summary>
	public void SetSortOrder( int sortOrder ) {
		this.objectRenderer.sortingOrder = sortOrder;
		}
	
	public void SetLayerName( string layerName ) {
		this.objectRenderer.sortingLayerName = layerName;
		}

	}
