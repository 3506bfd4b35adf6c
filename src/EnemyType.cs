/// <summary>
/// Names the kinds of enemy object, with Blank as the first value.
/// </summary>
public enum EnemyType{
	Blank,
	Soldier,
	RocketSoldier,
	Mine,
	TanTank,
	EnemyBike,
	BikeRider,
	Grenade,
	SoldierRocket,
	TankRocket
}
