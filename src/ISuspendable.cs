/// <summary>
/// Suspend and resume hooks; resume also receives the suspend duration and whether a restart
/// follows.
/// </summary>
public interface ISuspendable
{
    void OnSuspend(bool lFullSuspend);
    void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart);
}
