using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Builds one flag per item in the "WorldCup" store front at start, then keeps the scroll view
/// drifting sideways every frame while holding it at its starting height.
/// </summary>
public class ScrollingFlags : MonoBehaviour
{
	[SerializeField]
	private GameObject	m_FlagPrefab;								// used to build the various flags that make up this

	[SerializeField]
	private UIScrollView m_UIScrollView;							// The uiscrollview

	[SerializeField]
	private UIGrid		m_Grid;										// the uigrid that the flags sit in

	[SerializeField]
	Vector3				m_ScrollSpeed;								// the speed to scroll the flags

	/// <summary>
	/// Captured once in Start; LateUpdate writes it back every frame, so it must be recorded before
	/// any scrolling happens.
	/// </summary>
	private float		m_YPosition;								// the original Y position of the scroll view
	
	// Use this for initialization
	void Start () 
	{
		// only build the flags when everything needed is assigned
		if( m_FlagPrefab != null && m_UIScrollView != null && m_Grid != null )
		{
			// record the offset in Y to use for the entire grid
			m_YPosition = m_UIScrollView.transform.localPosition.y;

			// Now extract all the flags from that store front
			GSStore.StoreFront lStoreFront = FenmevoGSStoreManager.Instance.GetStoreFront("WorldCup");

			// Check the storefront exists
			if( lStoreFront != null )
			{
				// Get a copy of the items in the store so we can iterate over them properly
				List<GSStore.StoreItem> lItems = new List<GSStore.StoreItem> (lStoreFront.Items);

				// Now check the items are valid (shouldn't have ti do this but just for thoroughness)
				if( lItems != null )
				{
					// We've got our items, now iterate through them to create our icons
					for( int i = 0; i < lItems.Count; i++ )
					{
						// Add a child to our flag grid position
						GameObject lNewFlag = NGUITools.AddChild(m_Grid.gameObject, m_FlagPrefab);

						// Now set the sprite to the country short code we have been given
						UISprite lSprite = lNewFlag.GetComponent<UISprite>();
						// The sprite name is built from the second '_'-separated part of the item
						// short code, so a code with no underscore makes Split return one element
						// and index [1] throws.
						lSprite.spriteName = string.Format("icon_kit_{0}", lItems[i].ShortCode.Split('_')[1]);

						// We've made this visible
						lNewFlag.SetActive(true);
					}
				
					// everything is now created, show the grid
					m_Grid.gameObject.SetActive(true);

					// and align them correctly
					m_Grid.repositionNow = true;
				}
			}
		}
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{	
		// and apply the momentum to the scroller
		if( m_UIScrollView != null )
		{
			// set the momentum of the scroller
			m_UIScrollView.currentMomentum = m_ScrollSpeed * Time.deltaTime;

			// need to keep the position fixed in y by replacing it
			Vector3 lNewPos = m_UIScrollView.transform.localPosition;
			// Momentum is applied on every axis of m_ScrollSpeed, so Y is overwritten here to
			// cancel any vertical drift it or a drag introduces.
			lNewPos.y = m_YPosition;
			// Z is forced to zero so the panel stays on the UI plane whatever the momentum vector
			// contains.
			lNewPos.z = 0.0f;
			m_UIScrollView.transform.localPosition = lNewPos;
		}
	}
}
