using System;
using System.Collections.Generic;
using BriviRix.FixedMath;
using UnityEngine;
using ZenveVio;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// The pitch a match is simulated on (walls, corners, goals, slow zones, recovery spots), the
    /// body materials and the pass/interception tuning. Shapes are in simulation units with x
    /// along the pitch (team A attacks toward +x); boxes are given by their centre.
    /// </summary>
    [CreateAssetMenu(fileName = "PhysicsData", menuName = "BriviRix/Physics Data")]
    public class PhysicsData : Singleton<PhysicsData>
    {
        [Serializable]
        public class Box
        {
            public FpValue X;
            public FpValue Y;
            public FpValue Width;
            public FpValue Height;
        }

        [Serializable]
        public class Circle
        {
            public FpValue X;
            public FpValue Y;
            public FpValue Radius;
        }

        /// <summary>
        /// An open chain of edges (a corner fillet), in world positions.
        /// </summary>
        [Serializable]
        public class Polygon
        {
            public List<FpVector2> Vertices = new List<FpVector2>();
        }

        [Serializable]
        public class Segment
        {
            public FpVector2 Start;
            public FpVector2 End;
        }

        /// <summary>
        /// One side's goal: the line the bots measure to and the trigger boxes in and around the
        /// net.
        /// </summary>
        [Serializable]
        public class Goal
        {
            public Segment GoalLine = new Segment();
            public Box[] ScoreTrigger = new Box[0];
            public Box[] DuckingTrigger = new Box[0];
            public Box[] NearMissTrigger = new Box[0];
        }

        /// <summary>
        /// Editable surface settings, turned into the physics library's material per body.
        /// </summary>
        [Serializable]
        public class Material
        {
            public FpValue LinearDrag = FpValue.one;
            public FpValue AngularDrag = FpValue.zero;
            public FpValue Restitution = FpValue.one;
            public FpValue StaticFriction = FpValue.half;
            public FpValue DynamicFriction = FpValue.half;

            public FuzzyPhysicsMaterial ToSharedLibrary()
            {
                return new FuzzyPhysicsMaterial
                {
                    LinearDrag = LinearDrag,
                    AngularDrag = AngularDrag,
                    Restitution = Restitution,
                    StaticFriction = StaticFriction,
                    DynamicFriction = DynamicFriction
                };
            }
        }

        public Material PitchBoundaryMaterial = new Material();
        public Material PuckMaterial = new Material();
        public Material BallMaterial = new Material();

        public Box[] PitchBounds = new Box[0];
        public Polygon[] PitchCorners = new Polygon[0];
        public Box[] SlowZones = new Box[0];
        public Circle[] RecoveryPositions = new Circle[0];

        public Goal TeamAGoal = new Goal();
        public Goal TeamBGoal = new Goal();

        /// <summary>
        /// Ball velocity is multiplied by this when the shooting puck first strikes it.
        /// </summary>
        public FpValue PuckBoostFactor = FpValue.one;

        /// <summary>
        /// Drag factors for the rest of the turn on the ball and the receiving puck after a pass
        /// or an interception.
        /// </summary>
        public FpValue BallPassDrag = FpValue.one;
        public FpValue PuckPassDrag = FpValue.one;
        public FpValue BallInterceptionDrag = FpValue.one;
        public FpValue PuckInterceptionDrag = FpValue.one;
    }
}
