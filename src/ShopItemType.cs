/// <summary>
/// Names four shop items, each a tomb variant.
/// </summary>
public enum ShopItemType{
	TombHelmet,
	TombCross,
	TombStone,
	TombAngel
}
