// Stand-in for PathologicalGames PoolManager: the scene's spawn pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>Every SpawnPool in the scene, under the name of its GameObject.</summary>
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        static PoolManager()
        {
            Engine.s_resetters.Add(() => Pools.Clear());
        }
    }
}
