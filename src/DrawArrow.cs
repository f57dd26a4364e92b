/// <summary>
/// Draws gizmo arrows as a shaft of length lScale along the normalized direction, with two head
/// strokes from its tip. Each stroke is the forward axis of the direction's look rotation, turned
/// 180 degrees plus or minus 20 about its local up axis. Both strokes point back toward the start,
/// 20 degrees either side of the shaft, and are 0.25 times lScale long. At scale 2 the shaft is 2
/// units and each stroke is 0.5. The overload that takes a colour draws in that colour, then
/// restores the previous Gizmos colour.
/// </summary>
public static class DrawArrow
{
    const float HEAD_SIZE  = 0.25f;
    const float HEAD_ANGLE = 20.0f;

    public static void Gizmo(UnityEngine.Vector3 lPosition, UnityEngine.Vector3 lDirection, float lScale = 1.0f)
    {
        lDirection = lDirection.normalized * lScale;

        float lHeadPercent = HEAD_SIZE * lScale;

        UnityEngine.Gizmos.DrawRay(lPosition, lDirection);

        UnityEngine.Vector3 lRight = UnityEngine.Quaternion.LookRotation( lDirection ) * UnityEngine.Quaternion.Euler( 0.0f, 180.0f + HEAD_ANGLE, 0.0f ) * new UnityEngine.Vector3( 0.0f, 0.0f, 1.0f );
        UnityEngine.Vector3 lLeft  = UnityEngine.Quaternion.LookRotation( lDirection ) * UnityEngine.Quaternion.Euler( 0.0f, 180.0f - HEAD_ANGLE, 0.0f ) * new UnityEngine.Vector3( 0.0f, 0.0f, 1.0f );

        UnityEngine.Gizmos.DrawRay(lPosition + lDirection, lRight * lHeadPercent);
        UnityEngine.Gizmos.DrawRay(lPosition + lDirection, lLeft * lHeadPercent);
    }

    public static void Gizmo(UnityEngine.Vector3 lPosition, UnityEngine.Vector3 lDirection, UnityEngine.Color lColor, float lScale = 1.0f)
    {
        lDirection = lDirection.normalized * lScale;

        float lHeadPercent = HEAD_SIZE * lScale;

        UnityEngine.Color lCol = UnityEngine.Gizmos.color;
        UnityEngine.Gizmos.color = lColor;

        UnityEngine.Gizmos.DrawRay(lPosition, lDirection);

        UnityEngine.Vector3 lRight = UnityEngine.Quaternion.LookRotation( lDirection ) * UnityEngine.Quaternion.Euler( 0.0f, 180.0f + HEAD_ANGLE, 0.0f ) * new UnityEngine.Vector3( 0.0f, 0.0f, 1.0f );
        UnityEngine.Vector3 lLeft  = UnityEngine.Quaternion.LookRotation( lDirection ) * UnityEngine.Quaternion.Euler( 0.0f, 180.0f - HEAD_ANGLE, 0.0f ) * new UnityEngine.Vector3( 0.0f, 0.0f, 1.0f );

        UnityEngine.Gizmos.DrawRay(lPosition + lDirection, lRight * lHeadPercent);
        UnityEngine.Gizmos.DrawRay(lPosition + lDirection, lLeft * lHeadPercent);

        UnityEngine.Gizmos.color = lCol;
    }
}
