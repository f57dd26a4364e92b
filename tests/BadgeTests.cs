/*
 * Tests the badge counters. Handlers under a UI root form a tree through their parent names, and
 * the manager sums counts up that tree, showing or hiding a badge graphic on each handler. The
 * booted main menu's store tab shows the count of new offers. Badge and Graphic set and read the
 * handlers' private fields through MainSceneBoot's reflection helpers. The second test also checks
 * that m_Errors gathered nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BadgeTests : System.IDisposable
{
	readonly LoggedErrors m_Errors;

	public BadgeTests()
	{
		Engine.Reset();
		m_Errors = new LoggedErrors();
	}

	public void Dispose() { m_Errors.Dispose(); }

	/// <summary>
	/// lParentName links the handler into the tree by name, with an empty name for the root.
	/// lFosterChildren names badges whose counts it also takes in, as Team takes Cards below.
	/// </summary>
	static FFBadgeHandler Badge(Transform lParent, string lName, string lParentName, params string[] lFosterChildren)
	{
		GameObject lObject = new GameObject(lName);
		lObject.transform.SetParent(lParent, false);
		FFBadgeHandler lBadge = lObject.AddComponent<FFBadgeHandler>();
		MainSceneBoot.Set(lBadge, "m_BadgeName", lName);
		MainSceneBoot.Set(lBadge, "m_ParentName", lParentName);
		MainSceneBoot.Set(lBadge, "m_FosterChildren", lFosterChildren);
		return lBadge;
	}

	static GameObject Graphic(FFBadgeHandler lBadge)
	{
		return (GameObject)MainSceneBoot.Get(lBadge, "m_BadgeGameObject");
	}

	/// <summary>The day's new store offers, made as the main menu first shows and the store panel loads its groups,
	/// show their count on the main menu's store tab.</summary>
	[Fact]
	public void NewStoreOffersShowOnTheStoreTab()
	{
		MainSceneBoot.ToMainMenu();

		// Single fails the test if the menu holds no badge named StoreBadge, or more than one.
		FFBadgeHandler lTab = UI.Instance.GetScreen<MainMenu>().GetComponentsInChildren<FFBadgeHandler>().Single(lBadge => lBadge.BadgeName == "StoreBadge");
		Assert.True(Graphic(lTab).activeSelf);
		Assert.Equal("1", Graphic(lTab).GetComponentInChildren<UILabel>(true).text);
	}

	[Fact]
	public void CountsSumUpTheTreeAndShowOnTheHandlers()
	{
		// The menus prefab: the manager, with its serialized UI root and badge graphic, above the menus' handlers.
		GameObject lGraphic = new GameObject("Badge");
		lGraphic.SetActive(false);
		new GameObject("Count").AddComponent<UILabel>().transform.SetParent(lGraphic.transform, false);
		Engine.MakePrefab(lGraphic);
		GameObject lPrefab = new GameObject("Menus");
		// Kept inactive, as Unity holds back a component's start-up on an inactive object, until
		// the fields below are set; the live copy comes from Instantiate.
		lPrefab.SetActive(false);
		FFBadgeManager lSource = lPrefab.AddComponent<FFBadgeManager>();
		GameObject lUIPrefab = new GameObject("UI");
		lUIPrefab.transform.SetParent(lPrefab.transform, false);
		FFBadgeHandler lMenuPrefab = Badge(lUIPrefab.transform, "Menu", "");
		Badge(lMenuPrefab.transform, "Team", "Menu", "Cards");
		Badge(lMenuPrefab.transform, "Store", "Menu");
		MainSceneBoot.Set(lSource, "m_RootUITransform", lUIPrefab.transform);
		MainSceneBoot.Set(lSource, "m_BadgeGraphicPrefab", lGraphic);
		Engine.MakePrefab(lPrefab);

		GameObject lMenus = Object.Instantiate(lPrefab);
		FFBadgeManager lManager = FFBadgeManager.Instance;
		Assert.Same(lMenus, lManager.gameObject);
		GameObject lUI = lMenus.transform.Find("UI").gameObject;
		FFBadgeHandler[] lBadges = lUI.GetComponentsInChildren<FFBadgeHandler>();
		// GetComponentsInChildren walks the hierarchy in order, so the array is Menu, then Team,
		// then Store.
		FFBadgeHandler lMenu = lBadges[0], lTeam = lBadges[1], lStore = lBadges[2];

		// Cards 2 reaches Team as its foster child, and a true Store counts as 1, so Menu sums 2 +
		// 1 = 3.
		lManager.SetBadge("Cards", 2);
		lManager.SetBadge("Store", true);
		Assert.Equal(3, lManager.GetBadgeCount("Menu"));
		Assert.Equal(2, lManager.GetBadgeCount("Team"));
		Assert.True(Graphic(lMenu).activeSelf && Graphic(lTeam).activeSelf && Graphic(lStore).activeSelf);
		Assert.Same(lMenu.transform, Graphic(lMenu).transform.parent);

		lManager.SetBadge("Cards", 0);
		Assert.False(Graphic(lTeam).activeSelf);
		Assert.True(Graphic(lMenu).activeSelf);
		// A name with no handler changes nothing. With Cards back at 0, Menu keeps only Store's 1.
		lManager.SetBadge("Unknown", 5);
		Assert.Equal(1, lManager.GetBadgeCount("Menu"));

		// Hiding the menus destroys each graphic at the end of the frame; showing them makes a new one.
		GameObject lOld = Graphic(lMenu);
		lUI.SetActive(false);
		lUI.SetActive(true);
		Assert.True(lOld != null);
		Engine.Frame();
		Assert.True(lOld == null);
		// Menu's three children are Team, Store and a single new graphic, so the old one is gone
		// and no second copy was added.
		Assert.Equal(3, lMenu.transform.childCount);
		Assert.True(Graphic(lMenu).activeSelf);
		Assert.Empty(m_Errors);
	}
}
