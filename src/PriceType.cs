/// <summary>
/// Price tiers: Free is 0 and each later tier counts up by one.
/// </summary>
public enum PriceType {
	Free = 0,
	Normal,
	Bronze,
	Silver,
	Gold,
	Platinum
}
