/*
 * Serializable float interval with a containment test.
 */
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
    [Serializable]
    public class Range
    {
        public float Min;
        public float Max;

        public Range()
        {
        }

        public bool WithinRange(float value)
        {
            // Both ends are inclusive: with Min 1 and Max 3, the values 1 and 3 pass.
            return Min <= value && Max >= value;
        }
    }
}
