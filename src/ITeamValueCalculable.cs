/*
 * Exposes a read-only integer Level and a Card.eTier Tier.
 */
using UnityEngine;

public interface ITeamValueCalculable
{
    int Level { get; }
    Card.eTier Tier { get; }
}
