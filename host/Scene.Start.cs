// The start's part of the main scene: the music controller's tracks and ambience tracks,
// the sound collections the settings toggles' and the crowd's sound markers name, and the crowd's values (the clips
// blank, of a length); the badge manager's UI root and badge graphic, with badge handlers on the main menu's tabs;
// the FTUX object that ends the first run as the starter pack's screen closes; the local notifications' publishers.
using System.Collections.Generic;
using FuzzyBase;
using IxmeZa;
using UnityEngine;

public static partial class Scene
{
	static partial void StartScreens(GameObject lRoot, GameObject lUI)
	{
		// The music the game plays by ID: the menu's loops, the goal's and the match end's play once; the menu's
		// ambience plays while music is off and sound on.
		Set(lRoot, "MusicAmbienceController", "m_Tracks", new[] { Track("Menu", 120f, true), Track("Goal", 4f, false), Track("MatchWin", 6f, false), Track("MatchLose", 6f, false) });
		Set(lRoot, "MusicAmbienceController", "m_AmbientTracks", new[] { Track("Menu", 60f, true, "MenuAmbience") });

		FFSoundCollection lUISounds = Sounds("UI", "ToggleOn", Sound("ToggleOn", 0.5f), "ToggleOff", Sound("ToggleOff", 0.5f));
		AudioPoolClip lCheerLoop = Sound("CheerLoop", 10f, 0.6f, true);
		FFSoundCollection lCrowdSounds = Sounds("Crowd", "Cheer", Sound("Cheer", 2f, 1f), "CheerLoop", lCheerLoop);
		Set(lRoot, "IxmeZa.FFSoundManager", "m_Collections", new List<FFSoundCollection> { lUISounds, lCrowdSounds });
		Set(lUI, "SettingsMenu", "m_OnSFX", new FFSoundMarker("UI", "ToggleOn"));
		Set(lUI, "SettingsMenu", "m_OffSFX", new FFSoundMarker("UI", "ToggleOff"));
		Set(lRoot, "CrowdController", "m_CrowdAmbient", Sound("Crowd", 60f, 1f, true));
		Set(lRoot, "CrowdController", "m_CheerSound", new FFSoundMarker("Crowd", "Cheer"));
		Set(lRoot, "CrowdController", "m_CheerLoop", new FFSoundMarker("Crowd", "CheerLoop"));
		Set(lRoot, "CrowdController", "m_FadeInTime", 1f);
		Set(lRoot, "CrowdController", "m_FadeOutTime", 0.5f);
		Set(lRoot, "CrowdController", "m_VolumeBoost", 0.3f);

		// The badges: a graphic with the count's label, put under each handler; the main menu's navigation bar
		// holds the tabs of the store, the social panel and the events, each with its badge.
		Set(lRoot, "FFBadgeManager", "m_RootUITransform", lUI.transform);
		Set(lRoot, "FFBadgeManager", "m_BadgeGraphicPrefab", Blank("BadgeGraphic", typeof(UILabel)));
		GameObject lNavBar = (GameObject)Field(typeof(MainMenu), "m_NavBar").GetValue(lUI.GetComponentInChildren<MainMenu>(true));
		foreach (string lPanel in new[] { "Store", "Social", "Event" })
		{
			Put(Child(lNavBar, lPanel + "Panel").AddComponent<FFBadgeHandler>(), "m_BadgeName", lPanel + "Badge");
		}

		// The first run ends as the starter pack's screen closes: an FTUX object on its window completes the
		// back-to-front-end step's event as the window goes (the front end's next focus would, too).
		Put(Inner(lUI.GetComponentInChildren<PackOpeningScreen>(true)).AddComponent<FTUXObject>(), "m_EventName", "StarterPackClosed");

		// The local notifications beside their manager: the long break reminder and a come-back reminder.
		GameObject lNotifications = Child(lRoot, "LocalNotifications");
		lNotifications.AddComponent<LongBreakLocalNotification>();
		Put(lNotifications.AddComponent<DelayedLocalNotifications>(), "m_Notifications", new[]
		{
			new DelayedLocalNotifications.DelayedNotification { m_NotificationId = "ComeBack3", m_MessageSubject = "NotificationMsg_LongBreak", m_MessageBody = "NotificationMsg_LongBreak", m_DaysToNotify = 3 },
		});
	}

	/// <summary>A blank clip of this many seconds.</summary>
	static AudioClip Clip(string lName, float lSeconds)
	{
		AudioClip lClip = Resources.GetBuiltinResource<AudioClip>(lName);
		lClip.length = lSeconds;
		return lClip;
	}

	static Music Track(string lID, float lSeconds, bool lLoop, string lClip = null)
	{
		return new Music { ID = lID, Audio = Clip(lClip ?? lID + "Music", lSeconds), Loop = lLoop };
	}

	static AudioPoolClip Sound(string lName, float lSeconds, float lVolume = 0.5f, bool lLoop = false)
	{
		return new AudioPoolClip { m_Clip = Clip(lName, lSeconds), m_Volume = lVolume, m_Loop = lLoop };
	}

	/// <summary>A sound collection (named as the markers name it) of these sounds: name, clip, name, clip...</summary>
	static FFSoundCollection Sounds(string lName, params object[] lSounds)
	{
		FFSoundCollection lCollection = ScriptableObject.CreateInstance<FFSoundCollection>();
		lCollection.name = lName;
		for (int i = 0; i < lSounds.Length; i += 2)
		{
			lCollection.AddClip((string)lSounds[i], new AudioPoolRandomClip { m_Clips = new[] { (AudioPoolClip)lSounds[i + 1] } });
		}
		return lCollection;
	}
}
