/*
 * Static helpers that create and dispose RTData containers and map packet fields onto numbered
 * RTData slots. The typed getters wrap RTData's nullable reads and write the ref value only when a
 * value is present. A missing value is logged through CheckValueIsValid, so callers can chain
 * reads with &= and still get one combined result. Physics state and nudge lists are laid out as
 * fixed index schemes, with nested RTData for list entries. The serialise and deserialise halves
 * of each pair must keep the same indices.
 */
using System;
using BriviRix.FixedMath;
using GameSparks.RT;
using UnityEngine;

public static class RTDataPacketUtil {
    /// <summary> Creates an array of RTData with the given length </summary>
    public static void Create( ref RTData[] lRTDataArray, int lAmount ) {
        // The array is replaced rather than reused, and any RTData it held before is not disposed
        // here, so call Cleanup first if it was filled.
        lRTDataArray = new RTData[ lAmount ];

        for ( int i = 0; i < lAmount; i++ ) {
            Create( ref lRTDataArray[ i ] );
        }
    }

    /// <summary> Just a shortcut to create one of our RTData classes   </summary>
    public static void Create( ref RTData lRTData ) {
        lRTData = new RTData();
    }

    /// <summary>
    /// Disposes each element and nulls the caller's reference through ref, so a second call on the
    /// same field does nothing.
    /// </summary>
    public static void Cleanup( ref RTData[] lRTDataArray ) {
        if ( lRTDataArray != null ) {
            for ( int i = 0; i < lRTDataArray.Length; i++ ) {
                Cleanup( ref lRTDataArray[ i ] );
            }

            lRTDataArray = null;
        }
    }

    public static void Cleanup( ref RTData lRTData ) {
        if ( lRTData != null ) {
            lRTData.Dispose();
            lRTData = null;
        }
    }

    public static RTData SetBool( uint lIndex, RTData lRTData, bool lBoolValue ) {
        // Booleans travel as ints, with true stored as 1 and false as 0.
        return lRTData.SetInt( lIndex, Convert.ToInt32( lBoolValue ) );
    }

    public static bool GetBool( uint lIndex, RTData lRTData, ref bool lBoolValue ) {
        int lIntValue = 0;
        bool lSuccess = GetInt( lIndex, lRTData, ref lIntValue );

        if ( lSuccess ) {
            // Any non-zero int reads back as true, so a stored 2 also gives true.
            lBoolValue = Convert.ToBoolean( lIntValue );
        }

        return lSuccess;
    }

    /// <summary>
    /// The typed getters all follow this pattern. When a slot is missing, the ref value keeps
    /// whatever the caller passed in, which lets callers preset sentinels such as -1 and test them
    /// afterwards.
    /// </summary>
    public static bool GetDouble( uint lIndex, RTData lRTData, ref double lOutValue ) {
        double? lTempDoubleValue = lRTData.GetDouble( lIndex );
        bool lSuccess = CheckValueIsValid( lTempDoubleValue, lIndex );

        if ( lSuccess ) {
            lOutValue = lTempDoubleValue.Value;
        }

        return lSuccess;
    }

    public static bool GetFloat( uint lIndex, RTData lRTData, ref float lOutValue ) {
        float? lTempFloatValue = lRTData.GetFloat( lIndex );
        bool lSuccess = CheckValueIsValid( lTempFloatValue, lIndex );

        if ( lSuccess ) {
            lOutValue = lTempFloatValue.Value;
        }

        return lSuccess;
    }

    public static bool GetInt( uint lIndex, RTData lRTData, ref int lOutValue ) {
        int? lTempIntValue = lRTData.GetInt( lIndex );
        bool lSuccess = CheckValueIsValid( lTempIntValue, lIndex );

        if ( lSuccess ) {
            lOutValue = lTempIntValue.Value;
        }

        return lSuccess;
    }

    public static bool GetLong( uint lIndex, RTData lRTData, ref long lOutValue ) {
        long? lTempLongValue = lRTData.GetLong( lIndex );
        bool lSuccess = CheckValueIsValid( lTempLongValue, lIndex );

        if ( lSuccess ) {
            lOutValue = lTempLongValue.Value;
        }

        return lSuccess;
    }

    public static bool GetRTVector( uint lIndex, RTData lRTData, ref RTVector lOutValue ) {
        RTVector? lTempRTVectorValue = lRTData.GetRTVector( lIndex );
        bool lSuccess = CheckValueIsValid( lTempRTVectorValue, lIndex );

        if ( lSuccess ) {
            lOutValue = lTempRTVectorValue.Value;
        }

        return lSuccess;
    }

    /// <summary> This is just to allow us to have consistent debug messages </summary>
    public static bool GetString( uint lIndex, RTData lRTData, ref string lOutValue ) {
        // Unlike the numeric getters, a null or empty string only raises a warning and the method
        // always reports success, so it never lowers a combined &= result.
        string lTempString = lRTData.GetString( lIndex );

        if ( string.IsNullOrEmpty( lTempString ) ) {
            Debug.LogWarning( "[RTDataPacketUtil]::GetString - String at index: " + lIndex +
                " is null or empty. Depending on what the string represents this could be intended." );
        }

        lOutValue = lTempString;
        return true;
    }

