// Stand-ins for namespaces the scripts import but use nothing from (DOTween, Final IK, Triangle.NET, Utilities,
// UnityEngine.SceneManagement): one empty placeholder each so the `using` lines compile.
namespace DG.Tweening
{
    public static class Placeholder
    {
    }
}

namespace RootMotion.FinalIK
{
    public static class Placeholder
    {
    }
}

namespace TriangleNet
{
    public static class Placeholder
    {
    }
}

namespace Utilities
{
    public static class Placeholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class Placeholder
    {
    }
}
