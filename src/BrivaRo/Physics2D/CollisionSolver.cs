/*
 * Abstract base for solvers that take one body and a QuadTree of candidates and yield
 * intersections; it also holds shared positional-correction constants.
 */
using System.Collections;
using System.Collections.Generic;
using BrivaRo.Fixed;
using UnityEngine;

namespace BrivaRo.Physics2D
{
    public abstract class CollisionSolver
    {
        //Correction
        internal static FpValue CORRECTIONAL_PERCENT = FpValue.Create(819L, false);
        internal static FpValue CORRECTIONAL_SLOP = FpValue.Create(409L, false);

        internal abstract IEnumerable<Intersection> ProcessCollision(PhysicsBody lBody, QuadTree lSystem);
    }
}
