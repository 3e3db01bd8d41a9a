/// <summary>
/// Declares nothing of its own; all it has comes from SingletonBehaviour&lt;FFADebugGUI&gt;.
/// </summary>
public class FFADebugGUI : SingletonBehaviour<FFADebugGUI> {
}
