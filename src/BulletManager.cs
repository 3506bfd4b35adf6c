/*
 * Pools projectiles so objects are reused rather than created per shot. Enemy rockets, tank
 * missiles and grenades get fixed-size pools in Start, and each pool is registered in allBullets.
 * The player's two weapon slots get pools built on demand by SetPlayerBullet, sized by the
 * weapon's maxBulletsOnScreen. Every spawn call starts the first inactive object in its pool
 * through that projectile's own Spawn, and does nothing when all are in use. Reset, registered
 * with GameScreen, deactivates the player pools and every enemy pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletManager : MonoBehaviour {
	public static BulletManager Instance = null;
	/// <summary>
	/// Enemy pools only; the player pools are kept separately because SetPlayerBullet swaps them.
	/// </summary>
	private List<GameObject[]> allBullets = null;

	public GameObject rocketSmall = null;
	/// <summary>
	/// Pool sizes, so at most this many of each enemy projectile can be active at once.
	/// </summary>
	public int rocketSmallCount = 10;
	private GameObject[] rocketSmallArray = null;
	public GameObject tankMissile = null;
	public int tankMissileCount = 5;
	private GameObject[] tankMissileArray = null;
	public GameObject grenade = null;
	public int grenadeCount = 5;
	private GameObject[] grenadeArray = null;
	private GameObject[] playerBullet1Array = null;
	private GameObject[] playerBullet2Array = null;
	void Awake () {
		Instance = this;
	}
	// Use this for initialization
	void Start () {
		GameScreen.Instance.GameResetAdd(Reset);
		LoadContent();
	}
	
	private void LoadContent(){
		allBullets = new List<GameObject[]>();

		rocketSmallArray = GenerateArray(rocketSmall, rocketSmallCount);
		tankMissileArray = GenerateArray(tankMissile, tankMissileCount);
		grenadeArray = GenerateArray(grenade, grenadeCount);
	}

	public void SpawnRocketSmall(Vector3 pos, Vector3 dir, Quaternion rotation){
		SpawnInactive(rocketSmallArray, pos, dir, rotation);
	}
	public void SpawnTankMissile(Vector3 pos, Vector3 dir, Quaternion rotation){
		SpawnInactive(tankMissileArray, pos, dir, rotation);
	}
	/// <summary>
	/// Grenades go through EnemyGrenade and take no rotation, so they skip the shared SpawnInactive
	/// helper.
	/// </summary>
	public void SpawnGrenade(Vector3 pos, Vector3 dir){
		for(int i = 0; i < grenadeArray.Length; i++){
			if(!grenadeArray[i].activeInHierarchy){
				grenadeArray[i].GetComponent<EnemyGrenade>().Spawn(pos, dir);
				break;
			}
		}
	}
	/// <summary>
	/// Only the slot 1 pool receives unlocks, and SetPlayerBullet must have filled it first.
	/// </summary>
	public void ApplyUnlocks(){
		for(int i = 0; i < playerBullet1Array.Length; i++){
			playerBullet1Array[i].GetComponent<PlayerWeapon>().ApplyUnlocks();
		}
	}
	/// <summary>
	/// Builds a fresh pool for one player slot, parented under the scene object named
	/// PlayerWeapons, and stores it as that slot's array in place of the previous one.
	/// </summary>
	public void SetPlayerBullet(GameObject bulletType, bool isBullet1){
		GameObject[] bulletArray = new GameObject[bulletType.GetComponent<PlayerWeapon>().maxBulletsOnScreen];
		for(int i = 0; i < bulletArray.Length; i++){
			bulletArray[i] = Instantiate(bulletType) as GameObject;
			bulletArray[i].transform.parent = GameObject.Find("PlayerWeapons").transform;
			bulletArray[i].SetActive(false);
		}
		if(isBullet1){
			playerBullet1Array = null;
			playerBullet1Array = bulletArray;
		}else{
			playerBullet2Array = null;
			playerBullet2Array = bulletArray;
		}
	}
	public void SpawnPlayerBullet(Vector3 pos, Vector3 dir, float power, Quaternion rot, bool isBullet1){
		if(isBullet1){
			SpawnInactivePlayer(playerBullet1Array, pos, dir, power, rot);
		}else{
			SpawnInactivePlayer(playerBullet2Array, pos, dir, power, rot);
		}
	}
	private void SpawnInactivePlayer(GameObject[] array, Vector3 pos, Vector3 dir, float pow, Quaternion rot){
		for(int i = 0; i < array.Length; i++){
			if(!array[i].activeInHierarchy){
				array[i].GetComponent<PlayerWeapon>().Spawn(pos, dir, pow, rot);
				break;
			}
		}
	}
	private void SpawnInactive(GameObject[] array, Vector3 pos, Vector3 dir, Quaternion rotation){
		for(int i = 0; i < array.Length; i++){
			if(!array[i].activeInHierarchy){
				array[i].GetComponent<EnemyWeaponBase>().Spawn(pos, dir, rotation);
				break;
			}
		}
	}
	private GameObject[] GenerateArray(GameObject typeToInstantiate, int count){
		GameObject[] newArray = new GameObject[count];
		for(int i = 0; i < count; i++){
			newArray[i] = Instantiate(typeToInstantiate) as GameObject;
			newArray[i].transform.parent = transform;
			newArray[i].SetActive(false);
		}
		allBullets.Add(newArray);
		return newArray;
	}
	/// <summary>
	/// Calls Repaired on every enemy projectile, whether it is active or not.
	/// </summary>
	public void PlayerRepaired(){
		for(int i = 0; i < grenadeArray.Length; i++){
			grenadeArray[i].GetComponent<EnemyGrenade>().Repaired();
		}
		for(int i = 0; i < rocketSmallArray.Length; i++){
			rocketSmallArray[i].GetComponent<EnemyWeaponBase>().Repaired();
		}
		for(int i = 0; i < tankMissileArray.Length; i++){
			tankMissileArray[i].GetComponent<EnemyWeaponBase>().Repaired();
		}
	}
	/// <summary>
	/// Both player arrays are read without a null check, so SetPlayerBullet must have run for both
	/// slots before a reset.
	/// </summary>
	private void Reset(){
		for(int i = 0; i < playerBullet1Array.Length; i++){
			playerBullet1Array[i].SetActive(false);
		}
		for(int i = 0; i < playerBullet2Array.Length; i++){
			playerBullet2Array[i].SetActive(false);
		}
		for(int i = 0; i < allBullets.Count; i++){
			for(int o = 0; o < allBullets[i].Length; o++){
				allBullets[i][o].SetActive(false);
			}
		}
	}
}
