/*
 * Carries no payload and is sent unreliably; Setup ignores its argument, and since the base
 * CanSend returns true, TrySend sends an empty RTData every time.
 */
using GameSparks.RT;

public sealed class SkipReplayOrIntroPacket : RTDataPacket {
    public const int OP_CODE = 203;

    public SkipReplayOrIntroPacket() : base( OP_CODE ) {
        DeliveryIntent = GameSparksRT.DeliveryIntent.UNRELIABLE;
    }

    public override void Setup( IRTDataParameters lSetupParameter ) { }

    protected override bool Deserialise( RTData lRTData ) {
        return true;
    }

    protected override bool Serialise( RTData lRTData ) {
        return true;
    }
}
