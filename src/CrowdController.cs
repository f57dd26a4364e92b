/*
 * Plays crowd audio for matches: an ambient track on an AudioSource that is added only when first
 * needed, a one-shot cheer, and an optional looping cheer whose volume Update moves toward a
 * target. StartCheer, StopCheer, BoostVolume and EndBoost only set the target volume and the ramp
 * time. Update does the actual fading, and it stops the loop once the volume reaches silence.
 */
using UnityEngine;
using UnityEngine.Audio;
using Newtonsoft.Json;



public class CrowdController : SingletonMonoBehaviour<CrowdController>, IPostLoadInitializer {

  [Header("General Crowd")]
  [SerializeField, Tooltip("General ambient sound of a football crowd, played during matches.")]
  private AudioPoolClip m_CrowdAmbient;

  [Header("Cheering")]
  [SerializeField, Tooltip("Initial ramp up cheer sound, non-looping.")]
  private IxmeZa.FFSoundMarker m_CheerSound;

  [SerializeField, Tooltip("Looped cheering sound, continues until StopCheer called.")]
  private IxmeZa.FFSoundMarker m_CheerLoop;

  [SerializeField, Tooltip("Fade in time of the cheering (not the general ambient.")]
  private float m_FadeInTime;

  [SerializeField, Tooltip("Fade out time of the cheering (not the general ambient.")]
  private float m_FadeOutTime;

  [SerializeField, Tooltip("Boost factor for the cheering used when BoostCheer is called.")]
  private float m_VolumeBoost;

  //
  //  Init
  //
  public bool SfxOn {
    get {
      // A missing User counts as sound enabled, so crowd audio can still play before a user
      // exists.
      if (SingletonMonoBehaviour<User>.Instance == null || SingletonMonoBehaviour<User>.Instance.SfxOn) {
        return true;
      }
      return false;
    }
  }

  public void PostLoadInit() {
  }

  /// <summary>
  /// The cheer loop is not cut off here; it fades out over m_FadeOutTime.
  /// </summary>
  void OnPreRestart() {
    StopCheer();
    StopCrowd();
  }

  //
  //  Lifecycle events
  //

  private AudioPoolClip m_LoopClip = null;
  private AudioSource m_LoopSource = null;

  private float m_TargetVolume = 0.0f;
  private float m_RampTime = 0.0f;

  private float m_PreBoost = 0.0f;

  private void Update() {
    if (m_LoopSource != null) {
      if (m_LoopSource.isPlaying) {
        float lDifference = m_TargetVolume - m_LoopSource.volume;

        if (!Mathf.Approximately(lDifference, 0.0f)) {
          // The step is capped at the remaining gap so the volume never overshoots. For example,
          // with m_RampTime 2 and a 0.016 s frame the volume moves 0.008 per frame, so a rise from
          // 0 to 0.8 takes 1.6 s. Unscaled time keeps fades running while timeScale is 0.
          float lChange = Mathf.Min(Mathf.Abs(lDifference), Time.unscaledDeltaTime / m_RampTime);
          m_LoopSource.volume += lChange * Mathf.Sign(lDifference);
        } else {
          // Stopping the source here is what finally ends the loop after StopCheer.
          if (m_TargetVolume == 0.0f) {
            m_LoopSource.Stop();
          }
        }
      }
    }
  }

  public void StartCrowd() {
    if (SfxOn) {
      if (m_AudioSource == null) {
        m_AudioSource = gameObject.AddComponent<AudioSource>();
      }

      m_CrowdAmbient.PlayClip(m_AudioSource, null);
    }
  }

  public void StopCrowd() {
    if (m_AudioSource != null) {
      m_AudioSource.Stop();
    }
  }
  //
  //  Cheering
  //
  private AudioSource m_AudioSource = null;
  public void StartCheer(bool lLoop = false) {
    m_CheerSound.Play(null);

    if (lLoop && SfxOn) {

      m_LoopClip = m_CheerLoop.GetClip().GetClip();
      if (m_LoopClip == null) {
        Debug.LogError("No loop clip found.");
        return;
      }
      // The previous loop source is passed back in and replaced by whatever PlayClip returns.
      m_LoopSource = m_LoopClip.PlayClip(m_LoopSource, null);
      if (m_LoopSource == null) {
        Debug.LogError("No AudioSource returned from LoopClip.PlayClip");
        return;
      }

      // Starting silent and targeting the clip's own volume makes Update fade the loop in over
      // m_FadeInTime.
      m_LoopSource.volume = 0.0f;

      m_TargetVolume = m_LoopClip.m_Volume;
      m_RampTime = m_FadeInTime;
    }
  }

  public void StopCheer() {
    m_TargetVolume = 0.0f;
    m_RampTime = m_FadeOutTime;
  }

  public void BoostVolume() {
    // Calling this twice before EndBoost records the already boosted level, so EndBoost then
    // returns to that level.
    m_PreBoost = m_TargetVolume;

    m_TargetVolume += m_VolumeBoost;
  }

  public void EndBoost() {
    m_TargetVolume = m_PreBoost;
  }
}
