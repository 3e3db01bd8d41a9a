/// <summary>
/// Declares nothing of its own; all it has comes from SingletonBehaviour&lt;MusicManager&gt;.
/// </summary>
public class MusicManager : SingletonBehaviour<MusicManager> {
}
