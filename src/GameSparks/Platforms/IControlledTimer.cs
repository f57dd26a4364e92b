/*
 * A timer whose time is advanced by explicit Update calls given a tick count.
 */
namespace GameSparks.Platforms
{
    public interface IControlledTimer : IGameSparksTimer
    {
        void Update(long ticks);
    }
}
