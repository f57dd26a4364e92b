/*
 * Abstract drawing surface for physics debug output. It declares Begin and End hooks alongside
 * calls that set an RGB float colour and draw lines and segmented circles in fixed-point
 * coordinates.
 */
using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public abstract class DebugDrawer
    {
        public abstract void Begin();
        public abstract void End();

        public abstract void SetColour(float r, float g, float b);
        public abstract void DrawLine(FpVector2 p0, FpVector2 p1);
        public abstract void DrawCircle(FpVector2 lCenter, FpValue lRadius, FpValue lRotation, int lSegments);
    }
}
