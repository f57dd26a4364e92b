using FuzzyBase;
using UnityEngine;

/* Overrides the play function from FFMusicControllerBase to allow the playing
 * of an "Ambient" SFX track.
 */

public class MusicAmbienceController : FFMusicControllerBase {

  [Header("Ambient Fallback")]
  [SerializeField] private Music[] m_AmbientTracks;

  [SerializeField] private bool m_LogState = false;

  private string m_LastRequest;

  private bool m_AllowDuplicateRequest = false;

  #region Lifecycle events

  override public void Update() {
    base.Update();
    if (m_LogState) {
      LogState();
    }
  }

  private void LogState() {
    m_LogState = false;
  }

  #endregion

  #region Playback

  override public void Play(string lMusicID, bool lImmediate = false) {
    // A repeat of the current request is ignored while music is playing unless a settings change
    // forces a replay.
    if (IsPlaying && lMusicID == m_LastRequest && !m_AllowDuplicateRequest) {
      return;
    }
    // The request is remembered even when nothing plays, so a later music or sfx toggle can replay
    // it.
    m_LastRequest = lMusicID;

    // If the user hasn't turned ON this category and turned off the other category, play ambient.
    // Otherwise, pass the call through to the base class and let it figure it out.
    if (!MusicOn) {
      if (SingletonMonoBehaviour<User>.Instance.SfxOn) {
        Music lAmbient = GetAmbient(lMusicID);
        if (lAmbient != null) {
          // The ambient track is looked up by the same ID as the music request. If none matches,
          // nothing plays.
          base.Play(lAmbient.Audio);
        }
      }
    } else {
      base.Play(lMusicID, lImmediate);
    }
  }

  override protected void OnMusicEnabledChanged(bool lMusicEnabled) {
    if (!string.IsNullOrEmpty(m_LastRequest)) {
      bool lPause = Paused;
      // Forces the replay past the duplicate check and restores the paused state afterwards, so a
      // settings toggle does not unpause playback.
      m_AllowDuplicateRequest = true;
      Play(m_LastRequest);
      m_AllowDuplicateRequest = false;
      Paused = lPause;
    } else {
      Stop(false);
    }

    base.OnMusicEnabledChanged(lMusicEnabled);
  }

  public void OnSfxEnabledChanged(bool lSfxEnabled) {
    // Only matters while music is off, because the ambient fallback is the only playback that
    // depends on sfx.
    if (!MusicOn) {
      if (lSfxEnabled && !string.IsNullOrEmpty(m_LastRequest)) {
        bool lPause = Paused;
        m_AllowDuplicateRequest = true;
        Play(m_LastRequest);
        m_AllowDuplicateRequest = false;
        Paused = lPause;
      } else {
        Stop(false);
      }
    }
  }

  #endregion

  #region Ambience

  protected Music GetAmbient(string lAmbientID) {
    foreach (Music lAmbientTrack in m_AmbientTracks) {
      if (lAmbientTrack.ID.Equals(lAmbientID)) {
        return lAmbientTrack;
      }
    }
    return null;
  }

  #endregion

}
