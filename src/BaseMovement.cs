/*
 * Movement base for map objects that travel on their own. Each frame it adds the object's own
 * velocity to the map scroll, wraps it across the horizontal edges and sets its draw order by
 * height. Update replaces MapScroll.Update without calling it, so BasicMovement is where the
 * scroll is applied, once per frame. Subclasses override BasicMovement, IsBottomExit or SortOrder.
 */
using UnityEngine;

public class BaseMovement : MapScroll 
{

	protected Renderer baseRenderer;
	public float speed = 1f;
	public Vector2 direction; //Direction
	public Vector2 dmgDirection;
	/// <summary>
	/// Cached in Awake and used by SortOrder; subclasses overriding Awake must keep this
	/// assignment.
	/// </summary>
	protected float dmgSpeed;

	public Vector3 movement;

	public int sortModifier;
	
	protected bool isOnGround = true;
	protected bool isDamageDirection = false;
	public float height = 0f;
	public float gravity = 10f;
	protected float verticalVelocity = 0f;
	
	protected virtual void Awake() 
	{
		baseRenderer = gameObject.GetComponent<Renderer>();
	}	
	
	protected override void Update () 
	{
		BasicMovement();
		HorizontalTransfer();
		SortOrder();
	} 		

	protected virtual void BasicMovement() 
	{
		// The 0.1 factor scales speed down, e.g. speed 1 moving straight up at deltaTime 0.02
		// moves 0.002 units this frame.
		movement = new Vector3(direction.x, direction.y, 0) * speed * 0.1f * Time.deltaTime;
		transform.position = transform.position + movement + GameScreen.scrollSpeed;
	}

	protected bool IsHorizontalExit() 
	{
		if (transform.position.x < -4.5f || transform.position.x > 4.5f) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// An object that is off the ground never counts as having left through the bottom.
	/// </summary>
	protected virtual bool IsBottomExit() 
	{
		//On GRND
		if (isOnGround == true) {
			if (transform.position.y < GameScreen.Instance.mapExitPointBot) {
				return true;
			}
		}
		return false;  
	}     
 
	protected virtual void SortOrder() 
	{ 
		// Same depth rule as the other map objects (y × -100); sortModifier shifts this object
		// relative to others at the same height.
		baseRenderer.sortingOrder = (int)(transform.position.y*-100) + sortModifier;
	} 
}
