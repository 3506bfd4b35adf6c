/*
 * A breakable tombstone that shows a player's name. It moves through BaseMovement and switches off
 * below the bottom exit point. Spawn reactivates it with a name and point value, re-enables its
 * colliders and restores the solid sprite. Explode and Crushed each break it only once until the
 * next Spawn. Either one disables collision, plays a delayed crush sound, adds pointValue to the
 * score, throws debris chosen by tombType and may drop a wrench. The overridden SortOrder keeps
 * the name text's draw order equal to the tomb's each frame.
 */
using UnityEngine;
using System.Collections;

public class TombDoodad : BaseMovement {
	public string tombName;
	/// <summary>
	/// Selects the debris: 0 and 1 wood, 2 and 3 stone, 4 monolith. Any other value throws no
	/// debris.
	/// </summary>
	public int tombType = 0;

	/// <summary>
	/// Set by Spawn and awarded once when the tomb breaks.
	/// </summary>
	protected int pointValue;
	public SpriteRenderer spriteRenderer;
	
	public AudioSource audioSourceCrush;
	
	/// <summary>
	/// Makes Explode and Crushed run at most once between Spawn calls.
	/// </summary>
	private bool isDestroyed = false;
	public bool isShootable = false;
	public Sprite solid;
	public Sprite broken;

	public TextMesh nameText;
	public LayerSettings nameLayerSettings;

	public Crushable crushable;
	public Explodable explodable;
	public Collider2D colliderWeapon;
	public Collider2D colliderCollision;

	/// <summary>
	/// Percent thresholds against a 1–99 roll. Gold is checked first, then iron with a strict
	/// less-than.
	/// </summary>
	public int itemWrenchIronChance = 0;
	public int itemWrenchGoldChance = 0;

	protected override void Update () {  
		base.Update ();  
		if (transform.position.y < GameScreen.Instance.mapExitPointBot) {
			gameObject.SetActive(false);
			return;
		} 
	}

	/// <summary>
	/// SetActive(true) comes first so that, on first activation, Awake runs and assigns
	/// baseRenderer before it is read below. crushable and explodable are used without null checks
	/// and must be assigned.
	/// </summary>
	public void Spawn(string nameOfPlayer, int pointValue) {
		gameObject.SetActive(true);
		// Puts the name text on the same sorting layer as the tomb sprite.
		nameLayerSettings.SetLayerName(baseRenderer.sortingLayerName);
		this.pointValue = pointValue;
		if (colliderWeapon != null) 
			colliderWeapon.enabled = true;

		if (colliderCollision != null) 
			colliderCollision.enabled = true;

		crushable.EnableColliders();
		explodable.EnableColliders();

		isDestroyed = false;
		spriteRenderer.sprite = solid;
		
		tombName = nameOfPlayer;
		nameText.text = nameOfPlayer;
	}
	
	public void Explode(DamageType damageType) 
	{
		if (isDestroyed == false) 			
		{
			spriteRenderer.sprite = broken;
		   
			if (colliderWeapon != null) 
	            colliderWeapon.enabled =false;
			if (colliderCollision != null)
                colliderCollision.enabled =false;

			crushable.DisableColliders();
            explodable.DisableColliders();

			isDestroyed = true;
			
			PlayCrushSound();

			// Scores at the tomb's position before debris spawns.
			GameScreen.Instance.ScoreAdd(pointValue, transform.position);
			switch (tombType) {
				case 0: DebrisManager.Instance.WoodExplode(transform.position); break;
				case 1: DebrisManager.Instance.WoodExplode(transform.position); break;
				case 2: DebrisManager.Instance.StoneExplode(transform.position, false); break;
				case 3: DebrisManager.Instance.StoneExplode(transform.position, true); break;
				case 4: DebrisManager.Instance.MonolithExplode(transform.position); break;
			}

			// Only the player damage types listed can drop a wrench. Any other damage type breaks
			// the tomb, scores and throws debris, but drops nothing.
			switch (damageType) { 
				case DamageType.AnyPlayer: 		        
				case DamageType.PlayerCrushed: 
				case DamageType.PlayerExplosion: 
				case DamageType.PlayerGrenade: 
				case DamageType.PlayerMine: 
				case DamageType.PlayerSoldierRocket:  
				case DamageType.PlayerTankRocket:  
					// Example with gold 3 and iron 15: rolls 1–3 give gold, 4–14 give iron and
					// 15–99 give nothing.
					int wrenchRoll = Random.Range(1, 100);
					if (wrenchRoll <= itemWrenchGoldChance) { 
						ItemManager.Instance.SpawnWrenchGold(transform.position);
					} else if (wrenchRoll < itemWrenchIronChance) { 
						ItemManager.Instance.SpawnWrenchIron(transform.position);
					}
					break; 
			}

		}
	} 
	
	/// <summary>
	/// Same as Explode, but with crushed debris and a wrench roll whatever the source.
	/// </summary>
	public void Crushed(bool isPlayer) {
		if (isDestroyed == false) 			
		{
			spriteRenderer.sprite = broken;
		   
			if (colliderWeapon != null) 
	            colliderWeapon.enabled =false;
			if (colliderCollision != null)
                colliderCollision.enabled =false;
				
			crushable.DisableColliders();
            explodable.DisableColliders();

			isDestroyed = true;

			PlayCrushSound();
			
			GameScreen.Instance.ScoreAdd(pointValue, transform.position);
			switch (tombType) {
				case 0: DebrisManager.Instance.WoodCrushed(transform.position); break;
				case 1: DebrisManager.Instance.WoodCrushed(transform.position); break;
				case 2: DebrisManager.Instance.StoneCrushed(transform.position, false); break;
				case 3: DebrisManager.Instance.StoneCrushed(transform.position, true); break;
				case 4: DebrisManager.Instance.MonolithCrushed(transform.position); break;
			}

			int wrenchRoll = Random.Range(1, 100); 
			if (wrenchRoll <= itemWrenchGoldChance) { 
				ItemManager.Instance.SpawnWrenchGold(transform.position);
			} else if (wrenchRoll < itemWrenchIronChance) { 
				ItemManager.Instance.SpawnWrenchIron(transform.position);
			}
		}
	} 

	/// <summary>
	/// The sound starts 0.2 s after the break with volume 0.95–1 and pitch 0.85–1. Unity stops the
	/// coroutine if the object is deactivated first, so the sound is then lost.
	/// </summary>
	private IEnumerator PlayCrushSoundDelayed() {
		yield return new WaitForSeconds(0.2f); 
		audioSourceCrush.volume = Random.Range(0.95f, 1f);
		audioSourceCrush.pitch = Random.Range(0.85f, 1f); 
		audioSourceCrush.Play();
	}

	protected void PlayCrushSound() {
		StartCoroutine(PlayCrushSoundDelayed()); 
	}     

	public void SetDoodadSprite(Sprite newSprite) { 
		gameObject.GetComponent<SpriteRenderer>().sprite = newSprite;
	}         

	/// <summary>
	/// Runs after BaseMovement's order is set, so the name text matches the tomb's final
	/// sortingOrder.
	/// </summary>
	protected override void SortOrder() 
	{
		base.SortOrder ();
		nameLayerSettings.SetSortOrder(baseRenderer.sortingOrder);
	} 
}
