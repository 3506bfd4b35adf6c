/// <summary>
/// Names three score kinds, with Total as the last value.
/// </summary>
public enum ScoreType{
	Normal,
	NoTurn,
	NoFire,
	Total
}
