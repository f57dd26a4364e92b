using UnityEngine;
using Xunit;

/// <summary>A badge handler as a menu in the scene holds one.</summary>
public class TestBadge : FFBadgeHandlerBase
{
	public TestBadge Set(string lName, string lParent, params string[] lFosterChildren)
	{
		m_BadgeName = lName;
		m_ParentName = lParent;
		m_FosterChildren = lFosterChildren;
		return this;
	}

	public GameObject Graphic { get { return m_BadgeGameObject; } }
}

public class BadgeTests : System.IDisposable
{
	readonly LoggedErrors m_Errors;

	public BadgeTests()
	{
		Engine.Reset();
		m_Errors = new LoggedErrors();
	}

	public void Dispose() { m_Errors.Dispose(); }

	static TestBadge Badge(Transform lParent, string lName, string lParentName, params string[] lFosterChildren)
	{
		GameObject lObject = new GameObject(lName);
		lObject.transform.SetParent(lParent, false);
		return lObject.AddComponent<TestBadge>().Set(lName, lParentName, lFosterChildren);
	}

	[Fact]
	public void CountsSumUpTheTreeAndShowOnTheHandlers()
	{
		// The menus prefab: the manager, with its serialized UI root and badge graphic, above the menus' handlers.
		GameObject lGraphic = new GameObject("Badge");
		lGraphic.SetActive(false);
		Engine.MakePrefab(lGraphic);
		GameObject lPrefab = new GameObject("Menus");
		lPrefab.SetActive(false);
		FFBadgeManager lSource = lPrefab.AddComponent<FFBadgeManager>();
		GameObject lUIPrefab = new GameObject("UI");
		lUIPrefab.transform.SetParent(lPrefab.transform, false);
		TestBadge lMenuPrefab = Badge(lUIPrefab.transform, "Menu", "");
		Badge(lMenuPrefab.transform, "Team", "Menu", "Cards");
		Badge(lMenuPrefab.transform, "Store", "Menu");
		MainSceneBoot.Set(lSource, "m_RootUITransform", lUIPrefab.transform);
		MainSceneBoot.Set(lSource, "m_BadgeGraphicPrefab", lGraphic);
		Engine.MakePrefab(lPrefab);

		GameObject lMenus = Object.Instantiate(lPrefab);
		FFBadgeManager lManager = FFBadgeManager.Instance;
		Assert.Same(lMenus, lManager.gameObject);
		GameObject lUI = lMenus.transform.Find("UI").gameObject;
		TestBadge[] lBadges = lUI.GetComponentsInChildren<TestBadge>();
		TestBadge lMenu = lBadges[0], lTeam = lBadges[1], lStore = lBadges[2];

		lManager.SetBadge("Cards", 2);
		lManager.SetBadge("Store", true);
		Assert.Equal(3, lManager.GetBadgeCount("Menu"));
		Assert.Equal(2, lManager.GetBadgeCount("Team"));
		Assert.True(lMenu.Graphic.activeSelf && lTeam.Graphic.activeSelf && lStore.Graphic.activeSelf);
		Assert.Same(lMenu.transform, lMenu.Graphic.transform.parent);

		lManager.SetBadge("Cards", 0);
		Assert.False(lTeam.Graphic.activeSelf);
		Assert.True(lMenu.Graphic.activeSelf);
		lManager.SetBadge("Unknown", 5);
		Assert.Equal(1, lManager.GetBadgeCount("Menu"));

		// Hiding the menus destroys each graphic at the end of the frame; showing them makes a new one.
		GameObject lOld = lMenu.Graphic;
		lUI.SetActive(false);
		lUI.SetActive(true);
		Assert.True(lOld != null);
		Engine.Frame();
		Assert.True(lOld == null);
		Assert.Equal(3, lMenu.transform.childCount);
		Assert.True(lMenu.Graphic.activeSelf);
		Assert.Empty(m_Errors);
	}
}
