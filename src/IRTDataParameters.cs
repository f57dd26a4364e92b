/// <summary>
/// Marks the parameters an RTDataPacket is set up with.
/// </summary>
public interface IRTDataParameters
{
}
