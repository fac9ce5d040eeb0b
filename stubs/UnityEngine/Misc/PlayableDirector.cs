// Stand-in for UnityEngine.Playables.PlayableDirector, an empty component: src imports UnityEngine.Playables but uses nothing from it.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
