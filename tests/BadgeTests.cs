using System.Collections.Generic;
using System.Reflection;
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
	readonly List<string> m_Errors = new List<string>();

	public BadgeTests()
	{
		Engine.Reset();
		Application.logMessageReceived += OnLog;
	}

	public void Dispose() { Application.logMessageReceived -= OnLog; }

	void OnLog(string lText, string lStack, LogType lType)
	{
		if (lType != LogType.Log && lType != LogType.Warning)
			m_Errors.Add(lText);
	}

	static TestBadge Badge(Transform lParent, string lName, string lParentName, params string[] lFosterChildren)
	{
		GameObject lObject = new GameObject(lName);
		lObject.transform.SetParent(lParent, false);
		return lObject.AddComponent<TestBadge>().Set(lName, lParentName, lFosterChildren);
	}

	[Fact]
	public void CountsSumUpTheTreeAndShowOnTheHandlers()
	{
		// The scene: a UI root holding the menus' handlers, and the manager with its serialized root and badge prefab.
		GameObject lPrefab = new GameObject("Badge");
		lPrefab.SetActive(false);
		Engine.MakePrefab(lPrefab);
		GameObject lUI = new GameObject("UI");
		lUI.SetActive(false);
		TestBadge lMenu = Badge(lUI.transform, "Menu", "");
		TestBadge lTeam = Badge(lMenu.transform, "Team", "Menu", "Cards");
		TestBadge lStore = Badge(lMenu.transform, "Store", "Menu");
		GameObject lManagerObject = new GameObject("Badges");
		lManagerObject.SetActive(false);
		FFBadgeManager lManager = lManagerObject.AddComponent<FFBadgeManager>();
		typeof(FFBadgeManager).GetField("m_RootUITransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lManager, lUI.transform);
		typeof(FFBadgeManager).GetField("m_BadgeGraphicPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lManager, lPrefab);
		lManagerObject.SetActive(true);
		lUI.SetActive(true);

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
