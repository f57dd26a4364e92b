using UnityEngine;

/// <summary>
///  Shortcut component for managing an active life sprite.
/// </summary>
public class Life : MonoBehaviour 
{
	#pragma warning disable 0649
	[SerializeField] private GameObject 	m_Mark 			= null;
	// Second component is required, active sprite tweendata would conflict with what is provided in the original prefab.
	[SerializeField] private GameObject		m_MarkScale		= null;
	#pragma warning restore 0649

	/// <summary>
	///  Sets the life / X on the mark.
	/// </summary>
	/// <param name="lShow">If set to <c>true</c> show life.</param>
	public void SetLife(bool lShow)
	{
		if(m_Mark != null)
		{
			// Both marks have their tweens reset, so switching between them never leaves the other
			// mid animation.
			ResetTweens(m_MarkScale);
			ResetTweens(m_Mark);
			m_Mark.SetActive(lShow);

			if(lShow)
			{
				PlayTweens(m_Mark);
			}
		}
	}

	/// <summary>
	/// Same as SetLife but drives the separate scale mark, so its tweens stay apart from the main
	/// mark's prefab tweens.
	/// </summary>
	public void SetLifeScale(bool lShow)
	{
		if(m_MarkScale != null)
		{
			ResetTweens(m_MarkScale);
			ResetTweens(m_Mark);
			m_MarkScale.SetActive(lShow);

			if(lShow)
			{
				PlayTweens(m_MarkScale);
			}
		}
	}

    /// <summary>
    ///  Resets all tweens in a game objects non-inactive children.
    /// </summary>
	private void ResetTweens(GameObject lRoot)
	{
		UITweener[] tweens = lRoot.GetComponentsInChildren<UITweener>(true);
		if(tweens != null)
		{
			for(int i = 0; i < tweens.Length; i++)
			{
				tweens[i].ResetToBeginning();
				// Disabled after the reset so the tween holds its first frame until PlayTweens
				// enables it.
				tweens[i].enabled = false;
			}
		}
	}

    /// <summary>
    ///  Activate any tween data on a gameobject.
    /// </summary>
	private void PlayTweens(GameObject lRoot)
	{
		UITweener[] tweens = lRoot.GetComponentsInChildren<UITweener>(true);
		if(tweens != null)
		{
			for(int i = 0; i < tweens.Length; i++)
			{
				tweens[i].enabled = true;
				tweens[i].PlayForward();
			}
		}
	}
}
