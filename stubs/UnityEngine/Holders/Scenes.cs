// Stand-in for UnityEngine (engine): UnityEngine.SceneManagement. There are no scene files: loading a scene records it
// (and makes it active unless added) and raises the scene events; the host builds what a scene would hold.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		SceneManager.Entry Entry { get { return SceneManager.Find(m_Handle); } }

		public string name { get { return Entry?.Name; } }
		public int buildIndex { get { return Entry != null ? Entry.BuildIndex : -1; } }
		public bool isLoaded { get { return Entry != null && Entry.Loaded; } }
		public bool IsValid() { return Entry != null; }

		public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
		public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal class Entry
		{
			public int Handle;
			public string Name;
			public int BuildIndex;
			public bool Loaded;
		}

		static readonly List<Entry> s_Loaded = new List<Entry>();
		static readonly List<Entry> s_All = new List<Entry>();
		static string[] s_BuildScenes = new string[0];
		static Entry s_Active;
		static int s_NextHandle;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		static SceneManager()
		{
			s_Active = NewEntry("Main", 0);
			s_Loaded.Add(s_Active);
		}

		static Entry NewEntry(string name, int buildIndex)
		{
			Entry lEntry = new Entry { Handle = ++s_NextHandle, Name = name, BuildIndex = buildIndex, Loaded = true };
			s_All.Add(lEntry);
			return lEntry;
		}

		internal static Entry Find(int handle) { return handle == 0 ? null : s_All.Find(e => e.Handle == handle); }

		/// <summary>The scene names by build index, as the build settings would list them (for the host).</summary>
		public static void SetBuildScenes(params string[] names) { s_BuildScenes = names ?? new string[0]; }

		public static Scene GetActiveScene() { return new Scene(s_Active != null ? s_Active.Handle : 0); }

		public static Scene GetSceneByName(string name)
		{
			Entry lEntry = s_Loaded.Find(e => e.Name == name);
			return new Scene(lEntry != null ? lEntry.Handle : 0);
		}

		static string NameOf(int buildIndex) { return buildIndex >= 0 && buildIndex < s_BuildScenes.Length ? s_BuildScenes[buildIndex] : "Scene" + buildIndex; }
		static int IndexOf(string name) { return Array.IndexOf(s_BuildScenes, name); }

		/// <summary>Records the scene as loaded; Single replaces the loaded scenes (raising sceneUnloaded for each) and makes it active.</summary>
		static Scene Load(string name, int buildIndex, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (Entry lOld in s_Loaded.ToArray())
					Unload(lOld);
			}
			Entry lEntry = NewEntry(name, buildIndex);
			s_Loaded.Add(lEntry);
			Scene lScene = new Scene(lEntry.Handle);
			if (mode == LoadSceneMode.Single || s_Active == null)
			{
				Scene lPrevious = GetActiveScene();
				s_Active = lEntry;
				activeSceneChanged?.Invoke(lPrevious, lScene);
			}
			sceneLoaded?.Invoke(lScene, mode);
			return lScene;
		}

		static bool Unload(Entry entry)
		{
			if (entry == null || !s_Loaded.Remove(entry))
				return false;
			entry.Loaded = false;
			if (s_Active == entry)
				s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
			sceneUnloaded?.Invoke(new Scene(entry.Handle));
			return true;
		}

		/// <summary>
		/// The load runs at once, and activeSceneChanged and sceneLoaded fire before the call
		/// returns, unlike Unity, where LoadScene completes on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		/// <summary>
		/// A name missing from the build scenes is still recorded and loaded, with build index -1,
		/// unlike Unity, which refuses to load a scene that is not in the build settings.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, IndexOf(sceneName), mode); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Load(NameOf(sceneBuildIndex), sceneBuildIndex, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return new AsyncOperation(() => Load(sceneName, IndexOf(sceneName), mode)); }

		/// <summary>
		/// This can unload the last loaded scene, leaving no active scene, which Unity does not
		/// allow.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return new AsyncOperation(() => Unload(s_Loaded.Find(e => e.Name == sceneName))); }
	}
}
