/*
 * Sends a client id and a timestamp reliably, in slots 1 and 2 of the RTData.
 */
using GameSparks.RT;

public sealed class ReadyToPlayPacket : RTDataPacket<ReadyToPlayPacketParameters> {
    public const int OP_CODE = 200;

    public ReadyToPlayPacket() : base( OP_CODE ) { }

    protected override bool Deserialise( RTData lRTData ) {
        // Each receive replaces any earlier parameters with a new object, and because GetString
        // always succeeds, the result depends only on the timestamp read.
        parameters = new ReadyToPlayPacketParameters();
        bool lSuccess = RTDataPacketUtil.GetString( 1, lRTData, ref parameters.clientID );
        lSuccess &= RTDataPacketUtil.GetLong( 2, lRTData, ref parameters.timestamp );

        return lSuccess;
    }

    protected override bool Serialise( RTData lRTData ) {
        lRTData.SetString( 1, parameters.clientID );
        lRTData.SetLong( 2, parameters.timestamp );

        return true;
    }
}
