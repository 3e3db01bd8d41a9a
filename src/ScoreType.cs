/// <summary>
/// Score grades from Poor (0) up to Awesome (3), with explicit values.
/// </summary>
public enum ScoreType {
	Poor = 0,
	Good = 1,
	Great = 2,
	Awesome = 3
}
