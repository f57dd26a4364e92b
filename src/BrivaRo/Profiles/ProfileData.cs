/*
 * Serializable profile record; Name joins first and last names with one space, so a null first
 * name leaves a leading space.
 */
using System;
using UnityEngine;

namespace BrivaRo.Profiles
{
    [Serializable]
    public class ProfileData
    {
        public string FirstName;
        public string LastName;
        public string ImageAddr;

        public ProfileData() { }

        public string Name => FirstName + ' ' + LastName;
    }
}
