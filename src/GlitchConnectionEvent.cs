/// <summary>
/// Holds only a nested enum of connection outcomes: connected, or failing to reach the master
/// server, host or join.
/// </summary>
public class GlitchConnectionEvent {
	public enum GlitchConnectionEventType {
		Connected,
		ConnectionToMasterServerFailed,
		UnableToHostGame,
		UnableToJoinGame
	}
}
