/*
 * Contract for one login method: report availability, then authenticate and call back with a
 * success flag and a result object.
 */
using System;
using UnityEngine;

namespace Fenmevo.Authentication
{
    public abstract class BaseAuthModule : ScriptableObject
    {
        public abstract void Authenticate(object lAuthData, Action<bool, object> lResultHandler);
        public abstract bool IsAvailable();

        protected int REQUEST_TIMEOUT_MILLIS = 15000;
    }
}
