using System;

namespace BriviRix.Physics2D.GameLogic
{
    public static class PhysicsCollisionUtils
    {
        private const int LAYER_COUNT = 32;

        /// <summary>
        /// A broad phase filter following Unity's layer collision matrix. The matrix is read once,
        /// here, so the filter can then run off the main thread; layers outside 0-31 (such as -1)
        /// collide with everything.
        /// </summary>
        public static Func<PhysicsBody, PhysicsBody, bool> UnityPhysicsLayersFilter()
        {
            bool[,] lIgnore = new bool[LAYER_COUNT, LAYER_COUNT];
            for (int i = 0; i < LAYER_COUNT; i++)
            {
                for (int j = 0; j < LAYER_COUNT; j++)
                {
                    lIgnore[i, j] = UnityEngine.Physics.GetIgnoreLayerCollision(i, j);
                }
            }

            return (lBodyA, lBodyB) =>
            {
                int lLayerA = lBodyA.Layer;
                int lLayerB = lBodyB.Layer;
                if (lLayerA < 0 || lLayerA >= LAYER_COUNT || lLayerB < 0 || lLayerB >= LAYER_COUNT)
                {
                    return true;
                }
                return !lIgnore[lLayerA, lLayerB];
            };
        }
    }
}