    public static bool CheckValueIsValid<T>( T? lValue, uint lIndex ) where T : struct {
        bool lSuccess = lValue.HasValue;

        if ( !lSuccess ) {
            Debug.LogError( "[RTDataPacketUtil]::CheckValue - Value of at index: " + lIndex +
                " is null.  Please check that this has value is valid and is being set in RTData and/or RTPacket (if it's from the server)" );
        }

        return lSuccess;
    }

    public static void SerialisePhysicsState<P>( uint lIndexInParent, RTData lParentRTData, P lParameters,
        RTData lPhysicsStateRTData ) where P : PhysicsStateDataPacketParameters {
        // Inside the nested physics RTData, ball x, y and rotation go as raw fixed-point longs at
        // 1 to 3, team A at 4 to 18 and team B at 19 to 33.
        lPhysicsStateRTData.SetLong( 1, lParameters.physicsState.positionBall.x.rawValue );
        lPhysicsStateRTData.SetLong( 2, lParameters.physicsState.positionBall.y.rawValue );
        lPhysicsStateRTData.SetLong( 3, lParameters.physicsState.rotationBall.rawValue );

        SerialiseTeamState( 4, lPhysicsStateRTData, lParameters.physicsState.positionsTeamA,
            lParameters.physicsState.rotationsTeamA );
        SerialiseTeamState( 19, lPhysicsStateRTData, lParameters.physicsState.positionsTeamB,
            lParameters.physicsState.rotationsTeamB );

        // The caller supplies and owns lPhysicsStateRTData, and it is attached to the parent at
        // lIndexInParent.
        lParentRTData.SetData( lIndexInParent, lPhysicsStateRTData );
    }

    public static bool DeserialisePhysicsState<P>( RTData lInitialPhysicsStateRTData, ref P lParameters ) where P : PhysicsStateDataPacketParameters {
        long lBallX = 0, lBallY = 0, lBallRotation = 0;
        // Every read is attempted even after one fails, and the fields are rebuilt from what was
        // read, so a missing slot gives a raw value of 0 rather than keeping the old state.
        bool lSuccess = GetLong( 1, lInitialPhysicsStateRTData, ref lBallX );
        lSuccess &= GetLong( 2, lInitialPhysicsStateRTData, ref lBallY );
        lSuccess &= GetLong( 3, lInitialPhysicsStateRTData, ref lBallRotation );
        lParameters.physicsState.positionBall = new FpVector2( FpValue.Create( lBallX, false ), FpValue.Create( lBallY, false ) );
        lParameters.physicsState.rotationBall = FpValue.Create( lBallRotation, false );

        lSuccess &= DeserialiseTeamState( 4, lInitialPhysicsStateRTData, ref lParameters.physicsState.positionsTeamA,
            ref lParameters.physicsState.rotationsTeamA );
        lSuccess &= DeserialiseTeamState( 19, lInitialPhysicsStateRTData, ref lParameters.physicsState.positionsTeamB,
            ref lParameters.physicsState.rotationsTeamB );
        return lSuccess;
    }

    /// <summary>
    /// The arrays must already exist with at least five slots, because they are filled in place and
    /// not allocated.
    /// </summary>
    public static bool DeserialiseTeamState( uint lStartIndex, RTData lPhysicsStateRTData, ref FpVector2[] lTeamPositions, ref FpValue[] lTeamRotations ) {
        bool lSuccess = true;
        // The same layout as SerialiseTeamState: x values, then y values, then rotations.
        for ( uint i = 0; i < 5; i++ ) {
            long lPositionX = 0, lPositionY = 0, lRotation = 0;
            lSuccess &= GetLong( lStartIndex + i, lPhysicsStateRTData, ref lPositionX );
            lSuccess &= GetLong( lStartIndex + i + 5, lPhysicsStateRTData, ref lPositionY );
            lSuccess &= GetLong( lStartIndex + i + 10, lPhysicsStateRTData, ref lRotation );
            lTeamPositions[ i ] = new FpVector2( FpValue.Create( lPositionX, false ), FpValue.Create( lPositionY, false ) );
            lTeamRotations[ i ] = FpValue.Create( lRotation, false );
        }
        return lSuccess;
    }

    private static void SerialiseTeamState( uint lStartIndex, RTData lPhysicsStateRTData, FpVector2[] lTeamPositions, FpValue[] lTeamRotations ) {
        // Five players per team are stored as three blocks of five; for lStartIndex 4 and i = 2, x
        // goes to 6, y to 11 and rotation to 16.
        for ( uint i = 0; i < 5; i++ ) {
            uint lPositionXIndex = lStartIndex + i;
            uint lPositionYIndex = lPositionXIndex + 5;
            uint lRotationIndex = lPositionYIndex + 5;

            lPhysicsStateRTData.SetLong( lPositionXIndex, lTeamPositions[ i ].x.rawValue );
            lPhysicsStateRTData.SetLong( lPositionYIndex, lTeamPositions[ i ].y.rawValue );
            lPhysicsStateRTData.SetLong( lRotationIndex, lTeamRotations[ i ].rawValue );
        }
    }

