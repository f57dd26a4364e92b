/*
 * Base asset for profile sources: optional setup, then a callback-based lookup that reports a
 * ProfileData or null.
 */
using UnityEngine;
using System;

namespace BrivaRo.Profiles
{
    public abstract class IProfileResolver : ScriptableObject
    {
        public virtual void Initialise() { }

        public abstract void Resolve(object lIdentifier, Action<ProfileData> lCallback);
    }
}
