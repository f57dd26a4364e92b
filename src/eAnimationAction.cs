/*
 * Animation commands; only Play is numbered explicitly, so Stop and Queue take 1 and 2.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;

public enum eAnimationAction
{
    Play = 0,
    Stop,
    Queue,
}
