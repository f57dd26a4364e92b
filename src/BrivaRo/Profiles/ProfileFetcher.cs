/*
 * Scene component that asks resolvers for a profile in priority order and loads profile images.
 * Start initialises every resolver, so fetches belong after it. FetchProfile walks the resolver
 * list through callbacks, and each null result passes control to the next resolver only when
 * fallback is allowed. FetchImage downloads web addresses and loads other names from Resources.
 */
using System.Collections;
using UnityEngine;
using System;

namespace BrivaRo.Profiles
{
    public class ProfileFetcher : MonoBehaviour
    {
        [SerializeField]
        private IProfileResolver[] m_ResolverPriority;

        [SerializeField]
        private string m_CacheLocation = "UserImages";
        public string CacheLocation => m_CacheLocation;

        private void Start()
        {
            for (int i = 0; i < m_ResolverPriority.Length; i++)
            {
                m_ResolverPriority[i].Initialise();
            }
        }

        public void FetchProfile(object lIdentifier, bool lAllowFallback, Action<ProfileData> lCallback)
        {
            AttemptProfileResolution(0, lIdentifier, lAllowFallback, lCallback);
        }

        private void AttemptProfileResolution(int lResolverIndex, object lIdentifier, bool lAllowFallback, Action<ProfileData> lCallback)
        {
            if(lResolverIndex < m_ResolverPriority.Length)
            {
                m_ResolverPriority[lResolverIndex].Resolve(lIdentifier, (ProfileData lData) => 
                {
                    // Without fallback, the first resolver's answer, null included, is final.
                    if(lData == null && lAllowFallback)
                    {
                        AttemptProfileResolution(lResolverIndex + 1,lIdentifier, lAllowFallback, lCallback);
                        return;
                    }

                    lCallback.Invoke(lData);
                });
            }
            else {
                // Reached once every resolver has been tried or the list is empty: no profile is
                // reported.
                lCallback.Invoke(null);
            }
        }

        public void FetchImage(string lUrl, Action<Texture2D> lCallback)
        {
            // Matches both http and https addresses in any letter case.
            if (lUrl.ToLowerInvariant().StartsWith("http"))
            {
                StartCoroutine(DownloadImageRoutine(lUrl, lCallback));
            }
            else
            {
                // Drops everything from the first dot: "avatar.png" loads the Resources path
                // "UserImages/avatar".
                string _resourceName = lUrl.Substring(0, lUrl.IndexOf('.'));
                Texture2D _image = Resources.Load($"{m_CacheLocation}/{_resourceName}") as Texture2D;
                lCallback.Invoke(_image);
            }
        }

        private IEnumerator DownloadImageRoutine(string lUrl, Action<Texture2D> lCallback)
        {
            WWW _downloader = new WWW(lUrl);
            yield return _downloader;

            // The texture is non-readable, so its pixels cannot be read back on the CPU.
            lCallback.Invoke(_downloader.textureNonReadable);
        }
    }
}
