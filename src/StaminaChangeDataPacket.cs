/*
 * Sends a team's stamina changes as a list: the count at index 1, the team index at 2, and change
 * i as a nested RTData at i + 3. Each nested entry holds the puck index at 1 and the raw stamina
 * value at 2. Serialise keeps the nested RTData in a field so that Cleanup, which TrySend calls
 * after the send, can dispose them. An empty list is neither sent nor accepted.
 */
using GameSparks.RT;
using UnityEngine;

public class StaminaChangeDataPacket : RTDataPacket<StaminaChangeDataPacketParameters> {
    public const int OP_CODE = 206;

    private RTData[] m_StaminaChangeRTDataArray;


    public StaminaChangeDataPacket() : base( OP_CODE ) { }

    /// <summary>
    /// Disposes the nested entries from the last Serialise and nulls the field; when Serialise
    /// created none, this does nothing.
    /// </summary>
    protected override void Cleanup() {
        base.Cleanup();

        RTDataPacketUtil.Cleanup( ref m_StaminaChangeRTDataArray );
    }

    protected override bool Deserialise( RTData lRTData ) {
        int lStaminaArrayLength = 0;
        RTDataPacketUtil.GetInt( 1, lRTData, ref lStaminaArrayLength );

        // New parameters are created only for a non-empty list, so a missing or zero count keeps
        // the previous parameters and falls through to return false.
        if ( lStaminaArrayLength > 0 ) {
            parameters = new StaminaChangeDataPacketParameters();
            RTDataPacketUtil.GetInt( 2, lRTData, ref parameters.teamIndex );

            for ( uint i = 0; i < lStaminaArrayLength; i++ ) {
                uint lRTIndex = i + 3;
                RTData lStaminaChangeRTData = lRTData.GetData( lRTIndex );

                if ( lStaminaChangeRTData == null ) {
                    Debug.LogError( "[StaminaChangeDataPacket]::Deserialise - Missing RTData entry at index: " +
                        lRTIndex + " Check that the data has been sent properly." );
                    // Entries read before the gap are kept, and the method still returns true.
                    break;
                }

                int lPuckIndex = -1;
                long lCurrentStamina = -1;

                RTDataPacketUtil.GetInt( 1, lStaminaChangeRTData, ref lPuckIndex );
                RTDataPacketUtil.GetLong( 2, lStaminaChangeRTData, ref lCurrentStamina );

                // The -1 presets remain only when a read failed, so incomplete entries are logged
                // and dropped; a stamina value actually sent as -1 is dropped the same way.
                if ( lPuckIndex == -1 || lCurrentStamina == -1 ) {
                    Debug.LogError( "[StaminaChangeDataPacket]::Deserialise - Error with RTData entry at index: " +
                        lRTIndex + " Either puck or team index is INVALID. Check that the data has been sent properly." );
                }
                else {
                    parameters.AddStaminaChange( lPuckIndex, lCurrentStamina );
                }
            }

            return true;
        }

        Debug.Log( "[StaminaChangeDataPacket]::Deserialise - No nudges to deserialise. Was this intended? Please check that you're not sending empty packets." );
        return false;
    }

    protected override bool Serialise( RTData lRTData ) {
        int lStaminaListCount = parameters.staminaChangesList.Count;

        // Returning false for an empty list makes TrySend skip the send, though Cleanup still
        // runs.
        if ( lStaminaListCount > 0 ) {
            lRTData.SetInt( 1, lStaminaListCount );
            lRTData.SetInt( 2, parameters.teamIndex );

            RTDataPacketUtil.Create( ref m_StaminaChangeRTDataArray, lStaminaListCount );

            for ( uint i = 0; i < lStaminaListCount; i++ ) {
                StaminaChangeDataPacketParameters.StaminaChange lStaminaChange = parameters.staminaChangesList[ ( int )i ];
                RTData lChangeRTData = new RTData();
                lChangeRTData.SetInt( 1, lStaminaChange.puckIndex );
                lChangeRTData.SetLong( 2, lStaminaChange.currentStaminaRawValue );
                m_StaminaChangeRTDataArray[ i ] = lChangeRTData;

                // For example, with two changes the entries go to slots 3 and 4.
                uint lIndex = i + 3;
                lRTData.SetData( lIndex, m_StaminaChangeRTDataArray[ i ] );
            }

            return true;
        }

        return false;
    }
}
