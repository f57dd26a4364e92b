/*
 * Watches the active puck entering and leaving a trigger area while the match is not in highlight
 * playback, and flags a miss with a sound. Entry adds the puck's GameObject to a list. Exit
 * removes it, sets BallMissed, plays the audio and remembers that puck. CheckForNearMiss flags a
 * miss for a puck still inside unless that same puck already exited. ResetTrigger moves the
 * trigger circle and clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using BrivaRo.Physics2D;

public class BallMissTrigger : MonoBehaviour
{
    [SerializeField]
    private IxmeZa.FFSoundMarker m_Audio;
    
    /// <summary>
    /// Last active puck that exited; CheckForNearMiss skips a second flag for that same puck.
    /// </summary>
    private Puck m_CurrentActivePlayer;
    private List<GameObject> m_NearbyPucks = new List<GameObject>();

    private void OnFuzzyPhysicsTriggerEnter(PhysicsBody lOther)
    {        
        if (lOther is Puck && lOther == Puck.ActivePuck && SingletonMonoBehaviour<MatchController>.Instance.IsHighlight == false)
        {
            // Keeps each GameObject at most once in the list.
            if (m_NearbyPucks.Contains(lOther.gameObject) == false)
            {
                m_NearbyPucks.Add(lOther.gameObject);
            }
        }
    }

    private void OnFuzzyPhysicsTriggerExit(PhysicsBody lOther)
    {
        if (lOther is Puck && lOther == Puck.ActivePuck && SingletonMonoBehaviour<MatchController>.Instance.IsHighlight == false)
        {
            if (m_NearbyPucks.Contains(lOther.gameObject) == true)
            {
                m_NearbyPucks.Remove(lOther.gameObject);
            }

            Puck.ActivePuck.BallMissed = true;
            m_Audio.Play();
            if ((Puck)lOther == Puck.ActivePuck)
            {
                m_CurrentActivePlayer = (Puck)lOther;
            }
        }
    }

    public void CheckForNearMiss()
    {
        if (m_NearbyPucks.Count == 0)
        {
            return;
        }

        if (m_NearbyPucks.Contains(Puck.ActivePuck.gameObject) == true)
        {
            // Flags only if no puck has exited yet or the exited one is no longer the active puck.
            if (m_CurrentActivePlayer == null || (m_CurrentActivePlayer != null && m_CurrentActivePlayer != Puck.ActivePuck))
            {
                Puck.ActivePuck.BallMissed = true;
                m_Audio.Play();
            }
        }
    }

    public void ResetTrigger(FpVector2 lNewPosition)
    {
        // The list is cleared only when the position really changes, so a reset to the same spot
        // keeps pucks already inside.
        if (GetComponent<PhysicsCircle>().Position != lNewPosition)
        {
			m_NearbyPucks.Clear();
			GetComponent<PhysicsCircle>().Position = lNewPosition;
		}
    }
}
