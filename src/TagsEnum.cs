/*
 * Tag names as an enum. The first seven match Unity's built-in tags, and the rest are project tags
 * numbered consecutively up to 24.
 */
using FullInspector;
using UnityEngine;

public enum TagsEnum
{
    Untagged                    = 0,
    Respawn                     = 1,
    Finish                      = 2,
    EditorOnly                  = 3,
    MainCamera                  = 4,
    Player                      = 5,
    GameController              = 6,
    /// <summary>
    /// From here on the tags are the project's own, each value one above the previous.
    /// </summary>
    IgnorePanel                 = 7,
    Stadium     		        = 8,
    Ball        		        = 9,
    Goal        		        = 10,
    SlowZone    		        = 11,
    PitchArea                   = 12,
    TeamA_Object                = 13,
    TeamB_Object                = 14,
	Red							= 15,
	Blu                         = 16,
    DontBlockGameInput          = 17,
    Pucks                       = 18,
    Wall                        = 19,
    BallMagnet                  = 20,
    FloorCollider               = 21,
    GameRoot                    = 22, 
    DuckTrigger                 = 23,
    FxTemporaire                = 24
}
