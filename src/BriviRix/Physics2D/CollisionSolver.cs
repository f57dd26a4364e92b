/*
 * Abstract base for collision solvers that process one body against a quad tree, yielding
 * intersections, plus two epsilon-based correction constants.
 */
using System.Collections.Generic;

using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public abstract class CollisionSolver
    {
        internal static FpValue CORRECTIONAL_PERCENT = FpMath.Epsilon * FpValue.two;
        internal static FpValue CORRECTIONAL_SLOP = FpMath.Epsilon;

        internal abstract IEnumerable<Intersection> ProcessCollision(PhysicsBody lBody, QuadTree lSystem);
    }
}
