// Stand-in for DOTween's plug-in options namespace (imported by the game, nothing in it is used): the options of a plain tween.
namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}
