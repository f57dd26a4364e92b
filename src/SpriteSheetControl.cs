using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Used to create advanced animation sequences on a single mesh via the mesh's UV mapping.
/// Concept based on common "Pixel Art" principles.
/// </summary>
public class SpriteSheetControl : MonoBehaviour
{

  #region Inspector

  [SerializeField]
  private SpriteSheetData m_Data;

  #endregion

  #region Private Memebers

  float m_Timer;
  float m_FrameDelay; // The delay between frame changes in seconds.
  Vector2 m_SpriteSize; // The UV size of each sprite.
  Vector2[] m_OffsetTable; // The UV offset locations for every sprite on the Texture.
  Material m_TargetMaterial; // The material we want to edit.
  Vector2 m_FrameRange; // The range of values we will iterate through for an animation, eg the animation will loop from m_FrameRange.x to m_FrameRange.y

  #endregion

  #region State

  bool m_Initialized;

  #endregion

  #region Public Properties

  /// <summary>
  /// The current frame of the animation.
  /// </summary>
  public int CurrentFrame {
    get;
    private set;
  }
  #endregion

  /// <summary>
  /// Ensure the behaviour is setup before use this init method prevents issues with calls ordering, eg OnEnable can initialize after it is disabled.
  /// </summary>
  void Awake()
  {
    // None destructively get, or create the target material.
    m_TargetMaterial = m_Data.TargetMaterial;
    m_FrameRange = m_Data.FrameRange;
    _Init();
  }

  /// <summary>
  /// Ensures the initialize method is called once (see: Awake method for purpose).
  /// </summary>
  void _Init()
  {
    // Awake and OnEnable both call this, and the flag makes the later call do nothing. It is set
    // only on success, so a failed setup is tried again on the next enable.
    if(!m_Initialized)
    {
      // Script can still work, but live material will be created.
      if(m_TargetMaterial == null)
      {
        // Renderer.material gives this object its own material copy, so offsets set here leave
        // other renderers unchanged.
        m_TargetMaterial = GetComponent<Renderer>().material;
      }

      if(m_TargetMaterial == null)
      {
        Debug.LogError("SpriteSheetControl(" + name + ") Was unable to find a target material, and no material was provided, disabling behaviour."); // Failed to find a material.
        enabled = false;
        return;
      }

      // Calculate size required to scale to a single sprite, a sprite is a single image on the Texture.
      m_SpriteSize = new Vector2(1.0f / m_Data.Columns, 1.0f / m_Data.Rows);

      // This fills a table we can use at run time to avoid expensive calculations later, instead we suffer a once off init cost.
      m_OffsetTable = new Vector2[m_Data.TotalFrames];
      for (int i = 0; i < m_Data.TotalFrames; i++)
      {
        int columns = i % m_Data.Columns;
        int rows = i / m_Data.Columns;
        // UV y runs bottom-up, so row 0 is placed at the top. With 4 columns and 2 rows, frame 5
        // is column 1, row 1, offset (0.25, 0).
        m_OffsetTable[i] = new Vector2(columns * m_SpriteSize.x, (1.0f - m_SpriteSize.y) - rows * m_SpriteSize.y);
      }

      // Instead of using a tiling WxH method we use a Sprite size which allows for less conditional checks at run time, this calculation converts to that format. 
      if (m_Data.UVScale.magnitude > 0)
      {
        // This runs after the offset table is built, so offsets keep the unscaled cell size.
        // UVScale (2,1) turns a 0.25 width into 0.125.
        m_SpriteSize.x *= (1.0f / m_Data.UVScale.x);
        m_SpriteSize.y *= (1.0f / m_Data.UVScale.y);
      }

      // The animation frames can be trimmed, this part handles the start and end values. 
      if (m_Data.UseFrameRange)
      {
        m_FrameRange.x = Mathf.FloorToInt(Mathf.Max(m_Data.FrameRange.x, 0));
        // The end is not capped at TotalFrames - 1. A frame past the table is logged by
        // _SetToFrame.
        m_FrameRange.y = Mathf.FloorToInt(Mathf.Max(m_Data.FrameRange.y, m_Data.FrameRange.x));
      }
      else
      {
        m_FrameRange = new Vector2(0, m_Data.TotalFrames - 1);
      }

      // Set only during init, so re-enabling resumes from the frame where playback stopped.
      CurrentFrame = (int)m_FrameRange.x;

      // Fps 12 gives about 0.083 s per frame.
      m_FrameDelay = 1.0f / m_Data.Fps;

      m_Initialized = true;
    }
  }

  /// <summary>
  /// When enabled start the playback coroutine, connected to the object's enable cycle.
  /// </summary>
  void OnEnable()
  {
    _Init();

    StartCoroutine(_PlayAnimation((int)m_Data.FrameRange.x));
  }

  /// <summary>
  /// When disabled kill the playback couroutine, connected to the object's enable cycle.
  /// </summary>
  void OnDisable()
  {
    // Stops the loop so the next OnEnable doesn't run a second one alongside it.
    StopAllCoroutines();
  }

  /// <summary>
  /// MAIN LOOP - Handles playback of an animation from a Texture.  
  /// </summary>
  /// <param name="lFromFrame"></param>
  /// <returns></returns>
  IEnumerator _PlayAnimation(int lFromFrame)
  {
    while (true)
    {
      _SetToFrame(CurrentFrame);

      yield return new WaitForSeconds(m_FrameDelay); // Wait until the next change frame.

      if(++CurrentFrame > (int)m_FrameRange.y)
      {
        // A range of 2 to 5 shows 2, 3, 4, 5, then 2 again.
        CurrentFrame = (int)m_FrameRange.x;
      }
    }
  }

  // Sets the shader to the given frame.
  void _SetToFrame(int lFrame)
  {
    try
    {
      m_TargetMaterial.SetTextureOffset("_MainTex", m_OffsetTable[lFrame]);
      m_TargetMaterial.SetTextureScale("_MainTex", m_SpriteSize);
    } catch(IndexOutOfRangeException)
    {
      Debug.LogError("Bad frame request: " + lFrame);
    }
  }
}
