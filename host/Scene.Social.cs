// The social side of the main scene (part of Scene): the match panel's goal chest, the social panel's friend row
// template, the events panel's parts and its event's customisation, the profile fetcher with its resolvers
// (Resources/Profiles), the league display's count-up curve, the bulletins the bulletin manager holds (a welcome at
// boot, the new challenge event's announcement at once) over a main menu that allows them, and the popup windows of
// the league info, profile, social and event screens (opened and closed through a tweened marker, a click outside
// closing them). Tween groups are named as the scripts play them.
using System;
using UnityEngine;

public static partial class Scene
{
	static partial void SocialScreens(GameObject lRoot, GameObject lUI)
	{
		// The goal chest on the match panel, among its bonus packs; its third tween group brings a goal's ball in.
		Component lMatch = lUI.GetComponentInChildren(Find("SwipePanelMatch"), true);
		GameObject lChest = Child((GameObject)Field(lMatch.GetType(), "m_BonusPacks").GetValue(lMatch), "ChallengeDisplay");
		Component lDisplay = lChest.AddComponent(Find("UIChallengeDisplay"));
		Put(lDisplay, "m_TweenGroupController", Groups(Child(lChest, "Tweens").AddComponent(Find("TweenGroupController")), "Locked", "Unlocked", "Ball"));
		Wire(lRoot, lDisplay, 0);
		Child((GameObject)Field(lDisplay.GetType(), "m_BallSprite").GetValue(lDisplay), "Particles").AddComponent<ParticleSystem>();
		// The display finds its ball's particles among the active objects as the UI sets its panels up (UI.Awake):
		// the main menu's window is open when the scene loads.
		Inner(lUI.GetComponentInChildren(Find("MainMenu"), true)).SetActive(true);

		Set(lUI, "SwipePanelSocial", "m_Friends_Prefab", Template("UIFriendPanel", null).gameObject);
		Group(Own(lUI.GetComponentInChildren(Find("SwipePanelSocial"), true), "m_TweenController"), "NoConnectionPanelOpen", 0, "Intro", 1);

		Component lEvent = lUI.GetComponentInChildren(Find("SwipePanelEvent"), true);
		Set(lUI, "SwipePanelEvent", "m_LifePrefab", Template("Life", null).gameObject);
		Set(lUI, "SwipePanelEvent", "m_EventInfo_CardPackPrefab", Template("UICardPackCard", null).gameObject);
		Array lTimes = Array.CreateInstance(Find("UILabel"), 2);
		lTimes.SetValue(((GameObject)Field(lEvent.GetType(), "m_EventInfo_EndsIn").GetValue(lEvent)).AddComponent(Find("UILabel")), 0);
		lTimes.SetValue(((GameObject)Field(lEvent.GetType(), "m_Playing").GetValue(lEvent)).AddComponent(Find("UILabel")), 1);
		Put(lEvent, "m_TimeLables", lTimes);
		TweenGroups(lEvent, "Intro", "EventIntro", "NoProgress", "ChallengeFailed", "MarkerFinishBurst");
		// The event type the server's events name (Rule WinLoseDraw), on a blank atlas; the event rank icons.
		Type lCustomisation = Find("EventCustomisation");
		Array lEvents = Array.CreateInstance(lCustomisation, 1);
		lEvents.SetValue(Activator.CreateInstance(lCustomisation), 0);
		Field(lCustomisation, "m_EventName").SetValue(lEvents.GetValue(0), "WinLoseDraw");
		Field(lCustomisation, "m_Atlas").SetValue(lEvents.GetValue(0), Child(lRoot, "EventAtlas").AddComponent(Find("UIAtlas")));
		Set(lRoot, "ChallengeEventsManager", "m_Customisation", lEvents);
		Set(lRoot, "ChallengeEventsManager", "m_EventProfileIconPrefabs", new[] { Blank("EventRank1"), Blank("EventRank2"), Blank("EventRank3") });

		Set(lRoot, "BrivaRo.Profiles.ProfileFetcher", "m_ResolverPriority", Assets("BrivaRo.Profiles.IProfileResolver",
			"Profiles/GSUserGenResolver", "Profiles/FacebookResolver", "Profiles/FallbackResolver"));

		// The league display counts trophies up over its change duration (2 s) along a straight line; its demotion
		// warning and relegation tween groups are the 11th and 12th.
		Set(lRoot, "LeagueProgressDisplay", "m_ValueChangeCurve", AnimationCurve.Linear(0f, 0f, 2f, 2f));
		Group(Own(lRoot.GetComponentInChildren(Find("LeagueProgressDisplay"), true), "m_TweenController"), "DemotionWarning", 10, "RelegationDisplay", 11);

		Set(lUI, "MainMenu", "m_AllowBulletin", true);
		Set(lRoot, "BulletinManager", "m_BulletinPopups", Bulletins(lUI));
		Groups(Own(lUI.GetComponentInChildren(Find("WelcomeBulletin"), true), "m_TweenGroupController"), "BULLETIN_POPUP");
		Groups(Own(lUI.GetComponentInChildren(Find("ProfileStatsPopup"), true), "m_TweenGroupController"), "Intro");
		foreach (string lPopup in new[] { "LeagueInfoScreen", "ProfileStatsPopup", "WelcomeBulletin", "ChallengeEventsPopup", "ChallengeEventsRulesPopup",
			"EventCompletePopup", "SocialRulesPopup", "SocialInvitePopup", "ChallengePopup" })
		{
			PopupWindow(lUI.GetComponentInChildren(Find(lPopup), true));
		}
	}

