/*
 * Stores named colours in a ScriptableObject asset and looks them up by name, ignoring case.
 */
using UnityEngine;

    /// <summary>
    /// The menu entry lets designers create palette assets from the editor.
    /// </summary>
    [CreateAssetMenu(menuName = "Fenmevo/Colour Palette", fileName = "Palette.asset")]
    [AdvancedInspector.AdvancedInspector(true, false)]
    public class ColourPalette : ScriptableObject
    {
        [System.Serializable]
        public class NamedColour
        {
            public string Name {  get { return m_Name; } }
            public Color Colour {  get {  return m_Colour; } }

            [SerializeField]
            string m_Name;

            [SerializeField]
            Color m_Colour = Color.white;

            public override string ToString()
            {
                return m_Name;
            }
        }

        [SerializeField, AdvancedInspector.Expandable(true)]
        NamedColour[] m_NamedColours;

        /// <summary>
        /// Both names are lower-cased before comparing, so "Red" matches "red". The first entry
        /// that matches wins, and white is returned when none does. A null name or entry name
        /// throws.
        /// </summary>
        public Color GetColour(string lName)
        {
            lName = lName.ToLower();

            for(int i = 0; i < m_NamedColours.Length; ++i)
            {
                if(m_NamedColours[i].Name.ToLower().Equals(lName))
                {
                   return m_NamedColours[i].Colour;
                }
            }

            return Color.white;
        }
    }
