// Stand-in for Unity's UnityEngine.EventSystems (EventSystem and input modules; the host's clicks go straight to the UI events).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class StandaloneInputModule : MonoBehaviour
    {
    }

    public class TouchInputModule : MonoBehaviour
    {
    }
}
