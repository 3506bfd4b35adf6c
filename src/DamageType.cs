/// <summary>
/// Names damage sources: two catch-all values, then matching player and enemy kinds.
/// </summary>
public enum DamageType{
	Any,
	AnyPlayer,
	PlayerCrushed,
	PlayerExplosion,
	PlayerGrenade,
	PlayerMine,
	PlayerSoldierRocket,
	PlayerTankRocket,
	EnemyExplosion,
	EnemyCrushed,
	EnemyGrenade,
	EnemyMine,
	EnemySoldierRocket,
	EnemyTankRocket
}
