// Stand-in for Rewired's ReInput: the players, whose actions read the engine stand-in's Input by action name.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            internal PlayerHelper() { }

            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out Player p)) byId[playerId] = p = new Player();
                return p;
            }
        }
    }
}
