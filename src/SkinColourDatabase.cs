/*
 * Maps head asset names to skin colours in a serializable dictionary asset.
 */
using System;
using UnityEngine;
using BriviRix.Teams;

[Serializable]
[CreateAssetMenu(fileName = "SkinColourDatabase.asset", menuName = "Fenmevo/Skin Colour Database")]
public sealed class SkinColourDatabase : ScriptableObject
{
    [SerializeField]
    StringColorDictionary m_SkinColourCollection = new StringColorDictionary();

    /// <summary>
    /// One shared result object is reused by every GetData call, so a returned value is overwritten
    /// by the next successful lookup and should not be kept.
    /// </summary>
    CharacterBuilder.SkinColourData m_TempSkinColourData = new CharacterBuilder.SkinColourData();

    /// <summary>
    /// Entries with a null or empty head name are skipped, and a repeated name overwrites the
    /// earlier colour.
    /// </summary>
    public void AddData(CharacterBuilder.SkinColourData lData)
    {
        if (!string.IsNullOrEmpty(lData.headAssetName))
        {
            m_SkinColourCollection[lData.headAssetName] = lData.skinColour;
        }
    }

    /// <summary>
    /// Returns null when the name is missing; otherwise returns the shared object filled with the
    /// name and colour.
    /// </summary>
    public CharacterBuilder.SkinColourData GetData(string lHeadAssetName)
    {
        Color lSkinColour;

        if (m_SkinColourCollection.TryGetValue(lHeadAssetName, out lSkinColour))
        {
            m_TempSkinColourData.headAssetName = lHeadAssetName;
            m_TempSkinColourData.skinColour = lSkinColour;

            return m_TempSkinColourData;
        }

        return null;
    }
}

[Serializable]
public class StringColorDictionary : SerializableDictionary<string, Color>
{
}
