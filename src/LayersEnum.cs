/// <summary>
/// LayersEnum gives Unity layer indices by name, and LayersFlags turns an index into a single-bit
/// mask with 1 &lt;&lt; index, so several layers can be combined with | into one layer mask for
/// physics queries or camera culling. For example, BallLayer is index 13, so its flag is 1 &lt;&lt;
/// 13 = 8192; GoalsLayer is 15, giving 32768; the two together make 40960. MatchEffects and
/// ReplayEffects, at 21 and 22, give 2097152 and 4194304. Callers keep an index and its flag
/// consistent by always deriving the flag from the enum value rather than hard-coding the bit.
/// </summary>
public enum LayersEnum
{
    Default             = 0,
    TransparentFX       = 1,
    Ignore_Raycast          = -1,
    Water                   = 4,
    UI                      = 5,
    NGUI                    = 8,
    Character_Layer         = -1,
    OrthoRenders            = 10,
    UIFore                  = 11,
    PucksLayer              = 12,

    BallLayer               = 13,
    PitchBoundaryLayer      = 14,
    GoalsLayer              = 15,
    GoalHeightColliderLayer = 16,
    PuckJumpingLayer        = 17,
    NearMissTriggers        = 18,
    ChamferLayer            = 19,

    UIAnimationLayer        = 20,

    MatchEffects            = 21,
    ReplayEffects           = 22
}

[System.Flags]
public enum LayersFlags
{
    Default = 1 << (int)LayersEnum.Default,
    TransparentFX           = 1 << (int)LayersEnum.TransparentFX,
    Ignore_Raycast          = 1 << (int)LayersEnum.Ignore_Raycast,
    Water                   = 1 << (int)LayersEnum.Water,
    UI                      = 1 << (int)LayersEnum.UI,
    NGUI                    = 1 << (int)LayersEnum.NGUI,
    Character_Layer         = 1 << (int)LayersEnum.Ignore_Raycast,
    OrthoRenders            = 1 << (int)LayersEnum.OrthoRenders,
    UIFore                  = 1 << (int)LayersEnum.UIFore,
    PucksLayer              = 1 << (int)LayersEnum.PucksLayer,
    BallLayer               = 1 << (int)LayersEnum.BallLayer,
    PitchBoundaryLayer      = 1 << (int)LayersEnum.PitchBoundaryLayer,
    GoalsLayer              = 1 << (int)LayersEnum.GoalsLayer,
    GoalHeightColliderLayer = 1 << (int)LayersEnum.GoalHeightColliderLayer,
    PuckJumpingLayer        = 1 << (int)LayersEnum.PuckJumpingLayer,
    NearMissTriggers        = 1 << (int)LayersEnum.NearMissTriggers,
    ChamferLayer            = 1 << (int)LayersEnum.ChamferLayer,
    UIAnimationLayer        = 1 << (int)LayersEnum.UIAnimationLayer,

    MatchEffects = 1 << (int)LayersEnum.MatchEffects,
    ReplayEffects = 1 << (int)LayersEnum.ReplayEffects
}
