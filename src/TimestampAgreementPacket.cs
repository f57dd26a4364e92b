/*
 * Carries a request flag and a timestamp and is sent unreliable sequenced instead of the default
 * reliable. The flag travels as an int through SetBool at slot 1 and the timestamp as a long at
 * slot 2, and both are read back from the same slots.
 */
using GameSparks.RT;

public sealed class TimestampAgreementPacket : RTDataPacket<TimestampAgreementPacketParameters> {
    public const int OP_CODE = 201;

    public TimestampAgreementPacket() : base( OP_CODE ) {
        DeliveryIntent = GameSparksRT.DeliveryIntent.UNRELIABLE_SEQUENCED;
    }

    protected override bool Deserialise( RTData lRTData ) {
        // Each receive replaces the parameters, so a failed read leaves default values in the new
        // object rather than keeping the old ones.
        parameters = new TimestampAgreementPacketParameters();
        bool lSuccess = RTDataPacketUtil.GetBool( 1, lRTData, ref parameters.requestTimestamp );
        lSuccess &= RTDataPacketUtil.GetLong( 2, lRTData, ref parameters.timestamp );

        return lSuccess;
    }

    protected override bool Serialise( RTData lRTData ) {
        RTDataPacketUtil.SetBool( 1, lRTData, parameters.requestTimestamp );
        lRTData.SetLong( 2, parameters.timestamp );

        return true;
    }
}
