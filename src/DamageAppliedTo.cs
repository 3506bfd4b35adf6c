/// <summary>
/// Three targets damage can be applied to: enemy, player or both.
/// </summary>
public enum DamageAppliedTo{
	enemy,
	player,
	both
}
