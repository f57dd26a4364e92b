/*
 * Resolver for a profile from a web service; while the service address is empty, Resolve answers
 * null at once so the fetcher can fall back.
 */
using System.Collections;
using UnityEngine;
using System;
using PigeonCoopToolkit.Utillities;

namespace BrivaRo.Profiles
{
    [CreateAssetMenu(menuName = "ProfileFetcher/Resolver/GSUserGen", fileName = "GSUserGenResolver.asset")]
    public class GSUserGenResolver : IProfileResolver
    {
        private const string SERVICE_URL = null;

        public override void Initialise()
        {
        }

        public override void Resolve(object lIdentifier, Action<ProfileData> lCallback)
        {
            if (string.IsNullOrEmpty(SERVICE_URL))
            {
                lCallback.Invoke(null);
                return;
            }
        }

        /// <summary>
        /// Requests the service address, waits for the reply, and parses the body as JSON into
        /// ProfileData; a null body reports null instead.
        /// </summary>
        private IEnumerator FetchUserProfile(Action<ProfileData> lCallback)
        {
            WWW _request = new WWW(SERVICE_URL);
            yield return _request;
            if (_request.text != null)
            {
                // JsonUtility fills the public fields FirstName, LastName and ImageAddr from
                // matching JSON keys.
                ProfileData _data = JsonUtility.FromJson<ProfileData>(_request.text);
                lCallback.Invoke(_data);
            }
            else
            {
                lCallback.Invoke(null);
            }
        }
    }
}
