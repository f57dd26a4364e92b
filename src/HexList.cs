/*
 * Lays out this transform's children in one staggered row of hexagons, and also runs in edit mode.
 * Reposition places the children, and Update calls it again whenever height, padding or side order
 * differs from the values cached at the last layout.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HexList : MonoBehaviour
{
    [SerializeField]
    private float m_HexHeight;
    [SerializeField]
    private float m_Padding;
    [SerializeField]
    private bool m_OtherSideFirst;
    
    private float m_PrevSize;
    private float m_PrevPadding;
    private bool m_PrevOtherSide;


    private void Awake()
    {
        Reposition();
    }



    private void Update()
    {
        if (m_HexHeight != m_PrevSize ||
            m_PrevOtherSide != m_OtherSideFirst ||
            m_PrevPadding != m_Padding)
        {
            Reposition();
        }
    }


    [ContextMenu("Execute")]
    public void Reposition()
    {
        float lSize     = m_HexHeight + m_Padding;
        float lXOffset  = (3f * (lSize * 0.5f)) / Mathf.Sqrt(3f);
        float lYOffset  = lSize * 0.25f;

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform lNextChild    = transform.GetChild(i);
            // With m_OtherSideFirst set the index is used as is, so child 0 goes down by lYOffset
            // and child 1 goes up. When it is unset, the extra 1 swaps those directions.
            int lNextColor          = i + ((m_OtherSideFirst)?(0):(1));
           
            Vector3 lOffset         = Vector3.zero;
            lOffset                 += Vector3.right * (lXOffset * i);
            lOffset                 += Vector3.up * lYOffset * ((lNextColor % 2) * 2 - 1);
            lNextChild.localPosition= lOffset;
        }

        // Caching the inputs lets Update skip relayout on frames where nothing changed.
        m_PrevSize      = m_HexHeight;
        m_PrevPadding   = m_Padding;
        m_PrevOtherSide = m_OtherSideFirst;
    }

}
