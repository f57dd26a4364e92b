/*
 * Contract for objects that accept a UITierValueUtility.eTier through SetTier.
 */
using UnityEngine;

public interface ITierSensitive
{
    void SetTier(UITierValueUtility.eTier lTier);
}