    /// <summary>
    /// Nudge layout: puck index at 1, team index at 2, jump as 0 or 1 at 3, and the raw force x and
    /// y at 4 and 5, which DeserialiseNudgeData reads back from the same slots.
    /// </summary>
    public static void SerialiseNudgeData( RTData lRTData, NudgeData lNudgeData ) {
        lRTData.SetInt( 1, lNudgeData.puckIndex );
        lRTData.SetInt( 2, lNudgeData.teamIndex );
        lRTData.SetInt( 3, Convert.ToInt32( lNudgeData.jump ) );
        lRTData.SetLong( 4, lNudgeData.force.x.rawValue );
        lRTData.SetLong( 5, lNudgeData.force.y.rawValue );
    }

    public static bool DeserialiseNudgeData( RTData lNudgeRTData, ref int lPuckIndex, ref int lTeamIndex, ref FpVector2 lForce, ref bool lJump ) {
        bool lSuccess = GetInt( 1, lNudgeRTData, ref lPuckIndex );
        lSuccess &= GetInt( 2, lNudgeRTData, ref lTeamIndex );
        lSuccess &= GetBool( 3, lNudgeRTData, ref lJump );
        long lForceX = 0, lForceY = 0;
        lSuccess &= GetLong( 4, lNudgeRTData, ref lForceX );
        lSuccess &= GetLong( 5, lNudgeRTData, ref lForceY );
        // The force is built even when a read failed, using 0 for any missing component.
        lForce = new FpVector2( FpValue.Create( lForceX, false ), FpValue.Create( lForceY, false ) );

        return lSuccess;
    }

    public static bool SerialiseMultipleNudgeData( RTData lRTData, MultipleNudgeDataPacketParameters lParameters, ref RTData[] lParametersRTData ) {
        int lNudgeArrayLength = lParameters.nudges.Count;

        // The count goes at 1 and nudge i at i + 2, so three nudges take slots 2, 3 and 4.
        lRTData.SetInt( 1, lNudgeArrayLength );

        if ( lNudgeArrayLength > 0 ) {
            // Each nested RTData is also kept in lParametersRTData so the caller can dispose it
            // with Cleanup after sending; with zero nudges the array is left as it was.
            Create( ref lParametersRTData, lNudgeArrayLength );
            for ( uint i = 0; i < lNudgeArrayLength; i++ ) {
                NudgeData lNudgeData = lParameters.nudges[ ( int )i ];

                RTData lRTNudgeData = new RTData();
                SerialiseNudgeData( lRTNudgeData, lNudgeData );
                lParametersRTData[ i ] = lRTNudgeData;

                uint lIndex = i + 2;
                lRTData.SetData( lIndex, lRTNudgeData );
            }
        }

        // Always reports success, even for an empty list, which then carries only the count.
        return true;
    }

    public static bool DeserialiseMultipleNudgeData( RTData lRTData, ref MultipleNudgeDataPacketParameters lParameters ) {
        int lNudgeArrayLength = 0;

        // A missing count leaves the length at 0, so nothing is added and the method still returns
        // true.
        GetInt( 1, lRTData, ref lNudgeArrayLength );

        if ( lNudgeArrayLength > 0 ) {
            for ( uint i = 0; i < lNudgeArrayLength; i++ ) {
                uint lIndex = i + 2;
                RTData lNudgeRTData = lRTData.GetData( lIndex );

                if ( lNudgeRTData == null ) {
                    Debug.LogError( "[NudgeDataPacket]::Deserialise - Missing RTData entry at index: " + lIndex + " Check that the data has been sent properly." );
                    // Stops at the first missing entry, and nudges added before it stay in
                    // lParameters.
                    break;
                }

                int lPuckIndex = -1, lTeamIndex = -1;
                FpVector2 lForce = FpVector2.zero;
                bool lJump = false;

                DeserialiseNudgeData( lNudgeRTData, ref lPuckIndex, ref lTeamIndex, ref lForce, ref lJump );

                // The -1 presets survive only if the puck or team read failed, so those entries
                // are logged and skipped instead of added.
                if ( lPuckIndex == -1 || lTeamIndex == -1 ) {
                    Debug.LogError( "[NudgeDataPacket]::Deserialise - Error with RTData entry at index: " + lIndex + " Either puck or team index is INVALID. Check that the data has been sent properly." );
                } else {
                    lParameters.AddNudge( lTeamIndex, lPuckIndex, lForce, lJump );
                }
            }
        }

        return true;
    }
}
