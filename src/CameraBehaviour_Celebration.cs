/*
 * Orbits a camera around one player's character for a celebration shot. A static target transform
 * is shared between the static PlayCelebration entry point and the instance. PlayCelebration
 * stores the target and asks the camera controller to activate the "Celebration" behaviour.
 * BeginUse falls back to the active team's first player if no target is set, and resets the orbit
 * angle. InternalUpdate moves the camera each frame, and EndUse clears the target so the next use
 * chooses again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraBehaviour_Celebration : CameraBehaviour
{
    [SerializeField]
    [Tooltip("Height of the camera from the targets position.")]
    private float m_OrbitHeight = 3.25f;

    [SerializeField]
    [Tooltip("Height above the target position to focus the camera on.")]
    private float m_TargetHeight = 1.0f;

    [SerializeField]
    [Tooltip("Offsets the calculated orbit position for framing.")]
    private Vector3 m_FocusOffset = new Vector3(2.0f, 1.5f, 0f);

    [SerializeField]
    [Tooltip("Distance from target to orbit at.")]
    private float m_OrbitDistance = 10f;

    [SerializeField]
    [Tooltip("Speed of the orbit in degrees per second.")]
    private float m_OrbitSpeed = -5.0f;

    [SerializeField]
    [Tooltip("Initial angle on the y axis relative to a new target to start orbiting from.")]
    private float m_InitialOrientation = 50.0f;

    private float m_OrbitValue = 0.0f;

    /// <summary>
    /// Static so PlayCelebration can set it before any instance is in use; whichever instance runs
    /// BeginUse and InternalUpdate reads it.
    /// </summary>
    private static Transform m_TargetPlayer;

    public override void BeginUse()
    {
        base.BeginUse();

        // A default is filled in only when PlayCelebration has not already chosen a player.
        if(m_TargetPlayer == null)
        {
            Puck lTarget = SingletonMonoBehaviour<MatchController>.Instance.ActiveTeam.Players[0];
            m_TargetPlayer = lTarget.PlayerCharacter.transform;
        }

        // The orbit angle restarts from the configured orientation on every activation.
        m_OrbitValue = m_InitialOrientation;
    }

    public override void EndUse()
    {
        m_TargetPlayer = null;

        base.EndUse();
    }

    public override void InternalUpdate()
    {
        base.InternalUpdate();

        if (m_TargetPlayer != null)
        {
            // With the defaults (-5 degrees per second) the angle drops by 5 each second, so after
            // 2 s it is 50 - 10 = 40 degrees.
            m_OrbitValue += Time.deltaTime * m_OrbitSpeed;

            // Builds the offset as m_OrbitDistance forward plus m_OrbitHeight up, or (0, 3.25, 10)
            // with the defaults. It is turned about Y by the orbit angle and then by the target's
            // rotation, so the orbit follows the character's facing.
            Vector3 lWorldOffset = m_TargetPlayer.rotation * Quaternion.AngleAxis(m_OrbitValue, Vector3.up) * (Vector3.forward * m_OrbitDistance + Vector3.up * m_OrbitHeight);
            transform.position = lWorldOffset + m_TargetPlayer.position;
            transform.LookAt(m_TargetPlayer.position + Vector3.up * m_TargetHeight);

            // Applied after LookAt and in the camera's own axes, so the framing offset shifts the
            // shot without re-aiming it at the target.
            transform.position += transform.TransformVector(m_FocusOffset);
        }
    }

    public static void PlayCelebration(Puck lPlayer)
    {
        m_TargetPlayer = lPlayer.PlayerCharacter.transform;
        // If the controller then runs BeginUse, the target set here is kept because it is no
        // longer null.
        SingletonMonoBehaviour<CameraController>.Instance.BeginUse("Celebration", false);
    }

    /// <summary>
    /// Editor context-menu entry that plays the celebration on the first player of the first match
    /// team.
    /// </summary>
    [ContextMenu("Test")]
    void Test()
    {
        PlayCelebration(SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[0].Players[0]);
    }
}
