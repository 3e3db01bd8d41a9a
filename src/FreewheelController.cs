/// <summary>
/// Declares nothing of its own; all it has comes from
/// SingletonBehaviour&lt;FreewheelController&gt;.
/// </summary>
public class FreewheelController : SingletonBehaviour<FreewheelController> {
}
