#pragma warning disable 0649
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
///  Handles a display of text that is animates in as a glowing element.
/// Used to display 'team talk' over the menu.
/// </summary>
public class LetterByLetter : MonoBehaviour 
{
	[SerializeField] private UIWidget 	m_LetterTemplate 		= null;
	[SerializeField] private float 		m_TimeBetweenLetters 	= 0.05f;
	[SerializeField] private bool		m_ForceUpperCase 		= false;
	[SerializeField] private GameObject m_GlowBackground		= null;

	private List<UIWidget> 	m_ActiveLabels 	= null;
	private UILabel         m_TemplateLabel  = null;

    #region Properties
    public bool IsShowing { get; private set; }
    public UILabel LabelTemplate
    {
        get
        {
            if (m_TemplateLabel == null)
            {
                // Looked up once, then cached; the template's label is reused for measuring and
                // styling.
                m_TemplateLabel = m_LetterTemplate.GetComponentInChildren<UILabel>(true);
            }

            return m_TemplateLabel;
        }
    }
    #endregion

    private void Awake()
	{
		// Default state
		IsShowing = false;
		TrySetActiveGlowBackground(false);
	}

	/// <summary>
	///  Sets the team for all teamsensitive components
	/// </summary>
	/// <param name="lTeam">Team to bind.</param>
	public void Show(string lText, TeamController lTeam = null)
	{
		// Calls while text is showing are ignored; Hide must run first.
		if(!IsShowing)
		{
			TrySetActiveGlowBackground(true);
			// Stops any reveal from an earlier show before Generate clears and rebuilds the
			// letters.
			StopAllCoroutines();
			StartCoroutine(Generate(lText));
			if(lTeam != null)
			{
				// The true argument includes inactive children, so letters not yet revealed are
				// also coloured.
				ITeamSensitive[] teamComponents = GetComponentsInChildren<ITeamSensitive>(true);
				for(int i = 0; i < teamComponents.Length; i++)
				{
					teamComponents[i].SetTeam(lTeam);
				}
			}

			IsShowing = true;
		}
	}

    /// <summary>
    ///  Sets the specified color in all UI items.
    /// </summary>
	public void Show(string lText, Color lTeamColour)
    {
        if(!IsShowing)
        {
            TrySetActiveGlowBackground(true);
            StopAllCoroutines();
            StartCoroutine(Generate(lText));
            var teamComponents = GetComponentsInChildren<ITeamSensitive>(true);
            for(var i = 0; i < teamComponents.Length; i++)
            {
                teamComponents[i].SetColour(lTeamColour);
            }

            IsShowing = true;
        }
    }

	/// <summary>
	///  Hides all active items.
	/// </summary>
	public void Hide()
	{
		TrySetActiveGlowBackground(false);
		IsShowing = false;
		Cleanup();
		StopAllCoroutines();
	}

	/// <summary>
	///  Calculates the width of the given string from a dummy template item.
	/// </summary>
	/// <returns>The width of the item.</returns>
	/// <param name="lText">Text to calculate.</param>
	public float CalculateWidth(string lText)
	{
		float returnVal = 0.0f;
		
		// The template is filled only long enough to read its width, then emptied so it shows no
		// text.
		LabelTemplate.text = lText;
		LabelTemplate.ResetAndUpdateAnchors();
		returnVal = LabelTemplate.width;
		LabelTemplate.text = string.Empty;

		return returnVal;
	}

    /// <summary>
    ///  Set the gradient of the letters
    /// </summary>
    public void SetLabelGradient(Color lTop, Color lBottom)
    {
        LabelTemplate.applyGradient = true;
        LabelTemplate.gradientTop = lTop;
        LabelTemplate.gradientBottom = lBottom;
    }

    /// <summary>
    ///  Sets the colour of the letters
    /// </summary>
    public void SetLabelColor(Color lColor)
    {
        LabelTemplate.applyGradient = false;
        LabelTemplate.color = lColor;
    }

    /// <summary>
    ///  Generates the activated text on the screen
    /// </summary>
    private IEnumerator Generate(string lText)
    {
        Cleanup();
        // Letters are placed left to right, each centred on its own half width; e.g. widths 10 and
        // 20 place centres at 5 and 20 with a total of 30.
        Vector3 position = Vector3.zero;

        if(m_ForceUpperCase)
        {
            lText = lText.ToUpper();
        }

        for(int i = 0; i < lText.Length; i++)
        {
            // Each letter is a copy of the template, so gradient or colour set on the template
            // carries over to letters made later.
            UIWidget nextLetter = Instantiate(m_LetterTemplate);
            Generic.ObjectAttach(nextLetter.transform, transform);
            var nextLabel = nextLetter.GetComponentInChildren<UILabel>(true);
            nextLabel.text = lText[i].ToString();
            nextLetter.name = "Letter_" + nextLabel.text;
            // Work out the width of our letter, which will determine its position value.
            nextLetter.ResetAndUpdateAnchors();
            float halfLetterWidth = nextLetter.width * 0.5f;
            position.x += halfLetterWidth;
            nextLetter.transform.localPosition = position;
            position.x += halfLetterWidth;

            m_ActiveLabels.Add(nextLetter);
        }

        // Half the total width; shifting every letter by it centres the line on this transform.
        // With the example above, the centres move to -10 and 5.
        float halfTotalWidth = position.x * 0.5f;

        for(int i = 0; i < m_ActiveLabels.Count; i++)
        {
            // Correct positions to even around center.
            position = m_ActiveLabels[i].transform.localPosition;
            position.x -= halfTotalWidth;
            m_ActiveLabels[i].transform.localPosition = position;

            m_ActiveLabels[i].gameObject.SetActive(true);

            // All letters are laid out in one frame and only their activation is staggered, so
            // positions never depend on timing.
            yield return new WaitForSeconds(m_TimeBetweenLetters);
        }
    }

	/// <summary>
	///  Destroys any active items and prepares for next text.
	/// </summary>
	public void Cleanup()
	{
		if(m_ActiveLabels != null)
		{
			for(int i = 0; i < m_ActiveLabels.Count; i++)
			{
				Destroy(m_ActiveLabels[i].gameObject);
			}
			m_ActiveLabels.Clear();
		}
		else
		{
			// The list is created lazily here, which is why Generate calls Cleanup before adding
			// letters.
			m_ActiveLabels = new List<UIWidget>();
		}

        // The template stays hidden so only the copies appear on screen.
        m_LetterTemplate.gameObject.SetActive(false);
	}

	/// <summary>
	///  Runs a controlled act to see if the glow background is enabled at all.
	/// </summary>
	/// <param name="lIsActive">If set to <c>true</c> is active.</param>
	private void TrySetActiveGlowBackground(bool lIsActive)
	{
		if(m_GlowBackground != null)
		{
			m_GlowBackground.SetActive(lIsActive);
		}
	}
}
