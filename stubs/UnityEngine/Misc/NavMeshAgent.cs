// Stand-in for UnityEngine.AI.NavMeshAgent, an empty component: src imports UnityEngine.AI but uses nothing from it.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
