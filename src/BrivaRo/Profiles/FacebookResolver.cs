/*
 * Profile resolver that always answers null, so ProfileFetcher moves to the next resolver when
 * fallback is allowed.
 */
using System;
using UnityEngine;


namespace BrivaRo.Profiles
{
    [CreateAssetMenu(menuName = "ProfileFetcher/Resolver/Facebook", fileName = "FacebookResolver.asset")]
    public class FacebookResolver : IProfileResolver
    {
        public override void Resolve(object lIdentifier, Action<ProfileData> lCallback)
        {
            lCallback.Invoke(null);
        }
    }
}
