/// <summary>
/// Names seven mission kinds, four of them variants of points.
/// </summary>
public enum MissionType{
	kill,
	survive,
	collect,
	points,
	pointsNormal,
	pointsNoTurn,
	pointsNoFire
}