	/// <summary>The bulletins: the welcome, due once at boot after the first run (version 1), and the new challenge
	/// event's announcement, shown at once when queued.</summary>
	static Array Bulletins(GameObject lUI)
	{
		Type lType = Find("BulletinData");
		Array lBulletins = Array.CreateInstance(lType, 2);
		string[][] lSettings = { new[] { "Welcome", "WelcomeBulletin", "m_Check_OnBoot" }, new[] { "ChallengeEventsStarted", "ChallengeEventsPopup", "m_Show_Immediate" } };
		for (int i = 0; i < lSettings.Length; i++)
		{
			object lBulletin = Activator.CreateInstance(lType);
			Field(lType, "m_ID").SetValue(lBulletin, lSettings[i][0]);
			Field(lType, "m_UIPopup").SetValue(lBulletin, lUI.GetComponentInChildren(Find(lSettings[i][1]), true));
			Field(lType, lSettings[i][2]).SetValue(lBulletin, true);
			Field(lType, "m_Version").SetValue(lBulletin, 1);
			Field(lType, "m_Check_FTUXRequest").SetValue(lBulletin, Resources.Load("FTUX/FirstRunComplete", Find("FTUXRequest")));
			lBulletins.SetValue(lBulletin, i);
		}
		return lBulletins;
	}

	/// <summary>A popup's window: a tweened marker playing its intro (a fade in) as it opens and its outro (a fade out)
	/// as it closes, and a blocker behind it whose click closes the popup.</summary>
	static void PopupWindow(Component lPopup)
	{
		GameObject lWindow = Inner(lPopup);
		Add(lWindow, "FFPooledWindow");
		Groups(lWindow.AddComponent(Find("TweenGroupController")), "Intro", "Outro");
		Child(lWindow, "FullScreenBlocker").AddComponent(Find("UIButton"));
		GameObject lContent = Child(lWindow, "Content");
		lContent.AddComponent(Find("UIWidget"));
		for (int i = 0; i < 2; i++)
		{
			Behaviour lFade = (Behaviour)lContent.AddComponent(Find("TweenAlpha"));
			Find("TweenAlpha").GetField("from").SetValue(lFade, i == 0 ? 0f : 1f);
			Find("TweenAlpha").GetField("to").SetValue(lFade, i == 0 ? 1f : 0f);
			Find("UITweener").GetField("duration").SetValue(lFade, 0.3f);
			Find("UITweener").GetField("tweenGroup").SetValue(lFade, i);
			lFade.enabled = i == 0;
		}
		Add(lWindow, "TweenedPopupMarker");
	}

	/// <summary>The component a field of the owner holds.</summary>
	static Component Own(Component lOwner, string lField)
	{
		return (Component)Field(lOwner.GetType(), lField).GetValue(lOwner);
	}

	/// <summary>Gives a TweenGroupController groups at the indices given after their names.</summary>
	static void Group(Component lTweens, params object[] lNamesAndIndices)
	{
		Groups(lTweens, new string[lNamesAndIndices.Length / 2]);
		Array lGroups = (Array)Field(lTweens.GetType(), "_tweenGroups").GetValue(lTweens);
		for (int i = 0; i < lGroups.Length; i++)
		{
			object lGroup = lGroups.GetValue(i);
			lGroup.GetType().GetField("TweenGroupName").SetValue(lGroup, lNamesAndIndices[2 * i]);
			lGroup.GetType().GetField("TweenGroupIndex").SetValue(lGroup, lNamesAndIndices[2 * i + 1]);
			lGroups.SetValue(lGroup, i);
		}
	}
}
