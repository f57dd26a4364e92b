using UnityEngine;

/// <summary>
/// Settings asset shared by any number of controls. Each value is read once, when a control
/// initializes.
/// </summary>
[CreateAssetMenu(fileName = "SpriteSheetData.asset", menuName = "Fenmevo/Sprite Sheet Data")]
public class SpriteSheetData : ScriptableObject
{ 
  #region Inspector

  /// <summary>
  /// The reference material, when none is set a live material will be created.
  /// </summary>
  [SerializeField]
  Material m_TargetMaterial;

  /// <summary>
  /// Defines the x axis, number of columns in a Texture.
  /// </summary>
  [SerializeField]
  int m_Columns;

  /// <summary>
  /// Defines the y axis, number of rows in a Texture.
  /// </summary>
  [SerializeField]
  int m_Rows;

  /// <summary>
  /// Total number of unique frames, if maximum, than columns * rows = total frames, when partial, we can avoid using later cell.
  /// </summary>
  [SerializeField]
  int m_TotalFrames;

  /// <summary>
  /// Playback speed in frames per second, do not use the time of a frame as that would be 1/x where x == FPS.
  /// </summary>
  [SerializeField]
  int m_Fps;

  /// <summary>
  /// This is the scale of the Texture we are using, default should be 1,1.
  /// </summary>
  [SerializeField]
  Vector2 m_UVScale;

  /// <summary>
  /// Enabling this switches to the custom animations range, the animation will start at FrameRange.x then iterate to FrameRange.y in sequanced frames.
  /// </summary>
  [SerializeField]
  bool m_UseFrameRange;

  /// <summary>
  /// The range of the animation we desire.
  /// </summary>
  [SerializeField]
  Vector2 m_FrameRange;

  #endregion

  #region Properties

  /// <summary>
  /// The reference material, when none is set a live material will be created.
  /// </summary>
  public Material TargetMaterial {
    get {
      // If set, frame changes are written to this shared material and show on every renderer that
      // uses it.
      return m_TargetMaterial;
    }
  }

  /// <summary>
  /// Defines the x axis, number of columns in a Texture.
  /// </summary>
  public int Columns {
    get {
      // Must be above zero. The control divides by it and takes the remainder by it when laying
      // out frames.
      return m_Columns;
    }
  }

  /// <summary>
  /// Defines the y axis, number of rows in a Texture.
  /// </summary>
  public int Rows {
    get {
      // Only sets the cell height. Frame positions are laid out by Columns alone.
      return m_Rows;
    }
  }
  /// <summary>
  /// Total number of unique frames, if maximum, than columns * rows = total frames, when partial, we can avoid using later cell.
  /// </summary>
  public int TotalFrames {
    get {
      // Sizes the offset table. Frames run row by row from the top left.
      return m_TotalFrames;
    }
  }

  /// <summary>
  /// Playback speed in frames per second, do not use the time of a frame as that would be 1/x where x == FPS.
  /// </summary>
  public int Fps {
    get {
      // A value of 0 gives an infinite frame delay.
      return m_Fps;
    }
  }

  /// <summary>
  /// This is the scale of the Texture we are using, default should be 1,1.
  /// </summary>
  public Vector2 UVScale {
    get {
      // (0,0) leaves the cell size unscaled. Any other value divides each component into the cell
      // size.
      return m_UVScale;
    }
  }

  /// <summary>
  /// Enabling this switches to the custom animations range, the animation will start at FrameRange.x then iterate to FrameRange.y in sequanced frames.
  /// </summary>
  public bool UseFrameRange {
    get {
      // When off, FrameRange is ignored and frames 0 to TotalFrames - 1 play.
      return m_UseFrameRange;
    }
  }

  /// <summary>
  /// The range of the animation we desire.
  /// </summary>
  public Vector2 FrameRange {
    get {
      // Floored when used. A start below 0 becomes 0, and an end below the start becomes the
      // start.
      return m_FrameRange;
    }
  }

  #endregion
}
