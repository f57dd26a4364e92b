/*
 * Copies a physics body's position, rotation, linear velocity and angular velocity at the moment
 * SetBody is called. ResolveVelocity reads these copies while it adds impulses to the live body.
 */
using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public sealed class CollisionBodyInfo
    {
        public PhysicsBody body;
        public FpVector2 position;
        public FpValue rotation;
        public FpVector2 linearVelocity;
        public FpValue angularVelocity;
        public FpValue collisionCount;

        public CollisionBodyInfo() { }

        public CollisionBodyInfo(PhysicsBody lBody)
        {
            SetBody(lBody);
        }

        public void SetBody(PhysicsBody lBody)
        {
            // Reset to one on every assignment, which leaves the mass terms in ResolveVelocity
            // unscaled.
            collisionCount = FpValue.one;
            body = lBody;
            position = body.Position;
            rotation = body.Rotation;
            linearVelocity = body.Velocity;
            angularVelocity = body.AngularVelocity;
        }
    }
}
