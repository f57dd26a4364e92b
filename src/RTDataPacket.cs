/*
 * Base for real-time packets: each packet carries an op code and a delivery intent, which is
 * reliable unless a subclass changes it. TrySend and TryReceive wrap a subclass's Serialise and
 * Deserialise behind the CanSend and CanReceive gates. TrySend serialises into a fresh RTData,
 * sends it on the channel only if that succeeded, disposes it, and then calls Cleanup. The generic
 * subclass stores typed parameters through Setup and will not send until they are set.
 */
using GameSparks.RT;
using UnityEngine;

public abstract class RTDataPacket {
    private int m_OpCode;

    protected RTDataPacket( int lOpCode ) {
        m_OpCode = lOpCode;
        DeliveryIntent = GameSparksRT.DeliveryIntent.RELIABLE;
    }

    public int OpCode {
        get { return m_OpCode; }
    }

    public GameSparksRT.DeliveryIntent DeliveryIntent {
        get; set;
    }

    public abstract void Setup( IRTDataParameters lSetupParameter );

    public bool TrySend( GSRealtimeChannel lRealTimeChannel ) {
        bool lSuccess = false;

        if ( CanSend() ) {
            using ( RTData lRTData = new RTData() ) {
                lSuccess = Serialise( lRTData );

                if ( lSuccess ) {
                    lRealTimeChannel.SendData( m_OpCode, lRTData, DeliveryIntent, null );
                }
            }

            // Cleanup runs after the RTData is disposed, whether or not serialisation succeeded,
            // so subclasses can release per-send buffers here.
            Cleanup();
        }

        return lSuccess;
    }

    public bool TryReceive( RTData lRTData ) {
        bool lSuccess = false;
        if ( CanReceive() ) {
            lSuccess = Deserialise( lRTData );

            if ( !lSuccess ) {
                Debug.LogError( "[RTPacket]::Receive - Couldn't de-serialise data for data packet opcode: " + m_OpCode );
            }
        }

        return lSuccess;
    }

    protected abstract bool Serialise( RTData lRTData );

    protected abstract bool Deserialise( RTData lRTData );

    /// <summary>
    /// If either gate returns false, TrySend skips both serialising and Cleanup, and TryReceive
    /// returns false without logging.
    /// </summary>
    protected virtual bool CanSend() {
        return true;
    }

    protected virtual bool CanReceive() {
        return true;
    }

    protected virtual void Cleanup() { }
}

public abstract class RTDataPacket<P> : RTDataPacket where P : class, IRTDataParameters {
    public P parameters;

    protected RTDataPacket( int lOpCode ) : base( lOpCode ) { }

    public override void Setup( IRTDataParameters lSetupParameter ) {
        // A parameter of any other type is ignored, so earlier parameters stay in place.
        if ( lSetupParameter is P ) {
            OnSetup( ( P )lSetupParameter );
        }
    }

    protected virtual void OnSetup( P lParameters ) {
        parameters = lParameters;
    }

    protected override bool CanSend() {
        return parameters != null;
    }
}
