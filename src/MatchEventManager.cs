using System;

/// <summary>
/// Event Manager for our match
/// </summary>
public sealed class MatchEventManager
{
    private MatchEventManager()
    {

    }

    /// <summary>
    /// Different Types of Events that can be fired.
    /// </summary>
    public enum MatchEventType
    {
        PUCK_TAKEN_SHOT,
    }

    /// <summary>
    /// Singleton reference for matchevent
    /// </summary>
    public static MatchEventManager Instance
    {
        get { return m_Instance; }
    }

    /// <summary>
    /// Event is fired when a puck takes a shot.
    /// </summary>
    public event Action<Puck> OnPuckTakenShot;

    /// <summary>
    /// Sends an event out depending on the eventType enum.
    /// </summary>
    /// <param name="eventType"></param>
    /// <param name="data"></param>
    public void SendEvent(MatchEventType eventType, object data = null)
    {
        switch (eventType)
        {
            case MatchEventType.PUCK_TAKEN_SHOT:
                Puck lPuck = (Puck)data;
                // This throws if there are no subscribers or if data is not a Puck.
                OnPuckTakenShot(lPuck);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Created eagerly when the class is initialised; the private constructor ensures this is the
    /// only instance.
    /// </summary>
    private static readonly MatchEventManager m_Instance = new MatchEventManager();
}
