using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A group of the store: the items of one store front (the store items tagged with its id), laid
/// out in a grid under a title, the group's widget sized to hold them.
/// </summary>
public class UIStoreCardGroup : MonoBehaviour
{
	[SerializeField]
	private string m_StoreFrontId;

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	protected GameObject m_ItemTemplate;

	[SerializeField]
	private int m_BaseHeight;

	protected GSStore.StoreFront m_StoreFront;

	private readonly List<GameObject> m_Items = new List<GameObject>();
	private UIWidget m_Widget;

	public UIWidget Widget { get { return m_Widget != null ? m_Widget : (m_Widget = GetComponent<UIWidget>()); } }

	/// <summary>
	/// Clears the items; the group's store front is read again from the manager, null when the
	/// group has no store front id.
	/// </summary>
	public virtual void Init(FenmevoGSStoreManager lStoreManager)
	{
		for (int i = 0; i < m_Items.Count; i++)
		{
			Destroy(m_Items[i]);
		}
		m_Items.Clear();

		m_StoreFront = string.IsNullOrEmpty(m_StoreFrontId) ? null : lStoreManager.GetStoreFront(m_StoreFrontId);
	}

	public virtual void RefreshDisplay()
	{
		RefreshPositions();
	}

	public virtual void TriggerTweens()
	{
	}

	public void SetName(string lName)
	{
		if (m_NameLabel != null)
		{
			m_NameLabel.text = lName;
		}
	}

	/// <summary>
	/// A new item from the template, at the end of the grid.
	/// </summary>
	protected GameObject AddNewItem()
	{
		GameObject lItem = NGUITools.AddChild(m_Grid.gameObject, m_ItemTemplate);
		m_Items.Add(lItem);
		return lItem;
	}

	protected void RemoveItem(GameObject lItem)
	{
		m_Items.Remove(lItem);
		lItem.transform.SetParent(null);
		Destroy(lItem);
	}

	/// <summary>
	/// Lays the items out and grows the group's widget by a row of cells per grid line.
	/// </summary>
	public void RefreshPositions()
	{
		m_Grid.Reposition();

		if (Widget != null)
		{
			int lPerLine = m_Grid.maxPerLine > 0 ? m_Grid.maxPerLine : Mathf.Max(1, m_Items.Count);
			int lLines = (m_Items.Count + lPerLine - 1) / lPerLine;
			Widget.height = m_BaseHeight + Mathf.RoundToInt(lLines * m_Grid.cellHeight);
		}
	}
}
