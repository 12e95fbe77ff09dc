// Stand-in for Unity's AOT namespace: the game declares its own MonoPInvokeCallbackAttribute, so only the namespace is given.
namespace AOT
{
    internal static class AotNamespace
    {
    }
}
