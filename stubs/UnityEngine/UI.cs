// Stand-in for Unity's UnityEngine.UI namespace: two game files import it but use nothing from it, so
// it only has to exist.
namespace UnityEngine.UI
{
    internal static class NamespaceHolder
    {
    }
}
