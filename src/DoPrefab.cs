/*
 * Instantiates a configured prefab under an anchor transform, destroying the anchor's existing
 * children first, and can copy this object's UIWidget width and/or height onto the new instance.
 * When automatic, OnEnable runs Init at once, or half a second later if any size copy is
 * requested; SetPrefab only changes what the next Init creates.
 */
using UnityEngine;


public class DoPrefab : MonoBehaviour
{
	[SerializeField]
	private Transform m_Anchor = null;

	[SerializeField]
	private GameObject m_Prefab = null;

	[SerializeField]
	private bool m_AnchorWidth = false;

	[SerializeField]
	private bool m_AnchorHeight = false;

	[SerializeField]
	private bool m_Automatic = true;

	private void OnEnable()
	{
		if(m_Automatic)
		{
			if(m_AnchorWidth == true || m_AnchorHeight == true)
			{
				// Init is invoked by its name string, so renaming the method stops this delayed
				// call without any compile error.
				Invoke( "Init", 0.5f);
			}
			else
			{
				Init();
			}
		}
	}

	public void SetPrefab(GameObject lPrefab)
	{
		m_Prefab = lPrefab;
	}

	public GameObject Init()
	{
		if(m_Anchor != null && m_Prefab != null)
		{
			Generic.DestroyChildren(m_Anchor);
			GameObject lObject = NGUITools.AddChild(m_Anchor.gameObject, m_Prefab);
			
			if(m_AnchorWidth == true || m_AnchorHeight == true)
			{
				//Get Widget to anchor to
				UIWidget lThisWidget = GetComponent<UIWidget>();
				
				//Get Widget to anchor
				UIWidget lAnchorWidget = lObject.GetComponent<UIWidget>();

				if(lThisWidget != null && lAnchorWidget != null)
				{
					//Anchor the widget
					if(m_AnchorWidth == true)
					{
						lAnchorWidget.width = lThisWidget.width;
					}
					if(m_AnchorHeight == true)
					{
						lAnchorWidget.height = lThisWidget.height;
					}
				}
			}
			
			return lObject;
		}

		return null;
	}
	
}
