/*
 * Builds a rows-by-columns grid of template copies under a target parent. Alternate columns are
 * shifted half a step up or down, as in a hexagon tiling. Refresh clears the parent's existing
 * children, spawns and positions each copy, hides the template again, and finally calls the
 * OnRefresh hook so subclasses can adjust the new cells.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Used to place widgets into specific rows and columns in a hexagon formatting.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class HexGrid : MonoBehaviour
{
	[SerializeField]
	protected UIWidget m_CellTemplate;

	[SerializeField]
	protected float m_Padding;

	[SerializeField]
	protected int m_Columns;

	[SerializeField]
	protected int m_Rows;

    [SerializeField]
    protected Transform m_TargetParent;



    [ContextMenu("Execute")]
    public void Refresh()
    {
        if (m_TargetParent == null)
        {
            m_TargetParent = transform;
        }

        SafeChildPurge();

        // Worked spacing: a height of 100 with padding 10 gives a cell size of 110. Columns then
        // sit 165/√3 ≈ 95.3 apart, and the vertical stagger is 27.5.
        float lCellSize = m_CellTemplate.height + m_Padding;
        float lXOffset  = (3f * (lCellSize * 0.5f)) / Mathf.Sqrt(3f);
        float lYOffset  = lCellSize * 0.25f;

        // The template is switched on so that its clones start active, and it is switched off
        // again after the loop.
        m_CellTemplate.gameObject.SetActive(true);

        for (int lNextRow = 0; lNextRow < m_Rows; ++lNextRow)
        {
            for (int lNextColumn = 0; lNextColumn < m_Columns; ++lNextColumn)
            {
                UIWidget lSpawned   = Instantiate<UIWidget>(m_CellTemplate);
                Vector3 lPrevScale  = lSpawned.transform.localScale;
                lSpawned.transform.ObjectAttach(m_TargetParent);
                // The local scale is saved before attaching and restored afterwards, so
                // reparenting keeps the clone's original local scale.
                lSpawned.transform.localScale = lPrevScale;

                Vector3 lOffset     = Vector3.zero;
                lOffset             += Vector3.right    * (lXOffset * lNextColumn);
                lOffset             += Vector3.up       * lCellSize * lNextRow;
                // (lNextColumn % 2) * 2 - 1 is -1 for even columns and +1 for odd ones. Column 0
                // therefore drops by lYOffset and column 1 rises by it.
                lOffset             += Vector3.up       * lYOffset * ((lNextColumn % 2) * 2 - 1);

                lSpawned.transform.localPosition = lOffset;
            }
        }

        m_CellTemplate.gameObject.SetActive(false);

        OnRefresh();
    }


    private void SafeChildPurge()
    {
        // Children are collected first so that destroying them cannot disturb the indices being
        // walked.
        List<Transform> lChildren = new List<Transform>();

        for (int i = 0; i < m_TargetParent.childCount; ++i)
        {
            lChildren.Add(m_TargetParent.GetChild(i));
        }

        for (int i = 0; i < lChildren.Count; ++i)
        {
            // In play mode Destroy defers removal to the end of the frame. In edit mode
            // DestroyImmediate is used instead, and the template is skipped so it survives the
            // purge.
            if (Application.isPlaying)
            {
                Destroy(lChildren[i].gameObject);
            }
            else if (lChildren[i] != m_CellTemplate.transform)
            {
                DestroyImmediate(lChildren[i].gameObject);
            }
        }
    }


    /// <summary>
    /// Runs at the end of Refresh, after every cell is placed and the template is hidden again; it
    /// is empty here.
    /// </summary>
    protected virtual void OnRefresh()
    {

    }

}
