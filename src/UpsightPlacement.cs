/// <summary>
/// Placement names; DoPlacement sends each member's name unchanged as text.
/// </summary>
public enum UpsightPlacement {
	game_morecn,
	game_gamecenter,
	game_privacy
}
