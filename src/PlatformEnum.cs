/*
 * Target platforms, numbered from zero so the default is ANDROID.
 */
using FullInspector;
using UnityEngine;

public enum PlatformEnum
{
    ANDROID     = 0,
    IOS         = 1,
    PC          = 2,
    WEB         = 3
}
