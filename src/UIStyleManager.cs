using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The label styles a UILocalisation picks by index.
/// </summary>
public class UIStyleManager : SingletonMonoBehaviour<UIStyleManager>
{
	[System.Serializable]
	public class UILabelStyleSettings
	{
		public string m_Name;
		public UIFont m_Font;
		public int m_FontSize;
		public Color m_Colour = Color.white;
		public Color m_EffectColour = Color.black;
	}

	public List<UILabelStyleSettings> m_LabelStylesList = new List<UILabelStyleSettings>();

	/// <summary>
	/// A style without a font or size keeps the label's own.
	/// </summary>
	public void ApplyStyle(UILabelStyleSettings lStyle, UILabel lLabel)
	{
		if (lStyle.m_Font != null)
		{
			lLabel.bitmapFont = lStyle.m_Font;
		}

		if (lStyle.m_FontSize > 0)
		{
			lLabel.fontSize = lStyle.m_FontSize;
		}

		lLabel.color = lStyle.m_Colour;
		lLabel.effectColor = lStyle.m_EffectColour;
	}
}
