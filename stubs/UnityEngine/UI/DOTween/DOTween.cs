// Stand-in for DOTween (DG.Tweening): src only imports the namespace and calls no tween, so nothing more is here.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
