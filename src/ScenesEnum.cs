/*
 * Scene identifiers, numbered from zero so the default is LandingScene.
 */
using FullInspector;
using UnityEngine;

public enum ScenesEnum
{
    LandingScene        = 0,
    MainScene           = 1
}
