/*
 * Serializable wrapper carrying the list of league configurations as one value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct LeagueConfigServer
{
    public List<LeagueConfig> Configs { get; set; }
}
