/*
 * Marks string fields for localisation IDs with an optional prefix filter, and keeps a UILabel in
 * step with the localisation and style managers. On wake the label's bitmap font is swapped for
 * the manager's reference font unless it is listed as exempt, and its size is rescaled; each
 * enable refreshes the text from m_Id unless flagged as not localised, then applies the chosen
 * style.
 */
using UnityEngine;
using System;

public class UILocalisationAttribute : PropertyAttribute
{
	public string filterStartsWith;
	public UILocalisationAttribute(string pFilterStartsWith = null)
	{
		this.filterStartsWith = pFilterStartsWith;
	}
}
// --------------------------------------------------------------
public class UILocalisation : MonoBehaviour
{
	public bool m_notLocalised = false;
	public string m_Id = string.Empty;
	public int m_StyleIndex = -1;
	UILabel m_Label = null;
	int m_OriginalSize;

	public virtual void Awake ()
	{
		GetLable ();
		if (m_Label != null && SingletonMonoBehaviour<LocalisationManager>.Instance && Array.IndexOf(SingletonMonoBehaviour<LocalisationManager>.Instance.doNotOverride, m_Label.bitmapFont) == -1) 
		{
			m_Label.bitmapFont = SingletonMonoBehaviour<LocalisationManager>.Instance.referenceFont;
			// The size is captured before rescaling so the manager scales from the designed size.
			m_OriginalSize = m_Label.fontSize;
			ResizeCheck ();
		}
	}

	void ResizeCheck ()
	{
		if (SingletonMonoBehaviour<LocalisationManager>.Instance != null)
		{
			int scaledFontSize = SingletonMonoBehaviour<LocalisationManager>.Instance.GetScaledFontSize (m_OriginalSize);
			// A scaled size of zero is treated as no result and leaves the size unchanged.
			if (m_Label.fontSize != scaledFontSize && scaledFontSize != 0) 
			{
				m_Label.fontSize = scaledFontSize;
			}
		}
	}

	public virtual void SetID(string lId)
	{
		GetLable ();
		m_Id = lId;

		if (m_Label != null && SingletonMonoBehaviour<LocalisationManager>.Instance != null) 
		{
			m_Label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisationComponent (lId);
		}
	}

	void OnEnable()
	{
		if (!m_notLocalised) 
		{
			SetID (m_Id);
		}
		ApplyStyle ();
	}

	public void ApplyStyle() 
	{
		// A negative style index, the default, means no style is applied.
		if(m_StyleIndex >= 0 && SingletonMonoBehaviour<UIStyleManager>.Instance != null)
		{
			GetLabel();
			if(m_Label != null)
			{
				UIStyleManager.UILabelStyleSettings labelStyle = SingletonMonoBehaviour<UIStyleManager>.Instance.m_LabelStylesList[m_StyleIndex];
				SingletonMonoBehaviour<UIStyleManager>.Instance.ApplyStyle(labelStyle,m_Label);
				
			}
		}
	}
	
	void GetLabel()
	{
		if (m_Label == null) 
		{
			m_Label = GetComponent<UILabel>();
		}
	}

	[ContextMenu("Update Label Text")]
	void UpdateLabelText()
	{
		GetLable ();
		if (m_Label != null) 
		{
			// Runs from the component's context menu and reads through EditorInstance rather than
			// Instance.
			m_Label.text = SingletonMonoBehaviour<LocalisationManager>.EditorInstance.GetLocalisation (m_Id);
		}
	}
	
	void GetLable()
	{
		if (m_Label == null) 
		{
			m_Label = GetComponent<UILabel>();
		}
	}
}
