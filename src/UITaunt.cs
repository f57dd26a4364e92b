using UnityEngine;

/// <summary>
/// A player's taunt bubble: one of the emojis, or a line of text given by its localisation key.
/// </summary>
public class UITaunt : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_Emojis;

	[SerializeField]
	private UILabel m_TextLabel;

	[SerializeField]
	private TweenGroupController m_TweenController;

	[SerializeField]
	private string m_ShowTweenGroup = "Intro";

	public void ShowTaunt(int lEmojiIndex)
	{
		for (int i = 0; i < m_Emojis.Length; i++)
		{
			m_Emojis[i].SetActive(i == lEmojiIndex);
		}
		m_TextLabel.gameObject.SetActive(false);

		Play();
	}

	public void ShowTaunt(string lLocalisationKey)
	{
		for (int i = 0; i < m_Emojis.Length; i++)
		{
			m_Emojis[i].SetActive(false);
		}
		m_TextLabel.gameObject.SetActive(true);
		m_TextLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lLocalisationKey);

		Play();
	}

	private void Play()
	{
		gameObject.SetActive(true);
		m_TweenController.PlayTweenGroupForward(m_ShowTweenGroup, false, true);
	}
}
