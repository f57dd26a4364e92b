/*
 * Hands out profiles from a serialized list in turn, keeping the next position in PlayerPrefs so
 * the rotation carries over between sessions.
 */
using System;
using UnityEngine;
using PigeonCoopToolkit.Utillities;

namespace BrivaRo.Profiles
{

    [CreateAssetMenu(menuName = "ProfileFetcher/Resolver/Fallback", fileName = "FallbackResolver.asset")]
    public class FallbackResolver : IProfileResolver
    {
        private const string PREFS_INDEX_KEY = "ProfileFetcher.FallbackResolver.CachedIndex";

        [SerializeField]
        private ProfileData[] m_CachedCollection;

        public override void Initialise()
        {
            if (!PlayerPrefs.HasKey(PREFS_INDEX_KEY))
                PlayerPrefs.SetInt(PREFS_INDEX_KEY, UnityEngine.Random.Range(0, m_CachedCollection.Length));
        }

        public override void Resolve(object lIdentifier, Action<ProfileData> lCallback)
        {
            int _index = PlayerPrefs.GetInt(PREFS_INDEX_KEY, 0);

            // Wraps past the end: with three entries, a stored 3 becomes 0, entry 0 is returned
            // and 1 is stored for the next call.
            if (_index >= m_CachedCollection.Length) _index = 0;

            PlayerPrefs.SetInt(PREFS_INDEX_KEY, _index + 1);

            lCallback.Invoke(m_CachedCollection[_index]);
        }
    }
}
