using System;
using UnityEngine;

/// <summary>
/// Player cards in a scroll view, one of which can be selected. The selected card is shown by a
/// dummy copy of its object, at a larger scale above the scroll view so that it is not clipped.
/// </summary>
public class UISelectableCardDisplay : UIComponent
{
	public event Action<UIPlayerCardClean> OnSelectionChanged;

	[SerializeField]
	protected UIScrollView m_ScrollView;

	[SerializeField]
	private Transform m_SelectedCardParent;

	[SerializeField]
	private Vector3 m_SelectedScale = new Vector3(1.1f, 1.1f, 1f);

	private UIPlayerCardClean m_SelectedCard;
	private GameObject m_DummyCardObject;

	public void SelectCard(UIPlayerCardClean lCard)
	{
		DeselectCard();

		m_SelectedCard = lCard;

		if (m_SelectedCardParent != null)
		{
			m_DummyCardObject = Instantiate(lCard.gameObject, m_SelectedCardParent);
			m_DummyCardObject.transform.position = lCard.transform.position;
			m_DummyCardObject.transform.localScale = m_SelectedScale;
		}

		if (OnSelectionChanged != null)
		{
			OnSelectionChanged(lCard);
		}
	}

	/// <summary>
	/// lDestroyDummyCardObject false keeps the copy shown, e.g. while a swap is being made.
	/// </summary>
	public virtual void DeselectCard(bool lDestroyDummyCardObject = true)
	{
		if (lDestroyDummyCardObject && m_DummyCardObject != null)
		{
			Destroy(m_DummyCardObject);
			m_DummyCardObject = null;
		}

		if (m_SelectedCard != null)
		{
			m_SelectedCard = null;

			if (OnSelectionChanged != null)
			{
				OnSelectionChanged(null);
			}
		}
	}
}
