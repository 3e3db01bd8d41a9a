/// <summary>
/// Play modes with fixed integer values; NotSet is 0, the value of a field never set.
/// </summary>
public enum GameMode {
	NotSet = 0,
	SingleGame = 1,
	SingleDevice = 2,
	MultiDevice = 3,
	PlayAll = 4
}
