/*
 * Compact shop popup whose initialiser takes a swipe panel. It initialises every store card group,
 * inactive ones included, with the store manager, then sets up every child UI component with that
 * panel.
 */
using BriviRix;
using GameSparks.Core;
using UnityEngine;

public class MiniShopPopup : UIPopup
{
	[SerializeField]
	private TeamPurchaseContentController m_TeamPurchaseContentController;

	private UIStoreCardGroup[] m_CardGroups;

	private bool m_ShowTeamWindow;

	protected override string m_ScreenName
	{
		get
		{
			return "MiniShopInner";
		}
	}

	public void InitialiseMiniShop(SwipePanelBase lSwipePanelBase)
	{
		m_CardGroups = GetComponentsInChildren<UIStoreCardGroup>(true);
		for (int i = 0; i < m_CardGroups.Length; i++)
		{
			m_CardGroups[i].Init(FenmevoGSStoreManager.Instance);
		}
		UIComponent[] lComponents = GetComponentsInChildren<UIComponent>(true);
		foreach (UIComponent lComponent in lComponents)
		{
			lComponent.Setup(lSwipePanelBase);
		}
		// Base Awake is called here by hand, after the children are set up.
		base.Awake();
	}
}
