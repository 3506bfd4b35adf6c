/*
 * A breakable map decoration that scrolls with the map. It stays active from Spawn until it
 * breaks, either through Explode or Crushed. Spawn restores the solid sprite, the PlayField layer
 * and every assigned collider, so the object can be reactivated and reused. Both break paths do
 * the same core work once, guarded by isCrushed: they show the broken sprite, disable collision,
 * play a randomised crush sound and may drop a wrench item. Crushed also sends the wreck behind
 * the play field. While the object is on the play field, Update derives its draw order from its
 * height on screen.
 */
using UnityEngine;

public class BGDoodadDestruct : BGDoodad {
	
	/// <summary>
	/// Set only by Crushed and cleared by Spawn. While true, Update stops rewriting sortingOrder,
	/// so the Background order of 2 is kept.
	/// </summary>
	protected bool isSentToBGLayer = false;

	/// <summary>
	/// Cached in Awake and used by Update for depth sorting.
	/// </summary>
	protected Renderer baseRenderer;
	public SpriteRenderer spriteRenderer;

	public AudioSource audioSourceCrush;

	/// <summary>
	/// Makes both break paths run at most once between Spawn calls.
	/// </summary>
	private bool isCrushed = false;
	public Sprite solid;
	public Sprite broken;

	public Collider2D colliderCollision;
	public Collider2D colliderWeapon;
	public Crushable crushable;
	public Explodable explodable;

	public bool isExplodeBoneDebris = false;
	public bool isExplodePlantDebris = false;

	/// <summary>
	/// Percent thresholds compared against a roll of 1–99. Gold is tested first, so it takes
	/// priority over iron.
	/// </summary>
	public int itemWrenchIronChance = 0;
	public int itemWrenchGoldChance = 0;


    protected void Awake() {
		baseRenderer = gameObject.GetComponent<Renderer>();
	}   

	protected override void Update () {  
		base.Update ();
		// Lower objects get a higher order and draw in front, e.g. y = 1.25 gives -125 and y = -2
		// gives 200; the cast truncates toward zero.
		if(isSentToBGLayer == false)
			baseRenderer.sortingOrder = (int)(transform.position.y*-100);
	} 
	 
	/// <summary>
	/// Activates first, then re-enables whatever Explode or Crushed turned off, and puts the sprite
	/// back on the PlayField layer.
	/// </summary>
	public void Spawn() {
		gameObject.SetActive(true);

		if (colliderCollision != null) 
			colliderCollision.enabled = true;
		if (colliderWeapon != null)
			colliderWeapon.enabled = true;
	
		if (crushable != null)
			crushable.EnableColliders();
		if (explodable != null)
			explodable.EnableColliders();

		isCrushed = false;

		isSentToBGLayer = false;
		spriteRenderer.sortingLayerName = "PlayField";
		spriteRenderer.sprite = solid;  
	}
	
	/// <summary>
	/// The isCrushed guard makes repeated hits do nothing. Unlike Crushed, this path leaves the
	/// sprite on the PlayField layer.
	/// </summary>
	public void Explode(DamageType damageType) 
	{
		if (isCrushed == false) 			
		{
			spriteRenderer.sprite = broken;
		   
			if (colliderCollision != null) 
	            colliderCollision.enabled =false;
			if (colliderWeapon != null)
                colliderWeapon.enabled =false;

			if (crushable != null)
                crushable.DisableColliders();
            if (explodable != null)
                explodable.DisableColliders();

			isCrushed = true;
			
			PlayCrushSound();
			// Only the four player damage types below can drop a wrench; only the three explosive
			// ones also throw debris. Any other damage type breaks the object with no drop.
			bool spawnWrench = false; 
			switch (damageType) 
			{
				case DamageType.PlayerCrushed: 
					spawnWrench = true;
					break;
				case DamageType.PlayerExplosion: 
					spawnWrench = true;
					if(isExplodeBoneDebris)
						DebrisManager.Instance.BoneExplosion(transform.position);
					if(isExplodePlantDebris)  
						DebrisManager.Instance.PlantExplosion(transform.position);
					break; 
				case DamageType.PlayerGrenade: 
					spawnWrench = true;
					if(isExplodeBoneDebris)
						DebrisManager.Instance.BoneExplosion(transform.position);
					if(isExplodePlantDebris)  
						DebrisManager.Instance.PlantExplosion(transform.position);
					break; 
				case DamageType.PlayerMine: 
					spawnWrench = true;
					if(isExplodeBoneDebris)
						DebrisManager.Instance.BoneExplosion(transform.position); 
					if(isExplodePlantDebris)  
						DebrisManager.Instance.PlantExplosion(transform.position);
					break; 
			}

			if (spawnWrench) {
				// Random.Range with int arguments excludes the upper bound, so the roll is 1–99.
				// With gold 5 and iron 20, rolls 1–5 give gold, 6–19 give iron and 20 or higher
				// gives nothing.
				int wrenchRoll = Random.Range(1, 100);
             
				if (wrenchRoll <= itemWrenchGoldChance) { 
					ItemManager.Instance.SpawnWrenchGold(transform.position);
				} else if (wrenchRoll < itemWrenchIronChance) { 
					ItemManager.Instance.SpawnWrenchIron(transform.position);
				}
			}
		}
	}  
	 
	/// <summary>
	/// Unlike Explode, this path rolls for a wrench whatever caused it, spawns crushed rather than
	/// exploded debris, and moves the broken sprite to the Background layer.
	/// </summary>
	public virtual  void Crushed(bool isPlayer) {
		if (isCrushed == false) 			
		{
			spriteRenderer.sprite = broken;
		   
			if (colliderCollision != null) 
	            colliderCollision.enabled =false;
			if (colliderWeapon != null)
                colliderWeapon.enabled =false;
				
			if (crushable != null)
                crushable.DisableColliders();
            if (explodable != null)
                explodable.DisableColliders();

			isCrushed = true;

			PlayCrushSound();

			// Must be set before the next frame's Update, or that Update would overwrite the
			// sorting order assigned below.
			isSentToBGLayer = true;
			spriteRenderer.sortingLayerName = "Background";
			spriteRenderer.sortingOrder = 2;
			
			if(isExplodeBoneDebris)
				DebrisManager.Instance.BoneCrushed(transform.position);
			if(isExplodePlantDebris) 
				DebrisManager.Instance.PlantCrushed(transform.position);		 
			
			int wrenchRoll = Random.Range(1, 100);  
             
			if (wrenchRoll <= itemWrenchGoldChance) { 
				ItemManager.Instance.SpawnWrenchGold(transform.position);
			} else if (wrenchRoll < itemWrenchIronChance) { 
				ItemManager.Instance.SpawnWrenchIron(transform.position);
			}
		}
	}

	/// <summary>
	/// Randomising volume (0.8–1) and pitch (0.75–1) keeps repeated crushes from sounding
	/// identical.
	/// </summary>
	protected void PlayCrushSound() {
		audioSourceCrush.volume = Random.Range(0.8f, 1f);
		audioSourceCrush.pitch = Random.Range(0.75f, 1f); 
		audioSourceCrush.Play();
	}    
}
