/*
 * Holds four float card stats, serializable by Unity and Newtonsoft.Json.
 */
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
[JsonObject]
public struct CardStats
{
    public float Attack;
    public float Defence;
    public float Fitness;
    public float Skill;
}
